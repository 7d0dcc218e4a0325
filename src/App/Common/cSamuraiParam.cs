/*
 * Holds fourteen integer stats, each stored XOR-ed with the shared static XorMask. set and Clear
 * mask values on the way in, and the getters unmask them on the way out. Add unmasks, adds and
 * re-masks, so no raw value is ever kept in a field. Every getter decodes with the current mask,
 * so XorMask must not change while instances hold values.
 */
namespace Samurai.App.Common
{
	public class cSamuraiParam
	{
        /// <summary>
        /// Shared by all instances; a field masked under one value decodes wrongly after it
        /// changes.
        /// </summary>
        public static int XorMask = 0;

		private int m_HP = 0;
		private int m_MP = 0;
		private int m_Atk = 0;
		private int m_Def = 0;
		private int m_MAtk = 0;
		private int m_MDef = 0;
		private int m_Agi = 0;
		private int m_Luck = 0;
		private int m_Faith = 0;
		private int m_Care = 0;
		private int m_Sp_Atk = 0;
		private int m_Sp_Def = 0;
		private int m_Sp_MAtk = 0;
		private int m_Sp_MDef = 0;

		/// <summary>
		/// Copies the masked fields directly, with no re-encoding, which is valid only because both
		/// objects use the same mask.
		/// </summary>
		public cSamuraiParam(cSamuraiParam param)
		{
			m_HP = param.m_HP;
			m_MP = param.m_MP;
			m_Atk = param.m_Atk;
			m_Def = param.m_Def;
			m_MAtk = param.m_MAtk;
			m_MDef = param.m_MDef;
			m_Agi = param.m_Agi;
			m_Luck = param.m_Luck;
			m_Faith = param.m_Faith;
			m_Care = param.m_Care;
			m_Sp_Atk = param.m_Sp_Atk;
			m_Sp_Def = param.m_Sp_Def;
			m_Sp_MAtk = param.m_Sp_MAtk;
			m_Sp_MDef = param.m_Sp_MDef;
		}

		public cSamuraiParam()
		{
			Clear();
		}

		public cSamuraiParam(int _hp, int _mp, int _atk, int _def, int _matk, int _mdef, int _agi, int _luck, int _faith, int _care, int _sp_atk, int _sp_def, int _sp_matk, int _sp_mdef)
		{
			set(_hp, _mp, _atk, _def, _matk, _mdef, _agi, _luck, _faith, _care, _sp_atk, _sp_def, _sp_matk, _sp_mdef);
		}

		/// <summary>
		/// Decodes, adds and re-encodes. With mask 5, a stored 2 decodes to 7; adding 3 gives 10,
		/// which is stored as 15 and reads back as 10.
		/// </summary>
		private int Add(int param, int count)
		{
			return ((param ^ XorMask) + count) ^ XorMask;
		}

		/// <summary>
		/// XOR undoes itself, so this one helper both masks and unmasks.
		/// </summary>
		private int Xor(int count)
		{
			return count ^ XorMask;
		}

		public int HP { get{ return Xor(m_HP); } }
		public int MP { get{ return Xor(m_MP); } }
		public int Atk { get{ return Xor(m_Atk); } }
		public int Def { get{ return Xor(m_Def); } }
		public int MAtk { get{ return Xor(m_MAtk); } }
		public int MDef { get{ return Xor(m_MDef); } }
		public int Agi { get{ return Xor(m_Agi); } }
		public int Luck { get{ return Xor(m_Luck); } }
		public int Faith { get{ return Xor(m_Faith); } }
		public int Care { get{ return Xor(m_Care); } }
		public int Sp_Atk { get{ return Xor(m_Sp_Atk); } }
		public int Sp_Def { get{ return Xor(m_Sp_Def); } }
		public int Sp_MAtk { get{ return Xor(m_Sp_MAtk); } }
		public int Sp_MDef { get{ return Xor(m_Sp_MDef); } }

		public void Clear()
		{
			// Storing Xor(0) makes every getter return 0 rather than the mask value.
			m_HP = m_MP = m_Atk = m_Def = m_MAtk = m_MDef = m_Agi = m_Luck = m_Faith = m_Care = m_Sp_Atk = m_Sp_Def = m_Sp_MAtk = m_Sp_MDef = Xor(0);
		}

		/// <summary>
		/// Adds the other object's decoded stats one by one; integer overflow wraps in an unchecked
		/// context.
		/// </summary>
		public void Add(cSamuraiParam param)
		{
			m_HP = Add(m_HP, param.HP);
			m_MP = Add(m_MP, param.MP);
			m_Atk = Add(m_Atk, param.Atk);
			m_Def = Add(m_Def, param.Def);
			m_MAtk = Add(m_MAtk, param.MAtk);
			m_MDef = Add(m_MDef, param.MDef);
			m_Agi = Add(m_Agi, param.Agi);
			m_Luck = Add(m_Luck, param.Luck);
			m_Faith = Add(m_Faith, param.Faith);
			m_Care = Add(m_Care, param.Care);
			m_Sp_Atk = Add(m_Sp_Atk, param.Sp_Atk);
			m_Sp_Def = Add(m_Sp_Def, param.Sp_Def);
			m_Sp_MAtk = Add(m_Sp_MAtk, param.Sp_MAtk);
			m_Sp_MDef = Add(m_Sp_MDef, param.Sp_MDef);
		}

		/// <summary>
		/// Each argument is stored masked, so reading HP right after set(hp, ...) returns hp.
		/// </summary>
		public void set(int _hp, int _mp, int _atk, int _def, int _matk, int _mdef, int _agi, int _luck, int _faith, int _care, int _sp_atk, int _sp_def, int _sp_matk, int _sp_mdef)
		{
			m_HP = Xor(_hp);
			m_MP = Xor(_mp);
			m_Atk = Xor(_atk);
			m_Def = Xor(_def);
			m_MAtk = Xor(_matk);
			m_MDef = Xor(_mdef);
			m_Agi = Xor(_agi);
			m_Luck = Xor(_luck);
			m_Faith = Xor(_faith);
			m_Care = Xor(_care);
			m_Sp_Atk = Xor(_sp_atk);
			m_Sp_Def = Xor(_sp_def);
			m_Sp_MAtk = Xor(_sp_matk);
			m_Sp_MDef = Xor(_sp_mdef);
		}
    }
}
