/*
 * Loads nothing and shows nothing. Exec waits until the scene is destroyed and then calls
 * cGameManager.Abort instead of requesting a next scene.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Test
{
	/// <summary>
	/// デバッグアプリ用：モジュールオンオフ用コントローラー
	/// </summary>
	public class cSceneControllerTestMo : aSceneController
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

			// Idles every frame; only destruction of the scene ends the wait and leads to Abort.
			while (!IsDestroy)
			{
				yield return null;
			}

			while (IsLastHideWait())
			{
				yield return null;
			}

			cGameManager.Abort();
		}
		protected override bool IsFirstShowWait() { return false; }
		protected override bool IsLastHideWait() { return false; }
	}
}
