/*
 * Fills a weapon info popup from one weapon. SetIcon, SetLevel, SetRareStar and SetWeaponEffect
 * each read m_Weapon and fall back to "---", hidden widgets or gray backgrounds when it is null.
 * SetWeapon is a coroutine because it waits for the weapon's thumbnail atlas to load. Release
 * frees that atlas, and SetWeapon calls it first so the previous weapon's atlas is freed before
 * m_Weapon is replaced.
 */
using UnityEngine;
using Samurai.App.UICommon;
using System.Collections;
using System;
using Samurai;
using Samurai.App;
using Samurai.App.Common;

public class cMbCommonInfoPopupSamuraiWeapon : aMb {

	[SerializeField]
	private UILabel m_Level = null;

	[SerializeField]
	private UILabel m_LevelMax = null;
	
	[SerializeField]
	private UILabel m_WeaponName = null;

	[SerializeField]
	private UISprite m_WeaponIcon = null;

	[SerializeField]
	private UISprite m_WeaponThumb = null;

	[SerializeField]
	private GameObject m_IconParent = null;

	[SerializeField]
	private cMbUICommonRarity m_RareStar = null;

	[SerializeField]
	private UISprite[] m_WeaponEffect = null;

	[SerializeField]
	private UISprite[] m_WeaponEffectBG = null;

	private cWeapon m_Weapon = null;


	public IEnumerator SetWeapon(cWeapon weapon, eWeaponType samuraiWeaponType){
		Release();

		m_Weapon = weapon;

		bool NoEquip = m_Weapon == null;
		m_WeaponName.text = (NoEquip) ? "---" : m_Weapon.Data.Name;

		// This icon is set from the samurai's weapon type first, then SetIcon overwrites it with
		// the equipped weapon's type, or None when nothing is equipped.
		m_WeaponIcon.spriteName = Utility.getWeaponTypeIconName(samuraiWeaponType);
		yield return SetIcon();

		SetLevel();
		SetRareStar();

		SetWeaponEffect();
	}


	private IEnumerator SetIcon(){
		bool NoEquip = m_Weapon == null;
		CSTransform.SetSafeActive(m_WeaponThumb.gameObject, !NoEquip);

		eWeaponType type = (NoEquip) ? eWeaponType.None : m_Weapon.Type;
		m_WeaponIcon.spriteName = Utility.getWeaponTypeIconName(type);

		if(m_Weapon == null){
			yield break;
		}
		
		// The atlas must finish loading before getThumbAtlas is read below.
		yield return m_Weapon.Data.loadThumbAtlas(false);
		
		// アイコンのアトラスを割り当てる
		m_WeaponThumb.atlas = m_Weapon.Data.getThumbAtlas();
		m_WeaponThumb.spriteName = "thumbnail";
	}



	private void SetLevel(){
		bool NoEquip = m_Weapon == null;
		CSTransform.SetSafeActive(m_LevelMax.gameObject, !NoEquip);

		m_Level.text = (NoEquip) ? "---" : m_Weapon.Level.ToString();

		if(NoEquip){
			return;
		}

		m_LevelMax.text = (string.Format(Text.Get("CommonDenominator"), m_Weapon.LevelMax));
	}


	private void SetRareStar(){
		bool NoEquip = m_Weapon == null;
		CSTransform.SetSafeActive(m_RareStar.gameObject, !NoEquip);

		if(NoEquip){
			return;
		}
		
		m_RareStar.SetRarity(m_Weapon.Rare, m_Weapon.getRareMax());
	}


	private void SetWeaponEffect(){
		// Slot 1 is always hidden and grayed; only slot 0 can show an effect.
		CSTransform.SetSafeActive(m_WeaponEffect[1].gameObject, false);
		m_WeaponEffectBG[1].color = Color.gray;

		if(m_Weapon != null && m_Weapon.Effect != eWeaponEffect.None){
			CSTransform.SetSafeActive(m_WeaponEffect[0].gameObject, true);

			m_WeaponEffect[0].spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(m_Weapon.Effect);
			m_WeaponEffectBG[0].color = Color.white;
		}
		else{
			CSTransform.SetSafeActive(m_WeaponEffect[0].gameObject, false);
			m_WeaponEffectBG[0].color = Color.gray;
		}
	}


	public void Release(){
		if(m_Weapon != null)
		{
			// Pairs with the loadThumbAtlas call in SetIcon for the same weapon.
			m_Weapon.Data.releaseThumbAtlas();
		}
	}
}
