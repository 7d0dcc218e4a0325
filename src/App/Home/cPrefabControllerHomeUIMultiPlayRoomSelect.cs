/*
 * Shows a scrolling list of co-op rooms and waits until the player taps one or backs out.
 * ExecRoomSelect drives the whole run: it clears the scene's SelectedRoom, has Create load the
 * list prefab and one item per room, then has Execute show the list and poll input every frame.
 * When a room is tapped, Execute writes it back to the scene before hiding, and the controller is
 * destroyed afterwards. Items are added in the same order as rooms, so an item's position in
 * m_Items picks its room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// List of co-op rooms to join. The chosen room is handed to the scene as SelectedRoom; the
	/// common menu's back leaves with none.
	/// </summary>
	public class cPrefabControllerHomeUIMultiPlayRoomSelect : aPrefabController
	{
		/// <summary>
		/// The co-op common menu whose back and menu buttons serve this list while it is open.
		/// </summary>
		public static cPrefabControllerHomeUIMultiPlayCommon Menu { get; set; }

		private UIGrid m_Grid;
		private UIScrollView m_ScrollView;
		/// <summary>
		/// Filled by Create in the order of the rooms array, so an index found here is also the
		/// index into rooms.
		/// </summary>
		private List<cPrefabControllerHomeUIMultiPlayRoomSelectItem> m_Items = new List<cPrefabControllerHomeUIMultiPlayRoomSelectItem>();

		public cPrefabControllerHomeUIMultiPlayRoomSelect(aSceneController parentScene) : base(parentScene) { }

		public static IEnumerator ExecRoomSelect(cSceneControllerHomeMultiPlay parent, cMultiRoom[] rooms)
		{
			// Cleared first so that leaving with back reports no room rather than the one picked
			// on an earlier call.
			parent.SelectedRoom = null;
			cPrefabControllerHomeUIMultiPlayRoomSelect select = new cPrefabControllerHomeUIMultiPlayRoomSelect(parent);
			yield return select.Create(rooms);
			yield return select.Execute(parent, rooms);
			select.Destroy(true);
		}

		private IEnumerator Create(cMultiRoom[] rooms)
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIMultiPlayRoomSelect", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload(false);

			// One bundle serves every item and is unloaded only after all items have been
			// instantiated from it.
			ab = rm.Load("UI/Home/UIMultiPlayRoomSelectItem", false);
			while (ab.IsLoading) yield return null;
			foreach (cMultiRoom room in rooms)
			{
				cPrefabControllerHomeUIMultiPlayRoomSelectItem item = new cPrefabControllerHomeUIMultiPlayRoomSelectItem(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, item, eLayer.UI_Over);
				item.addTo(m_ScrollView, m_Grid);
				item.setRoom(room);
				AddChildPrefabController(item);
				m_Items.Add(item);
			}
			ab.Unload(false);
		}

		private IEnumerator Execute(cSceneControllerHomeMultiPlay parent, cMultiRoom[] rooms)
		{
			while (!IsInitialize) yield return null;
			Show();
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			while (IsPlaying) yield return null;

			// Menu back and menu presses are checked before item taps, so back pressed in the same
			// frame as a tap leaves with no room.
			while (true)
			{
				yield return null;
				if (Menu != null)
				{
					if (Menu.BackPress || BackButton)
					{
						break;
					}
					if (Menu.MenuPress)
					{
						GenericUI.ShowGenericMenu();
						continue;
					}
				}
				// The first pressed item wins; a press on item 2 selects rooms[2].
				int index = m_Items.FindIndex(x => x.Press);
				if (index >= 0)
				{
					parent.SelectedRoom = rooms[index];
					break;
				}
			}
			Hide();
			while (IsPlaying) yield return null;
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Grid = indexer.getComponent<UIGrid>("Grid");
			m_ScrollView = indexer.getComponent<UIScrollView>("ScrollView");
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
		}
	}
}
