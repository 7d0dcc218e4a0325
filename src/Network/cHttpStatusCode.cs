/*
 * Maps HTTP status codes to their reason phrases and finds which error code appears in a free-form
 * status string. Each lookup walks ERROR_CODE and returns on the first entry that matches.
 * GetErrorCode and GetErrorCodeInfo need both the code and its phrase to appear, while
 * GetErrorCodeInfoForUnity needs only the three digits. The two Info variants turn the match into
 * a message from Samurai.App.Text. Every lookup calls status.ToLower(), so a null status throws.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.Network
{

    public static class cHttpStatusCode
    {
        /// <summary>
        /// Holds only the 200 pair; the lookups below search ERROR_CODE alone.
        /// </summary>
        public static readonly Dictionary<string,string> SUCCESS_CODE = new Dictionary<string, string>()
        {
            {"200","OK"},
        };
        public static readonly Dictionary<string,string> ERROR_CODE = new Dictionary<string, string>()
        {
            {"400","Bad Request"},
            {"401","Unauthorized"},
            {"403","Forbidden"},
            {"404","Not Found"},
            {"405","Method Not Allowed"},
            {"406","Not Acceptable"},
            {"407","Proxy Authentication Required"},
            {"408","Request Timeout"},
            {"409","Conflict"},
            {"410","Gone"},
            {"411","Length Required"},
            {"412","Precondition Failed"},
            {"413","Request Entity Too Large"},
            {"414","Request-URI Too Long"},
            {"415","Unsupported Media Type"},
            {"416","Requested Range Not Satisfiable"},
            {"417","Expectation Failed"},
            {"422","Unprocessable Entity"},
            {"423","Locked"},
            {"424","Failed Dependency"},
            {"426","Upgrade Required"},
            {"500","Internal Server Error"},
            {"501","Not Implemented"},
            {"502","Bad Gateway"},
            {"503","Service Unavailable"},
            {"504","Gateway Timeout"},
            {"505","HTTP VersionNot Supported"},
            {"506","Variant Also Negotiates"},
            {"507","Insufficient Storage"},
            {"509","Bandwidth Limit Exceeded"},
            {"510","Not Extended"},
        };

        /// <summary>
        /// Builds "code phrase" for each entry and searches for it case-insensitively, so "HTTP/1.1
        /// 404 NOT FOUND" matches "404 Not Found" and yields "404". Returns null when no entry
        /// matches.
        /// </summary>
        static public string GetErrorCode(string status)
        {
            foreach (var key in ERROR_CODE.Keys)
            {
                string compare = key + " " + ERROR_CODE[key];
                if (status.ToLower().IndexOf(compare.ToLower()) != -1)
                {
                    return key;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same case-insensitive "code phrase" match as GetErrorCode, but returns display
        /// text instead of the code.
        /// </summary>
        static public string GetErrorCodeInfo(string status)
        {
            foreach (var key in ERROR_CODE.Keys)
            {
                string compare = key + " " + ERROR_CODE[key];
                if (status.ToLower().IndexOf(compare.ToLower()) != -1)
                {
                    // Joins the text found under the key "HttpErrorCode_" plus the code with the
                    // raw pair in parentheses; for 404 the second line reads "(404 Not Found)".
                    string res = Samurai.App.Text.Get("HttpErrorCode_"+key) + "\n(" + compare + ")";
                    if (res == null || res == string.Empty)
                    {
                        return compare;
                    } else
                    {
                        return res;
                    }
                }
            }

            return null;
        }

        static public string GetErrorCodeInfoForUnity(string status)
        {
            foreach (var key in ERROR_CODE.Keys)
            {
                string compare = key + " " + ERROR_CODE[key];
                // Only the digits are matched, so a status such as "error 503" is enough, and the
                // digits count wherever they appear in the string.
                if (status.ToLower().IndexOf(key) != -1)
                {
                    string res = Samurai.App.Text.Get("HttpErrorCode_" + key) + "\n(" + compare + ")";
                    if (res == null || res == string.Empty)
                    {
                        return compare;
                    } else
                    {
                        return res;
                    }
                }
            }

            // With no match, the caller gets its own status string back rather than null.
            return status;
        }

    }

}
