/*
 * Sorts cSamurai lists for several screens by a key the user picks, and keeps that choice per
 * screen in the game's option settings. The constructor stores the screen, then Load reads that
 * screen's saved key, substitutes and saves a per-screen default when the key is None, and calls
 * UpdateCompareFunc to bind m_Compare to one comparison chain. Compare forwards to that chain.
 * Each chain passes value getters to CompareSub in turn and stops at the first getter whose two
 * values differ, so earlier getters dominate and later ones only break ties. CompareSub subtracts
 * x's value from y's, so larger values come first, and getters that negate their value reverse
 * this to ascending.
 */
using System.Collections.Generic;
using System.Linq;

namespace Samurai.App.Common
{
    /// <summary>
    /// ソート用のCompareクラス.
    /// </summary>
    public class cSamuraiSortComparer : IComparer<cSamurai>
    {
        /// <summary>
        /// デフォルトのソートタイプ.
        /// </summary>
        private const eSamuraiSort DEFAULT_SORT_TYPE = eSamuraiSort.Serial;

        /// <summary>
        /// 素材リスト用デフォルトのソートタイプ.
        /// </summary>
        private const eSamuraiSort DEFAULT_SORT_TYPE_MATERIALLIST = eSamuraiSort.Type;

        /// <summary>
        /// ユーザー選択リスト用デフォルトのソートタイプ.
        /// </summary>
        private const eSamuraiSort DEFAULT_SORT_TYPE_CHOICE_SELECT = eSamuraiSort.Rare;

        /// <summary>
        /// Compareメソッドのプロパティ型.
        /// </summary>
        /// <param name="x">Comparable x.</param>
        /// <param name="y">Comparable y.</param>
        /// <returns>比較結果.</returns>
        private delegate int dCompare(cSamurai x, cSamurai y);

        /// <summary>
        /// 結果取得メソッドのプロパティ型.
        /// </summary>
        /// <param name="x">Comparable.</param>
        /// <returns>比較結果.</returns>
        private delegate int dGetValue(cSamurai x);

        /// <summary>
        /// 選択されたMethod.
        /// </summary>
        private dCompare m_Compare;

        /// <summary>
        /// ソート.
        /// </summary>
        private eSamuraiSort m_SortType;

        /// <summary>
        /// 選択されたシーンに応じたソート.
        /// </summary>
        private eSortScene m_SortScene;

        /// <summary>
        /// The scene is stored before Load runs because Load and Save both switch on m_SortScene to
        /// choose which option field to read and write. With the default arguments the comparer
        /// serves the samurai list and resets the Temporary data of every owned samurai. Passing
        /// false for reset_temporary leaves that data untouched.
        /// </summary>
        public cSamuraiSortComparer(bool reset_temporary = true, eSortScene sort_scene = eSortScene.SamuraiList)
        {
            m_SortScene = sort_scene;

            // Load always ends by binding m_Compare, so Compare can be called as soon as the
            // constructor returns. Constructing can also write and save the option store when the
            // stored key for this scene is None.
            Load();

            // The HP, power and stat chains read values from x.Temporary, so this reset takes
            // effect before any sort that this instance performs.
            if (reset_temporary)
            {
                ResetTemporary();
            }
        }

        /// <summary>
        /// ソートタイプ.
        /// </summary>
        /// <value> ソートタイプ.</value>
        public eSamuraiSort SortType
        {
            get
            {
                return m_SortType;
            }

            set
            {
                // Assigning persists the value immediately. The new key is written to this scene's
                // option field and Option.Save runs on every set, even when the value has not
                // changed.
                m_SortType = value;
                Save();
                // This must follow the assignment of m_SortType because UpdateCompareFunc switches
                // on that field. Without this call, Compare would keep ordering by the previous
                // key.
                UpdateCompareFunc();
            }
        }

        /// <summary>
        /// Gets 選択されたシーンに応じたソートタイプ.
        /// </summary>
        /// <value> ソート用画面.</value>
        public eSortScene SortScene
        {
            // There is no setter, so a comparer stays bound to the scene given to its constructor.
            // A different scene needs a new instance.
            get
            {
                return m_SortScene;
            }
        }
        
