/*
 * Serializes a table of named integer sizes plus a path string, and looks sizes up by key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.UI {
	[AddComponentMenu("Samurai/UI/NGUI Atlas Helper")]
	public class cMbNGUIAtlasHelper : aMb {
		public string TPPath {
			get { return m_TPPath; }
			set { m_TPPath = value; }
		}
		[SerializeField]
		private string m_TPPath;

		public List<cSize> SizeTable {
			get { return m_SizeTable; }
			set { m_SizeTable = value; }
		}
		[SerializeField]
		private List<cSize> m_SizeTable;

		public Vector2 GetSize(string key) {
			// Linear search that returns the first matching entry; an unknown key logs a warning
			// and yields Vector2.zero.
			foreach (var i in SizeTable) {
				if (i.key == key)
					return new Vector2(i.width, i.height);
			}
			Debug.LogWarning("cMbNGUIAtlasHelper.GetSize( key ) is not found! : key = " + key);
			return Vector2.zero;
		}
		[System.Serializable]
		public class cSize {
			public string key;
			public int width;
			public int height;

			public cSize() {

			}
			public cSize(string _key, int w, int h) {
				key = _key;
				width = w;
				height = h;
			}
		}
	}
}
