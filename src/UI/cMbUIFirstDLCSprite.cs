/*
 * Builds resource paths under "Actor2D" from a category, an optional subfolder and an id stored on
 * a sprite component.
 */
using UnityEngine;

namespace Samurai.UI
{
	[System.Serializable]
	[AddComponentMenu("Samurai/UI/FirstDLCDprite")]
	public class cMbUIFirstDLCSprite : UISprite
	{
		public string m_State;
		public string m_Category;
		public string m_SubFolder;
		public string m_Id;
		public string m_SliceType;

		/// <summary>
		/// A null or empty subfolder is skipped, so category "A", subfolder "B", id "C" gives
		/// "Actor2D/A/B/C", and with no subfolder "Actor2D/A/C"; the category is not checked here.
		/// </summary>
		public string Path
		{
			get
			{
				if(m_SubFolder != null && m_SubFolder != string.Empty)
				{
					return string.Format("Actor2D/{0}/{1}/{2}", m_Category, m_SubFolder, m_Id);
				}
				else
				{
					return string.Format("Actor2D/{0}/{1}", m_Category, m_Id);
				}
			}
		}
		/// <summary>
		/// Unlike Path, this returns null when the category is null or empty, and it never includes
		/// the id.
		/// </summary>
		public string Directory
		{
			get
			{
				if(m_Category != null && m_Category != string.Empty)
				{
					if(m_SubFolder != null && m_SubFolder != string.Empty)
					{
						return string.Format("Actor2D/{0}/{1}", m_Category, m_SubFolder);
					}
					else
					{
						return string.Format("Actor2D/{0}", m_Category);
					}
				}
				else
				{
					return null;
				}
			}
		}
	}
}
