/*
 * Maps sound identifiers to the strings the sound system uses. Cue sheet names come from an array
 * indexed by enum value, and cue names are formatted from the numeric enum value.
 */
using UnityEngine;
using Samurai;

namespace Samurai
{
    public class cSoundEffectReference
    {
        public enum eCueSheetName
        {
            Field,              // フィールド
            Battle,             // バトル
            Home,               // 拠点画面
            BattleKunoichi001,  // くノ一１発目のボイス
            BattleSamurai0001,  // サムライ1
            BattleSamurai0002,  // サムライ2
            BattleSamurai0003,  // サムライ3
            BattleSamurai0004,  // サムライ4
            BattleSamurai0005,  // サムライ5
            BattleSamurai0006,  // サムライ6
            BattleBoss001,      // ボス1
        }

        /// <summary>
        /// Indexed by the eCueSheetName ordinal, so entries must stay in enum order; an enum member
        /// without an entry throws IndexOutOfRangeException.
        /// </summary>
        private static string[] m_CueSheetNames =
        {
            "Field",
            "Battle",
            "Home",
            "BattleKunoichi001",        // エフェクトボイス
            "BattleSamurai0001",        // サムライ1のエフェクトボイス
            "BattleSamurai0002",        // サムライ2のエフェクトボイス
            "BattleSamurai0003",        // サムライ3のエフェクトボイス
            "BattleSamurai0004",        // サムライ4のエフェクトボイス
            "BattleSamurai0005",        // サムライ5のエフェクトボイス
            "BattleSamurai0006",        // サムライ6のエフェクトボイス
            "BattleBoss001",            // ボス1のエフェクトボイス
        };

        public static string GetCueSheetName(eCueSheetName target)
        {
            return m_CueSheetNames[(int)target];
        }

        /// <summary>
        /// CurSheetの登録名から登録番号を割り出す
        /// </summary>
        public enum eCueName
        {
            /// <summary>
            /// Values are the cue numbers themselves, which GetCueName turns into names.
            /// </summary>
            None = 0,

            // タイトル画面movie SE
            se394 = 394,

            // シーン切替SE
            se395 = 395,

            se458 = 458,
            // ボスガチャ
            se461 = 461,

            // ガチャオープン
            se472 = 472,
        }

        public static string GetCueName(eCueName id)
        {
            // Pads to three digits: se394 gives "se394", None gives "se000", and a value of 1000
            // or more keeps all its digits.
            return string.Format("se{0:000}", (int)id);
        }
    }

}
