/*
 * Turns a raw network error message into display text. It finds the first listed phrase that the
 * lowercased message contains and looks up localized text under the key "HttpErrorCode_" plus that
 * phrase.
 */
using System.Collections.Generic;
using Samurai.App;

namespace Samurai.Network
{
	/// <summary>
	/// 通信エラーコードのクラス.
	/// </summary>
	public static class cClientErrorCode
	{
		/// <summary>
		/// エラーコードリストを作成.(端末内で宣言.取得はサーバー)
		/// </summary>
		public static readonly List<string> ERROR_CODE = new List<string>()
		{
			"host not found", // ホストが見つからない.
			"could not resolve host", 　// ホストが見つからない(サーバー側)
			"couldn't connect to host" // ホストには接続できない.
 	  	};

		/// <summary>
		/// エラーコード情報を取得.
		/// </summary>
		/// <param name="status"> エラーの内容.</param>
		public static string GetErrorCodeInfo( string status )
		{
			// Order matters: a message containing several phrases maps to the earliest listed one.
			// For example, "Couldn't connect to host" only matches the third entry. Unmatched
			// messages fall through to the first entry's text.
			foreach( string result in ERROR_CODE )
			{
                // エラーコード内検索してnot foundならスキップ.
                if (status.ToLower().IndexOf(result) != -1)
                {
					//テキスト引けたら返す。無かったらそのまま返す("HttpErrorCode_"を先頭につけて引く).
					string message = Text.Get ("HttpErrorCode_" + result.ToLower());
					if (message != null && message != string.Empty)
					{
						return message;
					}
					return result;
				}
			}
			return Text.Get ("HttpErrorCode_" + ERROR_CODE[0].ToLower());   // 特定できていないエラーはホストが見つからないに仮設定する.
		}
	}
}
