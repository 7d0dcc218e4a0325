/*
 * Builds and runs the rune list screen. Create loads the prefab and sets up the detail panel, the
 * thumbnails, one grid parameter per owned rune and the sort dialog. Execute must follow Create:
 * it waits for initialization, then polls buttons and thumbnails once per frame until the screen
 * is left. The virtual grid recycles a small set of thumbnails and calls ApplyListItem whenever
 * one is bound to a rune, so each thumb's look comes from the shared m_SelectedRune and
 * m_IsSelectMode state. In sell mode, taps toggle runes in m_SelectedRune, and SellRune confirms
 * the sale, sells and rebuilds the parameter list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.App.Generic;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// ルーン一覧.
	/// </summary>
	public class cPrefabControllerHomeUIRuneList : aPrefabController
	{
		/// <summary>サムネイル一覧の下部.</summary>
		private const int ThumbsListBottomAnchor = 70;

		/// <summary>サムネイル一覧の下部(売却).</summary>
		private const int SellThumbsListBottomAnchor = 150;

		/// <summary>ルーンリスト.</summary>
		private UIWidget m_ListWidget = null;

		/// <summary>ルーン詳細.</summary>
		private cPrefabControllerHomeUIRuneDetail m_Detail = null;

		/// <summary>ソートダイアログ.</summary>
		private cPrefabControllerCommonUISortDialog m_SortDialog = null;

		/// <summary>ソートマネージャ.</summary>
		private cRuneSortManager m_SortManager = null;

		/// <summary>ソートラベル.</summary>
		private UILabel m_SortLabel = null;

		/// <summary>売却個数ラベル.</summary>
		private UILabel m_SellCountLabel = null;

		/// <summary>売却金額ラベル.</summary>
		private UILabel m_SellMoneyLabel = null;

		/// <summary>所有ラベル.</summary>
		private UILabel m_MoneyLabel = null;

		/// <summary>所有ラベル.</summary>
		private UILabel m_HasLabel = null;

		/// <summary>所有ラベル.</summary>
		private UILabel m_HasMaxLabel = null;

		/// <summary>フッターオブジェクト.</summary>
		private GameObject m_SellFooterObj = null;

		/// <summary>ルーンが無いラベルオブジェクト.</summary>
		private GameObject m_RuneEmptyObj = null;

		/// <summary>クリアボタン.</summary>
		private cMbUIControlButton m_ClearButton = null;

		/// <summary>売却ボタン.</summary>
		private cMbUIControlButton m_SellButton = null;

		/// <summary>売却OKボタン.</summary>
		private cMbUIControlButton m_SellOKButton = null;

		/// <summary>取消ボタン.</summary>
		private cMbUIControlButton m_SellClearButton = null;

		/// <summary>並び替えボタン.</summary>
		private cMbUIControlButton m_SortButton = null;

		/// <summary>メニューボタン.</summary>
		private cMbUIControlButton m_MenuButton = null;

		/// <summary>戻るボタン.</summary>
		private cMbUIControlButton m_BackButton = null;

		/// <summary>グリッド.</summary>
		private cMbUIVirtualGrid m_VGrid = null;

		/// <summary>スクロール.</summary>
		private cMbUICommonScrollViewController m_Scroll = null;

		/// <summary>一覧用サムネイル.</summary>
		private cPrefabControllerCommonItemThumb[] m_Thumb = null;

		/// <summary>サムネイル一覧.</summary>
		private ArrayList m_ThumbParam = new ArrayList();

		/// <summary>ルーン選択モード.</summary>
		private bool m_IsSelectMode = false;

		/// <summary>サムネイルマネージャ.</summary>
		private cThumbAtlasManager m_ThumbManager = null;

		/// <summary>選択しているルーンリスト.</summary>
		private List<cRune> m_SelectedRune = new List<cRune>();

		/// <summary>遷移先のシーン名.</summary>
		private string m_NextScene = string.Empty;

		/// <summary>
		/// 遷移先シーン名プロパティ.
		/// </summary>
		public string NextScene
		{
			get { return m_NextScene; }
			set { m_NextScene = value; }
		}

		/// <summary>
		/// 戻るボタンが押された.
		/// </summary>
		public bool PressBack
		{
			// True only while the button reports Release; Execute's loop reads these once per
			// frame, and the sell dialog's flags are read the same way.
			get { return m_BackButton.State == eBtnState.Release; }
		}

		/// <summary>
		/// メニューボタンが押された.
		/// </summary>
		public bool PressMenu
		{
			get { return m_MenuButton.State == eBtnState.Release; }
		}

		/// <summary>
		/// ソートボタンが押された.
		/// </summary>
		public bool PressSort
		{
			get { return m_SortButton.State == eBtnState.Release; }
		}

		/// <summary>
		/// 売却ボタンが押された.
		/// </summary>
		public bool PressSell
		{
			get { return m_SellButton.State == eBtnState.Release; }
		}

		/// <summary>
		/// 売却OKボタンが押された.
		/// </summary>
		public bool PressSellOK
		{
			get { return m_SellOKButton.State == eBtnState.Release; }
		}

		/// <summary>
		/// 売却取消ボタンが押された.
		/// </summary>
		public bool PressSellClear
		{
			get { return m_SellClearButton.State == eBtnState.Release; }
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cPrefabControllerHomeUIRuneList(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIRuneList", false);
			while (ab.IsLoading) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);

			// UICamera.Overを取得
			GameObject go = cUtility.GetRoot(eLayer.UI_Over);
			// The detail panel and the sort dialog are both created on the UI_Over layer, so that
			// root is made first if it does not exist.
			if (go == null)
			{
				yield return cUtility.CreateRoot(eLayer.UI_Over);
			}

			// ルーン詳細
			m_Detail = new cPrefabControllerHomeUIRuneDetail(ParentScene);
			yield return m_Detail.Create(eLayer.UI_Over);

			// サムネイル
			List<cRune> runeList = ParamManager.Player.getRuneList();
			// Only as many thumbnails are made as the grid shows at once, capped at the rune
			// count. For example, GridItemMax 20 and 7 runes gives 7; with no runes the array is
			// empty and the loops over it do nothing.
			m_Thumb = new cPrefabControllerCommonItemThumb[Mathf.Min(m_VGrid.GridItemMax, runeList.Count)];
			yield return cPrefabControllerCommonItemThumb.createArray(ParentScene, m_Thumb, eLayer.UI, 0.9f, 0, true);
			foreach (cPrefabControllerCommonItemThumb thumb in m_Thumb)
			{
				AddChildPrefabController(thumb);
				var item = cMbUICommonRuneThumbGridItem.AddComponentToItemThumb(thumb);
				// From now on, each time the grid binds a thumb to a parameter, ApplyListItem
				// restyles it for that rune's selection and equip or favorite state.
				item.SetApplyCallback(ApplyListItem);
				m_VGrid.AddItem(item);
			}
			// This grid coroutine keeps running until CoroutineModeEnd is called after Execute's
			// loop ends.
			cGameManager.StartCoroutine(m_VGrid.CoroutineMode());

			// サムネサムネージャ登録
			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbManager.add(m_Thumb, null);

			// サムネイルを置く母体
			foreach (cRune rune in runeList)
			{
				// One parameter is made per owned rune, however many thumbnails exist; the grid
				// maps the visible slice of this list onto the thumbnails.
				cRuneThumbGridItemParam item = new cRuneThumbGridItemParam(rune, true);
				m_ThumbParam.Add(item);
			}

			// With no runes the sell button is disabled and the empty label is shown; SellRune
			// repeats both checks after a sale.
			m_SellButton.Mode = (m_ThumbParam.Count <= 0) ? eBtnInputMode.Disable : eBtnInputMode.Default;

			CSTransform.SetSafeActive(m_RuneEmptyObj, (m_ThumbParam.Count <= 0));
			m_VGrid.Clear();
			m_VGrid.SetParam(m_ThumbParam);

			// ソートダイアログの生成.
			m_SortManager = new cRuneSortManager(cRuneSortComparer.eSortScene.Default);
			m_SortDialog = new cPrefabControllerCommonUISortDialog(ParentScene);
			yield return m_SortDialog.Create(m_SortManager, m_SortManager.SortType, eLayer.UI_Over);
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public IEnumerator Execute()
		{
			// IsInitialize becomes true through InitializeEnd in Start. The sort dialog must also
			// be ready, because UpdateShowSort below reads the sort manager.
			while (!IsInitialize) { yield return null; }

			while (!m_SortDialog.IsInitialize) { yield return null; }

			// Runs in the background; its finish is awaited after the loop.
			cGameManager.StartCoroutine(m_ThumbManager.execute());

			// ソート表示の更新
			UpdateShowSort();

			// 上部表示の更新
			UpdateShowTop();
			
			// 売却UIの更新.
			UpdateShowSell();

			// 初期化
			Show(0.0f);

			// サムネイル
			foreach (cPrefabControllerCommonItemThumb thumb in m_Thumb)
			{
				thumb.Show(0.0f);
			}

			m_Scroll.ResetScroll(true);

			// フェードイン演出開始.
			GenericUI.FadeIn(0.0f);

			// タップされた.
			cPrefabControllerCommonItemThumb pressThumb = null;

			// ホールドされた.
			cPrefabControllerCommonItemThumb holdThumb = null;

			// The screen always starts in list mode, with the sell footer hidden and the list
			// anchored at its normal bottom.
			CSTransform.SetSafeActive(m_SellFooterObj, false);			
			m_IsSelectMode = false;

			while (true)
			{
				// メニューが出ているか.
				if (GenericUI.IsGenericMenuShow)
				{
					// シーン遷移先の取得.
					m_NextScene = GenericUI.GetNextSceneName();
					if (m_NextScene != string.Empty)
					{
						break;
					}
					else
					{
						yield return null;
						continue;
					}
				}

				// サムネイルがタップされた.
				foreach (cPrefabControllerCommonItemThumb thumb in m_Thumb)
				{
					if (thumb.Press == true)
					{
						pressThumb = thumb;
						break;
					}
					else if (thumb.Hold == true)
					{
						holdThumb = thumb;
						break;
					}
				}

				// サムネイルがタップされた.
				if (pressThumb != null && !m_IsSelectMode)
				{
					// ルーン変更.
					yield return m_Detail.SetRune(pressThumb.Rune);

					// 詳細.
					yield return m_Detail.Execute();
					m_VGrid.Refresh();
					pressThumb = null;
				}
				else if(pressThumb != null && m_IsSelectMode)
				{
					// 売却選択.
					cRune rune = pressThumb.Rune;
					bool contains = m_SelectedRune.Contains(rune);
					if (!contains)
					{
						m_SelectedRune.Add(rune);
					}
					else
					{
						m_SelectedRune.Remove(rune);
					}
					
					SelectSellThumbnail(!contains,pressThumb);
					UpdateShowSell();
					pressThumb = null;
				}
				// ホールド
				else if (holdThumb != null)
				{
					// ルーン変更.
					yield return m_Detail.SetRune(holdThumb.Rune);

					// 詳細.
					yield return m_Detail.Execute();
					m_VGrid.Refresh();
					holdThumb = null;
				}
				// ソートボタンが押された.
				else if (PressSort)
				{
					yield return ExecuteSortDialog();
				}
				// 売却ボタンが押された.
				else if(PressSell)
				{
					// Entering sell mode shows the footer and moves the list bottom anchor from 70
					// to 150. Back in sell mode restores 70.
					m_IsSelectMode = true;
					CSTransform.SetSafeActive(m_SellFooterObj, true);					
					m_ListWidget.bottomAnchor.absolute = SellThumbsListBottomAnchor;
					m_VGrid.Refresh();
					UpdateShowSell();					
				}
				else if(PressSellOK)
				{
					// SellRune may return without selling. The top counts are refreshed either
					// way.
					yield return SellRune();
					UpdateShowTop();
				}
				else if(PressSellClear)
				{
					m_SelectedRune.Clear();
					m_VGrid.Refresh();
					UpdateShowSell();
				}
				else if(PressMenu)
				{
					// グローバルメニュー表示.
					GenericUI.ShowGenericMenu();
				}
				else if (PressBack || BackButton)
				{
					// 一覧モードで戻る
					if (!m_IsSelectMode)
					{
						break;
					}
					else
					{
						CSTransform.SetSafeActive(m_SellFooterObj, false);
						m_ListWidget.bottomAnchor.absolute = ThumbsListBottomAnchor;
						m_IsSelectMode = false;
						m_SelectedRune.Clear();
						m_VGrid.Refresh();
					}
				}

				yield return null;
			}

			// フレームアウト演出開始.
			GenericUI.FadeOut(0.0f);
			// Waits for the fade to finish before hiding, so the screen is never hidden while
			// still visible.
			while (GenericUI.IsFadePlaying)
			{
				yield return null;
			}

			Hide(0.0f);
			// Stops the grid's coroutine and waits for the thumbnail manager started at the
			// beginning of Execute.
			m_VGrid.CoroutineModeEnd();
			yield return m_ThumbManager.finish();
		}

		/// <summary>
		/// ソートダイアログの実行.
		/// </summary>
		private IEnumerator ExecuteSortDialog()
		{
			// The dialog opens focused on the current sort type.
			m_SortDialog.UpdateFocus(m_SortManager.SortType);
			m_SortDialog.Show(0.0f);
			m_SortDialog.ShowDialogItem();
			while (true)
			{
				yield return null;

				// × か 閉じるボタンで終了.
				if (m_SortDialog.ClosePress)
				{
					break;
				}
			}

			// Whatever type the dialog holds when closed is applied and the list is resorted, even
			// if the type did not change.
			m_SortManager.ChangeSort(m_SortDialog.SortRuneType);
			UpdateShowSort();

			// 非表示.
			m_SortDialog.Hide(0.0f);
		}

		/// <summary>
		/// ソート表示を更新します.
		/// </summary>
		private void UpdateShowSort()
		{
			m_SortLabel.text = m_SortManager.SortText;

			// Sorts the parameters in place with a comparer built from the current sort manager.
			// The grid is cleared first and refreshed afterwards so the visible thumbs rebind in
			// the new order.
			m_VGrid.Clear();
			m_ThumbParam.Sort(new cRuneThumbGridItemParam.cComparer(m_SortManager));
			m_VGrid.Refresh();
		}

		/// <summary>
		/// リストのサムネイルの選択ハンドラ.
		/// </summary>
		private void ApplyListItem (cRuneThumbGridItemParam param, cPrefabControllerCommonItemThumb thumb)
		{
			// Thumbnails are recycled, so the check mark and button mode are rebuilt from
			// m_SelectedRune on every bind rather than kept on the thumb.
			bool isSelect = m_SelectedRune.Contains(param.Rune);			
			SelectSellThumbnail(isSelect, thumb);
			
			// 装備中かお気に入りなら選択リストから削除.
			if (param.Rune.Equip || param.Rune.Favorite)
			{
				// Equipped or favorite runes get DisableAndHold in sell mode and Default
				// otherwise. If such a rune is already selected, it is removed and the footer
				// totals are updated, so it can never stay in the sale.
				thumb.setButtonMode(m_IsSelectMode ? eBtnInputMode.DisableAndHold : eBtnInputMode.Default);
				if (isSelect)
				{
					m_SelectedRune.Remove(param.Rune);
					thumb.check(0);
					UpdateShowSell();
				}
			}
		}

		/// <summary>
		/// 選択するルーンのサムネイルを変更.
		/// </summary>
		private void SelectSellThumbnail(bool isSelect,cPrefabControllerCommonItemThumb thumb)
		{
			// A selected thumb gets DefaultAndRelease and check mark 1; an unselected one gets
			// Default and 0.
			thumb.setButtonMode(isSelect ? eBtnInputMode.DefaultAndRelease : eBtnInputMode.Default);
			thumb.check(isSelect ? 1 : 0);
		}

		/// <summary>
		/// ルーンを売却.
		/// </summary>
		private IEnumerator SellRune()
		{
			// 売却ダイアログ処理.
			var sellDialog = new cPrefabControllerHomeUIRuneListSellDialog(ParentScene);
			// A new dialog is built for each sale and destroyed after its hide animation finishes.
			yield return sellDialog.Create();
			sellDialog.SetInit(m_SelectedRune);
			sellDialog.Show(0f);
			SoundManager.PlaySE("se009");

			bool sell = false;
			while (true)
			{
				// The dialog sets PressYes and PressNo in its own Update each frame, so this loop
				// only polls them.
				if (sellDialog.PressYes)
				{
					sell = true;
					break;
				}
				else if (sellDialog.PressNo || BackButton)
				{
					break;
				}
				yield return null;
			}

			sellDialog.Hide(0f);
			while (sellDialog.IsPlaying)
			{
				yield return null;
			}
			sellDialog.Destroy(true);

			// On cancel, the selection and sell mode stay as they were.
			if (!sell)
			{
				yield break;
			}			

			// 売却ダイアログ処理終わり.

			// 売却.
			cPlayer player = ParamManager.Player;
			int beforeMoney = player.Money;

			bool upperFlag = true;

			// 上限を越えていないか.
			if (player.Money + m_SelectedRune.Sum(x => x.Prise()) > cPlayer.MoneyMax)
			{
				var itemName = Text.Get("CommonItmCate" + string.Format("{0:00}", (int)eItemCategory.Money));
				var msg = string.Format(Text.Get("HomeMissionUpperLimitDlgMes"), itemName, cPlayer.MoneyMax);
				GenericUI.ShowYesNoDialog(Text.Get("CommonDlgTitleConfirm"), msg, (yes) => { upperFlag = yes; });
				while (GenericUI.IsShowDialog)
				{
					yield return null;
				}
			}
			
			// 終了.
			if (!upperFlag)
			{
				yield break;
			}
			// The server call is awaited before the player's rune list is read again below.
			yield return ParamManager.GameServer.sellRune(m_SelectedRune.ToArray());

			// RuneListが変わったので、ParamをUpdate.
			List<cRune> runeList = player.getRuneList();
			// The parameters are rebuilt from the player's rune list after the sale, and the sell
			// button and empty label are rechecked.
			m_ThumbParam.Clear();
			foreach (cRune rune in runeList)
			{
				cRuneThumbGridItemParam item = new cRuneThumbGridItemParam(rune, true);
				m_ThumbParam.Add(item);
			}
			m_SellButton.Mode = (m_ThumbParam.Count <= 0) ? eBtnInputMode.Disable : eBtnInputMode.Default;
			CSTransform.SetSafeActive(m_RuneEmptyObj, (m_ThumbParam.Count <= 0));

			// 売却結果.
			GenericUI.ShowOkDialog(Text.Get("HomeRuneListSellResult"), string.Format(Text.Get("HomeRuneListSellResultMes"), player.Money - beforeMoney));

			while (GenericUI.IsShowDialog)
			{
				yield return null;
			}

			// The grid is rebound to the new list, sorted and scrolled to the top. The selection
			// is cleared afterwards, but sell mode stays on.
			m_VGrid.Clear();
			m_VGrid.SetParam(m_ThumbParam);

			// ソートと表示更新
			UpdateShowSort();
			m_Scroll.ResetScroll(true);

			// 売却状態を解除.			
			m_SelectedRune.Clear();
			UpdateShowSell();
		}

		/// <summary>
		/// 売却表示を更新.
		/// </summary>
		private void UpdateShowSell()
		{
			// With nothing selected, both totals show 0 and the OK button is disabled.
			if (m_SelectedRune.Count <= 0)
			{
				m_SellCountLabel.text = "0";
				m_SellMoneyLabel.text = "0";
				m_SellOKButton.Mode = eBtnInputMode.Disable;
			}
			else
			{
				m_SellCountLabel.text = m_SelectedRune.Count.ToString();
				// The total is the sum of Prise() over the selection. For example, runes at 100
				// and 250 show 350.
				m_SellMoneyLabel.text = m_SelectedRune.Sum(x => x.Prise()).ToString();
				m_SellOKButton.Mode = m_SelectedRune.Count > 0 ? eBtnInputMode.Default : eBtnInputMode.Disable;
			}
		}

		/// <summary>
		/// 上部表示を更新.
		/// </summary>
		private void UpdateShowTop()
		{
			cPlayer player = ParamManager.Player;
			int count = player.getRuneList().Count;
			int max = player.RuneMax;
			// When the count reaches or passes RuneMax, the over-limit text key is used instead.
			if (count < max)
			{
				m_HasLabel.text = string.Format(Text.Get("CommonNumerator"), count);
			}
			else
			{
				m_HasLabel.text = string.Format(Text.Get("CommonNumeratorOver"), count);
			}
			m_HasMaxLabel.text = string.Format(Text.Get("CommonDenominator"), max);
			m_MoneyLabel.text = player.Money.ToString();
		}

		/// <summary>
		/// 呼び出し
		/// </summary>
		public override void Awake()
		{
			// Every widget is looked up by name through the prefab's indexer. ShowInit follows
			// once they are all bound.
			var indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_SortLabel = indexer.getComponent<UILabel>("SortLabel");
			m_SellCountLabel = indexer.getComponent<UILabel>("SellCountLabel");
			m_SellMoneyLabel = indexer.getComponent<UILabel>("SellMoneyLabel");
			m_SellFooterObj = indexer.getGameObject("SellFooter");
			m_SellButton = indexer.getComponent<cMbUIControlButton>("SellButton");
			m_SellOKButton = indexer.getComponent<cMbUIControlButton>("SellOKButton");
			m_SellClearButton = indexer.getComponent<cMbUIControlButton>("SellClearButton");
			m_SortButton = indexer.getComponent<cMbUIControlButton>("SortButton");
			m_MenuButton = indexer.getComponent<cMbUIControlButton>("MenuButton");
			m_BackButton = indexer.getComponent<cMbUIControlButton>("BackButton");
			m_VGrid = indexer.getComponent<cMbUIVirtualGrid>("Grid");
			m_Scroll = indexer.getComponent<cMbUICommonScrollViewController>("ScrollView");
			m_MoneyLabel = indexer.getComponent<UILabel>("MoneyLabel");
			m_HasLabel = indexer.getComponent<UILabel>("HasLabel");
			m_HasMaxLabel = indexer.getComponent<UILabel>("HasMaxLabel");
			m_RuneEmptyObj = indexer.getGameObject("NoItemLabel");
			m_ListWidget = indexer.getComponent<UIWidget>("List");

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			// Input for this screen is read through the Press properties inside Execute, so Update
			// does no further work.
			if (!IsInitialize)
			{
				return;
			}

			if (IsPlaying)
			{
				return;
			}
		}
	}
}
