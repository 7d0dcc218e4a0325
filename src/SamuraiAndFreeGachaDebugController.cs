/*
 * Fills unset static fields of GalnovoDemoDataPool with fallback data set in the inspector, so a
 * gacha sequence can play without data supplied by the game. Init first checks the gacha category,
 * then the item categories, item IDs and new-item flags. Each is filled only while it is still
 * None or null, and a warning is logged for each gap. The later checks read the category that the
 * first step may have just written, so the order of the blocks matters.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using UnityEngine;

using Galnovo.Demo;
using Galnovo.Demo.SamuraiAndFreeGacha;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;

/// <summary>
/// サムライ＆無料ポイントガチャのデバッグ起動時制御クラス
/// ゲームからの呼び出し時にPoolにデータが無い場合は以下のデータを参照する。
/// タイトルシーンから直接スタートした際等、サムライガチャのシーケンスデータが無く提供割合で演出作成する必要がある場合
/// 無料ガチャからサムライ演出が見たい場合、無料ガチャ用にPoolデータを取得していなければ以下を参照して演出作成する・・・
/// </summary>
public class SamuraiAndFreeGachaDebugController : Samurai.aMb
{
	/// <summary>
	/// Read-only outside this component through debugSwquenceMode.
	/// </summary>
	[SerializeField][TooltipAttribute("デバッグ用シーケンスを使用するか？")]
	private bool m_debugSwquenceMode;

	/// <summary>
	/// デバッグ用でシーケンスを再生するか？
	/// <para>true:する false:しない</para>
	/// </summary>
	public bool debugSwquenceMode
	{
		get
		{
			return m_debugSwquenceMode;
		}
	}

	//──────────────────────────────────────────────────────────────────────
	[Header("─────────────────────────────────────────────────────────────────")]
	[SerializeField][TooltipAttribute("プレビューで再生されるガチャ種")]
	private GalnovoDemoDataPool.eGachaCategory m_debugGachaCategory = GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity;

	/// <summary>
	/// ガチャ種
	/// <para>有料単発ガチャ・無料ポイントガチャ・有料連続ガチャ？・イベントガチャ？</para>
	/// </summary>
	public GalnovoDemoDataPool.eGachaCategory debugGachaCategory
	{
		// The default is SamuraiContinuity, and Init writes this value into the pool when the
		// pool's category is None.
		get
		{
			return m_debugGachaCategory;
		}
	}

	//──────────────────────────────────────────────────────────────────────
	[SerializeField][TooltipAttribute("サムライガチャシーケンス指定")]
	//サムライガチャのみの機能
	//∇----サムライガチャのシーケンス種一覧----∇
	private List<eSamuraiSequenceType> m_debugSequenceTypeList =
	new List<eSamuraiSequenceType>()
	{
		eSamuraiSequenceType.Type1,
		eSamuraiSequenceType.Type2,
		eSamuraiSequenceType.Type3,
		eSamuraiSequenceType.Type4,
		eSamuraiSequenceType.Type5,
		eSamuraiSequenceType.Type6,
		eSamuraiSequenceType.Type7,
		eSamuraiSequenceType.Type8,
		eSamuraiSequenceType.Type9,
		eSamuraiSequenceType.Type10,
		eSamuraiSequenceType.Type11,
		eSamuraiSequenceType.Type12,
		eSamuraiSequenceType.Type13,
		eSamuraiSequenceType.Type14,
		eSamuraiSequenceType.Type15,
		eSamuraiSequenceType.Type16,
	};
	/// <summary>
	/// サムライガチャシーケンス指定
	/// <para>サムライガチャのみの機能</para>
	/// </summary>
	public List<eSamuraiSequenceType> debugSequenceTypeList
	{
		// Holds Type1 through Type16 by default. Init does not use it; it is read only through
		// this property.
		get
		{
			return m_debugSequenceTypeList;
		}
	}
	//──────────────────────────────────────────────────────────────────────
	[TooltipAttribute("獲得景品ID")]
	[SerializeField]
	private int[] m_debugSamuraiGachaPrizeIdList =
	{
		//サムライガチャで公開する報酬IDは１６個固定です。ダメ絶対。
		15, 115, 107, 82, 62, 131, 129, 40,
		138, 129, 62, 131, 82, 138, 82, 150,
	};
	//──────────────────────────────────────────────────────────────────────
	[SerializeField][TooltipAttribute("初獲得フラグ")]
	private bool[] m_debugItemIsNewList = new bool[16];
	//──────────────────────────────────────────────────────────────────────
	[TooltipAttribute("獲得景品ID")]
	[SerializeField]
	private int[] m_debugFreePointGachaPrizeIdList =
	{
		1,1,1,1,1,1,1,1,1,1
	};
	//──────────────────────────────────────────────────────────────────────
	[TooltipAttribute("獲得景品カテゴリー")]
	[SerializeField]
	[Header("無料ポイントガチャ対応カテゴリ：Mobile,Equip,Material,Parts,Weapon,Samurai,WeaponProgress")]
	private eItemCategory[] m_debugFreePointPrizeCategoryList =
	{
		eItemCategory.Parts,
		eItemCategory.Mobile,
		eItemCategory.Equip,
		eItemCategory.Material,
		eItemCategory.Weapon,
		eItemCategory.Samurai,
		eItemCategory.WeaponProgress,
		eItemCategory.WeaponProgress,
		eItemCategory.WeaponProgress,
		eItemCategory.WeaponProgress,
	};

	/// <summary>
	/// 無料ポイントガチャの獲得景品カテゴリー
	/// </summary>
	public eItemCategory[] debugFreePointPrizeCategoryList
	{
		// Init passes this array to the pool only for the FreePoint category. By default it has
		// ten entries, the same count as m_debugFreePointGachaPrizeIdList.
		get
		{
			return m_debugFreePointPrizeCategoryList;
		}
	}
	//──────────────────────────────────────────────────────────────────────
	/// <summary>
	/// 初期化
	/// <para></para>
	/// <para>ゲームでシーケンス呼び出した際のデバッグデータ初期化</para>
	/// </summary>
	public IEnumerator Init()
	{
		//──────────────────────────────────────────────────────────────────────
		//──────────────────────────────────────────────────────────────────────
		if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.None)
		{
			// Filling the category first means the later blocks switch on a real category. For
			// example, a pool left at None becomes SamuraiContinuity with the default inspector
			// value.
			GalnovoDemoDataPool.Gacha_Category = debugGachaCategory;
			Samurai.Debug.LogWarning(name + " error : GalnovoDemoDataPool.Gacha_Category is not found");
		}
		//──────────────────────────────────────────────────────────────────────
		//──────────────────────────────────────────────────────────────────────
		if (GalnovoDemoDataPool.ItemGacha_Category == null)
		{
			// The category can still be None here only if the inspector value is None, because the
			// block above has already replaced a None in the pool.
			if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.None)
			{
				Samurai.Debug.LogError("error : GalnovoDemoDataPool.eGachaCategory.None:");
			}
			else if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.FreePoint)
			{
				// Only FreePoint gets fallback item categories. For the Samurai categories,
				// ItemGacha_Category stays null.
				GalnovoDemoDataPool.ItemGacha_Category = m_debugFreePointPrizeCategoryList;
			}
			// This warning is logged whenever the field was null, whether or not anything was
			// filled in.
			Samurai.Debug.LogWarning(name + " error : GalnovoDemoDataPool.ItemGacha_Category is not found");
		}
		//──────────────────────────────────────────────────────────────────────
		//──────────────────────────────────────────────────────────────────────
		if (GalnovoDemoDataPool.ItemGacha_ItemId == null)
		{
			// Both Samurai categories share the same sixteen-ID array, and FreePoint uses the
			// ten-ID array. Any other category leaves ItemGacha_ItemId null, although the warning
			// below is still logged.
			switch (GalnovoDemoDataPool.Gacha_Category)
			{
				case GalnovoDemoDataPool.eGachaCategory.SamuraiSingle:
					GalnovoDemoDataPool.ItemGacha_ItemId = m_debugSamuraiGachaPrizeIdList;
					break;
				case GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity:
					GalnovoDemoDataPool.ItemGacha_ItemId = m_debugSamuraiGachaPrizeIdList;
					break;
				case GalnovoDemoDataPool.eGachaCategory.FreePoint:
					GalnovoDemoDataPool.ItemGacha_ItemId = m_debugFreePointGachaPrizeIdList;
					break;
			}
			Samurai.Debug.LogWarning(name + " error : GalnovoDemoDataPool.ItemGacha_ItemId is not found");
		}
		//──────────────────────────────────────────────────────────────────────
		//──────────────────────────────────────────────────────────────────────
		if (GalnovoDemoDataPool.ItemGacha_IsNew == null)
		{
			// The flags are filled whatever the category. The default array has 16 entries, and
			// each starts false.
			GalnovoDemoDataPool.ItemGacha_IsNew = debugItemIsNewList;
			Samurai.Debug.LogWarning(name + " error : GalnovoDemoDataPool.ItemGacha_IsNew is not found");
		}
		// Yields once, so a caller running Init as a coroutine resumes on the next frame after all
		// fills are done.
		yield return null;
	}
	/// <summary>
	/// Exposes the same array that Init writes into the pool when ItemGacha_IsNew is null.
	/// </summary>
	public bool[] debugItemIsNewList
	{
		get
		{
			return m_debugItemIsNewList;
		}
	}
}
