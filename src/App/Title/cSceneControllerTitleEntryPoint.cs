using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Title
{
	/// <summary>
	/// タイトルのエントリーポイントのシーンの制御像.
	/// </summary>
	public class cSceneControllerTitleEntryPoint : aSceneController 
	{
		/// <summary>
		/// コースト.
		/// </summary>
		public cSceneControllerTitleEntryPoint() 
		{
			
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			if( !ExecWait ) 
			{
				return;
			}

			base.Update();
		}

		/// <summary>
		/// シーンロード処理.
		/// </summary>
		/// <returns>The load.</returns>
		public override IEnumerator Load() 
		{
			while( !LoadWait ) 
			{
				yield return null;
			}
			
			// The screen is made fully black before the change to TitleMain, so the title scene
			// fades in from black.
			GenericUI.FadeBlackOut();

			LoadEnd();
		}

		/// <summary>
		/// 実行.
		/// </summary>
		/// <returns>The exec.</returns>
		public override IEnumerator Exec() 
		{
			while( !ExecWait ) 
			{
				yield return null;
			}
			
			// This scene only sets up the fade, then always hands off to TitleMain.
			SceneManager
			.NextScene("TitleMain");
		}

		/// <summary>
		/// （シーンの処理より）最初の表示処理で待機があるかどうかを判定する.
		/// </summary>
		/// <returns>The first show wait.</returns>
		protected override bool IsFirstShowWait() 
		{
			return false;
		}

		/// <summary>
		/// （シーンの処理より）最後の破棄処理で待機があるかどうかを判定する.
		/// </summary>
		/// <returns>The last hide wait.</returns>
		protected override bool IsLastHideWait() 
		{
			return false;
		}
	}
}
