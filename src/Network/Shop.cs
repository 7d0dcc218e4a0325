/*
 * Defines request and response pairs for shop game-server calls: exchange, extend, gem and money
 * purchase, gem and money item lists, and purchase parameters. Each request returns its static
 * route, name, retry count, server, auth flag and method through aApiRequest overrides. It builds
 * a JSON body by concatenation in Serialize and creates its matching response in
 * createResponseData. Responses parse code first, then their own fields (gem balances, money,
 * slots, item lists or kunoichi numbers), then the inherited Notices list.
 * cApiShopPurchaseParamRequest differs from the rest: its method constant has no initializer,
 * Serialize returns null and GetQueryString returns an empty string.
 */
using System.Collections.Generic ;
using Samurai.Network;

namespace Samurai.Network
{
	/// <summary>
	/// Request for api/v1/shop/exchange; it defines no parameters of its own.
	/// </summary>
	public class cApiShopExchangeRequest : aApiRequest
	{
		/// <summary>
		/// As in every request here, these constants are shared by all instances and are only read
		/// through the overrides below.
		/// </summary>
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "ShopExchange" ;
		private static readonly string API_PATH = "api/v1/shop/exchange" ;
		private static readonly eServerType SERVER_TYPE = eServerType.Game ;
		private static readonly bool AUTH_CHECK = true ;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post ;

	  public override int retryCount {
		  get { return REQUEST_COUNT ;}
	  }
	  public override string apiName {
		  get { return API_NAME ;}
	  }
	  public override string apiPath {
		  get { return API_PATH ;}
	  }
	  public override eServerType serverType
	  {
		  get { return SERVER_TYPE ;}
	  }
	  public override bool authCheck {
		  get { return AUTH_CHECK ;}
	  }
	  public override eHttpMethod httpMethod {
		  get { return HTTP_METHOD ;}
	  }
	  public override aApiResponse createResponseData()
	  {
		  // Pairs this request with cApiShopExchangeResponse; each call gives a new, empty
		  // response.
		  return new cApiShopExchangeResponse() ;
	  }
		

    public override string Serialize()
    {

        // With no fields the body is just {}, so it has no trailing comma, unlike the requests
        // that write at least one field.
        return @"{" + @"}" ;
    }

    /// <summary>
    /// Null, because this POST request has nothing to place in a query string.
    /// </summary>
    public override string GetQueryString()
    {
        return null ;
    }
  }

	/// <summary>
	/// Reply to ShopExchange: a result code, the free and paid gem balances and money.
	/// </summary>
	public class cApiShopExchangeResponse : aApiResponse
	{
        // パラメータの定義
        public enum eCode
        {
            OK = 0,
        }
    
        private eCode m_code;

        public eCode code
        {
            get { return m_code ; }
            set { m_code = value ; }
        }
    
        private uint m_GemFree;

        public uint GemFree
        {
            get { return m_GemFree ; }
            set { m_GemFree = value ; }
        }
    
        private uint m_GemPaid;

        public uint GemPaid
        {
            get { return m_GemPaid ; }
            set { m_GemPaid = value ; }
        }
    
        private uint m_money;

        public uint money
        {
            get { return m_money ; }
            set { m_money = value ; }
        }
    
        // Json のデシリアライズ
        // @param familyList -Dictionaryタイプ- のレスポンス
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // code is parsed from its string form before any balance is read.
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code")) ;
      
            // GemFree and GemPaid come from separate keys, and each is cast to uint on its own.
            m_GemFree = aParam.Cast<uint>(familyList, "GemFree") ;
      
            m_GemPaid = aParam.Cast<uint>(familyList, "GemPaid") ;
      
            m_money = aParam.Cast<uint>(familyList, "money") ;


            // Notices タグ
            {
                // Notices is read into the inherited m_Notices field, the last step of every
                // response in this file.
                m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices" , true), true);
            }
        }
	}
}
namespace Samurai.Network
{
	/// <summary>
	/// Request for api/v1/shop/extend; its body carries one unsigned Category value.
	/// </summary>
	public class cApiShopExtendRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "ShopExtend" ;
		private static readonly string API_PATH = "api/v1/shop/extend" ;
		private static readonly eServerType SERVER_TYPE = eServerType.Game ;
		private static readonly bool AUTH_CHECK = true ;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post ;

	  public override int retryCount {
		  get { return REQUEST_COUNT ;}
	  }
	  public override string apiName {
		  get { return API_NAME ;}
	  }
	  public override string apiPath {
		  get { return API_PATH ;}
	  }
	  public override eServerType serverType
	  {
		  get { return SERVER_TYPE ;}
	  }
	  public override bool authCheck {
		  get { return AUTH_CHECK ;}
	  }
	  public override eHttpMethod httpMethod {
		  get { return HTTP_METHOD ;}
	  }
	  public override aApiResponse createResponseData()
	  {
		  return new cApiShopExtendResponse() ;
	  }
		
