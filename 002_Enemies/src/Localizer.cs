using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Text and fonts for the chosen language. A key that starts with '$' is looked up in the
/// language's table (Resources/Localization/&lt;Language&gt;, lines "key=text"); a key the table
/// lacks comes back as it is, and any other string is already text.
/// </summary>
public static class Localizer
{
	private static SystemLanguage _language = SystemLanguage.English;
	private static Dictionary<string, string> table;

	public static SystemLanguage currentLanguage
	{
		get { return _language; }
		set { _language = value; table = null; }
	}

	public static string GetCurrentLanguageName()
	{
		return _language.ToString();
	}

	public static string GetLocalizedString(string key)
	{
		if (string.IsNullOrEmpty(key) || key[0] != '$')
			return key;

		if (table == null)
		{
			table = new Dictionary<string, string>();
			TextAsset text = Resources.Load("Localization/" + GetCurrentLanguageName(), typeof(TextAsset)) as TextAsset;
			if (text != null)
			{
				foreach (string line in text.text.Split('\n'))
				{
					int split = line.IndexOf('=');
					if (split > 0)
						table[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
				}
			}
		}

		string value;
		return table.TryGetValue(key.Substring(1), out value) ? value : key;
	}

	/// <summary>
	/// The fonts of the current language, from Resources/Fonts/&lt;Language&gt;.
	/// </summary>
	public static Font[] GetLanguageFonts()
	{
		return Resources.LoadAll<Font>("Fonts/" + GetCurrentLanguageName());
	}

	public static Font GetLanguageFont()
	{
		Font[] fonts = GetLanguageFonts();
		return fonts.Length > 0 ? fonts[0] : null;
	}
}
