/*
 * Sends a weapon-compositing call and reads its reply. The request class holds the target weapon,
 * the material list and two campaign flags, and names a fixed Game-server endpoint, the POST
 * method and an auth check. Serialize writes those fields into the body text, and GetQueryString
 * gives null because nothing goes in the URL. createResponseData hands the caller a new
 * cApiWeaponCompositeResponse. Its Deserialize then fills the code, weapon parameters, kunoichi
 * ids, money and notices from the parsed reply dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 武器合成リクエスト.
	/// </summary>
	public class cApiWeaponCompositeRequest : aApiRequest
	{
		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	uint		m_weapon					= default( uint );
		private	bool		m_campaign_success		    = default( bool);
		private bool        m_campaign_discount         = default( bool );
		/// <summary>
		/// Starts as an empty array, not null, so an unset material list still reaches
		/// Serialize_Arr as an array.
		/// </summary>
		private	uint[]		m_material					= new uint[]{};


		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		private static readonly int				REQUEST_COUNT	= 1;
		private static readonly string			API_NAME		= "WeaponComposite";
		private static readonly string			API_PATH		= "api/v1/smith/composite";
		private static readonly eServerType		SERVER_TYPE		= eServerType.Game;
		private static readonly bool			AUTH_CHECK		= true;
		private static readonly eHttpMethod		HTTP_METHOD		= eHttpMethod.Post;
		/// <summary>
		/// REQUEST_COUNT fixes the retry count at 1, as in every request class shown here.
		/// </summary>
		public override int				retryCount		{ get{ return REQUEST_COUNT; } }
		public override string			apiName			{ get{ return API_NAME; } }
		public override string			apiPath			{ get{ return API_PATH; } }
		public override eServerType		serverType		{ get{ return SERVER_TYPE; } }
		public override bool			authCheck		{ get{ return AUTH_CHECK; } }
		public override eHttpMethod		httpMethod		{ get{ return HTTP_METHOD; } }

		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		public override aApiResponse	createResponseData	()			{ return new cApiWeaponCompositeResponse(); }
		public			uint			weapon				{ get{ return m_weapon; } set{ m_weapon = value; } }
		/// <summary>
		/// The setter stores the caller's array itself, so changing that array afterwards changes
		/// what Serialize writes.
		/// </summary>
		public			uint[]			material			{ get{ return m_material; } set{ m_material = value; } }
		public			bool			campaign_success	{ get{ return m_campaign_success; } set{ m_campaign_success = value; } }
		public			bool			campaign_discount	{ get{ return m_campaign_discount; } set{ m_campaign_discount = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override string			Serialize			()
		{
			// Keys are written in this fixed order. The flags are spelled as lowercase true/false
			// rather than bool.ToString(), which would give True/False. Example: weapon 7 with
			// campaign_success set gives "weapon":7 first and later "campaign_success":true.
			return
				"{" +
					"\"weapon\":" + m_weapon.ToString() + "," +
					"\"material\":" + aParam.Serialize_Arr( m_material, false, false ) + "," +
					"\"campaign_success\":" + ( !m_campaign_success ? "false" : "true" ) + "," +
					"\"campaign_discount\":" + ( !m_campaign_discount ? "false" : "true" ) + "," +
				"}";
		}
		/// <summary>
		/// Null here because every field travels in the POST body.
		/// </summary>
		public override string			GetQueryString		()
		{
			return null;
		}
	}


	/// <summary>
	/// 武器合成レスポンス.
	/// </summary>
	public class cApiWeaponCompositeResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
			/// <summary>
			/// The explicit numbers tie each name to a fixed value, whatever the member order, so
			/// new members can be added without shifting these.
			/// </summary>
			CampaignSuccessIsGone   = 12,
			CampaignDiscountIsGone  = 13,
		}

		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	eCode				m_code				= default( eCode );
		private	cWeaponParam		m_param				= null;
		private	uint				m_money				= default( uint );
		private	uint[]				m_kunoichi          = new uint[]{};

		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		public	eCode				code				{ get { return m_code; } set { m_code = value; } }
		public	cWeaponParam		param				{ get { return m_param; } set { m_param = value; } }
		public  uint[]				kunoichi			{ get { return m_kunoichi; } set { m_kunoichi = value; } }
		public  uint				money				{ get { return m_money; } set { m_money = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override void	Deserialize( Dictionary<string, object> familyList )
		{
			// The code is read as a string under "code" and converted to eCode before any other
			// field is read.
			m_code			= aParam.Deserialize_Enum< eCode >( aParam.GetString( familyList, "code" ) );
			// A new cWeaponParam is made on every call, so param is not null after Deserialize
			// returns, and an object from an earlier reply is never reused.
			m_param			= new cWeaponParam();
			m_param			.Deserialize( aParam.GetHash( familyList, "param" ) );
			m_kunoichi		= aParam.Deserialize_Arr< uint >( aParam.GetList( familyList, "kunoichi", false ) );
			// money is read through Cast<uint> straight from the dictionary, unlike the array
			// fields, which go through GetList first.
			m_money			= aParam.Cast< uint >( familyList, "money" );
			// m_Notices is not declared here, so this fills the notice list held by the base
			// response.
			m_Notices		= aParam.Deserialize_ObjectArr< cNoticeParam >( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
