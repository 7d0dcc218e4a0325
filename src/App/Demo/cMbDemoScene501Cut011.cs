using UnityEngine;					//	Unity関連
using System.Collections;			//	コルーチン用
using System.Collections.Generic;
using Samurai;						//	Sampleフレームワーク
using Samurai.App.Common;			//	ゲーム内部で共通的に使われるクラス

namespace Samurai.App.Demo {

	/// <summary>
	/// Each step does nothing and finishes after one frame, so this cut only takes up its place in
	/// the scene flow.
	/// </summary>
	public class cMbDemoScene501Cut011 : aMbDemoScene
	{
		public override IEnumerator Load( aSceneController sceneController )
		{
			
			yield return null;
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
			
			yield return null;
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
			yield return null;
		}
	}
}
