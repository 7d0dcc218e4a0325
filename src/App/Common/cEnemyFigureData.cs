/*
 * Holds one enemy figure's ID and three strings read in order from a binary record: a class name,
 * a return action and a confuse action.
 */
namespace Samurai.App.Common {
	public class cEnemyFigureData {
		eEnemyFigure	m_ID;
		string			m_ClassName;
		string			m_ReturnAction;
		string			m_ConfuseAction;

		public eEnemyFigure ID {
			get { return m_ID; }
		}

		public string ClassName {
			get { return m_ClassName; }
		}

		public string ReturnAction {
			get { return m_ReturnAction; }
		}

		public string ConfuseAction {
			get { return m_ConfuseAction; }
		}

		public void load(eEnemyFigure id, cBinaryReader reader) {
			m_ID = id;
			m_ClassName = reader.getString();
			m_ReturnAction = reader.getString();
			m_ConfuseAction = reader.getString();
		}
	}
}
