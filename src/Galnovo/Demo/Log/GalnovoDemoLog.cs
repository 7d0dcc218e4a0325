using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ログデバック処理
/// インスペクタ上から実行して確認します（エディタ上）
/// </summary>
namespace Galnovo.Demo.Log
{
	public static class GalnovoDemoLog {

		/// <summary>
		/// Lists to log.汎用リスト用ログデバック処理です
		/// </summary>
		/// <returns>The to log.</returns>
		/// <param name="list">List.</param>
		public static string MakeLogByList<T>( this List<T> list )
		{
			string strValue = string.Empty;
			
			foreach(T a in list)
			{
				strValue += (a + ",");
			}

			return strValue;
		}
	}
}
