/*
 * Holds six weapon-type flags read from binary data and tests an eWeaponType against them. An
 * empty set accepts every type that passes the range test.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// マトリックス武器タイプテーブルデータ
	/// </summary>
	public class cMatrixWeaponTypeTableData
	{
		/// <summary>
		/// マトリックス武器タイプ最大数
		/// </summary>
		private static int c_MatrixWeaponTypeMax = 6;
		
		/// <summary>
		/// マトリックス武器タイプ
		/// </summary>
		private bool[] m_MatrixWeaponType = new bool[c_MatrixWeaponTypeMax];

		/// <summary>
		/// マトリックス武器タイプへの参照取得用プロパティ
		/// </summary>
		public bool[] MatrixWeaponType
		{
			get{ return m_MatrixWeaponType;}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cMatrixWeaponTypeTableData()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cMatrixWeaponTypeTableData(cMatrixWeaponTypeTableData data)
		{
			for(int i = 0;i < m_MatrixWeaponType.Length;i++)
			{
				m_MatrixWeaponType[i] = data.MatrixWeaponType[i];
			}
		}

		/// <summary>
		/// チェック指定が一つも無いかどうか
		/// </summary>
		public bool isNoCheck()
		{
			foreach(bool sts in m_MatrixWeaponType)
			{
				if(sts)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// 武器タイプが満たしているかのチェック
		/// </summary>
		public bool check(eWeaponType t)
		{
			// The rejection runs before the empty-set shortcut, so None and anything from Material
			// upward never match.
			if(t <= eWeaponType.None || t >= eWeaponType.Material)
			{
				return false;
			}

			if(isNoCheck())
			{
				return true;
			}
			// Slots are one below the enum values: type value 1 reads slot 0, and value 6 reads
			// slot 5.
			return m_MatrixWeaponType[(int)t-1];
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		public void load(cBinaryReader reader)
		{
			for(int i = 0;i < m_MatrixWeaponType.Length;i++)
			{
				// Reads six bytes in slot order, and only a byte of 1 sets a flag.
				m_MatrixWeaponType[i] = (reader.getByte() == 1);
			}
		}
	}

}
