using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Translations of the current language, read from Resources/languages/CODE as entry nodes with a
/// key attribute. A language without a file has no entries, so every lookup comes back marked.
/// </summary>
public static class Language {
	
	public static string current = string.Empty;
	public static List<string> languages = new List<string>(System.Enum.GetNames(typeof(LanguageCode)));
	
	private static Dictionary<string, string> entries = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
	
	public static void SwitchLanguage (string code) {
		current = code;
		entries.Clear();
		TextAsset resource = Resources.Load<TextAsset>("languages/" + code.ToUpper());
		if (resource == null) {
			NativeAPI.LogDebug("Language.SwitchLanguage: no translations for " + code);
			return;
		}
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(resource.text);
		foreach (XmlNode node in xml.GetElementsByTagName("entry")) {
			entries[XMLData.ReadString(node.Attributes["key"])] = node.InnerText;
		}
	}
	
	public static bool Has (string key) {
		return entries.ContainsKey(key);
	}
	
	/// <summary>
	/// A missing key comes back as #!#key#!#, so untranslated text stands out on screen.
	/// </summary>
	public static string Get (string key) {
		string text;
		return entries.TryGetValue(key, out text) ? text : "#!#" + key + "#!#";
	}
}
