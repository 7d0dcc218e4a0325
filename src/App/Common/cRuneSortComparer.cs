/*
 * Orders runes for display by a sort type that is stored in the player's option data. The
 * constructor loads the stored type, replacing Unknown with Serial and writing it back, then picks
 * one of five comparison chains; setting SortType saves the new choice and swaps the chain. Every
 * chain puts equipped runes ahead of unequipped ones first, then tries its keys in a fixed order
 * through CompareSub and stops at the first key that differs. SortText and ToSortText turn a sort
 * type into label text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common
{
    public class cRuneSortComparer : IComparer<cRune>
    {
        public enum eSortScene
        {
            Default,            //ルーン図鑑

            /// <summary>
            /// RuneList has the same underlying value as Default, so the two cannot be told apart
            /// at runtime and both use the same stored option.
            /// </summary>
            RuneList = Default,
        }

        /// <summary>
        /// ルーンソートデフォルトの並び
        /// </summary>
        private const eRuneSort DEFAULT_SORT_TYPE = eRuneSort.Serial;

        private delegate int dCompare(cRune x, cRune y);
        /// <summary>
        /// Assigned by UpdateCompareFunc, which Load calls during construction, so Compare can be
        /// used as soon as the object exists.
        /// </summary>
        private dCompare m_Compare;
        private eRuneSort m_SortType;

        private eSortScene m_SortScene;

        /// <summary>
        /// Load must run here because Compare calls m_Compare without checking it for null.
        /// </summary>
        public cRuneSortComparer(eSortScene sort_scene)
        {
            m_SortScene = sort_scene;

            Load();
        }

        public eRuneSort SortType
        {
            get { return m_SortType; }
            // Save runs before UpdateCompareFunc, and every assignment writes and saves the option
            // data, even when the value is unchanged.
            set
            {
                m_SortType = value;
                Save();
                UpdateCompareFunc();
            }
        }

        public eSortScene SortScene
        {
            get { return m_SortScene; }
        }

        private void Load()
        {
            // Only a default branch exists, so every scene reads the same SortRune option.
            switch (m_SortScene)
            {
                default:
                    m_SortType = (eRuneSort)cGameManager.GetInstance().ParamManager.Option.SortRune;
                    break;
            }

            //セルが初めての場合は入手順に変更
            if (m_SortType == eRuneSort.Unknown)
            {
                // An Unknown stored value becomes Serial and is saved at once, so later loads read
                // a valid type.
                m_SortType = eRuneSort.Serial;
                Save();
            }

            UpdateCompareFunc();
        }

        private void Save()
        {
            switch (m_SortScene)
            {
                default:
                    cGameManager.GetInstance().ParamManager.Option.SortRune = (int)m_SortType;
                    break;
            }

            // Saves the option data right after the field is written, so the stored value matches
            // the current sort type.
            cGameManager.GetInstance().ParamManager.Option.Save();
        }

        /// <summary>
        /// 並び順別の比較関数を登録
        /// </summary>
        private void UpdateCompareFunc()
        {
            switch (m_SortType)
            {
                case eRuneSort.EffectType:
                    m_Compare = CompareEffectType;
                    break;
                case eRuneSort.Rare:
                    m_Compare = CompareRare;
                    break;
                case eRuneSort.Favorite:
                    m_Compare = CompareFavorite;
                    break;
                case eRuneSort.Level:
                    m_Compare = CompareLevel;
                    break;
                // Any value without its own case, including Serial and Unknown, uses
                // CompareSerial.
                default:
                    m_Compare = CompareSerial;
                    break;
            }
        }

        /// <summary>
        /// A negative result places x before y, following the sign that CompareSub produces.
        /// </summary>
        public int Compare(cRune x, cRune y)
        {
            return m_Compare(x, y);
        }

        //エフェクト種類→レア→レベル→図鑑入手順
        private int CompareEffectType(cRune x, cRune y)
        {
            int result;

            // The equip key comes first in every chain: if x is equipped and y is not, 0 - 1 = -1,
            // so x sorts first.
            if (CompareSub(x, y, out result, GetValueIsEquip))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueEffectType))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueRare))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueLevel))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueID))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueSerial))
            {
                return result;
            }

            // Returns 0 only when every key ties, including serial.
            return 0;
        }

        //レア→エフェクト→レベル→図鑑入手順
        private int CompareRare(cRune x, cRune y)
        {
            int result;

            if (CompareSub(x, y, out result, GetValueIsEquip))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueRare))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueEffectType))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueLevel))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueID))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueSerial))
            {
                return result;
            }

            return 0;
        }

        //レベル→レア→エフェクト→図鑑入手順
        private int CompareLevel(cRune x, cRune y)
        {
            int result;

            if (CompareSub(x, y, out result, GetValueIsEquip))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueLevel))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueEffectType))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueRare))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueID))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueSerial))
            {
                return result;
            }

            return 0;
        }

        //重要度>レア
        private int CompareFavorite(cRune x, cRune y)
        {
            int result;

            if (CompareSub(x, y, out result, GetValueIsEquip))
            {
                return result;
            }
            // After the equip key, favorites (1) come before non-favorites (0).
            if (CompareSub(x, y, out result, GetValueFavorite))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueEffectType))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueRare))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueLevel))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueID))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueSerial))
            {
                return result;
            }

            return 0;
        }

        //新着順
        private int CompareSerial(cRune x, cRune y)
        {
            // Starts at 0; once the last CompareSub finds a tie it has already set result to 0, so
            // the final return gives 0.
            int result = 0;

            if (CompareSub(x, y, out result, GetValueIsEquip))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueSerial))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueEffectType))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueRare))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueLevel))
            {
                return result;
            }
            if (CompareSub(x, y, out result, GetValueID))
            {
                return result;
            }

            return result;
        }

        private delegate int dGetValue(cRune x);

        /// <summary>
        /// Computes func(y) - func(x), so larger key values sort first, and returns true when that
        /// key decides the order. Example: Level 5 for x and 3 for y gives 3 - 5 = -2, so x sorts
        /// first.
        /// </summary>
        private bool CompareSub(cRune x, cRune y, out int result, dGetValue func)
        {
            result = func(y) - func(x);
            return (result != 0);
        }

        private int GetValueRare(cRune x)
        {
            return (int)x.Data.Rare;
        }
        private int GetValueLevel(cRune x)
        {
            return x.Level;
        }
        private int GetValueEffectType(cRune x)
        {
            // Negated so that effect types sort ascending: types 2 for x and 4 for y give -4 -
            // (-2) = -2, so type 2 sorts first.
            return -x.Data.RuneEffectType;
        }
        private int GetValueFavorite(cRune x)
        {
            return x.Favorite ? 1 : 0;
        }
        private int GetValueSerial(cRune x)
        {
            // Negated after the cast to int, so smaller serials sort first.
            return -(int)x.Serial;
        }
        private int GetValueIsEquip(cRune x)
        {
            return x.Equip ? 1 : 0;
        }
        private int GetValueID(cRune x)
        {
            // Negated, so lower IDs sort first.
            return -x.ID;
        }
        

        //=======================================================================//
        // プロパティ
        //=======================================================================//
        public string SortText
        {
            get { return ToSortText(m_SortType); }
        }

        /// <summary>
        /// Maps each sort type to a text key through Text.Get; any other value, such as Unknown,
        /// returns string.Empty.
        /// </summary>
        public string ToSortText(eRuneSort SortType)
        {
            switch (SortType)
            {
                case eRuneSort.Serial:      return Text.Get("CommonRuneSortSerial");
                case eRuneSort.EffectType:  return Text.Get("CommonRuneSortEffectType");
                case eRuneSort.Rare:        return Text.Get("CommonRuneSortRare");
                case eRuneSort.Favorite:    return Text.Get("CommonRuneSortFavorite");
                case eRuneSort.Level:       return Text.Get("CommonRuneSortLevel");
            }
            return string.Empty;
        }
    }
}
