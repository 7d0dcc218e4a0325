/*
 * Fills a weapon detail panel and animates a growth comparison. PreParamInit shows the values
 * before growth, NewParamInit shows the grown values with each stat's gain over the earlier copy,
 * and the GaugeStart coroutine runs the experience gauge and then reveals the stat increases.
 * GaugeStart only calls the gauge and reveal steps on the shared serialized widgets, so their
 * values come from an earlier Init call. Icons come from switch tables that map weapon type,
 * element and effect to sprite names. The effect and flavor texts are looked up with keys built
 * from the digits of the weapon's data ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class GalnovoDemoWeaponStatusWindow : MonoBehaviour {

	private Samurai.App.cGameParamManager pm;

	[SerializeField]
	private UISprite WeaponTypeIcon;
	[SerializeField]
	private UILabel WeaponNameLabel;
	[SerializeField]
	private UISprite AttributeIcon;
	[SerializeField]
	private GalnovoDemoStatusRarity StatusRarity;
	[SerializeField]
	private GalnovoDemoStatusParam StatusLevel;
	[SerializeField]
	private GalnovoDemoStatusParam StatusExp;
	[SerializeField]
	private GalnovoDemoStatusParam StatusAtk;
	[SerializeField]
	private GalnovoDemoStatusParam StatusDef;
	[SerializeField]
	private GalnovoDemoStatusParam StatusMAtk;
	[SerializeField]
	private GalnovoDemoStatusParam StatusMDef;
	[SerializeField]
	private GalnovoDemoStatusParam StatusSpAtk;
	[SerializeField]
	private GalnovoDemoStatusParam StatusSpDef;
	[SerializeField]
	private GalnovoDemoStatusParam StatusSpMAtk;
	[SerializeField]
	private GalnovoDemoStatusParam StatusSpMDef;
	[SerializeField]
	private GalnovoDemoStatusParam StatusAgi;
	[SerializeField]
	private GalnovoDemoStatusParam StatusLuck;
	[SerializeField]
	private GalnovoDemoStatusParam StatusFaith;
	[SerializeField]
	private GalnovoDemoStatusParam StatusCare;
	[SerializeField]
	private UISprite SkillIcon;
	[SerializeField]
	private UILabel SkillEffectLabel;
	[SerializeField]
	private UILabel EquipLimitLabel;

	private bool isAllGaugeFinish;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	object SamuraiNameLabel { get; set; }

	/// <summary>
	/// 成長前のパラメータを表示
	/// </summary>
    public void PreParamInit(Samurai.App.Common.cWeapon preParam, Samurai.App.cGameParamManager pm)
    {
		SetTypeIcon(WeaponTypeIcon, preParam.Type);
		WeaponNameLabel.text = preParam.Data.Name.ToString();
		SetElementIcon(AttributeIcon, preParam.Element);
		StatusRarity.Init(preParam.Rare);
		StatusLevel.InitParam(preParam.Level, 0, 0, preParam.Data.LevelMax, 0, 0);
		int ExpMax = pm.ExpTable.getWeaponExpCurrentMax(preParam.Level);
		StatusExp.InitParam(0, 0, 0, 0, ExpMax, preParam.Exp/ExpMax);
		// The float division gives the gauge fill; 30 experience out of a level capacity of 120
		// gives 0.25.
		StatusExp.InitGauge((float)preParam.Exp / (float)ExpMax);
		// Before growth each stat goes in with a zero second argument, the slot where NewParamInit
		// puts the gain.
		StatusAtk.InitParam(preParam.Atk, 0, 0, 0, 0, 0);
		StatusDef.InitParam(preParam.Def, 0, 0, 0, 0, 0);
		StatusMAtk.InitParam(preParam.MAtk, 0, 0, 0, 0, 0);
		StatusMDef.InitParam(preParam.MDef, 0, 0, 0, 0, 0);
		StatusMAtk.InitParam(preParam.MAtk, 0, 0, 0, 0, 0);
		StatusMDef.InitParam(preParam.MDef, 0, 0, 0, 0, 0);
		StatusSpAtk.InitParam(preParam.Sp_Atk, 0, 0, 0, 0, 0);
		StatusSpDef.InitParam(preParam.Sp_Def, 0, 0, 0, 0, 0);
		StatusSpMAtk.InitParam(preParam.Sp_MAtk, 0, 0, 0, 0, 0);
		StatusSpMDef.InitParam(preParam.Sp_MDef, 0, 0, 0, 0, 0);
		StatusAgi.InitParam(preParam.Agi, 0, 0, 0, 0, 0);
		StatusLuck.InitParam(preParam.Luck, 0, 0, 0, 0, 0);
		StatusFaith.InitParam(preParam.Faith, 0, 0, 0, 0, 0);
		StatusCare.InitParam(preParam.Care, 0, 0, 0, 0, 0);
		// The effect icon comes from the weapon's Effect value, while the effect text below is
		// keyed by the data ID instead.
		SetSkillIcon(SkillIcon, preParam.Effect);

		// Removes every non-digit character from the data ID, and int.Parse throws if no digits
		// are left. An ID that prints as W12 becomes 12, which the three-digit format turns into
		// the key suffix 012.
		Regex regex = new Regex(@"[^0-9]");
		string EffectID = string.Format("{0:000}", int.Parse(regex.Replace(preParam.Data.ID.ToString(), string.Empty)));
		SkillEffectLabel.text = Samurai.App.Text.Get("CommonWeaponEffectNo" + EffectID);//効果
		// The same number is padded again to four digits for the flavor key, so 12 gives the
		// suffix 0012 here.
		EffectID = string.Format("{0:0000}", int.Parse(regex.Replace(preParam.Data.ID.ToString(), string.Empty)));
		EquipLimitLabel.text = Samurai.App.Text.Get("CommonWeaponFlavor" + EffectID);//フレーバーテキスト

    }

	/// <summary>
	/// 成長後のパラメータを表示
	/// </summary>
    public void NewParamInit(Samurai.App.Common.cWeapon preParam, Samurai.App.Common.cWeapon newParam, Samurai.App.cGameParamManager pm)
	{
		SetTypeIcon(WeaponTypeIcon, newParam.Type);
		WeaponNameLabel.text = newParam.Data.Name.ToString();
		SetElementIcon(AttributeIcon, newParam.Element);
		StatusRarity.Init(newParam.Rare);
		StatusLevel.InitParam(newParam.Level, 0, 0, newParam.Data.LevelMax, 0, 0);
		int ExpMax = pm.ExpTable.getWeaponExpCurrentMax(newParam.Level);
		// The ratio uses the capacity of the new level, not the earlier one.
		StatusExp.InitParam(0, 0, 0, 0, ExpMax, (float)newParam.Exp/(float)ExpMax);
		// The second argument is the gain; Atk 150 now and 120 before passes 30, and a drop would
		// pass a negative number.
		StatusAtk.InitParam(newParam.Atk, newParam.Atk - preParam.Atk, 0, 0, 0, 0);
		StatusDef.InitParam(newParam.Def, newParam.Def - preParam.Def, 0, 0, 0, 0);
		StatusMAtk.InitParam(newParam.MAtk, newParam.MAtk - preParam.MAtk, 0, 0, 0, 0);
		StatusMDef.InitParam(newParam.MDef, newParam.MDef - preParam.MDef, 0, 0, 0, 0);
		StatusMAtk.InitParam(newParam.MAtk, newParam.MAtk - preParam.MAtk, 0, 0, 0, 0);
		StatusMDef.InitParam(newParam.MDef, newParam.MDef - preParam.MDef, 0, 0, 0, 0);
		StatusSpAtk.InitParam(newParam.Sp_Atk, newParam.Sp_Atk - preParam.Sp_Atk, 0, 0, 0, 0);
		StatusSpDef.InitParam(newParam.Sp_Def, newParam.Sp_Def - preParam.Sp_Def, 0, 0, 0, 0);
		StatusSpMAtk.InitParam(newParam.Sp_MAtk, newParam.Sp_MAtk - preParam.Sp_MAtk, 0, 0, 0, 0);
		StatusSpMDef.InitParam(newParam.Sp_MDef, newParam.Sp_MDef - preParam.Sp_MDef, 0, 0, 0, 0);
		StatusAgi.InitParam(newParam.Agi, newParam.Agi - preParam.Agi, 0, 0, 0, 0);
		StatusLuck.InitParam(newParam.Luck, newParam.Luck - preParam.Luck, 0, 0, 0, 0);
		StatusFaith.InitParam(newParam.Faith, newParam.Faith - preParam.Faith, 0, 0, 0, 0);
		StatusCare.InitParam(newParam.Care, newParam.Care - preParam.Care, 0, 0, 0, 0);
		SetSkillIcon(SkillIcon, newParam.Effect);

		Regex regex = new Regex(@"[^0-9]");
		string EffectID = string.Format("{0:000}", int.Parse(regex.Replace(newParam.Data.ID.ToString(), string.Empty)));
		SkillEffectLabel.text = Samurai.App.Text.Get("CommonWeaponEffectNo" + EffectID);//効果
		EffectID = string.Format("{0:0000}", int.Parse(regex.Replace(newParam.Data.ID.ToString(), string.Empty)));
		EquipLimitLabel.text = Samurai.App.Text.Get("CommonWeaponFlavor" + EffectID);//フレーバーテキスト

	}

	/// <summary>
	/// コルーチンで成長前のレベル状態でゲージステータスを開始
	/// </summary>
	public IEnumerator GaugeStart(Samurai.App.Common.cWeapon preParam, Samurai.App.Common.cWeapon newParam, Samurai.App.cGameParamManager pm)
	{
		// The loop below waits on each listed widget in turn, and here the list holds only
		// StatusExp.
		List<GalnovoDemoStatusParam> statusParamList = new List<GalnovoDemoStatusParam>();
		statusParamList.Add(StatusExp);

		int ExpMax = pm.ExpTable.getWeaponExpCurrentMax(newParam.Level);
		// Passes the number of levels gained and the final fill ratio; going from level 3 to 5
		// with 60 of 240 experience passes 2 and 0.25.
		StatusExp.GaugeStart(newParam.Level - preParam.Level, (float)newParam.Exp / (float)ExpMax);
		int i = 0;
		// Polls every 0.1 seconds and moves to the next widget only once the current one reports
		// IsGaugeFinish, so a gauge that never finishes keeps the coroutine from reaching the stat
		// reveal.
		while (i < statusParamList.Count)
		{
			if (statusParamList[i].IsGaugeFinish)
			{
				++i;
				continue;
			}

			yield return new WaitForSeconds(0.1f);
		}
		// Stat increases are revealed only after every listed gauge has finished.
		StatusAtk.ViewUpParam();
		StatusDef.ViewUpParam();
		StatusMAtk.ViewUpParam();
		StatusMDef.ViewUpParam();
		StatusMAtk.ViewUpParam();
		StatusMDef.ViewUpParam();
		StatusSpAtk.ViewUpParam();
		StatusSpDef.ViewUpParam();
		StatusSpMAtk.ViewUpParam();
		StatusSpMDef.ViewUpParam();
		StatusAgi.ViewUpParam();
		StatusLuck.ViewUpParam();
		StatusFaith.ViewUpParam();
		StatusCare.ViewUpParam();
			
		yield return null;

	}


	/// <summary>
	/// 武器効果アイコンを表示
	/// </summary>
	public void SetSkillIcon(UISprite sprite, Samurai.App.Common.eWeaponEffect type)
	{
		// Effects No007 to No012 reuse the element sprites that SetElementIcon also uses. Any
		// other value sets alpha to 0 and leaves the sprite name unchanged.
		switch (type)
		{
			case Samurai.App.Common.eWeaponEffect.No001:
				sprite.spriteName = "st_icon08";
				break;
			case Samurai.App.Common.eWeaponEffect.No002:
				sprite.spriteName = "st_icon03";
				break;
			case Samurai.App.Common.eWeaponEffect.No003:
				sprite.spriteName = "st_icon04";
				break;
			case Samurai.App.Common.eWeaponEffect.No004:
				sprite.spriteName = "st_icon05";
				break;
			case Samurai.App.Common.eWeaponEffect.No005:
				sprite.spriteName = "st_icon06";
				break;		
			case Samurai.App.Common.eWeaponEffect.No006:
				sprite.spriteName = "st_icon07";
				break;
			case Samurai.App.Common.eWeaponEffect.No007:
				sprite.spriteName = "ck_fire001";
				break;
			case Samurai.App.Common.eWeaponEffect.No008:
				sprite.spriteName = "ck_water001";
				break;
			case Samurai.App.Common.eWeaponEffect.No009:
				sprite.spriteName = "ck_thunder001";
				break;
			case Samurai.App.Common.eWeaponEffect.No010:
				sprite.spriteName = "ck_wind001";
				break;
			case Samurai.App.Common.eWeaponEffect.No011:
				sprite.spriteName = "ck_light001";
				break;
			case Samurai.App.Common.eWeaponEffect.No012:
				sprite.spriteName = "ck_dark001";
				break;
			default:
				sprite.alpha = 0;
				break;
		}

	}
	/// <summary>
	/// タイプアイコンを表示
	/// </summary>
	public void SetTypeIcon (UISprite sprite,Samurai.App.Common.eWeaponType type)
	{
		// An unlisted weapon type changes nothing, so the sprite keeps whatever name it had
		// before.
		switch (type)
		{
			case Samurai.App.Common.eWeaponType.Sword:
				sprite.spriteName = "Weapon01";
				break;
			case Samurai.App.Common.eWeaponType.Axe:
				sprite.spriteName = "Weapon06";
				break;
			case Samurai.App.Common.eWeaponType.Spear:
				sprite.spriteName = "Weapon03";
				break;
			case Samurai.App.Common.eWeaponType.Bow:
				sprite.spriteName = "Weapon02";
				break;
			case Samurai.App.Common.eWeaponType.Gun:
				sprite.spriteName = "Weapon05";
				break;		
			case Samurai.App.Common.eWeaponType.Staff:
				sprite.spriteName = "Weapon04";
				break;
		}
		
	}
	/// <summary>
	/// 属性アイコンを表示
	/// </summary>
	public void SetElementIcon (UISprite sprite,Samurai.App.Common.eElement type)
	{
		// An unlisted element leaves the previous sprite name in place, unlike SetSkillIcon, which
		// hides the sprite.
		switch (type)
		{
		case Samurai.App.Common.eElement.Fire:
			sprite.spriteName = "ck_fire001";
			break;
		case Samurai.App.Common.eElement.Water:
			sprite.spriteName = "ck_water001";
			break;
		case Samurai.App.Common.eElement.Thunder:
			sprite.spriteName = "ck_thunder001";
			break;
		case Samurai.App.Common.eElement.Wind:
			sprite.spriteName = "ck_wind001";
			break;
		case Samurai.App.Common.eElement.Light:
			sprite.spriteName = "ck_light001";
			break;		
		case Samurai.App.Common.eElement.Dark:
			sprite.spriteName = "ck_dark001";
			break;
		}
		
	}
}
