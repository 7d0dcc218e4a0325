/*
 * Enemy skill data whose name and flavor text come from keys built from the ID padded to three
 * digits, e.g. ID 5 gives CommonEnemySkillName005.
 */
namespace Samurai.App.Common {
	public class cEnemySkillData : cBaseSamuraiSkill2Data {
		public cEnemySkillData() {}

		public cEnemySkillData(cEnemySkillData data) : base(data) {}

		public eEnemySkill EnemySkillID {
			get { return (eEnemySkill)m_ID; }
			set { m_ID = (int)value; }
		}

		//名前
		override public string Name {
			get {
				string key = string.Format("CommonEnemySkillName{0:000}", m_ID);
				return Text.Get(key);
			}
		}

		//説明文
		override public string Flavor {
			get {
				string key = string.Format("CommonEnemySkillFlavor{0:000}", m_ID);
				return Text.Get(key);
			}
		}

		/// <summary>
		/// Sets the ID before the base record is read.
		/// </summary>
		public void load(eEnemySkill id, cBinaryReader reader) {
			m_ID = (int)id;

			load(reader);
		}
	}
}
