/*
 * Turns a list of drawn rarities into per-draw lists of integer state IDs. Each draw gets one
 * sequence type, drawn from weighted tables in the serialized SamuraiAndFreeGachaSequenceData, or
 * taken from a debug controller when Init set debug mode. GetGachaSequenceByRareList calls
 * MakeSequenceDataByRare or MakeSequenceDataBySequenceType for each draw, and the chosen types
 * collect in mSequenceTypeList. After the loop, that list feeds the mirror silhouette and mirror
 * color builders, whose results are stored in fields, so the properties reflect the latest call.
 * Init must run before the first call for debug mode to take effect.
 */
using UnityEngine;
using System.Collections.Generic;

using Samurai;
using Galnovo.Demo.SamuraiAndFreeGacha.Enum;
using Galnovo.Demo.Log;
using Galnovo.Demo.StringExtensions;

using Galnovo.Demo;

namespace Galnovo.Demo.SequenceData
{
	public class SamuraiAndFreeGachaSequenceDataController : aMb
	{
	    /// シーケンスデータ
	    [Tooltip("")]
	    [SerializeField] private SamuraiAndFreeGachaSequenceData mGachaData;
	    /// <summary>
        /// 管理シーケンスのリスト
	    /// </summary>
	    private List<eSamuraiSequenceType> mSequenceTypeList = new List<eSamuraiSequenceType>();
	    /// <summary>
	    /// Holds one silhouette pattern list per sequence type in mSequenceTypeList. It is replaced
	    /// as a whole on each GetGachaSequenceByRareList call, and its inner lists are the asset's
	    /// own list objects, not copies.
	    /// </summary>
	    private List<List<eSg>> mMirrorSilhouetteDataList = new List<List<eSg>>();
	    private List<List<eMe>> mMirrorColorDataList = new List<List<eMe>>();

	    // デバッグ用フラグ
	    private bool debugSwquenceMode = false;

        #region プロパティ
        /// <summary>
        /// レアリティ毎の護符色の抽選率
        /// </summary>
        public int[][] amuletColorRateList { get { return mGachaData.amuletColorRateList; } }

        /// <summary>
        /// レアリティ毎のオーブ色の抽選率
        /// </summary>
        public int[][] orgColorRateList { get { return mGachaData.orbColorRateList; } }

        /// <summary>
        /// 鏡エフェクトシルエットデータ
        /// </summary>
        public List<List<eSg>> mirrorSilhouetteDataList
        {
            get { return mMirrorSilhouetteDataList; }
            // Callers can replace the list here, but the next GetGachaSequenceByRareList call
            // overwrites it.
            set { mMirrorSilhouetteDataList = value; }
        }

        /// <summary>
        /// 鏡エフェクトカラーデータ
        /// </summary>
        public List<List<eMe>> mirrorColorDataList
        {
            get { return mMirrorColorDataList; }
        }

        #endregion

        #region 初期化

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="debugController"></param>
        public void Init(SamuraiAndFreeGachaDebugController debugController = null)
        {
            // debugControllerがNullでなかった場合、デバッグガチャ動作フラグをセット
            if (debugController) {
                // The flag is only overwritten when a controller is passed, so a null argument
                // keeps the current value, which is false unless an earlier call set it.
                this.debugSwquenceMode = debugController.debugSwquenceMode;
            }

            // 初期化
            if (this.debugSwquenceMode) {

                // The controller's type list is used as is. GetGachaSequenceByRareList reads it by
                // draw index and never clears it, so it needs an entry for every draw.
                printf(">>>デバッグモードで動作中".Red());

                // デバックガチャ
                mSequenceTypeList = debugController.debugSequenceTypeList;

            } else {
                
                printf(">>>本番モードで動作中".LightBlue());
            }
        }
        #endregion

        #region public

