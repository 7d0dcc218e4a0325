/*
 * Plays the slot through an authenticated POST to api/v1/casino/play, naming the drum with one
 * int. The response unpacks a code, one nested cItemParam, a uint array named kunoichi, a uint
 * money value and Notices. The drums themselves come from cApiCasinoSlotParamGetResponse as
 * cCasinoDrumParam objects.
 */
using System.Collections.Generic;
using System.Linq;

namespace Samurai.Network
{
	public class cApiCasinoSlotPlayRequest : aApiRequest
	{
		private static readonly int     REQUEST_COUNT	= 1;
		private static readonly string  API_NAME		= "CasinoSlotPlay";
		private static readonly string  API_PATH		= "api/v1/casino/play";
		private static readonly eServerType SERVER_TYPE		= eServerType.Game;
		private static readonly bool	AUTH_CHECK		= true;
		private static readonly eHttpMethod HTTP_METHOD	= eHttpMethod.Post;
		public override int retryCount { get{ return REQUEST_COUNT; } }
		public override string apiName { get{ return API_NAME; } }
		public override string apiPath { get{ return API_PATH; } }
		public override eServerType serverType { get{ return SERVER_TYPE; } }
		public override bool authCheck { get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get{ return HTTP_METHOD; } }
		public override aApiResponse createResponseData(){ return new cApiCasinoSlotPlayResponse(); }
		private int m_drum;
		public int drum { get{ return m_drum; } set{ m_drum = value; } }
		public override string Serialize()
		{
			// The int is written unquoted, so drum 2 gives {"drum":2,}.
			return "{\"drum\":" + m_drum.ToString() + ",}";
		}
		public override string GetQueryString()
		{
			return null;
		}
	}
	public class cApiCasinoSlotPlayResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private eCode m_code;
		private cItemParam m_item;
		private uint[] m_kunoichi = new uint[0];
		private uint m_money;
		public eCode code { get{ return m_code; } set{ m_code = value; } }
		public cItemParam item { get{ return m_item; } set{ m_item = value; } }
		public uint[] kunoichi { get{ return m_kunoichi; } set{ m_kunoichi = value; } }
		public uint money { get{ return m_money; } set{ m_money = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// A fresh cItemParam is built on each call and filled from the nested "item"
			// dictionary that GetHash returns, so no earlier reply's values carry over.
			m_item = new cItemParam();
			m_item.Deserialize( aParam.GetHash( familyList, "item" ) );
			// kunoichi holds plain uints, so it uses Deserialize_Arr.
			m_kunoichi = aParam.Deserialize_Arr<uint>( aParam.GetList( familyList, "kunoichi", false ) );
			// money is read with Cast<uint>, the same way the other scalar numbers in these
			// responses are read.
			m_money = aParam.Cast<uint>( familyList, "money" );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
