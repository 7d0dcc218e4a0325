/*
 * Runtime state for one enemy skill: a private copy of its data plus turn and use counters taken
 * from that data.
 */
namespace Samurai.App.Common {
	public class cEnemySkill {
		//基本情報
		cEnemySkillData		m_Data = null;
		int					m_Turn = 0;
		int					m_Count = 0;

		bool                m_Active = false;

		/// <summary>
		/// Copies only the other skill's data and resets Turn and Count from it; its current
		/// counters and Active flag are not carried over.
		/// </summary>
		public cEnemySkill(cEnemySkill skill = null) {
			if(skill == null) return;
			if(skill.Data == null) return;
			initialize(skill.Data);
		}

		public cEnemySkill(cEnemySkillData data) {
			if(data == null) return;
			initialize(data);
		}

		public cEnemySkillData Data {
			get { return m_Data; }
			set { m_Data = value; }
		}

		public int Turn {
			get { return m_Turn; }
			set { m_Turn = value; }
		}

		//0は使い放題　（処理が面倒なのでマイナスにする）
		public int Count {
			get { return m_Count; }
			set { m_Count = value; }
		}

		public bool Active {
			get { return m_Active; }
			set { m_Active = value; }
		}

		private void initialize(cEnemySkillData data) {
			if(data == null) return;
			m_Data = new cEnemySkillData(data);

			m_Turn = m_Data.Turn;
			m_Count = m_Data.Count;
			if(m_Count == 0) m_Count = -1;
		}
	}
}