        /// <summary>
        /// 分類時に不要なフラグのリセット.
        /// </summary>
        public void ResetTemporary()
        {
            // This walks the player's whole samurai list, not only the items about to be sorted,
            // and calls Reset on each entry's Temporary object.
            cPlayer player = cGameManager.GetInstance().ParamManager.Player;

            foreach (cSamurai samurai in player.SamuraiList)
            {
                samurai.Temporary.Reset();
            }
        }

        /// <summary>
        /// 設定の読み込み.
        /// </summary>
        private void Load()
        {
            // ソートシーンに応じた分類を取得
            switch (m_SortScene)
            {
                // Each scene has its own stored integer, which is cast directly to eSamuraiSort.
                // The enum aliases share values with MaterialSamuraiList and SamuraiList, so they
                // land in those cases.
                case eSortScene.SamuraiList:
                    m_SortType = (eSamuraiSort)cGameManager.GetInstance().ParamManager.Option.SortSamurai;
                    break;
                case eSortScene.MaterialSamuraiList:
                    m_SortType = (eSamuraiSort)cGameManager.GetInstance().ParamManager.Option.SortSamuraiMaterialList;
                    break;
                case eSortScene.CompositeMaterialList:
                    m_SortType = (eSamuraiSort)cGameManager.GetInstance().ParamManager.Option.SortSamuraiMaterial;
                    break;
                case eSortScene.ChoiceSelectList:
					m_SortType = (eSamuraiSort)cGameManager.GetInstance().ParamManager.Option.SortSamuraiChoiceSelectList;
					break;
            }
                        
            // None means no usable key was stored for this scene, so a default is chosen and saved
            // at once and later loads find a real key. For example, a first visit to
            // MaterialSamuraiList reads None, sets Type, writes Type into SortSamuraiMaterialList
            // and persists it.
            if (m_SortType == eSamuraiSort.None)
            {
                // 素材リストシーンの初回はソートタイプをデフォルトのソートタイプに変更
                if (m_SortScene == eSortScene.MaterialSamuraiList)
                {
					m_SortType = DEFAULT_SORT_TYPE_MATERIALLIST;
				}
                else if (m_SortScene == eSortScene.ChoiceSelectList)
                {
					m_SortType = DEFAULT_SORT_TYPE_CHOICE_SELECT;
				}
                else
                {
					// SamuraiList and CompositeMaterialList both reach this branch and start with
					// Serial.
					m_SortType = DEFAULT_SORT_TYPE;
				}

                Save();
            }

            // This runs whether or not a default was applied, so m_Compare is always set before
            // Compare can be used.
            UpdateCompareFunc();
        }

        /// <summary>
        /// 設定の保存.
        /// </summary>
        private void Save()
        {
            // ソートシーンに応じた分類を保存
            switch (m_SortScene)
            {
                // The value is read through the SortType property, which returns m_SortType, so
                // the value written is the one just assigned or defaulted.
                case eSortScene.SamuraiList:
                    cGameManager.GetInstance().ParamManager.Option.SortSamurai = (int)this.SortType;
                    break;
                case eSortScene.MaterialSamuraiList:
                    cGameManager.GetInstance().ParamManager.Option.SortSamuraiMaterialList = (int)this.SortType;
                    break;
                case eSortScene.CompositeMaterialList:
                    cGameManager.GetInstance().ParamManager.Option.SortSamuraiMaterial = (int)this.SortType;
                    break;
                case eSortScene.ChoiceSelectList:
					cGameManager.GetInstance().ParamManager.Option.SortSamuraiChoiceSelectList = (int)this.SortType;
					break;
            }

            // The whole option object is persisted after each change. This is what lets the choice
            // be read back by the next comparer built for the same scene.
            cGameManager.GetInstance().ParamManager.Option.Save();
        }

