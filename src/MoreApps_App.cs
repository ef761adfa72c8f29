using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// One app of the more-apps list. The id is the lowercased bundle id; descriptions are keyed by
/// lowercased language code. The icon is cached in persistentDataPath under the id.
/// </summary>
public class MoreApps_App {
	
	public string id;
	public string title;
	public string url;
	public string urlIcon;
	public string pathIcon;
	public bool featured;
	public Dictionary<string, string> description = new Dictionary<string, string>();
	
	public MoreApps_App (XmlNode node) {
		id = XMLData.ReadString(node.Attributes["id"]).ToLower();
		title = XMLData.ReadString(node.Attributes["title"]);
		url = XMLData.ReadString(node.Attributes["url"]);
		urlIcon = XMLData.ReadString(node.Attributes["icon"]);
		featured = XMLData.ReadBool(node.Attributes["featured"]);
		pathIcon = Path.Combine(Application.persistentDataPath, id + ".png");
		foreach (XmlNode child in node.SelectNodes("description")) {
			description[XMLData.ReadString(child.Attributes["lang"]).ToLower()] = child.InnerText.Trim();
		}
	}
}
