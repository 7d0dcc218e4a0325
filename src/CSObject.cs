/*
 * String helpers for names and log text: ordinal name comparison, "parent/name" joining, a float
 * in [0, 1) from System.Random, and text dumps of dictionaries, lists and comma-separated values.
 * A null collection gives "null" from the dump methods but an empty string from ToStringCsv.
 */
using System.Collections;
using System.Text;

namespace Samurai
{
	/// <summary>
	/// Helpers for the names that identify loaded assets and pooled objects, and for dumping
	/// collections into log text.
	/// </summary>
	public static class CSObject
	{
		public static bool IsSameDiscrimination(string a, string b)
		{
			return string.Equals(a, b, System.StringComparison.Ordinal);
		}

		public static bool IsSameDiscrimination(string name, UnityEngine.Object obj)
		{
			// A null or destroyed Unity object never matches, even when the name is null.
			return obj != null && IsSameDiscrimination(name, obj.name);
		}

		public static string CombineToDiscrimination(string parent, string name)
		{
			return parent + "/" + name;
		}

		/// <summary>
		/// A value in [0, 1).
		/// </summary>
		public static float NextNormalizedValue(System.Random random)
		{
			return (float)random.NextDouble();
		}

		public static string ToStringDict(IDictionary dict)
		{
			if (dict == null)
			{
				return "null";
			}
			StringBuilder sb = new StringBuilder("{");
			foreach (DictionaryEntry e in dict)
			{
				// A length above 1 means an entry already follows the opening brace, giving text
				// such as {a:1, b:2}.
				if (sb.Length > 1)
				{
					sb.Append(", ");
				}
				sb.Append(e.Key).Append(':').Append(e.Value);
			}
			return sb.Append('}').ToString();
		}

		public static string ToStringList(IEnumerable list)
		{
			// Wraps the CSV text in brackets, so 1, 2 and 3 give "[1,2,3]".
			return list == null ? "null" : "[" + ToStringCsv(list) + "]";
		}

		public static string ToStringArray(IEnumerable array)
		{
			return ToStringList(array);
		}

		public static string ToStringCsv(IEnumerable values)
		{
			if (values == null)
			{
				return string.Empty;
			}
			StringBuilder sb = new StringBuilder();
			bool first = true;
			foreach (object v in values)
			{
				if (!first)
				{
					sb.Append(',');
				}
				sb.Append(v);
				first = false;
			}
			return sb.ToString();
		}
	}
}