        /// <summary>
        /// 比較メソッドの決定.
        /// </summary>
        private void UpdateCompareFunc()
        {
            // Material and Type share CompareMaterial. Any value not listed, including Serial and
            // None, falls to CompareSerial through the default branch, so no path leaves m_Compare
            // unset.
            switch (m_SortType)
            {
                case eSamuraiSort.Rare: m_Compare = CompareRare; break;
                case eSamuraiSort.Level: m_Compare = CompareLevel; break;
                case eSamuraiSort.Rank: m_Compare = CompareRank; break;
                case eSamuraiSort.Grade: m_Compare = CompareGrade; break;
                case eSamuraiSort.Element: m_Compare = CompareElement; break;
                case eSamuraiSort.SLuck: m_Compare = CompareSLuck; break;
                case eSamuraiSort.Cost: m_Compare = CompareCost; break;
                case eSamuraiSort.WeaponType: m_Compare = CompareWeaponType; break;
                case eSamuraiSort.HP: m_Compare = CompareHP; break;
                case eSamuraiSort.Power: m_Compare = ComparePower; break;
                case eSamuraiSort.Atk: m_Compare = CompareAtk; break;
                case eSamuraiSort.Def: m_Compare = CompareDef; break;
                case eSamuraiSort.MAtk: m_Compare = CompareMAtk; break;
                case eSamuraiSort.MDef: m_Compare = CompareMDef; break;
                case eSamuraiSort.Agi: m_Compare = CompareAgi; break;
                case eSamuraiSort.Luck: m_Compare = CompareLuck; break;
                case eSamuraiSort.Faith: m_Compare = CompareFaith; break;
                case eSamuraiSort.Care: m_Compare = CompareCare; break;
                case eSamuraiSort.AtkCrt: m_Compare = CompareAtkCrt; break;
                case eSamuraiSort.DefCrt: m_Compare = CompareDefCrt; break;
                case eSamuraiSort.MAtkCrt: m_Compare = CompareMAtkCrt; break;
                case eSamuraiSort.MDefCrt: m_Compare = CompareMDefCrt; break;
                case eSamuraiSort.Favorite: m_Compare = CompareFavorite; break;
                case eSamuraiSort.Material: m_Compare = CompareMaterial; break;
                case eSamuraiSort.Type: m_Compare = CompareMaterial; break;
                case eSamuraiSort.Count: m_Compare = CompareCount; break;
                case eSamuraiSort.SamuraiType: m_Compare = CompareSamuraiType; break;
                default: m_Compare = CompareSerial; break;
            }
        }

        /// <summary>
        /// 比較関数.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        public int Compare(cSamurai x, cSamurai y)
        {
            // A negative result places x before y. For example, in Rare mode with neither samurai
            // in the party, x with rarity 5 and y with rarity 3 give 3 - 5 = -2, so x comes first.
            return m_Compare(x, y);
        }

        /// <summary>
        /// 比較: レアリティ.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareRare(cSamurai x, cSamurai y)
        {
            // Order: party members first, then higher rarity, higher level, lower element value,
            // lower ID, higher serial and higher count.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            // This is reached only when all seven keys tie, for example when a samurai is compared
            // with itself.
            return 0;
        }

