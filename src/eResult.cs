/*
 * None is 0, so an unset result stays distinct from OK (1), Cancel (2) and Shotage (3).
 */
using UnityEngine;
using Samurai;

/**
 * @file   Define.cs
 * @brief  ゲーム用の定義集
 */

namespace Samurai
{
    namespace App
    {
        namespace Home
        {
            namespace MyPageStore
            {
                // 結果返り値部
                public enum eResult
                {
                    None,

                    OK,         // 領収書ください
                    Cancel,     // 領収書いらない
                    Shotage,    // 宝石が足りない
                }
            }
        }
    }
}
