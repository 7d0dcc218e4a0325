/*
 * Posts a weapon id and a team number to change a team arrangement, and reads back only a code and
 * notices. The request defines the fixed path, the POST method and the auth check, and
 * GetQueryString returns null. createResponseData gives the matching response, whose Deserialize
 * parses the code and then the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// チーム編成リクエスト.
	/// </summary>
	public class cApiWeaponTeamChangeRequest : aApiRequest
	{
		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	uint		m_weapon					= default( uint );
		/// <summary>
		/// team is a signed int, unlike the uint ids in these files, so a negative value can be set
		/// and sent.
		/// </summary>
		private int			m_team						= default( int );


		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		private static readonly int				REQUEST_COUNT	= 1;
		private static readonly string			API_NAME		= "WeaponTeamChange";
		private static readonly string			API_PATH		= "api/v1/weapon/team";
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
		public override aApiResponse	createResponseData	()			{ return new cApiWeaponTeamChangeResponse(); }
		public			uint			weapon				{ get{ return m_weapon; } set{ m_weapon = value; } }
		/// <summary>
		/// No range check is made here, and any int the caller sets is passed on.
		/// </summary>
		public			int				team				{ get{ return m_team; } set{ m_team = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override string			Serialize			()
		{
			// The weapon id comes before the team number. Example: weapon 4 and team 2 give
			// "weapon":4 then "team":2.
			return
				"{" +
					"\"weapon\":" + m_weapon.ToString() + "," +
					"\"team\":" + m_team.ToString() + "," +
				"}";
		}
		public override string			GetQueryString		()
		{
			// Null, since both values go in the body.
			return null;
		}
	}


	/// <summary>
	/// チーム編成レスポンス.
	/// </summary>
	public class cApiWeaponTeamChangeResponse : aApiResponse
	{
		public enum eCode
		{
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
			// The notices fill the list held by the base response.
			m_Notices		= aParam.Deserialize_ObjectArr< cNoticeParam >( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
