namespace Samurai.App.Home
{
	using System.Collections;
	using Samurai.App.Common;

	/// <summary>
	/// ホーム画面殴り合い勝負シーンのメインコントローラ
	/// </summary>
	public class cSceneControllerHomeMultiPlay : aSceneController
	{
		public cSceneControllerHomeMultiPlay() { }

		#region aSceneController 実装
		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			if (!ExecWait)
				return;

			base.Update();
		}

		public override IEnumerator Load()
		{
			while (!LoadWait)
				yield return null;

			LoadEnd();
		}

		public override IEnumerator Exec()
		{
			// Keeps home BGM playing on entry; this scene has no UI and its Exec ends after the
			// waits without choosing a next scene.
			if (!cSceneControllerHomeMain.IsBgmPlaying)
			{
				yield return cSceneControllerHomeMain.PlayHomeBgm();
			}

			while (!ExecWait)
				yield return null;

			while (IsFirstShowWait())
				yield return null;

			// Both waits return false, so they fall through immediately.
			while (IsLastHideWait())
				yield return null;
		}

		protected override bool IsFirstShowWait()
		{
			return false;
		}

		protected override bool IsLastHideWait()
		{
			return false;
		}
		#endregion
	}
}