        /// <summary>
        /// 複数抽選時のシーケンスデータ作成
        /// </summary>
        /// <param name="rareList"></param>
        /// <returns></returns>
        public List<List<int>> GetGachaSequenceByRareList(List<Samurai.App.Common.eRare> rareList)
        {

            // storeList collects one draw's IDs and is cleared after each draw, so only the first
            // draw starts with 101 and 201.
            List<int> storeList = new List<int>();
            List<List<int>> returnList = new List<List<int>>();

            // In normal mode the list is emptied so it holds only this call's draws. In debug mode
            // it holds the controller's preset types and is kept.
            if (!debugSwquenceMode) {
                mSequenceTypeList.Clear();
            }

            // タイトル
            storeList.Add(101);
            
            storeList.Add(201);
            
            for (int i = 0; i < rareList.Count; i++) {
                
                // debug用シーケンスをグルーピング
                if (debugSwquenceMode) {
                    storeList.InsertRange(storeList.Count, MakeSequenceDataBySequenceType(mSequenceTypeList[i]));
                } else {
                    // InsertRange copies the elements, so later edits to storeList leave the
                    // asset's sequence lists unchanged.
                    storeList.InsertRange(storeList.Count, MakeSequenceDataByRare(rareList[i]));
                }

                // 二枚目以降は？
                if (i > 0) {
                    // From the second draw on, storeList holds only this draw's sequence, so this
                    // replaces that sequence's first ID with 302. For example, two draws give
                    // [101, 201, seqA..., 501+rA] and [302, seqB from its second ID..., 501+rB].
                    storeList [0] = 302;
                }

                // 詳細状態
                storeList.Add(GetDetalStateIdByRare(rareList [i]));
                
                // ステートオーダーリストにステート指定を入れる
                returnList.Add(storeList.GetRange(0, storeList.Count));

                printf(("storeList.Count: " + storeList.Count).Yellow());

                // クリア : 次へ進むため
                storeList.Clear();

                // 無料ガチャの時は抽選は1回
                if (GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.SamuraiSingle ||
                    GalnovoDemoDataPool.Gacha_Category == GalnovoDemoDataPool.eGachaCategory.FreePoint) {
                    // For the SamuraiSingle and FreePoint categories the loop stops after the
                    // first draw. The result then has one entry and, in normal mode,
                    // mSequenceTypeList holds one type, whatever the length of rareList.
                    break;
                }
            }


            Samurai.Debug.Log(GalnovoDemoStringExtensions.LimeGreen("stateOrderList：") + returnList.Count + GalnovoDemoStringExtensions.LimeGreen(":") + GalnovoDemoLog.MakeLogByList<List<int>>(returnList));

            // Mirror data is built from mSequenceTypeList, which in normal mode is cleared at the
            // start of each call before MakeSequenceDataByRare appends the draws of this call.
            mMirrorSilhouetteDataList = MakeMirrorSilhouetteDataBySequenceType(mSequenceTypeList);
            mMirrorColorDataList = MakeMirrorColorDataBySequenceType(mSequenceTypeList);

            printf(("returnList.Count :" + returnList.Count).Yellow());
            if (returnList.Count > 0) {
                printf(("returnList:[0]: " + GalnovoDemoLog.MakeLogByList<int>(returnList[0])).Yellow());
            }

            // Each inner list is a separate copy made by GetRange, since storeList is reused
            // between draws.
            return returnList;
        }
        
        /// <summary>
        /// シーケンスデータ作成 - シーケンスデータ定義から抽出
        /// </summary>
        /// <param name="sType"></param>
        /// <returns></returns>
        public List<int> MakeSequenceDataBySequenceType(eSamuraiSequenceType sType)
        {
            List<int> returnList = new List<int>();

            // This returns the asset's own list, not a copy, and the empty list created above is
            // discarded, so changes a caller makes to the result change the asset data.
            returnList = mGachaData.sequenceDataList[(int)sType];

            return returnList;
        }

        /// <summary>
        /// シーケンスデータ作成 - 演出確率により演出を決定
        /// </summary>
        /// <param name="rare"></param>
        /// <returns></returns>
        public List<int> MakeSequenceDataByRare(Samurai.App.Common.eRare rare)
        {
            int rareBuffS = (int)rare;
            // A rarity with no row in sequenceRateList falls back to row 0, so an out-of-range
            // value draws with the first rarity's weights.
            if (rareBuffS < 0 || rareBuffS >= mGachaData.sequenceRateList.Length)
            {
                rareBuffS = 0;
            }
            List<int> returnList = new List<int>();

            printf("(int)rare:".Red() + (int)rare);
            int hitID = GetRandomArrayIndex(mGachaData.sequenceRateList[rareBuffS]);

            Samurai.Debug.Log("hitID:".Red() + hitID);
            // The drawn type recorded here is what later drives the mirror data. The weight index
            // is used directly as an eSamuraiSequenceType value and as a row of sequenceDataList.
            mSequenceTypeList.Add((eSamuraiSequenceType)hitID);

            printf(("MakeSequenceDataByRare:" + "【レア度】" + rare + "【抽選されたシーケンス】" + mSequenceTypeList[mSequenceTypeList.Count - 1]).Yellow());

			// Like MakeSequenceDataBySequenceType, this returns the asset's list by reference.
			returnList = mGachaData.sequenceDataList[(int)mSequenceTypeList[mSequenceTypeList.Count - 1]];

            return returnList;
        }
        #endregion

        #region Make

        /// <summary>
        /// 鏡シルエットデータ作成
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public List<List<eSg>> MakeMirrorSilhouetteDataBySequenceType(List<eSamuraiSequenceType> list)
        {
            List<List<eSg>> returnList = new List<List<eSg>>();

            // Adds one silhouette pattern per recorded type, in draw order, using the type's
            // integer value directly as the row index.
            foreach (eSamuraiSequenceType type in list) {

                returnList.Add(mGachaData.shikiGamiPatternList[(int)type]);
            }

            foreach (List<eSg> data in returnList) {
                Samurai.Debug.Log(GalnovoDemoStringExtensions.LimeGreen("鏡シルエット：") + data.MakeLogByList<eSg>());
            }

            return returnList;
        }

