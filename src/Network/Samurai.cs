/*
 * Defines paired request and response types for samurai-related game-server calls, one pair per
 * API path: parts add, rarity composite, sell, team change, mission send and skill set. Each
 * request subclass reports its fixed name, path, retry count, server, auth flag and HTTP method
 * through aApiRequest overrides that return static constants. Serialize builds the JSON body by
 * string concatenation, and createResponseData hands back a new instance of the matching response
 * type. That response fills its fields in Deserialize from an already-parsed dictionary, reading
 * code first and the inherited Notices list last.
 */
using System.Collections.Generic ;
using Samurai.Network;

namespace Samurai.Network
{
	/// <summary>
	/// Request for api/v1/samurai/parts; its body carries a samurai number and an int count, and
	/// its reply is parsed by cApiSamuraiPartsAddResponse.
	/// </summary>
	public class cApiSamuraiPartsAddRequest : aApiRequest
	{
		/// <summary>
		/// These constants are static readonly and shared by every instance; the getters below only
		/// return them, so editing a value here changes every call of this API.
		/// </summary>
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "SamuraiPartsAdd" ;
		private static readonly string API_PATH = "api/v1/samurai/parts" ;
		private static readonly eServerType SERVER_TYPE = eServerType.Game ;
		private static readonly bool AUTH_CHECK = true ;
		/// <summary>
		/// POST, so the body from Serialize carries the parameters and GetQueryString has nothing
		/// to add.
		/// </summary>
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
	  /// <summary>
	  /// Each call creates a new response object, so two replies never share one instance or its
	  /// fields.
	  /// </summary>
	  public override aApiResponse createResponseData()
	  {
		  return new cApiSamuraiPartsAddResponse() ;
	  }
		
    private uint m_samurai ;

    public uint samurai
    {
        get { return m_samurai ; }
        set { m_samurai = value ; }
    }
  
    /// <summary>
    /// Signed, unlike samurai, so a negative count is written into the body as, for example, -3.
    /// </summary>
    private int m_count ;

    public int count
    {
        get { return m_count ; }
        set { m_count = value ; }
    }
  
    public override string Serialize()
    {

        // Numbers are turned to text by concatenation. With samurai 12 and count 3 the result is
        // {"samurai":12,"count":3,}. Every field, the last one included, is followed by a comma.
        // The keys are the literal strings here, not the property names, so renaming a property
        // leaves the body unchanged.
        return @"{" + @"""samurai"":" + m_samurai + @"," + @"""count"":" + m_count + @"," + @"}" ;
    }

    /// <summary>
    /// Null, because all parameters travel in the body built by Serialize.
    /// </summary>
    public override string GetQueryString()
    {
        return null ;
    }
  }
}
namespace Samurai.Network
{
	/// <summary>
	/// Reply to SamuraiPartsAdd: a result code, the updated samurai parameters, the intimateLimit
	/// flag and notices.
	/// </summary>
	public class cApiSamuraiPartsAddResponse : aApiResponse
	{
        // パラメータの定義
        public enum eCode
        {
            OK = 0,
            /// <summary>
            /// The explicit numbers keep each member's value fixed even if the members are later
            /// reordered.
            /// </summary>
            SamuraiPartsNotReached = 8,
        }
    
        private eCode m_code;

        public eCode code
        {
            get { return m_code ; }
            set { m_code = value ; }
        }
    
        private cSamuraiParam m_param;

        public cSamuraiParam param
        {
            get { return m_param ; }
            set { m_param = value ; }
        }
    
        private bool m_intimateLimit;

        public bool intimateLimit
        {
            get { return m_intimateLimit ; }
            set { m_intimateLimit = value ; }
        }
    
        // Json のデシリアライズ
        // @param familyList -Dictionaryタイプ- のレスポンス
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // code arrives as a string and is converted by Deserialize_Enum; it is set before and
            // independently of the other keys.
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code")) ;
      
