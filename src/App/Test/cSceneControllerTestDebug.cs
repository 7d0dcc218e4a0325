/*
 * Creates the test debug UI while loading. Exec waits for it to initialize, runs its Execute
 * coroutine once, then picks the next scene from its Next value: 1 opens TestDemoViewer, 2
 * HomePharmacy, 3 HomeCasino, and any other value HomeMain.
 */
using Samurai.App.Common;
using Samurai.Network;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Test
{
	/// <summary>
	/// デバッグアプリ用コントローラー
	/// </summary>
	public class cSceneControllerTestDebug : aSceneController
	{
		private cPrefabControllerTestUIDebug m_UIDebug;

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
			// base.Update runs only once ExecWait is set.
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

			m_UIDebug = new cPrefabControllerTestUIDebug(this);
			yield return cGameManager.StartCoroutine(m_UIDebug.Create());
			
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

			while(! m_UIDebug.IsInitialize)
			{
				yield return null;
			}
			
			while (IsFirstShowWait())
			{
				yield return null;
			}
			
			// The break makes this a guard rather than a loop: Execute runs once, and is skipped
			// if the scene is already destroyed.
			while (!IsDestroy)
			{
				yield return cGameManager.StartCoroutine(m_UIDebug.Execute());
				break;
			}

			while (IsLastHideWait())
			{
				yield return null;
			}
			
			if(m_UIDebug.Next == 1)
			{
				SceneManager.NextScene("TestDemoViewer");
				yield break;
			}
			else if(m_UIDebug.Next == 2)
			{
				SceneManager.NextScene("HomePharmacy");
				yield break;
			}
			else if(m_UIDebug.Next == 3)
			{
				SceneManager.NextScene("HomeCasino");
				yield break;
			}
			
			// Fallback for any Next other than 1, 2 or 3, such as 0.
			SceneManager.NextScene("HomeMain");
		}
		protected override bool IsFirstShowWait() { return false; }
		protected override bool IsLastHideWait() { return false; }
	}
}
