/*
 * Sends a list of weapon ids in a POST call to the repair endpoint, and reads back a code, a money
 * value and notices. Serialize writes the id array through Serialize_Arr, and GetQueryString
 * returns null. Unlike the training and compositing replies, this response carries no weapon
 * parameters. createResponseData links the two classes.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 武器実行機壊初期化リクエスト.
	/// </summary>
	public class cApiWeaponRepairRequest : aApiRequest
	{
		//--------------------------------------
		// メンバ.
		//--------------------------------------
		private	uint[]		m_weapon				= new uint[]{};


		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		private static readonly int				REQUEST_COUNT	= 1;
		/// <summary>
		/// The name and path below are fixed for every instance of this request.
		/// </summary>
		private static readonly string			API_NAME		= "WeaponRepair";
		private static readonly string			API_PATH		= "api/v1/smith/repair";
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
		public override aApiResponse	createResponseData	()			{ return new cApiWeaponRepairResponse(); }
		/// <summary>
		/// Takes several weapon ids at once, and the setter stores the caller's array as is.
		/// </summary>
		public			uint[]			weapon				{ get{ return m_weapon; } set{ m_weapon = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override string			Serialize			()
		{
			// The whole id array is written under a single "weapon" key by Serialize_Arr.
			return
				"{" +
					"\"weapon\":" + aParam.Serialize_Arr( m_weapon, false, false ) + "," +
				"}";
		}
		public override string			GetQueryString		()
		{
			// Null, since the ids go in the body.
			return null;
		}
	}


	/// <summary>
	/// 武器実行機壊初期化レスポンス.
	/// </summary>
	public class cApiWeaponRepairResponse : aApiResponse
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
		private	uint				m_money				= default( uint );

		//--------------------------------------
		// プロパティ.
		//--------------------------------------
		public	eCode				code				{ get { return m_code; } set { m_code = value; } }
		public  uint				money				{ get { return m_money; } set { m_money = value; } }
		//--------------------------------------
		// メソッド.
		//--------------------------------------
		public override void	Deserialize( Dictionary<string, object> familyList )
		{
			m_code			= aParam.Deserialize_Enum< eCode >( aParam.GetString( familyList, "code" ) );
			// money is read with Cast<uint>, the same way as in the other weapon replies.
			m_money			= aParam.Cast< uint >( familyList, "money" );
			// The notices fill the list held by the base response.
			m_Notices		= aParam.Deserialize_ObjectArr< cNoticeParam >( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
