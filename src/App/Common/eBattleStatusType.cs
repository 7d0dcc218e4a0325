using UnityEngine;

namespace Samurai.App.Common
{
	public enum eBattleStatusType
	{
		/// <summary>
		/// None is 0. All comes after Parameter and Status, and Max is 4.
		/// </summary>
		None,
		Parameter,//パラメーター変更
		Status,//ステータス異常
		All,//全て
		Max,
	}
}
