/*
 * Runs a Unity IMGUI debug entry menu where a tester picks server URLs from lists read out of a
 * JSON resource, views or clears stored account IDs, edits debug settings and chooses a scene to
 * launch. Awake calls Load, which builds the settings through initializeDebug and maps each URL
 * saved in PlayerPrefs back to an index in its list. OnGUI then draws a header and hands off to
 * one screen per eState value. The server-select screens write into the index fields by ref. A
 * scene button sets the scene name, moves to Exit and calls Save, which turns the indices back
 * into URLs, stores them in the static override fields and in PlayerPrefs, and makes end report
 * true.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;

namespace Samurai
{
	namespace SDebug
	{
		/// <summary>
		/// Menu component; the server lists and selections it draws come from m_settings, which
		/// Awake fills before the first OnGUI pass.
		/// </summary>
		public class cMbTestEntryMenu : aMb
		{
			//===============================================
			private const string PlayerPrefsKeyAuthServerURL = "Debug_PlayerPrefsKeyAuthServerURL";
			private const string PlayerPrefsKeyGameServerURL = "Debug_PlayerPrefsKeyGameServerURL";
			private const string PlayerPrefsKeyCDNServerURL = "Debug_PlayerPrefsKeyCDNServerURL";
			private const string PlayerPrefsKeyBannerServerURL = "Debug_PlayerPrefsKeyBannerServerURL";
			private const string PlayerPrefsKeyChatServerURL = "Debug_PlayerPrefsKeyChatServerURL";
			private const string PlayerPrefsKeyMultiplayServerURL = "Debug_PlayerPrefsKeyMultiplayServerURL";
			/// <summary>
			/// With 1.6 on a 1136x640 screen, scaley is 1.6, ScreenW is 1136 / 1.6 = 710 and
			/// ScreenH is 400, so the GUI is drawn larger than one pixel per unit.
			/// </summary>
			private const float ScaleMag = 1.6F;		//! 倍率

			/// <summary>
			/// Indices into the matching lists in m_settings.serverlist; Load sets them from
			/// PlayerPrefs and falls back to 0 when the saved URL is not in the list.
			/// </summary>
			private int m_authServerIndex = 0;
			private int m_gameServerIndex = 0;
			private int m_cdnServerIndex = 0;
			private int m_bannerServerIndex = 0;
			private int m_chatServerIndex = 0;
			private int m_multiplayServerIndex = 0;

			/// <summary>
			/// Index into the game server list that the GameServerPlayerID screen shows; the
			/// per-row "account" button sets it, separately from m_gameServerIndex.
			/// </summary>
			private int m_accountIndex = 0;

			//===============================================
			private cDebugServerSettings m_settings = null;
			/// <summary>
			/// One scroll position shared by every screen; ChangeState zeroes it so a newly opened
			/// screen starts at the top.
			/// </summary>
			private Vector2 m_scrollCommon;
			private eState m_state = eState.Entry;
			/// <summary>
			/// GUI.color as it was at the start of the current OnGUI pass; the red, green and cyan
			/// tints put it back after drawing.
			/// </summary>
			private Color m_defaultColor;
			/// <summary>
			/// Arms the "clear done" button on the entry screen, so clearing the account there
			/// takes two clicks.
			/// </summary>
			private bool m_accountReset = false;
			/// <summary>
			/// Content height measured by the previous OnGUI_DebugSettings pass; it starts at 0, so
			/// the first frame's scroll area is empty until the next frame corrects it.
			/// </summary>
			private int DebugSettingsHeight;

			public string nextSceneName {
				get {
					return m_nextSceneName;
				}
			}
			private string m_nextSceneName = string.Empty;

			private string m_versionInfo = string.Empty;
			private string m_bundleVersion = string.Empty;
			private string m_buildIdentifier = string.Empty;

			/// <summary>
			/// IDs shown on the entry screen; an empty value is re-read from storage by
			/// initializePlayerIDs, and clearPlayerIDs empties all four to force that.
			/// </summary>
			private string udid = string.Empty;
			private string secret_key = string.Empty;
			private string device_id = string.Empty;
			private string player_name = string.Empty;

			//===============================================
			//! コード上からセットできるOverride
			private static string CustomAuthServerURL = string.Empty;
			private static string CustomGameServerURL = string.Empty;
			private static string CustomCdnServerURL = string.Empty;
			private static string CustomBannerServerURL = string.Empty;
			private static string CustomChatServerIP = string.Empty;
			private static string CustomMultiplayServerIP = string.Empty;


			//===============================================
			public bool end {
				get {
					return m_state == eState.Exit;
				}
			}

			//===============================================
			private float sysAspect {
				// Height over width, e.g. 1080 / 1920 = 0.5625.
				get {
					return (float)Screen.height / Screen.width;
				}
			}

			private float baseAspect {
				get {
					// Reference aspect 640 / 1136, about 0.5634.
					return 640.0F / 1136;
				}
			}

			private float aspectGap {
				get {
					// Greater than 1 on screens wider than the reference. For example, at
					// 2436x1125 sysAspect is about 0.4618, so the gap is about 1.22.
					return baseAspect / sysAspect;
				}
			}

			private float scalex {
				get {
					// Horizontal scale, e.g. a 2272-wide screen gives 2 * 1.6 = 3.2.
					return Screen.width / 1136.0F * ScaleMag;
				}
			}

			private float scaley {
				get {
					// OnGUI uses this for both axes so the layout keeps its proportions. For
					// example, a 1280-high screen gives 2 * 1.6 = 3.2.
					return Screen.height / 640.0F * ScaleMag;
				}
			}

			private float ScreenW {
				get {
					// Full screen width in GUI units once scaled by scaley: Screen.width / scaley
					// simplifies to 1136 * aspectGap / 1.6, which is 710 at the reference aspect
					// and about 866 at a gap of 1.22.
					return 1136.0F * aspectGap / ScaleMag;
				}
			}

			private float ScreenH {
				get {
					// Full screen height in GUI units, because Screen.height / scaley is always
					// 640 / 1.6 = 400.
					return 400.0F;
				}
			}


			//===============================================
			private void ChangeState(eState state)
			{
				m_scrollCommon = new Vector2(0, 0);
				m_state = state;
			}

			/// <summary>
			/// Returns a nested JSON object, or null when the dictionary is null or the key is
			/// missing, so chained lookups stay null instead of throwing. A value present under the
			/// key that is not a dictionary makes the cast throw InvalidCastException.
			/// </summary>
			private static Dictionary<string, object> TryGetDirectory(Dictionary<string, object> dictionary, string key) {
				if (null == dictionary) {
					return null;
				}
				object tmp;
				if (false == dictionary.TryGetValue(key, out tmp)) {
					return null;
				}
				return (Dictionary<string, object>)tmp;
			}
			/// <summary>
			/// Gives zeroValue when the dictionary is null or the key is missing. Otherwise it
			/// unboxes directly, so the stored object must be exactly of type T; for example,
			/// "enable" must deserialize as a bool.
			/// </summary>
			private static T TryGetValue<T>(Dictionary<string, object> dictionary, string key, T zeroValue) {
				if (null == dictionary) {
					return zeroValue;
				}
				object tmp;
				if (false == dictionary.TryGetValue(key, out tmp)) {
					return zeroValue;
				}
				T key_value = (T)tmp;
				return key_value;
			}

			//===============================================
			private static void initializeServerList(cDebugServerSettings settings, Dictionary<string, object> serverList, eServerType type) {
				// Lowercases the enum name, e.g. eServerType.CDN becomes "cdn". Each group under
				// that type adds its "mobile" string in key enumeration order, and a group without
				// one adds an empty string so the indices stay aligned. Types missing from the
				// JSON add no entry. settings.serverlist must already exist, and adding the same
				// type twice would throw from Dictionary.Add.
				string type_str = type.ToString().ToLower();			// "auth", "game", "cdn", "banner",  "multiplay", "chat" only
				Dictionary<string, object> typeList = TryGetDirectory(serverList, type_str);
				if (null != typeList) {
					ArrayList serverurlList = new ArrayList();
					foreach( string group in typeList.Keys ) {
						Dictionary<string, object> server = TryGetDirectory(typeList, group);
						serverurlList.Add(TryGetValue(server, "mobile", string.Empty));
					}
					settings.serverlist.Add(type_str, serverurlList);
				}
			}
			/// <summary>
			/// Reads the DebugServerSettings text resource with MiniJSON. With no resource it
			/// returns a default-constructed cDebugServerSettings. Each default URL comes from
			/// "&lt;type&gt;URL"."mobile". The "offline" entry is read with the indexer and a cast,
			/// so unlike the helper lookups it must be present and boolean.
			/// </summary>
			public static cDebugServerSettings initializeDebug(bool settingsOverride=false)
			{
				cDebugServerSettings ret = new cDebugServerSettings();
				TextAsset text = Resources.Load<TextAsset>("DebugServerSettings");
				if ( text != null ) {
					string jsonstring = text.text;
					Dictionary<string, object> ss = (Dictionary<string, object>)(MiniJSON.Json.Deserialize(jsonstring));

					Dictionary<string, object> authURL   = TryGetDirectory(ss, "authURL");
					Dictionary<string, object> gameURL   = TryGetDirectory(ss, "gameURL");
					Dictionary<string, object> cdnURL    = TryGetDirectory(ss, "cdnURL");
					Dictionary<string, object> bannerURL = TryGetDirectory(ss, "bannerURL");
					Dictionary<string, object> chatURL   = TryGetDirectory(ss, "chatURL");
					Dictionary<string, object> multiplayURL   = TryGetDirectory(ss, "multiplayURL");
					ret.custom_auth_url       = TryGetValue(authURL, "mobile", string.Empty);
					ret.custom_game_url       = TryGetValue(gameURL, "mobile", string.Empty);
					ret.custom_cdn_url        = TryGetValue(cdnURL, "mobile", string.Empty);
					ret.custom_banner_url     = TryGetValue(bannerURL, "mobile", string.Empty);
					ret.custom_chat_ip        = TryGetValue(chatURL, "mobile", string.Empty);
					ret.custom_multiplay_ip   = TryGetValue(multiplayURL, "mobile", string.Empty);
					// An override replaces the JSON value only when it is non-empty. For example,
					// after Save has stored a chosen game URL, a later initializeDebug(true)
					// returns that URL instead of the JSON one.
					if ( settingsOverride ) {
						ret.custom_auth_url       = ( CustomAuthServerURL   != string.Empty ) ? CustomAuthServerURL    : ret.custom_auth_url;
						ret.custom_game_url       = ( CustomGameServerURL   != string.Empty ) ? CustomGameServerURL    : ret.custom_game_url;
						ret.custom_cdn_url        = ( CustomCdnServerURL    != string.Empty ) ? CustomCdnServerURL     : ret.custom_cdn_url;
						ret.custom_banner_url     = ( CustomBannerServerURL != string.Empty ) ? CustomBannerServerURL  : ret.custom_banner_url;
						ret.custom_chat_ip        = ( CustomChatServerIP    != string.Empty ) ? CustomChatServerIP     : ret.custom_chat_ip;
						ret.custom_multiplay_ip   = ( CustomMultiplayServerIP != string.Empty ) ? CustomMultiplayServerIP  : ret.custom_multiplay_ip;
					}
					// Dummy-token state comes from PlayerPrefs rather than JSON; updateDummyToken
					// re-reads the same two keys.
					ret.usedDummyToken = PlayerPrefs.HasKey("DUMMY_TOKEN_USED");
					ret.dummyToken = PlayerPrefs.GetString("DUMMY_TOKEN", "aaaaaaaa-aaaa-aaaa-aaaa-000000000001");

					Dictionary<string, object> dummyCDN = TryGetDirectory(ss, "dummyCDNVersion");
					ret.usedDummyCDN     = TryGetValue(dummyCDN, "enable", false);
					ret.dummyCDNversion  = TryGetValue(dummyCDN, "version", string.Empty);
					Dictionary<string, object> dummyApp = TryGetDirectory(ss, "dummyAppVersion");
					ret.usedDummyApp     = TryGetValue(dummyApp, "enable", false);
					ret.dummyAppversion  = TryGetValue(dummyApp, "version", string.Empty);
					//===
					Dictionary<string, object> serverList = TryGetDirectory(ss, "serverList");
					// serverlist is replaced only when the JSON has a "serverList" object.
					if (null != serverList) {
						ret.serverlist = new Dictionary<string, ArrayList>();
						initializeServerList(ret, serverList, eServerType.Auth);
						initializeServerList(ret, serverList, eServerType.Game);
						initializeServerList(ret, serverList, eServerType.CDN);
						initializeServerList(ret, serverList, eServerType.Banner);
						initializeServerList(ret, serverList, eServerType.Chat);
						initializeServerList(ret, serverList, eServerType.Multiplay);
					}

					ret.offline_mode = (bool)(ss["offline"]);
				}
				return ret;
			}


			//===============================================
			public override void Awake()
			{
				// Load must run here, before the first OnGUI, because OnGUI reads m_settings
				// without a null check.
				base.Awake();
				this.useGUILayout = true;
			
				//===
				Load();
			}

			/// <summary>
			/// Finds where the saved URL sits in the list, using defaultURL when the key has never
			/// been saved. With list [a, b, c], a saved "c" gives 2 and an unknown "x" gives 0; a
			/// null list also gives 0.
			/// </summary>
			private int GetPlayerPrefs(ArrayList list, string key, string defaultURL)
			{
				if (null == list) {
					return 0;
				}
				string tmp = PlayerPrefs.GetString(key, defaultURL);
				int index = 0;
				foreach( string s in list ) {
					if( s == tmp ) {
						return index;
					}
					index++;
				}
				return 0;
			}

			/// <summary>
			/// Empties the static overrides and writes the JSON defaults into PlayerPrefs before
			/// calling Load, so GetPlayerPrefs then resolves every index to its default URL.
			/// </summary>
			private void Reset()
			{
				CustomAuthServerURL = string.Empty;
				CustomGameServerURL = string.Empty;
				CustomCdnServerURL = string.Empty;
				CustomBannerServerURL = string.Empty;
				CustomChatServerIP = string.Empty;
				CustomMultiplayServerIP = string.Empty;
				PlayerPrefs.SetString(PlayerPrefsKeyAuthServerURL, m_settings.custom_auth_url);
				PlayerPrefs.SetString(PlayerPrefsKeyGameServerURL, m_settings.custom_game_url);
				PlayerPrefs.SetString(PlayerPrefsKeyCDNServerURL, m_settings.custom_cdn_url);
				PlayerPrefs.SetString(PlayerPrefsKeyBannerServerURL, m_settings.custom_banner_url);
				PlayerPrefs.SetString(PlayerPrefsKeyChatServerURL, m_settings.custom_chat_ip);
				PlayerPrefs.SetString(PlayerPrefsKeyMultiplayServerURL, m_settings.custom_multiplay_ip);
				Load();
			}

			private static ArrayList TryGetValueFromArrayList(Dictionary<string, ArrayList> dictionary, string key) {
				if (null == dictionary) {
					return null;
				}
				ArrayList arrayValue;
				if (false == dictionary.TryGetValue(key, out arrayValue)) {
					return null;
				}
				return arrayValue;
			}
			/// <summary>
			/// Returns defaultValue when the type has no list or the index is out of range; for
			/// example, index 3 on a three-item list gives defaultValue.
			/// </summary>
			private static T TryGetValueFromArrayListMember<T>(Dictionary<string, ArrayList> dictionary, string key, int index, T defaultValue) {
				ArrayList arrayValue = TryGetValueFromArrayList(dictionary, key);
				if (null == arrayValue) {
					return defaultValue;
				}
				if (0 <= index && index < arrayValue.Count) {
					return (T)arrayValue[index];
				}
				return defaultValue;
			}

			private void Load()
			{
				// Called with no override, so the menu always starts from the JSON defaults and
				// then applies the PlayerPrefs choices below.
				m_settings = initializeDebug();

				m_versionInfo = Debug.GetLastBuildDateString();
				string revision = Debug.GetRevisionString();
				if ( revision != string.Empty ) {
					m_versionInfo += revision;
				}

				m_bundleVersion = string.Empty;
				m_buildIdentifier = string.Empty;
				TextAsset bundleTxt = Resources.Load<TextAsset>( "bundleversion" );
				if ( bundleTxt != null ) {
					// Line breaks are stripped so a trailing newline in the file does not break
					// the single header line; without the file the application version is shown.
					m_bundleVersion = bundleTxt.text.Replace("\r\n", string.Empty).Replace("\n", string.Empty) ;
				}
				else{
					m_bundleVersion = Application.version;
				}
				// ビルド識別情報の追加、デバックメニュー
				bundleTxt = Resources.Load<TextAsset>( "buildidentifier" );
				if ( bundleTxt != null ) {
					m_buildIdentifier = bundleTxt.text.Replace("\r\n", string.Empty).Replace("\n", string.Empty) ;
				}

				m_authServerIndex = GetPlayerPrefs(TryGetValueFromArrayList(m_settings.serverlist, "auth"),  PlayerPrefsKeyAuthServerURL,   m_settings.custom_auth_url);
				m_gameServerIndex = GetPlayerPrefs(TryGetValueFromArrayList(m_settings.serverlist, "game"),  PlayerPrefsKeyGameServerURL,   m_settings.custom_game_url);
				m_cdnServerIndex  = GetPlayerPrefs(TryGetValueFromArrayList(m_settings.serverlist, "cdn"),   PlayerPrefsKeyCDNServerURL,    m_settings.custom_cdn_url);
				m_bannerServerIndex = GetPlayerPrefs(TryGetValueFromArrayList(m_settings.serverlist, "banner"),  PlayerPrefsKeyBannerServerURL, m_settings.custom_banner_url);
				m_chatServerIndex = GetPlayerPrefs(TryGetValueFromArrayList(m_settings.serverlist, "chat"),  PlayerPrefsKeyChatServerURL,       m_settings.custom_chat_ip);
				m_multiplayServerIndex = GetPlayerPrefs(TryGetValueFromArrayList(m_settings.serverlist, "multiplay"),  PlayerPrefsKeyMultiplayServerURL, m_settings.custom_multiplay_ip);
				// Emptied here so the next entry-screen draw re-reads the IDs for the newly loaded
				// settings.
				clearPlayerIDs();

				ArrayList game = TryGetValueFromArrayList(m_settings.serverlist, "game");
				if (null != game) {
					// Loads the stored player settings of the currently selected game server.
					Debug.LoadPlayerSettings((string)game[m_gameServerIndex]);
				}
			}
			private void Save()
			{
				// An out-of-range index yields an empty string, which initializeDebug(true) treats
				// as no override. Writing to PlayerPrefs as well lets the next Load restore the
				// same indices.
				CustomAuthServerURL = TryGetValueFromArrayListMember(m_settings.serverlist, "auth", m_authServerIndex, string.Empty);
				CustomGameServerURL = TryGetValueFromArrayListMember(m_settings.serverlist, "game", m_gameServerIndex, string.Empty);
				CustomCdnServerURL = TryGetValueFromArrayListMember(m_settings.serverlist, "cdn", m_cdnServerIndex, string.Empty);
				CustomBannerServerURL = TryGetValueFromArrayListMember(m_settings.serverlist, "banner", m_bannerServerIndex, string.Empty);
				CustomChatServerIP = TryGetValueFromArrayListMember(m_settings.serverlist, "chat", m_chatServerIndex, string.Empty);
				CustomMultiplayServerIP = TryGetValueFromArrayListMember(m_settings.serverlist, "multiplay", m_multiplayServerIndex, string.Empty);
				PlayerPrefs.SetString(PlayerPrefsKeyAuthServerURL, CustomAuthServerURL);
				PlayerPrefs.SetString(PlayerPrefsKeyGameServerURL, CustomGameServerURL);
				PlayerPrefs.SetString(PlayerPrefsKeyCDNServerURL, CustomCdnServerURL);
				PlayerPrefs.SetString(PlayerPrefsKeyBannerServerURL, CustomBannerServerURL);
				PlayerPrefs.SetString(PlayerPrefsKeyChatServerURL, CustomChatServerIP);
				PlayerPrefs.SetString(PlayerPrefsKeyMultiplayServerURL, CustomMultiplayServerIP);
			}

			//===============================================
			public static void CacheClear()
			{
				cResourceManager.CleanCache();
				cResourceManager.CleanUnityCache();
				cResourceManager.CleanDocuments();
			}

			/// <summary>
			/// Blanks the UUID in the keychain and deletes the PlayerPrefs ID entries, then
			/// reinitialises or deletes the local player, item, tutorial, present and cache data.
			/// </summary>
			public static void AccountClear()
			{
				Samurai.Security.cKeyChain.Set("PLAYERPREFS_UUID", string.Empty);
				PlayerPrefs.DeleteKey("PLAYERPREFS_SECRET_KEY");
				PlayerPrefs.DeleteKey("PLAYERPREFS_DEVICE_ID");
				PlayerPrefs.DeleteKey("PLAYERPREFS_PLAYER_NAME");
				PlayerPrefs.DeleteKey("7f5f76952b93b82762372c034bb7bb6c");	// 召喚回数
				cPlayerOption.Initialize();
				cSamuraiData.Initialize();
				cWeaponData.Initialize();
				cTutorialTable.clear();
				cNewState.Delete();
				cPresentBox.Delete();
				cPvPResultData.DeleteCache();
				cDataCache.CleanCache();

				//! LINE 用変数
				PlayerPrefs.DeleteKey("d92c5482e943a6710e1e3e0f67862a29");
				PlayerPrefs.DeleteKey("fa759d26555fb810d1e768064d5396ac");
				PlayerPrefs.DeleteKey("1277b550e69017176e7183fb2ece9b57");
				PlayerPrefs.DeleteKey("Samurai_FirstInstallFlag"); // 永続データから読み込んでいるので、PlayerPrefsから消さないと、エンドロールが見れなくなる
			}

		//===
			void OnGUIu_ButtonWithCaption( Rect r, string label, float captionWidth, string caption, dOnGUI listCallback )
			{
				r.x += 5;
				if( GUI.Button( r, label ) ){
					listCallback();
				}
				r.x += r.width + 10;
				r.width = captionWidth;
				//===
				var style = new GUIStyle();
				style.fontSize = 12;
				style.normal.textColor = Color.white;
				GUI.Label( r, caption, style );
			}

			void initializePlayerIDs()
			{
				// Only empty fields are refilled, so storage is read once and then again only
				// after clearPlayerIDs.
				if (string.IsNullOrEmpty(udid)) {
					udid = Samurai.Security.cKeyChain.Get("PLAYERPREFS_UUID", string.Empty);
				}
				if (string.IsNullOrEmpty(secret_key)) {
					secret_key = PlayerPrefs.GetString("PLAYERPREFS_SECRET_KEY", string.Empty);
				}
				if (string.IsNullOrEmpty(device_id)) {
					device_id = PlayerPrefs.GetString("PLAYERPREFS_DEVICE_ID", string.Empty);
				}
				if (string.IsNullOrEmpty(player_name)) {
					player_name = PlayerPrefs.GetString("PLAYERPREFS_PLAYER_NAME", string.Empty);
				}
			}
			void clearPlayerIDs()
			{
				udid = string.Empty;
				secret_key = string.Empty;
				device_id = string.Empty;
				player_name = string.Empty;
			}
			void OnGUI_Entry(Rect mainRect)
			{
				GUI.Box(mainRect, "debug menu");
				initializePlayerIDs();

				// Content height is fixed at 750, so rows added below the last test button would
				// fall outside the scroll area.
				float scrollHeight = 750F;

				//===
				Rect viewRect = mainRect;
				viewRect.y += 30;
				viewRect.height -= 40;
				Rect scrollRect = new Rect(0, 0, mainRect.width - 18.75F, scrollHeight);
				m_scrollCommon = GUI.BeginScrollView(viewRect, m_scrollCommon, scrollRect);

				{
					Rect r = mainRect;
					r.y = 5;
					r.width = 128;
					r.height = 24;

					Rect resetRect = r;
					resetRect.width = 64;
					resetRect.height = 80;
					resetRect.x = viewRect.width - 100;
					if( GUI.Button( resetRect, "server\nsetting\nreset" ) ){
						Reset();
					}
					
					// The game and CDN rows index serverlist directly, while the banner row below
					// is drawn only when a "banner" list exists.
					OnGUIu_ButtonWithCaption( r, "change", 512, "Game Server URL:" + (string) m_settings.serverlist["game"][m_gameServerIndex], ()=>{ ChangeState(eState.GameServerSelect); } );
					r.y += 30;

					OnGUIu_ButtonWithCaption( r, "change", 512, "CDN  Server URL:" + (string) m_settings.serverlist["cdn"][m_cdnServerIndex], ()=>{ ChangeState(eState.CdnServerSelect); } );
					r.y += 30;

					ArrayList bannerList = null;
					if (m_settings.serverlist.TryGetValue("banner", out bannerList)) {
						OnGUIu_ButtonWithCaption( r, "change", 512, "Banner Server URL:" + (string) m_settings.serverlist["banner"][m_bannerServerIndex], ()=>{ ChangeState(eState.BannerServerSelect); } );
						r.y += 30;
					}

					r.y += 10;
					GUI.color = Color.red;
					Rect accountRect = r;
					accountRect.width = 180;
					accountRect.height = 64;
					accountRect.x = viewRect.width - 170;
					m_accountReset = GUI.Toggle(accountRect, m_accountReset, "account\nclear");
					accountRect.width = 64;
					accountRect.height = 80;
					accountRect.x = viewRect.width - 100;
					if (m_accountReset) {
						if( GUI.Button( accountRect, "clear\ndone" ) ){
							AccountClear();
							clearPlayerIDs();
							ArrayList game = TryGetValueFromArrayList(m_settings.serverlist, "game");
							if (null != game) {
								// The IDs are empty at this point because clearPlayerIDs just ran,
								// so this stores blank IDs for the current game server before
								// reloading them.
								Debug.SavePlayerSettings(udid, secret_key, device_id, (string)game[m_gameServerIndex]);
								Debug.LoadPlayerSettings((string)game[m_gameServerIndex]);
							}
						}
					}
					else {
						GUI.Box(accountRect, "\n\ninvalid");
					}
					GUI.color = m_defaultColor;

					var style = new GUIStyle();
					style.fontSize = 11;
					style.normal.textColor = Color.white;

					Rect ar = r;
					ar.x = 5;
					ar.width = 128;
					ar.height = 20;
					Rect a = ar;
					a.width = 700;
					a.x = 140;

					GUI.Label(ar, "UDID");
					GUI.Label(a, udid, style);
					ar.y += 20;
					a.y += 20;
					r.y += 20;

					GUI.Label(ar, "SECRET KEY");
					GUI.Label(a, secret_key, style);
					ar.y += 20;
					a.y += 20;
					r.y += 20;

					if (GUI.Button(ar, "PlayerID")) {
						cClipboard.ExportText(device_id);
					}
					GUI.Label(a, device_id, style);
					ar.y += 20;
					a.y += 20;
					r.y += 20;

					if (GUI.Button(ar, "NAME")) {
						cClipboard.ExportText(player_name);
					}
					GUI.Label(a, player_name, style);
					ar.y += 20;
					a.y += 20;
					r.y += 20;

					//===
					r.y += 10;
					GUI.color = Color.green;
					// Each scene button sets the name, moves to Exit and then calls Save in the
					// same pass; from the next pass OnGUI stops after the header.
					OnGUIu_ButtonWithCaption( r, "go", 512, "Title Main", ()=>{ m_nextSceneName = "TitleMain"; ChangeState(eState.Exit); Save(); } );
					GUI.color = m_defaultColor;

					r.y += 64;
					OnGUIu_ButtonWithCaption( r, "go", 512, "Field Main", ()=>{ m_nextSceneName = "TestFieldTest"; ChangeState(eState.Exit); Save(); } );
					r.x += 256;
					OnGUIu_ButtonWithCaption( r, "go", 512, "Multiplay Field Main", ()=>{ m_nextSceneName = "TestMo"; ChangeState(eState.Exit); Save(); } );
					r.x -= 256;

					r.y += 30;
					OnGUIu_ButtonWithCaption( r, "go", 512, "Battle Main", ()=>{ m_nextSceneName = "BattleMain"; ChangeState(eState.Exit); Save(); } );
					r.x += 256;
					// The suffix after "?" is kept in nextSceneName as part of the string.
					OnGUIu_ButtonWithCaption( r, "Multi Test", 512, "", ()=>{ m_nextSceneName = "BattleMain?Mode=MULTI"; ChangeState(eState.Exit); Save(); } );
					r.x += 128;
					OnGUIu_ButtonWithCaption( r, "PVP Test", 512, "", ()=>{ m_nextSceneName = "BattleMain?Mode=PVP_STANDARD"; ChangeState(eState.Exit); Save(); } );
					r.x -= 128;
					r.x -= 256;

					r.y += 30;
					OnGUIu_ButtonWithCaption( r, "go", 512, "Weapon Test", ()=>{ m_nextSceneName = "TestWeaponTest"; ChangeState(eState.Exit); Save(); } );
					r.x += 256;
					OnGUIu_ButtonWithCaption( r, "go", 512, "Demo Viewer", ()=>{ m_nextSceneName = "TestDemoViewer"; ChangeState(eState.Exit); Save(); } );
					r.x -= 256;

					r.y += 30;
					OnGUIu_ButtonWithCaption( r, "go", 512, "Common Main", ()=>{ m_nextSceneName = "CommonMain"; ChangeState(eState.Exit); Save(); } );

					r.y += 64;
					OnGUIu_ButtonWithCaption( r, "go", 512, "Debug Settings", ()=>{ ChangeState(eState.DebugSettings); } );

					r.y += 64;
					OnGUIu_ButtonWithCaption( r, "clear", 512, "Cache clear", ()=>{
						CacheClear();
					} );

					r.y += 64;
					OnGUIu_ButtonWithCaption( r, "clear", 512, "Account All clear", ()=>{
						// Unlike the two-step button above, this also deletes the player-ID
						// settings file and clears every stored debug player setting.
						cAssetBundle.DeleteFile(Debug.PlayerIDSettingsPath);
						AccountClear();
						clearPlayerIDs();
						Debug.ClearDebugPlayerSettings();
					} );

					r.y += 64;
					// Three deliberate null-reference tests: one caught and logged, one thrown
					// from the click callback, and one raised by dereferencing null.
					OnGUIu_ButtonWithCaption( r, "ga!", 512, "Null Reference Exception (try{}catch{})", ()=>{ try { GameObject go = null; go.SetActive(true); } catch( Exception ) { Debug.LogInfo("nurupo."); } } );
					r.y += 32;

					OnGUIu_ButtonWithCaption( r, "ga!", 512, "Null Reference Exception (throw exception)", ()=>{ throw new NullReferenceException(); } );
					r.y += 32;

					OnGUIu_ButtonWithCaption( r, "ga!", 512, "Null Reference Exception (unhandled exception)", ()=>{ GameObject go = null; go.SetActive(true); } );
				}



				//==
				GUI.EndScrollView();

			}

			/// <summary>
			/// Draws nothing, not even the back button, when the list is null. Clicking any row
			/// flips its toggle so it differs from select, which sets serverIndex to that row;
			/// clicking the selected row keeps it selected, so a selection cannot be cleared.
			/// extraCallback gets the row index and the rect to the right of the toggle.
			/// </summary>
			void OnGUI_ServerSelect(Rect mainRect, string caption, ArrayList list, ref int serverIndex, Action<int,Rect> extraCallback=null)
			{
				if (null == list) {
					return;
				}
				var style = new GUIStyle();
				style.fontSize = 11;
				style.normal.textColor = Color.white;
				Rect mainBox = mainRect;
				GUI.Box(mainBox, caption, style);

				Rect rBack = new Rect(mainBox.x, mainBox.y, 64, 32);
				if( GUI.Button( rBack, "back" ) ){
					ChangeState(eState.Entry);
				}

				//===
				float innerWidth = ScreenW - 18.75F;
				float rowWidth = innerWidth - 75;
				// Sized at 24 per row while rows advance by 20, leaving extra space at the bottom.
				float scrollHeight = list.Count * 24;
				int i = 0;
				float rightWidth = mainBox.width * 0.3f;
				//************
				Rect viewRect = mainBox;
				viewRect.y += 30;
				viewRect.height -= 40;
				Rect scrollRect = new Rect(0, 0, mainBox.width - rightWidth, scrollHeight);
				m_scrollCommon = GUI.BeginScrollView(viewRect, m_scrollCommon, scrollRect);

				{
					float y = 5;
					foreach( string item in list ) {
						bool select = ( serverIndex == i );
						if( select ) {
							GUI.color = Color.cyan;		//! GUI.backgroundColor だとうまくいかない(toggleが変化しない)
						}
						bool selected = GUI.Toggle( new Rect( 12, y, rowWidth - rightWidth, 24 ), select, item );
						GUI.color = m_defaultColor;
						if( selected != select ) {
							serverIndex = i;
						}
						if (null != extraCallback) {
							extraCallback(i, new Rect(12 + rowWidth - rightWidth, y, rightWidth, 24));
						}
						y += 20;
						i++;
					}
				}

				//==
				GUI.EndScrollView();
			}

			/// <summary>
			/// Uses GUILayout, so the labels flow from the layout cursor below the header rather
			/// than inside mainRect. Back returns to the game server list that opened this screen.
			/// </summary>
			void OnGUI_PlayerIDInfo(Rect mainRect, string caption)
			{
				Rect mainBox = mainRect;
				GUI.Box(mainBox, caption);

				Rect rBack = new Rect(mainBox.x, mainBox.y, 64, 32);
				if( GUI.Button( rBack, "back" ) ){
					ChangeState(eState.GameServerSelect);
				}

				ArrayList game = TryGetValueFromArrayList(m_settings.serverlist, "game");
				if (null != game) {
					Dictionary<string, string> playerSettings = Debug.GetPlayerSettings((string)game[m_accountIndex]);
					if (null != playerSettings) {
						GUILayout.Label(string.Empty);
						GUILayout.Label("game server url : " + (string)game[m_accountIndex]);
						GUILayout.Label(string.Empty);
						GUILayout.Label("udid : " + playerSettings["udid"]);
						GUILayout.Label("secret_key : " + playerSettings["secret_key"]);
						GUILayout.Label("device_id : " + playerSettings["device_id"]);
						GUILayout.Label("name : " + playerSettings["name"]);
						GUILayout.Label(string.Empty);
						Color defaultColor = GUI.color;
						GUI.color = Color.red;
						if( GUILayout.Button( "account\nclear" ) ){
							// Blanks the saved IDs for the inspected server; when that is the
							// active server, the local account is cleared as well.
							Debug.SavePlayerSettings(string.Empty, string.Empty, string.Empty, (string)game[m_accountIndex]);
							if (m_accountIndex == m_gameServerIndex) {
								AccountClear();
								clearPlayerIDs();
							}
							Debug.LoadPlayerSettings((string)game[m_accountIndex]);
						}
						GUI.color = defaultColor;
					}
				}
			}

			/// <summary>
			/// Hands drawing callbacks to cTestEntryMenuDebugUI.OnGUI. Each callback draws at the
			/// captured y and advances it, and the final y is stored as the scroll height for the
			/// next frame.
			/// </summary>
			void OnGUI_DebugSettings(Rect mainRect, string caption)
			{
				Rect mainBox = mainRect;
				GUI.Box(mainBox, caption);

				Rect rBack = new Rect(mainBox.x, mainBox.y, 64, 32);
				if( GUI.Button( rBack, "back" ) ){
					ChangeState(eState.Entry);
				}

				//===
				float scrollHeight = DebugSettingsHeight;
				float innerWidth = ScreenW - 18.75F;
				float rowWidth = innerWidth - 75;
				Rect viewRect = mainBox;
				viewRect.y += 30;
				viewRect.height -= 40;
				Rect scrollRect = new Rect(0, 0, mainBox.width - 18.75F, scrollHeight);
				m_scrollCommon = GUI.BeginScrollView(viewRect, m_scrollCommon, scrollRect);

				int x = 5;
				int y = 5;
				cTestEntryMenuDebugUI.OnGUI((cTestEntryMenuDebugUI.ToggleStatus t)=>{
					bool result = GUI.Toggle( new Rect( x, y, rowWidth, 24 ), t.val, t.label );
					y += 20;
					return result;
				}, (cTestEntryMenuDebugUI.SliderStatus s)=>{
					GUI.Label( new Rect (x, y, 180, 24), s.label );
					int result = (int)GUI.HorizontalSlider( new Rect (x + 180, y + 5, rowWidth-180, 24), s.val, s.minVal, s.maxVal );
					y += 20;
					return result;
				}, (cTestEntryMenuDebugUI.TextFieldStatus t)=>{
					GUI.Label( new Rect( x, y, 200, 24 ), t.label );
					y += 20;
					string result = GUI.TextField( new Rect( x, y, rowWidth, 24 ), t.val );
					y += 26;
					return result;
				}, (cTestEntryMenuDebugUI.ButtonStatus b)=>{
					bool result = GUI.Button( new Rect( x, y, 120, 24 ), b.label );
					y += 26;
					return result;
				}, (cTestEntryMenuDebugUI.SelectionGridStatus sg)=>{
					// Uses half as many columns as options, e.g. six options fill three columns in
					// two rows inside a 48-high rect.
					int result = GUI.SelectionGrid( new Rect( x, y, rowWidth, 48 ), sg.select, sg.selections, sg.selections.Length / 2 );
					y += 26;
					return result;
				}, (cTestEntryMenuDebugUI.eWrap wrap)=>{
					// TTY_Start and TTY_Break add no space, End adds a 40 gap, and any other value
					// draws its name as a section heading with 40 above and 30 below.
					switch (wrap) {
					case cTestEntryMenuDebugUI.eWrap.TTY_Start:
						break;
					case cTestEntryMenuDebugUI.eWrap.TTY_Break:
						break;
					case cTestEntryMenuDebugUI.eWrap.End:
						y += 40;
						break;
					default:
						y += 40;
						GUI.Label( new Rect (x, y, rowWidth, 24), "■■■　" + wrap.ToString() + "　■■■", GUI.skin.box );
						y += 30;
						break;
					}
					return true;
				}, updateDummyToken
				);
				DebugSettingsHeight = y;

				//==
				GUI.EndScrollView();
			}

			/// <summary>
			/// Re-reads the dummy-token state from PlayerPrefs so the header reflects changes made
			/// on the Debug Settings screen.
			/// </summary>
			public void updateDummyToken()
			{
				m_settings.usedDummyToken = PlayerPrefs.HasKey("DUMMY_TOKEN_USED");
				m_settings.dummyToken = PlayerPrefs.GetString("DUMMY_TOKEN", "aaaaaaaa-aaaa-aaaa-aaaa-000000000001");
			}

			void OnGUI()
			{
				Camera cam = cUtility.GetRootCamera( eLayer.UI, true );
				cam.backgroundColor = new Color(0, 0, 0.3f);

				//===
				m_defaultColor = GUI.color;

				//===
				Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scaley, scaley, 1));
				GUI.matrix = m;

				var style = new GUIStyle();
				style.fontSize = 12;
				style.normal.textColor = Color.white;
				GUILayout.Label(string.Format("{0}({1}) {2}", Application.productName, m_bundleVersion, m_buildIdentifier), style);
				GUILayout.Label(m_versionInfo, style);

				if (m_settings.usedDummyCDN) {
					GUILayout.Label("Dummy DLC Version ..." + m_settings.dummyCDNversion, style);
				}
				if (m_settings.usedDummyToken) {
					GUILayout.Label("Dummy Token ..." + m_settings.dummyToken, style);
				}

				// In Exit only the header is drawn.
				if (m_state == eState.Exit) {
					return;
				}

				//===
				Rect rr = GUILayoutUtility.GetLastRect();
				float ct = rr.y + rr.height;
				// The screen area starts just below the last header label and fills the rest of
				// the 400-unit height.
				Rect mainRect = new Rect(0, ct, ScreenW, ScreenH - ct);
				switch( m_state ) {
				case eState.Entry:
					OnGUI_Entry(mainRect);
					break;
				case eState.GameServerSelect: {
						// The index is copied before the list may change it by ref, so a new
						// selection can be detected afterwards.
						int gameServerIndex = m_gameServerIndex;
						OnGUI_ServerSelect( mainRect, "Game Server Settings", TryGetValueFromArrayList(m_settings.serverlist, "game"), ref m_gameServerIndex,
							(int i, Rect r)=>{
								ArrayList game = TryGetValueFromArrayList(m_settings.serverlist, "game");
								if (null != game) {
									if (Debug.HasPlayerSettings((string)game[i])) {
										if( GUI.Button(new Rect(r.x, r.y, 80, 16), "account") ) {
											m_accountIndex = i;
											ChangeState(eState.GameServerPlayerID);
										}
									}
	 							}
							});
						// Each game server keeps its own stored IDs, so changing servers clears
						// the local account and loads the new server's settings.
						if (gameServerIndex != m_gameServerIndex) {
							AccountClear();
							clearPlayerIDs();
							ArrayList game = TryGetValueFromArrayList(m_settings.serverlist, "game");
	 						if (null != game) {
	 							Debug.LoadPlayerSettings((string)game[m_gameServerIndex]);
	 						}
						}
					}
					break;
				case eState.CdnServerSelect:
					OnGUI_ServerSelect( mainRect, "CDN Server Settings", TryGetValueFromArrayList(m_settings.serverlist, "cdn"), ref m_cdnServerIndex );
					break;
				case eState.BannerServerSelect:
					OnGUI_ServerSelect( mainRect, "Banner Server Settings", TryGetValueFromArrayList(m_settings.serverlist, "banner"), ref m_bannerServerIndex );
					break;
				case eState.DebugSettings:
					OnGUI_DebugSettings( mainRect, "Debug Settings" );
					break;
				case eState.GameServerPlayerID:
					OnGUI_PlayerIDInfo( mainRect, "Player ID Info." );
					break;
				}
			}

			//===============================================
			private delegate void dOnGUI();

			/// <summary>
			/// Exit is the final state; OnGUI draws only the header in it, and end reports true.
			/// </summary>
			private enum eState
			{
				Entry,
				GameServerSelect,
				CdnServerSelect,
				BannerServerSelect,
				ChatServerSelect,
				MultiplayServerSelect,
				DebugSettings,
				GameServerPlayerID,
				Exit,
			}
		}
	}
}
