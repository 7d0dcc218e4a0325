// Replaces NGUI: Localization, the key-to-text table of each language, read from a CSV whose first
// row is "KEY,<language>,<language>,...".
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	public static bool localizationHasBeenSet = false;

	static string[] mLanguages = null;
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static int mLanguageIndex = -1;
	static string mLanguage;

	public static Dictionary<string, string[]> dictionary
	{
		get
		{
			if (!localizationHasBeenSet) LoadDictionary();
			return mDictionary;
		}
	}

	public static string[] knownLanguages
	{
		get
		{
			if (!localizationHasBeenSet) LoadDictionary();
			return mLanguages;
		}
	}

	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage))
			{
				mLanguage = PlayerPrefs.GetString("Language", "English");
				if (!localizationHasBeenSet) LoadDictionary();
				SelectLanguage(mLanguage);
			}
			return mLanguage;
		}
		set
		{
			if (mLanguage != value)
			{
				mLanguage = value;
				if (!localizationHasBeenSet) LoadDictionary();
				SelectLanguage(value);
			}
		}
	}

	/// <summary>Reads the table shipped as Resources/Localization, if there is one.</summary>
	static void LoadDictionary()
	{
		localizationHasBeenSet = true;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset != null) LoadCSV(asset.text, false);
	}

	/// <summary>Adds the asset's CSV rows to the table (a repeated key replaces its earlier row) and reselects the language.</summary>
	public static bool AddLoadDictionary(TextAsset asset)
	{
		if (asset == null) return false;
		localizationHasBeenSet = true;
		return LoadCSV(asset.text, true);
	}

	static bool LoadCSV(string text, bool merge)
	{
		List<List<string>> rows = ReadCSV(text);
		if (rows.Count == 0 || rows[0].Count < 2 || rows[0][0] != "KEY") return false;
		if (!merge) mDictionary.Clear();

		List<string> header = rows[0];
		mLanguages = header.GetRange(1, header.Count - 1).ToArray();
		foreach (List<string> row in rows)
		{
			if (row.Count < 2 || string.IsNullOrEmpty(row[0])) continue;
			string[] values = new string[row.Count - 1];
			for (int i = 1; i < row.Count; ++i) values[i - 1] = row[i];
			mDictionary[row[0]] = values;
		}

		if (string.IsNullOrEmpty(mLanguage) || !SelectLanguage(mLanguage))
		{
			if (mLanguages.Length > 0) SelectLanguage(mLanguages[0]);
		}
		return true;
	}

	static bool SelectLanguage(string lang)
	{
		string[] keys;
		if (!mDictionary.TryGetValue("KEY", out keys)) return false;
		for (int i = 0; i < keys.Length; ++i)
		{
			if (keys[i] == lang)
			{
				mLanguageIndex = i;
				mLanguage = lang;
				PlayerPrefs.SetString("Language", lang);
				UILocalize.LocalizeAll();
				return true;
			}
		}
		return false;
	}

	/// <summary>Rows of comma-separated fields; a quoted field may hold commas, line breaks and doubled quotes.</summary>
	static List<List<string>> ReadCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		if (string.IsNullOrEmpty(text)) return rows;
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;

		for (int i = (text[0] == '\uFEFF') ? 1 : 0; i < text.Length; ++i)
		{
			char ch = text[i];
			if (quoted)
			{
				if (ch == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"')
					{
						field.Append('"');
						++i;
					}
					else quoted = false;
				}
				else field.Append(ch);
			}
			else if (ch == '"' && field.Length == 0) quoted = true;
			else if (ch == ',')
			{
				row.Add(Unescape(field));
				field.Length = 0;
			}
			else if (ch == '\n' || ch == '\r')
			{
				if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				row.Add(Unescape(field));
				field.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else field.Append(ch);
		}
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(Unescape(field));
			rows.Add(row);
		}
		return rows;
	}

	/// <summary>A written "\n" in a field stands for a line break.</summary>
	static string Unescape(StringBuilder field)
	{
		return field.ToString().Replace("\\n", "\n");
	}

	/// <summary>The text of key in the selected language, or the key itself when there is none.</summary>
	public static string Get(string key)
	{
		if (!localizationHasBeenSet) LoadDictionary();
		string[] vals;
		if (key != null && mLanguageIndex != -1 && mDictionary.TryGetValue(key, out vals))
		{
			if (mLanguageIndex < vals.Length) return vals[mLanguageIndex];
		}
		return key;
	}

	public static bool Exists(string key)
	{
		if (!localizationHasBeenSet) LoadDictionary();
		return key != null && mDictionary.ContainsKey(key);
	}
}
