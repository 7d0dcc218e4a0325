/*
 * Runs the home inventory screen: it splits the player's item lists into five filter tabs, loads
 * the inventory UI prefab and a set of item thumbnails, then loops on button input until the
 * player leaves. create must finish before execute, because execute starts the thumbnail manager
 * and relies on the thumbnails and virtual grid that create sets up. Update records button
 * releases only after create has ended, and execute's loop reacts to those flags. The grid shows
 * the cItemThumbGridItemParam entries in m_ThumbParam, which are rebuilt from the current filter's
 * category list and ordered by the nested cComparer. Selling an item or converting it to soul coin
 * goes through a slider, confirmation dialogs and a server call; afterwards an emptied item is
 * dropped from both the category list and the grid parameters.
 */
namespace Samurai.App.Home {
	using Samurai.App.Common;
	using Samurai.App.UICommon;
	using Samurai.App.Generic;
	using Samurai.Network;
	using Samurai.UI;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class cPrefabControllerHomeUIInventry : aPrefabController {

		// フィルタの数
		private const int FilterMax = 5;
		// ソートの数
		private const int SortMax = 3;

		// サムネの配置完了フラグ
		private bool m_CreateEnd;
		// フィルタの現在の状態
		private int m_Filter;
		// ソートの現在の状態
		private int m_Sort;
		// アイテムサムネリスト
		private cPrefabControllerCommonItemThumb[] m_Thumb;
		// サムネの配置等のマネージャー
		private cThumbAtlasManager m_ThumbManager;
		// サムネリストをGridでコントロールするためのパラメータ
		private ArrayList m_ThumbParam = new ArrayList();
		// アイテムリスト
		private cItemList m_ItemList;
		// 特殊アイテムリスト
		private cItemList m_EventItemList;
		// サムネをコントロールするマネージャー
		private cMbUIVirtualGrid m_VGrid;
		// スクロールビュー
		private UIScrollView m_ScrollView;

		// 出撃選択へのパラメータ
		private cQuestInfomation m_Quest;
		// 出撃選択へのパラメータ
		private eQuestCommonResult m_Result;
		// 次の遷移先Scene名
		private string m_NextScene;

		// メニュー起動ボタン
		private cMbUIControlButton m_MenuButton;
		// 戻るボタン
		private cMbUIControlButton m_BackButton;
		// ソートボタン
		private cMbUIControlButton m_SortButton;
		// メニューボタンが押されてる状態かどうか
		private bool m_MenuPress;
		// 戻るボタンが押されてるかどうか
		private bool m_BackPress;
		// ソートボタンが押されてるかどうか
		private bool m_SortPress;
		// 所持金の現在値
		private UILabel m_MoneyCount;
		// 戰魂の現在値
		private UILabel m_SoulCoinCount;
		// 現在のソート名
		private UILabel m_SortName;
		// そのフィルタにアイテムがないときに表示するオブジェクト
		private GameObject m_NoItemObj;
		// そのフィルタにアイテムがないときに表示する文言
		private UILabel m_NoItemText;
		// 各フィルタのボタン
		private cMbUIControlButton[] m_FilterButton = new cMbUIControlButton[FilterMax];
		// フィルタボタンの押し込み
		private cMbUICommonTabEffect[] m_FilterButtonEffect = new cMbUICommonTabEffect[FilterMax];
		// フィルタが押されたかどうかのフラグ
		private bool[] m_FilterPress = new bool[FilterMax];
		// フィルタごとにアイテムリストを分割したもの
		private List<cItem>[] m_CategoryList = new List<cItem>[FilterMax];
		// 売る数の選択
		private cPrefabControllerCommonSliderSelect m_SliderSelect;
		// 戰魂へ変換する処理
		private cPrefabControllerCommonSliderSelect m_SliderSelectSoulCoin;
		// 売却ダイアログ
		private cPrefabControllerHomeUIItemSell m_SellDlg;

		// 現在のフィルタのアイテム数
		private int ItemCount {
			get {
				// Counts every entry in the current filter's category list, including items whose
				// Count is 0 that startList leaves out of the grid; m_Filter must be 0 to 4 here,
				// which create sets, since the constructor's -1 would index out of range.
				return this.m_CategoryList[this.m_Filter].Count;
			}
		}

		// PrefabControllerを生成
		public cPrefabControllerHomeUIInventry(aSceneController parentScene)
			: base(parentScene) {
			// -1 marks that no filter is chosen yet; create sets it to 0 before any list is built.
			m_Filter = -1;
			// Every slot starts as an empty list, so ItemCount and the tab loops can read any
			// index before create fills them.
			for (int index = 0; index < FilterMax; ++index) {
				m_CategoryList[index] = new List<cItem>();
			}
		}

		// 破棄
		public override void OnDestroy() {
		}

		// 次の遷移先Scene名
		public string NextScene {
			get {
				// Set by execute: the scene name chosen from the generic menu, or null when the
				// back button ended the screen.
				return m_NextScene;
			}
		}

		// 生成
		public IEnumerator create() {
			// アイテムリストを取得
			m_ItemList = GameManager.ParamManager.Player.ItemList;
			// 持ってきたら一旦クリアー
			m_ItemList.cleanUp();

			// 特殊アイテムリストを取得
			m_EventItemList = GameManager.ParamManager.Player.EventItemList;
			// 持ってきたら一旦クリアー
			m_EventItemList.cleanUp();

			// カテゴリごとにアイテムを振り分ける
			m_CategoryList[0] = m_ItemList.getCategoryList(eItemCategory.Material);
			// Each of the first four tabs holds one category sorted by rarity, highest first: b
			// minus a is negative when a is rarer, so an item with Rare 4 goes ahead of one with
			// Rare 2.
			m_CategoryList[0].Sort((a, b) => {
				return (int)b.Rare - (int)a.Rare;
			});
			m_CategoryList[1] = m_ItemList.getCategoryList(eItemCategory.Mobile);
			m_CategoryList[1].Sort((a, b) => {
				return (int)b.Rare - (int)a.Rare;
			});
			m_CategoryList[2] = m_ItemList.getCategoryList(eItemCategory.Equip);
			m_CategoryList[2].Sort((a, b) => {
				return (int)b.Rare - (int)a.Rare;
			});
			m_CategoryList[3] = m_ItemList.getCategoryList(eItemCategory.Parts);
			m_CategoryList[3].Sort((a, b) => {
				return (int)b.Rare - (int)a.Rare;
			});
			// The fifth tab gathers five categories, with event items taken from the separate
			// event item list, and is ordered by category value descending instead of by rarity.
			m_CategoryList[4] = m_ItemList.getCategoryList(eItemCategory.Boost);
			m_CategoryList[4].AddRange(m_ItemList.getCategoryList(eItemCategory.WeaponProgress));
			m_CategoryList[4].AddRange(m_ItemList.getCategoryList(eItemCategory.Ticket));
			m_CategoryList[4].AddRange(m_EventItemList.getCategoryList(eItemCategory.Event));
			m_CategoryList[4].AddRange(m_ItemList.getCategoryList(eItemCategory.SkipTicket));
			// List.Sort is not stable, so items within one category may come out in any order
			// here; the grid order is set later by cComparer.
			m_CategoryList[4].Sort((a, b) => {
				return (int)b.Category - (int)a.Category;
			});

			// フィルタ設定
			m_Filter = 0;
			// A fresh thumbnail manager is made on each create; destroyList finishes it and drops
			// it.
			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbParam.Clear();

			// アセットバンドルをロード
			cResourceManager resourceManager = this.ParentScene.ResourceManager;
			// Loading is polled once per frame with yield return null until the bundle stops
			// reporting IsLoading.
			cAssetBundle assetBundle = resourceManager.Load("UI/Home/UIInventry", false);
			while (assetBundle.IsLoading == true) {
				yield return null;
			}
			// プレハブを生成
			resourceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI, string.Empty);
			// asset bundle を解放
			assetBundle.Unload(false);

			// 最大アイテム数
			int itemCountMax = m_CategoryList[0].Count;
			// 残りのカテゴリから最大値を見つける
			for (int index = 1; index < FilterMax; ++index) {
				if (m_CategoryList[index].Count > itemCountMax) {
					itemCountMax = m_CategoryList[index].Count;
				}
			}
			// m_VGrid is assigned only in Awake, so that lookup must have run by this point.
			int thumbCreateNum = m_VGrid.GridItemMax;
			// アイテム数がグリッドの最大数より少ない場合、サムネ生成数をアイテム数に引き下げる
			if (itemCountMax < thumbCreateNum) {
				// Only as many thumbnails are made as the largest tab needs, capped by the grid:
				// with tab counts 3, 12, 0, 7 and 5 and a GridItemMax of 20 this makes 12, and
				// with a GridItemMax of 8 it makes 8.
				thumbCreateNum = itemCountMax;
			}
			// The array is created even for a count of 0, so after create m_Thumb is an array,
			// possibly empty, until destroyList sets it to null.
			m_Thumb = new cPrefabControllerCommonItemThumb[thumbCreateNum];
			// アイテムの数が1以上だった場合
			if (thumbCreateNum > 0) {
				// The thumbnails are created together and awaited before they are handed to the
				// atlas manager; with no items at all this is skipped and the manager is given
				// nothing.
				yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(this.ParentScene, m_Thumb, eLayer.UI, 0.9f, 0, true));
				// マネージャーに追加する
				this.m_ThumbManager.add(m_Thumb, null);
			}
			// サムネをグリッドに登録
			for (int i = 0; i < m_Thumb.Length; ++i) {
				var thumb = this.m_Thumb[i];
				// 子プレハブコントローラーとして追加
				this.AddChildPrefabController(thumb);
				// Each thumbnail is registered as a child prefab controller and gets a grid item
				// component, so destroyList has to undo both.
				var item = cMbUICommonItemThumbGridItem.AddComponentToItemThumb(thumb, false);
				// UIVirtualGridにItemを追加する。
				this.m_VGrid.AddItem(item);
			}
			// UIVirtualGridにParamを設定する。
			this.m_VGrid.SetParam(this.m_ThumbParam);

