// Stand-in for Unity's engine: GUIStyle, GUIStyleState and GUISkin (values kept; nothing is shown).
namespace UnityEngine
{
	public sealed class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public sealed class GUIStyle
	{
		readonly GUIStyleState m_Normal = new GUIStyleState();

		public GUIStyleState normal
		{
			get { return m_Normal; }
		}

		public int fontSize { get; set; }
	}

	public sealed class GUISkin : ScriptableObject
	{
		readonly GUIStyle m_Box = new GUIStyle();

		public GUIStyle box
		{
			get { return m_Box; }
		}
	}
}
