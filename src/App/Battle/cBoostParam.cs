/*
 * Holds ten stat multipliers as plain get/set properties: attack, defence, their magic and special
 * variants, agility, luck, faith and care. Every value starts at 1.0, so multiplying an unboosted
 * stat by it leaves the stat unchanged. reset returns all ten values to that state.
 */
using UnityEngine;

namespace Samurai.App.Battle
{

	public class cBoostParam
	{
		//----------------------------------------------------------------
		//  メンバ変数
		//----------------------------------------------------------------

		protected float m_Atk = 1.0f;
		protected float m_Def = 1.0f;
		protected float m_MAtk = 1.0f;
		protected float m_MDef = 1.0f;
		protected float m_Agi = 1.0f;
		protected float m_Luck = 1.0f;
		protected float m_Faith = 1.0f;
		protected float m_Care = 1.0f;
		protected float m_Sp_Atk = 1.0f;
		protected float m_Sp_MAtk = 1.0f;

		//----------------------------------------------------------------
		//  プロパティ
		//----------------------------------------------------------------

		public float Atk
		{
			get { return m_Atk; }
			set { m_Atk = value; }
		}

		public float Def
		{
			get { return m_Def; }
			set { m_Def = value; }
		}

		public float MAtk
		{
			get { return m_MAtk; }
			set { m_MAtk = value; }
		}

		public float MDef
		{
			get { return m_MDef; }
			set { m_MDef = value; }
		}

		public float Agi
		{
			get { return m_Agi; }
			set { m_Agi = value; }
		}

		public float Luck
		{
			get { return m_Luck; }
			set { m_Luck = value; }
		}

		public float Faith
		{
			get { return m_Faith; }
			set { m_Faith = value; }
		}

		public float Care
		{
			get { return m_Care; }
			set { m_Care = value; }
		}

		public float Sp_Atk
		{
			get { return m_Sp_Atk; }
			set { m_Sp_Atk = value; }
		}

		public float Sp_MAtk
		{
			get { return m_Sp_MAtk; }
			set { m_Sp_MAtk = value; }
		}

		//----------------------------------------------------------------
		//  メソッド
		//----------------------------------------------------------------

		public cBoostParam()
		{
			reset();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void reset()
		{
			// The chained assignment sets all ten fields to 1.0. Any field added to the class must
			// also be added here, or reset would leave that field's old boost in place.
			m_Atk =
			m_Def =
			m_MAtk =
			m_MDef =
			m_Agi =
			m_Luck =
			m_Faith =
			m_Care =
			m_Sp_Atk =
			m_Sp_MAtk = 1.0f;
		}
	}
}
