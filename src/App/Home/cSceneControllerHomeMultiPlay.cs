namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Samurai.App.Common;
	using Samurai.Network;

	/// <summary>
	/// ホーム画面殴り合い勝負シーンのメインコントローラ
	/// </summary>
	public class cSceneControllerHomeMultiPlay : aSceneController
	{
		public cSceneControllerHomeMultiPlay() { }

		/// <summary>
		/// The co-op quests shown as banners on the top screen.
		/// </summary>
		public List<cMultiplayQuestData> RoomTopList { get; set; } = new List<cMultiplayQuestData>();

		/// <summary>
		/// The open rooms; SelectedRoom is the one the room list chose, or null.
		/// </summary>
		public cMultiRoom[] RoomList { get; set; } = new cMultiRoom[0];
		public cMultiRoom SelectedRoom { get; set; }

		/// <summary>
		/// Set by executeKunoichi when the kunoichi list asked for her detail screen.
		/// </summary>
		public bool KunoichiDetailRequest { get; private set; }

		/// <summary>
		/// Opens the kunoichi list of the generic menu for the calling screen and waits until it
		/// closes.
		/// </summary>
		public IEnumerator executeKunoichi(aPrefabController caller)
		{
			KunoichiDetailRequest = false;
			if (GenericUI.IsNotExistGenericMenu)
			{
				yield return GenericUI.LoadGenericMenu();
			}
			GenericUI.ShowGenericMenu_OpenKunoichiList();
			yield return null;
			while (GenericUI.IsGenericMenuShow)
			{
				if (GenericUI.NextIsKunoichiDetail)
				{
					KunoichiDetailRequest = true;
					break;
				}
				yield return null;
			}
		}

		public bool CheckFriendInQuest(int questID)
		{
			return RoomList.Any(x => x.friend && x.quest_id == questID);
		}

		public bool CheckFriendInStage(int index)
		{
			return index < RoomTopList.Count && CheckFriendInQuest(RoomTopList[index].ID);
		}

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
