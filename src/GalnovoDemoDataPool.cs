using UnityEngine;
using Samurai;
using Samurai.App.Common;
using Galnovo.Demo.StringExtensions;

/// <summary>
/// Static hand-off between scenes: the sending scene fills these before loading, and the receiving
/// scene reads them. Nothing is cleared automatically, so old values stay until they are
/// overwritten.
/// </summary>
public class GalnovoDemoDataPool
{
    /// <summary>
    /// サムライパワーアップ素材
    /// </summary>
    public static eSamurai[] SamuraiPowerup_Materials;

    /// <summary>
    /// サムライパワーアップ入力元
    /// </summary>
    public static cSamurai SamuraiPowerup_PreParam;
    /// <summary>
    /// サムライパワーアップ結果
    /// </summary>
    public static cSamurai SamuraiPowerup_NewParam;
    /// <summary>
    /// サムライパワーアップ大成功
    /// </summary>
    public static bool SamuraiPowerup_GreatSuccess;
    /// <summary>
    /// サムライパワーアップレベルカンスト
    /// </summary>
    public static bool SamuraiPowerup_IsLevelMax;
    /// <summary>
    /// サムライパワーアップくノ一ID
    /// </summary>
    public static eKunoichi SamuraiPowerup_KunoichiID;
    /// <summary>
    /// サムライパワーアップくノ一IDリスト
    /// </summary>
    public static uint[] SamuraiPowerup_KunoichiIDArray;
    /// <summary>
    /// サムライパワーアップくノ一スキルID
    /// </summary>
    public static eKunoichiSkill SamuraiPowerup_KunoichiSkillID;

    /// <summary>
    /// サムライ進化素材
    /// </summary>
    public static eSamurai[] SamuraiRarityup_Materials;
    /// <summary>
    /// サムライ進化入力元
    /// </summary>
    public static cSamurai SamuraiRarityup_PreParam;
    /// <summary>
    /// サムライ進化結果
    /// </summary>
    public static cSamurai SamuraiRarityup_NewParam;

    /// <summary>
    /// 武器パワーアップ素材
    /// </summary>
    public static eWeapon[] WeaponPowerup_Materials;
    /// <summary>
    /// 武器パワーアップ入力元
    /// </summary>
    public static cWeapon WeaponPowerup_PreParam;
    /// <summary>
    /// 武器パワーアップ結果
    /// </summary>
    public static cWeapon WeaponPowerup_NewParam;
    /// <summary>
    /// Marks a great success on a weapon power-up, in the same way as the samurai flag above.
    /// </summary>
    public static bool WeaponPowerup_GreatSuccess;
    /// <summary>
    /// くノ一IDリスト
    /// </summary>
    public static uint[] WeaponPowerup_KunoichiIDArray;
    /// <summary>
    /// くノ一スキルID
    /// </summary>
    public static eKunoichiSkill WeaponPowerup_KunoichiSkillID;

    /// <summary>
    /// 武器パワーアップ後素材
    /// </summary>
    public static cWeapon[] WeaponPowerup_PowerupMaterials;

    /// <summary>
    /// 武器開発素材
    /// </summary>
    public static eWeaponProgressItem[] WeaponProgress_Materials;
    /// <summary>
    /// 武器開発入力元
    /// </summary>
    public static cWeapon WeaponProgress_PreParam;
    /// <summary>
    /// 武器開発結果
    /// </summary>
    public static cWeapon WeaponProgress_NewParam;

    /// <summary>
    /// 武器強化素材
    /// </summary>
    public static cItem[] WeaponDrill_Materials;
    /// <summary>
    /// 武器強化入力元
    /// </summary>
    public static cWeapon WeaponDrill_NewParam;

    /// <summary>
    /// 武器修理ID
    /// </summary>
    public static eWeapon[] WeaponRepair_ID;
    /// <summary>
    /// 武器修理結果
    /// </summary>
    public static bool[] WeaponRepair_Success;
    /// <summary>
    /// 武器修理武器一覧
    /// </summary>
    public static cWeapon[] WeaponRepair_Weapons;

    /// <summary>
    /// サムライガチャで入手したユニットのID
    /// </summary>
    public static eSamurai[] SamuraiGacha_UnitID;
    /// <summary>
    /// 新規フラグ
    /// </summary>
    public static bool[] SamuraiGacha_IsNew;
    /// <summary>
    /// サムライガチャの引いた番号（通常は0~7、指名 or 天井の場合は0）
    /// 10連の場合は0~29
    /// </summary>
    public static int[] SamuraiGacha_SequenceID;
    /// <summary>
    /// 武器ガチャカテゴリ
    /// </summary>
    public static eItemCategory[] weaponGacha_Category;
    /// <summary>
    /// 武器ガチャアイテムID
    /// </summary>
    public static int[] weaponGacha_ItemId;
    /// <summary>
    /// 武器ガチャ新規？
    /// </summary>
    public static bool[] weaponGacha_IsNew;
    /// <summary>
    /// アイテムガチャカテゴリ
    /// </summary>
    public static eItemCategory[] ItemGacha_Category;
    /// <summary>
    /// アイテムガチャアイテムID
    /// </summary>
    public static int[] ItemGacha_ItemId;
    /// <summary>
    /// アイテムガチャ新規？
    /// </summary>
    public static bool[] ItemGacha_IsNew;
    /// <summary>
    /// アイテムガチャ数
    /// </summary>
    public static int[] ItemGacha_Count;
    /// <summary>
    /// ガチャカテゴリの種別
    /// </summary>
    public enum eGachaCategory
    {
        None = 0,   //不明
        SamuraiSingle,  //サムライガチャ
        SamuraiContinuity,  //サムライ連ガチャ
        FreePoint,  //フリーガチャ
    }
    public static eGachaCategory Gacha_Category;

}
