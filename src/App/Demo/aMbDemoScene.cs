/*
 * Base component for a demo scene. It holds the cue sheet names and named Animators set in the
 * inspector, and wraps sound and 2D-demo playback for subclasses. Predownload fetches cue sheet
 * packages not yet cached, Initialize stores the scene controller and loads each cue sheet, and
 * Finalize stops BGM if this scene started it and releases the cue sheets. The PlaySE, PlayVoice
 * and BGM helpers go through the stored scene controller, so they depend on Initialize having run.
 * The samurai voice helpers use the global managers instead. CreateDemo2D has to come before
 * ExecDemo2D, which otherwise ends at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.Sound;
using Samurai.App.Common;
using Samurai.App.Generic;

namespace Samurai.App.Demo
{
	/// <summary>
	/// Class:aMbDemoScene
	/// </summary>
	public abstract class aMbDemoScene : aMbDemoEvent
	{
		/// <summary>
		/// Serializable so the inspector can fill m_MonitoringAnimator with name and Animator
		/// pairs.
		/// </summary>
		[Serializable]
		public class cAnimator
		{
			[SerializeField] private string m_name;
			[SerializeField] private Animator m_animator;

			public string name		{ get{ return m_name; } }
			public Animator animator{ get{ return m_animator; } }
		};

		[Tooltip("デモで使用するサウンドキューシートを記述します")]
		[SerializeField] private string[]			m_SoundCueSheet;
		[Tooltip("スクリプト側で任意に監視するAnimatorを列挙します")]
		[SerializeField] private cAnimator[]		m_MonitoringAnimator;
				
		private aSceneController					m_SceneController;
		private cPrefabControllerCommonDemo2D		m_Demo2D;
		private bool								m_Demo2DExec;
		
		private cMbCriAtomSource					m_SamuraiVoice;
		/// <summary>
		/// True between PlayBGM and StopBGM, so Finalize only stops BGM that this scene started.
		/// </summary>
		private bool								m_BGMPlayed;
	
	
		//-------------------------------------------------------------------------
		// Public Function
		//-------------------------------------------------------------------------
		public string[] SoundCueSheet                           { get{ return m_SoundCueSheet; } }
		public cAnimator[] MonitoringAnimator					{ get{ return m_MonitoringAnimator; } }
		public aSceneController SceneController					{ get{ return m_SceneController; } }
		public cPrefabControllerCommonDemo2D Demo2D				{ get{ return m_Demo2D; } }
		public bool Demo2DExec									{ get{ return m_Demo2DExec; } }
		
		
		/// <summary>
		/// Animatorを検索してインスタンスを取得
		/// </summary>
		protected Animator GetAnimator( string name )
		{
			// Linear search where the first entry with a matching name wins. If no name matches,
			// it logs an error and returns null.
			foreach( cAnimator data in m_MonitoringAnimator )
			{
				if( data.name == name ) return data.animator;
			}
			
			Debug.LogError( "Animator is not found!" );
			return null;
		}
	

		// シナリオ終了時
		public abstract System.Collections.IEnumerator End( aSceneController sceneController );
        
		// UI
		protected cSceneControllerGenericMain GenericUI { get { return m_SceneController.GenericUI; } }
		
		// 効果音再生
		protected cMbCriAtomSource PlaySE( ePermanentlySE pid, bool loop = false )  {
			// Uses m_SceneController, which is null until Initialize or Finalize sets it.
			return m_SceneController.SoundManager.PlaySE(pid, loop);
		}
		protected cMbCriAtomSource PlaySE( string queSheetName, string queName, bool loop = false ) {
			return m_SceneController.SoundManager.PlaySE( queSheetName, queName, loop);
		}
		// ボイス再生
		protected cMbCriAtomSource PlayVoice( string queSheetName, string queName, bool loop = false ) {
			return m_SceneController.SoundManager.PlayVoice( queSheetName, queName, loop);
		}
		// BGM再生
		protected void PlayBGM( string queSheetName, string queName ){
			m_SceneController.SoundManager.PlayBGM( queSheetName, queName, false);
			m_BGMPlayed = true;
		}
		// BGM停止
		protected void StopBGM(){
			m_SceneController.SoundManager.StopBGM();
			m_BGMPlayed = false;
		}
		// BGMミュート
		protected void MuteBGM(bool flg){
			// Muting is done by playing one of two cues from the PermanentlySE sheet, not by
			// changing a volume.
			string id = (flg)? "mute_bgm_on":"mute_bgm_off";
			PlaySE( "PermanentlySE", id );
		}
		// SEミュート
		protected void MuteSE(bool flg){
			// Works the same way as MuteBGM, but plays cues from the Home sheet.
			string id = (flg)? "se_gacya_mute_on":"se_gacya_mute_off";
			PlaySE( "Home", id );
		}
		// ジングル再生(オートBGMミュート)
		protected void PlayJingle( string queSheetName, string queName, bool BGMAutoMuteOff ) {
			// The third argument of PlaySE is the loop flag; BGMAutoMuteOff controls BGM muting
			// instead.
			if( BGMAutoMuteOff ) MuteBGM( true );
			// The jingle never loops, and nothing here unmutes BGM afterwards.
			m_SceneController.SoundManager.PlaySE( queSheetName, queName, false );
		}

		/// <summary>
		/// プリロード
		/// </summary>
		public System.Collections.IEnumerator Predownload(){
			
			cGameManager gm = cGameManager.GetInstance();
			Coroutine cor = null;
			ArrayList corList = new ArrayList();
			int datacount = 0;
			// The denominator counts every cue sheet, but the numerator counts only the sheets
			// that needed loading. For example, with 4 sheets and 1 cached, the rate ends at 0.75.
			int datacountmax = m_SoundCueSheet.Length;
			
			foreach( string cueSheetName in m_SoundCueSheet ){
				
				string path = "ADX2/" + cueSheetName;
				// Only packages missing from the path cache are loaded.
				if( gm.ResourceManager.IsExistsCPKFromPathCache( path ) == false ){
					
					cAssetBundle cpk = gm.ResourceManager.LoadCPK( path );
					// The load is handed to cCoroutine with a limit of 2; when a Coroutine comes
					// back, this waits on it before moving to the next sheet.
					cor = cCoroutine.PoolOrStartByLimit( cCoroutine.IsLoadingAndUnload( cpk ), corList, 2 );
					if( cor != null ) yield return cor;
					
					gm.GenericUI.SetDownloadTargetRateDirectRise( (float)(++datacount) / (float)datacountmax );
				}
			}
			
			while( cCoroutine.Run( corList, 50 ) == true ) yield return null;
		}

		/// <summary>
		/// Initialize
		/// </summary>
		public System.Collections.IEnumerator Initialize( aSceneController sceneController )
		{
			// Stored first because the sound helpers read m_SceneController.
			m_SceneController = sceneController;

			// キューシート読み込み
			foreach( string cueSheetName in m_SoundCueSheet ){
				// Cue sheets load one after another, each awaited before the next.
				yield return StartCoroutine( sceneController.SoundManager.LoadCueSheet( cueSheetName ) );
			}
		}

		/// <summary>
		/// Finalize
		/// </summary>
		public System.Collections.IEnumerator Finalize( aSceneController sceneController )
		{
			// Reassigned so that StopBGM below goes through the controller passed in.
			m_SceneController = sceneController;

			if( m_BGMPlayed ) StopBGM();

			// キューシート解放
			foreach( string cueSheetName in m_SoundCueSheet ){
				sceneController.SoundManager.ReleaseCueSheet( cueSheetName );
			}
			
			yield return null;
		}

		public static string GetDemoSceneFilename( string scene, string cut )
		{
			// For example, scene "01" and cut "02" give "Demo/Scene01/Cut02/DemoScene01Cut02".
			return "Demo/Scene"+scene + "/Cut"+cut + "/DemoScene"+scene+"Cut"+cut;
		}

		/// <summary>
		/// デモ2D作成
		/// </summary>
		public System.Collections.IEnumerator CreateDemo2D( aSceneController sceneController )
		{
			m_Demo2D = new cPrefabControllerCommonDemo2D(sceneController, false, false);
			// The callback is set before Create, so values from the 2D demo reach CallbackDemo2D,
			// which subclasses may override.
			m_Demo2D.Callback = CallbackDemo2D;
			
			yield return StartCoroutine(m_Demo2D.Create());
		}

		/// <summary>
		/// デモ2D再生
		/// </summary>
		public System.Collections.IEnumerator ExecDemo2D( int id )
		{
			// Without CreateDemo2D this ends at once and leaves m_Demo2DExec false.
			if( m_Demo2D == null )	yield break;
			
			// Set before waiting on initialization, so IsDemo2DExecuting is already true during
			// that wait and during the load.
			m_Demo2DExec = true;
			while( !m_Demo2D.IsInitialize ) yield return null;
			yield return StartCoroutine(m_Demo2D.Load(id));
			yield return StartCoroutine(m_Demo2D.Execute());
			m_Demo2DExec = false;
		}

		/// <summary>
		/// デモ2D再生
		/// </summary>
		public System.Collections.IEnumerator ExecDemo2D( byte[] binary )
		{
			if( m_Demo2D == null )	yield break;
			
			m_Demo2DExec = true;
			while( !m_Demo2D.IsInitialize ) yield return null;
			// The bytes are wrapped in a new cDemo2DData at index 0 and passed straight to the
			// controller, skipping Load.
			cDemo2DData data	= new Samurai.App.Common.cDemo2DData();
			data.setBinary(0,binary);
			m_Demo2D.Set(data);
			yield return StartCoroutine(m_Demo2D.Execute());
			data				= null;
			m_Demo2DExec = false;
		}

		/// <summary>
		/// デモ2D再生中か？
		/// </summary>
		protected bool IsDemo2DExecuting
		{
			get{ return m_Demo2DExec; }
		}

		/// <summary>
		/// デモ2Dスキップ
		/// </summary>
		public void SkipDemo2D()
		{
			if(m_Demo2D!=null) m_Demo2D.Skip();
		}

		/// <summary>
		/// コールバック
		/// </summary>
		protected virtual void CallbackDemo2D( int val )
		{
			Debug.Log("Callback:"+val);
		}

		/// <summary>
		/// ２Ｄデモにコールバック値を送る
		/// </summary>
		protected void SendResponseToDemo2D( int val = -1 )
		{
			// Defaults to -1, and does nothing when no 2D demo exists.
			if(m_Demo2D!=null) m_Demo2D.Response = val;
		}
		
		/// <summary>
		/// ２Ｄデモ側で待機中か？
		/// </summary>
		protected bool CheckDemo2DWait()
		{
			return (m_Demo2D!=null)?m_Demo2D.checkWaitApp() : false;
		}
		
		/// <summary>
		/// サムライ個別のボイスロード
		/// </summary>
		protected System.Collections.IEnumerator LoadSamuraiVoice( eSamurai[] samurais )
		{
			ArrayList corList = new ArrayList();
			
			cSoundManager sm = cSoundManager.GetInstance();
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			
			// Only samurai with the voice feed type get a cue sheet. The loads are pooled, and the
			// loop below runs them until all finish.
			foreach( eSamurai id in samurais )
			{
				cSamuraiData data = pm.getSamuraiData(id);
				
				if( data.FeedType == eSamuraiFeedType.Voice )
				{
					cCoroutine.Pool( sm.LoadCueSheet( data.CueSheetName ), corList, false );
				}
			}
			
			while( cCoroutine.Run( corList ) == true ) yield return null;
		}
		
		/// <summary>
		/// サムライ個別のボイスリリース
		/// </summary>
		protected void ReleaseSamuraiVoice( eSamurai[] samurais )
		{
			cSoundManager sm = cSoundManager.GetInstance();
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			
			// Releases the same sheets that LoadSamuraiVoice loads for the same array, so the two
			// calls should receive matching arrays.
			foreach( eSamurai id in samurais )
			{
				cSamuraiData data = pm.getSamuraiData(id);
				
				if( data.FeedType == eSamuraiFeedType.Voice )
				{
					sm.ReleaseCueSheet( data.CueSheetName );
				}
			}
		}
		
		/// <summary>
		/// サムライ個別のボイス再生
		/// </summary>
		protected void PlaySamuraiVoice( eSamurai id, string voice )
		{
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			cSamuraiData data = pm.getSamuraiData(id);
			// Samurai without the voice feed type are skipped silently.
			if( data.FeedType == eSamuraiFeedType.Voice )
			{
				cSoundManager.GetInstance().PlayVoice( data.CueSheetName, voice );
			}
		}

		/// <summary>
		/// ボイス、SEを全て停止させる
		/// </summary>
		protected void StopAllVoiceAndSE()
		{
			cSoundManager.GetInstance().StopAllVoiceAndSE();
		}

	}
}
