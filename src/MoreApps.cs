using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// The more-apps list: app nodes of an apps document. XML that does not parse throws, so callers
/// keep their previous list or cache.
/// </summary>
public class MoreApps {
	
	public List<MoreApps_App> apps = new List<MoreApps_App>();
	public DateTime updated;
	
	/// <summary>
	/// text is the XML itself or, with isFile, the path of a file holding it.
	/// </summary>
	public MoreApps (string text, bool isFile) {
		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;
		xml.LoadXml(isFile ? File.ReadAllText(text) : text);
		foreach (XmlNode node in xml.GetElementsByTagName("app")) {
			apps.Add(new MoreApps_App(node));
		}
	}
	
	public MoreApps_App FindById (string id) {
		return apps.Find(app => app.id == id);
	}
}
