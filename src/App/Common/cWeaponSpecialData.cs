/*
 * Holds one weapon special-effect record read from a binary stream: fourteen int stats, an
 * effect-target byte, a trigger-ratio byte, then fixed lists of six samurai IDs, five skill IDs
 * and seven command actions. load must run before anything else, because the arrays stay null
 * until it does. The array getters hand out the live arrays, not copies. check and the "Front"
 * properties scan those arrays and treat None as an empty slot.
 */
namespace Samurai.App.Common
{
	public class cWeaponSpecialData
	{
		/// <summary>
		/// These slot counts set both the array sizes and how many ushorts load reads for each
		/// list, so changing one changes the binary layout expected.
		/// </summary>
		private const int SamuraiMax = 6;
		private const int SkillMax = 5;
		private const int CommandMax = 7;

		private cSamuraiParam m_Param;										//パラメータ
		private eWeaponEffect m_Effect;										//装着武器効果対象
		/// <summary>
		/// Read from a single byte, so it can only be 0 to 255, and it is not scaled here.
		/// </summary>
		private int m_Ratio;												//テーブル効果が発動する確率
		private eSamurai[] m_Samurai;										//侍ID
		private eSamuraiSkill[] m_Skill;									//取得スキル
		private eCommandAction[] m_Command;									//コマンドアクション

		/// <summary>
		/// 侍ID
		/// </summary>
		public eSamurai[] Samurai
		{
			get { return m_Samurai; }
		}

		/// <summary>
		/// スキルID
		/// </summary>
		public eSamuraiSkill[] Skill
		{
			get { return m_Skill; }
		}

		/// <summary>
		/// コマンドアクション
		/// </summary>
		public eCommandAction[] CommandAction
		{
			get { return m_Command; }
		}

		/// <summary>
		/// 効果対象
		/// </summary>
		public eWeaponEffect Effect
		{
			get { return m_Effect; }
		}

		/// <summary>
		/// 効果発動の確率
		/// </summary>
		public int EffectRatio
		{
			get { return m_Ratio; }
		}

        /// <summary>
        /// HP
        /// </summary>
        public int HP
        {
            get { return m_Param.HP; }
        }

        /// <summary>
        /// MP
        /// </summary>
        public int MP
        {
            get { return m_Param.MP; }
        }

        /// <summary>
        /// 物理攻撃
        /// </summary>
        public int Atk
        {
            get { return m_Param.Atk; }
        }

        /// <summary>
        /// 物理防御
        /// </summary>
        public int Def
        {
            get { return m_Param.Def; }
        }

        /// <summary>
        /// 魔法攻撃
        /// </summary>
        public int MAtk
        {
            get { return m_Param.MAtk; }
        }

        /// <summary>
        /// 魔法防御
        /// </summary>
        public int MDef
        {
            get { return m_Param.MDef; }
        }

        /// <summary>
        /// 素早さ
        /// </summary>
        public int Agi
        {
            get { return m_Param.Agi; }
        }

        /// <summary>
        /// 運
        /// </summary>
        public int Luck
        {
            get { return m_Param.Luck; }
        }

        /// <summary>
        /// 信仰秘儀
        /// </summary>
        public int Faith
        {
            get { return m_Param.Faith; }
        }

        /// <summary>
        /// 看破
        /// </summary>
        public int Care
        {
            get { return m_Param.Care; }
        }

        /// <summary>
        /// 物理ダメージ補正
        /// </summary>
        public int Sp_Atk
        {
            get { return m_Param.Sp_Atk; }
        }

        /// <summary>
        /// 物理ダメージ補正
        /// </summary>
        public int Sp_Def
        {
            get { return m_Param.Sp_Def; }
        }

        /// <summary>
        /// 魔法ダメージ補正
        /// </summary>
        public int Sp_MAtk
        {
            get { return m_Param.Sp_MAtk; }
        }

        /// <summary>
        /// 魔法ダメージ補正
        /// </summary>
        public int Sp_MDef
        {
            get { return m_Param.Sp_MDef; }
        }

		/// <summary>
		/// 物理攻撃ダメージ増減率[%]
		/// </summary>
		public int Sp_Atk_Disp
		{
			// Integer division truncates toward zero: a stored 155 shows as 15 and -155 shows as
			// -15, and the summary labels the result as percent.
			get { return m_Param.Sp_Atk / 10; }
		}

		/// <summary>
		/// 物理防御ダメージ減衰率[%]
		/// </summary>
		public int Sp_Def_Disp
		{
			get { return m_Param.Sp_Def / 10; }
		}

