/*
 * Holds the program's shared constants: UI and camera object names, base NGUI panel sizes for
 * portrait and landscape, timing values, resource directories and extensions, platform folder
 * names, PlayerPrefs keys, and battle layout counts. cCoordinates reads the base widths to map
 * touches into NGUI space. Every member except StopBGMReservedSceneNames is a compile-time const,
 * so its value is copied into each place that uses it, and a change takes effect only when that
 * code is rebuilt.
 */
using UnityEngine;
using Samurai.App;

namespace Samurai
{
	//==========================================
	// 定数クラスの定義
	//==========================================
	public static class cDefine {
		// ファイル定数
        public const string						ROOT_NAME_SUFFIX				= " Root";								// ルートオブジェクト名の接尾語
        public const string                     UI_CAMERA_NAME                  = "Camera";                             // UI Camera Name
        public const float						UI_BUTTON_HOLD_TIME				= 0.5f;									// ボタンが押されたと判定するための時間
        public const float                      UI_INOUT_TIME                   = 0.15f;                                // UI In Out アニメーション時間

        /// <summary>
        /// cCoordinates multiplies portrait touches by this width, so NGUI x runs from -320 at the
        /// left edge to +320 at the right; the height there comes from the screen's aspect, not
        /// from UI_PORTRAIT_BASE_HEIGHT.
        /// </summary>
        public const float						UI_PORTRAIT_BASE_WIDTH			= 640f;									// 基準とするパネルのwidth
        public const float						UI_PORTRAIT_BASE_HEIGHT			= 1136f;								// 基準とするパネルのheight

        /// <summary>
        /// The landscape pair is the portrait pair swapped; on a landscape screen, touches map to x
        /// values from -568 to +568.
        /// </summary>
        public const float                      UI_LANDSCAPE_BASE_WIDTH         = 1136f;								// 基準とするパネルのwidth
        public const float						UI_LANDSCAPE_BASE_HEIGHT		= 640f;								// 基準とするパネルのheight

        public const float						ROOT_LOAD_TIMER					= 0.2f;									// Cutsceneのロード時間

        public const float                      UI_SCREEN_OUT_Z                 = -10000.0f;                            // UIをスクリーン外に移動させる際のZ座標

        /// <summary>
        /// Equals "Generic" plus ROOT_NAME_SUFFIX, including its leading space; the effect root
        /// name below follows the same pattern.
        /// </summary>
        public const string						UI_GENERIC_ROOT					= "Generic Root";						// 汎用ルートオブジェクト名称                                       
        public const string						UI_GENERIC_EFFECT3D_ROOT		= "GenericUIEffect3D Root";				// 汎用UIエフェクト3Dルートオブジェクト名称

        /// <summary>
        /// A rate of 30 frames per second gives about 33.3 milliseconds per frame.
        /// </summary>
        public const int                        FPS                             = 30;                                   // FPSのデフォルトをここで決める

        /// <summary>
        /// 1024*1024*1024 is evaluated in int arithmetic as 1,073,741,824, which fits below
        /// int.MaxValue before widening to long. One more factor of 2 or more would overflow the
        /// int and fail at compile time, since constant expressions are checked.
        /// </summary>
        public const long						CACHE_SIZE						= 1024*1024*1024;						// キャッシュサイズ

        public const string                     BATTLE_ENTIRE_CAMERA_NAME_PREFIX = "EntireCamera";                      // バトル全体カメラゲームオブジェクト名のPrefix
        public const string						BATTLE_FIXATION_CAMERA_NAME		= "FixationCamera";                     // バトルカメラ固定カメラゲームオブジェクト名
        public const string						BATTLE_FOLLOWUP_CAMERA_NAME		= "FollowupCamera";                     // バトルカメラ追尾カメラゲームオブジェクト名
        public const string						BATTLE_GLOBAL_CAMERA_NAME		= "GlobalCamera";                       // バトルカメラ特殊カメラゲームオブジェクト名
        public const string						BATTLE_FBX_CAMERA_NAME			= "FBXCamera";                          // バトルカメラFBXカメラゲームオブジェクト名
        public const string						BATTLE_FREE_CAMERA_NAME			= "FreeCamera";                         // バトルカメラ自由カメラゲームオブジェクト名


        public const string						BATTLE_POINT_PLAYER_ROOT_NAME	= "Player";                             // プレイヤーマネージャーのルートオブジェクト名
        public const string						BATTLE_POINT_PLAYER_NAME		= "Samurai";                            // プレイヤー配置ポイントのゲームオブジェクト名
        public const int						BATTLE_POINT_PLAYER_NUM			= 5;	                                // プレイヤー配置ポイントの数

		/// <summary>
		/// Read as first and last IDs, the range 1 to 99 holds 99 sound effect IDs.
		/// </summary>
		public const  int						PERMANENTLY_SE_ID_START			= 1;                                    // 常駐するSE群のIDリストの先頭Index
		public const  int						PERMANENTLY_SE_ID_MAX			= 99;                                   // 常駐するSE群のIDリストの末尾Index