            // A new cSamuraiParam replaces any earlier one on each call, so a reference a caller
            // kept from a previous Deserialize still holds the old data.
            m_param = new cSamuraiParam() ;
            m_param.Deserialize(aParam.GetHash(familyList, @"param"));
      
            // Read by Cast<bool> straight from the dictionary under the key intimateLimit, which
            // matches the field name.
            m_intimateLimit = aParam.Cast<bool>(familyList, "intimateLimit") ;


            // Notices タグ
            {
                // Stored in the inherited m_Notices field; every response in this file ends with
                // this same step.
                m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices" , true), true);
            }
        }
	}
}
namespace Samurai.Network
{
	/// <summary>
	/// Request for api/v1/samurai/rarecompo; it sends one samurai number plus an array of material
	/// numbers.
	/// </summary>
	public class cApiSamuraiRarityCompositeRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "SamuraiRarityComposite" ;
		private static readonly string API_PATH = "api/v1/samurai/rarecompo" ;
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
		  return new cApiSamuraiRarityCompositeResponse() ;
	  }
		
    private uint m_samurai ;

    public uint samurai
    {
        get { return m_samurai ; }
        set { m_samurai = value ; }
    }
  
    /// <summary>
    /// Starts as an empty array rather than null, so Serialize has an array to write even when
    /// material is never set.
    /// </summary>
    private uint[] m_material = new uint[0] ;

    public uint[] material
    {
        get { return m_material ; }
        set { m_material = value ; }
    }
  
    public override string Serialize()
    {

        // The material array is written by aParam.Serialize_Arr with the same false, false flags
        // used for every array body in this file; the scalar samurai is concatenated directly.
        return @"{" + @"""samurai"":" + m_samurai + @"," + @"""material"":" + aParam.Serialize_Arr(m_material, false, false) + @"," + @"}" ;
    }

    public override string GetQueryString()
    {
        return null ;
    }
  }
}
namespace Samurai.Network
{
	/// <summary>
	/// Reply to SamuraiRarityComposite: a result code, the updated samurai parameters and a money
	/// amount.
	/// </summary>
	public class cApiSamuraiRarityCompositeResponse : aApiResponse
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
    
        private cSamuraiParam m_param;

        public cSamuraiParam param
        {
            get { return m_param ; }
            set { m_param = value ; }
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
      
            // As in the parts-add reply, a new cSamuraiParam is built and filled from the param
            // hash on every Deserialize.
            m_param = new cSamuraiParam() ;
            m_param.Deserialize(aParam.GetHash(familyList, @"param"));
      
            // money is an unsigned value read with Cast<uint> under the key money.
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
	/// Request for api/v1/samurai/sell; its body holds only the Serials array, so several entries
	/// can be sent in one call.
	/// </summary>
	public class cApiSamuraiSellRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "SamuraiSell" ;
		private static readonly string API_PATH = "api/v1/samurai/sell" ;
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
		  return new cApiSamuraiSellResponse() ;
	  }
		
    private uint[] m_Serials = new uint[0] ;

    public uint[] Serials
    {
        get { return m_Serials ; }
        set { m_Serials = value ; }
    }
  
