/*
 * Sends a call that links a weapon to a samurai and reads a reply that carries only a status code
 * and notices. The request holds two ids and uses POST to a fixed Game-server path with an auth
 * check. Serialize puts both ids in the body, and GetQueryString returns null. createResponseData
 * gives the matching response object, and its Deserialize fills it from the reply dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 武器紐付けリクエスト.
	/// </summary>
	public class cApiWeaponEquipRequest : aApiRequest
	{
		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	uint		m_samurai					= default( uint );
		/// <summary>
		/// Both ids default to 0 until the caller sets them, and Serialize sends whatever value
		/// they hold.
		/// </summary>
		private uint		m_weapon					= default( uint );


		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		private static readonly int				REQUEST_COUNT	= 1;
		private static readonly string			API_NAME		= "WeaponEquip";
		private static readonly string			API_PATH		= "api/v1/samurai/weapon";
		private static readonly eServerType		SERVER_TYPE		= eServerType.Game;
		private static readonly bool			AUTH_CHECK		= true;
		private static readonly eHttpMethod		HTTP_METHOD		= eHttpMethod.Post;
		public override int				retryCount		{ get{ return REQUEST_COUNT; } }
		public override string			apiName			{ get{ return API_NAME; } }
		public override string			apiPath			{ get{ return API_PATH; } }
		public override eServerType		serverType		{ get{ return SERVER_TYPE; } }
		public override bool			authCheck		{ get{ return AUTH_CHECK; } }
		public override eHttpMethod		httpMethod		{ get{ return HTTP_METHOD; } }

		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		public override aApiResponse	createResponseData	()			{ return new cApiWeaponEquipResponse(); }
		public			uint			samurai				{ get{ return m_samurai; } set{ m_samurai = value; } }
		public			uint			weapon				{ get{ return m_weapon; } set{ m_weapon = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override string			Serialize			()
		{
			// The samurai id is written before the weapon id. Example: samurai 3 and weapon 12
			// give "samurai":3 then "weapon":12.
			return
				"{" +
					"\"samurai\":" + m_samurai.ToString() + "," +
					"\"weapon\":" + m_weapon.ToString() + "," +
				"}";
		}
		/// <summary>
		/// Null, since the ids go in the body.
		/// </summary>
		public override string			GetQueryString		()
		{
			return null;
		}
	}


	/// <summary>
	/// 武器紐付けレスポンス.
	/// </summary>
	public class cApiWeaponEquipResponse : aApiResponse
	{
		public enum eCode
		{
			/// <summary>
			/// OK is the only named code here.
			/// </summary>
			OK = 0
		}

		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	eCode	m_code;
		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		public	eCode	code	{ get { return m_code; } set { m_code = value; } }

		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override void	Deserialize( Dictionary<string, object> familyList )
		{
			// The code is parsed from its string form into eCode.
			m_code			= aParam.Deserialize_Enum< eCode >( aParam.GetString( familyList, "code" ) );
			// This fills the notice list that belongs to the base response.
			m_Notices		= aParam.Deserialize_ObjectArr< cNoticeParam >( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