    private uint m_Category ;

    public uint Category
    {
        get { return m_Category ; }
        set { m_Category = value ; }
    }
  
    public override string Serialize()
    {

        // With Category 2 the body is {"Category":2,}, with the key capitalised as in the literal.
        return @"{" + @"""Category"":" + m_Category + @"," + @"}" ;
    }

    public override string GetQueryString()
    {
        return null ;
    }
  }

	/// <summary>
	/// Reply to ShopExtend: a result code, both gem balances and a Slots count.
	/// </summary>
	public class cApiShopExtendResponse : aApiResponse
	{
        // パラメータの定義
        public enum eCode
        {
            OK = 0,
        }
    
        private eCode m_code;

        public eCode code
        {
            get { return m_code ; }
            set { m_code = value ; }
        }
    
        private uint m_GemFree;

        public uint GemFree
        {
            get { return m_GemFree ; }
            set { m_GemFree = value ; }
        }
    
        private uint m_GemPaid;

        public uint GemPaid
        {
            get { return m_GemPaid ; }
            set { m_GemPaid = value ; }
        }
    
        private uint m_Slots;

        public uint Slots
        {
            get { return m_Slots ; }
            set { m_Slots = value ; }
        }
    
        // Json のデシリアライズ
        // @param familyList -Dictionaryタイプ- のレスポンス
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code")) ;
      
            m_GemFree = aParam.Cast<uint>(familyList, "GemFree") ;
      
            m_GemPaid = aParam.Cast<uint>(familyList, "GemPaid") ;
      
            // Slots is read with Cast<uint>; it is the only field that sets this reply apart from
            // the exchange and gem-buy replies.
            m_Slots = aParam.Cast<uint>(familyList, "Slots") ;


            // Notices タグ
            {
                m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices" , true), true);
            }
        }
	}
}
namespace Samurai.Network
{
	/// <summary>
	/// Request for api/v1/shop/gembuy; it sends a single unsigned ID.
	/// </summary>
	public class cApiShopGemBuyRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "ShopGemBuy" ;
		private static readonly string API_PATH = "api/v1/shop/gembuy" ;
		private static readonly eServerType SERVER_TYPE = eServerType.Game ;
		private static readonly bool AUTH_CHECK = true ;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post ;

	  public override int retryCount {
		  get { return REQUEST_COUNT ;}
	  }
	  public override string apiName {
		  get { return API_NAME ;}
	  }
	  public override string apiPath {
		  get { return API_PATH ;}
	  }
	  public override eServerType serverType
	  {
		  get { return SERVER_TYPE ;}
	  }
	  public override bool authCheck {
		  get { return AUTH_CHECK ;}
	  }
	  public override eHttpMethod httpMethod {
		  get { return HTTP_METHOD ;}
	  }
	  public override aApiResponse createResponseData()
	  {
		  return new cApiShopGemBuyResponse() ;
	  }
		
    private uint m_ID ;

    public uint ID
    {
        get { return m_ID ; }
        set { m_ID = value ; }
    }
  
    public override string Serialize()
    {

        // With ID 5 the body is {"ID":5,}; the key is upper-case ID.
        return @"{" + @"""ID"":" + m_ID + @"," + @"}" ;
    }

    public override string GetQueryString()
    {
        return null ;
    }
  }

	/// <summary>
	/// Reply to ShopGemBuy, with the same fields and parse order as the exchange reply: code,
	/// GemFree, GemPaid, money, then Notices.
	/// </summary>
	public class cApiShopGemBuyResponse : aApiResponse
	{
        // パラメータの定義
        public enum eCode
        {
            OK = 0,
        }
    
        private eCode m_code;

        public eCode code
        {
            get { return m_code ; }
            set { m_code = value ; }
        }
    
        private uint m_GemFree;

        public uint GemFree
        {
            get { return m_GemFree ; }
            set { m_GemFree = value ; }
        }
    
        private uint m_GemPaid;

        public uint GemPaid
        {
            get { return m_GemPaid ; }
            set { m_GemPaid = value ; }
        }
    
        private uint m_money;

        public uint money
        {
            get { return m_money ; }
            set { m_money = value ; }
        }
    
        // Json のデシリアライズ
        // @param familyList -Dictionaryタイプ- のレスポンス
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code")) ;
      
            m_GemFree = aParam.Cast<uint>(familyList, "GemFree") ;
      
            m_GemPaid = aParam.Cast<uint>(familyList, "GemPaid") ;
      
            // money is read last among the scalar fields, after both gem balances.
            m_money = aParam.Cast<uint>(familyList, "money") ;


            // Notices タグ
            {
                m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices" , true), true);
            }
        }
	}
}
namespace Samurai.Network
{
	/// <summary>
	/// Request for api/v1/shop/gemparam; it sends an empty body and gets back a list of
	/// cShopItemParam entries.
	/// </summary>
	public class cApiShopGemParamRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "ShopGemParam" ;
		private static readonly string API_PATH = "api/v1/shop/gemparam" ;
		private static readonly eServerType SERVER_TYPE = eServerType.Game ;
		private static readonly bool AUTH_CHECK = true ;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post ;

