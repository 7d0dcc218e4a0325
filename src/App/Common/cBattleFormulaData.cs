/*
 * Holds one labelled battle formula, read as two strings: the label, then the formula text. The
 * calculator stores it under "B#" plus the label and expands the formula text whenever that token
 * appears.
 */
using UnityEngine;

using Samurai.App.Common;

namespace Samurai.App.Common
{
	public class cBattleFormulaData
	{
		//=========================================================================
		#region メンバ変数

		private string m_Label;
		private string m_Formula;

		#endregion

		//=========================================================================
		#region プロパティ

		public string Label { get { return m_Label; } }
		public string Formula { get { return m_Formula; } }

		#endregion

		//=========================================================================
		#region メソッド

		/// <summary>
		/// 読み込み
		/// </summary>
		public void load(cBinaryReader reader)
		{
			// The label is read before the formula text, and this order must match the file
			// layout.
			m_Label		= reader.getString();
			m_Formula   = reader.getString();
		}

		#endregion
	}
}
