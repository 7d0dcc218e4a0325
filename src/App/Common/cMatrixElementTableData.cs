using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// マトリックス属性テーブルデータ
	/// </summary>
	public class cMatrixElementTableData
	{
		/// <summary>
		/// 属性最大数
		/// </summary>
		private static int c_MatrixElementMax = 6;
		
		/// <summary>
		/// 属性
		/// </summary>
		private bool[] m_MatrixElement = new bool[c_MatrixElementMax];

		/// <summary>
		/// 属性への参照取得用プロパティ
		/// </summary>
		public bool[] MatrixElement
		{
			get
			{
				return m_MatrixElement;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cMatrixElementTableData()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cMatrixElementTableData(cMatrixElementTableData data)
		{
			for(int i = 0;i < m_MatrixElement.Length;i++)
			{
				m_MatrixElement[i] = data.MatrixElement[i];
			}
		}

		/// <summary>
		/// チェック指定が一つも無いかどうか
		/// </summary>
		public bool isNoCheck()
		{
			foreach(bool sts in m_MatrixElement)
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
			// Valid elements are 1 to 6 and map to columns 0 to 5, e.g. element 6 reads column 5;
			// zero is rejected.
			if(e <= eElement.None || e > eElement.Dark)
			{
				return false;
			}

			if(isNoCheck())
			{
				return true;
			}
			// One-based element value shifted to a zero-based column.
			return m_MatrixElement[(int)e-1];
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		public void load(cBinaryReader reader)
		{
			for(int i = 0;i < m_MatrixElement.Length;i++)
			{
				m_MatrixElement[i] = (reader.getByte() == 1);
			}
		}
	}

}
