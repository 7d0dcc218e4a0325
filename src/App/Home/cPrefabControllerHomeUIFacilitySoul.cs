/*
 * Lets the player pick samurai parts from the inventory and turn chosen quantities into soul coins
 * through a server call. create loads the soul-change panel and the list prefab, filters and
 * rarity-sorts the parts, and binds a pool of thumbnails to a virtual grid. execute then fades in
 * and runs a polling loop over button flags that Update latches each frame, and it tears the
 * thumbnails down on exit. Selections are kept as per-item counts whose total is capped at 999.
 * The running unit count and coin total are pushed to the nested panel's labels. execute relies on
 * the thumbnail manager and grid that create sets up.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.App.Home;
using Samurai.Network;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilitySoul : aPrefabController
	{
		/// <summary>
		/// Cap on the total units selected across all parts. It bounds the slider maximum and
		/// disables unselected thumbnails once the total is reached.
		/// </summary>
		private const int MaxSelect = 999;
		/// <summary>
		/// Number of sort modes. setSort wraps back to 0 at this value, so the sort button cycles
		/// 0, 1, 2, 0.
		/// </summary>
		private const int SortMax = 3;
		/// <summary>
		/// Set as the last step of create. Update ignores input until then because the buttons and
		/// the soul-change panel are not ready.
		/// </summary>
		private bool m_CreateEnd;
		private int m_Filter;
		private int m_Sort;
		private cPrefabControllerCommonItemThumb[] m_Thumb;
		private cThumbAtlasManager m_ThumbManager;
		private cItemList m_ItemList;
		private cMbUIVirtualGrid m_VGrid;
		private UIScrollView m_ScrollView;
		private cMbUIControlButton m_MenuButton;
		private cMbUIControlButton m_BackButton;
		private cMbUIControlButton m_SortButton;
		/// <summary>
		/// Latched by Update each frame and read by execute's loop when it next resumes.
		/// </summary>
		private bool m_MenuPress;
		private bool m_BackPress;
		private bool m_SortPress;
		private bool m_ExecPress;
		private bool m_ClearPress;
		private UILabel m_SortName;
		private GameObject m_NoItemObj;
		private UILabel m_NoItemText;
		private UILabel m_TopSoulCoin;
		/// <summary>
		/// Holds only parts bound to a samurai, highest rarity first. Entries whose Count drops to
		/// zero stay in the list, and startList skips them.
		/// </summary>
		private List<cItem> m_SamuraiPartsList;
		private cPrefabControllerCommonSliderSelect m_SliderSelect;
		private cPrefabControllerHomeUIItemSell m_SellDlg;
		private cPrefabControllerHomeUIFacilitySoul.cPrefabControllerHomeUISamuraiPartsSoulChange m_SoulChange;
		/// <summary>
		/// Sum of ChangePartsPrice times count over all selections. It is recomputed after each
		/// confirmed slider and zeroed by clearSelect.
		/// </summary>
		private int m_SoulCoinPrice;
		/// <summary>
		/// One grid param per part with a nonzero count. The virtual grid shows these entries
		/// through the limited thumbnail pool.
		/// </summary>
		private ArrayList m_ThumbParam = new ArrayList ();
		/// <summary>
		/// Stays empty unless the generic menu returned a scene name.
		/// </summary>
		private string m_NextScene = string.Empty;
		/// <summary>
		/// Holds at most one entry per item serial, because SelectSoulChangeParts finds an existing
		/// entry before it adds one.
		/// </summary>
		private List<cSelectSoulChangeInfo> m_SoulChangeSelected = new List<cSelectSoulChangeInfo> ();

		public cPrefabControllerHomeUIFacilitySoul (aSceneController parentScene)
			: base (parentScene)
		{
		}

		/// <summary>
		/// Counts every filtered part, including those whose Count is zero.
		/// </summary>
		private int ItemCount {
			get { return m_SamuraiPartsList.Count; }
		}

		public string NextScene {
			get { return m_NextScene; }
		}

		public IEnumerator create ()
		{
			// The panel prefab is loaded and awaited before the list prefab.
			this.m_SoulChange = new cPrefabControllerHomeUIFacilitySoul.cPrefabControllerHomeUISamuraiPartsSoulChange (this.ParentScene);
			yield return cGameManager.StartCoroutine (this.m_SoulChange.Create ());
			this.m_ItemList = this.GameManager.ParamManager.Player.ItemList;
			this.m_ItemList.cleanUp ();
			this.m_SamuraiPartsList = this.m_ItemList.getCategoryList (eItemCategory.Parts);
			// Drops parts whose samurai is eSamurai.None.
			this.m_SamuraiPartsList = Enumerable.ToList<cItem> (Enumerable.Where<cItem> (this.m_SamuraiPartsList, (Func<cItem, bool>)((x) => x.SamuraiParts.Samurai != eSamurai.None)));
			// Sorts by rarity, highest first. For example, rarity 3 comes before rarity 1 because
			// b minus a is negative.
			this.m_SamuraiPartsList.Sort ((Comparison<cItem>)((a, b) => (int)b.Rare - (int)a.Rare));
			this.m_ThumbManager = new cThumbAtlasManager ();
			this.m_ThumbParam.Clear ();
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load ("UI/Home/UISamuraiPartsList", false);
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI (ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload (false);
			int itemCountMax = this.m_SamuraiPartsList.Count;
			if (this.m_SamuraiPartsList.Count > itemCountMax)
				itemCountMax = this.m_SamuraiPartsList.Count;
			// m_VGrid is assigned in Awake, so Awake must have run for the instantiated prefab by
			// this point. The thumbnail count is the smaller of grid capacity and part count: a
			// grid of 20 with 7 parts makes 7 thumbnails, and with 50 parts it makes 20.
			int thumbCreateNum = this.m_VGrid.GridItemMax;
			if (itemCountMax < thumbCreateNum)
				thumbCreateNum = itemCountMax;
			this.m_Thumb = new cPrefabControllerCommonItemThumb[thumbCreateNum];
			if (thumbCreateNum > 0) {
				yield return cGameManager.StartCoroutine (cPrefabControllerCommonItemThumb.createArray (this.ParentScene, this.m_Thumb, eLayer.UI, 0.9f, 0, true));
				this.m_ThumbManager.add ((iPrefabControllerCommonThumb[])this.m_Thumb, (Collider)null);
			}
			int i = 0;
			// Each thumbnail becomes a child controller and gets a grid-item component, then joins
			// the grid.
			while (i < this.m_Thumb.Length) {
				cPrefabControllerCommonItemThumb thumb = this.m_Thumb[i];
				this.AddChildPrefabController (thumb);
				cMbUICommonItemThumbGridItem gridItem = cMbUICommonItemThumbGridItem.AddComponentToItemThumb (thumb, false);
				this.m_VGrid.AddItem ((cMbUIVirtualGridItem)gridItem);
				i++;
			}
			// m_ThumbParam is still empty here because it was cleared above. startList fills it
			// during execute.
			this.m_VGrid.SetParam (this.m_ThumbParam);
			// Waits for the panel to initialize and have a transform, then parents it under this
			// object at the origin with unit scale.
			while (!this.m_SoulChange.IsInitialize) {
				yield return null;
			}
			while ((Object)this.m_SoulChange.Object.transform == (Object)null) {
				yield return null;
			}
			this.m_SoulChange.Object.transform.parent = this.Object.transform;
			this.m_SoulChange.Object.transform.localPosition = Vector3.zero;
			this.m_SoulChange.Object.transform.localScale = Vector3.one;
			this.m_CreateEnd = true;
		}

		/// <summary>
		/// Rebuilds the params from parts with a nonzero count and orders them by the current sort
		/// mode. If m_Thumb is null, the params stay empty and only the grid refreshes.
		/// </summary>
		private void startList ()
		{
			this.m_VGrid.Clear ();
			this.m_ThumbParam.Clear ();
			if (this.m_Thumb != null) {
				using (List<cItem>.Enumerator enumerator = this.m_SamuraiPartsList.GetEnumerator ()) {
					while (enumerator.MoveNext ()) {
						cItem item = enumerator.Current;
						if (item.Count != 0) {
							cItemThumbGridItemParam thumbGridItemParam = new cItemThumbGridItemParam (item);
							// SortKey is the insertion index, which preserves the rarity order as
							// the final tiebreak. Three items get the keys 0, 1 and 2.
							thumbGridItemParam.SortKey = this.m_ThumbParam.Count;
							this.m_ThumbParam.Add (thumbGridItemParam);
						}
					}
				}
			}
			this.m_ThumbParam.Sort (new cPrefabControllerHomeUIFacilitySoul.cComparer (this.m_Sort));
			this.resetGrid ();
		}

		/// <summary>
		/// Clears the grid and params first. It then waits for the thumbnail manager to finish, and
		/// finally detaches, ungrids and destroys each thumbnail. Nulling the fields makes later
		/// calls to showList and hideList do nothing.
		/// </summary>
		private IEnumerator destroyList ()
		{
			if ((Object)this.m_VGrid != (Object)null)
				this.m_VGrid.Clear ();
			if (this.m_ThumbParam != null)
				this.m_ThumbParam.Clear ();
			if (this.m_ThumbManager != null) {
				yield return cGameManager.StartCoroutine (this.m_ThumbManager.finish ());
				this.m_ThumbManager = null;
			}
			if (this.m_Thumb != null) {
				foreach (cPrefabControllerCommonItemThumb item in this.m_Thumb) {
					this.RemoveChildPrefabController (item);
					this.m_VGrid.RemoveItem (item.Object);
					item.Destroy (true);
				}
				this.m_Thumb = null;
			}
		}

		private void showList ()
		{
			if (this.m_Thumb == null)
				return;
			foreach (cPrefabControllerCommonItemThumb item in this.m_Thumb)
			    item.Show (0.0f);
			this.resetGrid ();
		}

		private void hideList ()
		{
			if (this.m_Thumb == null)
				return;
			foreach (cPrefabControllerCommonItemThumb item in this.m_Thumb)
				item.Hide (0.0f);
		}

		public IEnumerator execute ()
		{
			// The thumbnail manager's coroutine is started without waiting, so it runs alongside
			// this loop.
			cGameManager.StartCoroutine (this.m_ThumbManager.execute ());
			while (!this.IsInitialize) {
				yield return null;
			}
			while (!this.m_SoulChange.IsInitialize) {
				yield return null;
			}
			this.Show (0.0f);
			this.m_SoulChange.Show (0.0f);
			// Sell mode shows the panel's Main object and hides Sub.
			this.m_SoulChange.SetSellMode (true);
			// startList must build the params before clearSelect zeroes their MaterialValue and
			// checkSelectableAll sets their ButtonMode.
			this.startList ();
			this.clearSelect ();
			this.checkSelectableAll ();
			this.GenericUI.FadeIn (0.0f);
			while (this.GenericUI.IsFadePlaying) {
				yield return null;
			}
			// Handles one action per frame in priority order: menu, sort, convert, clear, then
			// thumbnail press. A back press ends the loop. While the generic menu is open, the
			// loop only checks for a chosen scene.
			while (true) {
				yield return null;
				if (!this.GenericUI.IsGenericMenuShow) {
					if (!this.m_BackPress && !this.BackButton) {
						if (this.m_MenuPress) {
							this.GenericUI.ShowGenericMenu ();
						} else if (this.m_SortPress) {
							// Cycles to the next sort mode. setSort wraps 3 back to 0.
							this.setSort (this.m_Sort + 1);
						} else if (this.m_ExecPress) {
							// The loop waits for the whole conversion dialog flow to finish before
							// polling again.
							yield return this.SoulChange ();
						} else if (this.m_ClearPress) {
							this.clearSelect ();
							this.checkSelectableAll ();
						} else if (this.m_Thumb != null) {
							// Only the first shown and pressed thumbnail is handled in a frame.
							foreach (cPrefabControllerCommonItemThumb thumb in this.m_Thumb) {
								if (thumb.IsShow && thumb.Press) {
									yield return this.SelectSoulChangeParts (thumb);
									break;
								}
							}
						}
					} else
						break;
				} else {
					this.m_NextScene = this.GenericUI.GetNextSceneName ();
					if (!string.IsNullOrEmpty (this.m_NextScene))
						break;
				}
			}
			// On exit the screen fades out and hides, then destroyList frees the thumbnails.
			this.GenericUI.FadeOut (0.0f);
			while (this.GenericUI.IsFadePlaying) {
				yield return null;
			}
			this.Hide (0.0f);
			this.hideList ();
			yield return cGameManager.StartCoroutine (this.destroyList ());
		}

		public override void Awake ()
		{
			// Controls are found by their names in the prefab's indexer. The sort label starts on
			// the mode 0 text to match m_Sort.
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer> ();
			this.m_VGrid = indexer.getComponent<cMbUIVirtualGrid> ("Grid");
			this.m_ScrollView = indexer.getGameObject ("ScrollView").GetComponent<UIScrollView> ();
			this.m_MenuButton = indexer.getGameObject ("Menu").GetComponent<cMbUIControlButton> ();
			this.m_BackButton = indexer.getGameObject ("Back").GetComponent<cMbUIControlButton> ();
			this.m_SortButton = indexer.getGameObject ("Sort").GetComponent<cMbUIControlButton> ();
			this.m_SortName = indexer.getGameObject ("Sort/Label").GetComponent<UILabel> ();
			this.m_SortName.text = Text.Get ("HomeInventrySort0");
			this.m_Sort = 0;
			this.m_NoItemObj = indexer.getGameObject ("NoItem");
			this.m_NoItemText = indexer.getComponent<UILabel> ("NoItemText");
			this.m_TopSoulCoin = indexer.getComponent<UILabel> ("TopSoulCoinValue");
			this.m_SoulChangeSelected = new List<cSelectSoulChangeInfo> ();
			this.applyTopText ();
			this.ShowInit ();
		}

		public override void Start ()
		{
			this.InitializeEnd ();
		}

		public override void Update ()
		{
			// Flags are updated only after create has finished, the controller is initialized and
			// IsPlaying is false. A button counts as pressed when its State is Release.
			if (!this.m_CreateEnd || !this.IsInitialize || this.IsPlaying) {
				return;
			}
			this.m_MenuPress = this.m_MenuButton.State == eBtnState.Release;
			this.m_BackPress = this.m_BackButton.State == eBtnState.Release;
			this.m_SortPress = this.m_SortButton.State == eBtnState.Release;
			this.m_ExecPress = this.m_SoulChange.BtnExec;
			this.m_ClearPress = this.m_SoulChange.BtnClear;
		}

		private void resetGrid ()
		{
			this.m_NoItemText.text = Text.Get ("HomeInventryNoItem3");
			// Shows the no-item object only when the filtered parts list is empty.
			CSTransform.SetSafeActive (this.m_NoItemObj, this.ItemCount == 0);
			this.m_VGrid.Refresh ();
			// Resets and clamps the scroll view so the rebuilt content starts within bounds.
			this.m_ScrollView.ResetPosition ();
			this.m_ScrollView.UpdateScrollbars (true);
			this.m_ScrollView.RestrictWithinBounds (true, false, true);
		}

		public int sortCustomCategory (Transform a, Transform b)
		{
			// Each transform name is parsed as an integer index. Names "3" and "7" return -4, so 3
			// sorts first.
			int indexA = int.Parse (((Object)a).name);
			int indexB = int.Parse (((Object)b).name);
			return indexA - indexB;
		}

		public int sortCustomRarity (Transform a, Transform b)
		{
			// The transform name indexes m_Thumb, and the order is by rarity, highest first.
			cItem itemA = this.m_Thumb[int.Parse (((Object)a).name)].Item;
			cItem itemB = this.m_Thumb[int.Parse (((Object)b).name)].Item;
			return (int)itemB.Rare - (int)itemA.Rare;
		}

		public int sortCustomPrice (Transform a, Transform b)
		{
			// The transform name indexes m_Thumb, and the order is by price, highest first.
			cItem itemA = this.m_Thumb[int.Parse (((Object)a).name)].Item;
			cItem itemB = this.m_Thumb[int.Parse (((Object)b).name)].Item;
			return itemB.Price - itemA.Price;
		}

		private void setSort (int no)
		{
			this.m_VGrid.Clear ();
			if (this.m_Sort == no)
				return;
			this.m_Sort = no;
			// Wraps past the last mode. From m_Sort 2, setSort(3) gives 3, which reaches SortMax,
			// so the mode becomes 0.
			if (this.m_Sort >= SortMax)
				this.m_Sort = 0;
			// Re-sorts the existing params in place. The grid is not rebuilt from the parts list.
			this.m_ThumbParam.Sort (new cPrefabControllerHomeUIFacilitySoul.cComparer (this.m_Sort));
			switch (this.m_Sort) {
			case 0:
				this.m_SortName.text = Text.Get ("HomeInventrySort0");
				break;
			case 1:
				this.m_SortName.text = Text.Get ("HomeInventrySort1");
				break;
			default:
				this.m_SortName.text = Text.Get ("HomeInventrySort2");
				break;
			}
			this.resetGrid ();
		}

		private void applySellInfoText ()
		{
			// The Count setter also enables the panel's exec button only when the total is above
			// zero.
			this.m_SoulChange.Count = this.m_SoulChangeSelected.Sum ((Func<cSelectSoulChangeInfo, int>)((v) => v.count));
			this.m_SoulChange.Money = this.m_SoulCoinPrice;
		}

		private void clearSelect ()
		{
			// Expects m_Thumb to be set, so it runs between create and destroyList. Thumbnail
			// marks and param MaterialValue are both cleared so the grid and the pool agree.
			foreach (cPrefabControllerCommonItemThumb item in this.m_Thumb)
				item.checkMaterial (false, 0);
			foreach (cItemThumbGridItemParam thumbGridItemParam in this.m_ThumbParam)
				thumbGridItemParam.MaterialValue = 0;
			this.m_VGrid.Refresh ();
			this.m_SoulCoinPrice = 0;
			this.m_SoulChangeSelected.Clear ();
			this.applySellInfoText ();
		}

		private IEnumerator SelectSoulChangeParts (cPrefabControllerCommonItemThumb thumb)
		{
			int selectValue = 1;
			// Adds a zero-count placeholder entry if this item is not selected yet. It is removed
			// below if the slider ends at zero or is cancelled.
			cSelectSoulChangeInfo ss = this.m_SoulChangeSelected.Find ((Predicate<cSelectSoulChangeInfo>)((x) => x.parts.Serial == thumb.Item.Serial));
			if (ss == null) {
				ss = new cSelectSoulChangeInfo (thumb.Item, 0);
				this.m_SoulChangeSelected.Add (ss);
			}
			// The allowed maximum is the remaining budget plus this item's current count, capped
			// at the owned count. With 995 selected in total, 5 of them this item's, and 20 owned:
			// 999 − 995 + 5 = 9, and min(9, 20) = 9.
			int max = Mathf.Min (MaxSelect - this.m_SoulChangeSelected.Sum ((Func<cSelectSoulChangeInfo, int>)((v) => v.count)) + ss.count, thumb.Item.Count);
			// Reopening an item starts the slider at its current count. A new item starts at the
			// maximum.
			selectValue = ss.count != 0
				? ss.count
				: max;
			cItemThumbGridItemParam param = null;
			// Finds the grid param for the same serial. If several match, the last one wins.
			foreach (object obj in this.m_ThumbParam) {
				cItemThumbGridItemParam target = (cItemThumbGridItemParam)obj;
				if (target.Item.Serial == thumb.Item.Serial) {
					param = target;
				}
			}
			this.SoundManager.PlaySE("se009", false, string.Empty, string.Empty);
			// The slider dialog is created once and reused on later selections.
			if (this.m_SliderSelect == null) {
				this.m_SliderSelect = new cPrefabControllerCommonSliderSelect (this.ParentScene);
				yield return this.m_SliderSelect.Create (cPrefabControllerCommonSliderSelect.Type.SoulChange);
			}
			// Runs as the slider moves and updates the value and maximum labels, the unit price
			// and the total. A unit price of 30 at value 4 shows 120.
			Action<cPrefabControllerCommonSliderSelect.NoticeParam> notice = (Action<cPrefabControllerCommonSliderSelect.NoticeParam>)((noticeParam) => {
				noticeParam.labelLeftValue.text = noticeParam.value.ToString ();
				noticeParam.labelRightValue.text = noticeParam.max.ToString ();
				noticeParam.soulChange.sellValue.text = param.Item.ChangePartsPrice.ToString ();
				noticeParam.soulChange.name.text = param.Item.Name;
				noticeParam.soulChange.allSellValue.text = (param.Item.ChangePartsPrice * noticeParam.value).ToString ();
			});
			yield return this.m_SliderSelect.SetItem (thumb.Item);
			yield return this.m_SliderSelect.Execute (selectValue, 0, max, notice);
			// On OK, a positive value is stored and zero removes the entry. On cancel, a
			// placeholder still at zero is removed, so no zero-count entries remain.
			if (this.m_SliderSelect.IsOk) {
				if (this.m_SliderSelect.Value > 0) {
					ss.count = this.m_SliderSelect.Value;
				} else {
					this.m_SoulChangeSelected.Remove (ss);
				}
				thumb.checkMaterial (this.m_SliderSelect.Value != 0, this.m_SliderSelect.Value);
				param.MaterialValue = this.m_SliderSelect.Value;
				this.checkSelectableAll ();
				// Recomputes the coin total from every selection, not just this one.
				this.m_SoulCoinPrice = this.m_SoulChangeSelected.Sum ((Func<cSelectSoulChangeInfo, int>)((v) => v.parts.ChangePartsPrice * v.count));
				this.applySellInfoText ();
			} else if (ss.count == 0) {
				this.m_SoulChangeSelected.Remove (ss);
			}
		}

		private IEnumerator SoulChange ()
		{
			bool press_yes = false;
			int value = 0;
			this.m_SoulChangeSelected.ForEach ((Action<cSelectSoulChangeInfo>)((x) => value += x.count));
			// Uses the rare-warning message when any selected part has Rare 2 or higher. The {0}
			// argument is the total units.
			string mes = string.Format ((this.m_SoulChangeSelected.Any ((Func<cSelectSoulChangeInfo, bool>)((x) => (int)x.parts.Rare >= 2))
				? Text.Get ("HomeInventrySoulChangeConfirmDigMesRare2")
				: Text.Get ("HomeInventrySoulChangeConfirmDigMes")), value);
			this.GenericUI.ShowYesNoDialog (Text.Get ("HomeInventrySoulChangeConfirmDlgTitle"), mes, (dYesNoDialogSubmitProcess)((yes) => press_yes = yes), 1);
			while (this.GenericUI.IsShowDialog) {
				yield return null;
			}
			cPlayer player = this.GameManager.ParamManager.Player;
			// Asks a second time when the new balance would exceed cPlayer.SoulCoinMax. Answering
			// no there cancels the conversion.
			if (press_yes && player.SoulCoin + this.m_SoulCoinPrice > cPlayer.SoulCoinMax) {
				// The key is "CommonItmCate" plus the number formatted as two digits, which gives
				// "CommonItmCate29".
				string category_name = Text.Get ("CommonItmCate" + string.Format ("{0:00}", 29));
				string format = Text.Get ("HomeMissionUpperLimitDlgMes");
				string confirm_mes = string.Format (format, category_name, cPlayer.SoulCoinMax);
				this.GenericUI.ShowYesNoDialog (Text.Get ("CommonDlgTitleConfirm"), confirm_mes, (dYesNoDialogSubmitProcess)((yes) => press_yes = yes), 1);
				while (this.GenericUI.IsShowDialog) {
					yield return null;
				}
			}
			if (press_yes) {
				// Counts parts with a nonzero count before the request so the same cItem objects
				// can be compared afterward.
				int length_old = 0;
				using (List<cItem>.Enumerator enumerator = this.m_SamuraiPartsList.GetEnumerator ()) {
					while (enumerator.MoveNext ()) {
						cItem item = enumerator.Current;
						if (item.Count != 0)
							++length_old;
					}
				}
				cGameServer server = this.GameManager.ParamManager.GameServer;
				List<cItemParam> items = new List<cItemParam> ();
				// Sends one entry per selection, with category, ID and count.
				foreach (cSelectSoulChangeInfo selectSoulChangeInfo in this.m_SoulChangeSelected) {
					cItemParam cItemParam = new cItemParam ();
					cItemParam.Category = (int)selectSoulChangeInfo.parts.Category;
					cItemParam.ID = selectSoulChangeInfo.parts.ID;
					cItemParam.Count = (uint)selectSoulChangeInfo.count;
					items.Add (cItemParam);
				}
				yield return server.soulChange (items.ToArray ());
				// The result dialog and sound appear only on an OK response. The selection is
				// reset below whatever the response.
				if (server.ResponseCode == eApiResponseCode.OK) {
					this.GenericUI.ShowOkDialog (Text.Get ("HomeInventrySoulChangeResultTitle"), string.Format (Text.Get ("HomeInventrySoulChangesResultMes"), server.SoulCoinIncome));
					this.SoundManager.PlaySE("se395", false, string.Empty, string.Empty);
					while (this.GenericUI.IsShowDialog) {
						yield return null;
					}
				}
				int length = 0;
				using (List<cItem>.Enumerator enumerator = this.m_SamuraiPartsList.GetEnumerator ()) {
					while (enumerator.MoveNext ()) {
						cItem item = enumerator.Current;
						if (item.Count != 0)
							++length;
					}
				}
				// Rebuilds the list only when some part dropped to zero. Otherwise the current
				// params and layout are kept.
				if (length < length_old) {
					this.m_VGrid.Clear ();
					this.startList ();
				}
				this.clearSelect ();
				this.checkSelectableAll ();
				this.applySellInfoText ();
				this.applyTopText ();
			}
		}

		/// <summary>
		/// Updates every param's button mode from the current selection total, then refreshes the
		/// grid.
		/// </summary>
		private void checkSelectableAll ()
		{
			for (int index = 0; index < this.m_ThumbParam.Count; ++index) {
				cItemThumbGridItemParam thumbGridItemParam = (cItemThumbGridItemParam)this.m_ThumbParam[index];
				thumbGridItemParam.ButtonMode = this.isSelectable (thumbGridItemParam);
			}
			this.m_VGrid.Refresh ();
		}

		private eBtnInputMode isSelectable (cItemThumbGridItemParam param)
		{
			// Items already selected stay enabled so their count can be lowered. Other items are
			// disabled once the total reaches 999.
			if (param.MaterialValue > 0)
				return eBtnInputMode.Enable;
			if (this.m_SoulChangeSelected.Sum ((Func<cSelectSoulChangeInfo, int>)((v) => v.count)) >= MaxSelect)
				return eBtnInputMode.Disable;
			return eBtnInputMode.Enable;
		}

		private void applyTopText ()
		{
			this.m_TopSoulCoin.text = this.ParamManager.Player.SoulCoin.ToString ();
		}

		/// <summary>
		/// One selected item and the units chosen from it.
		/// </summary>
		private class cSelectSoulChangeInfo
		{
			public cItem parts;
			public int count;

			public cSelectSoulChangeInfo (cItem parts, int count)
			{
				this.parts = parts;
				this.count = count;
			}
		}

		/// <summary>
		/// Orders grid params by sort type: 0 is default, 1 is rarity and 2 is price. Any other
		/// value uses default.
		/// </summary>
		private class cComparer : IComparer
		{
			private int m_SortType;

			public cComparer (int sortType)
			{
				this.m_SortType = sortType;
			}

			int IComparer.Compare (object objx, object objy)
			{
				cItemThumbGridItemParam x = (cItemThumbGridItemParam)objx;
				cItemThumbGridItemParam y = (cItemThumbGridItemParam)objy;
				switch (this.m_SortType) {
				case 0:
					return this.CompareDefault (x, y);
				case 1:
					return this.CompareRare (x, y);
				case 2:
					return this.ComparePrice (x, y);
				default:
					return this.CompareDefault (x, y);
				}
			}

			/// <summary>
			/// Tries each key in turn. The first one that differs decides the order, and SortKey is
			/// the final tiebreak.
			/// </summary>
			private int CompareDefault (cItemThumbGridItemParam x, cItemThumbGridItemParam y)
			{
				int result = 0;
				if (this.CompareSub (x, y, out result, new cComparer.dGetValue (this.GetValueCategory)))
					return result;
				if (this.CompareSub (x, y, out result, new cComparer.dGetValue (this.GetValueSortNo)))
					return result;
				this.CompareSub (x, y, out result, new cComparer.dGetValue (this.GetValueDefault));
				return result;
			}

			private int CompareRare (cItemThumbGridItemParam x, cItemThumbGridItemParam y)
			{
				int result = 0;
				if (this.CompareSub (x, y, out result, new cComparer.dGetValue (this.GetValueRare)))
					return result;
				if (this.CompareSub (x, y, out result, new cComparer.dGetValue (this.GetValueCategory)))
					return result;
				if (this.CompareSub (x, y, out result, new cComparer.dGetValue (this.GetValueSortNo)))
					return result;
				this.CompareSub (x, y, out result, new cComparer.dGetValue (this.GetValueDefault));
				return result;
			}

			private int ComparePrice (cItemThumbGridItemParam x, cItemThumbGridItemParam y)
			{
				int result = 0;
				if (this.CompareSub (x, y, out result, new cComparer.dGetValue (this.GetValuePrice)))
					return result;
				if (this.CompareSub (x, y, out result, new cComparer.dGetValue (this.GetValueCategory)))
					return result;
				if (this.CompareSub (x, y, out result, new cComparer.dGetValue (this.GetValueSortNo)))
					return result;
				this.CompareSub (x, y, out result, new cComparer.dGetValue (this.GetValueDefault));
				return result;
			}

			/// <summary>
			/// CompareSub orders larger values first, so negating a key gives ascending order.
			/// SortKeys 0 and 2 give values 0 and −2, then −2 − 0 = −2, so SortKey 0 sorts first.
			/// </summary>
			private int GetValueDefault (cItemThumbGridItemParam x)
			{
				return -x.SortKey;
			}

			private int GetValueCategory (cItemThumbGridItemParam x)
			{
				return -(int)x.Item.Category;
			}

			private int GetValueSortNo (cItemThumbGridItemParam x)
			{
				return -x.Item.ItemData.SortNo;
			}

			private int GetValueRare (cItemThumbGridItemParam x)
			{
				// Not negated, so higher rarity sorts first. Rarity 3 against 1 gives 1 − 3 = −2,
				// so the rarity 3 item sorts first.
				return (int)x.Item.Rare;
			}

			private int GetValuePrice (cItemThumbGridItemParam x)
			{
				return x.Item.Price;
			}

			private bool CompareSub (cItemThumbGridItemParam x, cItemThumbGridItemParam y, out int result, cComparer.dGetValue func)
			{
				// Returns y's value minus x's value. It returns true when the key differs, which
				// ends the comparison chain.
				result = func (y) - func (x);
				return result != 0;
			}

			private delegate int dCompare (cItemThumbGridItemParam x, cItemThumbGridItemParam y);

			private delegate int dGetValue (cItemThumbGridItemParam x);
		}

		/// <summary>
		/// The nested soul-change panel holds the sell, exec and clear buttons and the unit and
		/// coin labels that the outer list drives.
		/// </summary>
		public class cPrefabControllerHomeUISamuraiPartsSoulChange : aPrefabController
		{
			private cMbUIControlButton m_BtnSell;
			private cMbUIControlButton m_BtnExec;
			private cMbUIControlButton m_BtnClear;
			private UILabel m_Money;
			private UILabel m_Count;
			private GameObject m_Main;
			private GameObject m_Sub;
			private GameObject m_Price;
			private int m_CountValue;
			private int m_MoneyValue;
			private cPrefabControllerHomeUIUnitList m_UIUnitList;

			public cPrefabControllerHomeUISamuraiPartsSoulChange (aSceneController parent)
				: base (parent)
			{
			}

			/// <summary>
			/// When set, BtnExec is suppressed while this unit list is in its dialog phase.
			/// </summary>
			public cPrefabControllerHomeUIUnitList setUIUnitList {
				set { this.m_UIUnitList = value; }
			}

			public override void Awake ()
			{
				cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer> ();
				this.m_BtnSell = indexer.getComponent<cMbUIControlButton> ("BtnSell");
				this.m_BtnExec = indexer.getComponent<cMbUIControlButton> ("BtnExec");
				this.m_BtnClear = indexer.getComponent<cMbUIControlButton> ("BtnClear");
				this.m_Main = indexer.getGameObject ("Main");
				this.m_Sub = indexer.getGameObject ("Sub");
				this.m_Price = indexer.getGameObject ("Price");
				this.m_Money = indexer.getComponent<UILabel> ("Money");
				this.m_Count = indexer.getComponent<UILabel> ("Count");
				// Main and Sub both stay hidden until SetSellMode picks one.
				CSTransform.SetSafeActive (this.m_Main, false);
				CSTransform.SetSafeActive (this.m_Sub, false);
				this.Money = 0;
				this.Count = 0;
				this.ShowInit ();
			}

			public override void Start ()
			{
				this.InitializeEnd ();
			}

			public override void Update ()
			{
				if (this.IsInitialize || this.IsPlaying)
					return;
			}

			public IEnumerator Create ()
			{
				cResourceManager rm = this.ParentScene.ResourceManager;
				cAssetBundle ab = rm.Load ("UI/Home/UISamuraiPartsSoulChange", false);
				while (ab.IsLoading) {
					yield return null;
				}
				rm.InstantiatePrefabUI (ab.Object, this, eLayer.UI, string.Empty);
				ab.Unload (false);
			}

			public void SetSellMode (bool active)
			{
				if (active) {
					CSTransform.SetSafeActive (this.m_Main, true);
					CSTransform.SetSafeActive (this.m_Sub, false);
				} else {
					CSTransform.SetSafeActive (this.m_Main, false);
					CSTransform.SetSafeActive (this.m_Sub, true);
				}
			}

			public void SetActivePrice (bool active)
			{
				CSTransform.SetSafeActive (this.m_Price, active);
			}

			private bool isPress (cMbUIControlButton btn)
			{
				// A missing button or one inactive in the hierarchy never counts as pressed.
				if ((Object)btn == (Object)null || !((Component)btn).gameObject.activeInHierarchy)
					return false;
				return btn.State == eBtnState.Release;
			}

			public bool BtnExec {
				get {
					bool isDialogOpen = false;
					if (this.m_UIUnitList != null)
						isDialogOpen = this.m_UIUnitList.IsDialogPhase ();
					return this.isPress (this.m_BtnExec) && !isDialogOpen;
				}
			}

			public bool BtnSell {
				get { return this.isPress (this.m_BtnSell); }
			}

			public bool BtnClear {
				get { return this.isPress (this.m_BtnClear); }
			}

			public int Money
			{
				set {
					// The value is stored even before the label exists, and the label is updated
					// only when it is present.
					this.m_MoneyValue = value;
					if ((Object)this.m_Money == (Object)null)
						return;
					this.m_Money.text = this.m_MoneyValue.ToString ();
				}
			}

			public int Count
			{
				set {
					this.m_CountValue = value;
					if ((Object)this.m_Count == (Object)null)
						return;
					this.m_Count.text = this.m_CountValue.ToString ();
					// The exec button is enabled only while at least one unit is selected.
					if (this.m_CountValue > 0)
						this.m_BtnExec.Mode = eBtnInputMode.Enable;
					else
						this.m_BtnExec.Mode = eBtnInputMode.Disable;
				}
			}
		}
	}

}
