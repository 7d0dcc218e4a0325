using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
    /// <summary>
    /// UI-背景作成時
    /// </summary>
    public interface IBackground
    {
		/// <summary>
		/// Coroutine that builds the background; IsInitialize reports when it has finished.
		/// </summary>
		IEnumerator create ();
		bool IsInitialize {get;}

		/// <summary>
		/// Delay is in seconds; zero acts at once.
		/// </summary>
		void Show(float delay = 0.0f);
		void Hide(float delay = 0.0f);

        /// <summary>
        /// 図鑑画面のときのみ呼ぶ
        /// 
        /// 図鑑画面
        /// →UI_Under カメラ背景
        /// </summary>
        /// <param name="IsCatalogMode">true>>図鑑表示 false>>図鑑非表示</param>
        /// <returns>影響を受けるかどうか</returns>
        bool SetCatalogMode(bool IsCatalogMode);
    }
}
