/*
 * Builds the POST to the smith drill path that sends a list of material instance ids, and reads
 * the reply into a weapon record and a money amount. Serialize turns the material array into a
 * JSON body. createResponseData gives cApiWeaponDrillResponse, whose Deserialize fills the code,
 * weapon, money and notices.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;

namespace Samurai.Network
{
	/// <summary>
	/// 絡繰強化要求
	/// </summary>
	public class cApiWeaponDrillRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "WeaponDrill";// APIｺﾏﾝﾄﾞ名
		private static readonly string API_PATH = "api/v1/smith/drill";// API実行ﾊﾟｽ
		private static readonly eServerType SERVER_TYPE = eServerType.Game;// ｻｰﾊﾞｰﾀｲﾌﾟ
		private static readonly bool AUTH_CHECK = true;// 認証ﾁｪｯｸﾌﾗｸﾞ
		/// <summary>
		/// Post because the material ids travel in the request body rather than the query.
		/// </summary>
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;// Post/Get

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiWeaponDrillResponse(); }

		/// <summary>
		/// Defaults to an empty array, so Serialize still has an array to write when no materials
		/// are set.
		/// </summary>
		private uint[] m_material = new uint[0];

		public cApiWeaponDrillRequest()
		{
		}

		/// <summary>素材にする絡繰インスID</summary>
		public uint[] material
		{
			get { return this.m_material; }
			set { this.m_material = value; }
		}

		public override string Serialize()
		{
			// The JSON is built by hand: aParam.Serialize_Arr writes the array, and the braces and
			// key are concatenated around it, so adding a field means extending this string.
			string strContent;
			//素材にする絡繰インスID
			strContent =
				"{" +
					"\"material\":" + aParam.Serialize_Arr(this.m_material, false, false) +
				"," +

				"}";
			return strContent;
		}

		public override string GetQueryString()
		{
			// Null, since the parameters travel only in the body.
			return null;
		}
	}

	/// <summary>
	/// 絡繰強化応答
	/// </summary>
	public class cApiWeaponDrillResponse : aApiResponse
	{
		private eCode m_code;
		private cWeaponParam m_weapon;
		private uint m_money;

		public cApiWeaponDrillResponse()
		{
		}

		/// <summary>処理結果コード</summary>
		public eCode code
		{
			get { return this.m_code; }
			set { this.m_code = value; }
		}

		/// <summary>強化された絡繰情報</summary>
		public cWeaponParam weapon
		{
			get { return this.m_weapon; }
			set { this.m_weapon = value; }
		}

		/// <summary>所持金</summary>
		public uint money
		{
			get { return this.m_money; }
			set { this.m_money = value; }
		}

		/// <summary>
		/// デシリアライズ
		/// </summary>
		/// <param name="familyList">逆シリアル化するハッシュ</param>
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			//処理結果コード
			this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			//強化された絡繰情報
			this.m_weapon = new cWeaponParam();
			// The field is assigned a new object before this call, so it is non-null even if
			// reading the nested weapon hash throws.
			this.m_weapon.Deserialize(aParam.GetHash(familyList, "weapon"));
			//所持金
			this.m_money = aParam.Cast<uint>(familyList, "money");
			//お知らせ一覧
			this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true));
		}

		/// <summary>処理結果</summary>
		public enum eCode
		{
			/// <summary>OK</summary>
			OK = 0,
		}
	}
}
