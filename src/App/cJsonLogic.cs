/*
 * Escapes a string for use inside a JSON string literal, one UTF-16 char at a time, and returns
 * the text without surrounding quotes.
 */
using UnityEngine;
using System;
using System.Text;

namespace Samurai.App
{
public static class cJsonLogic {
	public static string EscapeJson(string s)
	{
		StringBuilder sb = new StringBuilder();
		// A null s throws here.
		char[] chars      = s.ToCharArray();
		foreach (char c in chars) {
			switch (c) {
				case '"' :
					sb.Append("\\\"");
					continue;
				case '\\' :
					sb.Append("\\\\");
					continue;
				case '\b' :
					sb.Append ("\\b");
					continue;
				case '\f' :
					sb.Append ("\\f");
					continue;
				case '\n' :
					sb.Append ("\\n");
					continue;
				case '\r' :
					sb.Append ("\\r");
					continue;
				case '\t' :
					sb.Append ("\\t");
					continue;
			}
			int strInt = Convert.ToInt32(c);
			// ASCIIコードでエスケープ処理を行うかを決める
			if (strInt >= 32 && strInt <= 126) {
				sb.Append(c);
			} else {
				sb.Append("\\u");
				sb.Append(strInt.ToString("x4"));
			}
		}
		
		return sb.ToString();
	}

}
}
