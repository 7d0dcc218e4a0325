/*
 * Fetches the parameters of a single weapon with a GET call. Because the method is GET, Serialize
 * returns no body and GetQueryString carries the one serial. The response's Deserialize builds a
 * new cWeaponParam from the "param" hash and also reads the code and the notices.
 * createResponseData ties the request to that response type.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 武器パラメータ取得リクエスト.
	/// </summary>
	public class cApiWeaponParamGetRequest : aApiRequest
	{
		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	uint	m_serial	= default( uint );

		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		private static readonly int				REQUEST_COUNT	= 1;
		private static readonly string			API_NAME		= "WeaponParamGet";
		private static readonly string			API_PATH		= "api/v1/weapon/param";
		private static readonly eServerType		SERVER_TYPE		= eServerType.Game;
		private static readonly bool			AUTH_CHECK		= true;
		/// <summary>
		/// GET is why the data goes in the query string below rather than in a body.
		/// </summary>
		private static readonly eHttpMethod		HTTP_METHOD		= eHttpMethod.Get;
		public override int				retryCount		{ get{ return REQUEST_COUNT; } }
		public override string			apiName			{ get{ return API_NAME; } }
		public override string			apiPath			{ get{ return API_PATH; } }
		public override eServerType		serverType		{ get{ return SERVER_TYPE; } }
		public override bool			authCheck		{ get{ return AUTH_CHECK; } }
		public override eHttpMethod		httpMethod		{ get{ return HTTP_METHOD; } }
		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		public override aApiResponse	createResponseData	()			{ return new cApiWeaponParamGetResponse(); }
		/// <summary>
		/// The serial defaults to 0, and that value is sent if the caller never sets it.
		/// </summary>
		public			uint			serial				{ get{ return m_serial; } set{ m_serial = value; } }

		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override string			Serialize			()
		{
			// Null because a GET request sends no body.
			return null;
		}
		public override string			GetQueryString		()
		{
			// Builds a single key=value pair. Example: serial 42 gives "serial=42". The trailing
			// empty strings add nothing to the result.
			return
				"serial=" + m_serial.ToString() + ""+
				"";
		}
	}

	/// <summary>
	/// 武器パラメータ取得レスポンス.
	/// </summary>
	public class cApiWeaponParamGetResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0
		}

		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	eCode				m_code	= default( eCode );
		/// <summary>
		/// Stays null until Deserialize runs.
		/// </summary>
		private	cWeaponParam		m_param	= null;
		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		public	eCode				code	{ get { return m_code; } set { m_code = value; } }
		public	cWeaponParam		param	{ get { return m_param; } set { m_param = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override void	Deserialize( Dictionary<string, object> familyList )
		{
			m_code			= aParam.Deserialize_Enum< eCode >( aParam.GetString( familyList, "code" ) );
			// The object is created before the hash is read into it, so param is a fresh instance
			// after every Deserialize.
			m_param			= new cWeaponParam();
			m_param			.Deserialize( aParam.GetHash( familyList, "param" ) );
			// The notices fill the list held by the base response.
			m_Notices		= aParam.Deserialize_ObjectArr< cNoticeParam >( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
