/*
 * Declares two enumerations for the casino screen, the phase and a drum-button state, with no
 * logic.
 */
using UnityEngine;
using Samurai;

/**
 * @file   Define.HomeCasino.cs
 * @brief  ゲーム用の定義集
 */

namespace Samurai
{
    namespace App
    {
        namespace Home
        {
            // 画面状態
            public enum eHomeCasinoPhase
            {
                /// <summary>
                /// Implicit values run Top = 0 to ReEntry = 8; for example Boost is 4 and Return is
                /// 7.
                /// </summary>
                Top,                                // カジノTOP

                Game,                               // ルーレットゲーム
                GameResult,                         // ルーレット結果

                Invest,                             // 熊手投資

                Boost,                              // 大回転ボーナス
                BoostRankLock,                      // 大回転ボーナスランク制限
                BoostResult,                        // 大回転ボーナス結果

                Return,                             // モード終了

                ReEntry,                            // 再入場
            }

            // ドラムボタンの状態
            internal enum eHomeCasinoDrumButtonState
            {
                /// <summary>
                /// This enum is internal to the assembly; None is 0 and the default.
                /// </summary>
                None,
                Normal,
                Lock,
                Select,
            }
        }
    }
}
