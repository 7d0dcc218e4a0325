/*
 * Keeps a saved list of scheduled device notifications next to the Android scheduling calls. Each
 * notification is passed to a native Java class through AndroidJavaClass, and is also serialized
 * to JSON and stored in a cDataCache text list. update removes entries from that list once their
 * time has passed. Campaign and spa notifications use fixed tag ranges so they can be cancelled by
 * tag, and PlayerPrefs keys make each campaign notice schedule once until clearAll deletes them.
 * Scheduling reads the game server clock, so the game manager and its server time must exist
 * before these methods run.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App;
using Samurai.App.Common;
using Samurai.Network;
using UnityEngine;

namespace Samurai {
	public static class cLocalNotification {									//【ローカル通知・保存】
		/// <summary>
		/// When true, sendSpa ignores the requested delay and schedules the spa notification five
		/// minutes ahead.
		/// </summary>
		public static bool DebugSpaLocalNotiricationEnabled = false;					// spa通知を有効
		public static bool DebugLocalNotiricationEnabled = false; //キャンペーンの通知を有効

		public const string LocalNotificationCacheName = "d92c5482e943a6710e1e3e0f67862a29";	// 念の為 Name をランダムで割り当てる
		/// <summary>
		/// Tag bases: advance notices use 100000 plus the campaign index, service notices use
		/// 110000 plus the index, and the spa notice uses the single tag 50000. Random tags from
		/// send fall between 1 and 10001, below all three.
		/// </summary>
		private const int CampainAdvanceTagStart = 100000;
		private const int CampainNorticeTagStart = 110000;
		private const int SpaNorticeTagStart = 50000;

		/// <summary>
		/// Created lazily on the first send or cancel and reused after that.
		/// </summary>
		private static AndroidJavaClass g_LocalNotification = null;

		private static AndroidJavaClass g_LocalNotificationReceiver = null;
		private static readonly string JavaNameSpace = "jp.co.obnetra.samuraiunityplayeractivity.SamuraiUnityPlayerActivity";//パッケージ名

		//---------------------------------------
		public static bool IsEnabled(int id, bool enabled) {
			if (id == 0) {
				return false;
			}

			return enabled;
		}

		//---------------------------------------
		/// <summary>
		/// すべてのローカル通知を得る
		/// </summary>
		/// <returns></returns>
		public static cLocalNotificationParam[] getArray() {
			// Pruning first means the returned array holds only entries whose time has not passed.
			update();
			try {
				cDataCache saveData = new cDataCache(LocalNotificationCacheName, string.Empty);
				string[] jsonvalues = saveData.LoadTextList();
				// The shared list is reused across calls, so it is cleared here. ToArray below
				// hands back a new array, so later calls don't change what the caller holds.
				var returnList = g_getArray_returnList;
				returnList.Clear();
				if (jsonvalues != null) {
					foreach (string key in jsonvalues) {
						cLocalNotificationParam param = new cLocalNotificationParam();
						var dic = MiniJSON.Json.Deserialize(key) as Dictionary<string, object>;
						param.Deserialize(dic);
						returnList.Add(param);
					}
				}
				return (cLocalNotificationParam[]) returnList.ToArray(typeof(cLocalNotificationParam));
			}
			catch (System.Exception e) {
				Debug.LogError("cLocalNotification.getArray() ... " + e.Message + ", " + e.Source);
			}
			// Reached only after an exception. A missing cache gives an empty array instead.
			return null;
		}

		/// <summary>
		/// 最新にUpdateする。
		/// </summary>
		public static void update(cTime now = null) {
			try {
				if (now == null) {
					now = cGameManager.GetInstance().ParamManager.GameServer.Time;
				}
				var saveData = new cDataCache(LocalNotificationCacheName, string.Empty);
				string[] jsonvalues = saveData.LoadTextList();

				var returnList = s_updateList;
				returnList.Clear();

				if (jsonvalues != null) {
					foreach(var key in jsonvalues) {
						cLocalNotificationParam param = new cLocalNotificationParam();
						var dic = MiniJSON.Json.Deserialize(key) as Dictionary<string, object>;
						param.Deserialize(dic);

						cTime time = new cTime(param.time);
						if (time.Time.Ticks >= now.Ticks) {
							returnList.Add(param);
						}
					}
				}

				// Runs once; the break in the empty case skips saving.
				do {
					if (returnList.Count <= 0) {
						saveData.Delete();
						saveData = null;
						break;
					} else {
						var saveList = s_newSaveLocalNotificationList;
						saveList.Clear();

						foreach (cLocalNotificationParam param in returnList) {
							var key = param.Serialize();
							saveList.Add(key);
						}
						saveData.SaveTextList(saveList.ToArray());
						saveData = null;
					}
				} while (false);
			}
			catch (System.Exception e) {
				Debug.LogError("cLocalNotification.update() ... " + e.Message + ", " + e.Source);
			}

			clear();
		}

		/// <summary>
		/// Appends one entry by loading the whole list, adding param at the end and saving every
		/// entry back. There is no duplicate check, so adding the same tag twice stores two
		/// entries.
		/// </summary>
		private static void add(cLocalNotificationParam param) {
			try {
				cDataCache saveData = new cDataCache(LocalNotificationCacheName, string.Empty);
				string[] jsonvalues = saveData.LoadTextList();

				var returnList = s_add_updateList;
				returnList.Clear();

				if (jsonvalues != null) {
					foreach (string key in jsonvalues) {
						cLocalNotificationParam v_param = new cLocalNotificationParam();
						var dic = MiniJSON.Json.Deserialize(key) as Dictionary<string, object>;
						v_param.Deserialize(dic);
						returnList.Add(v_param);
					}
				}
				returnList.Add(param);

				var saveList = s_newSaveLocalNotificationList;
				saveList.Clear();

				foreach (cLocalNotificationParam v_param in returnList) {
					try {
						var key = v_param.Serialize();
						saveList.Add(key);
					}
					catch (System.Exception e) {
						throw e;
					}
				}
				saveData.SaveTextList(saveList.ToArray());
				saveData = null;
			}
			catch (System.Exception e) {
				Debug.LogError("cLocalNotification.add() ... " + e.Message + ", " + e.Source);
			}
		}

		/// <summary>
		/// Reschedules entries, measuring each delay from the device clock (DateTime.Now) rather
		/// than the server clock, and skips times already past. Each entry goes through the
		/// single-notification send, which also saves it to the cache.
		/// </summary>
		public static void send(cLocalNotificationParam[] param) {
			foreach (cLocalNotificationParam p in param) {
				cTime time = new cTime(p.time);

				System.TimeSpan sp = time.Time - System.DateTime.Now;
				if (sp.Ticks >= 0) {
					send(p.title, p.content, sp);
				}
			}
		}

		//---------------------------------------
		//Spa
		public static void sendSpa( System.Func<string, string> text_callback, System.TimeSpan when ) {
			cGameManager gm = cGameManager.GetInstance();

			if( gm.ParamManager.Option.GetFlag( ePlayerOptionFlag.Push1 ) ) {

				string title = Text.Get( "CommonSpaNotificationTitle" );
				string text = text_callback( Text.Get( "CommonSpaNotificationText" ) );

				if( DebugSpaLocalNotiricationEnabled ) {
					when = new System.TimeSpan(0, 5, 0);
				}

				int id = SpaNorticeTagStart;

				send( title, text, when, id );
			}
		}
		//---------------------------------------
		public static void cancelSpa() {
			int id = SpaNorticeTagStart;
			cancel( id );
		}

		//---------------------------------------
		/// <summary>
		/// ローカル通知をDayに送信する。
		/// </summary>
		/// <param name="title">通知タイトル。</param>
		/// <param name="content">本文。</param>
		public static void send( string title, string content, System.TimeSpan when, int tag = 0, System.Action<int> tag_callback = null ) {

			// Tag 0 means pick one at random: Random.value lies in 0 to 1, so the tag becomes 1 to
			// 10001. For example, 0.25 gives 2501.
			if(tag == 0) {
				tag = (int)( UnityEngine.Random.value * 10000.0f ) + 1;
			}
			// A no-op default lets the final callback line run without a null check.
			if( tag_callback == null ) {
				tag_callback = ( int x ) => { };
			}

			cTime serverTime = cGameManager.GetInstance().ParamManager.GameServer.Time;
			System.DateTime nowTime = new System.DateTime( serverTime.Ticks );
			// The saved time is server time plus the delay. For example, server 10:00 with a 90
			// minute delay saves 11:30.
			System.DateTime targetTime = nowTime + when;

			try {
				if (g_LocalNotification == null) {
					g_LocalNotification = new AndroidJavaClass(JavaNameSpace + "$LocalNotification");
				}
				// The native call gets the body twice and the delay in whole seconds, truncated:
				// 90 minutes gives 5400 and 1.5 seconds gives 1. The tag is passed as the request
				// code, which cancel later uses.
				g_LocalNotification.CallStatic("sendNotification", title, content, content, ( int ) ( when.Ticks / System.TimeSpan.TicksPerSecond ),/* requestCode */ tag);
			} catch (System.Exception e) {
				Debug.LogException(e);
			}

			// Pruning before add keeps expired entries from being written back along with the new
			// one.
			update( serverTime );

			cLocalNotificationParam new_param = new cLocalNotificationParam();
			new_param.title = title;
			new_param.content = content;
			new_param.time = targetTime.ToString( cTime.ISO8601FORMAT );
			new_param.tag = tag;

			//保存
			add(new_param);

			// Runs last so the caller learns the tag actually used, including a random one.
			tag_callback( tag );
		}

		/// <summary>
		/// Cancels by tag through the native class. The saved cache entry stays until update
		/// removes it once its time passes.
		/// </summary>
		public static void cancel( int tag ) {
			try {

				if( g_LocalNotification == null ) {
					g_LocalNotification = new AndroidJavaClass( JavaNameSpace + "$LocalNotification" );
				}
			try {
				g_LocalNotification.CallStatic("cancelSendLocalNotification", tag);

				}catch (System.Exception e) {
					Debug.LogException(e);
				}

			}catch (System.Exception e) {
				Debug.LogException(e);
			}
		}

		public static void clear() {
		}

		public static void cancelAll() {
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager paramman = gm.ParamManager;
			cManagementData manageData = paramman.ManagementData;
			// Example: CampaignMax 2 cancels 110000, 100000, 110001 and 100001, then the spa tag
			// 50000.
			for (int i = 0; i < manageData.CampaignMax; i++) {
				cancel(CampainNorticeTagStart + i);
				cancel(CampainAdvanceTagStart + i);
			}
			cancel(SpaNorticeTagStart);
		}

		public static void sendAll() {
			Debug.LogInfo( eTTY.System, "local Notification sendAll()" );
			cGameManager gm = cGameManager.GetInstance();
			// Campaign notices are scheduled only while the player's Push1 option flag is set.
			if( gm.ParamManager.Option.GetFlag( ePlayerOptionFlag.Push1 ) ) {
				Debug.LogInfo( eTTY.System, "local Notification sendCampain()" );
				sendCampaign();
			}
		}

		/// <summary>
		/// Deleting the once-only keys lets the next sendAll schedule every campaign notice again.
		/// </summary>
		public static void clearAll() {
			clearCampaign();
		}

		//---------------------------------------
		private static void sendCampaign() {
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager paramman = gm.ParamManager;

			// All campaign delays are measured from this one server-time snapshot.
			cTime serverTime = cGameManager.GetInstance().ParamManager.GameServer.Time;
			System.DateTime serverDateTime = new System.DateTime( serverTime.Ticks );
            cManagementData manageData = paramman.ManagementData;
			for (int i = 0; i < manageData.CampaignMax; i++) {
				cCampaignData campaignData = manageData.getCampaignData(i);
				if (campaignData == null) continue;

				//告知ON
				string key_advance = tag_advance( i );
				{
					bool enabled = IsEnabled( i, campaignData.AdvanceNoticeEnable );
					if( enabled ) {
						Debug.LogInfo( eTTY.System, "local Notification advance : " + campaignData.HasAdvanceNotice + ":" + campaignData.HasAdvanceNotice + ":" + !PlayerPrefs.HasKey( key_advance ) );
					}

					// The PlayerPrefs key written below blocks this branch on later calls. It is
					// written before send, so a failed native call still counts as done.
					if( enabled &&
						PlayerPrefs.HasKey( key_advance ) == false &&
						campaignData.AdvanceNotice != null ) {

						//告知1回限り
						PlayerPrefs.SetString( key_advance, "true" );
						//遠くの時間帯（ローカル通知１日後）
						System.TimeSpan timespan = System.TimeSpan.FromDays(1);
						System.DateTime backtime = serverDateTime + timespan;
						System.DateTime datetime = new System.DateTime( backtime.Year, backtime.Month, backtime.Day, 12, 0, 0 );//事前告知ローカル（１２）
                        // Targets noon of the next server day. Example: server 21:30 gives a delay
                        // of 14 hours 30 minutes, and server 08:00 gives 28 hours.
                        System.TimeSpan when = datetime - serverDateTime;
						Debug.LogInfo( eTTY.System, "local Notification reserved : " + campaignData.AdvanceNotice + " : " + datetime.ToString() );
                        send(campaignData.AdvanceNotice, campaignData.AdvanceNotice, when, CampainAdvanceTagStart + i);
					}
				}

				//告知ON
				string key_service = tag_service( i );
				{
					bool enabled = IsEnabled( i, campaignData.ServiceNoticeEnable );
					if( enabled ) {
						Debug.LogInfo( eTTY.System, "local Notification service : " + campaignData.HasServiceNotice + ":" + campaignData.ServiceNoticeEnable + ":" + !PlayerPrefs.HasKey( key_service ) );
					}
					// The key is written before the start-time check. An index whose start lies
					// ahead is therefore marked without being scheduled, and later calls skip it
					// until clearCampaign deletes the key.
					if( enabled &&
						PlayerPrefs.HasKey( key_service ) == false &&
						campaignData.ServiceNotice != null ) {

						{
							//告知1回毎
							{
								PlayerPrefs.SetString( key_service, "true" );

								System.TimeSpan when = System.TimeSpan.Zero;
								cTime start = campaignData.StartTime;

								// Only campaigns that started at or before server time get here,
								// so the delay is zero or negative.
								if (start.Ticks <= serverDateTime.Ticks) {
									System.DateTime datetime = new System.DateTime( start.Year, start.Month, start.Day, start.Hour, start.Minute, start.Second );
									when = datetime - serverDateTime;

									Debug.LogInfo( eTTY.System, "local Notification reserved : " + campaignData.ServiceNotice + " : " + datetime.ToString() );
									send( campaignData.ServiceNotice, campaignData.ServiceNotice, when, CampainNorticeTagStart + i );
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Deletes both once-only keys for each campaign index. Native notifications already
		/// scheduled are left alone.
		/// </summary>
		private static void clearCampaign() {
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager paramman = gm.ParamManager;

			cManagementData manageData = paramman.ManagementData;
			for (int i = 0; i < manageData.CampaignMax; i++) {
				string key_advance = tag_advance( i );
				string key_service = tag_service( i );
				PlayerPrefs.DeleteKey( key_advance );
				PlayerPrefs.DeleteKey( key_service );
			}
		}

		private static string tag_advance( int id ) {
			// Pads the index to three digits, for example 7 gives "eCampaign.No007_advance".
			return string.Format("eCampaign.No{0:000}_advance", id );
		}
		private static string tag_service( int id ) {
			return string.Format("eCampaign.No{0:000}_service", id );
		}
		private static string tag_spa( int id ) {
			return string.Format( "Spa_Kunoichi{0:000}", id );
		}

		/// <summary>
		/// Scratch lists reused by getArray, update and add. update and add both fill
		/// s_newSaveLocalNotificationList, so each clears it before use.
		/// </summary>
		static ArrayList g_getArray_returnList = new ArrayList();
		static List<string> s_newSaveLocalNotificationList = new List<string>();
		static ArrayList s_updateList = new ArrayList();
		static ArrayList s_add_updateList = new ArrayList();

	}
}
