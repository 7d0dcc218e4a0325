using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// マトリックス属性テーブルデータ
	/// </summary>
	public class cMatrixElement8TableData
	{
		/// <summary>
		/// 属性最大数
		/// </summary>
		private static int c_MatrixElement8Max = 8;
		
		/// <summary>
		/// 属性
		/// </summary>
		private bool[] m_MatrixElement8 = new bool[c_MatrixElement8Max];

		/// <summary>
		/// 属性8への参照取得用プロパティ
		/// </summary>
		public bool[] MatrixElement8
		{
			get
			{
				return m_MatrixElement8;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cMatrixElement8TableData()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cMatrixElement8TableData(cMatrixElement8TableData data)
		{
			for(int i = 0;i < m_MatrixElement8.Length;i++)
			{
				m_MatrixElement8[i] = data.MatrixElement8[i];
			}
		}

		/// <summary>
		/// チェック指定が一つも無いかどうか
		/// </summary>
		public bool isNoCheck()
		{
			foreach(bool sts in m_MatrixElement8)
			{
				if(sts)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// 属性が満たしているかのチェック
		/// </summary>
		public bool check(eElement e)
		{
			// Accepts values 0 to 7 and uses them directly as the column, with no offset.
			if(e < eElement.None || e > eElement.Almighty)
			{
				return false;
			}

			// Range is checked first, so an out-of-range element is rejected even for an empty
			// table.
			if(isNoCheck())
			{
				return true;
			}

			return m_MatrixElement8[(int)e];
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		public void load(cBinaryReader reader)
		{
			for(int i = 0;i < m_MatrixElement8.Length;i++)
			{
				m_MatrixElement8[i] = (reader.getByte() == 1);
			}
		}
	}

}
