/*
 * Runs the multiplayer stage entry screen: it builds its child UI pieces, shows the current deck,
 * then reacts to input until it settles on a result for the caller. create loads and instantiates
 * everything. Awake binds the named child objects, including the command slots held by the nested
 * cCommand. Update turns button states into press flags each frame, and execute reads those flags
 * in a fixed order of priority inside its main loop. Switching decks, choosing a boost item,
 * opening command detail and checking the room entry rules all happen inside execute. The loop
 * ends with a value in Result, and the thumbnail atlases are released afterwards.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIMultiPlayStageEntry : aPrefabController
	{
		/// <summary>
		/// Holds two rows of command slots for the deck's samurai, the fixed row and the selected
		/// row. SetComponents binds the slot widgets, LoadAsset creates one hex icon per slot, and
		/// Show fills both rows from a deck. CheckAnyPressed then reports which slot was tapped.
		/// </summary>
		class cCommand
		{
			/// <summary>
			/// Widgets for one slot. ButtonEnable is written by the row fillers and gates whether a
			/// released button counts as a press in CheckAnyPressed.
			/// </summary>
			struct sCommand
			{
				public GameObject Object;
				public GameObject Icon;
				public UILabel Level;
				public cMbUIControlButton Button;
				public bool ButtonEnable;
			}
			/// <summary>
			/// Matches the four numbered slot names built in SetComponents, from "Com_fix01" to
			/// "Com_fix04", and deck samurai positions 0 to 3.
			/// </summary>
			private const int UNIT_NUM = 4;

			private cPrefabControllerCommonUIHexIcon[] m_HexIcon_fix = new cPrefabControllerCommonUIHexIcon[UNIT_NUM];
			/// <summary>
			/// The slots are structs held in arrays, so writes through an index such as
			/// m_Command_fix[i].Level change the stored element; writing to a local copy would not.
			/// </summary>
			private sCommand[] m_Command_fix = new sCommand[UNIT_NUM];
			private cPrefabControllerCommonUIHexIcon[] m_HexIcon_sel = new cPrefabControllerCommonUIHexIcon[UNIT_NUM];
			private sCommand[] m_Command_sel = new sCommand[UNIT_NUM];

			public struct sTarget
			{
				public GameObject Object;
				public int index;
			}
			/// <summary>
			/// Last slot found pressed. Target returns a copy, and the value is kept until another
			/// press is found.
			/// </summary>
			private sTarget m_Target = new sTarget();

			/// <summary>
			/// Curried builder: parameter manager, then deck index, then target arrays. It fills
			/// the fixed row from the multi command action, one slot per entry of the arrays.
			/// </summary>
			System.Func<cGameParamManager, System.Func<int, System.Action<sCommand[], cPrefabControllerCommonUIHexIcon[]>>> setCommandFixed = 
				(cGameParamManager paramManager) => {
					// The player is read once when the manager is applied; the inner function then
					// fetches the deck for the given index.
					var player = paramManager.Player;
					return (int index) => {
						var deck = player.getDeck(index);
						return (sCommand[] command, cPrefabControllerCommonUIHexIcon[] hexIcon) => {
							// Column i shows samurai position i of the deck, and the count comes
							// from the passed array.
							for (int i = 0; i < command.Length; ++i)
							{
								var sam = deck.getSamurai(i);
								// An empty deck position hides the whole slot and skips its icon
								// and label update.
								bool isVacate = sam != null ? false : true;
								CSTransform.SetSafeActive(command[i].Object, !isVacate);
								if (isVacate) continue;
								// The action data is looked up before the None test, so the lookup
								// also runs for None.
								var a = sam.getCommandActionMulti();
								var ad = paramManager.getCommandActionData(a);
								if (a != eCommandAction.None) {
									// The level shown comes from the samurai's command entry at
									// the multi action index, formatted into the localized
									// "MultiPlayCommandLevel" template.
									var act = sam.Command[sam.getCommandActionMultiIndex()];
									command[i].Level.text = string.Format(Text.Get("MultiPlayCommandLevel"), act.Level);
									command[i].ButtonEnable = true;

									// The icon is filled with the true flag in this row and false
									// in the selected row, then re-parented under this slot's
									// anchor.
									hexIcon[i].setIconDataFull(ad, sam, true);
									CSTransform.SetParentNoChangeLocalTransform(hexIcon[i].Object, command[i].Icon);
								} else {
									// With no multi action, the slot shows an empty icon and no
									// level, and its button is disabled so CheckAnyPressed ignores
									// it.
									command[i].Level.text = string.Empty;
									command[i].ButtonEnable = false;
									hexIcon[i].dispLock(false);
									hexIcon[i].setEmpty();
								}
								var w = command[i].Icon.GetComponent<UIWidget>();
								// Depth is staggered per column. With an anchor depth of 10, slot
								// 0 gets 10 and slot 3 gets 10 + 15 = 25.
								hexIcon[i].SetDepth(w.depth + (i * 5));
								hexIcon[i].Show();
							}
						};
					};
			};
			/// <summary>
			/// Same shape as setCommandFixed, but it reads the custom multi action and repairs a
			/// custom choice whose command index cannot be found.
			/// </summary>
			System.Func<cGameParamManager, System.Func<int, System.Action<sCommand[], cPrefabControllerCommonUIHexIcon[]>>> setCommandSelected = 
				(cGameParamManager paramManager) => {
					var player = paramManager.Player;
					return (int index) => {
						var deck = player.getDeck(index);
						return (sCommand[] command, cPrefabControllerCommonUIHexIcon[] hexIcon) => {
							for (int i = 0; i < command.Length; ++i)
							{
								var sam = deck.getSamurai(i);
								bool isVacate = sam != null ? false : true;
								CSTransform.SetSafeActive(command[i].Object, !isVacate);
								if (isVacate) continue;
								var a = sam.getCommandActionMultiCustom();
								var ad = paramManager.getCommandActionData(a);
								if (a != eCommandAction.None) {
									int actionIndex = sam.getCommandActionMultiCustomIndex();
									// A custom action is set but its index is negative: the custom
									// action is reset to the samurai's command at
									// cSamurai.Command3, and the index, action and data are read
									// again.
									if (actionIndex < 0) {
										sam.setCommandActionCustom(sam.getCommandAction(cSamurai.Command3));
										actionIndex = sam.getCommandActionMultiCustomIndex();
										a = sam.getCommandActionMultiCustom();
										ad = paramManager.getCommandActionData(a);
									}

									// If the index is still negative after the reset, the slot is
									// shown as empty with its button disabled.
									if (actionIndex < 0) {
										command[i].Level.text = string.Empty;
										command[i].ButtonEnable = false;
										hexIcon[i].setEmpty();

									} else {
										var act = sam.Command[actionIndex];
										command[i].Level.text = string.Format(Text.Get("MultiPlayCommandLevel"), act.Level);
										command[i].ButtonEnable = true;

										hexIcon[i].setIconDataFull(ad, sam, false);
										CSTransform.SetParentNoChangeLocalTransform(hexIcon[i].Object, command[i].Icon);
									}
								} else {
									command[i].Level.text = string.Empty;
									command[i].ButtonEnable = false;
									hexIcon[i].setEmpty();
								}
								var w = command[i].Icon.GetComponent<UIWidget>();
								hexIcon[i].SetDepth(w.depth + (i * 5));
								hexIcon[i].Show();
							}
						};
					};
			};

			public cCommand()
			{
				m_Target = new sTarget();
			}

			/// <summary>
			/// Binds each slot by a name built from a 1-based index. For i = 0 this gives
			/// "Com_fix01", "Com_fix01_IconAnchor" and "Com_fix01_Level", and the "sel" names
			/// likewise. This must run before LoadAsset, which parents the icons to these anchors.
			/// </summary>
			public void SetComponents(cMbUIControlIndexer indexer)
			{
				for (int i = 0; i < UNIT_NUM; ++i) {
					m_Command_fix[i].Icon 		= indexer.getGameObject(string.Format("Com_fix0{0}_IconAnchor", i+1));
					m_Command_fix[i].Object 	= indexer.getGameObject(string.Format("Com_fix0{0}", i+1));
					m_Command_fix[i].Button 	= m_Command_fix[i].Object.GetComponent<cMbUIControlButton>();
					m_Command_fix[i].Level 		= indexer.getComponent<UILabel>(string.Format("Com_fix0{0}_Level", i+1));
					m_Command_fix[i].ButtonEnable = false;

					m_Command_sel[i].Icon 		= indexer.getGameObject(string.Format("Com_sel0{0}_IconAnchor", i+1));
					m_Command_sel[i].Object 	= indexer.getGameObject(string.Format("Com_sel0{0}", i+1));
					m_Command_sel[i].Button 	= m_Command_sel[i].Object.GetComponent<cMbUIControlButton>();
					m_Command_sel[i].Level 		= indexer.getComponent<UILabel>(string.Format("Com_sel0{0}_Level", i+1));
					m_Command_sel[i].ButtonEnable = false;
				}
			}

			/// <summary>
			/// Waits for the UI/Common directory to load, then for the UIHexIcon asset. It
			/// instantiates two icons per slot, one per row, and parents each under its slot
			/// anchor. The bundle is unloaded only after all the instances exist.
			/// </summary>
			public IEnumerator LoadAsset(aSceneController parentScene)
			{
				var rm = parentScene.ResourceManager;
				cAssetBundle asset = rm.LoadDirectory("UI/Common", false, false);
				while(asset.IsLoading == true) yield return null;
				asset.LoadAssetAsync(new string[] { "UIHexIcon" });
				while (asset.IsLoadingAssets) yield return null;
				for (int i = 0; i < UNIT_NUM; ++i) {
					m_HexIcon_fix[i] = new cPrefabControllerCommonUIHexIcon(parentScene);
					rm.InstantiatePrefabUI(asset.GetObjectFromName("UIHexIcon"), m_HexIcon_fix[i]);
					CSTransform.SetParentNoChangeLocalTransform(m_HexIcon_fix[i].Object, m_Command_fix[i].Icon);
					m_HexIcon_sel[i] = new cPrefabControllerCommonUIHexIcon(parentScene);
					rm.InstantiatePrefabUI(asset.GetObjectFromName("UIHexIcon"), m_HexIcon_sel[i]);
					CSTransform.SetParentNoChangeLocalTransform(m_HexIcon_sel[i].Object, m_Command_sel[i].Icon);
				}
				asset.Unload(false);
			}

			/// <summary>
			/// Refreshes both rows for the given deck index, fixed row first.
			/// </summary>
			public void Show(cGameParamManager paramManager, int index)
			{
				setCommandFixed(paramManager)(index)(m_Command_fix, m_HexIcon_fix);
				setCommandSelected(paramManager)(index)(m_Command_sel, m_HexIcon_sel);
			}

			/// <summary>
			/// A getter with a side effect: it stops at the first slot whose selected or fixed
			/// button was released while enabled, and it records that slot in m_Target. Only the
			/// selected button must also be active and enabled. In both cases the target object is
			/// the selected-row slot. For example, a release on fixed slot 2 gives index 2 and the
			/// object of "Com_sel03".
			/// </summary>
			public bool CheckAnyPressed
			{
				get {
					bool ret = false;
					for (int i = 0; i < UNIT_NUM && !ret; ++i)
					{
						ret |= (m_Command_sel[i].Button.State == eBtnState.Release) 
							&& m_Command_sel[i].Button.isActiveAndEnabled
							&& m_Command_sel[i].ButtonEnable;
						ret |= (m_Command_fix[i].Button.State == eBtnState.Release) 
							&& m_Command_fix[i].ButtonEnable;

						if(ret == true)
						{
							m_Target.Object = m_Command_sel[i].Object;
							m_Target.index = i;
						}
					}
					return ret;
				}
			}
			public sTarget Target
			{
				get {
					return m_Target;
				}
			}
		}	//	cCommand

		/// <summary>
		/// Thumbnail count for this screen. create reads the samurai roots 0 to 3, so
		/// DeckSamuraiMax must be at least this value.
		/// </summary>
		private const int UNIT_NUM = 4;
		private GameObject[] m_SamuraiRoot;
		private GameObject[] m_PageRoot;
		private GameObject m_PageCursor;
		private GameObject m_ItemRoot;
		private GameObject m_BoostPos;

		/// <summary>
		/// m_RoomSelected is set from outside or by ShowUpRoomSelection, and execute clears it once
		/// handled. The other press flags are rewritten by checkButton on each Update that runs.
		/// </summary>
		private bool m_RoomSelected = false;
		private bool m_EditPress = false;
		private bool m_BoostPress = false;
		private bool m_LeftPress = false;
		private bool m_RightPress = false;
		private bool m_ComPressAny = false;
		private bool m_EntryPress = false;

		private cMbUIControlButton m_BoostButton;
		private cMbUIControlButton m_EntryButton;
		private cMbUIControlButton m_EditButton;
		private cMbUIControlButton m_LeftButton;
		private cMbUIControlButton m_RightButton;
		private cMbUIControlSwipe m_Swipe;

		private GameObject m_Term;
		private UILabel m_TermText;

		private UILabel m_BoostSelectLabel;

		private UILabel m_LeaderSkillName;
		private UILabel m_LeaderSkillText;

		private cPrefabControllerHomeUIQuestEntryBack m_Back;
		private cPrefabControllerHomeUIMobileItem m_MobileItem;
		private cPrefabControllerCommonSamuraiThumb[] m_SamuraiThumb;

		private cPrefabControllerHomeUIMultiPlayCommon m_Menu;
		private cPrefabControllerHomeUIMultiPlayCommandDetail m_ComDetail;
		private cPrefabControllerHomeUIMultiPlayHeroDetail m_HeroDetail;

		/// <summary>
		/// Set just before execute leaves its main loop; read by the caller through Result.
		/// </summary>
		private eMultiPlayCommonResult m_Result;
		private cPlayer m_Player;
		/// <summary>
		/// Current boost choice, where None means no boost. It is set from outside before execute
		/// and replaced by the boost dialog.
		/// </summary>
		private eBoostItem m_Boostid;
		private cItem m_BoostItem;
		private cMbActorControllerHomeKunoichi m_KunoichiActor;
		private cPrefabControllerHomeUIQuestKunoichi m_KunoichiLife;
		private cPrefabControllerCommonItemThumb m_BoostThumb;
		
		private cCommand m_Command;

		private int DeckMax {
			get { return GameManager.ParamManager.DeckMax; }
		}
		private int DeckSamuraiMax {
			get { return GameManager.ParamManager.DeckSamuraiMax; }
		}

		public bool RoomSelected { set { m_RoomSelected = value; } }
		public cMultiplayQuestData Quest { get; set; }

		/// <summary>
		/// Only sizes the arrays. Their elements are filled later by Awake and create.
		/// </summary>
		public cPrefabControllerHomeUIMultiPlayStageEntry(aSceneController parentScene) : base(parentScene)
		{
			m_Player = GameManager.ParamManager.Player;
			m_SamuraiRoot = new GameObject[DeckSamuraiMax];
			m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb[UNIT_NUM];
			m_PageRoot = new GameObject[DeckMax];
			m_Command = new cCommand();
		}

		public eBoostItem Boostid { get { return m_Boostid; } set { m_Boostid = value; } }
		public eMultiPlayCommonResult Result { get { return m_Result; } }

		/// <summary>
		/// Child pieces load first, then the main prefab, then the command icons. The icons are
		/// parented to anchors that Awake binds through SetComponents. The item, samurai and boost
		/// roots used at the end also come from Awake.
		/// </summary>
		public IEnumerator create()
		{
			cResourceManager rm = ParentScene.ResourceManager;

			yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, m_SamuraiThumb, eLayer.UI_Over, 1.0f));

			{
				m_BoostThumb = new cPrefabControllerCommonItemThumb(ParentScene);
				yield return cGameManager.StartCoroutine(m_BoostThumb.create(eLayer.UI_Over, 0.38f));
			}

			m_MobileItem = new cPrefabControllerHomeUIMobileItem(ParentScene);
			yield return cGameManager.StartCoroutine(m_MobileItem.Create(eLayer.UI_Over, true));

			m_HeroDetail = new cPrefabControllerHomeUIMultiPlayHeroDetail(ParentScene);
			yield return cGameManager.StartCoroutine(m_HeroDetail.create());

			m_Back = new cPrefabControllerHomeUIQuestEntryBack(ParentScene);
			{
				cAssetBundle ab = rm.Load("UI/Home/UIQuestEntryBack", false);
				while (ab.IsLoading == true) yield return null;
				rm.InstantiatePrefabUI(ab.Object, m_Back);
				ab.Unload(false);
			}

			m_ComDetail = new cPrefabControllerHomeUIMultiPlayCommandDetail(ParentScene);
			yield return cGameManager.StartCoroutine(m_ComDetail.create());
			
			//	本体のロード
			{
				cAssetBundle ab = rm.Load("UI/Home/UIMultiPlayStageEntry", false);
				while (ab.IsLoading == true) yield return null;
				rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
				ab.Unload(false);
			}

			yield return cGameManager.StartCoroutine(m_Command.LoadAsset(ParentScene));

			AddChildPrefabController(m_Back);
			AddChildPrefabController(m_MobileItem);
			m_MobileItem.setRootObject(m_ItemRoot, false);
			
			for (var i = 0; i < UNIT_NUM; ++i)
			{
				m_SamuraiThumb[i].setRootObject(m_SamuraiRoot[i], false);
			}
			m_BoostThumb.setRootObject(m_BoostPos, false);
			// Centres the boost thumbnail on its anchor.
			m_BoostThumb.Object.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// Moves the page cursor onto the page marker for this deck. Each occupied slot's atlas is
		/// loaded and awaited before that thumbnail is shown, while empty slots are cleared and
		/// hidden. The command rows are then rebuilt for the same index, which must lie in the
		/// range 0 to DeckMax - 1.
		/// </summary>
		private IEnumerator loadSamuraiThumb(int index)
		{
			m_PageCursor.transform.localPosition = m_PageRoot[index].transform.localPosition;
			cDeck deck = m_Player.getDeck(index);
			for (int i = 0; i < UNIT_NUM; ++i)
			{
				cSamurai sam = deck.getSamurai(i);
				if (sam != null)
				{
					m_SamuraiThumb[i].setSamurai(sam, eSamuraiThumbType.None);
					yield return cGameManager.StartCoroutine(m_SamuraiThumb[i].loadAtlas());
					m_SamuraiThumb[i].Show();
				}
				else
				{
					m_SamuraiThumb[i].setSamurai(null, eSamuraiThumbType.None);
					m_SamuraiThumb[i].Hide();
				}
			}
			m_Command.Show(ParamManager, index);
		}

		/// <summary>
		/// Hides each thumbnail and queues its atlas release, skipping null entries. The pooled
		/// coroutines are advanced together once per frame until none is running.
		/// </summary>
		private IEnumerator releaseSamuraiThumb()
		{
			ArrayList coroutineList = new ArrayList();
			for (int i = 0; i < UNIT_NUM; ++i)
			{
				if (m_SamuraiThumb[i] == null)
				{
					continue;
				}
				m_SamuraiThumb[i].Hide();
				cCoroutine.Pool(m_SamuraiThumb[i].releaseAtlas(), coroutineList);
			}

			while (cCoroutine.Run(coroutineList))
			{
				yield return null;
			}
		}

		/// <summary>
		/// The old atlas is always released first. A set id becomes a boost item whose id is the
		/// enum value, and its atlas is loaded before the thumbnail is shown. With None, the
		/// thumbnail is cleared and hidden. In both cases the thumbnail takes no input.
		/// </summary>
		private IEnumerator loadBoostItemThumb(eBoostItem id)
		{
			yield return cGameManager.StartCoroutine(releaseBoostItemThumb());

			if (id != eBoostItem.None)
			{
				m_BoostItem = new cItem(eItemCategory.Boost, (uint)id);
				m_BoostThumb.setItem(m_BoostItem, eItemThumbType.Simple);
				yield return cGameManager.StartCoroutine(m_BoostThumb.loadAtlas());
				m_BoostThumb.SetSafeActive(true);
				m_BoostSelectLabel.text = Text.Get("QuestBoostItemSelecting");
			}
			else {
				m_BoostItem = null;
				m_BoostThumb.setItem(m_BoostItem, eItemThumbType.Simple);
				m_BoostThumb.SetSafeActive(false);
				m_BoostSelectLabel.text = Text.Get("QuestBoostItemNoSelect");
			}
			m_BoostThumb.setButtonMode(eBtnInputMode.NoInput);
		}

		private IEnumerator releaseBoostItemThumb()
		{
			yield return cGameManager.StartCoroutine(m_BoostThumb.releaseAtlas());
		}

		/// <summary>
		/// Swipes are ignored while the generic menu or a dialog is open.
		/// </summary>
		private bool isSwipeEnable()
		{
			return !(GenericUI.IsGenericMenuShow || GenericUI.IsShowDialog);
		}

		/// <summary>
		/// With no leader in the leader slot, both labels keep their previous text.
		/// </summary>
		private void SetLeaderSkill(cDeck deck)
		{
			cSamurai samurai = deck.getSamurai(cDeck.LeaderIndex);
			if (samurai == null)
			{
				return;
			}
			eLeaderSkill eLeader = samurai.getLeaderSkill();
			if (eLeader == eLeaderSkill.None)
			{
				m_LeaderSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
				m_LeaderSkillText.text = string.Empty;
			}
			else
			{
				cLeaderSkillData leaderSkillData = GameManager.ParamManager.getLeaderSkillData(eLeader);
				m_LeaderSkillName.text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormat"), leaderSkillData.Name);
				m_LeaderSkillText.text = leaderSkillData.Flavor;
			}
		}

		/// <summary>
		/// Quest must be set before this runs, because SetTerm and the room rules read it. quest_id
		/// is only used to load field data. The main loop waits a frame and then handles at most
		/// one input per frame, in branch order. It ends with Exit, Prev, Kunoichi, Next or Party
		/// in m_Result.
		/// </summary>
		public IEnumerator execute(int quest_id)
		{
			// A fade screen still showing is cleared at once.
			if (ParentScene.GenericUI.IsFadeShow() == true)
			{
				ParentScene.GenericUI.FadeIn(0.0f);
			}

			//	協力ダンジョン情報の設定
			SetTerm(Quest);

			//	現在のデッキ情報表示
			int DeckIndex = m_Player.DeckNo;
			cDeck deck = m_Player.getDeck(DeckIndex);
			// Deck numbers are shown 1-based, so DeckNo 0 displays as 1.
			m_Back.setNumber(DeckIndex + 1);

			m_BoostThumb.Show(0.0f);
			yield return cGameManager.StartCoroutine(loadBoostItemThumb(m_Boostid));

			yield return cGameManager.StartCoroutine(loadSamuraiThumb(DeckIndex));

			yield return cGameManager.StartCoroutine(m_ComDetail.setSamurai(null));
			yield return cGameManager.StartCoroutine(m_MobileItem.updateItemSlots(true));

			SetLeaderSkill(deck);

			//	ダンジョンデータ読み込み
			cFieldData data = new cFieldData();
			yield return cGameManager.StartCoroutine(GameManager.ParamManager.loadFieldData(data, quest_id));

			//	ヒーロー情報初期化待ち
			while (!m_HeroDetail.IsInitialize)
			{
				yield return null;
			}
			m_HeroDetail.UpdateKunoichi();

			if (m_Menu != null && Quest != null)
			{
				m_Menu.SetTitle(Quest.PartTitle);
				m_Menu.ShowTitle();
			}

			Show();

			while(true)
			{
				yield return null;

				// The loop only reacts to input while Menu is set.
				if (m_Menu != null)
				{
					// A non-empty name means a scene was chosen from the generic menu, and the
					// screen exits.
					m_Menu.NextScene = GenericUI.GetNextSceneName();

					if (m_Menu.NextScene != string.Empty)
					{
						m_Result = eMultiPlayCommonResult.Exit;
						break;
					}
					else if (m_MobileItem.PressButton)
					{
						// Hides the title, kunoichi parts and this screen, and hands the menu and
						// back buttons to the item selection. Everything is restored afterwards,
						// and the screen exits if the selection picked a scene.
						m_Menu.HideTitle();
						m_Menu.ShowKunoichiButton(false);
						m_HeroDetail.Hide();
						m_KunoichiLife.Hide();
						m_KunoichiActor.Hide();
						m_MobileItem.MenuButton = m_Menu.MenuButtonControl;
						m_MobileItem.BackButtonControl = m_Menu.BackButtonControl;
						Hide();

						yield return cGameManager.StartCoroutine(m_MobileItem.selectItem());
						Show();

						m_Menu.ShowTitle();
						m_Menu.ShowKunoichiButton(true);
						m_KunoichiActor.Show();
						m_KunoichiLife.Show();
						m_HeroDetail.Show();
						if (m_MobileItem.NextScene != string.Empty)
						{
							m_Result = eMultiPlayCommonResult.Exit;
							m_Menu.NextScene = m_MobileItem.NextScene;
							break;
						}
					}
					else if (m_Menu.BackPress && m_HeroDetail.IsDetailShow == false)
					{
						// Back only counts while the hero detail panel is closed.
						m_Result = eMultiPlayCommonResult.Prev;
						break;
					}
					else if (m_Menu.KunoichiPress)
					{
						// After the kunoichi flow, a detail request ends the loop with Kunoichi;
						// otherwise the hero panel is refreshed.
						cSceneControllerHomeMultiPlay parent = (cSceneControllerHomeMultiPlay)ParentScene;
						yield return cGameManager.StartCoroutine(parent.executeKunoichi(this));
						// くの一詳細情報要求
						if (parent.KunoichiDetailRequest)
						{
							m_Result = eMultiPlayCommonResult.Kunoichi;
							break;
						}
						// データ更新
						m_HeroDetail.UpdateKunoichi();
					}
					else if (m_Menu.MenuPress)
					{
						GenericUI.ShowGenericMenu();
					}
					else if (m_RoomSelected)
					{
						//	ルームサーチへ遷移
						m_RoomSelected = false;
						
						// The rules are checked in order against the player's current deck. The
						// first rule that fails shows its notice and the loop continues; only when
						// all of them pass does the result become Next.
						int nRole = m_HeroDetail.KunoichiPotential;

						//	出撃条件
						if (m_Player.Deck.getSamurai(cDeck.LeaderIndex) == null)
						{
							//	隊長が設定されていない場合はダメ
							GenericUI.ShowCommonDialog(Text.Get("QuestNoSamuraiTitle"), Text.Get("QuestNoSamuraiMain"));
							while (GenericUI.IsShowDialog)
							{
								yield return null;
							}
						}
						else if (m_Player.FreeSamuraiSlotCount <= 0)
						{
							//	侍所持数上限チェック
							GenericUI.ShowCommonDialog(Text.Get("QuestSamuraiSlotOverTitle"), Text.Get("QuestSamuraiSlotOverMain"));
							while (GenericUI.IsShowDialog)
							{
								yield return null;
							}
						}
						else if (m_Player.FreeWeaponSlotCount <= 0) 
						{
							//	武器所持数上限チェック
							GenericUI.ShowCommonDialog(Text.Get("QuestWeaponSlotOverTitle"), Text.Get("QuestWeaponSlotOverMain"));
							while (GenericUI.IsShowDialog)
							{
								yield return null;
							}							
						}
						else if (nRole < Quest.KunoichiPotential)
						{
							// The limit screen is created, awaited until initialized, run and then
							// destroyed each time this rule fails.
							cPrefabControllerHomeUIQuestLimit questLimit = new cPrefabControllerHomeUIQuestLimit(ParentScene);
							yield return cGameManager.StartCoroutine(questLimit.create());
							while (!questLimit.IsInitialize)
							{
								yield return null;
							}
							//	出撃条件表示
							questLimit.SetSortieCriteriaMulti(Quest.KunoichiPotential);

							yield return cGameManager.StartCoroutine(questLimit.execute());

							questLimit.Destroy();
							questLimit = null;
						}
						else if (m_Player.Deck.Cost > m_Player.DeckCost)
						{
							//	編成コストオーバー
							GenericUI.ShowCommonDialog(Text.Get("QuestDeckCostOverTitle"), Text.Get("QuestDeckCostOverMain"));
							while (GenericUI.IsShowDialog)
							{
								yield return null;
							}
						}
						else
						{
							m_Result = eMultiPlayCommonResult.Next;
							break;
						}
					}
					else if (m_LeftPress)
					{
						// Wraps backwards, so with 4 decks, index 0 becomes 3. setCurrentDeck
						// keeps m_Player.Deck on this deck, so the entry rules check the deck
						// being shown.
						DeckIndex--;
						if (DeckIndex < 0)
						{
							DeckIndex = DeckMax - 1;
						}
						m_Player.setCurrentDeck(DeckIndex, false);
						deck = m_Player.getDeck(DeckIndex);
						m_Back.setNumber(DeckIndex + 1);
						m_HeroDetail.UpdateKunoichi();
						// The old atlases are released before the new deck's thumbnails load.
						yield return cGameManager.StartCoroutine(releaseSamuraiThumb());
						yield return cGameManager.StartCoroutine(loadSamuraiThumb(DeckIndex));
						SetLeaderSkill(deck);
					}
					else if (m_RightPress)
					{
						// Wraps forwards, so with 4 decks, index 3 becomes 0.
						DeckIndex++;
						if (DeckIndex >= DeckMax)
						{
							DeckIndex = 0;
						}
						m_Player.setCurrentDeck(DeckIndex, false);
						deck = m_Player.getDeck(DeckIndex);
						m_Back.setNumber(DeckIndex + 1);
						m_HeroDetail.UpdateKunoichi();
						yield return cGameManager.StartCoroutine(releaseSamuraiThumb());
						yield return cGameManager.StartCoroutine(loadSamuraiThumb(DeckIndex));
						SetLeaderSkill(deck);
					}
					else if (m_EditPress)
					{
						m_Result = eMultiPlayCommonResult.Party;
						break;
					}
					else if (m_EntryPress)
					{
						//	協力ルーム開始画面表示
						IEnumerator roomSelection = ShowUpRoomSelection();
						while (roomSelection.MoveNext())
						{
							yield return roomSelection.Current;
						}
					}
					else if (m_BoostPress)
					{
						m_Menu.HideTitle();
						m_Menu.ShowKunoichiButton(false);
						m_HeroDetail.Hide();
						m_KunoichiLife.Hide();
						m_KunoichiActor.Hide();
						Hide();

						//	ブーストアイテムの予め選択になるようにid情報を送る。0は空のため除外
						eBoostItem id = m_Boostid;
						// The current boost is passed to the dialog as a one-item preselection, or
						// null when None.
						cItem[] items = id == eBoostItem.None ? null : new cItem[1] { new cItem(eItemCategory.Boost, (uint)id) };
						cPrefabControllerHomeUIItemSelectDialog dialog = new cPrefabControllerHomeUIItemSelectDialog(ParentScene, eItemCategory.Boost);
						yield return cGameManager.StartCoroutine(dialog.Create(items, null, eLayer.UI_Over, eLayer.UI_Over));
						while (!dialog.IsInitialize)
						{
							yield return null;
						}
						dialog.Show();
						// Waits one frame between showing the dialog and resetting it.
						yield return null;
						dialog.Reset();
						dialog.StartThumbManager();

						// Waits for a choice. A PressItem of 0 clears the boost, a positive value
						// is taken as the boost id, and any other value keeps waiting. A scene
						// chosen from the menu sets Exit here, while the outer loop re-reads the
						// scene name on its next pass.
						while (true)
						{
							yield return null;
							//	ブーストアイテム選択
							if (GenericUI.IsGenericMenuShow == true) {
								m_Menu.NextScene = GenericUI.GetNextSceneName();
								if (m_Menu.NextScene != string.Empty)
								{
									m_Result = eMultiPlayCommonResult.Exit;
									break;
								}
							}else if (m_Menu.BackPress)
							{
								break;
							}
							else if (m_Menu.MenuPress)
							{
								GenericUI.ShowGenericMenu();
							}
							else if (dialog.PressItem == 0)
							{
								//	利用アイテムを選択しないモード
								m_Boostid = eBoostItem.None;
								yield return cGameManager.StartCoroutine(releaseBoostItemThumb());
								m_BoostThumb.setEmpty();
								m_BoostThumb.SetSafeActive(false);
								m_BoostSelectLabel.text = Text.Get("QuestBoostItemNoSelect");
								break;
							}
							else if (dialog.PressItem > 0)
							{
								eBoostItem boostId = (eBoostItem)dialog.PressItem;
								// Choosing the boost that is already set skips reloading its
								// thumbnail.
								if (boostId != m_Boostid)
								{
									m_Boostid = boostId;
									yield return cGameManager.StartCoroutine(loadBoostItemThumb(m_Boostid));
								}
								break;
							}
						}
						// Teardown order: hide, finish the thumbnail manager, wait for the
						// animation, then destroy, before the screen is restored.
						dialog.Hide();
						yield return cGameManager.StartCoroutine(dialog.FinishThumbManager());
						while (dialog.IsPlaying)
						{
							yield return null;
						}
						dialog.Destroy();

						Show();
						m_KunoichiActor.Show();
						m_KunoichiLife.Show();
						m_HeroDetail.Show();
						m_Menu.ShowTitle();
						m_Menu.ShowKunoichiButton(true);
					}
					else if (m_Command.CheckAnyPressed)
					{
						// CheckAnyPressed has just stored the target slot. The rows are rebuilt
						// afterwards to show the samurai's current command choices.
						yield return cGameManager.StartCoroutine(setComDetail(DeckIndex));
						m_Command.Show(ParamManager, DeckIndex);
					}
					else if (m_HeroDetail.PressDetail)
					{
						//	くの一性能セレクタ
						yield return cGameManager.StartCoroutine(m_HeroDetail.execute());
					}
					else 
					{
						//	侍ボタンプレス
						foreach (cPrefabControllerCommonSamuraiThumb st in m_SamuraiThumb)
						{
							if (st.Press == false && st.Hold == false)
							{
								continue;
							}
							if (st.Samurai == null)
							{
								continue;
							}
							cSceneControllerHomeMultiPlay parent = (cSceneControllerHomeMultiPlay)ParentScene;

							yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(
								st.Samurai, parent, eLayer.UI_Over, true
							));
							break;
						}
					}
				}
			}

			// Runs after the loop whatever the result.
			yield return cGameManager.StartCoroutine(m_MobileItem.sendServer());

			m_HeroDetail.Hide();

			// For results other than Prev, the screen fades out before hiding. For Prev, it hides
			// and waits for the hide animation to finish. Thumbnail atlases are released in both
			// cases.
			if (m_Result != eMultiPlayCommonResult.Prev)
			{
				GenericUI.FadeOut(0.0f);
				while (GenericUI.IsFadePlaying)
				{
					yield return null;
				}
				Hide();
			}
			else
			{
				Hide();
				while (IsPlaying)
				{
					yield return null;
				}
			}
			yield return cGameManager.StartCoroutine(releaseSamuraiThumb());
			yield return cGameManager.StartCoroutine(releaseBoostItemThumb());
			yield return cGameManager.StartCoroutine(m_MobileItem.releaseThumbAtlas());
		}

		//	協力ダンジョン情報の設定
		private void SetTerm(cMultiplayQuestData quest)
		{
			// The term panel is hidden when Potential is 0; otherwise it shows the
			// KunoichiPotential requirement.
			if(quest.Potential == 0) {
				CSTransform.SetSafeActive(m_Term, false);
				return;
			}

			//	設定された条件から、条件項目に表示するテキストを取得する
			string cond =  string.Format(Text.Get("MultiPlayTermKunoichiPotential"), quest.KunoichiPotential);

			m_TermText.text = cond;
			CSTransform.SetSafeActive(m_Term, true);
		}

		/// <summary>
		/// ルーム検索の決定までの処理
		/// </summary>
		/// <returns>The up room selection.</returns>
		private IEnumerator ShowUpRoomSelection()
		{
			// The room select reads the static Menu while it runs, and the field is cleared
			// afterwards. m_RoomSelected becomes true only when the parent scene holds a selected
			// room.
			cSceneControllerHomeMultiPlay parent = (cSceneControllerHomeMultiPlay)ParentScene;
			cPrefabControllerHomeUIMultiPlayRoomSelect.Menu = m_Menu;
			yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIMultiPlayRoomSelect.ExecRoomSelect(parent, parent.RoomList));
			cPrefabControllerHomeUIMultiPlayRoomSelect.Menu = null;
			m_RoomSelected = parent.SelectedRoom != null;
		}

		override public void Awake()
		{
			// Binds children by name, with pages "Page1" up to DeckMax and samurai roots
			// "Samurai1" up to DeckSamuraiMax. The command slots are bound here, which LoadAsset
			// relies on.
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_ItemRoot = indexer.getGameObject("ItemRoot");
			for (int i = 0; i < DeckSamuraiMax; ++i) {
				m_SamuraiRoot[i] = indexer.getGameObject("Samurai" + (i+1));
			}
			for (int i = 0; i < DeckMax; ++i) {
				m_PageRoot[i] = indexer.getGameObject("Page" + (i+1));
			}
			m_PageCursor = indexer.getGameObject("PageCursor");
			m_EntryButton = indexer.getComponent<cMbUIControlButton>("Entry");
			m_BoostButton = indexer.getComponent<cMbUIControlButton>("Boost");
			m_EditButton = indexer.getComponent<cMbUIControlButton>("Edit");
			m_LeftButton = indexer.getComponent<cMbUIControlButton>("Left");
			m_RightButton = indexer.getComponent<cMbUIControlButton>("Right");
			m_Swipe = indexer.getComponent<cMbUIControlSwipe>("Swipe");

			//	タームプレート
			m_Term = indexer.getGameObject("Term");
			m_TermText = indexer.getComponent<UILabel>("Term/Text");

			m_Command.SetComponents(indexer);
			m_BoostPos = indexer.getGameObject("BoostRoot");

			m_BoostSelectLabel = indexer.getComponent<UILabel>("Label_BoostSelect");

			m_LeaderSkillName = indexer.getComponent<UILabel>("LeaderSkillName");
			m_LeaderSkillText = indexer.getComponent<UILabel>("LeaderSkillText");

			ShowInit();
		}

		override public void Start()
		{
			// Marks the controller initialized, which lets Update start polling the buttons.
			InitializeEnd();
		}

		/// <summary>
		/// Update returns early while the controller is uninitialized or an animation is playing,
		/// and the press flags then keep their last values.
		/// </summary>
		override public void Update()
		{
			if(!IsInitialize) return;

			//	再生中は処理しない
			if(IsPlaying) return;

			//	各種ボタン状態取得
			checkButton();
		}

		public cPrefabControllerHomeUIMultiPlayCommon Menu		{ get { return m_Menu; } set { m_Menu = value; } }
		public cMbActorControllerHomeKunoichi ActorKunoichi		{ get { return m_KunoichiActor; } set { m_KunoichiActor = value; } }
		public cPrefabControllerHomeUIQuestKunoichi Life		{ get { return m_KunoichiLife; } set { m_KunoichiLife = value; } }

		void checkButton()
		{
			// A button counts as pressed in its Release state. A swipe to the right pages left to
			// the previous deck, and a swipe to the left pages right.
			m_EntryPress				= (m_EntryButton.State == eBtnState.Release);
			m_EditPress					= (m_EditButton.State == eBtnState.Release);
			m_BoostPress				= (m_BoostButton.State == eBtnState.Release);
			m_LeftPress					= (m_LeftButton.State == eBtnState.Release) || (isSwipeEnable() && m_Swipe.IsSwipe(eSwipeDirection.Right));
			m_RightPress				= (m_RightButton.State == eBtnState.Release) || (isSwipeEnable() && m_Swipe.IsSwipe(eSwipeDirection.Left));
		}

		private IEnumerator setComDetail(int deckidx)
		{
			// Places the detail popup at the tapped slot's world position and resets its scale. It
			// shows the deck samurai at the slot index and clears the samurai once the popup
			// finishes.
			cPrefabControllerHomeUIMultiPlayStageEntry.cCommand.sTarget target = m_Command.Target;
			m_ComDetail.SetPopupPosition(target.Object.transform.position);
			m_ComDetail.Object.transform.localScale = Vector3.one;

			cDeck deck = m_Player.getDeck(deckidx);
			cSamurai sam = deck.getSamurai(target.index);
			yield return cGameManager.StartCoroutine(m_ComDetail.setSamurai(sam));
			yield return cGameManager.StartCoroutine(m_ComDetail.execute());
			yield return cGameManager.StartCoroutine(m_ComDetail.setSamurai(null));
		}

		/// <summary>
		///	GameObjectを表示する
		/// </summary>
		public override void Show(float delay = 0f)
		{
			// The hero detail panel is shown alongside this screen, but only when its parameters
			// are set and it is not already showing.
			if (m_HeroDetail.isSetParams && !m_HeroDetail.IsShow)
			{
				m_HeroDetail.Show();
			}
			base.Show(delay);
		}

		/// <summary>
		///	GameObjectを非表示にする
		/// </summary>
		public override void Hide(float delay = 0f)
		{
			// Hides the hero detail panel together with this screen.
			m_HeroDetail.Hide();
			base.Hide(delay);
		}
	}
}
