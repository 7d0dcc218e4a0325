/*
 * Builds and runs a home-screen quest list that groups event, kunoichi and key quests into folders
 * and lets the player drill down, go back or pick a quest. create() first builds an in-memory
 * folder tree rooted at m_Top from the quest table, numbers its nodes, and instantiates one list
 * item per node. execute() then repeatedly fills the grid through showItems for the current folder
 * and polls menu buttons and item presses each frame until a quest is chosen or the screen is
 * exited. Item rows are reused across folders by node index, and grid repositioning is deferred to
 * Update through m_PositionFlag so it runs only after show/hide animations finish.
 */
using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Home
{
	/// <summary>
	/// ホーム クエスト選択UI 制御.
	/// </summary>
	public class cPrefabControllerHomeUIEventQuestSelect : aPrefabController
	{
		/// <summary>
		/// Initial name given to every item row in create; showItems renames the rows it shows with
		/// quest.getName(), and the grid sorts children alphabetically by name.
		/// </summary>
		private const string PrioZ = "Z";

		/// <summary>
		/// トップクエスト情報.
		/// </summary>
		private cEventQuest m_Top;

		/// <summary>
		/// 表示中フォルダ.
		/// </summary>
		private eEventFolder m_Folder;

		/// <summary>
		/// 表示中フォルダ.
		/// </summary>
		private int m_FolderID = 0;

		/// <summary>
		/// メニュー 制御.
		/// </summary>
		private cPrefabControllerHomeUIEventQuestMenu m_Menu;

		/// <summary>
		/// アイテム 制御.
		/// </summary>
		private cPrefabControllerHomeUIEventQuestItem[] m_Item;

		/// <summary>
		/// 追加情報 制御.
		/// </summary>
		private cPrefabControllerHomeUIEventQuestExtra m_Extra;

		/// <summary>
		/// 詳細ダイアログ 制御.
		/// </summary>
		private Samurai.App.Generic.cPrefabControllerUIDetailDialog m_DetailDialog;

		/// <summary>
		/// グリッド.
		/// </summary>
		private UIGrid m_Grid;

		/// <summary>
		/// スクロールビュー.
		/// </summary>
		private UIScrollView m_ScrollView;

		/// <summary>
		/// 選択したクエスト情報.
		/// </summary>
		private cQuestInfomation m_Quest;

		/// <summary>
		/// 終了結果.
		/// </summary>
		private eQuestCommonResult m_Result;

		/// <summary>
		/// 遷移先.
		/// </summary>
		private string m_NextScene;

		/// <summary>
		/// 位置調整フラグ.
		/// </summary>
		private bool m_PositionFlag = false;

		/// <summary>
		/// スタミナゲージ.
		/// </summary>
		private Samurai.App.Common.cPrefabControllerCommonUIStaminaGauge m_UIStaminaGauge = null;

		/// <summary>
		/// constracter.
		/// </summary>
		/// <param name="parentScene">親となるシーンの制御クラス</param>
		public cPrefabControllerHomeUIEventQuestSelect(aSceneController parentScene)
			: base(parentScene)
		{
		}

		/// <summary>
		/// 終了結果.
		/// </summary>
		public eQuestCommonResult Result
		{
			get
			{
				return this.m_Result;
			}
		}

		/// <summary>
		/// 遷移先.
		/// </summary>
		public string NextScene {
			get {
				return this.m_NextScene;
			}
		}

		/// <summary>
		/// クエストの追加.
		/// </summary>
		/// <param name="info">クエスト情報</param>
		/// <param name="key">開始に鍵が必要なクエストの鍵アイテム</param>
		/// <param name="isTop">TOPに表示するクエストか</param>
		private void addQuest(cQuestInfomation info, eKeyItem key = eKeyItem.None, bool isTop = false)
		{
			// Places one quest in the tree under m_Top, creating any missing folder nodes on the
			// way. Resulting paths: Kunoichi genre goes to Top/Kunoichi; Key genre with an event
			// folder goes to Top/Event(id)/KeyItem(key); Key genre with isTop and no event folder
			// goes to Top/KeyItem(key); other Key quests go to Top/Key/KeyItem(key); non-key
			// quests with an event folder go to Top/Event(id); anything else sits directly under
			// Top.
			cQuestTable table = GameManager.ParamManager.QuestTable;
			cEventFolderData eventFolder = table.getEventFolderData(info.ID);
			// Kunoichi is tested before the event-folder lookup, so a kunoichi quest lands in the
			// Kunoichi folder even when the table returns an event folder for it.
			if (info.Genre == eQuestGenre.Kunoichi) {
				// The Kunoichi folder is created under m_Top the first time a Kunoichi quest is added.
				cEventQuest kunoichi = this.m_Top.FindFolder(eEventFolder.Kunoichi, 0);
				if (kunoichi == null) {
					kunoichi = new cEventQuest(eEventFolder.Kunoichi, 0, 0);
					this.m_Top.AddChild(kunoichi);
				}
				kunoichi.AddChild(new cEventQuest(info));
			} else if (info.Genre == eQuestGenre.Key) {
				if (eventFolder != null) {
					cEventQuest evt = this.m_Top.FindFolder(eEventFolder.Event, eventFolder.ID);
					if (evt == null) {
						// The event's priority is stored only on the Event folder node; the nested
						// folders and plain quest nodes below are created with 0.
						evt = new cEventQuest(eEventFolder.Event, eventFolder.ID, eventFolder.Priority);
						this.m_Top.AddChild(evt);
					}
					cEventQuest folder = evt.FindFolder(eEventFolder.KeyItem, (int)key);
					if (folder == null) {
						folder = new cEventQuest(eEventFolder.KeyItem, (int)key, 0);
						evt.AddChild(folder);
					}
					folder.AddChild(new cEventQuest(info, key));
				} else if (isTop) {
					cEventQuest folder = this.m_Top.FindFolder(eEventFolder.KeyItem, (int)key);
					if (folder == null) {
						folder = new cEventQuest(eEventFolder.KeyItem, (int)key, 0);
						this.m_Top.AddChild(folder);
					}
					folder.AddChild(new cEventQuest(info, key));
				} else {
					cEventQuest key2 = this.m_Top.FindFolder(eEventFolder.Key, 0);
					if (key2 == null) {
						key2 = new cEventQuest(eEventFolder.Key, 0, 0);
						this.m_Top.AddChild(key2);
					}
					cEventQuest folder = key2.FindFolder(eEventFolder.KeyItem, (int)key);
					if (folder == null) {
						folder = new cEventQuest(eEventFolder.KeyItem, (int)key, 0);
						key2.AddChild(folder);
					}
					folder.AddChild(new cEventQuest(info, key));
				}
			} else if (eventFolder != null) {
				cEventQuest evt = this.m_Top.FindFolder(eEventFolder.Event, eventFolder.ID);
				if (evt == null) {
					evt = new cEventQuest(eEventFolder.Event, eventFolder.ID, eventFolder.Priority);
					this.m_Top.AddChild(evt);
				}
				evt.AddChild(new cEventQuest(info));
			} else {
				this.m_Top.AddChild(new cEventQuest(info));
			}
		}

		/// <summary>
		/// 生成処理.
		/// </summary>
		public IEnumerator create()
		{
			// The stamina gauge is created first because the menu created later is attached to it
			// through SetStaminaGaugeParent.
			this.m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge(this.ParentScene);
			yield return cGameManager.StartCoroutine(this.m_UIStaminaGauge.Create(false, false, eLayer.UI_Over));

			cQuestTable table = GameManager.ParamManager.QuestTable;
			// Key quest data is synchronised before listing, so the listKey and listTopKey calls
			// below read the synced state.
			yield return cGameManager.StartCoroutine(table.syncKeyQuestData());
			this.m_Top = new cEventQuest(eEventFolder.Top, 0, 0);

			ArrayList list = table.listEvent();
			foreach (cQuestInfomation info in list) {
				this.addQuest(info);
			}
			list = table.listKunoichi();
			foreach (cQuestInfomation info in list) {
				this.addQuest(info);
			}

			// Starts at 1, so the eKeyItem value 0 is never listed; each remaining key item is
			// queried, and a null list means that key has no quests.
			for (int i = 1; i < cKeyItemData.Count; i++) {
				eKeyItem key = (eKeyItem)i;
				list = table.listKey(key);
				if (list != null) {
					foreach (cQuestInfomation info in list) {
						this.addQuest(info, key);
					}
				}
			}
			// The same keys are queried a second time for top-level key quests; isTop only changes
			// placement for quests that have no event folder.
			for (int i = 1; i < cKeyItemData.Count; i++) {
				eKeyItem key = (eKeyItem)i;
				list = table.listTopKey(key);
				if (list != null) {
					foreach (cQuestInfomation info in list) {
						this.addQuest(info, key, true);
					}
				}
			}

			int items = -1;
			// SetIndex numbers the tree starting from -1 and returns the value used as the number
			// of item rows; showItems later indexes m_Item with each node's Index, so every
			// displayed node must have an Index below this count.
			items = this.m_Top.SetIndex(items);

			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundleBinder binder = rm.LoadBinder("UI/Home",
				new string[] { "UIEventQuestItem", "UIEventQuestMenu", "UIEventQuestSelect", "UIEventQuestExtra" });
			// The binder groups the four prefabs loaded below and is released only after all of
			// them are instantiated.
			while (binder.IsLoading)
				yield return null;

			cAssetBundle ab = rm.Load("UI/Home/UIEventQuestItem");
			while (ab.IsLoading)
				yield return null;
			this.m_Item = new cPrefabControllerHomeUIEventQuestItem[items];
			for (int i = 0; i < items; i++) {
				this.m_Item[i] = new cPrefabControllerHomeUIEventQuestItem(this.ParentScene);
				rm.InstantiatePrefabUI(ab.Object, this.m_Item[i], eLayer.UI_Over);
			}
			ab.Unload();

			ab = rm.Load("UI/Home/UIEventQuestMenu");
			while (ab.IsLoading)
				yield return null;
			this.m_Menu = new cPrefabControllerHomeUIEventQuestMenu(this.ParentScene);
			rm.InstantiatePrefabUI(ab.Object, this.m_Menu, eLayer.UI_Over);
			this.AddChildPrefabController(this.m_Menu);
			ab.Unload();
			this.m_Menu.SetStaminaGaugeParent(this.m_UIStaminaGauge);

			ab = rm.Load("UI/Home/UIEventQuestSelect");
			while (ab.IsLoading)
				yield return null;
			// This controller's own prefab supplies the Grid and ScrollView read in Awake; the
			// item rows attached further down use those references.
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload();

			ab = rm.Load("UI/Home/UIEventQuestExtra");
			while (ab.IsLoading)
				yield return null;
			this.m_Extra = new cPrefabControllerHomeUIEventQuestExtra(this.ParentScene, cPrefabControllerHomeUIEventQuestExtra.Type.Event);
			// Unlike the other parts, the extra panel is placed on the UI layer rather than
			// UI_Over.
			rm.InstantiatePrefabUI(ab.Object, this.m_Extra, eLayer.UI);
			ab.Unload();

			binder.Release();

			this.m_DetailDialog = new Samurai.App.Generic.cPrefabControllerUIDetailDialog(ParentScene);
			yield return cGameManager.StartCoroutine(this.m_DetailDialog.Create(eLayer.UI_Over));

			int index = 0;
			foreach (cPrefabControllerHomeUIEventQuestItem item in this.m_Item) {
				// Every row starts hidden-state named PrioZ and is attached to the grid once here;
				// later folder changes only rename, refill, show and hide these same rows.
				item.Object.name = PrioZ;
				item.addTo(this.m_ScrollView, this.m_Grid);
				index++;
			}
			this.resetPosition();
			yield return null;
		}

		/// <summary>
		/// 位置調製予約.
		/// </summary>
		private void resetPosition()
		{
			this.m_PositionFlag = true;
		}

		/// <summary>
		/// アイテムの表示.
		/// </summary>
		/// <param name="folder">フォルダ</param>
		/// <param name="folderid">フォルダID</param>
		private void showItems(eEventFolder folder, int folderid = 0)
		{
			cQuestTable table = GameManager.ParamManager.QuestTable;
			this.m_Folder = folder;
			this.m_FolderID = folderid;
			ArrayList list = null;
			if (folder == eEventFolder.None) {
				// The None folder shows the top-level children; any other folder is looked up from
				// m_Top, and an unknown folder returns without showing anything, leaving the extra
				// panel untouched.
				list = this.m_Top.Children;
			} else {
				cEventQuest fileter = this.m_Top.FindFolder(folder, folderid);
				if (fileter == null)
					return;
				list = fileter.Children;
			}
			if (list != null) {
				foreach (cEventQuest quest in list) {
					cPrefabControllerHomeUIEventQuestItem uipc = this.m_Item[quest.Index];
					switch (quest.Folder) {
					case eEventFolder.None:
						uipc.setInfomation(quest.Infomation);
						uipc.EndTime = table.getEndTime(quest.Infomation.ID);
						break;
					case eEventFolder.KeyItem:
						// A key-item folder shows a playable quest directly when one exists,
						// otherwise it shows the key item itself.
						cQuestInfomation keyQuest = quest.getPlayableQuest();
						if (keyQuest == null) {
							uipc.setKeyItem(quest.Key);
						} else {
							uipc.setInfomation(keyQuest);
							uipc.EndTime = table.getEndTime(keyQuest.ID);
						}
						break;
					case eEventFolder.Event:
						uipc.setFolder(quest.Folder, quest.FolderID);
						break;
					default:
						uipc.setFolder(quest.Folder);
						break;
					}
					uipc.Object.name = quest.getName();
					uipc.EventQuest = quest;
					uipc.Show(0.0f);
				}
			}
			this.m_Extra.Show(0f);
		}

		/// <summary>
		/// アイテムの非表示.
		/// </summary>
		private void hideItems()
		{
			// Only rows currently showing are hidden, so rows unused by the current folder are
			// skipped.
			foreach (cPrefabControllerHomeUIEventQuestItem item in this.m_Item) {
				if (item.IsShow)
					item.Hide(0f);
			}
			this.m_Extra.Hide(0f);
		}

		/// <summary>
		/// 破棄のタイミングで行いたい処理.
		/// </summary>
		public override void OnDestroy()
		{
			foreach (cPrefabControllerHomeUIEventQuestItem item in this.m_Item) {
				item.Destroy(true);
			}
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public IEnumerator execute()
		{
			// Refills the rows for whatever folder was last open, then resets the result to Next
			// and clears any previous selection before polling input.
			this.showItems(this.m_Folder, this.m_FolderID);

			this.Show(0.0f);
			this.resetPosition();

			GenericUI.FadeIn(0f);

			this.m_Quest = null;
			this.m_Result = eQuestCommonResult.Next;

			foreach (cPrefabControllerHomeUIEventQuestItem item in this.m_Item) {
				item.buttonReset();
			}

			while (this.m_Quest == null) {
				yield return null;
				// While the generic menu is open, a kunoichi-detail destination ends with
				// SafeSceneChange, a non-empty scene name ends with Exit, and otherwise the loop
				// only checks for a kunoichi change and keeps waiting.
				if (GenericUI.IsGenericMenuShow) {
					this.m_NextScene = GenericUI.GetNextSceneName();
					if (GenericUI.NextIsKunoichiDetail) {
						this.m_Result = eQuestCommonResult.SafeSceneChange;
						break;
					}
					if (this.m_NextScene != string.Empty) {
						this.m_Result = eQuestCommonResult.Exit;
						break;
					}
					cSceneControllerHomeQuestSelect scene = (cSceneControllerHomeQuestSelect)this.ParentScene;
					if (scene.CheckChangeKunoichi()) {
						yield return cGameManager.StartCoroutine(scene.ChangeKunoichi(true));
					}
					continue;
				}
				if (this.m_Menu == null)
					continue;
				if (this.m_Menu.BackPress || BackButton) {
					// Back at the top level leaves with Prev; inside a folder it animates this
					// screen out, waits for the animation, and rebuilds the top-level rows.
					if (this.m_Folder == eEventFolder.None) {
						this.m_Result = eQuestCommonResult.Prev;
						break;
					}
					this.m_Extra.Hide(0f);
					this.Hide(0f);
					while (this.IsPlaying) {
						yield return null;
					}
					this.hideItems();
					this.showItems(eEventFolder.None, 0);
					this.Show(0f);
					this.resetPosition();
					continue;

				} else if (this.m_Menu.KunoichiPress) {
					GenericUI.ShowGenericMenu_OpenKunoichiList();
					continue;
				} else if (this.m_Menu.MenuPress) {
					GenericUI.ShowGenericMenu();
					continue;
				} else {
					cPrefabControllerHomeUIEventQuestItem item = null;
					cPrefabControllerHomeUIEventQuestItem holdItem = null;
					// The first shown row that is either pressed or held is taken, and a press on
					// a row wins over a hold on that same row; only one of item or holdItem is set
					// per frame.
					foreach (cPrefabControllerHomeUIEventQuestItem preitem in this.m_Item) {
						if (preitem.IsShow) {
							if (preitem.Press) {
								item = preitem;
								break;
							} else if (preitem.Hold) {
								holdItem = preitem;
								break;
							}
						}
					}
					if (item != null) {
						switch (item.Folder) {
						case eEventFolder.Kunoichi:
							this.m_Extra.Hide(0f);
							this.Hide(0f);
							while (this.IsPlaying) {
								yield return null;
							}
							this.hideItems();
							this.showItems(eEventFolder.Kunoichi, 0);
							this.Show(0f);
							this.resetPosition();
							break;
						case eEventFolder.Key:
							this.m_Extra.Hide(0f);
							this.Hide(0f);
							while (this.IsPlaying) {
								yield return null;
							}
							this.hideItems();
							this.showItems(eEventFolder.Key, 0);
							this.Show(0f);
							this.resetPosition();
							break;
						case eEventFolder.KeyItem:
							// The key-quest dialog reports a quest ID through the callback; a
							// result of 0 or less means nothing was chosen and the loop continues.
							int result = 0;
							ArrayList keyQuests = item.EventQuest.List;
							yield return cGameManager.StartCoroutine(
								cPrefabControllerHomeUIKeyQuestSelect.Execute(
									this.ParentScene, item.KeyItem, keyQuests, (x) => result = x));
							if (result > 0) {
								cQuestInfomation quest = this.ParamManager.QuestTable.get(result);
								cGameServer server = this.ParamManager.GameServer;
								// The key quest is opened on the server before the row is updated
								// and m_Quest is set, which ends the selection loop.
								yield return cGameManager.StartCoroutine(server.openKeyQuest(quest.Story));
								item.setInfomation(quest);
								item.EndTime = ParamManager.QuestTable.getEndTime(quest.ID);
								this.m_Quest = quest;
								this.m_Result = eQuestCommonResult.Next;
							}
							break;
						case eEventFolder.Event:
							this.m_Extra.Hide(0f);
							this.Hide(0f);
							while (this.IsPlaying) {
								yield return null;
							}
							this.hideItems();
							this.showItems(eEventFolder.Event, item.EventQuest.FolderID);
							this.Show(0f);
							this.resetPosition();
							break;
						default:
							// Plain quest rows end the loop immediately with the row's quest and
							// Next.
							this.m_Quest = item.Quest;
							this.m_Result = eQuestCommonResult.Next;
							break;
						}
					} else if (holdItem != null) {
						string message = holdItem.Detail;
						holdItem = null;
						if (!string.IsNullOrEmpty(message)) {
							// Scrolling is switched off while the detail dialog is open, so drags
							// inside the dialog do not move the list behind it.
							this.m_ScrollView.enabled = false;
							yield return cGameManager.StartCoroutine(this.m_DetailDialog.Open(message));
							yield return cGameManager.StartCoroutine(this.m_DetailDialog.Execute());
							this.m_ScrollView.enabled = true;
						}
					}
				}
			}
			foreach (cPrefabControllerHomeUIEventQuestItem item in this.m_Item) {
				// Leaving waits until no row is still downloading before fading out and hiding the
				// screen.
				while (item.DownLoading) {
					yield return null;
				}
			}
			GenericUI.FadeOut(0f);
			while (GenericUI.IsFadePlaying) {
				yield return null;
			}
			this.m_Extra.Hide(0f);
			this.Hide(0f);
			this.hideItems();
		}

		/// <summary>
		/// Awake時に実行される処理を記述します.
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer index = this.Object.GetComponent<cMbUIControlIndexer>();
			this.m_Grid = index.getGameObject("Grid").GetComponent<UIGrid>();
			this.m_ScrollView = index.getGameObject("ScrollView").GetComponent<UIScrollView>();

			// Alphabetic sorting orders rows by the GameObject names set in create and showItems.
			this.m_Grid.sorting = UIGrid.Sorting.Alphabetic;

			this.ShowInit();
		}

		/// <summary>
		/// Start時に実行される処理を記述します.
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// Update時に実行される処理を記述します.
		/// </summary>
		public override void Update()
		{
			// Layout work is skipped until initialisation ends and while a show/hide animation
			// plays, so a reserved reposition waits for the animation to finish.
			if (!this.IsInitialize)
				return;
			if (this.IsPlaying)
				return;

			// 位置調製予約
			if (this.m_PositionFlag) {
				this.m_PositionFlag = false;
				this.m_Grid.Reposition();
				this.m_ScrollView.ResetPosition();
				this.m_ScrollView.InitScrollBounds(false, true);
				// Dragging is enabled only when the rows are taller than the visible clip area;
				// for example, a 600-high clip region with 5 rows of cellHeight 150 gives 750 >
				// 600, so drag is on, while 3 rows give 450 and drag stays off.
				bool canDrag = this.m_ScrollView.panel.baseClipRegion.w < this.m_Grid.GetChildList().Count * this.m_Grid.cellHeight;
				foreach (Transform transform in this.m_Grid.GetChildList()) {
					UIDragScrollView dsv = transform.GetComponentInChildren<UIDragScrollView>(true);
					if (dsv != null) {
						dsv.enabled = canDrag;
					}
				}
			}
		}

		/// <summary>
		/// 選択したクエストの取得.
		/// </summary>
		public cQuestInfomation Quest {
			get {
				return this.m_Quest;
			}
		}

		/// <summary>
		/// 表示順同士の比較.
		/// </summary>
		public int ComparisonItem(Transform a, Transform b)
		{
			// Names are parsed as integers and compared in reverse, so larger numbers sort first;
			// names "3" and "5" give 5 - 3 = 2, placing "5" ahead of "3". A name that is not an
			// integer makes int.Parse throw.
			int ia = int.Parse(a.gameObject.name);
			int ib = int.Parse(b.gameObject.name);
			return (ib - ia);
		}
	}
}
