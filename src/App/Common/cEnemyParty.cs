/*
 * Describes one enemy group read from binary data: movement type, speed and five member slots of
 * enemy ID and level. createEnemy turns a slot into a cEnemy at a possibly scaled level, and the
 * total power and agility getters build each member once to sum their stats, caching both sums.
 */
namespace Samurai.App.Common {
	using Samurai.App.Field;
	using Samurai.App.Battle;

	public class cEnemyParty {
		public const int MemberMax = 5;

		public class cEnemyMember {
			public eEnemy		m_ID;
			public int		m_Level;

			public void load(cBinaryReader reader) {
				m_ID = (eEnemy)reader.getShort();
				m_Level	= reader.getShort();
			}

			public int Level { get { return m_Level; } }
			public eEnemy ID { get { return m_ID; } }
		}

		public const int RewardMax = 10;

		public enum eAdvantage {
			None	= 0,
			Player	= 1,
			Enemy	= 2
		}

		bool				m_BossFlag;
		eEnemyMove			m_Move;
		int					m_Speed;
		cRewardList			m_RewardList;
		cEnemyMember[]		m_Member = new cEnemyMember[MemberMax];
		eAdvantage			m_Advantage = eAdvantage.None;
		int					m_Power = 0;
		int					m_Agility = 0;

		public cEnemyParty(bool boss) {
			m_BossFlag = boss;
		}

		public bool BossFlag {
			get { return m_BossFlag; }
		}

		public eEnemyMove Move {
			get { return m_Move; }
		}

		public int Speed {
			get { return m_Speed; }
		}

		public cRewardList RewardList {
			get { return m_RewardList; }
			set { m_RewardList = value; }
		}

		/// <summary>
		/// The index must be 0..MemberMax-1 and load must have filled the slots first; an empty
		/// slot returns null. Scaling truncates: level 7 at rate 1.5 gives 10, and level 1 at 0.5
		/// gives 0, which is raised to the minimum of 1.
		/// </summary>
		public cEnemy createEnemy(int index, float levelRate = 1.0f) {
			cEnemyMember		member = m_Member[index];
			if (member.ID == eEnemy.None)	return null;

			cGameParamManager	paramManager = cGameManager.GetInstance().ParamManager;
			cEnemyData			enemyData = paramManager.getEnemyData(member.ID);
			int					level = member.Level;

			if (levelRate != 1.0f) {
				level = (int)(level * levelRate);
			}
			if (level <= 0) {
				level = 1;
			}

			return new cEnemy(enemyData, level);
		}

		public cEnemyMember getEnemy(int index) {
			return m_Member[index];
		}

		public eEnemy getEnemyID(int index) {
			return m_Member[index].ID;
		}

		public cEnemyMember[] getEnemies() {
			return m_Member;
		}

		public void load(cBinaryReader reader) {
			m_Move			= (eEnemyMove)reader.getByte();
			// Speed is a signed byte, so it ranges from -128 to 127.
			m_Speed			= reader.getSByte();
			for(int i = 0; i < MemberMax; ++ i) {
				m_Member[i] = new cEnemyMember();
				m_Member[i].load(reader);
			}
		}

		public eAdvantage Advantage {
			get { return m_Advantage; }
			set { m_Advantage = value; }
		}

		/// <summary>
		/// Recomputes whenever the cached power is 0 or less, so a party whose sum is 0 is rebuilt
		/// on every call; agility is summed in the same pass.
		/// </summary>
		public int getTotalPower() {
			if(m_Power <= 0) {
				m_Power = m_Agility = 0;
				for(int i = 0; i < cEnemyParty.MemberMax; ++ i) {
					cEnemy enemy = createEnemy(i);
					if(enemy != null) {
						m_Power += enemy.TotalPower;
						m_Agility += enemy.Agi;
						enemy = null;
					}
				}
			}
			return m_Power;
		}

		public int getTotalAgility() {
			if(m_Agility <= 0) {
				// Power is reset first so that getTotalPower does not return its cache and skip
				// refilling agility.
				m_Power = m_Agility = 0;
				getTotalPower();
			}
			return m_Agility;
		}
	}
}
