using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// Values are positional, so adding, removing or reordering any member shifts every later
	/// number. Through Max the numbers run 0 to 301 with no gaps.
	/// </summary>
	public enum eBattleStatusTarget
	{
		None,          ///< 無し

		/// <summary>
		/// The stat and rate targets take values 1 to 28. _Atk is 1 and _CPMax is 28.
		/// </summary>
		_Atk,          ///< 攻撃力
		_Def,          ///< 防御力
		_MAtk,         ///< 精神力
		_MDef,         ///< 抵抗力
		_Agi,          ///< 素早さ
		_Protection,   ///< 加護
		_Faith,        ///< 信頼
		_Care,         ///< 貢献
		_Sp_Atk,       ///< 特攻率
		_Sp_Def,       ///< 特防率
		_Sp_MAtk,      ///< 特魔率
		_Sp_MDef,      ///< 特抗率
		_Damage_Physical, ///< 物理ダメージ率 
		_Damage_Magic,    ///< 魔法ダメージ率
		_Damage_Fire,       ///< 属性ダメージ率：火
		_Damage_Water,      ///< 属性ダメージ率：水
		_Damage_Thunder,    ///< 属性ダメージ率：雷
		_Damage_Wind,       ///< 属性ダメージ率：風
		_Damage_Light,      ///< 属性ダメージ率：光
		_Damage_Dark,       ///< 属性ダメージ率：闇
		/// <summary>
		/// The _RDmg_ rate targets are 21 and 22. They are separate from the per-attribute _Damage_
		/// targets (13 to 20).
		/// </summary>
		_RDmg_Physical,              ///<                                 割合
		_RDmg_Magic,              ///<                                 割合
		_AgeParamRate,  ///< 状態異常のレベル:老化                       割合
		_AngryParamUpRate, ///< 状態異常のレベル:激怒                    割合
		_AngryParamDownRate, ///< 状態異常のレベル:激怒                    割合
		_IncapacitateParamRate, ///< 状態異常のレベル:戦闘不能             割合
		/// <summary>
		/// _HPMax and _CPMax are marked as fixed amounts (固). The neighbouring targets are marked
		/// as rates (割合).
		/// </summary>
		_HPMax,         ///< HPの最大値                                   固
		_CPMax,         ///< CPの最大値                                   固

		/// 「ダメージを回復に変更」
		_RPlsDmg_ENone,            ///< 属性回復：無し                          割合
		/// <summary>
		/// Each of the five response blocks has the same 15-slot layout: ENone, six elements,
		/// Almighty, WNone, then six weapons. The blocks start at 29, 44, 59, 74 and 89, so
		/// _RPlsDmg_Fire is 30.
		/// </summary>
		_RPlsDmg_Fire,             ///< 属性回復：火                          割合
		_RPlsDmg_Water,            ///< 属性回復：水                          割合
		_RPlsDmg_Thunder,            ///< 属性回復：雷                          割合
		_RPlsDmg_Wind,            ///< 属性回復：風                          割合
		_RPlsDmg_Light,            ///< 属性回復：光                          割合
		_RPlsDmg_Dark,            ///< 属性回復：闇                          割合
		_RPlsDmg_Almighty,            ///< 属性回復：恒炎                          割合
		_RPlsDmg_WNone,            ///< 武器属性回復：無し                          割合
		_RPlsDmg_Sword,            ///< 武器属性回復：刀                          割合
		_RPlsDmg_Axe,            ///< 武器属性回復：斧                          割合
		_RPlsDmg_Spear,            ///< 武器属性回復：槍                          割合
		_RPlsDmg_Bow,            ///< 武器属性回復：弓                          割合
		_RPlsDmg_Gun,            ///< 武器属性回復：銃                          割合
		_RPlsDmg_Staff,            ///< 武器属性回復：杖                          割合

		/// 「ダメージを無効」
		_RMnsDmg_ENone,            ///< 属性無効：無し                          割合
		/// <summary>
		/// This block runs 44 to 58. It keeps the same slot order as the recovery block, so a given
		/// attribute sits at the same offset in every block.
		/// </summary>
		_RMnsDmg_Fire,             ///< 属性無効：火                          割合
		_RMnsDmg_Water,            ///< 属性無効：水                          割合
		_RMnsDmg_Thunder,            ///< 属性無効：雷                          割合
		_RMnsDmg_Wind,            ///< 属性無効：風                          割合
		_RMnsDmg_Light,            ///< 属性無効：光                          割合
		_RMnsDmg_Dark,            ///< 属性無効：闇                          割合
		_RMnsDmg_Almighty,            ///< 属性無効：恒炎                          割合
		_RMnsDmg_WNone,            ///< 武器属性無効：無し                          割合
		_RMnsDmg_Sword,            ///< 武器属性無効：刀                          割合
		_RMnsDmg_Axe,            ///< 武器属性無効：斧                          割合
		_RMnsDmg_Spear,            ///< 武器属性無効：槍                          割合
		_RMnsDmg_Bow,            ///< 武器属性無効：弓                          割合
		_RMnsDmg_Gun,            ///< 武器属性無効：銃                          割合
		_RMnsDmg_Staff,            ///< 武器属性無効：杖                          割合

		/// 「ダメージを吸収に変更」
		_RAbsDmg_ENone,            ///< 属性吸収：無し                          割合
		/// <summary>
		/// This block runs 59 to 73. For example, _RAbsDmg_Gun is 59 + 13 = 72.
		/// </summary>
		_RAbsDmg_Fire,             ///< 属性吸収：火                          割合
		_RAbsDmg_Water,            ///< 属性吸収：水                          割合
		_RAbsDmg_Thunder,            ///< 属性吸収：雷                          割合
		_RAbsDmg_Wind,            ///< 属性吸収：風                          割合
		_RAbsDmg_Light,            ///< 属性吸収：光                          割合
		_RAbsDmg_Dark,            ///< 属性吸収：闇                          割合
		_RAbsDmg_Almighty,            ///< 属性吸収：恒炎                          割合
		_RAbsDmg_WNone,            ///< 武器属性吸収：無し                          割合
		_RAbsDmg_Sword,            ///< 武器属性吸収：刀                          割合
		_RAbsDmg_Axe,            ///< 武器属性吸収：斧                          割合
		_RAbsDmg_Spear,            ///< 武器属性吸収：槍                          割合
		_RAbsDmg_Bow,            ///< 武器属性吸収：弓                          割合
		_RAbsDmg_Gun,            ///< 武器属性吸収：銃                          割合
		_RAbsDmg_Staff,            ///< 武器属性吸収：杖                          割合

		/// 「ダメージを反射に変更」
		_RRefDmg_ENone,            ///< 属性反射：無し                          割合
		/// <summary>
		/// This block runs 74 to 88 and follows the same 15-slot order.
		/// </summary>
		_RRefDmg_Fire,             ///< 属性反射：火                          割合
		_RRefDmg_Water,            ///< 属性反射：水                          割合
		_RRefDmg_Thunder,            ///< 属性反射：雷                          割合
		_RRefDmg_Wind,            ///< 属性反射：風                          割合
		_RRefDmg_Light,            ///< 属性反射：光                          割合
		_RRefDmg_Dark,            ///< 属性反射：闇                          割合
		_RRefDmg_Almighty,            ///< 属性反射：恒炎                          割合
		_RRefDmg_WNone,            ///< 武器属性反射：無し                          割合
		_RRefDmg_Sword,            ///< 武器属性反射：刀                          割合
		_RRefDmg_Axe,            ///< 武器属性反射：斧                          割合
		_RRefDmg_Spear,            ///< 武器属性反射：槍                          割合
		_RRefDmg_Bow,            ///< 武器属性反射：弓                          割合
		_RRefDmg_Gun,            ///< 武器属性反射：銃                          割合
		_RRefDmg_Staff,            ///< 武器属性反射：杖                          割合

		/// 属性ダメージ減算
		_RDwn_ENone,            ///< 属性ダメージ減算：無し                          割合
		/// <summary>
		/// This block runs 89 to 103. It is the last of the five parallel 15-slot blocks.
		/// </summary>
		_RDwn_Fire,             ///< 属性ダメージ減算：火                          割合
		_RDwn_Water,            ///< 属性ダメージ減算：水                          割合
		_RDwn_Thunder,            ///< 属性ダメージ減算：雷                          割合
		_RDwn_Wind,            ///< 属性ダメージ減算：風                          割合
		_RDwn_Light,            ///< 属性ダメージ減算：光                          割合
		_RDwn_Dark,            ///< 属性ダメージ減算：闇                          割合
		_RDwn_Almighty,            ///< 属性ダメージ減算：恒炎                          割合
		_RDwn_WNone,            ///< 武器属性ダメージ減算：無し                          割合
		_RDwn_Sword,            ///< 武器属性ダメージ減算：刀                          割合
		_RDwn_Axe,            ///< 武器属性ダメージ減算：斧                          割合
		_RDwn_Spear,            ///< 武器属性ダメージ減算：槍                          割合
		_RDwn_Bow,            ///< 武器属性ダメージ減算：弓                          割合
		_RDwn_Gun,            ///< 武器属性ダメージ減算：銃                          割合
		_RDwn_Staff,            ///< 武器属性ダメージ減算：杖                          割合

		/// 状態異常割合
		_RCond_Incapacitate, ///< 戦闘不能                                     割合（率）
		_RCond_Confuse,  ///< 混乱                                     割合（率）
		_RCond_Ban_Physical,   ///< 物理封                                       割合（率）
		_RCond_Ban_Magic,   ///< 魔法封                                       割合（率）
		_RCond_Poison,   ///< 猛毒                                         割合（率）
		_RCond_HeavyPoison, ///< 壊疽                                         割合（率）
		_RCond_Fear,  ///< 恐怖                                         割合（率）
		_RCond_Debility,   ///< 衰弱                                         割合（率）
		_RCond_Age,  ///< 老化                                         割合（率）
		_RCond_Angry,   ///< 激怒                                         割合（率）

		/// ダメージ時に
		_AddWeakENone,   ///< 属性ダメージの弱点をつく
		_AddWeakFire,    ///< 属性ダメージの弱点をつく：火
		_AddWeakWater,   ///< 属性ダメージの弱点をつく：水
		_AddWeakThunder,   ///< 属性ダメージの弱点をつく：雷
		_AddWeakWind,   ///< 属性ダメージの弱点をつく：風
		_AddWeakLight,   ///< 属性ダメージの弱点をつく：光
		_AddWeakDark,   ///< 属性ダメージの弱点をつく：闇
		_AddWeakAlmighty,   ///< 属性ダメージの弱点をつく：恒炎
		_AddWeakWNone,   ///< 属性ダメージの弱点をつく：なし
		_AddWeakSword,   ///< 属性ダメージの弱点をつく：刀
		_AddWeakAxe,   ///< 属性ダメージの弱点をつく：斧
		_AddWeakSpear,   ///< 属性ダメージの弱点をつく：槍
		_AddWeakBow,   ///< 属性ダメージの弱点をつく：弓
		_AddWeakGun,   ///< 属性ダメージの弱点をつく：銃
		_AddWeakStaff,   ///< 属性ダメージの弱点をつく：杖

		/// ガード時に死亡判定を使用する。
		_GuardKillENone,   ///< 属性ガードで死亡判定を使用する
		_GuardKillFire,    ///< 属性ガードで死亡判定を使用する：火
		_GuardKillWater,   ///< 属性ガードで死亡判定を使用する：水
		_GuardKillThunder,   ///< 属性ガードで死亡判定を使用する：雷
		_GuardKillWind,   ///< 属性ガードで死亡判定を使用する：風
		_GuardKillLight,   ///< 属性ガードで死亡判定を使用する：光
		_GuardKillDark,   ///< 属性ガードで死亡判定を使用する：闇
		_GuardKillAlmighty,   ///< 属性ガードで死亡判定を使用する：恒炎
		_GuardKillWNone,   ///< 属性ガードで死亡判定を使用する：なし
		_GuardKillSword,   ///< 属性ガードで死亡判定を使用する：刀
		_GuardKillAxe,   ///< 属性ガードで死亡判定を使用する：斧
		_GuardKillSpear,   ///< 属性ガードで死亡判定を使用する：槍
		_GuardKillBow,   ///< 属性ガードで死亡判定を使用する：弓
		_GuardKillGun,   ///< 属性ガードで死亡判定を使用する：銃
		_GuardKillStaff,   ///< 属性ガードで死亡判定を使用する： 杖

		/// <summary>
		/// _DebilityDamage is 144. It is marked as a fixed damage amount, unlike the rate targets
		/// before it.
		/// </summary>
		_DebilityDamage,   ///< 衰弱状態の固定ダメージ

		/// <summary>
		/// 145 and 146 are the last used targets. They are followed directly by _Reserve147.
		/// </summary>
		_RDmg_InvalidPhysical,   ///< 物理攻撃無効
		_RDmg_InvalidMagic,   ///< 魔法攻撃無効

		/// 予備
		_Reserve147,
		_Reserve148,
		_Reserve149,
		_Reserve150,
		_Reserve151,
		_Reserve152,
		_Reserve153,
		_Reserve154,
		_Reserve155,
		_Reserve156,
		_Reserve157,
		_Reserve158,
		_Reserve159,
		_Reserve160,
		_Reserve161,
		_Reserve162,
		_Reserve163,
		_Reserve164,
		_Reserve165,
		_Reserve166,
		_Reserve167,
		_Reserve168,
		_Reserve169,
		_Reserve170,
		_Reserve171,
		_Reserve172,
		_Reserve173,
		_Reserve174,
		_Reserve175,
		_Reserve176,
		_Reserve177,
		_Reserve178,
		_Reserve179,
		_Reserve180,

		/// デバッグ用
		_Debug1, _Debug2, _Debug3, _Debug4, _Debug5, _Debug6, _Debug7, _Debug8, _Debug9, _Debug10,
		_Debug11, _Debug12, _Debug13, _Debug14, _Debug15, _Debug16, _Debug17, _Debug18, _Debug19, _Debug20,

		/// <summary>
		/// This second reserve range runs 201 to 300. As before, each name matches its value.
		/// </summary>
		_Reserve201, _Reserve202, _Reserve203, _Reserve204, _Reserve205, _Reserve206, _Reserve207, _Reserve208, _Reserve209, _Reserve210,
		_Reserve211, _Reserve212, _Reserve213, _Reserve214, _Reserve215, _Reserve216, _Reserve217, _Reserve218, _Reserve219, _Reserve220,
		_Reserve221, _Reserve222, _Reserve223, _Reserve224, _Reserve225, _Reserve226, _Reserve227, _Reserve228, _Reserve229, _Reserve230,
		_Reserve231, _Reserve232, _Reserve233, _Reserve234, _Reserve235, _Reserve236, _Reserve237, _Reserve238, _Reserve239, _Reserve240,
		_Reserve241, _Reserve242, _Reserve243, _Reserve244, _Reserve245, _Reserve246, _Reserve247, _Reserve248, _Reserve249, _Reserve250,
		_Reserve251, _Reserve252, _Reserve253, _Reserve254, _Reserve255, _Reserve256, _Reserve257, _Reserve258, _Reserve259, _Reserve260,
		_Reserve261, _Reserve262, _Reserve263, _Reserve264, _Reserve265, _Reserve266, _Reserve267, _Reserve268, _Reserve269, _Reserve270,
		_Reserve271, _Reserve272, _Reserve273, _Reserve274, _Reserve275, _Reserve276, _Reserve277, _Reserve278, _Reserve279, _Reserve280,
		_Reserve281, _Reserve282, _Reserve283, _Reserve284, _Reserve285, _Reserve286, _Reserve287, _Reserve288, _Reserve289, _Reserve290,
		_Reserve291, _Reserve292, _Reserve293, _Reserve294, _Reserve295, _Reserve296, _Reserve297, _Reserve298, _Reserve299, _Reserve300,

		// ★ここは序数固定　絶対に途中に入れてはならない
		Max,

		_None = None,
	}
}
