/*
 * Shows one reward slot on a field result screen: a treasure box sprite that is either normal or
 * rare, an optional bonus badge, and an item thumbnail placed under a parent node. ShowThumb
 * reveals the thumbnail and hides the base and box sprites, so SetThumb has to be called first for
 * an item to appear.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field {
public class cMbFieldUIResultRewardItem : aMb
{
	public enum eBonus {
		None,
		Luck,	// 運
		Battle,	// 戦闘勝利
	}

	private static readonly string NormalBoxSprite = "co_k_normal2";
	private static readonly string RareBoxSprite   = "co_k_rare2";

	[SerializeField] private UISprite m_Base;
	[SerializeField] private UISprite m_TreasureBox;
	[SerializeField] private UISprite m_Bonus;
	[SerializeField] private GameObject m_ThumbParent;
	private cPrefabControllerCommonItemThumb m_Thumb;
	[SerializeField] private float m_ThumbScale = 0.8f;

	public void SetThumb(cPrefabControllerCommonItemThumb thumb)
	{
		m_Thumb = thumb;
		if (m_ThumbParent != null)
		{
			// The thumbnail is reparented with its transform reset, then shrunk in x and y by
			// m_ThumbScale while z stays 1.
			CSTransform.SetParentAndResetTransform(m_Thumb.Object, m_ThumbParent, true);
			m_Thumb.Object.transform.localScale = new Vector3(m_ThumbScale, m_ThumbScale, 1);
		}
	}

	public void SetTreasureBox(bool rare)
	{
		if (m_TreasureBox != null)
		{
			m_TreasureBox.spriteName = rare ? RareBoxSprite : NormalBoxSprite;
		}
	}

	public void SetBonus(eBonus bonus)
	{
		if (m_Bonus != null)
		{
			// With eBonus.None the badge is hidden, but its sprite is still set to the battle
			// icon, because any value other than Luck selects that icon.
			CSTransform.SetSafeActive(m_Bonus.gameObject, bonus != eBonus.None);
			m_Bonus.spriteName = bonus == eBonus.Luck ? "co_luck_bonus_icon" : "co_battle_bonus_icon";
			m_Bonus.MakePixelPerfect();
		}
	}

	public void ShowThumb()
	{
		if (m_Thumb != null)
		{
			m_Thumb.Show(0);
		}

		if (m_Base != null)
		{
			m_Base.enabled = false;
		}
		if (m_TreasureBox != null)
		{
			m_TreasureBox.enabled = false;
		}
	}
}
}
