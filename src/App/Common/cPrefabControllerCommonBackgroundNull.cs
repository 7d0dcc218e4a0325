/*
 * Implements IBackground with members that do nothing. It reports itself initialized at once, its
 * create coroutine ends immediately, Show and Hide are empty, and catalog mode can never be turned
 * on.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
    /// <summary>共通背景のNull拡張</summary>
    public class cPrefabControllerCommonBackgroundNull : IBackground
    {
        /// <summary>コンストラクタ</summary>
        public cPrefabControllerCommonBackgroundNull()
        {
        }

        /// <summary>初期化完了か</summary>
        public bool IsInitialize
        {
            // Always true, so any wait on initialization ends on the first check.
            get { return true; }
        }

        /// <summary>データの作成</summary>
        /// <returns>なし</returns>
        public IEnumerator create()
        {
            yield break;
        }

        /// <summary>非表示</summary>
        /// <param name="delay">遅らせる時間</param>
        /// <returns>なし</returns>
        public void Hide(float delay = 0)
        { }

        /// <summary>表示</summary>
        /// <param name="delay">遅らせる時間</param>
        /// <returns>なし</returns>
        public void Show(float delay = 0)
        { }

        /// <summary>背景の切り替え</summary>
        /// <param name="isCatalogMode">図鑑モードか</param>
        /// <returns>切り替え前の状態</returns>
        public bool SetCatalogMode(bool isCatalogMode)
        {
            // Ignores the request and reports false as the previous mode.
            return false;
        }
    }
}
