/*
 * Sends a weapon-training call for one weapon and reads back its new parameters and the money
 * value. The request posts only the weapon id to a fixed Game-server path with an auth check, and
 * GetQueryString returns null. The response's Deserialize reads the code, builds a new
 * cWeaponParam from the "param" hash, then reads money and notices. createResponseData links the
 * two classes.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 武器鍛錬リクエスト.
	/// </summary>
	public class cApiWeaponProgressRequest : aApiRequest
	{
		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	uint		m_weapon					= default( uint );


		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		private static readonly int				REQUEST_COUNT	= 1;
		private static readonly string			API_NAME		= "WeaponProgress";
		private static readonly string			API_PATH		= "api/v1/smith/progress";
		private static readonly eServerType		SERVER_TYPE		= eServerType.Game;
		private static readonly bool			AUTH_CHECK		= true;
		/// <summary>
		/// POST, so the weapon id travels in the body.
		/// </summary>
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
		public override aApiResponse	createResponseData	()			{ return new cApiWeaponProgressResponse(); }
		/// <summary>
		/// The weapon id defaults to 0 until the caller sets it.
		/// </summary>
		public			uint			weapon				{ get{ return m_weapon; } set{ m_weapon = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override string			Serialize			()
		{
			// Example: weapon 9 gives a body whose only pair is "weapon":9.
			return
				"{" +
					"\"weapon\":" + m_weapon.ToString() + "," +
				"}";
		}
		public override string			GetQueryString		()
		{
			// Null because nothing goes in the URL.
			return null;
		}
	}


	/// <summary>
	/// 武器鍛錬レスポンス.
	/// </summary>
	public class cApiWeaponProgressResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0
		}

		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	eCode				m_code				= default( eCode );
		/// <summary>
		/// Stays null until Deserialize runs.
		/// </summary>
		private	cWeaponParam		m_param				= null;
		private	uint				m_money				= default( uint );

		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		public	eCode				code				{ get { return m_code; } set { m_code = value; } }
		public	cWeaponParam		param				{ get { return m_param; } set { m_param = value; } }
		public  uint				money               { get { return m_money; } set { m_money = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override void	Deserialize( Dictionary<string, object> familyList )
		{
			m_code			= aParam.Deserialize_Enum< eCode >( aParam.GetString( familyList, "code" ) );
			// A new instance is made each time before it is filled, so results from one reply
			// never carry over into the next.
			m_param			= new cWeaponParam();
			m_param			.Deserialize( aParam.GetHash( familyList, "param" ) );
			// money is cast to uint straight from the dictionary entry.
			m_money			= aParam.Cast< uint >( familyList, "money" );
			// The notices fill the list held by the base response.
			m_Notices		= aParam.Deserialize_ObjectArr< cNoticeParam >( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
