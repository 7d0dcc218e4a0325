/*
 * Holds the shared lookup data for the samurai and free gacha demo: inspector-set rate arrays
 * keyed by rarity, orb color and amulet color, plus static tables of shikigami patterns, mirror
 * effect color runs and sequence ID lists. Start() puts the serialized arrays into jagged tables,
 * where the outer index picks the case, and fills the static lists only when they are empty. Other
 * code reads everything through the getters, which return the stored list and array objects
 * themselves, so a change made through one is seen by every reader. Until Start has run, each row
 * of the jagged tables is null.
 */
using System.Collections.Generic;
using UnityEngine;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;
using Samurai;
using Galnovo.Demo;

namespace Galnovo.Demo.SequenceData
{
	public class SamuraiAndFreeGachaSequenceData : aMb
	{
		/// <summary>
		/// The five per-rarity arrays become rows 0 to 4 of mSequenceRateList in Start, so ★ maps
		/// to row 0 and ★★★★★ to row 4.
		/// </summary>
		[Header("★のシーケンスタイプ抽選設定"),Tooltip("Rare1のシーケンス抽選率")]
		[SerializeField]
		int[] sequenceTypeRateListRare1;

		[Header("★★のシーケンスタイプ抽選設定"),Tooltip("Rare2のシーケンス抽選率")]
		[SerializeField]
		int[] sequenceTypeRateListRare2;

		[Header("★★★のシーケンスタイプ抽選設定"),Tooltip("Rare3のシーケンス抽選率")]
		[SerializeField]
		int[] sequenceTypeRateListRare3;

		[Header("★★★★のシーケンスタイプ抽選設定"),Tooltip("Rare4のシーケンス抽選率")]
		[SerializeField]
		int[] sequenceTypeRateListRare4;

		[Header("★★★★★のシーケンスタイプ抽選設定"),Tooltip("Rare5のシーケンス抽選率")]
		[SerializeField]
		int[] sequenceTypeRateListRare5;

		/// <summary>
		/// Per the header, elements follow [NonColor,Blue,Gold,Red]; Start places these four arrays
		/// in mAmuletColorRateList in that same order, keyed by orb color.
		/// </summary>
		[Header("珠色に依存した札色抽選レートリスト[NonColor,Blue,Gold,Red]"),Tooltip("札色抽選レート：珠が無色の場合")]
		[SerializeField]
		int[] mAmuletColorRateListNonColor;

		[Tooltip("札色抽選レート：珠が青の場合")]
		[SerializeField]
		int[] mAmuletColorRateListBlue;

		[Tooltip("札色抽選レート：珠が金の場合")]
		[SerializeField]
		int[] mAmuletColorRateListGold;

		[Tooltip("札色抽選レート：珠が赤の場合")]
		[SerializeField]
		int[] mAmuletColorRateListRed;

		/// <summary>
		/// Start stores these six arrays in mOrbColorRateList as Failure 0, NonColor 1, Blue 2,
		/// Gold 3, Red 4, NA 5, so the row index is the shikigami color case.
		/// </summary>
		[Header("式神色に依存した珠色抽選レートリスト[NonColor,Blue,Gold,Red,]"),Tooltip("珠色抽選レート：Failureの場合")]
		[SerializeField]
		int[] mOrbColorRateListFailure;

		[Tooltip("珠色抽選レート：NonColorの場合")]
		[SerializeField]
		int[] mOrbColorRateListNonColor;

		[Tooltip("珠色抽選レート：Blueの場合")]
		[SerializeField]
		int[] mOrbColorRateListBlue;

		[Tooltip("珠色抽選レート：Goldの場合")]
		[SerializeField]
		int[] mOrbColorRateListGold;

		[Tooltip("珠色抽選レート：Redの場合")]
		[SerializeField]
		int[] mOrbColorRateListRed;

		[Tooltip("珠色抽選レート：NAの場合")]
		[SerializeField]
		int[] mOrbColorRateListNa;

