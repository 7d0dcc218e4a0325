/*
 * Recognises formula tokens inside plain formula text and strips their markers. The prefix checks
 * compare only the leading characters against fixed markers such as "B#", "P#" or "ACT#", and trim
 * drops as many characters as the marker has. expandFormula walks the text one position at a time
 * and tests two token shapes. The first is one letter or underscore, then '#', then a letter,
 * underscore or digit. The second is three letters or underscores, then '#', then the same kind of
 * final character. On a match it gathers characters up to the first terminator, hands the token to
 * the callback, and resumes after it.
 */
using UnityEngine;
using System;
using System.Text;

namespace Samurai.App.Common
{
	public class cBattleFomulaRegex 
	{
		//=================================================
		#region 定数

		/// <summary>３文字分の正規表現長さ</summary>
		private const int FormulaMinLength = 3;
		/// <summary>５文字分の正規表現長さ</summary>
		private const int FormulaMaxLength = 5;

		/// <summary>#計算式定義の開始記号(#Formula..)(バトル計算式定義)</summary>
		public const string RegexBattle = "B#";

		/// <summary>#stat... ステータスの開始記号(参照する側)(グローバル)</summary>
		public const string RegexGlobal = "G#";

		/// <summary>#param... 引数の開始記号(変数の値)(計算時のみ使われる)</summary>
		public const string RegexParam = "P#";

		/// <summary>#const... 定数の始まり(get/set)</summary>
		public const string RegexConst = "C#";

		/// <summary>#Actor/#Target... アクター</summary>
		public const string RegexActor = "ACT#";
		public const string RegexTarget = "TGT#";

		#endregion

		//=================================================
		#region  判定

