/*
 * Acts as one persistent scene object that records its store target and edition, marks the first
 * run in player preferences, and exposes static helpers for analytics events, store links, sharing
 * and a cross-promotion app list. Awake puts the first instance in the static me field, which Init
 * and the store, sharing and download helpers read, so a NativeAPI object must have woken before
 * they are called. Init picks the analytics key for the edition, sets isReady and fires onReady;
 * the Log methods that check isReady send nothing before then. UpdateMoreApps loads a cached
 * more-apps XML file and starts a download coroutine when the cache is missing or more than a day
 * old; the selection helpers then read the static moreApps list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class NativeAPI : MonoBehaviour {
	
	/// <summary>
	/// Chooses the branch in the switches that build more-apps, share and rate URLs; a target with
	/// no case of its own falls to each switch's default branch.
	/// </summary>
	[HideInInspector] public NativeAPITarget target;
	/// <summary>
	/// Init uses fullGoogleAnalyticsKey only for the Full edition and freeGoogleAnalyticsKey for
	/// every other value.
	/// </summary>
	public NativeAPIVersionType versionType;
	[HideInInspector] public bool isDebug;
	public bool hasAds;
	public bool hasSpaceFeed;
	
	[HideInInspector] public NativeAPISplitType splitType;
	
	public string freeProductName;
	public string freeProductId;
	public string freeGoogleAnalyticsKey;
	
	public string iapProductName;
	public string iapProductId;
	public string iapGoogleAnalyticsKey;
	
	public string fullProductName;
	public string fullProductId;
	public string fullGoogleAnalyticsKey;
	
	/// <summary>
	/// Put in front of the selected key to form the tracker id passed to SetTrackerID.
	/// </summary>
	[HideInInspector] public string analyticsKeyPrefix = "UA-XXXXXXXX-";
	
	/// <summary>
	/// Set in Awake from the RunOnce preference; Init reads it to send the New install event when
	/// analytics is on.
	/// </summary>
	[HideInInspector] public bool isNewInstall = true;
	
	/// <summary>
	/// Holds the cache file's write time, or defaultDate when no cache loaded; UpdateMoreApps
	/// measures the cache's age from it.
	/// </summary>
	public static DateTime 		moreAppsUpdated;
	/// <summary>
	/// Set by UpdateMoreApps; DownloadMoreApps writes the fetched XML to this path, so
	/// UpdateMoreApps has to run before that coroutine.
	/// </summary>
	private static string		pathMoreAppsXML;
	public static MoreApps		moreApps;
	
	public string urlFAQ;
	
	public string urlHome = "http://apps.ralvevel.org";
	public string urlAppHomePage;
	public string urlAppGooglePlay;
	public string urlAppAmazon;
	public string urlAppIOS;
	
	[HideInInspector] public string urlAndroid;
	[HideInInspector] public string urlAppSamsung;
	[HideInInspector] public string urlAppSlideMe;
	[HideInInspector] public string urlAppGetJar;
	[HideInInspector] public string urlAppMobango;
	
	/// <summary>
	/// Invoked at the end of Init after isReady is set, so it has to be assigned before Init runs.
	/// </summary>
	public static System.Action onReady 	= null;
	public static System.Action onFeedReady = null;
	public static NativeAPI me;
	
	/// <summary>
	/// True only when Init found a non-empty key; the guarded Log methods send nothing while it is
	/// false.
	/// </summary>
	private static bool hasAnalytics = false;
	
	/// <summary>
	/// Serves as the age baseline when no cache is loaded, so the computed age runs to decades and
	/// forces a download.
	/// </summary>
	public static DateTime defaultDate = new DateTime(1990, 1, 1);
	
	/// <summary>
	/// UpdateMoreApps and DownloadMoreAppsXML append the lowercased target name and ".xml" to this
	/// base, e.g. Amazon gives the base plus "amazon.xml".
	/// </summary>
	private static string urlMoreAppsXML = "http://data.ralvevel.org/moreapps/";
	private static string urlMoreAppsFile;
	private static string urlMoreApps = "http://apps.ralvevel.org/apps/?view=";
	
	public static string urlSpaceFeedXML 	= "http://apps.ralvevel.org/category/space-exploration/feed/";
	public static string urlSpaceTwitter 	= "https://twitter.com/ralvevelapps/";
	
	public static Feed spaceFeed = new Feed();
	public static bool isReady = false;
	
	#region Unity Calls
	
	/// <summary>
	/// Builds a name such as "[iOS Full v" plus the bundle version plus " debug]", with the debug
	/// mark only when isDebug is set.
	/// </summary>
	public void UpdateName () {
		string debugString = string.Empty;
		if (isDebug) {
			debugString = " debug";
		}
		this.gameObject.name = "[" + target.ToString() + " " + versionType.ToString() + " v" + BundleInfo.bundleVersion + debugString + "]";
	}
	
	/// <summary>
	/// Only the first instance becomes me; a later one logs an error but still persists and checks
	/// the install state.
	/// </summary>
	void Awake () {
		if (me == null) {
			me = this;
		}else{
			Debug.LogError("NativeAPI.Awake: me already assigned");
		}
		DontDestroyOnLoad(gameObject);
		Debug.Log("NativeAPI: " + BundleInfo.productName + " v" + BundleInfo.bundleVersion + " " + target.ToString());
		// Runs here so isNewInstall is settled before Init reads it.
		CheckNewInstall();
	}
	
	public static void Init () {
		
		// Init reads me, so it can only run after Awake has assigned it.
		string key = (me.versionType==NativeAPIVersionType.Full)?me.fullGoogleAnalyticsKey:me.freeGoogleAnalyticsKey;
		if (key != string.Empty) {
			hasAnalytics = true;
			SA_Singleton<AndroidGoogleAnalytics>.instance.StartTracking();
			SA_Singleton<AndroidGoogleAnalytics>.instance.SetTrackerID(me.analyticsKeyPrefix + key);
			if (me.isNewInstall) {
				SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("New install", me.target.ToString(), string.Empty, 0);
			}
		}else{
			hasAnalytics = false;
		}
		
		if (me.hasSpaceFeed) {
			spaceFeed.Update();
		}
		
		LogDebug("NativeAPI.Init: isReady");
		// isReady is set before onReady runs, so the guarded Log methods already work inside that
		// callback.
		isReady = true;
		if (onReady != null) {
			onReady();
		}
	}
	
	void OnDestroy () {
		
	}
	
	#endregion
	
	#region Logging & Analytics
	
	/// <summary>
	/// With the default empty screen name the parameterless SendView is used; any other name is
	/// sent as the screen.
	/// </summary>
	public static void LogView (string appScreen="") {
		if (isReady && hasAnalytics) {
			LogDebug("NativeAPI.LogView");
			if (appScreen==string.Empty) {
				SA_Singleton<AndroidGoogleAnalytics>.instance.SendView();
			}else{
				SA_Singleton<AndroidGoogleAnalytics>.instance.SendView(appScreen);
			}
		}
	}
	
	/// <summary>
	/// Sends category Stats and action Score, with the level id as label and the score as value.
	/// </summary>
	public static void LogScore (string levelId, long score) {
		if (isReady && hasAnalytics) {
			SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("Stats", "Score", levelId, score);
		}
	}
	
	/// <summary>
	/// Only writes to the debug log; nothing goes to analytics.
	/// </summary>
	public static void LogReferrer (string referrer) {
		LogDebug("NativeAPI.LogReferrer: " + referrer);
	}
	
	/// <summary>
	/// Sends category Click with the action, the source as label and value 0; the LogClick wrappers
	/// below supply fixed action names.
	/// </summary>
	public static void LogClick (string action, string source) {
		if (isReady && hasAnalytics) {
			SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("Click", action, source, 0);
		}
	}
	
	public static void LogAdFailedToLoad (string action, string source) {
		if (isReady && hasAnalytics) {
			SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("Ad", action, source, 0);
		}
	}
	
	public static void LogAdProviderRequestFailed (string action, string source) {
		if (isReady && hasAnalytics) {
			SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("AdProvider", action, source, 0);
		}
	}
	
	public static void LogClickLeaderboards (string source) {
		LogClick("Leaderboards", source);
	}
	
	public static void LogClickAchievements (string source) {
		LogClick("Achievements", source);
	}
	
	public static void LogClickRate (string source) {
		LogClick("Rate", source);
	}
	
	public static void LogClickMoreApps (string source) {
		LogClick("More apps", source);
	}
	
	public static void LogClickAppItem (string source) {
		LogClick("AppItem", source);
	}
	
	public static void LogClickQuit (string source) {
		LogClick("Quit", source);
	}
	
	public static void LogClickHomeURL (string source) {
		LogClick("URL home", source);
	}
	
	public static void LogClickAppURL (string source) {
		LogClick("URL App", source);
	}
	
	public static void LogClickShare (string source) {
		LogClick("Share", source);
	}
	
	/// <summary>
	/// Unlike the click events, purchase events are sent without checking isReady or hasAnalytics.
	/// </summary>
	public static void LogPurchaseSuccess (string productId) {
		SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("Purchase", productId, "Success", 0);
	}
	
	/// <summary>
	/// The failure reason takes the label slot where LogPurchaseSuccess puts "Success".
	/// </summary>
	public static void LogPurchaseFailed (string productId, string reason) {
		SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("Purchase", productId, reason, 0);
	}
	
	public static void LogChecklist (string msg) {
		Debug.Log("CL: " + msg);
	}
	
	/// <summary>
	/// Logs every message while no instance exists yet, and after that only when isDebug is set.
	/// </summary>
	public static void LogDebug (string msg) {
		if (me == null) {
			Debug.Log(msg);
		}else if (me.isDebug) {
			Debug.Log(msg);
		}
	}
	
	/// <summary>
	/// The first run reads RunOnce as 0, flags a new install and saves 1, so every later launch
	/// counts as an existing install.
	/// </summary>
	private void CheckNewInstall () {
		isNewInstall = PlayerPrefs.GetInt("RunOnce", 0)==0;
		if (isNewInstall) {
			LogDebug("NativeAPI.CheckNewInstall: is a new install");
			PlayerPrefs.SetInt("RunOnce", 1);
			PlayerPrefs.Save();
		}else{
			LogDebug("Utils.CheckIfNewInstall: is an existing install");
		}
	}
	
	#endregion
	
	#region Social
	
	public static void GotoMoreApps (string source) {
		string url = string.Empty;
		
		// Each target appends its own view name to the more-apps page URL; a target without a case
		// gets the "all" view.
		switch (me.target) {
			case NativeAPITarget.GooglePlay:
				url = urlMoreApps + "google";
			break;
			case NativeAPITarget.Android:
				url = urlMoreApps + "android";
			break;
			case NativeAPITarget.Amazon:
				url = urlMoreApps + "amazon";
			break;
			case NativeAPITarget.iOS:
				url = urlMoreApps + "ios";
			break;
			default:
				url = urlMoreApps + "all";
			break;
		}
		Application.OpenURL(url);
		LogClickMoreApps(source);
	}
	
	/// <summary>
	/// Opens the configured home page without logging a click.
	/// </summary>
	public static void GotoAppHomePage (string source) {
		Application.OpenURL(me.urlAppHomePage);
	}
	
	public static void ShareApp (string title, string msg, string source, string language) {
		// With no more-apps list yet (not downloaded, or the cache unreadable) the message passed in
		// is shared; otherwise the matching description for the language replaces it.
		MoreApps_App thisApp = moreApps == null ? null : moreApps.FindById(BundleInfo.bundleIdentifier.ToLower());
		// The language is lowercased before the lookup, so description keys only match when stored
		// in lowercase.
		if (thisApp != null  &&  thisApp.description.ContainsKey(language.ToLower())) {
			LogDebug("DropGame.ShareApp: Sharing moreapps description for " + BundleInfo.bundleIdentifier);
			msg = thisApp.description[language.ToLower()];
		}
		// The link is appended on a new line after the message; a target without a case shares the
		// home page URL.
		string link = string.Empty;
		switch (me.target) {
			case NativeAPITarget.GooglePlay:
				link = me.urlAppGooglePlay;
			break;
			case NativeAPITarget.Amazon:
				link = me.urlAppAmazon;
			break;
			case NativeAPITarget.iOS:
				link = me.urlAppIOS;
			break;
			case NativeAPITarget.SlideMe:
				link = me.urlAppSlideMe;
			break;
			case NativeAPITarget.GetJar:
				link = me.urlAppGetJar;
			break;
			case NativeAPITarget.Mobango:
				link = me.urlAppMobango;
			break;
			
			case NativeAPITarget.Android:
				link = me.urlAndroid;
			break;
			
			default:
				link = me.urlAppHomePage;
			break;
		}
		AndroidSocialGate.StartShareIntent(title, string.Format("{0}\n{1}", msg, link), string.Empty);
		LogDebug(string.Format("NativeAPI.ShareApp: ('{0}', '{1}', '{2}')", title, msg, link));
		LogClickShare(source);
	}
	
	/// <summary>
	/// Returns, in random order, every featured app except this one plus random non-featured apps
	/// up to count. Featured apps are never dropped, so the result can be longer than count.
	/// Example: count 4 with 2 featured and 5 others keeps 2 random others, then shuffles all 4.
	/// moreApps has to be loaded first.
	/// </summary>
	public static List<MoreApps_App> GetMoreAppsSelection (int count=4) {
		
		if (BundleInfo.bundleIdentifier == string.Empty) {
			Debug.LogError("NativeAPI.GetMoreAppsSelection: BundleInfo.bundleIdentifier is blank");
		}
		
		// Store prefixes and the publisher domain are stripped and lite ids are mapped to the full
		// id, so "com.ralvevel.solarexplorerlite" becomes "solarexplorer" and both editions
		// exclude the same entry.
		string currentAppId = BundleInfo.bundleIdentifier.ToLower().Replace(".ralvevel.org", string.Empty)
															.Replace("com.ralvevel.", string.Empty)
															.Replace("org.ralvevel.", string.Empty)
															.Replace("solarexplorerlite", "solarexplorer")
															.Replace("exoplanetexplorerlite", "exoplanetexplorer");
		
		List <MoreApps_App> apps 		= new List<MoreApps_App>();
		List <MoreApps_App> appsFeature = new List<MoreApps_App>();
		
		foreach (MoreApps_App anApp in moreApps.apps) {
			// The match is a substring test, so every id containing the reduced current id is left
			// out.
			if (!anApp.id.Contains(currentAppId)) {
				if (anApp.featured) {
					appsFeature.Add(anApp);
				}else{
					apps.Add(anApp);
				}
			}
		}
		
		// Random non-featured entries are removed until the total reaches count or none of them
		// remain.
		while (apps.Count > 0 && apps.Count + appsFeature.Count > count) {
			apps.RemoveAt(UnityEngine.Random.Range(0, apps.Count));
		}
		
		foreach (MoreApps_App anApp in appsFeature) {
			apps.Add(anApp);
		}
		
		// appsFeature is reused as the output: entries are drawn from apps at random until it is
		// empty, which shuffles them.
		appsFeature.Clear();
		while (apps.Count > 0) {
			int index 			= UnityEngine.Random.Range(0, apps.Count);
			MoreApps_App app 	= apps[index];
			appsFeature.Add(app);
			apps.Remove(app);
		}
		return appsFeature;
	}
	
	/// <summary>
	/// Reduces and excludes ids as GetMoreAppsSelection does, but a non-featured app is chosen only
	/// when no featured one remains, and null is returned when nothing is left.
	/// </summary>
	public static MoreApps_App GetRandomApp () {
		
		if (BundleInfo.bundleIdentifier == string.Empty) {
			Debug.LogError("NativeAPI.GetMoreAppsSelection: BundleInfo.bundleIdentifier is blank");
		}
		
		string currentAppId = BundleInfo.bundleIdentifier.ToLower().Replace(".ralvevel.org", string.Empty)
															.Replace("com.ralvevel.", string.Empty)
															.Replace("org.ralvevel.", string.Empty)
															.Replace("solarexplorerlite", "solarexplorer")
															.Replace("exoplanetexplorerlite", "exoplanetexplorer");
		
		List <MoreApps_App> apps 		= new List<MoreApps_App>();
		List <MoreApps_App> appsFeature = new List<MoreApps_App>();
		
		foreach (MoreApps_App anApp in moreApps.apps) {
			if (!anApp.id.Contains(currentAppId)) {
				if (anApp.featured) {
					appsFeature.Add(anApp);
				}else{
					apps.Add(anApp);
				}
			}
		}
		
		if (appsFeature.Count > 0) {
			return appsFeature[UnityEngine.Random.Range(0, appsFeature.Count)];
		}else if (apps.Count > 0) {
			return apps[UnityEngine.Random.Range(0, apps.Count)];
		}
		return null;
	}
	
	#endregion
	
	#region More Apps
	
	/// <summary>
	/// Reads me for the target and starts the coroutine on that object, so it needs Awake to have
	/// run.
	/// </summary>
	public static void UpdateMoreApps () {
		
		pathMoreAppsXML = Path.Combine(Application.persistentDataPath, "moreapps.xml");

		if (Application.isEditor) {
			Debug.Log("NativeAPI.UpdateMoreApps: data path = " + pathMoreAppsXML);
		}
		
		// GetJar builds share the Android list. The list's URL is kept apart from the base, so a
		// later call, or DownloadMoreAppsXML, starts from the base again.
		if (me.target == NativeAPITarget.GetJar) {
			urlMoreAppsFile = urlMoreAppsXML + NativeAPITarget.Android.ToString().ToLower() + ".xml";
		}else{
			urlMoreAppsFile = urlMoreAppsXML + me.target.ToString().ToLower() + ".xml";
		}
		LogDebug("UpdateMoreApps: " + urlMoreAppsFile);
		
		// Clearing first means an unreadable cache leaves moreApps null until a download succeeds.
		moreApps = null;
		
		moreAppsUpdated = defaultDate;
		
		if (File.Exists(pathMoreAppsXML)) {
			try {
				moreApps = new MoreApps(File.ReadAllText(pathMoreAppsXML), false);
				moreAppsUpdated = File.GetLastWriteTime(pathMoreAppsXML);
			}
			catch (Exception e) {
				LogDebug("NativeAPI.UpdateMoreApps: load from cache error " + e.Message);
			}
		}
		
		try {
			// Abs makes a future write time count as aged as well; a cache written 30 hours ago
			// gives 1.25 days and starts a download.
			float moreAppsAge = Mathf.Abs((float)(DateTime.Now - moreAppsUpdated).TotalDays);
			if (!File.Exists(pathMoreAppsXML) || moreAppsAge > 1f) {	
				me.StartCoroutine(DownloadMoreApps());
			}
		}
		catch (Exception e) {
			LogDebug("NativeAPI.UpdateMoreApps: download error " + e.Message);
		}
	}

	/// <summary>
	/// Only a finished request with no error and at least one byte replaces moreApps and overwrites
	/// the cache file; an error is only logged, and the loaded list stays.
	/// </summary>
	public static IEnumerator DownloadMoreApps () {
		LogDebug("NativeAPI.DownloadMoreApps: Downloading " + pathMoreAppsXML + " from " + urlMoreAppsFile);
		using (WWW www = new WWW(urlMoreAppsFile)) {
			yield return www;
			if (www.isDone && string.IsNullOrEmpty(www.error)) {
				if (www.bytesDownloaded > 0) {
					moreApps = new MoreApps(www.text, false);
					// The new list is stamped with the current time, while moreAppsUpdated keeps
					// the earlier cache time.
					moreApps.updated = DateTime.Now;
					File.WriteAllText(pathMoreAppsXML, www.text);
				}
			}else if (!string.IsNullOrEmpty(www.error)) {
				LogDebug("nativeAPI.DownloadMoreApps: " + www.error);
			}
		}
	}
	
	/// <summary>
	/// Fetches the list for any target by spinning until the request is done, returning its text or
	/// an empty string on error.
	/// </summary>
	public static string DownloadMoreAppsXML (NativeAPITarget target) {
		string url = urlMoreAppsXML + target.ToString().ToLower() + ".xml";
		LogDebug("NativeAPI.DownloadMoreAppsXML: Downloading " + url);
		using (WWW www = new WWW(url)) {
			while (!www.isDone) {}
			if (string.IsNullOrEmpty(www.error)) {
				return www.text;
			}else{
				LogDebug("NativeAds.DownloadAdsXML: " + www.error);
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Starts one download coroutine for each icon that is missing or more than two days old; newer
	/// icons are kept.
	/// </summary>
	public static void UpdateAppsIcons (List<MoreApps_App> apps) {
		LogDebug("NativeAPI.DownloadMoreAppsIcons: downloading");
		foreach (MoreApps_App app in apps) {
			if (!File.Exists(app.pathIcon)) {
				LogDebug("NativeAPI.DownloadMoreApps: Downloading icon " + app.urlIcon);
				me.StartCoroutine(DownloadMoreAppsIcon(app.urlIcon, app.pathIcon));
			}else{
				float appAge = Mathf.Abs((float)(DateTime.Now - File.GetLastWriteTime(app.pathIcon)).TotalDays);
				if (appAge > 2f) {
					me.StartCoroutine(DownloadMoreAppsIcon(app.urlIcon, app.pathIcon));
				}else{
					LogDebug("NativeAPI.DownloadMoreApps: icon already exists " + app.urlIcon);
				}
			}
		}
	}
	
	/// <summary>
	/// LoadImageIntoTexture resizes the 4x4 texture to the downloaded image, which is saved as PNG
	/// before the texture is destroyed to free it.
	/// </summary>
	public static IEnumerator DownloadMoreAppsIcon (string url, string path) {
		using (WWW www = new WWW(url)) {
			yield return www;
			if (www.isDone && string.IsNullOrEmpty(www.error)) {
				Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				www.LoadImageIntoTexture(texture);
				File.WriteAllBytes(path, texture.EncodeToPNG());
				Destroy(texture);
			}
		}
	}
	
	#endregion
	
	#region Rate
	
	/// <summary>
	/// Google Play builds its store link from the bundle identifier rather than a configured URL; a
	/// target without a case falls back to urlAppGooglePlay.
	/// </summary>
	public static void RateApp (string source) {
		string url = string.Empty;
		switch (me.target) {
			case NativeAPITarget.GooglePlay:
				url = "https://play.google.com/store/apps/details?id=" + BundleInfo.bundleIdentifier;
			break;
			case NativeAPITarget.Amazon:
				url = me.urlAppAmazon;
			break;
			case NativeAPITarget.iOS:
				url = me.urlAppIOS;
			break;
			default:
				url = me.urlAppGooglePlay;
			break;
		}
		Application.OpenURL(url);
		LogClickRate(source);
	}
	
	#endregion
}

/// <summary>
/// Adds no members, so it behaves exactly like NativeAPI.
/// </summary>
public class NativeAPICustom : NativeAPI {
	// dummy class
}
