/*
 * Runs a story demo as a scene. Load first builds the 2D demo through CreateDemo2D, then loads the
 * MainSequenceList on the same object if one is there. Exec clears the fade and runs that list's
 * exec. End fades to black when no fade is showing, resets the sound sub volumes and stops BGM.
 * Integers from 2D demo callbacks are passed to MainSequenceList.playSequenceByID, and demo2D
 * plays one 2D data block by index and waits while IsDemo2DExecuting is true.
 */
using System.Collections.Generic;
using Samurai;					//	3D関連
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Demo
{
	/// <summary>
	/// ストーリーデモシーン
	/// </summary>
	[UnityEngine.AddComponentMenu("Samurai/Demo3D/cMbCommonStoryDemoScene")]
	public class cMbCommonStoryDemoScene : aMbDemoScene, IExecDemo2D
	{
		/// <summary>
		/// Stays null when the object has no MainSequenceList; Exec and CallbackDemo2D check for
		/// that.
		/// </summary>
		MainSequenceList m_MainSequenceList;
		
		public bool isDemo2D 
		{
			get
			{
				return IsDemo2DExecuting;
			}
		}
		
		public void skipDemo2d()
		{
			SkipDemo2D();
		}
		

		
		////////////////////////////////////////////////////////////////
		/// @fn	public override IEnumerator Load ()
		/// 
		/// @brief	ロード処理を行う
		/// 
		/// @return	ロードの実行中はnull、終了時はIEnumeratorを返す
		////////////////////////////////////////////////////////////////
		public override IEnumerator Load( aSceneController sceneController )
		{
			UnityEngine.Debug.Log("StartCoroutine( CreateDemo2D( sceneController ) );");
			yield return StartCoroutine( CreateDemo2D( sceneController ) );
			
			// シーケンスリストの初期化
			m_MainSequenceList = GetComponent<MainSequenceList>();
			// With no list, Load ends after the 2D setup.
			if ( m_MainSequenceList == null ) yield break;
			yield return StartCoroutine( m_MainSequenceList.load() );
		}
		
		////////////////////////////////////////////////////////////////
		/// @fn	public override IEnumerator Exec ()
		/// 
		/// @brief	描画処理を行う
		/// 
		/// @return	描画の実行中はnull、終了時はIEnumeratorを返す
		////////////////////////////////////////////////////////////////
		public override IEnumerator Exec( aSceneController sceneController )
		{
			GenericUI.FadeClear();
			
			// With no MainSequenceList (2D-only load) there is no sequence to run.
			if ( m_MainSequenceList == null ) yield break;
			yield return StartCoroutine( m_MainSequenceList.exec() );
		}
		
		////////////////////////////////////////////////////////////////
		/// @fn	public override IEnumerator End ()
		/// 
		/// @brief	デモの終了処理を行う
		/// 
		/// @return	描画の実行中はnull、終了時はIEnumeratorを返す
		////////////////////////////////////////////////////////////////
		public override IEnumerator End( aSceneController sceneController )
		{
			UnityEngine.Debug.Log("finish");
			// Fades out only when no fade is showing already.
			if( !GenericUI.IsFadeShow() ){
				GenericUI.FadeBlackOut();
			}
			
			// 必要最低限のみSoundManagerの音量を戻しておく
			Samurai.Sound.cSoundManager soundManager = Samurai.Sound.cSoundManager.GetInstance();
  			// Undoes the sub volumes that sequence entries set on the shared sound manager.
  			soundManager.ResetSubVolume();
  			soundManager.StopBGM();
			
			yield return null;
		}
		
		public IEnumerator demo2D( int index )
		{
			// The cMbDemo2DBinary component must be on the same object, and index selects its
			// data.
			Samurai.App.Common.cMbDemo2DBinary demo2DBinary = GetComponent<Samurai.App.Common.cMbDemo2DBinary>();
			StartCoroutine( ExecDemo2D( demo2DBinary.getData(index) ) );
			while( IsDemo2DExecuting ){
				yield return null;
			}
		}
		
		/// <summary>
		/// Each value the 2D demo reports is used as a main sequence ID.
		/// </summary>
		protected override void CallbackDemo2D( int val )
		{
			UnityEngine.Debug.Log("override Callback:" + val );
			
			if(m_MainSequenceList!=null){
				m_MainSequenceList.playSequenceByID(val);
			}
		}
	}
}