	  public override int retryCount {
		  get { return REQUEST_COUNT ;}
	  }
	  public override string apiName {
		  get { return API_NAME ;}
	  }
	  public override string apiPath {
		  get { return API_PATH ;}
	  }
	  public override eServerType serverType
	  {
		  get { return SERVER_TYPE ;}
	  }
	  public override bool authCheck {
		  get { return AUTH_CHECK ;}
	  }
	  public override eHttpMethod httpMethod {
		  get { return HTTP_METHOD ;}
	  }
	  public override aApiResponse createResponseData()
	  {
		  return new cApiShopGemParamResponse() ;
	  }
		

    public override string Serialize()
    {

        // Same empty {} body as the exchange request.
        return @"{" + @"}" ;
    }

    public override string GetQueryString()
    {
        return null ;
    }
  }

	/// <summary>
	/// Reply to ShopGemParam holding a result code and an ItemList array.
	/// </summary>
	public class cApiShopGemParamResponse : aApiResponse
	{
        // パラメータの定義
        public enum eCode
        {
            OK = 0,
        }
    
        private eCode m_code;

        public eCode code
        {
            get { return m_code ; }
            set { m_code = value ; }
        }
    
        /// <summary>
        /// Empty by default, so ItemList is never null before Deserialize runs unless a caller
        /// assigns null.
        /// </summary>
        private cShopItemParam[] m_ItemList = new cShopItemParam[0] ;

        public cShopItemParam[] ItemList
        {
            get { return m_ItemList ; }
            set { m_ItemList = value ; }
        }
    
        // Json のデシリアライズ
        // @param familyList -Dictionaryタイプ- のレスポンス
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code")) ;
      
            // ItemList is fetched and converted with both flags false, while Notices below uses
            // true in both places; the resulting array replaces the default.
            m_ItemList = aParam.Deserialize_ObjectArr<cShopItemParam>(aParam.GetList(familyList, "ItemList", false), false) ;


            // Notices タグ
            {
                m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices" , true), true);
            }
        }
	}
}
namespace Samurai.Network
{
	/// <summary>
	/// Request for api/v1/shop/moneybuy; it sends a single unsigned ID in the same form as the
	/// gem-buy request.
	/// </summary>
	public class cApiShopMoneyBuyRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "ShopMoneyBuy" ;
		private static readonly string API_PATH = "api/v1/shop/moneybuy" ;
		private static readonly eServerType SERVER_TYPE = eServerType.Game ;
		private static readonly bool AUTH_CHECK = true ;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post ;

	  public override int retryCount {
		  get { return REQUEST_COUNT ;}
	  }
	  public override string apiName {
		  get { return API_NAME ;}
	  }
	  public override string apiPath {
		  get { return API_PATH ;}
	  }
	  public override eServerType serverType
	  {
		  get { return SERVER_TYPE ;}
	  }
	  public override bool authCheck {
		  get { return AUTH_CHECK ;}
	  }
	  public override eHttpMethod httpMethod {
		  get { return HTTP_METHOD ;}
	  }
	  public override aApiResponse createResponseData()
	  {
		  return new cApiShopMoneyBuyResponse() ;
	  }
		
    private uint m_ID ;

    public uint ID
    {
        get { return m_ID ; }
        set { m_ID = value ; }
    }
  
