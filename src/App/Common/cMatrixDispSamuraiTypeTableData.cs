/*
 * Holds five samurai-type display flags read from binary data and tests an eDispSamuraiType
 * against them. An empty set matches any valid type.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// マトリックス武将タイプ表示テーブルデータ
	/// </summary>
	public class cMatrixDispSamuraiTypeTableData
	{
		/// <summary>
		/// マトリックスタイプチェック表示関連最大数
		/// </summary>
		private static int c_MatrixDispSamuraiTypeMax = 5;
		
		/// <summary>
		/// マトリックス武将タイプ
		/// </summary>
		private bool[] m_MatrixDispSamuraiType = new bool[c_MatrixDispSamuraiTypeMax];

		/// <summary>
		/// マトリックスタイプチェック関連参照取得用プロパティ
		/// </summary>
		public bool[] MatrixDispSamuraiType
		{
			get{ return m_MatrixDispSamuraiType;}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cMatrixDispSamuraiTypeTableData()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cMatrixDispSamuraiTypeTableData(cMatrixDispSamuraiTypeTableData data)
		{
			for(int i = 0;i < m_MatrixDispSamuraiType.Length;i++)
			{
				m_MatrixDispSamuraiType[i] = data.MatrixDispSamuraiType[i];
			}
		}

		/// <summary>
		/// チェック指定が一つも無いかどうか
		/// </summary>
		public bool isNoCheck()
		{
			foreach(bool isCheck in m_MatrixDispSamuraiType)
			{
				if(isCheck)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// タイプが満たしているかのチェック
		/// </summary>
		public bool check(eDispSamuraiType t)
		{
			// The range test runs before the empty-set shortcut, so None and Max fail even when no
			// flag is set.
			if(t <= eDispSamuraiType.None || t >= eDispSamuraiType.Max)
			{
				return false;
			}

			if(isNoCheck())
			{
				return true;
			}
			// Stored slots start one below the enum, so type value 1 reads slot 0 and value 5
			// reads slot 4.
			return m_MatrixDispSamuraiType[(int)t - 1];
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		public void load(cBinaryReader reader)
		{
			for(int i = 0;i < m_MatrixDispSamuraiType.Length;i++)
			{
				// Reads five bytes in slot order, and only a byte of 1 marks a type.
				m_MatrixDispSamuraiType[i] = (reader.getByte() == 1);
			}
		}
	}

}
