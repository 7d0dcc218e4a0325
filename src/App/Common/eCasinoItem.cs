using UnityEngine;

namespace Samurai.App.Common
{
	///<summary>
	///カジノ導入(572)のアイテム
	///</summary>
	public enum eCasinoItem {
		/// <summary>
		/// None is 0, Miss is 1, Up is 2 and Max is 3.
		/// </summary>
		None, 
		Miss,	// ミスの抽出確率を10%下げる（キャラ別）
		Up,		// 勲章が出やすくなる（キャラ別）
		Max
	}
}
