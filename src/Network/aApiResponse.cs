/*
 * Base class for API response objects. It holds the notices array and provides overridable hooks
 * for logging response headers and for checking a response body.
 */
namespace Samurai.Network
{
    using System;
    using System.Collections.Generic;

    public abstract class aApiResponse : aParam
    {
        protected aApiResponse()
        {
        }

        public override void Deserialize(Dictionary<string, object> obj)
        {
        }

        public virtual void getHttpHeader(Dictionary<string, string> headers, cNetworkManager manager)
        {
            foreach (string current in headers.Keys)
            {
                Debug.Log(eTTY.Network, (object)("response http-header:" + current + ":" + headers[current]));
            }
        }

        public virtual bool isValidationCheck(string json)
        {
            // This needs the exact text "code":"OK" with no whitespace, so a body written as
            // "code": "OK" fails the check.
            if (json.IndexOf("\"code\":\"OK\"") != -1)
            {
                return true;
            }
            return false;
        }

        public override string Serialize()
        {
            return string.Empty;
        }

        public cNoticeParam[] Notices
        {
            get
            {
                return this.m_Notices;
            }
            set
            {
                this.m_Notices = value;
            }
        }

        /// <summary>
        /// Starts as an empty array, so Notices is non-null until a subclass assigns it.
        /// </summary>
        protected cNoticeParam[] m_Notices = new cNoticeParam[0];
    }
}
