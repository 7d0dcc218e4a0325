/*
 * Sends game events to MetapsAnalyticsScript through static helpers. Each public method picks a
 * category and name, and the private Track methods check them with Validate, skipping the send and
 * returning false on failure. Two timestamps measure how long a scene was shown and how long the
 * game was suspended, reported in whole seconds. A PlayerPrefs flag makes the install event send
 * once.
 */
using System;
using System.Text;
using Samurai.App;
using UnityEngine;

namespace Samurai {
	public static class cMetaps {
		private const bool Enabled = true;
		public const string FirstInstallFlag = "Samurai_FirstInstallFlag";
		/// <summary>
		/// Ticks per second, since DateTime ticks are 100 nanoseconds.
		/// </summary>
		private const long Sec = 10000000;
		private static readonly Encoding encoding = Encoding.GetEncoding("utf-8");
		private static DateTime g_sceneChangeTime = DateTime.Now;
		private static DateTime g_sceneSuspendTime = DateTime.Now;

		private static bool TrackEvent(string category, string name) {
			MetapsAnalyticsScript.SetLogEnabled(true);
			if (Validate(category) && Validate(name)) {
				MetapsAnalyticsScript.TrackEvent(category, name);
				return true;
			}

			return false;
		}
		private static bool TrackEvent(string category, string name, int value) {
			MetapsAnalyticsScript.SetLogEnabled(true);
			if (Validate(category) && Validate(name)) {
				MetapsAnalyticsScript.TrackEvent(category, name, value);
				return true;
			}

			return false;
		}
		private static bool TrackPurchase(string productId, string currency, double price) {
			MetapsAnalyticsScript.SetLogEnabled(true);
			if (Validate(productId) && Validate(currency) && price > 0) {
				Debug.LogInfo( eTTY.System, "MetapsAnalyticsScript.TrackPurchase() : "+productId+", "+price + ", "+currency);
				MetapsAnalyticsScript.TrackPurchase(productId, price, currency);
				return true;
			}

			return false;
		}
		private static bool TrackSpend(string category, string name, int value) {
			MetapsAnalyticsScript.SetLogEnabled(true);
			if (Validate(category) && Validate(name)) {
				MetapsAnalyticsScript.TrackSpend(category, name, value);
				return true;
			}

			return false;
		}

		// メタップスは64byteを超えた場合でもバリデーションに引っかかり、
		// 例外が発生しないため、ここで対応する
		private static bool Validate( string data ) {
			if( string.IsNullOrEmpty( data ) ) {
				return false;		
			}

			// UTF-8 byte count equals character count only when every character is single-byte
			// ASCII, so any other character rejects the string. For example, "Stage1" passes.
			if( encoding.GetByteCount( data ) != data.Length ) {
				return false;
			}
			if (data.Length > 64) {
				return false;
			}

			return true;
		}

		// 画面滞在時間
		private static int getStayingTime() {
			DateTime nowTime = DateTime.Now;
			// Whole seconds, truncated: 90.7 seconds gives 90.
			return (int)(( nowTime - g_sceneChangeTime ).Ticks / Sec);
		}

		// ゲームを中断していた時間
		private static int getResumeTime() {
			DateTime nowTime = DateTime.Now;
			return (int)( ( nowTime - g_sceneSuspendTime ).Ticks / Sec );
		}

		// Event 
		public static bool TrackEventSceneStart(string sceneName) {
			g_sceneChangeTime = DateTime.Now;
			return TrackEvent("SceneStart", sceneName);
		}
		/// <summary>
		/// Stay time counts from the last TrackEventSceneStart, the only call that resets
		/// g_sceneChangeTime.
		/// </summary>
		public static bool TrackEventSceneChange(string sceneName) {
			return TrackEvent("SceneChange", sceneName, getStayingTime());
		}
		public static bool TrackEventSceneAbort(string sceneName) {
			return TrackEvent("SceneAbort", sceneName, getStayingTime());
		}

		// Install
		public static bool TrackEventInstall() {
			// The flag is set before sending, so an event that fails validation is not retried.
			if ( PlayerPrefs.HasKey( FirstInstallFlag )==false ) {
				PlayerPrefs.SetString( FirstInstallFlag, "True" );
				return TrackEvent("Install", "Install");
			}
			return false;
		}
		// 購入ボタンを押した際に送信する
		public static bool TrackPurchaseReserved(string productId, double price) {
			Debug.LogInfo( eTTY.System, "cMetaps.TrackPurchaseStart()" );
			// Product and price go into the name, so a long product ID can push it past 64
			// characters and the event is dropped.
			return TrackEvent("Purchace", "Reserved :"+productId+" price="+price );
		}

		// 購入結果に対する送信（成功）
		public static bool TrackPurchaseSucceed(string productId, double price, string currency) {
			Debug.LogInfo( eTTY.System, "cMetaps.TrackPurchaseSucceed()" );
			// Sent only when price is above zero and the product and currency pass Validate.
			return TrackPurchase(productId, currency, price);
		}

		// アイテム消費（ボスチャレンジ）
		public static bool TrackSpendItem(string CategoryToString, string IdToString, int value) {
			return TrackSpend(CategoryToString, IdToString, value);
		}

		// Suspend
		public static bool TrackEventLastSceneAccess(string sceneName) {
			return TrackEvent("LastSceneAccess", sceneName, getStayingTime());
		}
		public static bool TrackEventSuspendSceneAccess(string sceneName) {
			// Marks the suspend start for getResumeTime, then reports the time since the last
			// scene start.
			g_sceneSuspendTime = DateTime.Now;
			return TrackEvent("SuspendSceneAccess", sceneName, getStayingTime());
		}
		public static bool TrackEventResumeSceneAccess(string sceneName) {
			return TrackEvent("ResumeSceneAccess", sceneName, getResumeTime());
		}

		// チュートリアルが終わった際の送信
		public static bool TrackEventTutorial(string tutorialStatus ) {
			return TrackEvent("Tutorial", tutorialStatus );
		}

		public static bool TrackEventBattleSkip( string info ) {
			return TrackEvent( "BattleSkip", info );
		}

		public static bool TrackEventDemo2DSkip( string demoName ) {
			return TrackEvent( "Demo2DSkip", demoName );
		}
		public static bool TrackEventDemo3DSkip( string demoName ) {
			return TrackEvent( "Demo3DSkip", demoName );
		}
	}
}
