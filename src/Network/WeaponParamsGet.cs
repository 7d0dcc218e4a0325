/*
 * Fetches parameters for several weapons at once with a GET call. The request keeps an int array
 * of serials and joins them into one URL-escaped query value, while Serialize returns null. The
 * response reads the code, turns the "param" list into an array of cWeaponParam, and reads the
 * notices. createResponseData ties the request to that response type.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 武器パラメータ一括取得リクエスト.
	/// </summary>
	public class cApiWeaponParamsGetRequest : aApiRequest
	{
		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	int[]	m_serial	= new int[]{};

		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		private static readonly int				REQUEST_COUNT	= 1;
		private static readonly string			API_NAME		= "WeaponParamsGet";
		private static readonly string			API_PATH		= "api/v1/weapon/params";
		private static readonly eServerType		SERVER_TYPE		= eServerType.Game;
		private static readonly bool			AUTH_CHECK		= true;
		/// <summary>
		/// GET, so the serials travel in the URL, not in a body.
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
		public override aApiResponse	createResponseData	()			{ return new cApiWeaponParamsGetResponse(); }
		/// <summary>
		/// The setter keeps the caller's array, so later changes to it show up in the next query
		/// string.
		/// </summary>
		public			int[]			serial				{ get{ return m_serial; } set{ m_serial = value; } }

		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override string			Serialize			()
		{
			// Null because a GET request has no body.
			return null;
		}
		public override string			GetQueryString		()
		{
			// Each serial is turned into text, the texts are joined with commas, and the whole
			// value is URL-escaped, so the commas are percent-encoded. Example: {3, 17} becomes
			// "3,17" before escaping. An empty array gives "serial=" with an empty value. A null
			// array makes Array.ConvertAll throw ArgumentNullException.
			return
				"serial=" + UnityEngine.WWW.EscapeURL( string.Join( ",", System.Array.ConvertAll( m_serial, val => val.ToString() ) ) ) + ""+
				"";
		}
	}

	/// <summary>
	/// 武器パラメータ一括取得レスポンス.
	/// </summary>
	public class cApiWeaponParamsGetResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0
		}

		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	eCode				m_code		= default( eCode );
		/// <summary>
		/// Starts empty, not null, so param is an array even before Deserialize runs.
		/// </summary>
		private	cWeaponParam[]		m_param		= new cWeaponParam[]{};
		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		public	eCode				code		{ get { return m_code; } set { m_code = value; } }
		public	cWeaponParam[]		param		{ get { return m_param; } set { m_param = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override void	Deserialize( Dictionary<string, object> familyList )
		{
			m_code			= aParam.Deserialize_Enum< eCode >( aParam.GetString( familyList, "code" ) );
			// The list under "param" is converted element by element into cWeaponParam objects.
			// The order of the array follows the order of the reply list.
			m_param			= aParam.Deserialize_ObjectArr< cWeaponParam >( aParam.GetList( familyList, "param", false ), false );
			// The notices fill the list held by the base response.
			m_Notices		= aParam.Deserialize_ObjectArr< cNoticeParam >( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
