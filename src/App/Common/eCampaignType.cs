/*
 * Identifies campaigns by numbered entries; None is pinned to zero, so each entry's value equals
 * its number, e.g. No016 is 16.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public enum eCampaignType {
		None = 0,
		
		No001,  // Taosu de Kaifukuc<キャンペーン開始記念！倒して回復キャンペーン>
		No002,
		No003,
		No004,	// □ゲーム初回起動かつ釧魂玉新規購入（イベント付き）
		No005,	// □ゲーム初回起動かつ釧魂玉新規購入（イベント付き）
		No006,
		No007,
		No008,
		No009,
		No010,
		No011,
		No012,
		No013,
		No014,
		No015,
		No016, // ログイン200日突破記念
		No017, // サムライズムアプリトップ画面・ステータス画面等の「問合せ」Uを押した後の
		No018, 
		No019, 
		No020, 
		No021, 
		No022, 
		No023, 				//AppStore
		No024, 				//AppStore
		/// <summary>
		/// Max is 25, one past the last campaign.
		/// </summary>
		Max,
	}
}