    public override string Serialize()
    {

        // With ID 5 the body is {"ID":5,}, the same shape as the gem-buy body.
        return @"{" + @"""ID"":" + m_ID + @"," + @"}" ;
    }

    public override string GetQueryString()
    {
        return null ;
    }
  }

	/// <summary>
	/// Reply to ShopMoneyBuy: a result code, a kunoichi number array and money, the same set of
	/// fields as the samurai sell reply.
	/// </summary>
	public class cApiShopMoneyBuyResponse : aApiResponse
	{
        // パラメータの定義
        public enum eCode
        {
            OK = 0,
        }
    
        private eCode m_code;

        public eCode code
        {
            get { return m_code ; }
            set { m_code = value ; }
        }
    
        private uint[] m_kunoichi = new uint[0] ;

        public uint[] kunoichi
        {
            get { return m_kunoichi ; }
            set { m_kunoichi = value ; }
        }
    
        private uint m_money;

        public uint money
        {
            get { return m_money ; }
            set { m_money = value ; }
        }
    
        // Json のデシリアライズ
        // @param familyList -Dictionaryタイプ- のレスポンス
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code")) ;
      
            // kunoichi is rebuilt from its list by Deserialize_Arr on each call, replacing the
            // empty default.
            m_kunoichi = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "kunoichi", false));
      
            m_money = aParam.Cast<uint>(familyList, "money") ;


            // Notices タグ
            {
                m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices" , true), true);
            }
        }
	}
}
namespace Samurai.Network
{
	/// <summary>
	/// Request for api/v1/shop/moneyparam; like the gem-param request it sends an empty body and
	/// expects an item list back.
	/// </summary>
	public class cApiShopMoneyParamRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "ShopMoneyParam" ;
		private static readonly string API_PATH = "api/v1/shop/moneyparam" ;
		private static readonly eServerType SERVER_TYPE = eServerType.Game ;
		private static readonly bool AUTH_CHECK = true ;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post ;

	  public override int retryCount {
		  get { return REQUEST_COUNT ;}
	  }
	  public override string apiName {
		  get { return API_NAME ;}
	  }
	  public override string apiPath {
		  get { return API_PATH ;}
	  }
	  public override eServerType serverType
	  {
		  get { return SERVER_TYPE ;}
	  }
	  public override bool authCheck {
		  get { return AUTH_CHECK ;}
	  }
	  public override eHttpMethod httpMethod {
		  get { return HTTP_METHOD ;}
	  }
	  public override aApiResponse createResponseData()
	  {
		  return new cApiShopMoneyParamResponse() ;
	  }
		

    public override string Serialize()
    {

        // Empty {} body, as in the other requests that take no parameters.
        return @"{" + @"}" ;
    }

    public override string GetQueryString()
    {
        return null ;
    }
  }

	/// <summary>
	/// Reply to ShopMoneyParam, with the same structure as the gem-param reply.
	/// </summary>
	public class cApiShopMoneyParamResponse : aApiResponse
	{
        // パラメータの定義
        public enum eCode
        {
            OK = 0,
        }
    
        private eCode m_code;

        public eCode code
        {
            get { return m_code ; }
            set { m_code = value ; }
        }
    
        private cShopItemParam[] m_ItemList = new cShopItemParam[0] ;

        public cShopItemParam[] ItemList
        {
            get { return m_ItemList ; }
            set { m_ItemList = value ; }
        }
    
        // Json のデシリアライズ
        // @param familyList -Dictionaryタイプ- のレスポンス
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code")) ;
      
            // Parsed exactly as in the gem-param reply: ItemList with both flags false, then
            // Notices.
            m_ItemList = aParam.Deserialize_ObjectArr<cShopItemParam>(aParam.GetList(familyList, "ItemList", false), false) ;


            // Notices タグ
            {
                m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices" , true), true);
            }
        }
	}
}
namespace Samurai.Network
{
	/// <summary>
	/// Request for api/v1/shop/purchaseparam; it takes no parameters, and its body and query
	/// handling differ from the other requests here.
	/// </summary>
	public class cApiShopPurchaseParamRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "ShopPurchaseParam" ;
		private static readonly string API_PATH = "api/v1/shop/purchaseparam" ;
		private static readonly eServerType SERVER_TYPE = eServerType.Game ;
		private static readonly bool AUTH_CHECK = true ;
		/// <summary>
		/// This constant has no initializer, so it holds default(eHttpMethod), the enum's zero
		/// value, and httpMethod returns that value.
		/// </summary>
		private static readonly eHttpMethod HTTP_METHOD ;

	  public override int retryCount {
		  get { return REQUEST_COUNT ;}
	  }
	  public override string apiName {
		  get { return API_NAME ;}
	  }
	  public override string apiPath {
		  get { return API_PATH ;}
	  }
	  public override eServerType serverType
	  {
		  get { return SERVER_TYPE ;}
	  }
	  public override bool authCheck {
		  get { return AUTH_CHECK ;}
	  }
	  public override eHttpMethod httpMethod {
		  get { return HTTP_METHOD ;}
	  }
	  public override aApiResponse createResponseData()
	  {
		  // Returns a new cApiShopPurchaseParamResponse for each call, like every other request.
		  return new cApiShopPurchaseParamResponse() ;
	  }
		

    public override string Serialize()
    {

        // Returns null, where the other parameterless requests return {}.
        return null ;
    }

    public override string GetQueryString()
    {
        // Returns an empty string, where every other request in these files returns null.
        return string.Empty ;
    }
  }
}