		/// <summary>
		/// 魔法攻撃ダメージ増減率[%]
		/// </summary>
		public int Sp_MAtk_Disp
		{
			get { return m_Param.Sp_MAtk / 10; }
		}

		/// <summary>
		/// 魔法防御ダメージ減衰率[%]
		/// </summary>
		public int Sp_MDef_Disp
		{
			get { return m_Param.Sp_MDef / 10; }
		}				

		/// <summary>
		/// ロード
		/// </summary>
		public void load( cBinaryReader reader )
		{
			// New arrays are made on every call, so reloading does not update arrays that callers
			// already got through Samurai, Skill or CommandAction.
			m_Samurai = new eSamurai[SamuraiMax];
			m_Skill = new eSamuraiSkill[SkillMax];
			m_Command = new eCommandAction[CommandMax];

			// パラメータ
			int hp = reader.getInt();
			int mp = reader.getInt();
			int atk = reader.getInt();
			int def = reader.getInt();
			int matk = reader.getInt();
			int mdef = reader.getInt();
			int agi = reader.getInt();
			int luck = reader.getInt();
			int faith = reader.getInt();
			int care = reader.getInt();
			int sp_atk = reader.getInt();
			int sp_def = reader.getInt();
			int sp_matk = reader.getInt();
			int sp_mdef = reader.getInt();
			m_Param = new cSamuraiParam(
				hp, mp,
				atk, def, matk, mdef,
				agi, luck, faith, care,
				sp_atk, sp_def, sp_matk, sp_mdef
			);

			// 装着武器効果
			m_Effect = (eWeaponEffect)reader.getByte();
			m_Ratio = reader.getByte();

			// 侍
			for( int i = 0; i < SamuraiMax; i++ )
			{
				m_Samurai[i] = (eSamurai)reader.getUShort();
			}

			// スキル
			for( int i = 0; i < SkillMax; i++ )
			{
				m_Skill[i] = (eSamuraiSkill)reader.getUShort();
			}

			// コマンドアクション
			for( int i = 0; i < CommandMax; i++ )
			{
				m_Command[i] = (eCommandAction)reader.getUShort();
			}
		}

		/// <summary>
		/// 侍IDをチェック
		/// </summary>
		public bool check( eSamurai id )
		{
			// None is rejected up front, so empty slots can never produce a match.
			if( id != eSamurai.None )
			{
				for( int i = 0; i < SamuraiMax; i++ )
				{
					if( m_Samurai[i] == id )
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the same array as Samurai.
		/// </summary>
		public eSamurai[] SamuraiID
		{
			get { return m_Samurai; }

		}
		public eSamurai ShowSamuraiID
		{
			get
			{
				// Returns the first slot that is not None. For example, {None, A, B, ...} gives A,
				// and an all-None array gives None.
				for (int i = 0; i < m_Samurai.Length; i++)
				{
					eSamurai result = m_Samurai[i];
					if (result != eSamurai.None) return result;
				}
				return eSamurai.None;
			}
		}

        /// <summary>
        /// コマンドアクション先頭
        /// </summary>
        public eCommandAction CommandFront
        {
            get {
                for (int i = 0; i < CommandMax; i++) {
                    if (m_Command[i] != eCommandAction.None) return m_Command[i];
                }
                return eCommandAction.None;
            }
        }

        /// <summary>
        /// コマンドアクション先頭インデックス
        /// </summary>
        public int CommandFrontIndex
        {
            // For example, with {None, None, A, ...} this returns 2, the slot that CommandFront
            // reads A from; it returns -1 when all seven slots are None.
            get {
                for (int i = 0; i < CommandMax; i++) {
                    if (m_Command[i] != eCommandAction.None) return i;
                }
                return -1;
            }
        }

        /// <summary>
        /// スキル先頭
        /// </summary>
        public eSamuraiSkill SkillFront
        {
            get {
                for (int i = 0; i < SkillMax; i++) {
                    if (m_Skill[i] != eSamuraiSkill.None) return m_Skill[i];
                }
                return eSamuraiSkill.None;
            }
        }

        /// <summary>
        /// スキル先頭インデックス
        /// </summary>
        public int SkillFrontIndex
        {
            // This mirrors SkillFront: it gives the index of the first non-None skill, or -1 when
            // all five slots are empty.
            get {
                for (int i = 0; i < SkillMax; i++) {
                    if (m_Skill[i] != eSamuraiSkill.None) return i;
                }
                return -1;
            }
        }
    }
}
