/*
 * Extension methods wrap a string in Unity rich-text tags, and each color helper goes through
 * Color, which puts the text inside one color tag.
 */
namespace Galnovo.Demo.StringExtensions
{
	/// <summary>
	/// ログ文字列の装飾 (リッチテキスト)
	/// </summary>
	public static class GalnovoDemoStringExtensions
	{
		public static string Bold(this string str)
		{
			return "<b>" + str + "</b>";
		}

		public static string Red(this string str)
		{
			return Color(str, "red");
		}

		public static string Green(this string str)
		{
			return Color(str, "green");
		}

		public static string LimeGreen(this string str)
		{
			return Color(str, "#32cd32");
		}

		public static string Yellow(this string str)
		{
			return Color(str, "yellow");
		}

		public static string LightBlue(this string str)
		{
			return Color(str, "lightblue");
		}

		static string Color(string str, string color)
		{
			// Red("x") gives <color=red>x</color>, and a null str joins as empty, which leaves
			// only the tags.
			return "<color=" + color + ">" + str + "</color>";
		}
	}
}
