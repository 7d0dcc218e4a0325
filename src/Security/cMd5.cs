/*
 * Computes the MD5 digest of a UTF-8 string and returns it as 32 lowercase hex characters. The
 * string can be passed on each call, or stored once through the constructor and hashed by get().
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Samurai.Security
{
    public class cMd5
    {
        private string m_String;

        public cMd5(string srcStr)
        {
            m_String = srcStr;
        }

        public cMd5()
        {
            m_String = null;
        }

        public string get(string srcStr)
        {
            byte[] srcByte = Encoding.GetEncoding("UTF-8").GetBytes(srcStr); //文字列をバイト型配列に!
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider(); //MD5CryptServiceProviderのインスタンス作成!
            byte[] destByte = md5.ComputeHash(srcByte); //ハッシュ値を計算
            return BitConverter.ToString(destByte).ToLower().Replace("-", String.Empty); //結果を文字列操作して出力
        }

        /// <summary>
        /// After the parameterless constructor m_String is null, and GetBytes throws
        /// ArgumentNullException.
        /// </summary>
        public string get()
        {
            return get(m_String);
        }
    }
}
