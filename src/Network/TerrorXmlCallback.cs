/*
 * Defines paired request and response messages for kunoichi, local notification and mission calls
 * to the game server. Each request subclass of aApiRequest reports fixed routing data through
 * overridden properties backed by static readonly fields: API name, URL path, server type, auth
 * flag, HTTP method and retry count. It carries its parameters either as a JSON-like body from
 * Serialize or as a query string from GetQueryString. Its createResponseData returns the matching
 * response object, whose Deserialize fills the result code, the payload and the notice list from
 * an already decoded dictionary using the aParam helpers. Requests set to Post return null from
 * GetQueryString, while those whose HTTP_METHOD has no initializer return null from Serialize and
 * send their data in the query string instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Samurai.Network
{
    /// <summary>
    /// Posts a kunoichi number and a slot number to the kunoichi item path; the reply, created by
    /// createResponseData, carries a refreshed cKunoichiParam for that kunoichi.
    /// </summary>
    public class cApiKunoichiEquipRequest : aApiRequest
    {
        /// <summary>
        /// These static readonly fields are the only source of the routing properties below. None
        /// of the overrides read instance state, so changing a value here changes it for every
        /// instance of this class.
        /// </summary>
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "KunoichiEquip";
        private static readonly string API_PATH = "api/v1/kunoichi/item";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        /// <summary>
        /// Each override returns a class-level constant, so retryCount is 1 here and the caller
        /// sees the same routing data whatever the kunoichi and slot fields hold.
        /// </summary>
        public override int retryCount { get { return cApiKunoichiEquipRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiKunoichiEquipRequest.API_NAME; } }
        public override string apiPath { get { return cApiKunoichiEquipRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiKunoichiEquipRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiKunoichiEquipRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiKunoichiEquipRequest.HTTP_METHOD; } }
        /// <summary>
        /// Ties this request to its response type. The caller gets a fresh, empty
        /// cApiKunoichiEquipResponse from here and fills it with Deserialize, so a new request
        /// class must return its own response type here or its reply would be read with the wrong
        /// set of fields.
        /// </summary>
        public override aApiResponse createResponseData() { return new cApiKunoichiEquipResponse(); }

        /// <summary>
        /// Both values start at 0 and go into the body as unsigned decimal text; nothing here
        /// checks them, so a field never set is sent as 0.
        /// </summary>
        private uint m_kunoichi;
        private uint m_slot;

        public cApiKunoichiEquipRequest()
        {
        }

        // 以下、プロパティ
        public uint kunoichi
        {
            get { return this.m_kunoichi; }
            set { this.m_kunoichi = value; }
        }

        public uint slot
        {
            get { return this.m_slot; }
            set { this.m_slot = value; }
        }

        /// <summary>
        /// Produces the request body; every Post request in this file builds its body the same way,
        /// while the query-string requests return null here.
        /// </summary>
        public override string Serialize()
        {
            // Builds the body by plain string concatenation with no escaping. This is enough
            // because both values are uints, whose ToString gives digits only. Example: kunoichi 3
            // and slot 2 give {"kunoichi":3,"slot":2,} with the closing ",}" appended as in every
            // Serialize in this file.
            return "{" +
              "\"kunoichi\":" + this.m_kunoichi.ToString() +
              ",\"slot\":" + this.m_slot.ToString() +
              ",}"
            ;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            // Returns null rather than an empty string because this request's data travels in the
            // body. The query-string requests further down return "" or a key=value string
            // instead.
            return null;
        }
    }

    /// <summary>
    /// Holds the reply to the equip request: a result code, the kunoichi's refreshed parameters and
    /// any notices.
    /// </summary>
    public class cApiKunoichiEquipResponse : aApiResponse
    {
        /// <summary>
        /// OK is the only member and has the value 0, so m_code already reads OK before Deserialize
        /// runs, as well as after a successful parse.
        /// </summary>
        public enum eCode
        {
            OK,
        }

        private eCode m_code;
        /// <summary>
        /// Stays null until Deserialize runs, unlike the array fields elsewhere in this file, which
        /// start as empty arrays.
        /// </summary>
        private cKunoichiParam m_param;

        public cApiKunoichiEquipResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        public cKunoichiParam param
        {
            get { return this.m_param; }
            set { this.m_param = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // Reads the "code" entry as a string and converts it to eCode through
            // aParam.Deserialize_Enum; the result replaces whatever code was held before.
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            // A new cKunoichiParam is created on every call. A second Deserialize therefore does
            // not merge into the object from the first, and references taken earlier keep the old
            // data.
            this.m_param = new cKunoichiParam();
            // The nested "param" object is fetched as a dictionary with GetHash and handed to
            // cKunoichiParam, which reads its own fields from it.
            this.m_param.Deserialize(aParam.GetHash(familyList, "param"));
            // m_Notices is not declared in this class; it is inherited from aApiResponse and
            // filled the same way by every response here. The true flag goes both to GetList and
            // to Deserialize_ObjectArr for "Notices", whereas the main payload lists pass false to
            // both.
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// Same shape as the single equip request but without a slot: posts only the kunoichi number to
    /// the itemall path and expects back an array of cItemParam.
    /// </summary>
    public class cApiKunoichiEquipAllRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "KunoichiEquipAll";
        private static readonly string API_PATH = "api/v1/kunoichi/itemall";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        public override int retryCount { get { return cApiKunoichiEquipAllRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiKunoichiEquipAllRequest.API_NAME; } }
        public override string apiPath { get { return cApiKunoichiEquipAllRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiKunoichiEquipAllRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiKunoichiEquipAllRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiKunoichiEquipAllRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiKunoichiEquipAllResponse(); }

        /// <summary>
        /// Starts at 0 and is sent as 0 if never set; there is no range check before it is written
        /// into the body.
        /// </summary>
        private uint m_kunoichi;

        public cApiKunoichiEquipAllRequest()
        {
        }

        // 以下、プロパティ
        public uint kunoichi
        {
            get { return this.m_kunoichi; }
            set { this.m_kunoichi = value; }
        }

        /// <summary>
        /// Example: kunoichi 5 gives the body {"kunoichi":5,}.
        /// </summary>
        public override string Serialize()
        {
            return "{" +
              "\"kunoichi\":" + this.m_kunoichi.ToString() +
              ",}"
            ;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            // Null because the only parameter is carried in the body built by Serialize.
            return null;
        }
    }

    /// <summary>
    /// Reply to the equip-all request: a result code, an array of items and any notices.
    /// </summary>
    public class cApiKunoichiEquipAllResponse : aApiResponse
    {
        public enum eCode
        {
            OK,
        }

        private eCode m_code;
        /// <summary>
        /// Starts as an empty array so result_items never reads null before Deserialize;
        /// Deserialize then swaps in the array built from "result_items".
        /// </summary>
        private cItemParam[] m_result_items = new cItemParam[0];

        public cApiKunoichiEquipAllResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        public cItemParam[] result_items
        {
            get { return this.m_result_items; }
            set { this.m_result_items = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // Parsed first, as in every response here, from the "code" string through
            // Deserialize_Enum.
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            // The whole array is replaced, not appended to, each time Deserialize runs; false is
            // passed to both GetList and Deserialize_ObjectArr, as for the other payload lists.
            this.m_result_items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "result_items", false), false);
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// Posts a kunoichi number to the gradeup path; its response carries a result code and a money
    /// value.
    /// </summary>
    public class cApiKunoichiGradeupRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "KunoichiGradeup";
        private static readonly string API_PATH = "api/v1/kunoichi/gradeup";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        public override int retryCount { get { return cApiKunoichiGradeupRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiKunoichiGradeupRequest.API_NAME; } }
        public override string apiPath { get { return cApiKunoichiGradeupRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiKunoichiGradeupRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiKunoichiGradeupRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiKunoichiGradeupRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiKunoichiGradeupResponse(); }

        private uint m_kunoichi;

        public cApiKunoichiGradeupRequest()
        {
        }

        // 以下、プロパティ
        public uint kunoichi
        {
            get { return this.m_kunoichi; }
            set { this.m_kunoichi = value; }
        }

        /// <summary>
        /// Example: kunoichi 2 gives {"kunoichi":2,}; the value is concatenated without escaping,
        /// which works because a uint prints as digits only.
        /// </summary>
        public override string Serialize()
        {
            return "{" +
              "\"kunoichi\":" + this.m_kunoichi.ToString() +
              ",}"
            ;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            return null;
        }
    }

    /// <summary>
    /// Reply to the gradeup request, holding a plain number rather than a nested object.
    /// </summary>
    public class cApiKunoichiGradeupResponse : aApiResponse
    {
        public enum eCode
        {
            OK,
        }

        private eCode m_code;
        /// <summary>
        /// Stays 0 until Deserialize reads "money" from the reply.
        /// </summary>
        private uint m_money;

        public cApiKunoichiGradeupResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        public uint money
        {
            get { return this.m_money; }
            set { this.m_money = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            // aParam.Cast<uint> reads "money" directly from the top-level dictionary and converts
            // it to uint, unlike the nested values, which go through GetHash or GetList.
            this.m_money = aParam.Cast<uint>(familyList, "money");
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// Reads one kunoichi's parameters by query string rather than body: Serialize returns null and
    /// GetQueryString carries the id.
    /// </summary>
    public class cApiKunoichiParamGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "KunoichiParamGet";
        private static readonly string API_PATH = "api/v1/kunoichi/param";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        /// <summary>
        /// No initializer, so this holds default(eHttpMethod), the enum member with value 0. The
        /// four other request classes that leave HTTP_METHOD unset follow the same pattern: a null
        /// body and data in the query string.
        /// </summary>
        private static readonly eHttpMethod HTTP_METHOD;
        public override int retryCount { get { return cApiKunoichiParamGetRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiKunoichiParamGetRequest.API_NAME; } }
        public override string apiPath { get { return cApiKunoichiParamGetRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiKunoichiParamGetRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiKunoichiParamGetRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiKunoichiParamGetRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiKunoichiParamGetResponse(); }

        /// <summary>
        /// A signed int here, unlike the uint kunoichi fields of the Post requests, so a negative
        /// value would be written into the query with its minus sign.
        /// </summary>
        private int m_id;

        public cApiKunoichiParamGetRequest()
        {
        }

        // 以下、プロパティ
        public int id
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }

        /// <summary>
        /// Null because this request sends nothing in a body; its data is in GetQueryString.
        /// </summary>
        public override string Serialize()
        {
            return null;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            // Example: id 12 gives "id=12"; the trailing + "" adds nothing. No URL escaping is
            // applied, since an int's text holds only digits and possibly a leading minus.
            return "id=" + this.m_id.ToString() + "";
        }
    }

    /// <summary>
    /// Reply holding one cKunoichiParam, parsed the same way as the equip response.
    /// </summary>
    public class cApiKunoichiParamGetResponse : aApiResponse
    {
        public enum eCode
        {
            OK,
        }

        private eCode m_code;
        private cKunoichiParam m_param;

        public cApiKunoichiParamGetResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        public cKunoichiParam param
        {
            get { return this.m_param; }
            set { this.m_param = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            // A new object on every call, so earlier references to param keep their old contents
            // after a second Deserialize.
            this.m_param = new cKunoichiParam();
            this.m_param.Deserialize(aParam.GetHash(familyList, "param"));
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// Batch form of cApiKunoichiParamGetRequest: sends several ids in a single query parameter and
    /// gets back an array of cKunoichiParam.
    /// </summary>
    public class cApiKunoichiParamsGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "KunoichiParamsGet";
        private static readonly string API_PATH = "api/v1/kunoichi/params";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        /// <summary>
        /// Left at the enum's zero value like the single-id request, which matches the null body
        /// and query-string parameters below.
        /// </summary>
        private static readonly eHttpMethod HTTP_METHOD;
        public override int retryCount { get { return cApiKunoichiParamsGetRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiKunoichiParamsGetRequest.API_NAME; } }
        public override string apiPath { get { return cApiKunoichiParamsGetRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiKunoichiParamsGetRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiKunoichiParamsGetRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiKunoichiParamsGetRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiKunoichiParamsGetResponse(); }

        /// <summary>
        /// Starts empty so GetQueryString works without id being set. Assigning null through the
        /// property would make Array.ConvertAll throw ArgumentNullException when the query is
        /// built.
        /// </summary>
        private int[] m_id = new int[0];

        public cApiKunoichiParamsGetRequest()
        {
        }

        // 以下、プロパティ
        public int[] id
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }

        /// <summary>
        /// Null because the id list goes in the query string instead.
        /// </summary>
        public override string Serialize()
        {
            return null;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            return "id=" + WWW.EscapeURL(string.Join(",", System.Array.ConvertAll<int, string>(this.m_id, (val) => { return val.ToString(); }))) + "";
        }
    }

    /// <summary>
    /// Reply to the batch request: one cKunoichiParam per entry in the "param" list.
    /// </summary>
    public class cApiKunoichiParamsGetResponse : aApiResponse
    {
        public enum eCode
        {
            OK,
        }

        private eCode m_code;
        /// <summary>
        /// Empty by default so param never reads null before Deserialize replaces it.
        /// </summary>
        private cKunoichiParam[] m_param = new cKunoichiParam[0];

        public cApiKunoichiParamsGetResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        public cKunoichiParam[] param
        {
            get { return this.m_param; }
            set { this.m_param = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            // Here "param" is read as a list, whereas the single-id response reads the same key as
            // a dictionary with GetHash; the two responses expect different shapes under one key
            // name.
            this.m_param = aParam.Deserialize_ObjectArr<cKunoichiParam>(aParam.GetList(familyList, "param", false), false);
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// Posts a kunoichi number to the select path; the response carries only a code and notices.
    /// </summary>
    public class cApiKunoichiSetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "KunoichiSet";
        private static readonly string API_PATH = "api/v1/kunoichi/select";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        public override int retryCount { get { return cApiKunoichiSetRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiKunoichiSetRequest.API_NAME; } }
        public override string apiPath { get { return cApiKunoichiSetRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiKunoichiSetRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiKunoichiSetRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiKunoichiSetRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiKunoichiSetResponse(); }

        private uint m_kunoichi;

        public cApiKunoichiSetRequest()
        {
        }

        // 以下、プロパティ
        public uint kunoichi
        {
            get { return this.m_kunoichi; }
            set { this.m_kunoichi = value; }
        }

        /// <summary>
        /// Example: kunoichi 7 gives {"kunoichi":7,}.
        /// </summary>
        public override string Serialize()
        {
            return "{" +
              "\"kunoichi\":" + this.m_kunoichi.ToString() +
              ",}"
            ;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            return null;
        }
    }

    /// <summary>
    /// Reply with no payload beyond the code and the inherited notice list.
    /// </summary>
    public class cApiKunoichiSetResponse : aApiResponse
    {
        public enum eCode
        {
            OK,
        }

        private eCode m_code;

        public cApiKunoichiSetResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // Only the code and notices are read; any other keys in the reply are ignored.
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// A query-string request that fetches the skin catalog entries of one kunoichi, sending the
    /// number as kunoichi=N.
    /// </summary>
    public class cApiKunoichiSkinCatalogRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "KunoichiSkinCatalog";
        private static readonly string API_PATH = "api/v1/kunoichi/skincatalog";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        /// <summary>
        /// Zero-valued enum default, matching the other query-string requests in this file.
        /// </summary>
        private static readonly eHttpMethod HTTP_METHOD;
        public override int retryCount { get { return cApiKunoichiSkinCatalogRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiKunoichiSkinCatalogRequest.API_NAME; } }
        public override string apiPath { get { return cApiKunoichiSkinCatalogRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiKunoichiSkinCatalogRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiKunoichiSkinCatalogRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiKunoichiSkinCatalogRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiKunoichiSkinCatalogResponse(); }

        private uint m_kunoichi;

        public cApiKunoichiSkinCatalogRequest()
        {
        }

        // 以下、プロパティ
        public uint kunoichi
        {
            get { return this.m_kunoichi; }
            set { this.m_kunoichi = value; }
        }

        /// <summary>
        /// Null because the kunoichi number travels in the query string.
        /// </summary>
        public override string Serialize()
        {
            return null;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            // Example: kunoichi 8 gives "kunoichi=8". Unlike the id list above, this value is not
            // passed through EscapeURL, as a uint's text holds digits only.
            return "kunoichi=" + this.m_kunoichi.ToString() + "";
        }
    }

    /// <summary>
    /// Reply carrying an array of cKunoichiSkinItemCatalogParam under "catalog".
    /// </summary>
    public class cApiKunoichiSkinCatalogResponse : aApiResponse
    {
        public enum eCode
        {
            OK,
        }

        private eCode m_code;
        /// <summary>
        /// Starts as an empty array, so catalog reads as empty rather than null until a reply is
        /// parsed.
        /// </summary>
        private cKunoichiSkinItemCatalogParam[] m_catalog = new cKunoichiSkinItemCatalogParam[0];

        public cApiKunoichiSkinCatalogResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        public cKunoichiSkinItemCatalogParam[] catalog
        {
            get { return this.m_catalog; }
            set { this.m_catalog = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            // Replaces the whole catalog array, with false passed to both helpers as for the other
            // payload lists.
            this.m_catalog = aParam.Deserialize_ObjectArr<cKunoichiSkinItemCatalogParam>(aParam.GetList(familyList, "catalog", false), false);
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// Posts a kunoichi number and a skin number to the skin path; the reply holds only a code and
    /// notices.
    /// </summary>
    public class cApiKunoichiSkinEquipRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "KunoichiSkinEquip";
        private static readonly string API_PATH = "api/v1/kunoichi/skin";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        public override int retryCount { get { return cApiKunoichiSkinEquipRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiKunoichiSkinEquipRequest.API_NAME; } }
        public override string apiPath { get { return cApiKunoichiSkinEquipRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiKunoichiSkinEquipRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiKunoichiSkinEquipRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiKunoichiSkinEquipRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiKunoichiSkinEquipResponse(); }

        private uint m_kunoichi;
        private uint m_skin;

        public cApiKunoichiSkinEquipRequest()
        {
        }

        // 以下、プロパティ
        public uint kunoichi
        {
            get { return this.m_kunoichi; }
            set { this.m_kunoichi = value; }
        }

        public uint skin
        {
            get { return this.m_skin; }
            set { this.m_skin = value; }
        }

        public override string Serialize()
        {
            // Example: kunoichi 1 and skin 20 give {"kunoichi":1,"skin":20,}; both values are
            // uints and need no escaping.
            return "{" +
              "\"kunoichi\":" + this.m_kunoichi.ToString() +
              ",\"skin\":" + this.m_skin.ToString() +
              ",}"
            ;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            return null;
        }
    }

    /// <summary>
    /// Reply with no payload beyond the code and notices.
    /// </summary>
    public class cApiKunoichiSkinEquipResponse : aApiResponse
    {
        public enum eCode
        {
            OK,
        }

        private eCode m_code;

        public cApiKunoichiSkinEquipResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// Posts a kunoichi number and a weapon number to the weapon path; the reply holds only a code
    /// and notices.
    /// </summary>
    public class cApiKunoichiWeaponEquipRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "KunoichiWeaponEquip";
        private static readonly string API_PATH = "api/v1/kunoichi/weapon";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        public override int retryCount { get { return cApiKunoichiWeaponEquipRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiKunoichiWeaponEquipRequest.API_NAME; } }
        public override string apiPath { get { return cApiKunoichiWeaponEquipRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiKunoichiWeaponEquipRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiKunoichiWeaponEquipRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiKunoichiWeaponEquipRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiKunoichiWeaponEquipResponse(); }

        private uint m_kunoichi;
        private uint m_weapon;

        public cApiKunoichiWeaponEquipRequest()
        {
        }

        // 以下、プロパティ
        public uint kunoichi
        {
            get { return this.m_kunoichi; }
            set { this.m_kunoichi = value; }
        }

        public uint weapon
        {
            get { return this.m_weapon; }
            set { this.m_weapon = value; }
        }

        public override string Serialize()
        {
            // Example: kunoichi 4 and weapon 11 give {"kunoichi":4,"weapon":11,}.
            return "{" +
              "\"kunoichi\":" + this.m_kunoichi.ToString() +
              ",\"weapon\":" + this.m_weapon.ToString() +
              ",}"
            ;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            return null;
        }
    }

    /// <summary>
    /// Reply with no payload beyond the code and notices.
    /// </summary>
    public class cApiKunoichiWeaponEquipResponse : aApiResponse
    {
        public enum eCode
        {
            OK,
        }

        private eCode m_code;

        public cApiKunoichiWeaponEquipResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// A request with no parameters at all: it has no fields, Serialize returns null and the query
    /// is an empty string.
    /// </summary>
    public class cApiLocalNotificationGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "LocalNotificationGet";
        private static readonly string API_PATH = "api/v1/common/noticeget";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        /// <summary>
        /// Zero-valued enum default, like the other requests whose data would go in the query
        /// string.
        /// </summary>
        private static readonly eHttpMethod HTTP_METHOD;
        public override int retryCount { get { return cApiLocalNotificationGetRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiLocalNotificationGetRequest.API_NAME; } }
        public override string apiPath { get { return cApiLocalNotificationGetRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiLocalNotificationGetRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiLocalNotificationGetRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiLocalNotificationGetRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiLocalNotificationGetResponse(); }

        /// <summary>
        /// Null because there is no body to send.
        /// </summary>
        public override string Serialize()
        {
            return null;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            // Returns an empty string rather than null, like the other query-string requests,
            // which always produce a query; the Post requests are the ones that return null here.
            return "";
        }
    }

    /// <summary>
    /// Reply carrying the stored local notification entries as an array of cLocalNotificationParam.
    /// </summary>
    public class cApiLocalNotificationGetResponse : aApiResponse
    {
        public enum eCode
        {
            OK,
        }

        private eCode m_code;
        /// <summary>
        /// The field and its key are "Param" with a capital P, matching the key read in Deserialize
        /// and written by the Set request's body; the lowercase "param" key read by the kunoichi
        /// responses is a different key.
        /// </summary>
        private cLocalNotificationParam[] m_Param = new cLocalNotificationParam[0];

        public cApiLocalNotificationGetResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        public cLocalNotificationParam[] Param
        {
            get { return this.m_Param; }
            set { this.m_Param = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            // Builds the array from the "Param" list, using the same element type that
            // cApiLocalNotificationSetRequest sends.
            this.m_Param = aParam.Deserialize_ObjectArr<cLocalNotificationParam>(aParam.GetList(familyList, "Param", false), false);
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// Posts an array of cLocalNotificationParam under "Param", the element type the Get call
    /// returns, so a list read from that response can be sent back here.
    /// </summary>
    public class cApiLocalNotificationSetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "LocalNotificationSet";
        private static readonly string API_PATH = "api/v1/common/noticeset";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        public override int retryCount { get { return cApiLocalNotificationSetRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiLocalNotificationSetRequest.API_NAME; } }
        public override string apiPath { get { return cApiLocalNotificationSetRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiLocalNotificationSetRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiLocalNotificationSetRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiLocalNotificationSetRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiLocalNotificationSetResponse(); }

        /// <summary>
        /// Starts empty, so an unset request hands an empty array rather than null to
        /// Serialize_ObjectArr.
        /// </summary>
        private cLocalNotificationParam[] m_Param = new cLocalNotificationParam[0];

        public cApiLocalNotificationSetRequest()
        {
        }

        // 以下、プロパティ
        public cLocalNotificationParam[] Param
        {
            get { return this.m_Param; }
            set { this.m_Param = value; }
        }

        public override string Serialize()
        {
            // Only the outer braces and the key are built here. The array text comes entirely from
            // aParam.Serialize_ObjectArr, so its escaping and element format follow that helper
            // and the elements' own serialization.
            return "{" +
              "\"Param\":" + aParam.Serialize_ObjectArr(this.m_Param) +
              ",}"
            ;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            return null;
        }
    }

    /// <summary>
    /// Reply with no payload beyond the code and notices.
    /// </summary>
    public class cApiLocalNotificationSetResponse : aApiResponse
    {
        public enum eCode
        {
            OK,
        }

        private eCode m_code;

        public cApiLocalNotificationSetResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// A query-string request with no parameters that fetches the mission list.
    /// </summary>
    public class cApiMissionListGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "MissionListGet";
        private static readonly string API_PATH = "api/v1/mission/list_get";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        /// <summary>
        /// Zero-valued enum default, matching the null body and empty query below.
        /// </summary>
        private static readonly eHttpMethod HTTP_METHOD;
        public override int retryCount { get { return cApiMissionListGetRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiMissionListGetRequest.API_NAME; } }
        public override string apiPath { get { return cApiMissionListGetRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiMissionListGetRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiMissionListGetRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiMissionListGetRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiMissionListGetResponse(); }

        public override string Serialize()
        {
            return null;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            // An empty query, as for the local notification read; no parameters are sent.
            return "";
        }
    }

    /// <summary>
    /// Reply carrying the mission list as an array of cMissionParentParam under "MissionList".
    /// </summary>
    public class cApiMissionListGetResponse : aApiResponse
    {
        public enum eCode
        {
            OK,
        }

        private eCode m_code;
        /// <summary>
        /// Starts as an empty array so MissionList is never null before a reply is parsed.
        /// </summary>
        private cMissionParentParam[] m_MissionList = new cMissionParentParam[0];

        public cApiMissionListGetResponse()
        {
        }

        // 以下、プロパティ
        public eCode code
        {
            get { return this.m_code; }
            set { this.m_code = value; }
        }

        public cMissionParentParam[] MissionList
        {
            get { return this.m_MissionList; }
            set { this.m_MissionList = value; }
        }

        /*
         * レスポンスデータの展開
         * @param familyList デコードしたレスポンスデータ
         */
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            // Replaces the whole mission array from the "MissionList" key, with false passed to
            // both helpers.
            this.m_MissionList = aParam.Deserialize_ObjectArr<cMissionParentParam>(aParam.GetList(familyList, "MissionList", false), false);
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }

    /// <summary>
    /// Posts one mission id to the reward_get path; although its name ends in Get, it is set to
    /// Post and sends its id in a body.
    /// </summary>
    public class cApiMissionRewardGetRequest : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "MissionRewardGet";
        private static readonly string API_PATH = "api/v1/mission/reward_get";	// URLパス
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
        public override int retryCount { get { return cApiMissionRewardGetRequest.REQUEST_COUNT; } }
        public override string apiName { get { return cApiMissionRewardGetRequest.API_NAME; } }
        public override string apiPath { get { return cApiMissionRewardGetRequest.API_PATH; } }
        public override eServerType serverType { get { return cApiMissionRewardGetRequest.SERVER_TYPE; } }
        public override bool authCheck { get { return cApiMissionRewardGetRequest.AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return cApiMissionRewardGetRequest.HTTP_METHOD; } }
        public override aApiResponse createResponseData() { return new cApiMissionRewardGetResponse(); }

        /// <summary>
        /// Starts at 0 and is sent as 0 if never set.
        /// </summary>
        private uint m_id;

        public cApiMissionRewardGetRequest()
        {
        }

        // 以下、プロパティ
        public uint id
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }

        public override string Serialize()
        {
            // Example: id 15 gives {"id":15,}; GetQueryString returns null, so the id travels only
            // in this body.
            return "{" +
              "\"id\":" + this.m_id.ToString() +
              ",}"
            ;
        }

        // GETメソッドのクエリを取得
        public override string GetQueryString()
        {
            return null;
        }
    }
}
