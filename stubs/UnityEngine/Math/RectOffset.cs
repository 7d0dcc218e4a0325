// Stand-in for Unity's engine: RectOffset.
using System.Globalization;

namespace UnityEngine
{
	public class RectOffset
	{
		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RectOffset (l:{0} r:{1} t:{2} b:{3})", left, right, top, bottom);
		}
	}
}
