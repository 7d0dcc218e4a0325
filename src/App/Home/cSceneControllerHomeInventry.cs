/*
 * Shows the inventory. Load waits for the common Background and ItemThumb bundles, creates the
 * background and inventory UI, releases the bundles, and loads the generic menu if needed. Exec
 * starts the home BGM if none is playing, waits for both UI objects, runs the inventory once, then
 * goes to its NextScene or to HomeMain.
 */
namespace Samurai.App.Home
{
	using System.Collections;

	using Samurai.App.Common;

	public class cSceneControllerHomeInventry : aSceneController
	{
		#region local variable

		private cPrefabControllerHomeUIInventry m_Inventry = null;
		private cPrefabControllerCommonBackground m_Background = null;

		#endregion

		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			if (!this.ExecWait) return;

			base.Update();
		}

		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);

			while (!LoadWait)
			{
				yield return null;
			}

			cAssetBundleBinder CommonBinder = ResourceManager.LoadBinder(
				"UI/Common",
				new string[] {
					"Background",
					"ItemThumb",
				});

			while (CommonBinder.IsLoading)
			{
				yield return null;
			}

			m_Background = new cPrefabControllerCommonBackground(this);
			yield return cGameManager.StartCoroutine(m_Background.create());

			m_Inventry = new cPrefabControllerHomeUIInventry(this);
			yield return cGameManager.StartCoroutine(m_Inventry.create());

			// Released only after both UI objects were created from the loaded bundles.
			CommonBinder.Release();

			if (GenericUI.IsNotExistGenericMenu)
			{
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}

			GenericUI.ShowLoading(false);
			this.LoadEnd();
		}

		public override IEnumerator Exec()
		{
			if (!cSceneControllerHomeMain.IsBgmPlaying)
			{
				yield return cSceneControllerHomeMain.PlayHomeBgm(true);
			}

			while (!ExecWait)
			{
				yield return null;
			}
			while (!m_Background.IsInitialize)
			{
				yield return null;
			}
			while (!m_Inventry.IsInitialize)
			{
				yield return null;
			}

			this.m_Background.Show(0f);

			while (this.IsFirstShowWait())
			{
				yield return null;
			}

			// The break limits this to one run of execute, and it is skipped if the controller is
			// already destroyed.
			while (!this.IsDestroy)
			{
				yield return cGameManager.StartCoroutine(m_Inventry.execute());
				break;
			}

			this.m_Background.Hide();

			while (this.IsLastHideWait())
			{
				yield return null;
			}

			// A null NextScene from the inventory UI falls back to HomeMain.
			string next = (null != m_Inventry.NextScene) ? m_Inventry.NextScene : "HomeMain";

			SceneManager.NextScene(next);
		}

		protected override bool IsFirstShowWait() { return false; }
		protected override bool IsLastHideWait() { return false; }
	}
}
