/*
 * Shows the present box. Load fetches the box from the server while it builds the UI_Over root,
 * generic menu and background as pooled coroutines. The gift box UI is created only after those
 * finish, because it is built from the fetched data. Exec shows the background, runs the gift box
 * UI, then goes to its NextScene, or to HomeMain when that is null. Both wait hooks return false,
 * so those waits end at once.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;

	using Samurai.App.Common;
	using Samurai.Network;

	public class cSceneControllerHomeGiftBox : aSceneController
	{
		#region local variable

		private cPresentBox m_Box = null; // プレゼントボックスのリザルト一覧
		private cPrefabControllerCommonBackground m_Back = null; //共通背景アセット
		private cPrefabControllerHomeUIGiftBox m_GiftBox = null;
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
			this.GenericUI.ShowLoading(true);

			while (!LoadWait)
			{
				yield return null;
			}

			m_Box = new cPresentBox();
			var coroutineList = new ArrayList();
			cGameServer server = this.GameManager.ParamManager.GameServer;
			// The server fills m_Box in place, and the pooled run below must finish before the box
			// is used.
			cCoroutine.Pool(server.getPresentBox(m_Box), coroutineList, false);

			if (cUtility.GetRoot(eLayer.UI_Over) == null)
			{
				cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), coroutineList, false);
			}

			if (GenericUI.IsNotExistGenericMenu)
			{
				cCoroutine.Pool(GenericUI.LoadGenericMenu(), coroutineList, false);
			}

			m_Back = new cPrefabControllerCommonBackground(this);
			cCoroutine.Pool(m_Back.create(), coroutineList, false);

			while (cCoroutine.Run(coroutineList, 50))
			{
				yield return null;
			}

			m_GiftBox = new cPrefabControllerHomeUIGiftBox(this);
			yield return cGameManager.StartCoroutine(m_GiftBox.create(m_Box));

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
			while (!m_Back.IsInitialize)
			{
				yield return null;
			}
			while (!m_GiftBox.IsInitialize)
			{
				yield return null;
			}

			m_Back.Show(0f);
			
			yield return cGameManager.StartCoroutine(m_GiftBox.execute());

			while (this.IsLastHideWait())
			{
				yield return null;
			}

			string next = m_GiftBox.NextScene;

			if ( next == null) SceneManager.NextScene("HomeMain");
			else SceneManager.NextScene(next);
		}

		protected override bool IsFirstShowWait()	{ return false; }
		protected override bool IsLastHideWait()	{ return false; }
	}

}
