/*
 * Sets up a chat manager while loading. Exec then fades in, starts the manager's Execute coroutine
 * and idles until the scene is destroyed. After that it fades out and requests the next scene with
 * an empty name. Both wait hooks return false, so the show and hide loops exit at once.
 */
using Samurai.App.Common;
using Samurai.App.Home;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Test
{
	/// <summary>
	/// チャット画面デバッグコントローラ
	/// </summary>
	public class cSceneControllerTestChatMain : aSceneController
	{
		TouchScreenKeyboard keyboard;
		private cChatManager m_ChatManager = new cChatManager();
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
			// base.Update is skipped every frame until ExecWait is set.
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

			yield return cGameManager.StartCoroutine(m_ChatManager.SetUp(this, false));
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
			
			// Not awaited: Exec moves straight on to its destroy-wait loop while the chat
			// coroutine runs alongside it.
			cGameManager.StartCoroutine(m_ChatManager.Execute());
			
			while (!IsDestroy)
			{
				yield return null;
			}

			GenericUI.FadeOut(0.0f);

			while (IsLastHideWait())
			{
				yield return null;
			}

			SceneManager.NextScene(string.Empty);
		}
		protected override bool IsFirstShowWait() { return false; }
		protected override bool IsLastHideWait() { return false; }
	}
}