        /// <summary>
        /// 鏡エフェクトカラーデータ作成
        /// </summary>
        /// <param name="list"></param>
        public List<eMe> MakeMirrorEffectColorDataBySequenceType(List<eSamuraiSequenceType> list)
        {
            List<eMe> returnList = new List<eMe>();

            // All draws' colors are joined into one flat list, so the boundaries between draws are
            // lost. For example, types with 2 and 3 colors give one list of 5.
            foreach (int type in list) {

                returnList.InsertRange(returnList.Count, mGachaData.mirrorEffectTypeList[type]);
            }

            Samurai.Debug.Log(GalnovoDemoStringExtensions.LimeGreen("鏡エフェクトカラー：") + returnList.MakeLogByList<eMe>());

            return returnList;
        }

        /// <summary>
        /// 鏡エフェクトカラーデータ作成
        /// </summary>
        /// <param name="list"></param>
        public List<List<eMe>> MakeMirrorColorDataBySequenceType(List<eSamuraiSequenceType> list)
        {
            List<List<eMe>> returnList = new List<List<eMe>>();

            // One inner list is kept per draw, each the asset's own list.
            // GetGachaSequenceByRareList stores this per-draw form in mMirrorColorDataList.
            foreach (int type in list) {

                returnList.Add(mGachaData.mirrorEffectTypeList[type]);

                Samurai.Debug.Log(GalnovoDemoStringExtensions.LimeGreen("鏡エフェクト: " + returnList.Count + ": ") + returnList[returnList.Count - 1].MakeLogByList<eMe>());
            }

            return returnList;
        }

        #endregion

        #region Get

        
        /// <summary>
        /// レアよりステートを選択
        /// </summary>
        /// <param name="rare"></param>
        /// <returns></returns>
        private int GetDetalStateIdByRare(Samurai.App.Common.eRare rare)
        {
            // Detail state IDs run consecutively from 501 by the rarity's integer value, so a
            // rarity with value 2 gives 503.
            int retID = 501 + (int)rare;
            
            return retID;
        }

        /// <summary>
        /// 抽選結果のレアリティ中、最もレアの高いレアリティを返す
        /// </summary>
        /// <param name="rareList"></param>
        /// <returns></returns>
        public Samurai.App.Common.eRare GetMostRare(List<Samurai.App.Common.eRare> rareList)
        {
            // Starting at Level1 means an empty list returns Level1. The comparison relies on the
            // enum's numeric order.
            Samurai.App.Common.eRare rare = Samurai.App.Common.eRare.Level1;
            foreach (Samurai.App.Common.eRare item in rareList) {

                if (rare < item) {
                    rare = item;
                }
            }
            return rare;
        }

        /// <summary>
        /// レアリティにより護符の色をランダムで
        /// </summary>
        /// <returns></returns>
        public eAm GetAmuletColorByRare(Samurai.App.Common.eRare rare)
        {
            eAm returnType = eAm.NonColor;

            // Unlike MakeSequenceDataByRare, the rarity is not range-checked. The drawn index is
            // cast straight to eAm, so each weight's position must match its eAm value.
            returnType = (eAm)GetRandomIndex(mGachaData.amuletTypeRateList[(int)rare]);

            return returnType;
        }

        /// <summary>
        /// 指定の重みの指数で抽選
        /// </summary>
        /// <param name="weightTable"></param>
        /// <returns></returns>
        public int GetRandomIndex(List<int> weightTable)
        {
            int maxValue = 0;
            foreach (int weight in weightTable) {
                maxValue += weight;
            }
            // Random.Range with int arguments excludes the upper bound, so the +1 makes the roll
            // run from 1 to the weight total inclusive.
            int randomVaue = UnityEngine.Random.Range(1, maxValue + 1);

            int hitIndex = -1;

            // The loop subtracts each weight the roll passes. For example, with weights [10, 30,
            // 60] and a roll of 25, 10 < 25 leaves 15, then 30 >= 15 picks index 1. A zero weight
            // is never picked because the roll stays at least 1, and -1 is returned only if the
            // loop ends without a hit.
            for (int i = 0; i < weightTable.Count; i++) {
                if (weightTable[i] >= randomVaue) {
                    hitIndex = i;
                    break;
                } else {
                    randomVaue -= weightTable[i];
                }
            }
            return hitIndex;
        }


        /// <summary>
        /// 指定の重みの指数で抽選
        /// </summary>
        /// <param name="weightTable"></param>
        /// <returns></returns>
        public int GetRandomArrayIndex(int[] weightTable)
        {
            int maxValue = 0;
            foreach (int weight in weightTable) {
                maxValue += weight;
            }
            // This uses the same roll and walk as GetRandomIndex, over an array, and serves the
            // sequence rate rows.
            int randomVaue = UnityEngine.Random.Range(1, maxValue + 1);

            int hitIndex = -1;

            for (int i = 0; i < weightTable.Length; i++) {
                if (weightTable[i] >= randomVaue) {
                    hitIndex = i;
                    break;
                } else {
                    randomVaue -= weightTable[i];
                }
            }
            return hitIndex;
        }

        #endregion


    }
}
