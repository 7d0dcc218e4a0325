/*
 * Serializable record of one treasure chest. It holds the contents (category, ID, count and rare
 * flag), a grid position stored as bytes, and whether the chest has been taken.
 */
using UnityEngine;
using Samurai.App.Common;
using System;

namespace Samurai.App.Field
{
	//==============================
	//	宝箱
	//==============================
	[Serializable]
	public class cChest
	{
		
		//==============================
		//	パラメータ
		//==============================
		private	eItemCategory m_Category;
		private	uint	m_ID;
		private	int		m_Count;
		private	byte	m_X;
		private	byte	m_Y;
		private	bool	m_Rare;
		private	bool	m_Got;


		//==============================
		//	構築/消滅
		//==============================
		public cChest()
		{
		}

		//==============================
		//	設定
		//==============================
		public int X {
			get { return m_X; }
		} 
		/// <summary>
		/// X and Y widen the stored bytes to int; setPosition takes bytes, so coordinates stay
		/// within 0 to 255.
		/// </summary>
		public int Y {
			get { return m_Y; }
		} 


		/**
		*	宝箱の中身タイプを設定
		*/
		public void set(eItemCategory category, uint id, int count, bool good)
		{
			m_Category  = category;
			m_ID	    = id;
			m_Count	    = count;
			m_Rare		= good;
		}

		/**
		*	宝箱の位置をセット
		*/
		public void setPosition(byte x, byte y)
		{
			m_X	= x;
			m_Y	= y;
		}

		/**
		*	宝箱の位置を判定
		*/
		public bool	checkPosition(byte x, byte y)
		{
			return ( m_X == x ) && ( m_Y == y );
		}

		public cChest clone()
		{
			// Only the contents are copied. The clone keeps the default position (0,0) and Got
			// false.
			cChest chest = new cChest();
			chest.set(m_Category, m_ID, m_Count, m_Rare);
			return chest;
		}

        public eItemCategory Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        public uint ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public int Count
        {
            get { return m_Count; }
            set { m_Count = value; }
        }

        public bool Rare
        {
            get { return m_Rare; }
            set { m_Rare = value; }
        }

        public bool Got
        {
            get { return (m_Got); }
            set { m_Got = value; }
        }

        public override string ToString()
        {
            // Count and position are not included in this text.
            return string.Format("[cChest: Category={0}, ID={1}, Rare={2}, Got={3}]", Category, ID, Rare, Got);
        }
	};
}