        /// <summary>
        /// Each directory string ends in a slash so a file name can be appended directly; for
        /// example, ADX2_DIRECTORY plus "Samurai.acf" equals ADX2_ACF_FILENAME.
        /// </summary>
        public const string                     RESOURCES_TARGET_DIRECTORY      = "Resources/";                         // リソースの参照先ディレクトリパス
        public const string                     STREAMINGASSETS_TARGET_DIRECTORY= "StreamingAssets/";                   // リソースの参照先ディレクトリパス
        public const string                     ADX2_DIRECTORY                  = "ADX2/";                              // ADX2の参照先ディレクトリパス
        public const string                     SOFDEC2_DIRECTORY               = "Sofdec2/";                           // Sofdec2の参照先ディレクトリパス

        public const string						BATTLE_CAMERA_NODE_NAME			= "CameraNode";                          // バトルカメラ制御シーノード名
        public const string						BATTLE_CAMERA_TARGET_NAME		= "Target";                              // バトルカメラ制御ターゲット名

        /// <summary>
        /// Both extensions include the leading dot, so "abc" + ASSET_BUNDLE_EXECUTION gives
        /// "abc.assetbundle".
        /// </summary>
        public const string                     ASSET_BUNDLE_EXECUTION          = ".assetbundle";                        // アセットバンドルの拡張子
        public const string                     CPK_EXECUTION                   = ".cpk";                                // cpkファイルの拡張子

        /// <summary>
        /// A path such as "ui/icon" becomes "ui-_-icon"; turning such a name back into a path needs
        /// this same three-character string.
        /// </summary>
        public const string                     ASSET_BUNDLE_SLASH_REPLACE      = "-_-";                                 // ファイル名がバラつくパスの/を置換する文字列
        public const string                     ASSET_BUNDLE_TARGET_DIRECTORY   = "Assets/Fixdata/";                     // アセットバンドルの参照先ディレクトリパス

        public const float						NETWORK_TIMEOUT					= 20.0f;		                        // ネットワーク通信の強通信時のタイムアウト

		/// <summary>
		/// These folder names end in a slash like the directory constants and are used exactly as
		/// written.
		/// </summary>
		public const string                     ASSET_BUNDLE_ANDROID_GENERATE_FOLDER  = "5c8c7cf0973a7f89471fdf7863f94be4/";   // アンドロイドのAssetBundleの生成先フォルダ
		public const string                     ASSET_BUNDLE_IOS_GENERATE_FOLDER      = "dd9b36b7f5e9e1b729d1e8a47e8e36e3/";   // iOSのAssetBundleの生成先フォルダ

		public const string                     CPK_ANDROID_GENERATE_FOLDER     = "b5077c0466bfa3b3e196f02b87073354/";   // アンドロイドのCPKの生成先フォルダ
		public const string                     CPK_IOS_GENERATE_FOLDER         = "78de8db97d9f606b962d3ea9c260872c/";   // iOSのCPKの生成先フォルダ

		public const string 					ASSET_BUNDLE_GENERATE_FOLDER	= "5c8c7cf0973a7f89471fdf7863f94be4/";   // AssetBundleの生成先フォルダ
		public const string 					CPK_GENERATE_FOLDER				= "b5077c0466bfa3b3e196f02b87073354/";   // CPKの生成先フォルダ
		
		public const string						ASSET_BUNDLE_TARGET_SIMBOL		= "android";                             // アセットバンドルの対象環境を表すシンボル

		public const string                     X_GALNOVO_DEVICE_PLATFORM          = "android";                             // X-galnovo-deviceを判別するプラットフォーム
		public const string                     DLCMANIFEST_FILE_NAME			= "03729d9a8612fade0d05838f49d32fb2";    // DLCManifestファイル名

		/// <summary>
		/// PlayerPrefs looks values up by these exact strings, so renaming any key string in this
		/// block leaves values saved under the old name unread.
		/// </summary>
		public const string                     PLAYERPREFS_UDID                = "PLAYERPREFS_UUID";                    // PlayerPrefsのUUIDのキー
		public const string                     PLAYERPREFS_DEVICE_ID           = "PLAYERPREFS_DEVICE_ID";               // PlayerPrefsのDeviceIdのキー
        public const string						PLAYERPREFS_SECRET_KEY			= "PLAYERPREFS_SECRET_KEY";              // PlayerPrefsのSecretKeyのキー
        public const string						PLAYERPREFS_PLAYER_NAME			= "PLAYERPREFS_PLAYER_NAME";             // PlayerPrefsのPlayerNameのキー
        public const string                     PLAYERPREFS_APPEAL_VIEW         = "7f5f76952b93b82762372c034bb7bb6c";    // PlayerPrefsのアピールビューに遷移した回数のキー

		/// <summary>
		/// Ten million intervals of 100 nanoseconds make one second, the same count as
		/// TimeSpan.TicksPerSecond, so dividing a tick count by it gives seconds.
		/// </summary>
		public const long						ONEHUNDRED_NSEC					= 10000000;				                 // 1sec == 1000ms == 1000000us == 10000000ns

