/*
 * Sells weapons by posting their serials, and reads back a code, kunoichi ids, a money value and
 * notices. The request's single array is written by Serialize_Arr under the key "Serials", and
 * GetQueryString returns null. The response fills its array and its money value from the reply
 * dictionary. createResponseData links the two classes.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 武器売却リクエスト.
	/// </summary>
	public class cApiWeaponSellRequest : aApiRequest
	{
		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	uint[]		m_Serials				= new uint[]{};


		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		private static readonly int				REQUEST_COUNT	= 1;
		/// <summary>
		/// The name and path below are fixed for every instance of this request.
		/// </summary>
		private static readonly string			API_NAME		= "WeaponSell";
		private static readonly string			API_PATH		= "api/v1/weapon/sell";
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
		public override aApiResponse	createResponseData	()			{ return new cApiWeaponSellResponse(); }
		/// <summary>
		/// This property is the only one here with a capitalized name, matching the body key
		/// "Serials" that Serialize writes.
		/// </summary>
		public			uint[]			Serials				{ get{ return m_Serials; } set{ m_Serials = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override string			Serialize			()
		{
			// Example: a serials array of two ids goes out as one "Serials" entry holding both,
			// written by Serialize_Arr.
			return
				"{" +
					"\"Serials\":" + aParam.Serialize_Arr( m_Serials, false, false ) + "," +
				"}";
		}
		public override string			GetQueryString		()
		{
			// Null, since the serials go in the body.
			return null;
		}
	}


	/// <summary>
	/// 武器売却レスポンス.
	/// </summary>
	public class cApiWeaponSellResponse : aApiResponse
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
		/// Stays 0 until Deserialize runs.
		/// </summary>
		private uint                m_money             = default( uint );
		/// <summary>
		/// Starts as an empty array, so kunoichi is not null before Deserialize.
		/// </summary>
		private	uint[]				m_kunoichi          = new uint[]{};

		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		public	eCode				code				{ get { return m_code; } set { m_code = value; } }
		public  uint[]				kunoichi			{ get { return m_kunoichi; } set { m_kunoichi = value; } }
		public  uint				money				{ get { return m_money; } set { m_money = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override void	Deserialize( Dictionary<string, object> familyList )
		{
			m_code			= aParam.Deserialize_Enum< eCode >( aParam.GetString( familyList, "code" ) );
			// kunoichi is read before money, but each key is read separately, so the order does
			// not change either value.
			m_kunoichi		= aParam.Deserialize_Arr< uint >( aParam.GetList( familyList, "kunoichi", false ) );
			// money is read with Cast<uint>, the same way as in the other weapon replies.
			m_money		= aParam.Cast<uint>( familyList, "money" );
			// The notices fill the list held by the base response.
			m_Notices		= aParam.Deserialize_ObjectArr< cNoticeParam >( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
