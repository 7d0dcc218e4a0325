/*
 * Runs a confirmation dialog where the player picks units and stacked materials to feed into a
 * base unit, previews the result and commits the strengthening. Create loads the command icons,
 * the command popup and the dialog prefab, and Awake binds the named controls. Execute then waits
 * for initialization, runs Initialize, and loops on flags that Update samples each frame from
 * button states and thumbnail presses. The selection is kept in two places: m_Selected holds
 * per-unit counts for the grid, and m_UpgradeCalc holds the material list behind exp, cost and the
 * preview unit, so every change updates both. UpdateComponent recalculates and repaints labels and
 * per-cell button modes after each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.App.UICommon;

using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// 武将強化確認ダイアログのコントローラー
	/// </summary>
	public class cPrefabControllerHomeUIUnitGrowthDetailStrengtheningConfirmDlg : aPrefabController
	{
		/// <summary>
		/// 選択できる素材の最大数
		/// </summary>
		private static readonly int MaxMaterial = 999;

		/// <summary>
		/// 表示できるコマンドスキル数
		/// </summary>
		private const int CommandSkillMax = 4;

		/// <summary>
		/// 4コマンドの画像高さ
		/// </summary>
		private const int SkillIconHeight = 60;

		/// <summary>
		/// Bound by name in Awake; Update turns their Release state into the m_IsButton flags
		/// below.
		/// </summary>
		private cMbUIControlButton   m_ButtonMaterial                    = null;
		private cMbUIControlButton   m_ButtonSamurai                     = null;
		private cMbUIControlButton   m_ButtonSort                        = null;
		private cMbUIControlButton   m_ButtonClear                       = null;
		private cMbUIControlButton   m_ButtonOk                          = null;
		private cMbUIControlButton   m_ButtonClose                       = null;
		/// <summary>
		/// Two tab caption sprites whose indices match the TabType values (0 Material, 1 Samurai);
		/// SetTabType swaps their sprite names.
		/// </summary>
		private UISprite[]           m_ButtonText                        = new UISprite[2];
		/// <summary>
		/// Recycles the thumb cells over whichever ArrayList m_ItemParams currently points at.
		/// </summary>
		private cMbUIVirtualGrid m_VGrid                                 = null;
		private cMbUICommonScrollViewController m_Scroll                 = null;

		private UILabel              m_LabelSort                         = null;
		private UILabel              m_LabelExp                          = null;
		private UILabel              m_LabelSelect                       = null;
		private UILabel              m_LabelSelectMax                    = null;
		private UILabel              m_LabelMoney                        = null;
		private UILabel              m_LabelUseMoney                     = null;
		private UILabel              m_LabelSamuraiCount                 = null;
		private UILabel              m_LabelSamuraiMax                   = null;
		private GameObject           m_Max                               = null;
		private GameObject           m_NoMaterial                        = null;
		private TweenAlpha           m_ThumbAlpha                        = null;
		private GameObject           m_SamuraiCountRoot                  = null;

		/// <summary>
		/// Set at the end of the first Initialize so thumbs, the sort manager and the sort dialog
		/// are built once and reused when Execute starts again.
		/// </summary>
		private bool m_Initialized                                       = false;

		/// <summary>
		/// Per-frame flags written by Update and read by Execute's inner loop; Update rewrites them
		/// every frame unless the command popup is showing.
		/// </summary>
		private bool m_IsButtonMaterial                                  = false;
		private bool m_IsButtonSamurai                                   = false;
		private bool m_IsButtonSort                                      = false;
		private bool m_IsButtonClear                                     = false;
		private bool m_IsButtonOk                                        = false;
		private bool m_IsButtonClose                                     = false;

		/// <summary>
		/// Tapped cell and long-pressed unit, set by Update and reset to null by Execute once
		/// handled.
		/// </summary>
		private cPrefabControllerHomeUICellItem m_SelectPress            = null;
		private cSamurai m_SelectHold                                    = null;

		private cSamuraiSortManager m_SortManager                        = null;
		private cPrefabControllerCommonUISortDialog    m_SortDialog      = null;
		private cThumbAtlasManager m_ThumbManager                        = null;
		/// <summary>
		/// Cell controllers sized in Initialize to the smaller of the grid capacity and the longer
		/// tab list.
		/// </summary>
		private cPrefabControllerHomeUICellItem[] m_ThumbItems           = null;

		private cSamurai                                m_BaseSamurai    = null;

		/// <summary>
		/// Aliases one entry of m_TabItemParams, so switching tabs keeps both lists and their sort
		/// order.
		/// </summary>
		private ArrayList m_ItemParams                                   = null;
		/// <summary>
		/// Index 0 holds stacked materials (HasMatrial, excluding the Progress feed type) and index
		/// 1 holds ordinary units; both are filled by UpdateSelectListItemParam.
		/// </summary>
		private ArrayList[] m_TabItemParams                              = new ArrayList[]
		{
			new ArrayList(),
			new ArrayList(),
		};

		/// <summary>
		/// Created per Execute call from the passed synth util; owns the base unit, the material
		/// list and the SamuraiOld/SamuraiNew preview.
		/// </summary>
		private cFusionUpgradeCalc m_UpgradeCalc                         = null;

		/// <summary>
		/// One selected entry: the unit and how many copies are fed; ordinary units use count 1,
		/// stacked materials use the slider value.
		/// </summary>
		public class cSelectInfo
		{
			public cSamurai samurai;
			public int count;
			public cSelectInfo(cSamurai samurai, int count)
			{
				this.samurai = samurai;
				this.count = count;
			}
		}

		/// <summary>
		/// The sum of the counts is capped at MaxMaterial when the slider range is computed, and
		/// compared with it in UpdateComponent.
		/// </summary>
		private List<cSelectInfo> m_Selected                             = new List<cSelectInfo>();



		/// <summary>
		/// Created on the first stacked-material selection and reused afterwards.
		/// </summary>
		private cPrefabControllerCommonSliderSelect m_SliderSelect       = null;

		/// <summary>
		/// Called by UpdateComponent with the old and new preview units on every refresh.
		/// </summary>
		private Action<cSamurai, cSamurai> m_ApplyStatus                 = null;

		/// <summary>
		/// The base unit's commands from Command2 onward that have an action, packed to the front;
		/// null slots get hidden icons in ShowItem.
		/// </summary>
		private cSamuraiCommand[] m_SamuraiCommand                       = new cSamuraiCommand[CommandSkillMax];
		private cPrefabControllerCommonUICommandSkillButton[] m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton[CommandSkillMax];

		private cMbUICommonSamuraiCommandList m_CommandSkillList         = null;
		private cPrefabControllerHomeUIUnitCommandDetailPopup m_CommandPopup = null;
		/// <summary>
		/// Together with m_CloseRequest this closes the command popup in two steps: a tap while it
		/// is open sets the request, and the next Update closes it unless an icon press cleared the
		/// request.
		/// </summary>
		private cTapChecker m_TapChecker                                 = null;
		private bool m_CloseRequest                                      = false;

		/// <summary>
		/// 武将強化成功
		/// </summary>
		public bool Ok { get; private set; }

		/// <summary>
		/// 武将候補
		/// </summary>
		public cSamurai Samurai
		{
			get
			{
				// Valid only after Execute has created m_UpgradeCalc; reading it earlier
				// dereferences null.
				return m_UpgradeCalc.SamuraiNew;
			}
		}

		/// <summary>
		/// The values double as indices into m_TabItemParams and m_ButtonText.
		/// </summary>
		private enum TabType
		{
			Material,
			Samurai,
		}
		private TabType m_TabType = TabType.Material;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerHomeUIUnitGrowthDetailStrengtheningConfirmDlg(aSceneController parentScene, bool isEasy = false)
			: base(parentScene)
		{
			// Controls are bound later in Awake, not here.
			m_TapChecker = new cTapChecker();
		}

		/// <summary>
		/// 起動時
		/// </summary>
		public override void Awake()
		{
			// Every lookup goes through the indexer on the prefab root, so these names must match
			// the children in the prefab.
			cMbUIControlIndexer ctrl = this.Object.GetComponent<cMbUIControlIndexer>();

			m_ButtonMaterial                                             = ctrl.getComponent<cMbUIControlButton>("ButtonMaterial");
			m_ButtonSamurai                                              = ctrl.getComponent<cMbUIControlButton>("ButtonSamurai");
			m_ButtonSort                                                 = ctrl.getComponent<cMbUIControlButton>("ButtonSort");
			m_ButtonClear                                                = ctrl.getComponent<cMbUIControlButton>("ButtonClear");
			m_ButtonOk                                                   = ctrl.getComponent<cMbUIControlButton>("ButtonOk");
			m_ButtonClose                                                = ctrl.getComponent<cMbUIControlButton>("ButtonClose");

			m_VGrid                                                      = ctrl.getComponent<cMbUIVirtualGrid>("Grid");
			m_Scroll                                                     = ctrl.getComponent<cMbUICommonScrollViewController>("Scroll");

			m_LabelSort                                                  = ctrl.getComponent<UILabel>("LabelSort");
			m_LabelExp                                                   = ctrl.getComponent<UILabel>("LabelExp");
			m_LabelSelect                                                = ctrl.getComponent<UILabel>("LabelSelect");
			m_LabelSelectMax                                             = ctrl.getComponent<UILabel>("LabelSelectMax");
			m_LabelMoney                                                 = ctrl.getComponent<UILabel>("LabelMoney");
			m_LabelUseMoney                                              = ctrl.getComponent<UILabel>("LabelUseMoney");
			m_LabelSamuraiCount                                          = ctrl.getComponent<UILabel>("LabelSamuraiCount");
			m_LabelSamuraiMax                                            = ctrl.getComponent<UILabel>("LabelSamuraiMax");

			m_SamuraiCountRoot                                           = ctrl.getGameObject("SamuraiCountRoot");

			m_Max                                                        = ctrl.getGameObject("Max");
			m_NoMaterial                                                 = ctrl.getGameObject("NoMaterial");
			m_ThumbAlpha                                                 = ctrl.getComponent<TweenAlpha>("ThumbAlpha");

			m_CommandSkillList                                           = ctrl.getComponent<cMbUICommonSamuraiCommandList>("CommandSkillList");

			// The sprites are named ButtonText1 and ButtonText2, so index i maps to name i + 1.
			for (int i=0; i<m_ButtonText.Length; ++i)
			{
				m_ButtonText[i]                                          = ctrl.getComponent<UISprite>(string.Format("ButtonText{0}", i + 1));
			}

			this.ShowInit();
		}

		/// <summary>
		/// 起動
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			// Input is ignored until initialization finishes and while a show or hide animation
			// plays.
			if (!this.IsInitialize)
			{
				return;
			}
			if (this.IsPlaying)
			{
				return;
			}

			// Every frame, each cell copies the shared tween's alpha, so all plus-soul markers
			// fade together.
			if (m_ThumbItems != null)
			{
				foreach(var thumb in m_ThumbItems)
				{
					if (thumb == null)
					{
						continue;
					}
					thumb.SetPlusSoulAlpha(m_ThumbAlpha.value);
				}
			}

			// While the command popup is open the flags are not resampled, so buttons and cells
			// under it don't react.
			if (!m_CommandPopup.IsShow)
			{
				m_IsButtonMaterial                                       = m_ButtonMaterial.State == eBtnState.Release;
				m_IsButtonSamurai                                        = m_ButtonSamurai.State == eBtnState.Release;
				m_IsButtonSort                                           = m_ButtonSort.State == eBtnState.Release;
				m_IsButtonClear                                          = m_ButtonClear.State == eBtnState.Release;
				m_IsButtonOk                                             = m_ButtonOk.State == eBtnState.Release;
				m_IsButtonClose                                          = m_ButtonClose.State == eBtnState.Release || this.BackButton;

				if (m_ThumbItems != null)
				{
					foreach (var thumb in m_ThumbItems)
					{
						if (thumb == null)
						{
							continue;
						}
						// Only the first matching cell is taken: a press that has a unit,
						// otherwise a hold.
						if (thumb.Press && thumb.Samurai != null)
						{
							m_SelectPress = thumb;
							break;
						}
						else if (thumb.Hold)
						{
							m_SelectHold = thumb.Samurai;
							break;
						}
					}
				}
			}

			m_TapChecker.Update();
			if (m_CommandIcon != null)
			{
				for (int i=0; i<m_CommandIcon.Length; ++i)
				{
					cPrefabControllerCommonUICommandSkillButton commandIcon = m_CommandIcon[i];
					if(commandIcon == null)
					{
						continue;
					}
					if(commandIcon.Press)
					{
						// Icon i is looked up as command slot i + 2 on the preview unit, e.g. icon
						// 0 reads slot 2.
						var slot = i + 2;
						var cmd = m_UpgradeCalc.SamuraiNew.getCommand(slot).Data;
						if(cmd == null)
						{
							continue;
						}
						// If the popup can't open for this slot, any open popup is closed instead.
						if(m_CommandPopup.checkEnableOpen(slot))
						{
							SoundManager.PlaySE("se002");
							m_CommandPopup.SetCommand(m_UpgradeCalc.SamuraiNew, cmd, i, slot, false, commandIcon.Object.transform, SkillIconHeight);
						}
						else
						{
							m_CommandPopup.Close();
						}
						// Clearing the request and the tap checker keeps the tap that opened the
						// popup from also closing it below.
						m_CloseRequest = false;
						m_TapChecker.Clear();
						break;
					}
				}
			}

			// The close runs one frame after the tap is seen, so an icon press in that frame can
			// cancel it and open the popup for the new icon instead.
			if(m_CloseRequest)
			{
				if (m_CommandPopup != null && m_CommandPopup.IsShow)
				{
					SoundManager.PlaySE("se003");
					m_CommandPopup.Close();
				}
				m_TapChecker.Clear();
				m_CloseRequest = false;
			}
			else if(m_CommandPopup.IsShow && m_TapChecker.Tap)
			{
				m_CloseRequest = true;
			}
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void OnDestroy()
		{
			// The popup is created in Create and owned here; the grid's coroutine mode, started in
			// Initialize, is stopped before base teardown.
			if (m_CommandPopup != null)
			{
				m_CommandPopup.Destroy(true);
			}

			m_VGrid.CoroutineModeEnd();

			base.OnDestroy();
		}

		/// <summary>
		/// 生成
		/// </summary>
		public IEnumerator Create()
		{
			// Command button assets are preloaded first; the icons, the popup and the dialog
			// bundle then load together, stepped by cCoroutine.Run until all are done.
			var rm = this.ParentScene.ResourceManager;
			var preloader = new cCommandSkillButtonPreloader(cCommandSkillButtonPreloader.eMode.Command);
			preloader.StartLoad( rm );
			while(preloader.IsLoading)
			{
				yield return null;
			}

			ArrayList arKao = new ArrayList();

			cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, m_CommandIcon, true), arKao);

			m_CommandPopup = new cPrefabControllerHomeUIUnitCommandDetailPopup(ParentScene);
			cCoroutine.Pool(m_CommandPopup.Create(eLayer.UI_Over), arKao);

			var ab = rm.Load("UI/Home/UIStrengtheningConfirmDlg");
			cCoroutine.Pool(cCoroutine.IsLoading(ab), arKao);

			while (cCoroutine.Run(arKao, 50))
			{
				yield return null;
			}
			// The prefab is instantiated only after every pooled load completes, and its bundle is
			// released right after.
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload();

			// Icons are handed to the command list by index, once both the icons and the list
			// exist.
			for (int i = 0; i < m_CommandIcon.Length; i++)
			{
				m_CommandSkillList.SetPrefabController(m_CommandIcon[i], i);
			}
		}

		/// <summary>
		/// 実行
		/// </summary>
		public IEnumerator Execute(cSamurai samurai, cSynthUtil syncutil, Func<cMbActorControllerCommonSamurai> getActor, Action<cSamurai, cSamurai> applyStatus, Action closeCallback)
		{
			// The base unit and a fresh calc are set before waiting, because Initialize reads
			// m_BaseSamurai and UpdateComponent uses m_UpgradeCalc.
			m_BaseSamurai = samurai;

			m_ApplyStatus = applyStatus;

			m_UpgradeCalc = new cFusionUpgradeCalc(syncutil);

			m_UpgradeCalc.BaseSamurai = m_BaseSamurai;

			while(!this.IsInitialize)
			{
				yield return null;
			}
			yield return this.Initialize();

			// Each pass shows the dialog and runs one selection session; after a successful
			// strengthening the effects play and the loop shows the dialog again, and closing
			// leaves the loop.
			while (true)
			{
				this.Show(0);

				this.ShowItem();

				SoundManager.PlaySE("se009");

				// The tutorial, notices and quest-open sequences run one after another before any
				// input is read.
				if (!cPrefabControllerCommonUITutorial.checkPartTutorialFlag(ePartTutorial.No010))
				{
					yield return cPrefabControllerCommonUITutorial.execute(this.ParentScene, ePartTutorial.No010);
				}

				if (GameManager.Notice.Check())
				{
					yield return GameManager.Notice.Execute();
				}
				if (GameManager.ParamManager.CheckNeedQuestOpenExec)
				{
					yield return GameManager.ParamManager.QuestOpenExec(this.ParentScene);
				}
				while (this.IsPlaying)
				{
					yield return null;
				}

				// Filled by the ExecuteStrengthening callback and used for the power-up animation
				// after the dialog hides.
				bool lvup = false;
				bool great_success = false;
				cItem soul_item = null;
				Ok = false;

				// One action per frame in fixed priority order; the trailing yield lets Update
				// refresh the flags before the next check.
				while (true)
				{
					if (m_IsButtonMaterial)
					{
						this.SetTabType(TabType.Material);
					}
					else if (m_IsButtonSamurai)
					{
						this.SetTabType(TabType.Samurai);
					}
					else if (m_IsButtonSort)
					{
						yield return this.ExecuteSortDialog();
					}
					else if (m_IsButtonClear)
					{
						this.Clear();
					}
					else if (m_IsButtonOk)
					{
						// Level-up is decided from the preview before ExecUpgrade runs.
						lvup = m_UpgradeCalc.SamuraiNew.Level > m_UpgradeCalc.SamuraiOld.Level;
						yield return this.ExecuteStrengthening((ok, success, soul) =>
						{
							this.Ok = ok;
							great_success = success;
							soul_item = soul;
						});
						// If a check aborts, Ok stays false and the loop keeps taking input.
						if (this.Ok)
						{
							break;
						}
					}
					else if (m_IsButtonClose)
					{
						break;
					}
					else if (m_SelectPress != null)
					{
						yield return this.ExecuteSelectSamurai(m_SelectPress);
						m_SelectPress = null;
					}
					else if (m_SelectHold != null)
					{
						yield return cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(m_SelectHold, this.ParentScene, eLayer.UI_Over, true, false, false);
						m_SelectHold = null;
					}
					yield return null;
				}
				// closeCallback runs only when leaving without strengthening, and before the hide
				// animation.
				if(!this.Ok)
				{
					closeCallback();
				}
				this.Hide(0);
				SoundManager.PlaySE("se003");
				while (this.IsPlaying)
				{
					yield return null;
				}

				if (this.Ok)
				{
					eKunoichiSkill kunoichi = eKunoichiSkill.None;
					// If the first entry of the server's kunoichi list is nonzero, No003 is passed
					// to the animation; otherwise None.
					uint[] kunolist = ParamManager.GameServer.KunoichiSkill;
					if (kunolist != null && kunolist.Length > 0 && kunolist[0] != 0)
					{
						kunoichi = eKunoichiSkill.No003;
					}
					// getActor may return null, and then the trigger is skipped.
					cMbActorControllerCommonSamurai actor = getActor();
					if (actor != null)
					{
						actor.Anim.SetTrigger("GradeUp");
					}
					yield return cPrefabControllerHomeSamuraiPowerUpAnimtion.ExecuteStrengthening(this.ParentScene, lvup, great_success, kunoichi);
					if (soul_item != null && soul_item.Count > 0)
					{
						var dialog = new cPrefabControllerHomeUIStrengtheningSoulDialog(this.ParentScene);
						yield return dialog.Create(soul_item);
						yield return dialog.Execute();
						dialog.Destroy(true);
					}
					// Consumed materials are gone, so the selection is dropped, the tab lists are
					// rebuilt from the player's current units, and the tab is re-applied to
					// re-sort before the labels refresh.
					this.Clear();
					this.UpdateSelectListItemParam();
					this.SetTabType(m_TabType);
					this.UpdateComponent();
					m_VGrid.Refresh();
				}
				else
				{
					// The thumb atlas coroutine is finished before the dialog is left for good.
					yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
					this.Clear();
					break;
				}
			}
		}

		/// <summary>
		/// Switching tabs swaps the list behind the grid, shows the unit count row only on the
		/// Samurai tab, replaces the sort manager for that scene, scrolls to the top and refreshes.
		/// Example: with the Material tab, i = 0 gives "txt01" and i = 1 gives "txt02g".
		/// </summary>
		private void SetTabType(TabType type)
		{
			m_TabType = type;

			m_ButtonMaterial.Mode = type == TabType.Material ? eBtnInputMode.Select : eBtnInputMode.Unselect;
			m_ButtonSamurai.Mode = type == TabType.Material ? eBtnInputMode.Unselect : eBtnInputMode.Select;

			for (int i=0; i<m_ButtonText.Length; ++i)
			{
				m_ButtonText[i].spriteName                               = string.Format("txt0{0}{1}", i + 1, (type == (TabType)i ? "" : "g"));
				m_ButtonText[i].MakePixelPerfect();
			}

			m_ItemParams                                                 = m_TabItemParams[(int)type];

			m_VGrid.Clear();
			m_VGrid.SetParam(m_ItemParams);

			CSTransform.SetSafeActive(m_SamuraiCountRoot, (m_TabType == TabType.Samurai));

			if (type == TabType.Material)
			{
				this.ChangeSortScene(cSamuraiSortComparer.eSortScene.MaterialSamuraiList);
			}
			else
			{
				this.ChangeSortScene(cSamuraiSortComparer.eSortScene.SamuraiList);
			}
			m_Scroll.ScrollView.ResetPosition();
			this.UpdateComponent();
		}

		/// <summary>
		/// The dialog is polled every frame until ClosePress; the sort type it holds at that moment
		/// is then applied.
		/// </summary>
		private IEnumerator ExecuteSortDialog()
		{
			m_SortDialog.UpdateFocus(m_SortManager.SortType);
			m_SortDialog.Show(0f);
			m_SortDialog.ShowDialogItem();
			while (true)
			{
				yield return null;

				if (m_SortDialog.ClosePress)
				{
					break;
				}
			}
			m_SortManager.ChangeSort(m_SortDialog.SortSamuraiType);
			this.UpdateShowSort();
			m_SortDialog.Hide(0f);
		}

		/// <summary>
		/// Initialize passes false because SetTabType refreshes the display right after.
		/// </summary>
		private void Clear(bool update = true)
		{
			m_Selected.Clear();
			m_UpgradeCalc.ClearMaterials();
			if (update)
			{
				this.UpdateComponent();
			}
		}

		/// <summary>
		/// Three gates run in order: not enough money ends with a plain notice, then the
		/// additive-limit and rare-material warnings each need a yes. The callback runs only once
		/// all three pass, so an abort leaves Ok false.
		/// </summary>
		private IEnumerator ExecuteStrengthening(Action<bool, bool, cItem> callback)
		{
			bool isYes = false;
			if (m_UpgradeCalc.Cost > ParamManager.Player.Money)
			{
				SoundManager.PlaySE("se009");
				GenericUI.ShowCloseDialog(Text.Get("CommonDlgTitleConfirm"), Text.Get("HomeFusionShortageMoney"));
				while (GenericUI.IsShowDialog)
				{
					yield return null;
				}
				yield break;
			}

			// 累積値限界チェック
			if (m_UpgradeCalc.SamuraiNew.Additive.checkLimitOverAll())
			{
				SoundManager.PlaySE("se009");
				GenericUI.ShowYesNoDialog(
					Text.Get("CommonDlgTitleConfirm"),
					Text.Get("HomeSynthAdditiveLimitOver"),
					delegate(bool yes)
					{
						isYes = yes;
					});
				while (GenericUI.IsShowDialog)
				{
					yield return null;
				}
				if (!isYes)
				{
					yield break;
				}
			}

			// Warns when any fed unit has the Normal feed type and rarity R3MinS or higher.
			var samurais = m_UpgradeCalc.FeedData.Where(x => x.Data.FeedType == eFeedType.Normal && x.Rare >= eRare.R3MinS).ToArray();
			if (samurais.Length > 0)
			{
				SoundManager.PlaySE("se009");
				GenericUI.ShowYesNoDialog(
					Text.Get("HomeSynthCautionDlgTitle_Rare"),
					Text.Get("HomeSynthCautionDlgText_Rare"),
					delegate(bool yes)
					{
						isYes = yes;
					});
				while (GenericUI.IsShowDialog)
				{
					yield return null;
				}
				if (!isYes)
				{
					yield break;
				}
			}

			yield return m_UpgradeCalc.ExecUpgrade();

			// The great-success flag and the obtained item come from the calc after ExecUpgrade.
			callback(true, m_UpgradeCalc.IsGreadSuccess, m_UpgradeCalc.PowerUpGetParts);
		}

		/// <summary>
		/// An ordinary unit toggles in or out with count 1. A stacked material opens the slider to
		/// choose a count.
		/// </summary>
		private IEnumerator ExecuteSelectSamurai(cPrefabControllerHomeUICellItem thumb)
		{
			cSamurai samurai = thumb.Samurai;
			if (!samurai.HasMatrial)
			{
				if(m_Selected.Any(v=>v.samurai==samurai))
				{
					m_Selected.RemoveAll(v=>v.samurai==samurai);
					m_UpgradeCalc.RemoveMaterial(samurai);
				}
				else
				{
					m_Selected.Add(new cSelectInfo(samurai, 1));
					m_UpgradeCalc.AddMaterial(samurai);
				}
				this.UpdateComponent();
			}
			else
			{
				cSelectInfo ss = m_Selected.Find(v => v.samurai == samurai);
				if (ss == null)
				{
					ss = new cSelectInfo(samurai, 0);
					m_Selected.Add(ss);
				}

				int one_value                                            = samurai.Data.GetMaterialExp(m_BaseSamurai.Element == samurai.Element);
				// The room left is the cap minus the current total plus this entry's own count, so
				// re-editing isn't counted against itself; e.g. a total of 990 that includes this
				// entry's 3 gives 999 - 990 + 3 = 12, then a stack of 5 limits it to 5.
				int max                                                  = Mathf.Min(MaxMaterial - m_Selected.Sum(v=>v.count) + ss.count, samurai.Count);


				// The calc can lower max further, depending on what kind of material this is.
				if (samurai.HasLevelupMatrial)
				{
					max = m_UpgradeCalc.GetMaxMaterial(samurai, max);
				}
				else if (samurai.Data.FeedType == eFeedType.PramUp)
				{
					max = m_UpgradeCalc.GetMaxMaterial_ParamUp(samurai, max);
				}
				else if (samurai.Data.isCommandMaterial)
				{
					max = m_UpgradeCalc.GetMaxMaterial_CommandUp(samurai, max);
				}

				if(m_SliderSelect == null)
				{
					m_SliderSelect = new cPrefabControllerCommonSliderSelect(ParentScene);
					yield return m_SliderSelect.Create(cPrefabControllerCommonSliderSelect.Type.Material);
				}

				// true only for the first preview update of this slider session.
				bool first = true;
				// The slider calls this for each value change; command materials show a
				// before/after preview, parameter materials show the additive change, and others
				// show total exp with a max marker.
				Action<cPrefabControllerCommonSliderSelect.NoticeParam> notice = delegate(cPrefabControllerCommonSliderSelect.NoticeParam noticeParam)
				{
					if(samurai.Data.isCommandMaterial)
					{
						noticeParam.labelLeftValue.text = noticeParam.value.ToString();
						noticeParam.labelRightValue.text = noticeParam.max.ToString();
						cSamurai reference;
						cSamurai after;
						m_UpgradeCalc.PreCalc(samurai, noticeParam.value, out reference, out after);
						m_SliderSelect.CommandMaterialInfo.SetPreview(after, reference, first);
						first = false;
					}
					else
					{
						noticeParam.labelLeftValue.text                          = noticeParam.value.ToString();
						noticeParam.labelRightValue.text                         = noticeParam.max.ToString();
						noticeParam.material.name.text                           = samurai.Name;
						noticeParam.material.expValue.text                       = one_value.ToString();

						if (samurai.Data.FeedType == eFeedType.PramUp)
						{
							noticeParam.material.pararaDetail.text               = string.Format(Text.Get("HomeFusionMaterialSelectParamUpLimit"), m_UpgradeCalc.BaseSamurai.Additive.getAdditiveMax(samurai));
							noticeParam.material.pararaType.text                 = cSamuraiAdditiveParam.getUpParamName(samurai);
							noticeParam.material.pararaBefore.text               = string.Format(Text.Get("CommonPlusNum"), m_UpgradeCalc.BaseSamurai.Additive.getAdditiveValue(samurai));

							bool isMax;
							noticeParam.material.pararaAfter.text                = string.Format(Text.Get("CommonPlusNum"), m_UpgradeCalc.GetAdditiveValue(samurai, noticeParam.value, out isMax));
							CSTransform.SetSafeActive(noticeParam.material.pararaMax, isMax);
						}
						else
						{
							bool isMax;
							noticeParam.material.allExpValue.text                = m_UpgradeCalc.GetMaterialsExp(samurai, noticeParam.value, out isMax).ToString();
							noticeParam.material.allExpValue.color               = isMax ? Color.red : Color.white;
							CSTransform.SetSafeActive(noticeParam.material.expMax, isMax);
						}

					}
				};

				yield return m_SliderSelect.SetSamurai(samurai);
				// A new entry with room opens at max; an existing entry opens at its count. E.g.
				// new with max 5 opens at 5, existing count 3 opens at 3, new with max 0 opens at
				// 0.
				int value = 0;
				if (ss.count == 0 && max != 0)
				{
					value = max;
				}
				else
				{
					value = ss.count;
				}
				yield return m_SliderSelect.Execute(value, 0, max, notice);
				// All of the calc's copies are removed and then value copies re-added, so the calc
				// matches ss.count; on cancel the previous count is restored.
				m_UpgradeCalc.RemoveMaterialAll(samurai);
				value = m_SliderSelect.IsOk ? m_SliderSelect.Value : ss.count;
				// A count of 0 drops the entry, including one created above with count 0 when the
				// slider was cancelled.
				if (value == 0)
				{
					m_Selected.Remove(ss);
				}
				else
				{
					for(int i=0; i<value; ++i)
					{
						m_UpgradeCalc.AddMaterial(samurai);
					}
					ss.count = value;
				}
				// The display is refreshed only on confirm.
				if (m_SliderSelect.IsOk)
				{
					this.UpdateComponent();
				}
			}
		}

		private IEnumerator Initialize()
		{
			// The tab lists are rebuilt on every call, because the player's units may have changed
			// since the last session.
			UpdateSelectListItemParam();

			if (!m_Initialized)
			{
				// E.g. 40 materials and 120 units give count 120, then the grid's capacity limits
				// the number of cells.
				var count = Mathf.Max(m_TabItemParams[0].Count, m_TabItemParams[1].Count);
				m_ThumbItems = new cPrefabControllerHomeUICellItem[Mathf.Min(m_VGrid.GridItemMax, count)];
				yield return cPrefabControllerHomeUICellItem.createCellItemArray(ParentScene, m_ThumbItems, eLayer.UI_Over, 0.8f);

				foreach (var thumb in m_ThumbItems)
				{
					thumb.setNew(true, true);
					thumb.setCheckNumEnable(false);
					this.AddChildPrefabController(thumb);
					cMbUICommonSamuraiThumbGridItem collider = cMbUICommonSamuraiThumbGridItem.AddComponentToSamuraiThumb(thumb);
					collider.SetApplyCallback(this.ApplyListItem);
					m_VGrid.AddItem(collider);
				}
				// The grid runs in coroutine mode until OnDestroy ends it.
				cGameManager.StartCoroutine(m_VGrid.CoroutineMode());

				m_ThumbManager = new cThumbAtlasManager();
				m_ThumbManager.add(m_ThumbItems, null);

				m_SortManager = new cSamuraiSortManager(cSamuraiSortComparer.eSortScene.MaterialSamuraiList);

				m_SortDialog = new cPrefabControllerCommonUISortDialog(ParentScene);
				yield return m_SortDialog.Create(m_SortManager, m_SortManager.SortType, eLayer.UI_Over);

				while(!m_SortDialog.IsInitialize)
				{
					yield return null;
				}
			}

			// Both the selection and the tab reset at the start of every session.
			this.Clear(false);
			this.SetTabType(TabType.Material);

			m_SelectPress = null;
			m_SelectHold = null;

			m_CommandSkillList.SetParam(m_BaseSamurai);
			int index = 0;
			for(int i=0; i<CommandSkillMax; ++i)
			{
				m_SamuraiCommand[i] = null;
			}
			// Commands with an action are packed in order, e.g. Command2 set, the next slot empty
			// and the one after set fill entries 0 and 1; the loop stops once all four entries are
			// filled.
			for (int i = cSamurai.Command2; i < cSamurai.SAMURAI_COMMAND_MAX; ++i)
			{
				if(m_BaseSamurai.getCommandAction(i) != eCommandAction.None)
				{
					m_SamuraiCommand[index++] = m_BaseSamurai.Command[i];
				}
				if(m_SamuraiCommand.Length <= index)
				{
					break;
				}
			}

			cGameManager.StartCoroutine(m_ThumbManager.execute());

			m_Initialized = true;
		}

		/// <summary>
		/// Rebuilds both tab lists from the player's material list, leaving out the base unit by
		/// serial.
		/// </summary>
		private void UpdateSelectListItemParam()
		{
			m_TabItemParams[0].Clear();
			m_TabItemParams[1].Clear();
			foreach (cSamurai s in ParamManager.Player.GetMaterialSubdivisionSamuraiList())
			{
				if (s.Serial == m_BaseSamurai.Serial)
				{
					continue;
				}
				cSamuraiThumbGridItemParam param = new cSamuraiThumbGridItemParam(s);
				if (param.Samurai.HasMatrial)
				{
					if(param.Samurai.Data.FeedType != eFeedType.Progress)
					{
						m_TabItemParams[0].Add(param);
					}
				}
				else
				{
					m_TabItemParams[1].Add(param);
				}
			}
		}

		/// <summary>
		/// A new sort manager is created for each scene, and the sort dialog is pointed at it.
		/// </summary>
		private void ChangeSortScene(cSamuraiSortComparer.eSortScene sort_scene)
		{
			m_SortManager = new cSamuraiSortManager(sort_scene);
			m_SortDialog.ChangeSamuraiSortScene(m_SortManager, m_SortManager.SortType, eLayer.UI);
			this.UpdateShowSort();
		}

		/// <summary>
		/// Sorts the list for the current scene; for SamuraiList, units sharing the base unit's
		/// SortNo then move to the front in their sorted order.
		/// </summary>
		private void UpdateShowSort()
		{
			// ソート切り替え時のリフレッシュ
			m_LabelSort.text = m_SortManager.SortText;
			if (m_ThumbItems == null)
			{
				return;
			}
			foreach (var thumb in m_ThumbItems)
			{
				thumb.SortType = m_SortManager.SortType;
			}
			m_VGrid.Clear();
			// The list is chosen by the sort scene, not by m_TabType, so the scene must match the
			// tab.
			ArrayList itemParams = m_SortManager.SortScene == cSamuraiSortComparer.eSortScene.SamuraiList ? m_TabItemParams[1] : m_TabItemParams[0];
			itemParams.Sort(new cSamuraiThumbGridItemParam.cComparer(m_SortManager));

			// 合成の場合は同一形態を1番最初に持ってくる
			if (m_SortManager.SortScene == cSamuraiSortComparer.eSortScene.SamuraiList)
			{
				List<cSamuraiThumbGridItemParam> sortTopSamuraiList = new List<cSamuraiThumbGridItemParam>();
				foreach (cSamuraiThumbGridItemParam param in itemParams)
				{
					if (param.Samurai.Data.SortNo == m_BaseSamurai.Data.SortNo)
					{
						sortTopSamuraiList.Add(param);
					}
				}
				foreach (cSamuraiThumbGridItemParam item in sortTopSamuraiList)
				{
					itemParams.Remove(item);
				}
				// E.g. sorted [A, B*, C, D*] with * matching gives [B*, D*, A, C].
				itemParams.InsertRange(0, sortTopSamuraiList);
			}
			m_VGrid.Refresh();
		}

		/// <summary>
		/// The alpha tween restarts from its start on every show, so the marker pulse begins fresh.
		/// </summary>
		public override void Show(float delay = 0)
		{
			CSTransform.SetSafeActive(m_ThumbAlpha.gameObject, true);
			m_ThumbAlpha.enabled = true;
			m_ThumbAlpha.ResetToBeginning();
			base.Show(delay);
		}

		/// <summary>
		/// Commands missing from m_SamuraiCommand get their icons deactivated rather than shown.
		/// </summary>
		private void ShowItem()
		{
			if (m_ThumbItems == null)
			{
				return;
			}

			foreach (var thumb in m_ThumbItems)
			{
				thumb.Show(0);
			}

			for (int i=0; i<m_CommandIcon.Length; ++i)
			{
				if(m_SamuraiCommand[i] == null || m_SamuraiCommand[i].Action == eCommandAction.None)
				{
					CSTransform.SetSafeActive(m_CommandIcon[i].Object, false);
				}
				else
				{
					m_CommandIcon[i].Show(0);
				}
			}

			m_VGrid.Refresh();
			m_VGrid.ForceUpdate();

			m_Scroll.ScrollView.ResetPosition();
		}

		/// <summary>
		/// Recalculates growth first, because every label and cell mode below reads the refreshed
		/// preview.
		/// </summary>
		private void UpdateComponent(cSamurai material = null)
		{
			cPlayer player = ParamManager.Player;

			m_UpgradeCalc.CalcGrowth();

			m_LabelExp.text                                              = m_UpgradeCalc.GetExpGain().ToString();
			m_LabelExp.color                                             = m_UpgradeCalc.IsExpMax ? Color.red : Color.white;
			CSTransform.SetSafeActive(m_Max, m_UpgradeCalc.IsExpMax);
			m_LabelSelect.text = m_UpgradeCalc.FeedData.Count.ToString();
			m_LabelSelectMax.text                                        = string.Format("/{0}", MaxMaterial);

			// コストがオーバーしている場合は赤に変更
			int cost                                                     = m_UpgradeCalc.CalcCost();
			// Cost and unit count use the over-format text once they reach or exceed the limit.
			if (cost > player.Money)
			{
				m_LabelUseMoney.text                                     = string.Format(Text.Get("CommonNumeratorOver"), cost);
			}
			else
			{
				m_LabelUseMoney.text                                     = string.Format(Text.Get("CommonNumerator"), cost);
			}
			m_LabelMoney.text                                            = player.Money.ToString();

			int count                                                    = player.NormalSamuraiCount;
			int max                                                      = player.SamuraiSlotCount;
			if (count >= max)
			{
				m_LabelSamuraiCount.text                                 = string.Format(Text.Get("CommonNumeratorOver"), count);
			}
			else
			{
				m_LabelSamuraiCount.text                                 = string.Format(Text.Get("CommonNumerator"), count);
			}
			m_LabelSamuraiMax.text                                       = string.Format("/{0}", player.SamuraiSlotCount);

			CSTransform.SetSafeActive(m_NoMaterial, m_ItemParams.Count == 0);

			m_CommandSkillList.UpdateGauge(m_UpgradeCalc.SamuraiNew, m_UpgradeCalc.SamuraiOld);
			m_CommandSkillList.SetCommandDiff(m_UpgradeCalc.SamuraiNew, m_UpgradeCalc.SamuraiOld);
			m_ApplyStatus(m_UpgradeCalc.SamuraiOld, m_UpgradeCalc.SamuraiNew);

			// True only when the selected counts exactly fill MaxMaterial; then only entries
			// already selected stay tappable.
			bool isExpMax                                                = m_Selected.Sum(v=>v.count) == MaxMaterial;
			foreach (cSamuraiThumbGridItemParam param in m_ItemParams)
			{
				if (param.Samurai == null)
				{
					// 配列の配置方式上、!=出なけれ分岐させられないのでnullが来ることがある
					continue;
				}
				// With a material given, only that unit stays enabled and shows its count; every
				// other cell is disabled.
				if (material != null)
				{
					if (param.Samurai == material)
					{
						param.ButtonMode                                 = eBtnInputMode.Enable;
						param.Check                                      = m_Selected.Find(x => x.samurai == material).count;
					}
					else
					{
						param.ButtonMode                                 = eBtnInputMode.Disable;
					}
				}
				else
				{
					param.Check                                          = 0;
					param.ButtonMode                                     = eBtnInputMode.Enable;

					// Units that can't be removed are never tappable.
					if (!param.Samurai.Removable)
					{
						param.ButtonMode = eBtnInputMode.TapDisable;
					}
					else
					{
						foreach(var x in m_Selected)
						{
							if (param.Samurai == x.samurai)
							{
								param.Check = x.count;
								break;
							}
						}
						if(isExpMax)
						{
							if(param.Check > 0)
							{
								param.ButtonMode = eBtnInputMode.Enable;
							}
							else
							{
								param.ButtonMode = eBtnInputMode.TapDisable;
							}
						}
						else
						{
							// Already-selected cells are grayed out, and cells the preview can't
							// benefit from become untappable.
							if (param.Check > 0)
							{
								param.ButtonMode = eBtnInputMode.Grayout;
							}
							else if(param.Samurai.Data.FeedType == eFeedType.PramUp)
							{
								if(!m_BaseSamurai.Additive.checkEffective(param.Samurai))
								{
									param.ButtonMode = eBtnInputMode.TapDisable;
								}
								else
								{
									param.ButtonMode = eBtnInputMode.Enable;
								}
							}
							else if (param.Samurai.Data.isCommandMaterial)
							{
								if(!m_UpgradeCalc.SamuraiNew.checkEffectiveCommandMaterial(param.Samurai.Data))
								{
									param.ButtonMode = eBtnInputMode.TapDisable;
								}
								else
								{
									param.ButtonMode = eBtnInputMode.Enable;
								}
							}
							else if (m_UpgradeCalc.SamuraiNew.isLevelMax)
							{
								if (param.Samurai.Data.FeedType == eFeedType.LevelupType)
								{
									param.ButtonMode = eBtnInputMode.TapDisable;
								}
								else
								{
									bool isLastCommandAllLevelMax = m_UpgradeCalc.SamuraiNew.checkCommandLvAllMax();
									if(isLastCommandAllLevelMax && m_BaseSamurai.Data.SortNo != param.Samurai.Data.SortNo)
									{
										param.ButtonMode = eBtnInputMode.TapDisable;
									}
									else
									{
										param.ButtonMode = eBtnInputMode.Enable;
									}
								}
							}
							else
							{
								param.ButtonMode = eBtnInputMode.Enable;
							}
						}
					}
				}
			}
			m_VGrid.Refresh();

			// Ok and Clear are tappable only while at least one copy is selected.
			bool materialSelect                                          = m_Selected.Sum(v=>v.count) != 0;
			m_ButtonOk.Mode                                              = materialSelect ? eBtnInputMode.Enable : eBtnInputMode.TapDisable;
			m_ButtonClear.Mode                                           = materialSelect ? eBtnInputMode.Enable : eBtnInputMode.TapDisable;
		}

		/// <summary>
		/// Grid callback per bound cell: units sharing the base unit's SortNo show the plus-soul
		/// marker, and Normal-type units matching the player's SPA unit show the SPA state.
		/// </summary>
		private void ApplyListItem(cSamurai applySamurai, cPrefabControllerCommonSamuraiThumb applySamuraiThumb)
		{
			bool isEvoMaterial                                           = m_BaseSamurai.Data.SortNo == applySamurai.Data.SortNo;

			// 同一形態の場合はプラスソウルを表示
			applySamuraiThumb.DispPlusSoul(isEvoMaterial);

			// SPA状態表示
			applySamuraiThumb.SetSpa((applySamurai.Data.FeedType == eFeedType.Normal) && (applySamurai.UniqueId == ParamManager.Player.SpaState.Samurai));
		}

	}
}
