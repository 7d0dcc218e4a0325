/*
 * Fades in and attaches a test entry menu component to the scene's EntryManager object. It then
 * waits until the menu sets end or the scene is destroyed, fades out, and moves to the scene name
 * the menu holds.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Test
{
	/// <summary>
	/// 入口デバッグメニューコントローラ
	/// </summary>
	public class cSceneControllerTestEntryMain : aSceneController
	{

		/// <summary>
		/// 初期化時処理
		/// </summary>
		public override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			if (!ExecWait)
			{
				return;
			}

			base.Update();
		}
		/// <summary>
		/// 読み込み
		/// </summary>
		public override IEnumerator Load()
		{
			while (!LoadWait)
			{
				yield return null;
			}

			LoadEnd();
		}

		/// <summary>
		/// 実行
		/// </summary>
		/// <returns></returns>
		public override IEnumerator Exec()
		{
			while (!ExecWait)
			{
				yield return null;
			}

			while (IsFirstShowWait())
			{
				yield return null;
			}
			
			GenericUI.FadeIn(0.0f);
			if (GenericUI.IsFadePlaying)
			{
				yield return null;
			}

			// マネージャの作成
			GameObject entryObject = GameObject.Find("EntryManager");

			// GameObject.Find returns null when no object has that name, so the scene must contain
			// an EntryManager object for this AddComponent call to work.
			SDebug.cMbTestEntryMenu menu = entryObject.AddComponent<SDebug.cMbTestEntryMenu>();

			while (!IsDestroy)
			{
				// シーン遷移してよい場合はループを抜ける
				if(menu.end)
				{
					break;
				}
				yield return null;
			}

			while (IsLastHideWait())
			{
				yield return null;
			}

			GenericUI.FadeOut(0.0f);
			if (GenericUI.IsFadePlaying)
			{
				yield return null;
			}
			
			// Read after the loop, so the name is whatever the menu held when end was set or the
			// scene was destroyed.
			string nextSceneName = menu.nextSceneName;
			SceneManager.NextScene(nextSceneName);
		}
		protected override bool IsFirstShowWait() { return false; }
		protected override bool IsLastHideWait() { return false; }
	}
}
