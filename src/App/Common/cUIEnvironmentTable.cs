using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// UI用環境設定テーブル.
	/// </summary>
	public class cUIEnvironmentTable
    {
		/// <summary>
		/// UI用データ配列.
		/// </summary>
		private cUIEnvironment[]		m_Table;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cUIEnvironmentTable()
        {
        }

		/// <summary>
		/// 通常ロード.
		/// </summary>
		public void load(cBinaryReader reader)
        {
			// The count comes from the data; entries are read one after another in order.
			int	count	= reader.getInt();
			m_Table	= new cUIEnvironment[count];
			for (int i = 0; i < count; i++)
			{
				m_Table[i]	= new cUIEnvironment();
				m_Table[i].load(reader);
			}
        }

		/// <summary>
		/// データ取得.
		/// </summary>
		public cUIEnvironment get(eUIEnvironment id)
		{
			if (m_Table == null)
			{
				return	null;
			}
			int	index	= (int)id;
			// The id is used directly as the index, so it must be below the loaded count; an index
			// outside it throws.
			return	m_Table[index];
		}
    }

}
