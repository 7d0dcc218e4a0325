using UnityEngine;

namespace Samurai.App.Common
{
	///<summary>
	///キャラクター別に使用するスロットパラメータの当たりテーブル
	///</summary>
	public enum eCharacterType {
		/// <summary>
		/// None is 0, so No001 is 1, No002 is 2 and Max is 3.
		/// </summary>
		None, 
		No001, 		// イベリス
		No002, 		// サイ
		Max
	}
}