    public override string Serialize()
    {

        // Only the Serials key is written, with the capital S of the literal. With an empty array
        // the body still contains the key, followed by the output of Serialize_Arr.
        return @"{" + @"""Serials"":" + aParam.Serialize_Arr(m_Serials, false, false) + @"," + @"}" ;
    }

    public override string GetQueryString()
    {
        return null ;
    }
  }
}
namespace Samurai.Network
{
	/// <summary>
	/// Reply to SamuraiSell: a result code, a kunoichi number array and money.
	/// </summary>
	public class cApiSamuraiSellResponse : aApiResponse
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
        /// Empty by default, so kunoichi reads as an empty array rather than null before
        /// Deserialize runs.
        /// </summary>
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
      
            // The list is read with GetList and turned into a uint array by Deserialize_Arr,
            // replacing the empty default.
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
	/// Request for api/v1/samurai/team; it sends one samurai number and a signed team value.
	/// </summary>
	public class cApiSamuraiTeamChangeRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "SamuraiTeamChange" ;
		private static readonly string API_PATH = "api/v1/samurai/team" ;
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
		  return new cApiSamuraiTeamChangeResponse() ;
	  }
		
    private uint m_samurai ;

    public uint samurai
    {
        get { return m_samurai ; }
        set { m_samurai = value ; }
    }
  
    private int m_team ;

    public int team
    {
        get { return m_team ; }
        set { m_team = value ; }
    }
  
    public override string Serialize()
    {

        // With samurai 4 and team 2 this yields {"samurai":4,"team":2,}.
        return @"{" + @"""samurai"":" + m_samurai + @"," + @"""team"":" + m_team + @"," + @"}" ;
    }

    public override string GetQueryString()
    {
        return null ;
    }
  }
}
namespace Samurai.Network
{
	/// <summary>
	/// Reply to SamuraiTeamChange that carries only a result code and notices.
	/// </summary>
	public class cApiSamuraiTeamChangeResponse : aApiResponse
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
    
        // Json のデシリアライズ
        // @param familyList -Dictionaryタイプ- のレスポンス
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code")) ;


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
	/// Request for api/v1/mission/send; its body is a single id array.
	/// </summary>
	public class cApiSendMissionRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "SendMission" ;
		private static readonly string API_PATH = "api/v1/mission/send" ;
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
		  return new cApiSendMissionResponse() ;
	  }
		
    private uint[] m_id = new uint[0] ;

    public uint[] id
    {
        get { return m_id ; }
        set { m_id = value ; }
    }
  
    public override string Serialize()
    {

        // The array goes through Serialize_Arr under the key id, so an empty array still sends the
        // key.
        return @"{" + @"""id"":" + aParam.Serialize_Arr(m_id, false, false) + @"," + @"}" ;
    }

    public override string GetQueryString()
    {
        return null ;
    }
  }
}
namespace Samurai.Network
{
	/// <summary>
	/// Reply to SendMission with only a result code and notices.
	/// </summary>
	public class cApiSendMissionResponse : aApiResponse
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
    
        // Json のデシリアライズ
        // @param familyList -Dictionaryタイプ- のレスポンス
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code")) ;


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
	/// Request for api/v1/samurai/setsamuraiskill. Unlike the other samurai requests, its keys are
	/// capitalised: Serial and Skills.
	/// </summary>
	public class cApiSetSamuraiSkillRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "SetSamuraiSkill" ;
		private static readonly string API_PATH = "api/v1/samurai/setsamuraiskill" ;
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
		  return new cApiSetSamuraiSkillResponse() ;
	  }
		
    private uint m_Serial ;

    public uint Serial
    {
        get { return m_Serial ; }
        set { m_Serial = value ; }
    }
  
    private uint[] m_Skills = new uint[0] ;

    public uint[] Skills
    {
        get { return m_Skills ; }
        set { m_Skills = value ; }
    }
  
    public override string Serialize()
    {

        // With Serial 9 the body begins {"Serial":9, and then the Skills array follows from
        // Serialize_Arr with a trailing comma before the closing brace.
        return @"{" + @"""Serial"":" + m_Serial + @"," + @"""Skills"":" + aParam.Serialize_Arr(m_Skills, false, false) + @"," + @"}" ;
    }

    public override string GetQueryString()
    {
        return null ;
    }
  }
}
namespace Samurai.Network
{
	/// <summary>
	/// Reply to SetSamuraiSkill with only a result code and notices.
	/// </summary>
	public class cApiSetSamuraiSkillResponse : aApiResponse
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
    
        // Json のデシリアライズ
        // @param familyList -Dictionaryタイプ- のレスポンス
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code")) ;


            // Notices タグ
            {
                m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices" , true), true);
            }
        }
	}
}
