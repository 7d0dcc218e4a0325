/*
 * Holds a game clock that starts from server time, device time, explicit date parts or a parsed
 * string, and then advances by elapsed device time. update(string) sets the clock from a server
 * string and records the sync moment. update() adds the device time elapsed since the last update,
 * so the clock keeps running between syncs even when the device's absolute time is off.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Samurai.App.Common {
	[Serializable]
	public class cTime {
		/// <summary>
		/// The clock value exposed through Time and the date-part properties.
		/// </summary>
		private DateTime m_Time;
		/// <summary>
		/// Device time of the last advance or sync; update() measures elapsed time from here.
		/// </summary>
		private DateTime m_UpdateTime;
		/// <summary>
		/// Device time of the last server sync; the fixed initial date keeps MinutesFromSync large
		/// until update(string) is called.
		/// </summary>
		private DateTime m_SyncTime;

		public static readonly string ISO8601FORMAT = "yyyy-MM-dd'T'HH:mm:sszzz";

		public cTime() {
			cGameManager gameManager = cGameManager.GetInstance();

			if ((null != gameManager) &&
			    (null != gameManager.ParamManager) &&
			    (null != gameManager.ParamManager.GameServer)) { 
				// Prefers the server clock when the game manager, parameter manager and game
				// server all exist; otherwise it falls back to device time.
				this.m_Time = gameManager.ParamManager.GameServer.Time.Time;
			} else { 
				m_Time = DateTime.Now;
			}
			// ぴったり同じだとupdateに来たときに動かないので、通信での時刻取得をしないSceneはそちらを利用して初期化すること。
			m_UpdateTime = DateTime.Now;
			m_SyncTime = new DateTime(2000,1,1);
		}
		public cTime(int y, int m, int d, int h, int min, int sec) {
			m_Time = new DateTime(y, m, d, h, min, sec);
			// ぴったり同じだとupdateに来たときに動かないので、通信での時刻取得をしないSceneはそちらを利用して初期化すること。
			m_UpdateTime = DateTime.Now;
			m_SyncTime = new DateTime(2000,1,1);
		}
		// DateTime情報の文字列表現をパースしてそのまま初期化
		public cTime(string datetime) {
			try {  
				m_Time = DateTime.Parse(datetime, null, DateTimeStyles.RoundtripKind);
			}  catch (FormatException) {
				// An unparsable string leaves the clock at tick zero instead of throwing.
				m_Time = new DateTime(0);
			}
			// ぴったり同じだとupdateに来たときに動かないので、通信での時刻取得をしないSceneはそちらを利用して初期化すること。
			m_UpdateTime = DateTime.Now;
			m_SyncTime = new DateTime(2000,1,1);
		}
		// コピー用
		public cTime (cTime t){
			m_Time = t.m_Time;
			m_UpdateTime = t.m_UpdateTime;
			m_SyncTime = t.m_SyncTime;
		}
		
		public void update(string param) {
			try {
				this.m_Time = DateTime.Parse(param, null, DateTimeStyles.RoundtripKind);
			} catch (FormatException) {
				m_Time = new DateTime(0);
			}
			// Both markers move to the device time of this sync, so the next update() counts only
			// time after it.
			m_SyncTime = m_UpdateTime = DateTime.Now;
		}
		// デバイスの時間が狂っているとsyncさせても狂ってるのでデバイス独自の時間
		public void update() {
			if (DateTime.Now != m_UpdateTime) {
				// Example: clock 12:00, last update at device time 09:00, device now 09:05: the
				// clock becomes 12:05 and the marker moves to 09:05.
				TimeSpan diffTime = DateTime.Now - m_UpdateTime;		// DateTime - DateTime = TimeSpan
				m_Time += diffTime;
				m_UpdateTime = DateTime.Now;
			}
		}
		
		public Int32 MinutesFromSync {
			get {
				// Whole minutes since the last sync, truncated by the cast.
				return (Int32)((DateTime.Now - m_SyncTime).TotalMinutes);
			}
		}

		public DateTime Time {
			get {
				return this.m_Time;
			}
		}
		public Int32 Year {
			get {
				return this.m_Time.Year;
			}
		}
		public Int32 Month {
			get {
				return this.m_Time.Month;
			}
		}
		public Int32 Day {
			get {
				return this.m_Time.Day;
			}
		}
		public Int32 Hour {
			get {
				return this.m_Time.Hour;
			}
		}
		public Int32 Minute {
			get {
				return this.m_Time.Minute;
			}
		}
		public Int32 Second {
			get {
				return this.m_Time.Second;
			}
		}
		public DayOfWeek DayOfWeek {
			get {
				return this.m_Time.DayOfWeek;
			}
		}
		public Int64 Ticks {
			get {
				return this.m_Time.Ticks;
			}
		}

		public void add(int Day, int Hour, int Minute, int Second) {
			TimeSpan timeSpan = new TimeSpan(Day, Hour, Minute, Second);
			m_Time = m_Time.Add(timeSpan);
		}
		/// <summary>
		/// Returns +1 when this clock is earlier than t, -1 when it is later and 0 when they are
		/// equal.
		/// </summary>
		public int compare(cTime t) {
			if (m_Time < t.m_Time) {
				return +1;
			} else if(m_Time > t.m_Time) {
				return -1;
			} else {
				return 0;
			}
		}

		/// <summary>
		/// Always non-negative. Example: with this at 10:00 and t at 10:30, compare gives +1 and
		/// the result is t minus this, 30 minutes.
		/// </summary>
		public TimeSpan diff(cTime t) {
			if (compare(t) > 0) {
				return t.m_Time - m_Time;
			} else {
				return m_Time - t.m_Time;
			}
		}
		// テキスト用の文字列を返す
		public string Text {
			// The format string is looked up by key in the text table.
			get {
				return m_Time.ToString(Samurai.App.Text.Get("CommonDateTimeFormat"));
			}
		}
		// ISO8601準拠の文字列を返す
		public string IsoString {
			// zzz writes the UTC offset, such as +09:00.
			get {
				return m_Time.ToString(ISO8601FORMAT);
			}
		}
	}
}
