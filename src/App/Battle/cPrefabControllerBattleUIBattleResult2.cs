/*
 * Drives a battle result popup with up to five reward slots. Awake caches the five slot objects
 * and the shared name and icon widgets, and Start hides every slot along with its money and cure
 * variants. CreateThumb builds thumbnails for all slots in two pooled phases. ShowTreasure reveals
 * one slot per call and recenters the row through reposition. Execute shows the panel until the
 * close flag that Update computes is set or about 1.2 seconds pass, and it can optionally wait for
 * the hide to finish.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIBattleResult2 : aPrefabController
	{
		public cPrefabControllerBattleUIBattleResult2(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// Polled by Execute. Update rewrites the backing flag each frame the panel is initialized
		/// and not playing.
		/// </summary>
		public bool ClosePress
		{
			get
			{
				return m_ClosePress;
			}
		}

		/// <summary>
		/// The slot objects are looked up as Treasure0 to Treasure4. ItemNameBg is fetched directly
		/// as a UISprite, and setTreasureIcon uses it, so the prefab must contain it.
		/// </summary>
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			for (int i = 0; i < 5; i++)
			{
				this.m_Treasure[i] = m_Indexer.getGameObject(string.Format("Treasure{0}", i));
			}
			this.m_TreasureParent = m_Indexer.getGameObject("TreasureOffset");
			this.m_ControlButton = m_Indexer.getComponent<cMbUIControlButton>("Btn_ok");
			this.m_ItemNameLabel = m_Indexer.getComponent<UILabel>("ItemNameLabel");
			this.m_ItemNameObj = m_Indexer.getGameObject("ItemNameObj");
			this.m_ItemNameBg = m_Indexer.getComponent<UISprite>("ItemNameBg");
			this.m_TreasureIcon = m_Indexer.getComponent<UISprite>("TreasureIcon");
			this.m_MoneyIcon = m_Indexer.getComponent<UISprite>("MoneyIcon");
			base.ShowInit();
		}

		/// <summary>
		/// For each index 0 to 4, hides the slot together with its Treasure_M_ and Treasure_C_
		/// companions. The companions are looked up by name on every call, since only the slot
		/// objects are cached.
		/// </summary>
		public void ClearAllTreasure()
		{
			for (int i = 0; i < this.m_Treasure.Length; i++)
			{
				GameObject treasure = this.m_Treasure[i];
				if (treasure != null)
				{
					CSTransform.SetSafeActive(treasure, false);
				}
				treasure = m_Indexer.getGameObject(string.Format("Treasure_M_{0}", i));
				if (treasure != null)
				{
					CSTransform.SetSafeActive(treasure, false);
				}
				treasure = m_Indexer.getGameObject(string.Format("Treasure_C_{0}", i));
				if (treasure != null)
				{
					CSTransform.SetSafeActive(treasure, false);
				}
			}
			CSTransform.SetSafeActive(this.m_ItemNameObj, false);
		}

		public override void Start()
		{
			this.ClearAllTreasure();
			base.InitializeEnd();
		}

		/// <summary>
		/// Runs in two pooled phases. First, every create is pooled and stepped together until the
		/// pool drains. Then each created thumb is configured and parented to its slot, and its
		/// atlas load is pooled the same way. Slots past the shorter of the two arrays get no new
		/// thumb, as do items that are null, have ID 0 or are BattleCure.
		/// </summary>
		public IEnumerator CreateThumb(cItem[] items)
		{
			ArrayList coroutineList = new ArrayList();
			for (int i = 0; i < this.m_Thumb.Length && i < items.Length; i++)
			{
				cItem item = items[i];
				if (item != null)
				{
					if (item.ID != 0u)
					{
						eItemCategory category = item.Category;
						if (category != eItemCategory.BattleCure)
						{
							cPrefabControllerCommonItemThumb thumb = new cPrefabControllerCommonItemThumb(base.ParentScene);
							cCoroutine.Pool(thumb.create(eLayer.UI, 0.8f), coroutineList, false);
							// Stored before creation finishes. The second loop touches it only
							// after the first pool has drained.
							this.m_Thumb[i] = thumb;
						}
					}
				}
			}
			// Calls cCoroutine.Run with 50 each frame and yields one frame for as long as it
			// returns true.
			while (cCoroutine.Run(coroutineList, 50))
			{
				yield return null;
			}
			for (int i = 0; i < this.m_Thumb.Length && i < items.Length; i++)
			{
				cItem item = items[i];
				if (!(item == null))
				{
					cPrefabControllerCommonItemThumb thumb = this.m_Thumb[i];
					if (thumb != null)
					{
						thumb.setItem(item, eItemThumbType.Simple);
						// Items with a count of 1 and money items show no stack number. For
						// example, a count of 4 shows 4.
						bool showNum = item.Count > 1 && item.Category != eItemCategory.Money;
						thumb.setButtonMode(eBtnInputMode.NoInput);
						thumb.setStock(showNum, item.Count, cPrefabControllerCommonItemThumb.StockPosition.TopRight);
						thumb.setRootObject(this.m_Treasure[i], true, true);
						base.AddChildPrefabController(thumb);
						cCoroutine.Pool(thumb.loadAtlas(), coroutineList, false);
					}
				}
			}
			while (cCoroutine.Run(coroutineList, 50))
			{
				yield return null;
			}
			yield break;
		}

		/// <summary>
		/// Releases the atlas of every stored thumb concurrently, using the same pool-and-step loop
		/// as CreateThumb.
		/// </summary>
		public IEnumerator ReleaseAtlas()
		{
			ArrayList coroutineList = new ArrayList();
			for (int i = 0; i < this.m_Thumb.Length; i++)
			{
				cPrefabControllerCommonItemThumb thumb = this.m_Thumb[i];
				if (thumb != null)
				{
					cCoroutine.Pool(thumb.releaseAtlas(), coroutineList, false);
				}
			}
			while (cCoroutine.Run(coroutineList, 50))
			{
				yield return null;
			}
			yield break;
		}

		/// <summary>
		/// Indexes 5 and above are ignored. The shared name row describes only slots 0 and 1; for
		/// IndexReward 2 to 4, or for a null item, the row is hidden and blanked. Money outranks
		/// isCure, which outranks isRare.
		/// </summary>
		public void ShowTreasure(cItem item, int IndexReward, bool isRare, int Money, bool isCure)
		{
			if (IndexReward >= 5)
			{
				return;
			}
			if (item == null || IndexReward > 1)
			{
				CSTransform.SetSafeActive(this.m_ItemNameObj, false);
				this.m_ItemNameLabel.text = string.Empty;
			}
			else
			{
				CSTransform.SetSafeActive(this.m_ItemNameObj, true);
				if (Money > 0)
				{
					this.m_ItemNameLabel.text = Money.ToString();
					this.setTreasureIcon(cPrefabControllerBattleUIBattleResult2.eTreasureIconType.Money);
				}
				else if (isCure)
				{
					this.m_ItemNameLabel.text = Text.Get("BattleResult_CureItemName");
					this.setTreasureIcon(cPrefabControllerBattleUIBattleResult2.eTreasureIconType.None);
				}
				else if (isRare)
				{
					this.m_ItemNameLabel.text = item.Name;
					this.setTreasureIcon(cPrefabControllerBattleUIBattleResult2.eTreasureIconType.Rare);
				}
				else
				{
					this.m_ItemNameLabel.text = item.Name;
					this.setTreasureIcon(cPrefabControllerBattleUIBattleResult2.eTreasureIconType.Normal);
				}
			}
			// The slot is shown even when the item is null. A cure reward also shows that index's
			// Treasure_C_ object, found by name.
			GameObject treasureObject = this.m_Treasure[IndexReward];
			CSTransform.SetSafeActive(treasureObject, true);
			if (isCure)
			{
				GameObject cureObject = m_Indexer.getGameObject(string.Format("Treasure_C_{0}", IndexReward));
				CSTransform.SetSafeActive(cureObject, true);
			}
			// Recomputed after every reveal, so the row offset follows the highest slot currently
			// active.
			this.reposition();
		}

		/// <summary>
		/// Scans from slot 4 downward for the highest active slot and uses its index + 1 as the
		/// count, so inactive slots below it still count. Slots 0 to 2 active give a count of 3 and
		/// an offset of (0, -55). One slot gives (116, -55) and two give (58, -55). A count of
		/// zero, four or five gives (0, 0).
		/// </summary>
		private void reposition()
		{
			int treasureCount = this.m_Treasure.Length;
			int activeCount = 0;
			for (int i = 0; i < treasureCount; i++)
			{
				GameObject treasure = this.m_Treasure[treasureCount - 1 - i];
				if (treasure.activeSelf)
				{
					activeCount = treasureCount - i;
					break;
				}
			}
			int slotWidth = 116;
			int slotHeight = 110;
			int x = 0;
			int y = 0;
			int shownCount = activeCount;
			switch (shownCount)
			{
			case 1:
				x = slotWidth;
				y = -slotHeight / 2;
				break;
			case 2:
				x = slotWidth / 2;
				y = -slotHeight / 2;
				break;
			case 3:
				x = 0;
				y = -slotHeight / 2;
				break;
			default:
				x = 0;
				y = 0;
				break;
			}
			this.m_TreasureParent.transform.localPosition = new Vector3((float)x, (float)y, 0f);
		}

		/// <summary>
		/// Uses the same timed close as the single bonus panel, but with the dialog-open and cancel
		/// sounds. When waitHide is false, it ends right after Hide without waiting for it.
		/// </summary>
		public IEnumerator Execute(bool waitHide)
		{
			base.Show(0f);
			SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen, false);
			yield return new WaitForSeconds(0.15f);
			float auto_close_time = 1.2f;
			// Clears a value left from an earlier showing before the loop first reads it.
			this.m_ClosePress = false;
			for (;;)
			{
				yield return null;
				auto_close_time -= Time.deltaTime;
				if (this.ClosePress || auto_close_time <= 0f)
				{
					break;
				}
			}
			// The cancel sound plays on both a press and the timeout.
			SoundManager.PlaySE(ePermanentlySE.se003_Cancel, false);
			base.Hide(0f);
			if (waitHide)
			{
				if (base.IsPlaying)
				{
					yield return null;
				}
				yield return new WaitForSeconds(0.15f);
			}
			yield break;
		}

		public override void Update()
		{
			if (!base.IsInitialize)
			{
				return;
			}
			if (base.IsPlaying)
			{
				return;
			}
			// HoldRelease also counts as a close press here, alongside Release and the back input.
			this.m_ClosePress = (this.m_ControlButton.State == eBtnState.Release || this.m_ControlButton.State == eBtnState.HoldRelease || base.BackButton);
		}

		/// <summary>
		/// An icon moves the name label to x = 15 and the background's left anchor to -40. With no
		/// icon they use 0 and -10. MoneyIcon, TreasureIcon and ItemNameBg are all used directly,
		/// so each must exist in the prefab.
		/// </summary>
		private void setTreasureIcon(cPrefabControllerBattleUIBattleResult2.eTreasureIconType type)
		{
			bool hasIcon = false;
			cPrefabControllerBattleUIBattleResult2.eTreasureIconType iconType = type;
			switch (iconType)
			{
			case cPrefabControllerBattleUIBattleResult2.eTreasureIconType.None:
				CSTransform.SetSafeActive(this.m_MoneyIcon.cachedGameObject, false);
				CSTransform.SetSafeActive(this.m_TreasureIcon.cachedGameObject, false);
				break;
			case cPrefabControllerBattleUIBattleResult2.eTreasureIconType.Normal:
			case cPrefabControllerBattleUIBattleResult2.eTreasureIconType.Rare:
				CSTransform.SetSafeActive(this.m_MoneyIcon.cachedGameObject, false);
				CSTransform.SetSafeActive(this.m_TreasureIcon.cachedGameObject, true);
				this.m_TreasureIcon.spriteName = ((type != cPrefabControllerBattleUIBattleResult2.eTreasureIconType.Normal) ? "co_k_rare" : "co_k_normal");
				hasIcon = true;
				break;
			case cPrefabControllerBattleUIBattleResult2.eTreasureIconType.Money:
				CSTransform.SetSafeActive(this.m_MoneyIcon.cachedGameObject, true);
				CSTransform.SetSafeActive(this.m_TreasureIcon.cachedGameObject, false);
				hasIcon = true;
				break;
			}
			CSTransform.SetLocalX(this.m_ItemNameLabel.cachedTransform, (!hasIcon) ? 0 : 15);
			this.m_ItemNameBg.leftAnchor.absolute = ((!hasIcon) ? -10 : -40);
			this.m_ItemNameBg.UpdateAnchors();
		}

		private cMbUIControlIndexer m_Indexer;

		private bool m_ClosePress;

		/// <summary>
		/// Fixed at five entries. ShowTreasure's bound of 5 and reposition's top-down scan both
		/// depend on this length.
		/// </summary>
		private GameObject[] m_Treasure = new GameObject[5];

		private GameObject m_TreasureParent;

		private cMbUIControlButton m_ControlButton;

		private UILabel m_ItemNameLabel;

		private GameObject m_ItemNameObj;

		private UISprite m_ItemNameBg;

		private UISprite m_TreasureIcon;

		private UISprite m_MoneyIcon;

		/// <summary>
		/// Matches m_Treasure by index. An entry is not set for slots that CreateThumb skipped.
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_Thumb = new cPrefabControllerCommonItemThumb[5];

		private enum eTreasureIconType
		{
			None,
			Normal,
			Rare,
			Money
		}
	}
}
