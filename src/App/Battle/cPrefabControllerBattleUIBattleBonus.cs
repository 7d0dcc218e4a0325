/*
 * Drives a popup that shows a single battle bonus reward. Awake resolves the widgets through the
 * control indexer and Start hides them. CreateThumb builds an item thumbnail under the treasure
 * slot, ShowTreasure and SetUpBattleBonusInfo fill in the name, icon and cure text, and Execute
 * shows the panel until the close flag is set or about 1.2 seconds pass. Update recomputes that
 * close flag every frame from button and back input. ReleaseAtlas frees the thumbnail's atlas once
 * CreateThumb has stored it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App;
using Samurai.App.Battle;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIBattleBonus : aPrefabController
	{
		public cPrefabControllerBattleUIBattleBonus(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// Read by Execute's wait loop. Update rewrites the backing flag every frame the panel is
		/// initialized and not playing, so it reflects the current frame's input rather than a
		/// latched press.
		/// </summary>
		public bool ClosePress
		{
			get
			{
				return m_ClosePress;
			}
		}

		/// <summary>
		/// All lookups run before ShowInit. ItemNameBg is the only widget looked up through a null
		/// check, so setTreasureIcon can run without it. The cure panel is the object named
		/// Treasure_C_0.
		/// </summary>
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			this.m_Treasure = m_Indexer.getGameObject("Treasure0");
			this.m_ControlButton = m_Indexer.getComponent<cMbUIControlButton>("Btn_ok");
			this.m_ItemNameLabel = m_Indexer.getComponent<UILabel>("ItemNameLabel");
			this.m_ItemNameObj = m_Indexer.getGameObject("ItemNameObj");
			UnityEngine.GameObject itemNameBgObject = m_Indexer.getGameObject("ItemNameBg");
			if (itemNameBgObject != null)
			{
				this.m_ItemNameBg = itemNameBgObject.GetComponent<UISprite>();
			}
			this.m_TreasureIcon = m_Indexer.getComponent<UISprite>("TreasureIcon");
			this.m_HPCPObj = m_Indexer.getGameObject("Treasure_C_0");
			this.m_MoneyIcon = m_Indexer.getComponent<UISprite>("MoneyIcon");
			this.m_LabelCure = m_Indexer.getComponent<UILabel>("CureValue");
			this.m_CureRoot = m_Indexer.getComponent<UIWidget>("Cure");
			base.ShowInit();
		}

		/// <summary>
		/// Hides the thumbnail slot, the name row and the treasure icon. The money icon and
		/// m_HPCPObj are left as they are.
		/// </summary>
		public void ClearAllTreasure()
		{
			CSTransform.SetSafeActive(this.m_Treasure, false);
			CSTransform.SetSafeActive(this.m_ItemNameObj, false);
			if (this.m_TreasureIcon != null)
			{
				CSTransform.SetSafeActive(this.m_TreasureIcon.cachedGameObject, false);
			}
		}

		/// <summary>
		/// Clears before InitializeEnd, so the panel starts with no reward visible until
		/// ShowTreasure runs.
		/// </summary>
		public override void Start()
		{
			this.ClearAllTreasure();
			base.InitializeEnd();
		}

		public IEnumerator CreateThumb(cItem item)
		{
			if (item == null)
			{
				yield break;
			}
			// Cure rewards get no thumbnail; ShowTreasure shows m_HPCPObj for them instead.
			if (item.Category == eItemCategory.BattleCure)
			{
				yield break;
			}
			cPrefabControllerCommonItemThumb thumb = new cPrefabControllerCommonItemThumb(base.ParentScene);
			yield return thumb.create(eLayer.UI, 0.8f);
			thumb.setItem(item, eItemThumbType.Simple);
			// The stack count appears only for a non-money item with more than one unit. A count
			// of 3 shows 3, while a money item never shows a number.
			bool showNum = item.Count > 1 && item.Category != eItemCategory.Money;
			thumb.setButtonMode(eBtnInputMode.NoInput);
			thumb.setStock(showNum, item.Count, cPrefabControllerCommonItemThumb.StockPosition.TopRight);
			thumb.setRootObject(this.m_Treasure, true, true);
			base.AddChildPrefabController(thumb);
			yield return thumb.loadAtlas();
			// Stored only after loadAtlas finishes, so ReleaseAtlas never sees a thumb whose atlas
			// load did not complete.
			this.m_Thumb = thumb;
			yield break;
		}

		/// <summary>
		/// Does nothing when CreateThumb skipped the item or has not reached its last step.
		/// </summary>
		public IEnumerator ReleaseAtlas()
		{
			if (this.m_Thumb == null)
			{
				yield break;
			}
			yield return this.m_Thumb.releaseAtlas();
			yield break;
		}

		/// <summary>
		/// Money takes priority over isCure, which takes priority over isRare. For example, Money =
		/// 300 with isRare true shows "300" with the money icon. A null item blanks the name row,
		/// but the last two lines still run, so isCure still picks between m_HPCPObj and the
		/// thumbnail slot.
		/// </summary>
		public void ShowTreasure(cItem item, bool isRare, int Money, bool isCure)
		{
			if (item == null)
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
					this.setTreasureIcon(cPrefabControllerBattleUIBattleBonus.eTreasureIconType.Money);
				}
				else if (isCure)
				{
					this.m_ItemNameLabel.text = Text.Get("BattleResult_CureItemName");
					this.setTreasureIcon(cPrefabControllerBattleUIBattleBonus.eTreasureIconType.None);
				}
				else if (isRare)
				{
					this.m_ItemNameLabel.text = item.Name;
					this.setTreasureIcon(cPrefabControllerBattleUIBattleBonus.eTreasureIconType.Rare);
				}
				else
				{
					this.m_ItemNameLabel.text = item.Name;
					this.setTreasureIcon(cPrefabControllerBattleUIBattleBonus.eTreasureIconType.Normal);
				}
			}
			CSTransform.SetSafeActive(this.m_HPCPObj, isCure);
			CSTransform.SetSafeActive(this.m_Treasure, !isCure);
		}

		/// <summary>
		/// Shows the panel, plays the sound and waits 0.15 s, then polls once per frame until
		/// ClosePress or the timeout. It then hides the panel and waits again.
		/// </summary>
		public IEnumerator Execute()
		{
			base.Show(0f);
			SoundManager.PlaySE("se033", false, string.Empty, string.Empty);
			yield return new WaitForSeconds(0.15f);
			float auto_close_time = 1.2f;
			// Clears any value left from an earlier showing before the loop reads it.
			this.m_ClosePress = false;
			for (;;)
			{
				yield return null;
				// Frame time is subtracted after each yielded frame. At 60 fps the 1.2 s timeout
				// is reached after about 72 frames.
				auto_close_time -= Time.deltaTime;
				if (this.ClosePress || auto_close_time <= 0f)
				{
					break;
				}
			}
			base.Hide(0f);
			// Yields one extra frame while the hide is still playing, followed by a fixed 0.15 s
			// wait.
			if (base.IsPlaying)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.15f);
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
			// While IsPlaying, the flag keeps its last value. Otherwise it is true only on a frame
			// where the OK button reports Release or the back input is set.
			this.m_ClosePress = (this.m_ControlButton.State == eBtnState.Release || base.BackButton);
		}

		/// <summary>
		/// Alpha hides the cure panel when neither value is above zero, yet the label is still
		/// written by the last branch. For example, (0, 0) formats BattleBonusCureCP with 0 behind
		/// alpha 0, while (50, 20) uses the combined BattleBonusCureHPCP text.
		/// </summary>
		public void SetUpBattleBonusInfo(int cureHP, int cureMP)
		{
			if (this.m_CureRoot == null)
			{
				return;
			}
			bool hasCure = cureHP > 0 || cureMP > 0;
			this.m_CureRoot.alpha = ((!hasCure) ? 0f : 1f);
			if (cureHP > 0 && cureMP > 0)
			{
				this.m_LabelCure.text = string.Format(Text.Get("BattleBonusCureHPCP"), cureHP, cureMP);
			}
			else if (cureHP > 0)
			{
				this.m_LabelCure.text = string.Format(Text.Get("BattleBonusCureHP"), cureHP);
			}
			else
			{
				this.m_LabelCure.text = string.Format(Text.Get("BattleBonusCureCP"), cureMP);
			}
		}

		/// <summary>
		/// Returns without moving the label or background if either icon sprite is missing. With an
		/// icon, the name label moves to x = 15 and the background's left anchor to -40, making
		/// room for it. With None, they go back to 0 and -10.
		/// </summary>
		private void setTreasureIcon(cPrefabControllerBattleUIBattleBonus.eTreasureIconType type)
		{
			if (this.m_MoneyIcon == null || this.m_TreasureIcon == null)
			{
				return;
			}
			bool hasIcon = false;
			cPrefabControllerBattleUIBattleBonus.eTreasureIconType iconType = type;
			switch (iconType)
			{
			case cPrefabControllerBattleUIBattleBonus.eTreasureIconType.None:
				CSTransform.SetSafeActive(this.m_MoneyIcon.cachedGameObject, false);
				CSTransform.SetSafeActive(this.m_TreasureIcon.cachedGameObject, false);
				break;
			case cPrefabControllerBattleUIBattleBonus.eTreasureIconType.Normal:
			case cPrefabControllerBattleUIBattleBonus.eTreasureIconType.Rare:
				CSTransform.SetSafeActive(this.m_MoneyIcon.cachedGameObject, false);
				CSTransform.SetSafeActive(this.m_TreasureIcon.cachedGameObject, true);
				this.m_TreasureIcon.spriteName = ((type != cPrefabControllerBattleUIBattleBonus.eTreasureIconType.Normal) ? "co_k_rare" : "co_k_normal");
				hasIcon = true;
				break;
			case cPrefabControllerBattleUIBattleBonus.eTreasureIconType.Money:
				CSTransform.SetSafeActive(this.m_MoneyIcon.cachedGameObject, true);
				CSTransform.SetSafeActive(this.m_TreasureIcon.cachedGameObject, false);
				hasIcon = true;
				break;
			}
			CSTransform.SetLocalX(this.m_ItemNameLabel.cachedTransform, (!hasIcon) ? 0 : 15);
			if (this.m_ItemNameBg != null)
			{
				this.m_ItemNameBg.leftAnchor.absolute = ((!hasIcon) ? -10 : -40);
				this.m_ItemNameBg.UpdateAnchors();
			}
		}

		private cMbUIControlIndexer m_Indexer;

		private bool m_ClosePress;

		private GameObject m_Treasure;

		private cMbUIControlButton m_ControlButton;

		private UILabel m_LabelCure;

		private UIWidget m_CureRoot;

		private UILabel m_ItemNameLabel;

		private GameObject m_ItemNameObj;

		private UISprite m_ItemNameBg;

		private UISprite m_TreasureIcon;

		private UISprite m_MoneyIcon;

		/// <summary>
		/// Shown in place of m_Treasure when ShowTreasure receives isCure.
		/// </summary>
		private GameObject m_HPCPObj;

		/// <summary>
		/// Null until CreateThumb finishes loading the atlas, and stays null for null or cure
		/// items.
		/// </summary>
		private cPrefabControllerCommonItemThumb m_Thumb;

		private enum eTreasureIconType
		{
			None,
			Normal,
			Rare,
			Money
		}
	}
}
