/*
 * Lets the player pick a reward for a selected ticket. Load keeps the ticket ID in a static field,
 * finds the matching ticket item, fetches the choice list from the server, and builds the list UI,
 * generic menu and background one after another. Exec shows the list, waits while it plays, and
 * runs it. It then goes to the list's NextScene, or back to HomeGiftBox with the ticket ID reset.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;

	using Samurai.App.Common;
	using Samurai.Network;

	/// <summary>
	/// cSceneControllerHomeGiftChoiceSelectList
	/// </summary>
	public class cSceneControllerHomeGiftChoiceSelectList : aSceneController
	{
		#region static variable
		/// <summary>
		/// menuで選ばれたチケットID
		/// </summary>
		private static uint m_TicketID;
		#endregion

		#region local variable

		/// <summary>
		/// 戦国宝箱ガチャのリスト表示
		/// </summary>
		private cPrefabControllerHomeUIGiftChoiceSelectList m_SelectGachaList;
		private cPrefabControllerCommonBackground m_Back = null;

		#endregion // local variable

		#region player functions

		public cSceneControllerHomeGiftChoiceSelectList() { }

		public override void Awake()
		{
			base.Awake();

		}

		public override void Update()
		{

			if (!this.ExecWait) return;

			base.Update();
		}

		/// <summary>
		/// やりたい事は、アセットバンドルのDL状態を纏めるやーつ
		/// とオブジェクトの生成！
		/// </summary>
		/// <returns></returns>
		public override IEnumerator Load()
		{

			while (!LoadWait)
			{
				yield return null;
			}

			// The ticket ID is static and read from the scene argument while it is 0 or when a
			// ticket ID is passed, so re-entering without one keeps the earlier ticket.
			if (m_TicketID == 0 || this.SceneManager.HasKey(cSceneParamaterKey.Argument))
			m_TicketID = (uint)this.SceneManager.Argument;

			// 選んでいるチケットを取り出す
			cItem realItem = GameManager.ParamManager.Player.ItemList.find(eItemCategory.Ticket, m_TicketID);

			// Filled in place by chooseListGet before the list UI is created from it.
			List<cChooseParam> chooseItemList = new List<cChooseParam>();
			cGameServer server = GameManager.ParamManager.GameServer;
			yield return server.chooseListGet(m_TicketID, chooseItemList);


			//戦国宝箱ガチャのリスト表示
			m_SelectGachaList = new cPrefabControllerHomeUIGiftChoiceSelectList(this);
			yield return m_SelectGachaList.Create(chooseItemList,realItem);

			if (GenericUI.IsNotExistGenericMenu)
			{
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}

			m_Back = new cPrefabControllerCommonBackground(this);

			yield return m_Back.create();

			this.LoadEnd();
		}

		public override IEnumerator Exec()
		{
			while (!ExecWait)
			{
				yield return null;
			}
			while (!m_Back.IsInitialize)
			{
				yield return null;
			}
			while (!m_SelectGachaList.IsInitialize)
			{
				yield return null;
			}

			m_Back.Show(0f);
			m_SelectGachaList.Show(0f);

			while (this.IsFirstShowWait())
			{
				yield return null;
			}
			// 選択画面
			yield return m_SelectGachaList.Execute();
			// 次のシーンをセット
			string NextScene = m_SelectGachaList.NextScene;

			// An empty result means going back to the gift box, and the ticket resets to 0 so the
			// next entry reads its ID from the scene argument.
			if(string.IsNullOrEmpty(NextScene))
			{
				NextScene = "HomeGiftBox";
				m_TicketID = 0;
				
			}
			else NextScene = m_SelectGachaList.NextScene;


			while (this.IsLastHideWait())
			{
				yield return null;
			}
			
			SceneManager.NextScene(NextScene);
		}

		/// <summary>
		/// Both the show wait and the hide wait last as long as the list UI is playing.
		/// </summary>
		protected override bool IsFirstShowWait() { return m_SelectGachaList.IsPlaying; }
		protected override bool IsLastHideWait() { return m_SelectGachaList.IsPlaying; }

		#endregion
	}

}
