using System;
using System.Collections.Generic;
using UnityEngine;

// The texts of the screens in the language that GUISettingss.defaultLanguage names, read from the
// game's Resources/Languages/<Language>.txt ("key<TAB>text" lines, \n for a new line); a language
// without its file falls back to English, and a key without a text shows as itself.
public class LanguageManager
{
	[NonSerialized] public static string[] langNames = new string[] {"English", "French", "German", "Italian", "Portuguese", "Spanish", "Russian", "Japanese", "Chinese", "Korean", "Arabic", "Hindi"};
	[NonSerialized] public static int loadedLang = -1;
	[NonSerialized] public static bool allDone = false;
	private static Dictionary<string, string> texts = new Dictionary<string, string>();

	public static string GetText(string key)
	{
		if (loadedLang != GUISettingss.defaultLanguage)
			LoadLanguage(GUISettingss.defaultLanguage);
		string text;
		if (texts.TryGetValue(key, out text))
			return text;
		return key;
	}

	public static void LoadLanguage(int language)
	{
		TextAsset file = (TextAsset)Resources.Load("Languages/" + langNames[language]);
		if (file == null)
			file = (TextAsset)Resources.Load("Languages/" + langNames[0]);
		texts = new Dictionary<string, string>();
		if (file != null)
		{
			foreach (string line in file.text.Split('\n'))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0)
					texts[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
		loadedLang = language;
		allDone = true;
	}
}