		/// <summary>
		/// This is a fraction rather than a percentage number: 0.9 stands for ninety percent.
		/// </summary>
		public const float						ACCESSTOKEN_RESET_TIME_PER			= 0.9f;	                                 // アクセストークンをリセットする時間（％）

        public const string                     ADX2_DSP_BUS_SETTING_NAME       = "SamuraiDspBusSetting_0";              // Adx2のDSP_BUS_SETTING名
        public const string                     ADX2_ACF_FILENAME               = "ADX2/Samurai.acf";					// ACFファイルのパス

        public const string                     PlayerIDPrefsKey                = "PLAYER_ID";                              // PlayerIDのキー
        public const string                     PlayerIDStringPrefsKey          = "PLAYER_ID_STRING";                       // PlayerIDの文字列キー
        public const string                     PvPSkipEnableStringPrefsKey     = "PVP_SKIP_ENABLE_STRING";                 // PvPのスキップ許可か否かのキー

        public const string                     OfficialInfoNewestID            = "OFFICIAL_INFO_NEWEST_ID";                // 直近の公式お知らせのIDキー

        public const string                     OptionBgmVolPrefsKey            = "OPTION_BGM_VOL";                         // BGM音量のキー
        public const string                     OptionSeVolPrefsKey             = "OPTION_SE_VOL";                          // SE音量のキー
        public const string                     OptionVoiceVolPrefsKey          = "OPTION_VOICE_VOL";                       // ボイス音量のキー
        public const string                     OptionFlagPrefsKey              = "OPTION_FLAG";                            // フラグ群のキー
        public const string                     OptionSortSamuraiPrefsKey       = "OPTION_SORT_SAMURAI";                    // 侍ソートのキー
        public const string                     OptionSortWeaponPrefsKey        = "OPTION_SORT_WEAPON";                     // 武器ソートのキー
        public const string                     OptionSortSamuraiMaterialPrefsKey = "OPTION_SORT_SAMURAI_MATERIAL";             // 侍育成ソートのキー
        public const string                     OptionSortSamuraiMaterialListPrefsKey = "OPTION_SORT_SAMURAI_MATERIAL_LIST";    // 侍育成素材リストのキー
        public const string                     OptionSortSamuraiChoiceSelectListPrefsKey = "OPTION_SORT_SAMURAI_CHOICE_SELECT_LIST"; // 選抜リストのキー
        public const string                     OptionSortWeaponMaterialPrefsKey = "OPTION_SORT_WEAPON_MATERIAL";             // 武器育成ソートのキー
        public const string                     OptionSortWeaponDrillPrefsKey   = "OPTION_SORT_WEAPON_DRILL";             // 武器特訓ソートのキー
        public const string                     OptionSortWeaponChoiceSelectListPrefsKey = "OPTION_SORT_WEAPON_CHOICE_SELECT_LIST"; // 選抜リストのキー
        public const string                     OptionSortRunePrefsKey          = "OPTION_SORT_RUNE";                   // ルーンソートのキー
        public const string                     OptionAutoBattleCommand         = "OptionAutoBattleCommand"; // バトルオート時のコマンド
        public const string                     OptionAutoBattleCommandWave     = "OptionAutoBattleCommandWave"; // バトルオート時のコマンド

		public const string                     PlayerQuestCurrentDeckPrefsKey  = "PLAYER_QUEST_CURRENT_DECK";              // クエスト時の前回デッキ

        /// <summary>
        /// With string.Format, an argument of 3 gives "LOCAL_NOTIFICATION_3".
        /// </summary>
        public const string                     LocalNotificationKeyFmt         = "LOCAL_NOTIFICATION_{0}";                 // ローカル通知のフォーマット

        public const string                     NewSamuraiFlag                  = "NEW_SAM";                            // 新規侍を表すフラグ
        public const string                     NewWeaponFlag                   = "NEW_WPN";                            // 新規武器を表すフラグ

        /// <summary>
        /// This is static readonly because an array cannot be const. Only the reference is fixed:
        /// any code can still overwrite its elements, and every reader sees the change.
        /// </summary>
        public static readonly string[]         StopBGMReservedSceneNames       = new string[] {                        // BGMを消す対象のシーン名
            "HomeGacha",
            "HomeMarket",
            "HomeMedalStore",
            "HomeMultiPlay",
            "HomePharmacy",
            "HomeQuestSelect",
            "HomeScenarioSelect",
            "HomeSmith",
            "HomeSpa",
            "HomeStore",
            "HomeTraining",
            "PVPMain",
			"TowerMain",
        };

        /// <summary>
        /// Like the other extension strings, these keep the leading dot, so each can be appended
        /// directly to a name.
        /// </summary>
        public const string                     MovieExecution                  = ".mp4";                               // 動画ファイルの拡張子

        public const string                     DownloadExecution               = ".download";                          // ダウンロードファイルの拡張子
        public const string                     CompressExecution               = ".compress";                          // 圧縮ファイルの拡張子

        public const int                        MAX_STAGE_SETTING_SLOT          = 4;                                    // バトル演出に並ぶ侍の数
        public const int                        MAX_ENEMY_MATCH                 = 5;                                    // バトル演出に並ぶ敵の数
    }

}