		/// <summary>
		/// パラメータであるかどうかの判定
		/// </summary>
		private bool _is(string str, string regex)
		{
			// str must be at least as long as regex. Only the leading characters are compared, so
			// "P#12" matches "P#" and the rest is ignored.
			for(int i = 0; i < regex.Length; ++i)
			{
				if(str[i] != regex[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 計算式であるかどうかの判定
		/// </summary>
		public bool isBattle(string str)
		{
			return _is(str, RegexBattle);
		}

		/// <summary>
		/// グローバルであるかどうかの判定
		/// </summary>
		public bool isGlobal(string str)
		{
			return _is(str, RegexGlobal);
		}

		/// <summary>
		/// パラメータであるかどうかの判定
		/// </summary>
		public bool isParam(string str)
		{
			return _is(str, RegexParam);
		}

		/// <summary>
		/// 定数であるかどうかの判定
		/// </summary>
		public bool isConst(string str)
		{
			return _is(str, RegexConst);
		}

		/// <summary>
		/// アクターであるかどうかの判定
		/// </summary>
		public bool isActor(string str)
		{
			return _is(str, RegexActor);
		}

		/// <summary>
		/// アクターであるかどうかの判定
		/// </summary>
		public bool isTarget(string str)
		{
			return _is(str, RegexTarget);
		}

		/// <summary>
		/// trim処理
		/// </summary>
		private string trim(string str, string _base)
		{
			StringBuilder sb = new StringBuilder();
			// Copies everything after the marker's length without checking that the marker is
			// really there, so trimParam("P#12") gives "12".
			for(int i = _base.Length; i < str.Length; ++i)
			{
				sb.Append(str[i]);
			}

			return sb.ToString();
		}

		/// <summary>
		/// param文字を取り除いた戻り値を返す
		/// </summary>
		public string trimParam(string str)
		{
			return trim(str, RegexParam);
		}

		/// <summary>
		/// Actorから文字を取り除いた戻り値を返す
		/// </summary>
		public string trimActor(string str)
		{
			return trim(str, RegexActor);
		}

		/// <summary>
		/// Targetから文字を取り除いた戻り値を返す
		/// </summary>
		public string trimTarget(string str)
		{
			return trim(str, RegexTarget);
		}
		#endregion

		//=================================================
		#region  検索

		/// <summary>
		/// アルファベットかどうか
		/// </summary>
		private bool isAlphabet(char c)
		{
			// Only ASCII letters count. Accented or full-width letters end a token.
			return ('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z');
		}
		
		/// <summary>
		/// 数字かどうか
		/// </summary>
		private bool isNum(char c)
		{
			return ('0' <= c && c <= '9');
		}
		
		/// <summary>
		/// ハイフンかどうか
		/// </summary>
		private bool isHyphen(char c)
		{
			// Tests for the underscore character.
			return c == '_';
		}
		
		/// <summary>
		/// シャープかどうか
		/// </summary>
		private bool isSharp(char c)
		{
			return c == '#';
		}
		
		/// <summary>
		/// 終端かどうか
		/// </summary>
		private bool isTerminate(char c)
		{
			// Any other character ends a token: for example a space, '(', ')', '+', '-', '*' or
			// '.'.
			return !isAlphabet(c) && !isNum(c) && !isHyphen(c) && !isSharp(c);
		}
		
		/// <summary>
		/// ３文字の正規表現の検索
		/// </summary>
		public bool isOneRegex(char[] str, int offset) {
			// Three characters must remain from offset, or the indexing below would run past the
			// array.
			if(str.Length - offset < FormulaMinLength) {
				return false;
			}
			
			// "B#Atk" at offset 0 matches: 'B' is a letter, str[1] is '#', and 'A' is a letter.
			return (
				(isSharp(str[1 + offset])) && 
				((isAlphabet(str[0 + offset]) || isHyphen(str[0 + offset]))) &&
				(isAlphabet(str[2 + offset]) || isHyphen(str[2 + offset]) || isNum(str[2 + offset]))
				);
		}
		
		/// <summary>
		/// ３文字の正規表現の検索
		/// </summary>
		public bool isThreeRegex(char[] str, int offset) {
			// The five-character shape needs five characters left from offset.
			if(str.Length - offset < FormulaMaxLength) {
				return false;
			}
			
			// "ACT#H" and "TGT#5" match: three letters, '#' at position 3, then a letter or digit.
			return (
				(isSharp(str[3 + offset])) && 
				((isAlphabet(str[0 + offset]) || isHyphen(str[0 + offset]))) && 
				((isAlphabet(str[1 + offset]) || isHyphen(str[1 + offset]))) &&
				((isAlphabet(str[2 + offset]) || isHyphen(str[2 + offset]))) &&
				(isAlphabet(str[4 + offset]) || isHyphen(str[4 + offset]) || isNum(str[4 + offset]))
				);
		}

		/// <summary>
		/// 式であるかどうか
		/// </summary>
		public bool isFormula(char[] str, int offset)
		{
			// This is only the shorter shape's minimum. isThreeRegex checks its own five-character
			// minimum.
			if(str.Length - offset < FormulaMinLength)
			{
				return false;
			}

			//２つパターンがある
			return (isOneRegex(str, offset) || isThreeRegex(str, offset));
		}
		
		public void expandFormula(string formula, Action<string> callback)
		{
			char[] wk = formula.ToCharArray();
			
			//wk.Length - 2 この処理を抜けやすくしてる
			for(int i = 0; i < wk.Length;++i) {
				// The length never changes inside the loop, so text of two characters or fewer
				// produces no callbacks at all.
				if(wk.Length - 2 <= 0) {
					break;
				}
				
				//反応したら
				if(this.isFormula(wk, i) == true) {
					StringBuilder sb = new StringBuilder();
					
					//終端文字にいくまで、ループを回す
					int j = i;
					// Collection starts at i, and the token's first characters are never
					// terminators, so the token is never empty.
					for(; j < wk.Length; ++j) {
						
						if(this.isTerminate(wk[j]) == true) {
							break;
						}
						
						sb.Append(wk[j]);
					}
					
					//現状、Invokeでワークをとってこれているが、System.による配列確保のコストが少々懸念
					callback.Invoke(sb.ToString());
					// Moving i to j, followed by ++i, also skips the terminator at j. That is
					// harmless, because a terminator can never start a token.
					i = j;
				}
			}
		}

		#endregion
	}
}
