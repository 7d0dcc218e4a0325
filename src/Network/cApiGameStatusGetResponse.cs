/*
 * Holds the server status reply: app and DLC versions, whether the server is closed or the player
 * banned, quest and room IDs, host and port, the Game, CDN, Banner and Chat strings, the report
 * settings, the multiplay status, a short ID and the terms flag. Deserialize fills every field
 * from the decoded dictionary in one pass. Strings are read through GetString, numbers through
 * Cast<uint> and flags through Cast<bool>. Apart from the base-class notice list, this response
 * has no array fields.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ゲームステータス取得.
    /// </summary>
    public class cApiGameStatusGetResponse : aApiResponse
    {
        public enum eCode
        {
            /// <summary>
            /// 正常.
            /// </summary>
            OK = 0,
        }

		private eCode m_code;
		/// <summary>
		/// レスポンスコード
		/// </summary>
		public eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		/// <summary>
		/// AppVersion and DlcVersion are kept as the raw strings from the reply. This class never
		/// compares them against the running app.
		/// </summary>
		private string m_AppVersion;
		/// <summary>
		/// アプリケーションバージョン
		/// </summary>
		public string AppVersion
		{
			get { return m_AppVersion; }
			set { m_AppVersion = value; }
		}
		private string m_DlcVersion;
		/// <summary>
		/// アプリケーションDLCバージョン
		/// </summary>
		public string DlcVersion
		{
			get { return m_DlcVersion; }
			set { m_DlcVersion = value; }
		}
		private bool m_Exist;
		/// <summary>
		/// サーバー状態 通常を示す
		/// </summary>
		public bool Exist
		{
			get { return m_Exist; }
			set { m_Exist = value; }
		}
		private uint m_QuestId;
		/// <summary>
		/// クエストID
		/// </summary>
		public uint QuestId
		{
			get { return m_QuestId; }
			set { m_QuestId = value; }
		}
		private uint m_RoomId;
		/// <summary>
		/// ルームID
		/// </summary>
		public uint RoomId
		{
			get { return m_RoomId; }
			set { m_RoomId = value; }
		}
		private string m_Host;
		/// <summary>
		/// 現在接続中のホスト名
		/// </summary>
		public string Host
		{
			get { return m_Host; }
			set { m_Host = value; }
		}
		private uint m_Port;
		/// <summary>
		/// 現在接続中のポート
		/// </summary>
		public uint Port
		{
			get { return m_Port; }
			set { m_Port = value; }
		}
		/// <summary>
		/// Banned and Closed are separate flags, each read by Cast&lt;bool&gt; from its own key, so
		/// both can be true at once.
		/// </summary>
		private bool m_Banned;
		/// <summary>
		/// BanをくらったらTrue
		/// </summary>
		public bool Banned
		{
			get { return m_Banned; }
			set { m_Banned = value; }
		}
		private bool m_Closed;
		/// <summary>
		/// サーバー障害が起きているフラグ。　
		/// </summary>
		public bool Closed
		{
			get { return m_Closed; }
			set { m_Closed = value; }
		}
		/// <summary>
		/// Kept as the raw string from the CloseUntil key. This class never parses it into a time
		/// value.
		/// </summary>
		private string m_CloseUntil;
		/// <summary>
		/// サーバーメンテナンス再開予定時刻
		/// </summary>
		public string CloseUntil
		{
			get { return m_CloseUntil; }
			set { m_CloseUntil = value; }
		}
		private string m_Game;
		/// <summary>
		/// ゲームサーバー周り設定する変数
		/// </summary>
		public string Game
		{
			get { return m_Game; }
			set { m_Game = value; }
		}
		private string m_CDN;
		/// <summary>
		/// アセットバンドル設定する変数
		/// </summary>
		public string CDN
		{
			get { return m_CDN; }
			set { m_CDN = value; }
		}
		private string m_Banner;
		/// <summary>
		/// アセットバンドル版バナー
		/// </summary>
		public string Banner
		{
			get { return m_Banner; }
			set { m_Banner = value; }
		}
		private string m_Chat;
		/// <summary>
		/// チャット
		/// </summary>
		public string Chat
		{
			get { return m_Chat; }
			set { m_Chat = value; }
		}
		private string m_FgGstatus;
		/// <summary>
		/// 不具合報告
		/// </summary>
		public string FgGstatus
		{
			get { return m_FgGstatus; }
			set { m_FgGstatus = value; }
		}
		private string m_FgGurl;
		/// <summary>
		/// 不具合報告内容
		/// </summary>
		public string FgGurl
		{
			get { return m_FgGurl; }
			set { m_FgGurl = value; }
		}
		private string m_MultiplayStatus;
		/// <summary>
		/// 協力戦のステータス
		/// </summary>
		public string MultiplayStatus
		{
			get { return m_MultiplayStatus; }
			set { m_MultiplayStatus = value; }
		}
		private uint m_ShortId;
		/// <summary>
		/// ショートID
		/// </summary>
		public uint ShortId
		{
			get { return m_ShortId; }
			set { m_ShortId = value; }
		}
		/// <summary>
		/// Read like the other flags, through Cast&lt;bool&gt; on the Terms key.
		/// </summary>
		private bool m_Terms;
		/// <summary>
		/// 利用規約
		/// </summary>
		public bool Terms
		{
			get { return m_Terms; }
			set { m_Terms = value; }
		}

        /// <summary>
        /// Assigns the fields in the order they are declared. Each key is looked up independently,
        /// so the order of keys in the reply does not matter.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			m_AppVersion = aParam.GetString(familyList, "AppVersion");
			m_DlcVersion = aParam.GetString(familyList, "DlcVersion");
			m_Exist = aParam.Cast<bool>(familyList, "Exist");
			m_QuestId = aParam.Cast<uint>(familyList, "QuestId");
			m_RoomId = aParam.Cast<uint>(familyList, "RoomId");
			m_Host = aParam.GetString(familyList, "Host");
			m_Port = aParam.Cast<uint>(familyList, "Port");
			m_Banned = aParam.Cast<bool>(familyList, "Banned");
			m_Closed = aParam.Cast<bool>(familyList, "Closed");
			m_CloseUntil = aParam.GetString(familyList, "CloseUntil");
			m_Game = aParam.GetString(familyList, "Game");
			m_CDN = aParam.GetString(familyList, "CDN");
			m_Banner = aParam.GetString(familyList, "Banner");
			m_Chat = aParam.GetString(familyList, "Chat");
			m_FgGstatus = aParam.GetString(familyList, "FgGstatus");
			m_FgGurl = aParam.GetString(familyList, "FgGurl");
			m_MultiplayStatus = aParam.GetString(familyList, "MultiplayStatus");
			m_ShortId = aParam.Cast<uint>(familyList, "ShortId");
			m_Terms = aParam.Cast<bool>(familyList, "Terms");
			// Notices is read with the true flag in both helper calls, and it is the only list
			// this response reads.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
