/*
 * Test scene that shows a web-loaded image on a UI sprite. Load waits for LoadWait, finds the
 * object named Banner under the UI layer root, takes its UI2DSprite, requests testbanner.png
 * through LoadWebImage, and waits for it before calling LoadEnd. Exec idles each frame until
 * IsDestroy, then calls NextScene with an empty name.
 */
using System.Collections;
using Samurai.App.Home;

namespace Samurai.App.Test
{
	public class cSceneControllerTestTutorial : aSceneController
	{
		///////////////////
		// メンバ関数.
		///////////////////

		public cSceneControllerTestTutorial() : base()
		{
		}

		// 初期化.
		public override void Awake()
		{
			base.Awake();
		}

		// 更新.
		public override void Update()
		{
			if ( this.ExecWait == false )
			{	// ロード終了待ち.
				return;
			}

			base.Update();
		}

		// ロード.
		public override IEnumerator Load()
		{
			while ( this.LoadWait == false )
			{	// 初期化終了待ち.
				yield return null;
			}

			UnityEngine.GameObject	bannerObj = cUtility.SearchObjectFromName( "Banner", cUtility.GetRoot( eLayer.UI, true ) );
			UI2DSprite	banner = bannerObj.GetComponent<UI2DSprite>();
			cWebImage	webimage = ResourceManager.LoadWebImage( "testbanner.png" );
			while ( webimage.IsLoading == true )
			{
				yield return null;
			}
			
			// The sprite is assigned only after IsLoading turns false, so the banner receives the
			// finished image.
			banner.sprite2D = webimage.sprite;

			// ロード終了.
			this.LoadEnd();
		}
		/// <summary>
		/// 実行.
		/// </summary>
		/// <returns></returns>
		public override IEnumerator Exec()
		{
			while ( this.ExecWait == false )
			{	// ロード終了待ち.
				yield return null;
			}

			while ( this.IsFirstShowWait() == true )
			{	// 初回表示演出待ち.
				yield return null;
			}

			while ( this.IsDestroy == false )
			{
				yield return null;
			}

			while ( this.IsLastHideWait() == true )
			{	// 最終非表示演出待ち.
				yield return null;
			}

			// 次シーンで使用するシーン名を決める.
			SceneManager.NextScene( string.Empty );	// テスト用なので、エディタから起動したシーンに戻る.
		}

		/// <summary>
		/// 初回表示待ち.
		/// </summary>
		/// <returns></returns>
		protected override bool IsFirstShowWait()
		{
			return false;

		}
		/// <summary>
		/// 最終非表示待ち.
		/// </summary>
		/// <returns></returns>
		protected override bool IsLastHideWait()
		{
			return false;
		}
	}
}
