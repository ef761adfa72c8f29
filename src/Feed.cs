using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using org.SolarExplorer.FeedProxy;

/// <summary>
/// The news feed, an RSS document whose items fill feedData. isReady holds while no download is
/// pending, so an unreachable feed leaves feedData empty without holding up start-up.
/// </summary>
public class Feed {
	
	public List<FeedData> feedData = new List<FeedData>();
	public bool isReady = true;
	
	public void Update () {
		isReady = false;
		NativeAPI.me.StartCoroutine(Download());
	}
	
	private IEnumerator Download () {
		NativeAPI.LogDebug("Feed.Download: " + NativeAPI.urlSpaceFeedXML);
		using (WWW www = new WWW(NativeAPI.urlSpaceFeedXML)) {
			yield return www;
			if (string.IsNullOrEmpty(www.error)) {
				try {
					Parse(www.text);
				}
				catch (System.Exception e) {
					NativeAPI.LogDebug("Feed.Download: parse error " + e.Message);
				}
			}else{
				NativeAPI.LogDebug("Feed.Download: " + www.error);
			}
		}
		isReady = true;
	}
	
	public void Parse (string text) {
		feedData.Clear();
		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;
		xml.LoadXml(text);
		foreach (XmlNode item in xml.GetElementsByTagName("item")) {
			feedData.Add(new FeedData(Text(item["title"]), Text(item["description"]), Text(item["link"])));
		}
	}
	
	/// <summary>
	/// Tags are stripped and entities decoded, since the labels show plain text.
	/// </summary>
	private static string Text (XmlNode node) {
		if (node == null) {
			return string.Empty;
		}
		return WebUtility.HtmlDecode(Regex.Replace(node.InnerText, "<[^>]*>", string.Empty)).Trim();
	}
}