			// リストの生成を終了
			this.m_CreateEnd = true;
		}

		/// <summary>
		/// リストを開始します。
		/// </summary>
		private void startList() {
			// Rebuilds the grid contents for the current filter: the grid and the parameters are
			// cleared before new entries are added, so calling it on every tab change leaves no
			// stale entries.
			m_VGrid.Clear();
			// パラメータをクリア
			m_ThumbParam.Clear();
			// サムネがある場合
			if (m_Thumb != null) {
				// 現在のフィルタのアイテムを登録
				foreach (var item in this.m_CategoryList[this.m_Filter]) {
					// 空の場合
					if (item.Count == 0) {
						// 飛ばす
						continue;
					}
					// Items with Count 0 were skipped above; SortKey records the position among
					// the added entries, such as 0, 1, 2, and the comparer uses it as the last
					// tie-break so the category list order is kept among otherwise equal items.
					var param = new cItemThumbGridItemParam(item);
					param.SortKey = m_ThumbParam.Count;
					m_ThumbParam.Add(param);
				}
			}
			// ソート
			m_ThumbParam.Sort(new cComparer(m_Sort));
			// resetGrid refreshes the grid against the freshly sorted parameters and rewinds the
			// scroll view.
			resetGrid();
		}

		// リストを破棄
		private IEnumerator destroyList() {
			// Tears down in order: the grid and parameters are emptied, then the thumbnail manager
			// is finished and awaited, and only afterwards is each thumbnail removed from the
			// child controllers and the grid and destroyed.
			if (m_VGrid != null) {
				m_VGrid.Clear();
			}
			if (m_ThumbParam != null) {
				m_ThumbParam.Clear();
			}
			if (m_ThumbManager != null) {
				yield return cGameManager.StartCoroutine(m_ThumbManager.finish());

				m_ThumbManager = null;
			}
			if (m_Thumb != null) {
				foreach (var thumb in m_Thumb) {
					RemoveChildPrefabController(thumb);
					m_VGrid.RemoveItem(thumb.Object);
					thumb.Destroy(true);
				}
				// With m_Thumb null, showList, hideList and the press handling in execute skip the
				// thumbnails.
				m_Thumb = null;
			}
		}

		/// <summary>
		/// Shows every thumbnail and resets the grid; returns at once when the thumbnails have been
		/// destroyed.
		/// </summary>
		private void showList() {
			if (m_Thumb == null) {
				return;
			}
			foreach (var thumb in m_Thumb) {
				thumb.Show();
			}
			resetGrid();
		}

		/// <summary>
		/// Hides every thumbnail without touching the grid parameters; returns at once when the
		/// thumbnails have been destroyed.
		/// </summary>
		private void hideList() {
			if (m_Thumb == null) {
				return;
			}
			foreach (var thumb in m_Thumb) {
				thumb.Hide();
			}
		}

		/// <summary>
		/// インベントリ画面を実行
		/// </summary>
		public IEnumerator execute() {
			// The thumbnail manager's coroutine is started but not awaited, so it runs alongside
			// this loop; m_ThumbManager comes from create and is null before create and after
			// destroyList.
			cGameManager.StartCoroutine(m_ThumbManager.execute());
			// Tab highlight, window, grid contents and fade-in are all set up before the first
			// pass of the input loop.
			this.updateFilter();
			this.Show();
			this.startList();
			this.GenericUI.FadeIn();
			// Each pass handles at most one kind of input, in this priority: an open generic menu,
			// back, menu, sort, then filter tabs and thumbnail presses; the press flags come from
			// Update.
			while (true) {
				if (GenericUI.IsGenericMenuShow) {
					this.m_NextScene = GenericUI.GetNextSceneName();
					// The loop ends only once the generic menu reports a non-empty scene name;
					// while the menu stays open with no choice made, no other input is handled.
					if (this.m_NextScene != string.Empty) {
						break;
					}
				} else if (m_BackPress || this.BackButton == true) {
					// null tells the caller, through NextScene, that the screen was left with back
					// rather than to a chosen scene.
					this.m_NextScene = null;
					break;
				} else if (m_MenuPress) {
					// 素材交換時のコールバックを設定
					GenericUI.SetExchangeCallback(this.RemoveMaterial);
					// 汎用メニューを表示
					GenericUI.ShowGenericMenu();
				} else if (m_SortPress) {
					// 並び順を切り替える
					setSort(m_Sort + 1);
				} else {
					// フィルタタブ
					for (int index = 0; index < FilterMax; ++index) {
						// Only the first pressed tab counts; pressing the tab that is already
						// selected changes nothing, otherwise the highlight and the grid are
						// rebuilt for the new filter.
						if (m_FilterPress[index]) {
							if (m_Filter != index) {
								m_Filter = index;
								this.updateFilter();
								// リストを作り直す
								this.startList();
							}
							break;
						}
					}
					// 押されたサムネを探す
					if (m_Thumb != null) {
						// Only the first thumbnail that is both shown and pressed is handled
						// before the loop breaks; because the coroutine yields through the slider
						// and dialogs, input is not checked again until that item is done.
						foreach (var thumb in m_Thumb) {
							// 表示中で押されたサムネ
							if (thumb.IsShow && thumb.Press) {
								// SEをならす
								this.SoundManager.PlaySE("se009", false, string.Empty, string.Empty);

								// 詳細表示モード
								var selfDetailMode = cPrefabControllerHomeUIItemDetail.eMode.WithSell;
								// 戰魂
								if (thumb.Item.IsSoul) {
									// スライダーを生成
									if (this.m_SliderSelectSoulCoin == null) {
										// Each slider is created on first use and kept for later
										// presses: one for soul conversion and one for selling.
										this.m_SliderSelectSoulCoin = new cPrefabControllerCommonSliderSelect(this.ParentScene);
										yield return this.m_SliderSelectSoulCoin.Create(cPrefabControllerCommonSliderSelect.Type.SoulChange);
									}
									// アイテムを設定
									yield return this.m_SliderSelectSoulCoin.SetItem(thumb.Item);
									// スライダーを表示
									yield return this.m_SliderSelectSoulCoin.Execute(thumb.Item.Count, 0, thumb.Item.Count, noticeParam => {
										// The slider starts at the full count and ranges from 0 to
										// the count; this callback redraws the labels as it moves,
										// so a ChangePartsPrice of 30 with the slider at 4 shows a
										// total of 120.
										noticeParam.labelLeftValue.text = noticeParam.value.ToString();
										noticeParam.labelRightValue.text = noticeParam.max.ToString();
										noticeParam.soulChange.sellValue.text = thumb.Item.ChangePartsPrice.ToString();
										noticeParam.soulChange.name.text = thumb.Item.Name;
										noticeParam.soulChange.allSellValue.text = (thumb.Item.ChangePartsPrice * noticeParam.value).ToString();
									});

									// OKだったら
									if (this.m_SliderSelectSoulCoin.IsOk && this.m_SliderSelectSoulCoin.Value > 0) {
										// 戰魂へ変換
										yield return this.SoulChangeAction(thumb.Item, this.m_SliderSelectSoulCoin.Value);
									}
								}
								// 普通のアイテム
								else {
									// 販売不可能だったら
									if (!thumb.Item.IsSalable) {
										// 販売不可の場合は詳細のみ表示
										selfDetailMode = cPrefabControllerHomeUIItemDetail.eMode.Simple;
										// Items that cannot be sold only open the simple detail
										// view; nothing is sold or converted on this path.
										yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIItemDetail.ShowDetail(thumb.Item, this.ParentScene, eLayer.UI, selfDetailMode, false));
									} else {
										// スライダーを生成
										if (this.m_SliderSelect == null) {
											this.m_SliderSelect = new cPrefabControllerCommonSliderSelect(this.ParentScene);
											yield return this.m_SliderSelect.Create(cPrefabControllerCommonSliderSelect.Type.ItemSell);
										}
										// アイテムを設定
										yield return this.m_SliderSelect.SetItem(thumb.Item);
										// スライダーを表示
										yield return this.m_SliderSelect.Execute(thumb.Item.Count, 0, thumb.Item.Count, noticeParam => {
											// Same labels as the soul path plus the sell panel:
											// with a SellPrice of 50 and 3 selected the total
											// shown is 150, next to the item's flavor text.
											noticeParam.labelLeftValue.text = noticeParam.value.ToString();
											noticeParam.labelRightValue.text = noticeParam.max.ToString();
											noticeParam.itemSell.leftValue.text = noticeParam.value.ToString();
											noticeParam.itemSell.rightValue.text = noticeParam.max.ToString();
											noticeParam.itemSell.sellValue.text = thumb.Item.SellPrice.ToString();
											noticeParam.itemSell.itemDetail.text = thumb.Item.Flavor;
											noticeParam.itemSell.allSellValue.text = (thumb.Item.SellPrice * noticeParam.value).ToString();
										});

										// OKだったら
										if (this.m_SliderSelect.IsOk && this.m_SliderSelect.Value > 0) {
											// 売る
											yield return this.SellAction(thumb.Item, this.m_SliderSelect.Value);
										}
									}
								}

								// サムネの表示を更新
								thumb.setItem(thumb.Item, eItemThumbType.None);
								// 所持金・戰魂の表示を更新
								this.updateCount();
								// アイテムがなくなった場合
								if (thumb.Item.Count <= 0) {
									// カテゴリリストから削除
									this.m_CategoryList[this.m_Filter].Remove(thumb.Item);
									// An item that reached 0 is removed from its category list and
									// from the parameter list at the index its grid item reports;
									// the grid is then cleared and rebuilt so the empty slot
									// disappears.
									var item = thumb.Object.GetComponent<cMbUIVirtualGridItem>();
									if (item != null) {
										// パラメータからも削除
										var index = item.ParamIndex;
										// The list is not re-sorted after this removal, so the
										// entries after the index each move up by one.
										this.m_ThumbParam.RemoveAt(index);
									}
									this.m_VGrid.Clear();
									this.resetGrid();
								}

								break;
							}
						}
					}
				}

				if (this.m_Quest != null) {
					break;
				}
				// One pass per frame; the loop ends only through one of the breaks above.
				yield return null;
			}
			// The fade-out is awaited before the window and thumbnails are hidden and the list is
			// destroyed, so the teardown happens after the fade has finished.
			this.GenericUI.FadeOut();
			while (this.GenericUI.IsFadePlaying == true) {
				yield return null;
			}
			// UI窓を非表示     // アイテム一つずつ非表示                        // アイテムのリストを破棄
			this.Hide();            this.hideList();                            yield return cGameManager.StartCoroutine(this.destroyList());
		}

		// 初期化
		public override void Awake() {
			// コンポーネントを取得
			var indexer = Object.GetComponent<cMbUIControlIndexer>();
			// Looks up the UI parts by path through the prefab's indexer; create reads m_VGrid
			// right after it instantiates the prefab.
			m_VGrid = indexer.getComponent<cMbUIVirtualGrid>("Grid");
			m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();

			this.m_MenuButton = indexer.getGameObject("Menu").GetComponent<cMbUIControlButton>();
			this.m_BackButton = indexer.getGameObject("Back").GetComponent<cMbUIControlButton>();
			this.m_SortButton = indexer.getGameObject("Sort").GetComponent<cMbUIControlButton>();
			this.m_MoneyCount = indexer.getGameObject("Money/Label").GetComponent<UILabel>();
			this.m_SoulCoinCount = indexer.getGameObject("SoulCoin/Label").GetComponent<UILabel>();
			this.m_SortName = indexer.getGameObject("Sort/Label").GetComponent<UILabel>();
			// フィルタボタンを取得
			for (int index = 0; index < FilterMax; ++index) {
				// Tab objects are numbered from 1, so index 0 maps to Filter1 and index 4 maps to
				// Filter5.
				var i = index + 1;
				var filter = indexer.getGameObject("Filter" + i);
				this.m_FilterButton[index] = filter.GetComponent<cMbUIControlButton>();
				this.m_FilterButtonEffect[index] = filter.GetComponent<cMbUICommonTabEffect>();
				// タブの選択表示をオフ
				this.m_FilterButtonEffect[index].SetEnable(false);
			}

			// ソート名を表示
			this.m_SortName.text = Text.Get("HomeInventrySort0");

			// Sort starts at 0, the category order, which matches the label set above.
			this.m_Sort = 0;
			// Noアイテム
			this.m_NoItemObj = indexer.getGameObject("NoItem");
			// アイテムなしの文言
			this.m_NoItemText = indexer.getComponent<UILabel>("NoItemText");
			// 表示更新
			this.updateCount();
			this.ShowInit();
		}

		// 初期化完了
		public override void Start() {
			// Marks initialization as done, which Update requires before it records any input.
			this.InitializeEnd();
		}

		public override void Update() {
			// Input is read only after create has built the list, initialization has ended and the
			// controller is not playing; otherwise the flags keep their last values.
			if (!this.m_CreateEnd) {
				return;
			}
			if (!this.IsInitialize) {
				return;
			}
			if (this.IsPlaying) {
				return;
			}

			// ボタンの状態を取得
			this.m_MenuPress = this.m_MenuButton.State == eBtnState.Release;
			// A button counts as pressed when its state is Release; each flag is overwritten every
			// time Update gets past the guards, so a press stays visible to execute until the next
			// such update.
			this.m_BackPress = this.m_BackButton.State == eBtnState.Release;
			this.m_SortPress = this.m_SortButton.State == eBtnState.Release;
			for (int i = 0; i < FilterMax; i++) {
				this.m_FilterPress[i] = this.m_FilterButton[i].State == eBtnState.Release;
			}
		}

		// 選択中のフィルタタブだけを有効にする
		private void updateFilter() {
			// Highlights only the current tab; while m_Filter is still -1 every highlight is off,
			// and tabs without an effect component are skipped.
			for (int i = 0; i < FilterMax; i++) {
				if (this.m_FilterButtonEffect[i] != null) {
					this.m_FilterButtonEffect[i].SetEnable(i == this.m_Filter);
				}
			}
		}

		// m_ThumbParamを使ってGridをリセット
		private void resetGrid() {
			// アイテムがないときはNoItemを表示
			this.m_NoItemText.text = Text.Get("HomeInventryNoItem" + this.m_Filter);
			// The empty-tab message key has the filter number appended, so the third tab uses
			// HomeInventryNoItem2; the message object shows only when the current category list
			// has no entries at all, and entries with Count 0 still count here.
			CSTransform.SetSafeActive(this.m_NoItemObj, this.ItemCount == 0);
			// After the grid refreshes from the parameters, the scroll view is reset and its
			// bounds are re-initialized for the new content.
			this.m_VGrid.Refresh();
			// スクロール位置をリセット
			this.m_ScrollView.ResetPosition();
			// スクロール範囲を初期化
			this.m_ScrollView.InitScrollBounds(false, true);
		}

		// 所持金・戰魂の表示を更新
		private void updateCount() {
			// Both labels use the same HomeInventryMoney format text, one filled with money and
			// the other with soul coin.
			int money = GameManager.ParamManager.Player.Money;
			int soulCoin = GameManager.ParamManager.Player.SoulCoin;
			this.m_MoneyCount.text = string.Format(Text.Get("HomeInventryMoney"), money);
			this.m_SoulCoinCount.text = string.Format(Text.Get("HomeInventryMoney"), soulCoin);
		}

		// 交換した素材をリストから除く
		private void RemoveMaterial() {
			// Runs as the generic menu's exchange callback: the counts are redrawn, then each
			// exchangeable material that is bound to a thumbnail with a grid item has its
			// parameter entry, matched by Item, removed.
			updateCount();

			// 素材のリストを確認
			foreach (var item in this.m_CategoryList[0]) {
				// 交換できないときは処理しない
				if (item.MaterialItem.MaterialCategory != eMaterialItemCategory.Exchange) {
					continue;
				}
				var thumb = this.m_Thumb.FirstOrDefault(x => x.Item == item);
				if (thumb == null) {
					continue;
				}
				var gridItem = thumb.Object.GetComponent<cMbUIVirtualGridItem>();
				if (gridItem == null) {
					continue;
				}

				// パラメータから削除
				m_ThumbParam.Remove(m_ThumbParam.Cast<cItemThumbGridItemParam>().FirstOrDefault(x => x.Item == item));
			}

			// 素材リストを取り直してソート
			m_CategoryList[0] = m_ItemList.getCategoryList(eItemCategory.Material);
			// The material tab is fetched again from the item list and sorted by rarity, highest
			// first, the same way create builds it; the grid is then cleared and reset against the
			// trimmed parameters.
			m_CategoryList[0].Sort((a, b) => {
				return (int)b.Rare - (int)a.Rare;
			});

			// グリッドをリセット
			m_VGrid.Clear();
			this.resetGrid();
		}

		// 売る
		private IEnumerator SellAction(cItem item, int value) {
			// press_yes is written by the dialog callbacks and read only after IsShowDialog turns
			// false, so each answer is known before the next step.
			bool press_yes = false;
			// Items with Rare below 2 get the plain confirmation text and rarer items get the rare
			// variant; the message is filled with the name and the chosen count.
			var format = ((int)item.Rare < 2) ? Text.Get("HomeInventryConfirmDlgMes") : Text.Get("HomeInventryConfirmDlgMesRare");
			var mes = string.Format(format, item.Name, value);
			// 確認ダイアログ
			GenericUI.ShowYesNoDialog(Text.Get("HomeInventryConfirmDlgTitle"), mes, yes => {
				press_yes = yes;
			});
			while (GenericUI.IsShowDialog) {
				yield return null;
			}
			if (!press_yes) {
				// Noだったら終了
				yield break;
			}

			cPlayer player = ParamManager.Player;
			// If the sale would push money over cPlayer.MoneyMax, a second dialog asks again: with
			// money at 9,990, a cap of 10,000 and 3 items at 50, the total would be 10,140, so the
			// player is asked to confirm.
			if (player.Money + (item.SellPrice * value) > cPlayer.MoneyMax) {
				// The category name key is CommonItmCate plus the category number padded to two
				// digits, so a value of 7 gives CommonItmCate07.
				var cate_name = Text.Get("CommonItmCate" + string.Format("{0:00}", (int)eItemCategory.Etc));
				var confirm_mes = string.Format(Text.Get("HomeMissionUpperLimitDlgMes"), cate_name, cPlayer.MoneyMax);
				GenericUI.ShowYesNoDialog(Text.Get("CommonDlgTitleConfirm"), confirm_mes, yes => {
					press_yes = yes;
				});
				while (GenericUI.IsShowDialog) {
					yield return null;
				}
				if (!press_yes) {
					yield break;
				}
			}

			// 販売処理開始
			cGameServer server = GameManager.ParamManager.GameServer;
			// The sale waits for the server; only an OK response shows the result, plays the sound
			// and possibly the cut-in, and any other response code ends the coroutine here with
			// nothing shown.
			yield return server.sellItem(item, value);
			if (server.ResponseCode == eResponseCode.OK) {
				GenericUI.ShowOkDialog(Text.Get("CommonItemSellResultTitle"), string.Format(Text.Get("CommonItemSellResult"), item.Name, value, server.MoneyIncome));
				// ＳＥ再生
				SoundManager.PlaySE("se395");
				if (server.KunoichiSkill != null) {
					yield return cPrefabControllerHomeUIKunoichiSkillCutIn.Execute(this.ParentScene, server.KunoichiSkill, eKunoichiSkill.No005);
				}
				// The result dialog is waited out so that execute does not resume while it is
				// open.
				while (GenericUI.IsShowDialog) {
					yield return null;
				}
			}
		}

		// 戰魂へ変換する
		private IEnumerator SoulChangeAction(cItem item, int value) {
			bool press_yes = false;
			var format = ((int)item.Rare < 2) ? Text.Get("HomeInventrySoulChangeConfirmDlgMes") : Text.Get("HomeInventrySoulChangeConfirmDlgMesRare");
			var mes = string.Format(format, item.Name, value);
			GenericUI.ShowYesNoDialog(Text.Get("HomeInventrySoulChangeConfirmDlgTitle"), mes, yes => {
				press_yes = yes;
			});
			while (GenericUI.IsShowDialog) {
				yield return null;
			}

			var player = this.GameManager.ParamManager.Player;
			// The cap confirmation appears only after a yes to the first dialog; a no to either
			// dialog stops before the server call.
			if (press_yes && (player.SoulCoin + (item.ChangePartsPrice * value)) > cPlayer.SoulCoinMax) {
				// 上限を超える場合は確認
				var cate_name = Text.Get("CommonItmCate" + string.Format("{0:00}", (int)eItemCategory.SoulCoin));
				var confirm_mes = string.Format(Text.Get("HomeMissionUpperLimitDlgMes"), cate_name, cPlayer.SoulCoinMax);
				GenericUI.ShowYesNoDialog(Text.Get("CommonDlgTitleConfirm"), confirm_mes, yes => {
					press_yes = yes;
				});
				while (GenericUI.IsShowDialog) {
					yield return null;
				}
			}

			if (!press_yes) {
				// Noだったら終わる
				yield break;
			}

			cGameServer server = GameManager.ParamManager.GameServer;
			// Only an OK response shows the soul coin gained and plays the sound; there is no
			// cut-in on this path.
			yield return server.soulChange(item, value);
			if (server.ResponseCode == eResponseCode.OK) {
				GenericUI.ShowOkDialog(Text.Get("HomeInventrySoulChangeResultTitle"), string.Format(Text.Get("HomeInventrySoulChangeResultMes"), item.Name, value, server.SoulCoinIncome));
				// ＳＥ再生
				SoundManager.PlaySE("se395");
				while (GenericUI.IsShowDialog) {
					yield return null;
				}
			}
		}

		// Transformの名前の番号で比較する
		public int sortCustomCategory(Transform a, Transform b) {
			// Orders transforms by their names read as integers, ascending; int.Parse throws
			// FormatException for a name that is not a number.
			var aIndex = int.Parse(a.name);
			var bIndex = int.Parse(b.name);
			return aIndex - bIndex;
		}

		public int sortCustomRarity(Transform a, Transform b) {
			// Transform names are used as indices into m_Thumb, so each name must be a valid
			// index; higher rarity sorts first.
			var aItem = this.m_Thumb[int.Parse(a.name)].Item;
			var bItem = this.m_Thumb[int.Parse(b.name)].Item;
			return (int)bItem.Rare - (int)aItem.Rare;
		}

		public int sortCustomPrice(Transform a, Transform b) {
			// Uses the same indexing by name as above and orders by Price from high to low; unlike
			// cComparer, it does not switch to ChangePartsPrice for soul items.
			var aItem = this.m_Thumb[int.Parse(a.name)].Item;
			var bItem = this.m_Thumb[int.Parse(b.name)].Item;
			return bItem.Price - aItem.Price;
		}


		// ソートを設定
		private void setSort(int no) {
			// The grid is cleared first; resetGrid at the end refreshes it for the new order.
			this.m_VGrid.Clear();
			// 同じソートなら終了
			if (this.m_Sort == no) {
				return;
			}
			// 値を上書き（ソートの数以上だった場合は0に戻す）
			this.m_Sort = no;
			// Values wrap so that execute's m_Sort + 1 cycles through 0, 1, 2, 0: with SortMax at
			// 3, passing 3 gives 0.
			if (this.m_Sort >= SortMax) {
				this.m_Sort = 0;
			}

			// 並び替え
			this.m_ThumbParam.Sort(new cComparer(this.m_Sort));

			// ソート名を更新
			switch (this.m_Sort) {
				// Label keys follow the sort number; any value other than 0 or 1 shows the third
				// label.
				case 0:
					this.m_SortName.text = Text.Get("HomeInventrySort0");
					break;
				case 1:
					this.m_SortName.text = Text.Get("HomeInventrySort1");
					break;
				default:
					this.m_SortName.text = Text.Get("HomeInventrySort2");
					break;
			}

			this.resetGrid();
		}

		// サムネのパラメータの並び替え
		private class cComparer : IComparer {

			// ソートの種類
			private int m_SortType;

			/// <summary>
			/// Sort type 1 is rarity, 2 is price and any other value is category order, matching
			/// the labels setSort chooses.
			/// </summary>
			public cComparer(int sortType) {
				m_SortType = sortType;
			}

			int IComparer.Compare(object objx, object objy) {
				// ArrayList.Sort passes elements in as object, so every entry in m_ThumbParam must
				// be a cItemThumbGridItemParam or this cast throws.
				var x = (cItemThumbGridItemParam)objx;
				var y = (cItemThumbGridItemParam)objy;
				switch (m_SortType) {
					case 1:
						return CompareRare(x, y);
					case 2:
						return ComparePrice(x, y);
					default:
						return CompareDefault(x, y);
				}
			}

			// カテゴリ順
			private int CompareDefault(cItemThumbGridItemParam x, cItemThumbGridItemParam y) {
				// Each comparer checks its keys in turn and returns at the first one that differs;
				// the final SortKey step separates any two entries whose SortKeys differ.
				int result = 0;
				if (CompareSub(x, y, out result, GetValueCategory)) {
					return result;
				}
				if (CompareSub(x, y, out result, GetValueSortNo)) {
					return result;
				}
				if (CompareSub(x, y, out result, GetValueDefault)) {
					return result;
				}
				return result;
			}

			// レア度順
			private int CompareRare(cItemThumbGridItemParam x, cItemThumbGridItemParam y) {
				int result = 0;
				if (CompareSub(x, y, out result, GetValueRare)) {
					return result;
				}
				if (CompareSub(x, y, out result, GetValueCategory)) {
					return result;
				}
				if (CompareSub(x, y, out result, GetValueSortNo)) {
					return result;
				}
				if (CompareSub(x, y, out result, GetValueDefault)) {
					return result;
				}
				return result;
			}

			// 価格順
			private int ComparePrice(cItemThumbGridItemParam x, cItemThumbGridItemParam y) {
				int result = 0;
				if (CompareSub(x, y, out result, GetValuePrice)) {
					return result;
				}
				if (CompareSub(x, y, out result, GetValueCategory)) {
					return result;
				}
				if (CompareSub(x, y, out result, GetValueSortNo)) {
					return result;
				}
				if (CompareSub(x, y, out result, GetValueDefault)) {
					return result;
				}
				return result;
			}

			/// <summary>
			/// Negated so that, through CompareSub, lower SortKeys come first, which keeps the
			/// order in which startList added the entries.
			/// </summary>
			private int GetValueDefault(cItemThumbGridItemParam x) {
				return -x.SortKey;
			}

			/// <summary>
			/// Negated so that categories sort ascending, with category 2 placed before category 5.
			/// </summary>
			private int GetValueCategory(cItemThumbGridItemParam x) {
				return -(int)x.Item.Category;
			}

			private int GetValueSortNo(cItemThumbGridItemParam x) {
				// Negated so that a lower SortNo comes first.
				return -x.Item.ItemData.SortNo;
			}

			/// <summary>
			/// Not negated, so higher rarity comes first.
			/// </summary>
			private int GetValueRare(cItemThumbGridItemParam x) {
				return (int)x.Item.Rare;
			}

			private int GetValuePrice(cItemThumbGridItemParam x) {
				// Soul items are compared by their conversion value and other items by Price;
				// higher values come first.
				return x.Item.IsSoul ? x.Item.ChangePartsPrice : x.Item.Price;
			}

			// 値を比較して差があればtrue
			private bool CompareSub(cItemThumbGridItemParam x, cItemThumbGridItemParam y, out int result, dGetValue func) {
				// Subtracting x's key from y's gives descending order by key, and a negative
				// result puts x first: with rarity x = 3 and y = 1 the result is 1 - 3 = -2, so
				// the rarer x leads. A result of 0 means this key ties and the next key is tried.
				result = func(y) - func(x);
				return result != 0;
			}

			private delegate int dGetValue(cItemThumbGridItemParam x);
		}
	}
}
