namespace Samurai.App.Common
{
	using UnityEngine;

	/// <summary>
	/// Demo2D用バイナリ管理クラス
	/// </summary>
	[AddComponentMenu("Samurai/Demo2D/Binary")]
	public class cMbDemo2DBinary : aMb
	{
		/// <summary>
		/// バイナリテキストアセット
		/// </summary>
		[SerializeField]
		private TextAsset[] m_Asset;

		/// <summary>
		/// バイナリデータ
		/// </summary>
		public byte[] Data
		{
			get{ return getData(0);}
		}

		/// <summary>
		/// バイナリデータ
		/// </summary>
		public byte[] getData(int index)
		{
			// An index out of range returns null rather than throwing, so Data is null when no
			// asset is assigned.
			if (index >= 0 && index < m_Asset.Length)
			{
				return m_Asset[index].bytes;
			}
			return null;
		}
	}
};