		/// <summary>
		/// 札種類抽選レートリスト
		/// </summary>
		List< List< int > > mAmuletTypeRateList      = new List< List< int > >();

		/// <summary>
		/// シーケンスレートリスト
		/// </summary>
		int[][]             mSequenceRateList        = new int[5][];

		/// <summary>
		/// 札色抽選レートのリスト.
		/// </summary>
		int[][]             mAmuletColorRateList     = new int[4][];

		/// <summary>
		/// 珠色抽選レートのリスト.
		/// </summary>
		int[][]             mOrbColorRateList        = new int[6][];


		/// <summary>
		/// Unity calls Start once, before the first Update; the rate tables are therefore empty of
		/// data until this has run.
		/// </summary>
		void Start()
		{
			Samurai.Debug.Log(StringExtensions.GalnovoDemoStringExtensions.LimeGreen("ガチャ共通データ初期化"));
			// The row order set here is the lookup key; reordering these assignments changes which
			// orb color gets which amulet color rates.
			mAmuletColorRateList[0] = mAmuletColorRateListNonColor;
			mAmuletColorRateList[1] = mAmuletColorRateListBlue;
			mAmuletColorRateList[2] = mAmuletColorRateListGold;
			mAmuletColorRateList[3] = mAmuletColorRateListRed;

			mOrbColorRateList[0] = mOrbColorRateListFailure;
			mOrbColorRateList[1] = mOrbColorRateListNonColor;
			mOrbColorRateList[2] = mOrbColorRateListBlue;
			mOrbColorRateList[3] = mOrbColorRateListGold;
			mOrbColorRateList[4] = mOrbColorRateListRed;
			mOrbColorRateList[5] = mOrbColorRateListNa;


			// The pattern list is static, so a second instance finds Count above zero and skips
			// the fill, which keeps the patterns from being added twice.
			if(gShikiGamiPatternList.Count == 0)
			{
				// Sixteen patterns of ten entries each; positions 2 to 7 are always
				// Sh,Ko,Ry,Sh,Ko,Ry, and only the first two and last two positions differ between
				// patterns.
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.NA,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.NA,eSg.NA});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.NA,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Sh});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.NA,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Sh});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.NA,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Ko,eSg.Ko});

				gShikiGamiPatternList.Add(new List<eSg>(){eSg.Sh,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Sh});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.Sh,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Ko,eSg.Ko});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.Sh,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Ry,eSg.Ry});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.Ko,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Ko,eSg.Ko});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.Ko,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Ry,eSg.Ry});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.Ry,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Ry,eSg.Ry});

				gShikiGamiPatternList.Add(new List<eSg>(){eSg.NA,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Sh});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.NA,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Ko,eSg.Ko});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.NA,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Ko,eSg.Ko});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.NA,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Ry,eSg.Ry});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.Sh,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Ko,eSg.Ko});
				gShikiGamiPatternList.Add(new List<eSg>(){eSg.Sh,eSg.NA,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Sh,eSg.Ko,eSg.Ry,eSg.Ry,eSg.Ry});
			}
			
			// Sixteen color runs, ten under the first label and six under the second; the runs are
			// two to four entries long, so readers must go by each list's Count.
			if(gMirrorEffectTypeList.Count == 0)
			{
				//恐れ札演出.
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.NonColor,eMe.Failure  ,eMe.NonColor});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.NonColor,eMe.Blue     ,eMe.Blue});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.NonColor,eMe.Failure  ,eMe.Blue   ,eMe.Blue});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.NonColor,eMe.Blue     ,eMe.Gold   ,eMe.Gold});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.Blue    ,eMe.Failure  ,eMe.Blue});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.Blue    ,eMe.Failure  ,eMe.Gold   ,eMe.Gold});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.Blue    ,eMe.Gold     ,eMe.Red});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.Gold    ,eMe.Failure  ,eMe.Gold});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.Gold    ,eMe.Failure  ,eMe.Red});
				// The only two-entry run, starting and ending on Red.
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.Red     ,eMe.Red});

				//当たり札演出.
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.NonColor,eMe.Failure  ,eMe.Blue});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.NonColor,eMe.Blue     ,eMe.Gold});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.NonColor,eMe.Failure  ,eMe.Blue   ,eMe.Gold});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.NonColor,eMe.Blue     ,eMe.Gold   ,eMe.Red});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.Blue    ,eMe.Failure  ,eMe.Gold});
				gMirrorEffectTypeList.Add(new List<eMe>(){eMe.Blue    ,eMe.Failure  ,eMe.Gold   ,eMe.Red});
			}
			
			// Same empty-check as the other static lists, so entries are not doubled when the
			// component starts again.
			if(gSequenceDataList.Count == 0)
			{
				// Sixteen ID lists, each starting with 301; entries 10 to 15 repeat entries 0 to 5
				// exactly, and entries 7 and 8 are identical.
				gSequenceDataList.Add(new List<int>{301,403,406});
				gSequenceDataList.Add(new List<int>{301,401,407});
				gSequenceDataList.Add(new List<int>{301,403,401,407});
				gSequenceDataList.Add(new List<int>{301,401,402,408});
				gSequenceDataList.Add(new List<int>{301,404,407});
				gSequenceDataList.Add(new List<int>{301,404,402,408});
				gSequenceDataList.Add(new List<int>{301,402,408});
				gSequenceDataList.Add(new List<int>{301,405,408});
				gSequenceDataList.Add(new List<int>{301,405,408});
				gSequenceDataList.Add(new List<int>{301,409});
				gSequenceDataList.Add(new List<int>{301,403,406});
				gSequenceDataList.Add(new List<int>{301,401,407});
				gSequenceDataList.Add(new List<int>{301,403,401,407});
				gSequenceDataList.Add(new List<int>{301,401,402,408});
				gSequenceDataList.Add(new List<int>{301,404,407});
				gSequenceDataList.Add(new List<int>{301,404,402,408});
			}
			// These rows are set on every Start regardless of the static guards above, so each
			// instance's table reflects its own inspector values.
			mSequenceRateList[0] = sequenceTypeRateListRare1;
			mSequenceRateList[1] = sequenceTypeRateListRare2;
			mSequenceRateList[2] = sequenceTypeRateListRare3;
			mSequenceRateList[3] = sequenceTypeRateListRare4;
			mSequenceRateList[4] = sequenceTypeRateListRare5;
		}

		/// <summary>
		/// Static fields are shared by every instance of the class and are created empty at type
		/// initialization; Start is what fills them.
		/// </summary>
		static List<List<int>>		gSequenceDataList = new List<List<int>>();
		static List<List<eSg>>		gShikiGamiPatternList = new List<List<eSg>>();
		static List<List<eMe>>		gMirrorEffectTypeList = new List<List<eMe>>();

		/// <summary>
		/// Returns the static list itself; a caller that adds or removes entries changes the data
		/// for all instances.
		/// </summary>
		public List<List<int>> sequenceDataList
		{
			get	{	return gSequenceDataList;	}
		}
		public List<List<eSg>> shikiGamiPatternList
		{
			get	{	return gShikiGamiPatternList;	}
		}
		public List<List<eMe>> mirrorEffectTypeList
		{
			get	{	return gMirrorEffectTypeList;	}
		}
		/// <summary>
		/// Returns the list created with the instance; Start adds nothing to it.
		/// </summary>
		public List<List<int>> amuletTypeRateList
		{
			get	{	return mAmuletTypeRateList;	}
		}
		/// <summary>
		/// Returns the array itself, so writing a row through this getter replaces that rarity's
		/// rates for every reader.
		/// </summary>
		public int[][] sequenceRateList
		{
			get	{	return mSequenceRateList;	}
		}

		public int[][] amuletColorRateList
		{
			get	{	return mAmuletColorRateList;	}
		}

		/// <summary>
		/// Six rows, indexed as set in Start, from Failure at 0 through NA at 5.
		/// </summary>
		public int[][] orbColorRateList
		{
			get	{	return mOrbColorRateList;	}
		}
	}
}