        /// <summary>
        /// 比較: レベル.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareLevel(cSamurai x, cSamurai y)
        {
            // The keys are the same as in the rarity chain with level and rarity swapped, so level
            // decides before rarity once party membership ties.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: ランク.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareRank(cSamurai x, cSamurai y)
        {
            // Rank, read from SamuraiPartsCount with larger first, decides right after party
            // membership. The rest of the chain falls back to the rarity-led tie-breaks.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueRank)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: グレード.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareGrade(cSamurai x, cSamurai y)
        {
            // Grade, read from EquipCompCount with larger first, decides right after party
            // membership. After that come rarity, level, element, ID, serial and count.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueGrade)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 属性.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareElement(cSamurai x, cSamurai y)
        {
            // Lower element value comes first, then lower Data.SortNo within an element, since
            // both getters negate their value. Rarity and level follow, and element is not
            // repeated as a later tie-break.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueSortNo)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 武将タイプ.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareSamuraiType(cSamurai x, cSamurai y)
        {
            // Samurai with FeedType None come before materials, because IsNotMaterial gives 1
            // against 0 and 0 - 1 = -1 puts the non-material first. Materials are then ordered by
            // feed-type key. For two non-materials the feed step ties at -40 each, so
            // DispSamuraiType ascending and SortNo ascending decide next.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueIsNotMaterial)) return result;
            if (CompareSub(x, y, out result, GetValueFeedType)) return result;
            if (CompareSub(x, y, out result, GetValueSamuraiType)) return result;
            if (CompareSub(x, y, out result, GetValueSortNo)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 武将戦国運.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareSLuck(cSamurai x, cSamurai y)
        {
            // SamuraiLuck is compared, larger first, after party membership, followed by the
            // shared rarity, level, element, ID, serial and count tie-breaks.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueSLuck)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 合成コスト.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareCost(cSamurai x, cSamurai y)
        {
            // DeckCost is compared, larger first, after party membership. Equal costs fall back to
            // rarity and level.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueCost)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 武器タイプ.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareWeaponType(cSamurai x, cSamurai y)
        {
            // This has the same shape as the samurai-type chain without the feed-type step.
            // Non-materials come first, then lower WeaponType value, lower SortNo, then higher
            // rarity and level.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueIsNotMaterial)) return result;
            if (CompareSub(x, y, out result, GetValueWeaponType)) return result;
            if (CompareSub(x, y, out result, GetValueSortNo)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: HP.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareHP(cSamurai x, cSamurai y)
        {
            // HPMax is taken from Temporary, so the order depends on the Temporary values present
            // when the sort runs.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueHP)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 戦闘力.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int ComparePower(cSamurai x, cSamurai y)
        {
            // TotalPower from Temporary is compared, larger first, and ties fall to rarity and
            // level.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValuePower)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 攻撃力.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareAtk(cSamurai x, cSamurai y)
        {
            // Temporary.Atk is compared, larger first. The shared tie-breaks follow.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueAtk)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 防御力.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareDef(cSamurai x, cSamurai y)
        {
            // Temporary.Def is compared, larger first. The shared tie-breaks follow.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueDef)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 妖力.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareMAtk(cSamurai x, cSamurai y)
        {
            // Temporary.MAtk is compared, larger first, then rarity, level, element, ID, serial
            // and count.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueMAtk)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 装甲.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareMDef(cSamurai x, cSamurai y)
        {
            // Temporary.MDef is compared, larger first, then the shared tie-breaks.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueMDef)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 機動.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareAgi(cSamurai x, cSamurai y)
        {
            // Temporary.Agi is compared, larger first, then the shared tie-breaks.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueAgi)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 武運.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareLuck(cSamurai x, cSamurai y)
        {
            // Temporary.Luck is compared, larger first. This is a separate value from SamuraiLuck
            // used by the SLuck chain.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueLuck)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 忠義.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareFaith(cSamurai x, cSamurai y)
        {
            // Temporary.Faith is compared, larger first, then the shared tie-breaks.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueFaith)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: ケア.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareCare(cSamurai x, cSamurai y)
        {
            // Temporary.Care is compared, larger first, then the shared tie-breaks.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueCare)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 攻撃会心.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareAtkCrt(cSamurai x, cSamurai y)
        {
            // The attack critical chain compares Sp_Atk_Disp from Temporary, larger first.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueAtkCrt)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 防御会心.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareDefCrt(cSamurai x, cSamurai y)
        {
            // The defense critical chain compares Sp_Def_Disp from Temporary, larger first.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueDefCrt)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 妖力会心.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareMAtkCrt(cSamurai x, cSamurai y)
        {
            // The MAtk critical chain compares Sp_MAtk_Disp from Temporary, larger first.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueMAtkCrt)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 装甲会心.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareMDefCrt(cSamurai x, cSamurai y)
        {
            // The MDef critical chain compares Sp_MDef_Disp from Temporary, larger first.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueMDefCrt)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: お気に入り.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareFavorite(cSamurai x, cSamurai y)
        {
            // Favorites come right after party members, since Favo maps to 1 and the larger value
            // sorts first.
            int result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueFavorite)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 素材用一覧.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareMaterial(cSamurai x, cSamurai y)
        {
            // Materials come before ordinary samurai here, which is the reverse of the
            // samurai-type and weapon-type chains. Materials are then ordered by feed-type key,
            // and only after that by party membership. For two non-materials the first two steps
            // tie (0 and -40 each), so party membership decides next.
            int result;
            if (CompareSub(x, y, out result, GetValueIsMaterial)) return result;
            if (CompareSub(x, y, out result, GetValueFeedType)) return result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueFavorite)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: 素材所持数.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareCount(cSamurai x, cSamurai y)
        {
            // After the materials-first step, larger totals from GetValueTotalCount lead before
            // the feed-type key is checked. For example, two level-up materials with counts 7 and
            // 3 order 7 then 3 even though their feed keys are equal.
            int result;
            if (CompareSub(x, y, out result, GetValueIsMaterial)) return result;
            if (CompareSub(x, y, out result, GetValueTotalCount)) return result;
            if (CompareSub(x, y, out result, GetValueFeedType)) return result;
            if (CompareSub(x, y, out result, GetValueInParty)) return result;
            if (CompareSub(x, y, out result, GetValueElement)) return result;
            if (CompareSub(x, y, out result, GetValueFavorite)) return result;
            if (CompareSub(x, y, out result, GetValueRare)) return result;
            if (CompareSub(x, y, out result, GetValueLevel)) return result;
            if (CompareSub(x, y, out result, GetValueID)) return result;
            if (CompareSub(x, y, out result, GetValueSerial)) return result;
            if (CompareSub(x, y, out result, GetValueCount)) return result;
            return 0;
        }

        /// <summary>
        /// 比較: シリアルID.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <returns>比較結果.</returns>
        private int CompareSerial(cSamurai x, cSamurai y)
        {
            // This chain has only two keys: party members first, then higher serial. When both
            // tie, the last CompareSub has left result at 0, so returning result is the same as
            // returning 0.
            int result = 0;
            if (CompareSub(x, y, out result, GetValueInParty)) return result; // パーティのみは最初に判定
            if (CompareSub(x, y, out result, GetValueSerial)) return result; // シリアルは最後に判定
            return result;
        }

        /// <summary>
        /// 比較メソッド共通処理.
        /// </summary>
        /// <param name="x">判定される側の値.</param>
        /// <param name="y">判定する側の値.</param>
        /// <param name="result">判定内容.</param>
        /// <param name="func">結果取得メソッド.</param>
        /// <returns>更なる判定を必要としない場合はtrue.</returns>
        private bool CompareSub(cSamurai x, cSamurai y, out int result, dGetValue func)
        {
            // Subtracting x's value from y's makes larger values sort first. For example, x=1 and
            // y=0 give -1, which puts x ahead. Getters that return negated values turn this into
            // ascending order. The difference is returned as is, so callers can see values like
            // -3, not only -1, 0 and 1.
            result = func(y) - func(x);
            // True means this key separated the pair and the chain stops. False passes the pair on
            // to the next getter.
            return (result == 0) ? false : true;
        }

        /// <summary>
        /// 結果取得(レアリティ).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueRare(cSamurai x)
        {
            // The rarity enum is cast to int, and higher rarity sorts first.
            return (int)x.Rare;
        }

        /// <summary>
        /// 結果取得(レベル).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueLevel(cSamurai x)
        {
            return x.Level;
        }

        /// <summary>
        /// 結果取得(ランク).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueRank(cSamurai x)
        {
            // Rank is read from SamuraiPartsCount.
            return x.SamuraiPartsCount;
        }

        /// <summary>
        /// 結果取得(グレード).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueGrade(cSamurai x)
        {
            // Grade is read from EquipCompCount.
            return x.EquipCompCount;
        }

        /// <summary>
        /// 結果取得(属性).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueElement(cSamurai x)
        {
            // The value is negated so smaller element values sort first. Elements 2 and 5 become
            // -2 and -5, and CompareSub gives -5 - (-2) = -3, which puts the element-2 samurai
            // first.
            return -(int)x.Element;
        }

        /// <summary>
        /// 結果取得(武將タイプ).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueSamuraiType(cSamurai x)
        {
            // The value is negated so smaller DispSamuraiType values sort first.
            return -(int)x.DispSamuraiType;
        }

        /// <summary>
        /// 結果取得(戦国運).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueSLuck(cSamurai x)
        {
            return x.SamuraiLuck;
        }

        /// <summary>
        /// 結果取得(合成コスト).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueCost(cSamurai x)
        {
            return x.DeckCost;
        }

        /// <summary>
        /// 結果取得(武器タイプ).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueWeaponType(cSamurai x)
        {
            // The value is negated so smaller WeaponType values sort first.
            return -(int)x.WeaponType;
        }

        /// <summary>
        /// 結果取得(HP).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueHP(cSamurai x)
        {
            // The getters from here through the critical values read x.Temporary rather than fixed
            // data. They therefore reflect whatever the Temporary object holds at sort time,
            // including after ResetTemporary.
            return x.Temporary.HPMax;
        }

        /// <summary>
        /// 結果取得(戦闘力).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValuePower(cSamurai x)
        {
            // TotalPower is read from Temporary, not computed here.
            return x.Temporary.TotalPower;
        }

        /// <summary>
        /// 結果取得(攻撃力).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueAtk(cSamurai x)
        {
            return x.Temporary.Atk;
        }

        /// <summary>
        /// 結果取得(防御力).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueDef(cSamurai x)
        {
            return x.Temporary.Def;
        }

        /// <summary>
        /// 結果取得(妖力).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueMAtk(cSamurai x)
        {
            return x.Temporary.MAtk;
        }

        /// <summary>
        /// 結果取得(装甲).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueMDef(cSamurai x)
        {
            return x.Temporary.MDef;
        }

        /// <summary>
        /// 結果取得(機動).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueAgi(cSamurai x)
        {
            return x.Temporary.Agi;
        }

        /// <summary>
        /// 結果取得(武運).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueLuck(cSamurai x)
        {
            return x.Temporary.Luck;
        }

        /// <summary>
        /// 結果取得(忠義).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueFaith(cSamurai x)
        {
            return x.Temporary.Faith;
        }

        /// <summary>
        /// 結果取得(ケア).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueCare(cSamurai x)
        {
            return x.Temporary.Care;
        }

        /// <summary>
        /// 結果取得(攻撃会心).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueAtkCrt(cSamurai x)
        {
            // This reads the _Disp variant of the attack critical value. The other three critical
            // getters follow the same pattern.
            return x.Temporary.Sp_Atk_Disp;
        }

        /// <summary>
        /// 結果取得(防御会心).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueDefCrt(cSamurai x)
        {
            return x.Temporary.Sp_Def_Disp;
        }

        /// <summary>
        /// 結果取得(妖力会心).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueMAtkCrt(cSamurai x)
        {
            return x.Temporary.Sp_MAtk_Disp;
        }

        /// <summary>
        /// 結果取得(装甲会心).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueMDefCrt(cSamurai x)
        {
            return x.Temporary.Sp_MDef_Disp;
        }

        /// <summary>
        /// 結果取得(お気に入り).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueFavorite(cSamurai x)
        {
            // Favorites map to 1 and others to 0, so favorites sort ahead.
            return (x.Favo) ? 1 : 0;
        }

        /// <summary>
        /// 結果取得(ソートNo.).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueSortNo(cSamurai x)
        {
            // The master-data sort number is negated, so lower SortNo comes first. It is used
            // after element, samurai type or weapon type to order entries within a group.
            return -x.Data.SortNo;
        }

        /// <summary>
        /// 結果取得(シリアル).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueSerial(cSamurai x)
        {
            // Higher serial comes first. This is the main key of the Serial chain and a late
            // tie-break in every other chain.
            return (int)x.Serial;
        }

        /// <summary>
        /// 結果取得(パーティ編成中).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueInParty(cSamurai x)
        {
            // Deck members map to 1 and lead the list. Every chain except Material and Count
            // checks this first, and those two check material status first.
            return (x.InDeck) ? 1 : 0;
        }

        /// <summary>
        /// 結果取得(ID).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueID(cSamurai x)
        {
            // The ID is negated so that lower IDs come first among otherwise equal samurai.
            return -(int)x.ID;
        }

        /// <summary>
        /// 結果取得(特殊素材用).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueFeedType(cSamurai x)
        {
            // Negating the key makes lower keys sort first: level-up materials (10) come before
            // command-experience (20), stat-up (30) and all others (40). Non-materials also map to
            // 40 through the default case, so two of them always tie at this step.
            return -ConvertFeetTypeToSortKey(x.Data.FeedType);
        }

        /// <summary>
        /// 結果取得(素材判定).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueIsMaterial(cSamurai x)
        {
            // This is 1 for any samurai whose FeedType is not None, so materials lead in the
            // Material and Count chains.
            return ((x.Data.FeedType == eFeedType.None) ? 0 : 1);
        }

        /// <summary>
        /// 結果取得(武将判定).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueIsNotMaterial(cSamurai x)
        {
            // This mirrors GetValueIsMaterial, so ordinary samurai lead in the samurai-type and
            // weapon-type chains.
            return ((x.Data.FeedType == eFeedType.None) ? 1 : 0);
        }

        /// <summary>
        /// 結果取得(素材所持数).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueCount(cSamurai x)
        {
            // Count is the final tie-break everywhere, higher first.
            return x.Count;
        }

        /// <summary>
        /// 結果取得(総素材所持数).
        /// </summary>
        /// <param name="x">判定する値.</param>
        /// <returns>判定結果.</returns>
        private int GetValueTotalCount(cSamurai x)
        {
            // In Count mode, this searches the player's list for a samurai with the same ID and
            // uses that entry's Count. Otherwise, or when no ID matches, it returns x.Count.
            // CompareCount is the only caller and is bound only in Count mode, so through it the
            // search always runs. The search is linear and happens twice per comparison.
            if (this.SortType == eSamuraiSort.Count)
            {
                cPlayer player = cGameManager.GetInstance().ParamManager.Player;

                foreach (cSamurai samurai in player.SamuraiList)
                {
                    // The first match wins. When several entries share an ID, every samurai with
                    // that ID gets the earliest entry's count, so they tie here and later keys
                    // separate them.
                    if (x.ID == samurai.ID)
                    {
                        return samurai.Count;
                    }
                }
            }
                 
            return x.Count;
        }

        /// <summary>
        /// ソートテキスト.
        /// </summary>
        public string SortText
        {
            // This follows m_SortType, so the text changes as soon as SortType is set.
            get { return ToSortText(this.m_SortType); }
        }

        /// <summary>
        /// 複数の素材に対する疑似ソート用値を得る.
        /// </summary>
        /// <returns>疑似ソート用値.</returns>
        /// <param name="feedType">feed type.</param>
        public int ConvertFeetTypeToSortKey(eFeedType feedType)
        {
            // Feed types are grouped into four coarse keys spaced by 10. All five command level-up
            // types share 20, so they tie and later keys separate them. Any type not listed,
            // including None, returns 40.
            switch (feedType)
            {
                // Lvアップ
                case eFeedType.LevelupType:
                    return 10;

                // コマンド経験値
                case eFeedType.CommandLevelupType1:
                case eFeedType.CommandLevelupType2:
                case eFeedType.CommandLevelupType3:
                case eFeedType.CommandLevelupType4:
                case eFeedType.CommandLevelupType5:
                    return 20;

                // ステータスアップ
                case eFeedType.PramUp:
                    return 30;

                // その他
                default:
                    return 40;
            }
        }

        /// <summary>
        /// ソートタイプに対応する表示テキストを得る.
        /// </summary>
        /// <returns>表示テキスト.</returns>
        /// <param name="sortType">ソートタイプ.</param>
        public string ToSortText(eSamuraiSort sortType)
        {
            // Each sort type maps to a fixed text key passed to Text.Get, and None or any unlisted
            // value returns an empty string. Material and Type have separate text keys even though
            // they share a comparison chain.
            switch (sortType)
            {
                case eSamuraiSort.Rare: return Text.Get("CommonSamuraiSortRare");
                case eSamuraiSort.Level: return Text.Get("CommonSamuraiSortLevel");
                case eSamuraiSort.Rank: return Text.Get("CommonSamuraiSortRank");
                case eSamuraiSort.Grade: return Text.Get("CommonSamuraiSortGrade");
                case eSamuraiSort.Element: return Text.Get("CommonSamuraiSortElement");
                case eSamuraiSort.SLuck: return Text.Get("CommonSamuraiSortSLuck");
                case eSamuraiSort.Cost: return Text.Get("CommonSamuraiSortCost");
                case eSamuraiSort.WeaponType: return Text.Get("CommonSamuraiSortWeaponType");
                case eSamuraiSort.HP: return Text.Get("CommonSamuraiSortHP");
                case eSamuraiSort.Power: return Text.Get("CommonSamuraiSortPower");
                case eSamuraiSort.Atk: return Text.Get("CommonSamuraiSortAtk");
                case eSamuraiSort.Def: return Text.Get("CommonSamuraiSortDef");
                case eSamuraiSort.MAtk: return Text.Get("CommonSamuraiSortMAtk");
                case eSamuraiSort.MDef: return Text.Get("CommonSamuraiSortMDef");
                case eSamuraiSort.Agi: return Text.Get("CommonSamuraiSortAgi");
                case eSamuraiSort.Luck: return Text.Get("CommonSamuraiSortLuck");
                case eSamuraiSort.Faith: return Text.Get("CommonSamuraiSortFaith");
                case eSamuraiSort.Care: return Text.Get("CommonSamuraiSortCare");
                case eSamuraiSort.AtkCrt: return Text.Get("CommonSamuraiSortAtkCrt");
                case eSamuraiSort.DefCrt: return Text.Get("CommonSamuraiSortDefCrt");
                case eSamuraiSort.MAtkCrt: return Text.Get("CommonSamuraiSortMAtkCrt");
                case eSamuraiSort.MDefCrt: return Text.Get("CommonSamuraiSortMDefCrt");
                case eSamuraiSort.Favorite: return Text.Get("CommonSamuraiSortFavorite");
                case eSamuraiSort.Material: return Text.Get("CommonSamuraiSortMaterial");
                case eSamuraiSort.Type: return Text.Get("CommonSamuraiSortType");
                case eSamuraiSort.Count: return Text.Get("CommonSamuraiSortCount");
                case eSamuraiSort.SamuraiType: return Text.Get("CommonSamuraiSortSamuraiType");
                case eSamuraiSort.Serial: return Text.Get("CommonSamuraiSortSerial");
                default: return string.Empty;
            }
        }

        /// <summary>
        /// ソート対象のシーン用.
        /// </summary>
        public enum eSortScene
        {
            /// <summary>
            /// 武将一覧.
            /// </summary>
            SamuraiList,

            /// <summary>
            /// 素材選択.
            /// </summary>
            MaterialSamuraiList,

            /// <summary>
            /// 複数追加合成の素材リスト.
            /// </summary>
            CompositeMaterialList,

            /// <summary>
            /// 選択リスト.
            /// </summary>
            ChoiceSelectList,

            /// <summary>
            /// These aliases have the same underlying values as existing members. A switch on
            /// eSortScene treats them exactly as MaterialSamuraiList and SamuraiList, so Load and
            /// Save use those scenes' option fields for them.
            /// </summary>
            BaseSortTypeNoFeed = MaterialSamuraiList,
            BaseSortTypeNoLevelMax = SamuraiList,
        }
    }
}
