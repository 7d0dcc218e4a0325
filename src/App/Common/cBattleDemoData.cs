/*
 * Loads a list of demo names, each with a precomputed hash. checkFreeCamera returns false for any
 * demo in the list and true for every other demo.
 */
using Samurai.App.Common;

namespace Samurai.App.Common
{
	/// <summary>
	/// バトルのイベント（演出）データ
	/// JIRA-1275：イベント中にカメラを自由に動かせる演出を限定させる
	/// </summary>
	public class cBattleDemoData {

		private int m_Count;

		private int[] m_Hash;
		private string[] m_Name;

		public void load(cBinaryReader reader) {
			m_Count = reader.getInt();

			m_Hash = new int[m_Count];
			m_Name = new string[m_Count];

			for(int i = 0; i < m_Count; i++) {
				m_Hash[i] = reader.getInt();
				m_Name[i] = reader.getString();
			}
		}

		/// <summary>
		/// Sums the character codes, so "ab" gives 97 + 98 = 195. Different names can share a sum,
		/// so checkFreeCamera also compares the full name.
		/// </summary>
		private int getHash(string demo) {
			int result = 0;
			foreach(char c in demo) {
				result += c;
			}
			return result;
		}

		public bool checkFreeCamera(string demo) {
			int hash = getHash(demo);
			for(int i = 0; i < m_Count; i++) {
				if(hash == m_Hash[i] && demo == m_Name[i]) {
					return false;
				}
			}
			return true;
		}
	}
}
