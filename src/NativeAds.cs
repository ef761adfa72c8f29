/*
 * Serves banner and interstitial ads through a singleton that lives across scenes. Init picks
 * provider priority lists for the build target, then DownloadAds fills them from XML (built-in
 * text in debug builds, a per-target file otherwise) or from a single test provider; the download
 * paths lead to CreateAds, directly or through ParseAds. CreateAds starts each listed provider and
 * counts them. Each provider's callback adds its ad objects to the shared static queues and
 * reports to OnProviderReady; once every started provider has answered, Ready sorts the queues by
 * the lists, sets isReady and invokes onReady. The static Show and Hide methods then forward to
 * the queues, gated by isAdsEnabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;


/// <summary>
/// Only the per-platform ids are instance data, read through me; all other state is static, so a
/// second instance's Awake replaces me for every static method.
/// </summary>
public class NativeAds : MonoBehaviour
{
	/// <summary>
	/// Read by OnInterstitialDismissed to keep the banner hidden; nothing in this class sets it.
	/// </summary>
	public static bool isQuitting = false;
//non-static instance fields
	public NativeAdBannerPosition bannerPosition;

	//testProvider over-rides actual ad configuration
	public NativeAdProvider testProvider;
	/// <summary>
	/// Init sets this and testProvider to None when NativeAPI.me.isDebug is false.
	/// </summary>
	public NativeAdProvider errorProvider;

	public bool isChildDirected = true;

	/// <summary>
	/// Passed as the period to interstitialQueue.ShowPeriodic by ShowInterstitialPeriodic.
	/// </summary>
	public int periodicInterstitialPeriod = 5;
	public float autoShowInterstitialInterval = 2.0f;

	/// <summary>
	/// The GetCurrent getters below pick the Amazon or iOS variant of each id, or the Android one
	/// for any other target; the HideInInspector fields are not shown in the inspector.
	/// </summary>
	public string admobBannerIdAndroid;
	public string admobInterstitialIdAndroid;
	[HideInInspector]
	public string admobBannerIdAmazon;
	[HideInInspector]
	public string admobInterstitialIdAmazon;
	[HideInInspector]
	public string admobBannerIdIOS;
	[HideInInspector]
	public string admobInterstitialIdIOS;
	public List<string> admobTestDevices = 
		new List<string>(new string[] {"YOUR_ADMOB_TEST_DEVICE_ID"});

	/// <summary>
	/// DownloadAds and DownloadAdsXML append the lowercased target name and ".xml" to this base.
	/// </summary>
	private static string urlAdsXML = "http://data.ralvevel.example/ads/";
	/// <summary>
	/// DownloadAds parses this instead of downloading in debug builds. It shows the shape ParseAds
	/// reads: app elements whose id is a bundle id or "*", optional version children, and banner
	/// and interstitial lists of ad elements whose id names a NativeAdProvider.
	/// </summary>
	private static string testXML =
		"<?xml version=\"1.0\"?>\n" +
		"<apps>\n" +
		"    <app id=\"*\">\n" +
		"        <banner>\n" +
		"            <ad id=\"admob\" />\n" +
		"        </banner>\n" +
		"        <interstitial>\n" +
		"            <ad id=\"admob\" />\n" +
		"            <ad id=\"chartboost\" />\n" +
		"        </interstitial>\n" +
		"    </app>\n" +
		"    \n" +
		"    <app id=\"org.ralvevel.gravitysim\">\n" +
		"        <banner>\n" +
		"            <ad id=\"admob\" />\n" +
		"        </banner>\n" +
		"        <interstitial>\n" +
		"            <ad id=\"admob\" />\n" +
		"            <ad id=\"chartboost\" />\n" +
		"        </interstitial>\n" +
		"        \n" +
		"    </app>\n" +
		"</apps>\n";

	public string millennialBannerIdAndroid;
	public string millennialBannerIdAmazon;
	[HideInInspector]
	public string millennialBannerIdIOS;

	public string millennialInterstitialIdAndroid;
	public string millennialInterstitialIdAmazon;
	[HideInInspector]
	public string millennialInterstitialIdIOS;
	
	[HideInInspector]
	public string amazonAppKeyAndroid;
	[HideInInspector]
	public string amazonAppKeyAmazon;
	[HideInInspector]
	public string amazonAppKeyIOS;
	
	public string chartboostAppIdAndroid;
	public string chartboostAppSecretAndroid;
	public string chartboostAppIdAmazon;
	public string chartboostAppSecretAmazon;
	[HideInInspector]
	public string chartboostAppIdIOS;
	[HideInInspector]
	public string chartboostAppSecretIOS;

	[HideInInspector]
	public string startAppKey;
	
	[HideInInspector]
	public string appNextKey;
	
//static fields
	public static NativeAdBannerQueue bannerQueue = new NativeAdBannerQueue();
	public static NativeAdInterstitialQueue interstitialQueue = new NativeAdInterstitialQueue();

	/// <summary>
	/// On Amazon and GooglePlay targets Init points this at one of the shared static lists below,
	/// so when ParseAds clears and refills it, that static list changes as well.
	/// </summary>
	public static List<NativeAdProvider> bannerProviderPriority;

	public static List<NativeAdProvider> interstitialProviderPriority;
	
	/// <summary>
	/// The default GooglePlay order. CreateAds starts a provider only if one of the active lists
	/// names it, so StartApp here adds no queue entry.
	/// </summary>
	public static List<NativeAdProvider> playBannerProviderPriority = 
		new List<NativeAdProvider>(new NativeAdProvider[] 
		                           {
						                  NativeAdProvider.AdMob,
										  NativeAdProvider.StartApp,
										  NativeAdProvider.Millennial
		                              });
	
	public static List<NativeAdProvider> playInterstitialProviderPriority = 
		new List<NativeAdProvider>(new NativeAdProvider[] 
		                           {
						                  NativeAdProvider.AdMob,
										  NativeAdProvider.Chartboost,
										  NativeAdProvider.Millennial,
						                  NativeAdProvider.AppNext,
										  NativeAdProvider.StartApp
		                              });

	public static List<NativeAdProvider> amazonBannerProviderPriority = 
		new List<NativeAdProvider>(new NativeAdProvider[] 
		                           {
						                  NativeAdProvider.Millennial,
						                  NativeAdProvider.Amazon,
										  NativeAdProvider.StartApp
		                              });
	
	public static List<NativeAdProvider> amazonInterstitialProviderPriority = 
		new List<NativeAdProvider>(new NativeAdProvider[] 
		                           {
						                  NativeAdProvider.Chartboost,
										  NativeAdProvider.Millennial,
						                  NativeAdProvider.Amazon,						                  
						                  NativeAdProvider.AppNext,
										  NativeAdProvider.StartApp
		                              });


	/// <summary>
	/// adsInitialised is the number of providers CreateAds started and adsReady the number of
	/// answers so far; Ready runs when the two become equal.
	/// </summary>
	private static int adsInitialised = 0;
	private static int adsReady = 0;

	public static int maxRetries = 5; 
	public static int maxPriority = 99;
	
	/// <summary>
	/// Stored by Init and invoked by Ready.
	/// </summary>
	private static System.Action onReady;
	//attach to this only - used in mono script
	public static System.Action onAdExpanded;
	public static System.Action onAdCollapsed;

	/// <summary>
	/// Set by Ready; nothing in this class resets it.
	/// </summary>
	public static bool isReady = false;
	
	public static NativeAds me;

	/// <summary>
	/// Whether the banner was visible when an interstitial appeared, so OnInterstitialDismissed
	/// restores only a banner that was showing.
	/// </summary>
	private static bool bannerState = false;
	
	private static bool _isAdsEnabled = true;				
	/// <summary>
	/// The setter hides the banner before the field changes because HideBanner acts only while ads
	/// are enabled. Assigning the current value does nothing, and enabling does not show the
	/// banner.
	/// </summary>
	public static bool isAdsEnabled 
	{
		get {return _isAdsEnabled;}
		set 
		{
			if (_isAdsEnabled != value)
			{
				if (_isAdsEnabled && !value)
				{
					//about to be disabled
					NativeAds.HideBanner();
				}
				_isAdsEnabled = value;
			}
		}
	}


/// <summary>
/// Sets the static me that every static method reads, so Init must not run before this.
/// DontDestroyOnLoad keeps the object, and the DownloadAds coroutine it runs, alive across scene
/// loads.
/// </summary>
void Awake()
{
	me = this;
	DontDestroyOnLoad(gameObject);

}

	/// <summary>
	/// Amazon and iOS targets have their own ids; every other target, GooglePlay included, gets the
	/// Android id. The getters that follow use the same pattern.
	/// </summary>
	private static string GetCurrentMillennialBannerId()
	{
		if (NativeAPI.me.target == NativeAPITarget.Amazon)
		{
			return NativeAds.me.millennialBannerIdAmazon;	
		}
		else if (NativeAPI.me.target == NativeAPITarget.iOS)
		{
			return NativeAds.me.millennialBannerIdIOS;	
		}
		else
		{
			return NativeAds.me.millennialBannerIdAndroid;
		}
	}

	private static string GetCurrentMillennialInterstitialId()
	{
		if (NativeAPI.me.target == NativeAPITarget.Amazon)
		{
			return NativeAds.me.millennialInterstitialIdAmazon;	
		}
		else if (NativeAPI.me.target == NativeAPITarget.iOS)
		{
			return NativeAds.me.millennialInterstitialIdIOS;	
		}
		else
		{
			return NativeAds.me.millennialInterstitialIdAndroid;
		}
	}
	
	private static string GetCurrentChartboostAppId()
	{
		if (NativeAPI.me.target == NativeAPITarget.Amazon)
		{
			return NativeAds.me.chartboostAppIdAmazon;
		}
		else if (NativeAPI.me.target == NativeAPITarget.iOS)
		{
			return NativeAds.me.chartboostAppIdIOS;	
		}
		else
		{
			return NativeAds.me.chartboostAppIdAndroid;
		}
	}

	private static string GetCurrentChartboostAppSecret()
	{
		if (NativeAPI.me.target == NativeAPITarget.Amazon)
		{
			return NativeAds.me.chartboostAppSecretAmazon;
		}
		else if (NativeAPI.me.target == NativeAPITarget.iOS)
		{
			return NativeAds.me.chartboostAppSecretIOS;	
		}
		else
		{
			return NativeAds.me.chartboostAppSecretAndroid;
		}
	}

	private static string GetCurrentAdmobBannerId()
	{
		if (NativeAPI.me.target == NativeAPITarget.Amazon)
		{
			return NativeAds.me.admobBannerIdAmazon;
		}
		else if (NativeAPI.me.target == NativeAPITarget.iOS)
		{
			return NativeAds.me.admobBannerIdIOS;	
		}
		else
		{
			return NativeAds.me.admobBannerIdAndroid;
		}
	}

	private static string GetCurrentAdmobInterstitialId()
	{
		if (NativeAPI.me.target == NativeAPITarget.Amazon)
		{
			return NativeAds.me.admobInterstitialIdAmazon;
		}
		else if (NativeAPI.me.target == NativeAPITarget.iOS)
		{
			return NativeAds.me.admobInterstitialIdIOS;	
		}
		else
		{
			return NativeAds.me.admobInterstitialIdAndroid;
		}
	}

	private static string GetCurrentAmazonAppKey()
	{
		if (NativeAPI.me.target == NativeAPITarget.Amazon)
		{
			return NativeAds.me.amazonAppKeyAmazon;
		}
		else if (NativeAPI.me.target == NativeAPITarget.iOS)
		{
			return NativeAds.me.amazonAppKeyIOS;	
		}
		else
		{
			return NativeAds.me.amazonAppKeyAndroid;
		}
	}

	/// <summary>
	/// While ads are disabled this returns before storing onReady, so isReady stays false and the
	/// callback never runs. A later call replaces the stored onReady.
	/// </summary>
	public static void Init(System.Action onReady = null)
	{
		if (NativeAds.isAdsEnabled == false)
		{
			return;
		}

		NativeAds.onReady = onReady;
	
		// Only the Amazon and GooglePlay targets pick a built-in list here. Any other target
		// keeps whatever lists were assigned before.
		if (NativeAPI.me.target == NativeAPITarget.Amazon)
		{
			bannerProviderPriority = amazonBannerProviderPriority;
			interstitialProviderPriority = amazonInterstitialProviderPriority;
		}
		else if (NativeAPI.me.target == NativeAPITarget.GooglePlay)
		{
			bannerProviderPriority = playBannerProviderPriority;
			interstitialProviderPriority = playInterstitialProviderPriority;
		}
		
		// Test and error providers take effect only in debug builds.
		if (NativeAPI.me.isDebug == false)
		{
			me.errorProvider = NativeAdProvider.None;
			me.testProvider = NativeAdProvider.None;
		}

		// Without ads, Ready still runs on the empty queues, so the onReady callback still comes.
		if (NativeAPI.me.hasAds == true)
		{
			me.StartCoroutine(DownloadAds());
		}
		else
		{
			Ready ();
		}
	}

	/// <summary>
	/// A provider is started only if a priority list names it and no other test provider is set.
	/// Example: with the Amazon lists and no test provider, Millennial, Amazon and Chartboost are
	/// started, so adsInitialised is 3. AdMob is excluded by the target check, and StartApp and
	/// AppNext are never started here, so they get no queue entries.
	/// </summary>
	private static void CreateAds()
	{
		bool isAdmobUsed = ((bannerProviderPriority.Contains(NativeAdProvider.AdMob) == true) ||
							(interstitialProviderPriority.Contains(NativeAdProvider.AdMob))) &&
							((me.testProvider == NativeAdProvider.None) ||
							 (me.testProvider == NativeAdProvider.AdMob));
		bool isAmazonUsed = ((bannerProviderPriority.Contains(NativeAdProvider.Amazon) == true) ||
							 (interstitialProviderPriority.Contains(NativeAdProvider.Amazon))) &&
							((me.testProvider == NativeAdProvider.None) ||
							 (me.testProvider == NativeAdProvider.Amazon));
		bool isChartboostUsed = ((bannerProviderPriority.Contains(NativeAdProvider.Chartboost) == true) ||
								 (interstitialProviderPriority.Contains(NativeAdProvider.Chartboost))) &&
								((me.testProvider == NativeAdProvider.None) ||
								 (me.testProvider == NativeAdProvider.Chartboost));
		
		bool isMillennialUsed = ((bannerProviderPriority.Contains(NativeAdProvider.Millennial) == true) ||
								 (interstitialProviderPriority.Contains(NativeAdProvider.Millennial))) &&
								((me.testProvider == NativeAdProvider.None) ||
								 (me.testProvider == NativeAdProvider.Millennial));
		
							 
		// On the Amazon target AdMob is never started, even when a list or the test provider names
		// it.
		if (NativeAPI.me.target == NativeAPITarget.Amazon)
		{
			isAdmobUsed = false;
		}
		
		// The count is finished before any provider starts, so a callback that answers at once
		// cannot make adsReady equal adsInitialised early.
		adsInitialised = 0;
		adsReady = 0;
		if (isAdmobUsed == true) {adsInitialised++;}
		if (isAmazonUsed == true) {adsInitialised++;}
		if (isMillennialUsed == true) {adsInitialised++;}
		if (isChartboostUsed == true) {adsInitialised++;}


		if (isAdmobUsed == true)
		{
			NativeAPI.LogDebug ("NativeAds.Init: initialising Admob");
			// The callback adds ad objects even when success is false, passing the flag on, so
			// every started provider gets its queue entries either way.
			NativeAdAdmobBanner.Init(GetCurrentAdmobBannerId (), GetCurrentAdmobInterstitialId (), 
				(bool success) =>
			
			{
				NativeAPI.LogDebug ("NativeAds.Init: Admob initialised " + success.ToString ());
				bannerQueue.Add (new NativeAdAdmobBanner (success));
				interstitialQueue.Add (new NativeAdAdmobInterstitial (success));
				OnProviderReady(NativeAdProvider.AdMob, success);
			});
		}
		
		if (isChartboostUsed == true)
		{
			NativeAPI.LogDebug ("NativeAds.Init: initialising Chartboost");
			// Chartboost adds an interstitial entry only, with no banner.
			NativeAdChartboostInterstitial.Init(GetCurrentChartboostAppId (), GetCurrentChartboostAppSecret (),
				(bool success) =>
				
			{
				NativeAPI.LogDebug ("NativeAds.Init: Chartboost initialised " + success.ToString ());
				interstitialQueue.Add (new NativeAdChartboostInterstitial (success));
				OnProviderReady(NativeAdProvider.Chartboost, success);
			});
		}
		
		if (isMillennialUsed == true)
		{
			NativeAPI.LogDebug ("NativeAds.Init: initialising Millennial ads");
			NativeAdMillennialBanner.Init(GetCurrentMillennialBannerId (), GetCurrentMillennialInterstitialId (),
				(bool success) =>
				
			{
				NativeAPI.LogDebug ("NativeAds.Init: Millennial ads initialised " + success.ToString ());
				bannerQueue.Add (new NativeAdMillennialBanner (success));
				interstitialQueue.Add (new NativeAdMillennialInterstitial(success));
				OnProviderReady(NativeAdProvider.Millennial, success);
			});
		}

		// No ad class serves Amazon, so it answers at once as not initialised and the count is
		// still reached.
		if (isAmazonUsed == true)
		{
			OnProviderReady(NativeAdProvider.Amazon, false);
		}

		if (adsInitialised == 0)
		{
			NativeAPI.LogDebug ("NativeAds.CreateAds: No ads initialised");
			// No provider will answer, so Ready runs now; otherwise the answer that completes the
			// count runs it.
			Ready();
		}
		else
		{
			NativeAPI.LogDebug ("NativeAds.CreateAds: " + adsInitialised + " ads initialised");
		}
	}

	/// <summary>
	/// A failure counts the same as a success, so a provider that fails does not hold back Ready.
	/// With three started providers, Ready runs on the third answer.
	/// </summary>
	private static void OnProviderReady(NativeAdProvider provider, bool success)
	{
		NativeAPI.LogDebug ("NativeAds.OnProviderReady: " + provider.ToString () + " = " + success);		
		adsReady ++;
		
		if (adsReady == adsInitialised)
		{
			Ready ();
		}
	}

	/// <summary>
	/// Sorts before setting isReady, so code that checks isReady finds the queues already in
	/// priority order.
	/// </summary>
	private static void Ready()
	{
		NativeAPI.LogDebug ("NativeAds.Ready: Ready");
		Sort ();
		
		isReady = true;
		if (onReady != null)
		{
			NativeAPI.LogDebug ("NativeAds.Ready: Executing callback");
			onReady.Invoke();
		}
		else
		{
			NativeAPI.LogDebug ("NativeAds.Ready: No callback");
		}
	}

	/// <summary>
	/// Orders the queues by the priority lists as they stand after parsing or after the
	/// test-provider override.
	/// </summary>
	private static void Sort()
	{
		bannerQueue.Sort (bannerProviderPriority);
		interstitialQueue.Sort (interstitialProviderPriority);
	}

	/// <summary>
	/// With a test provider, both lists become that single provider. Otherwise debug builds parse
	/// testXML and other builds fetch the per-target file. A download with no bytes or with an
	/// error keeps the lists Init picked and goes straight to CreateAds.
	/// </summary>
	public static IEnumerator DownloadAds()
	{
		if (me.testProvider == NativeAdProvider.None)
		{
			if (NativeAPI.me.isDebug == true)
			{
				NativeAPI.LogDebug("NativeAds.DownloadAds: Using text XML");
				ParseAds(testXML, 
				         bannerProviderPriority, interstitialProviderPriority);
			}
			else
			{
				NativeAPI.LogView("NativeAds.DownloadAds: download ad configuration");
				// The file name is the target name lowercased, e.g. GooglePlay gives
				// "googleplay.xml" under urlAdsXML.
				string adsXML = urlAdsXML + NativeAPI.me.target.ToString().ToLower() + ".xml";
				
				NativeAPI.LogDebug("NativeAds.DownloadAds: Downloading from " + adsXML);
				
				using (WWW www = new WWW(adsXML))
				{
					// Suspends the coroutine until the request finishes.
					yield return www;
					
					if (www.isDone && string.IsNullOrEmpty (www.error))
					{
						if (www.bytesDownloaded > 0)
						{	
							ParseAds(www.text, 
							         bannerProviderPriority, interstitialProviderPriority);
						}
						else
						{
							CreateAds ();
						}
					}
					else if (string.IsNullOrEmpty (www.error) == false)
					{
						NativeAPI.LogDebug ("NativeAds.DownloadAds: " + www.error);
						CreateAds ();
					}
				}
			}
		}
		else
		{
			// New lists are built here, so the shared built-in lists are left unchanged.
			bannerProviderPriority = new List<NativeAdProvider>(new NativeAdProvider[1]{me.testProvider});
			interstitialProviderPriority = new List<NativeAdProvider>(new NativeAdProvider[1]{me.testProvider});
			
			CreateAds (); 
		}
	}

	//download ads for the given target platform, that platform is probably not
	//the actual platform
	public static string DownloadAdsXML(NativeAPITarget target)
	{
		// Waits by looping on isDone rather than yielding, so the calling thread is held until the
		// request ends. Returns the text, or an empty string when the request reports an error.
		string adsXML = urlAdsXML + target.ToString().ToLower() + ".xml";
		NativeAPI.LogDebug("NativeAds.DownloadAdsXML: Downloading from " + urlAdsXML);
		
		using (WWW www = new WWW(adsXML))
		{
			while (www.isDone == false) {}
			
			if (string.IsNullOrEmpty(www.error) == true)
			{
				return www.text;
			}
			else
			{
				NativeAPI.LogDebug("NativeAds.DownloadAdsXML: " + www.error);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Commas count as dots, so "1,2" compares as 1.2. System.Version compares each part as a
	/// number, so "1.10" is newer than "1.9", and "1.2" comes before "1.2.0". A string
	/// System.Version cannot read throws, and ParseAds catches that.
	/// </summary>
	public static int CompareVersions(string strA, string strB)
	{
		System.Version a = new System.Version(strA.Replace(",", "."));
		System.Version b = new System.Version(strB.Replace(",", "."));
		
		return a.CompareTo(b);
	}
	
	/// <summary>
	/// Clears and refills the lists it is given; called from DownloadAds, these are the live
	/// priority lists. With isValidating true it only parses and returns valid. Otherwise CreateAds
	/// runs whether or not parsing worked.
	/// </summary>
	public static bool ParseAds(string text, 
	                             List<NativeAdProvider> bannerPriority,
	                             List<NativeAdProvider> interstitialPriority,
	                             bool isValidating = false)
	{
		NativeAPI.LogDebug("NativeAds.ParseAds");

		bool valid = true;
		// The lists as they came, put back when the document cannot be read.
		List<NativeAdProvider> lastBanners = new List<NativeAdProvider>(bannerPriority);
		List<NativeAdProvider> lastInterstitials = new List<NativeAdProvider>(interstitialPriority);
		
		try
		{
			XmlDocument xml = new XmlDocument();
			// With no resolver, external entities and DTDs are not fetched while the text loads.
			xml.XmlResolver = null;
			xml.LoadXml(text);
			
			List<string> banners = new List<string>();
			List<string> interstitials = new List<string>();
			
			//find the best matching app id/ version 			
			//priority - closest matching id, closest matching version number
			//general approach is to match the MOST specific then choose the most 
			//specific version
			XmlNode bestApp = null;
			// "default" means no version child has matched yet.
			string bestVersion = "default";
			// An app entry matches if its lowercased id is "*" or equals the lowercased
			// BundleInfo.bundleIdentifier. The first matching app becomes bestApp, and a version
			// child of a matching app can replace it; this app's own entry replaces a wildcard
			// found before it, and a wildcard after it is passed over.
			bool isOwnAppFound = false;
			foreach (XmlNode appNode in xml.GetElementsByTagName ("app"))
			{
				//child nodes, and the best version number match
				string appId = XMLData.ReadString(appNode.Attributes["id"]).ToLower();
				bool isOwnApp = appId == BundleInfo.bundleIdentifier.ToLower();
				
				//check if the app is a wild card
				if ((appId == "*" && !isOwnAppFound) || isOwnApp)
				{
					// valid follows the last app used: true for "*", false for an exact bundle
					// id.
					valid = appId == "*";
					
					// Each matching app empties the lists; entries are added only afterwards, from
					// bestApp.
					bannerPriority.Clear ();
					interstitialPriority.Clear ();

					// A repeated matching entry, such as a second "*" before the own id or a
					// second own id, does not reset bestApp, but its version children still
					// compete with the best version so far.
					if ((bestApp == null) || (isOwnApp && !isOwnAppFound))
					{
						bestApp = appNode;
						bestVersion = "default";
					}
					isOwnAppFound = isOwnAppFound || isOwnApp;
					
					//go through its children and find the version with the greatest
					//version match
					foreach (XmlNode child in appNode.ChildNodes)
					{
						if (child.Name.ToLower() == "version")
						{
							// Example: bundle version 2.1 with version children 1.0, 2.0 and 3.0
							// picks 2.0, since 3.0 is newer than the bundle and 1.0 loses to 2.0.
							// A version node chosen as bestApp is read for banner and interstitial
							// children the same way as an app.
							string test = XMLData.ReadString (child.Attributes["id"]).ToLower ();
							//version must be smaller than the bundle version
							if (CompareVersions(test, BundleInfo.bundleVersion) <= 0)
							{
								//and larger than the currently matching version
								if ((bestVersion == "default") || (CompareVersions(test, bestVersion) > 0))
								{
									bestVersion = test;
									bestApp = child;
								}
							}
						}
					}
				}	
			}

			// If no app matched, bestApp is null, reading its children below throws, and the catch
			// puts the original lists back with valid false.
			NativeAPI.LogDebug (string.Format ("NativeAds.ParseAds: Using version {0} for {1}", bestVersion, BundleInfo.bundleIdentifier));

			//parse the ids
			foreach (XmlNode adType in bestApp.ChildNodes)
			{
				if (adType.Name.ToLower() == "banner")
				{
					foreach (XmlNode child in adType.ChildNodes)
					{
						NativeAdProvider provider = NativeAdProvider.None;
						// Names match NativeAdProvider members ignoring case. Unknown names are
						// logged and skipped, a repeated name is added again, and "none" adds
						// NativeAdProvider.None.
						string id = XMLData.ReadString (child.Attributes["id"]).ToLower ();
						if (TryParseEnum<NativeAdProvider>(id, false, out provider) == true)
						{
							banners.Add(provider.ToString ());
							bannerPriority.Add (provider);
						}
						else
						{
							NativeAPI.LogDebug("NativeAds.ParseAds: Unrecognised banner ad provider " + id);
						}
					}
				}
				else if (adType.Name.ToLower() == "interstitial")
				{
					foreach (XmlNode child in adType.ChildNodes)
					{
						NativeAdProvider provider = NativeAdProvider.None;
						string id = XMLData.ReadString (child.Attributes["id"]).ToLower ();
						if (TryParseEnum<NativeAdProvider>(id, false, out provider) == true)
						{
							interstitials.Add(provider.ToString ());
							interstitialPriority.Add (provider);
						}
						else
						{
							NativeAPI.LogDebug("NativeAds.ParseAds: Unrecognised interstitial ad provider " + id);
						}
					}
				}
			}
			
			NativeAPI.LogDebug("NativeAds.ParseAd: Success, banners [" + string.Join (", ", banners.ToArray()) + "], interstitails [" +
						string.Join (", ", interstitials.ToArray()) + "]");
		}
		catch (System.Exception ex)
		{
			// Any failure, whether unreadable XML, a version string System.Version rejects or no
			// matching app, restores the lists copied at the start.
			NativeAPI.LogDebug("NativeAds.ParseAds: Error processing XML " + ex.ToString ());
			valid = false;
			bannerPriority.Clear ();
			bannerPriority.AddRange (lastBanners);
			interstitialPriority.Clear ();
			interstitialPriority.AddRange (lastInterstitials);
		}
		
		// After a failed parse this runs with the restored lists.
		if (isValidating == false)
		{			
			CreateAds();
		}
		
		
		return valid;
	}

	/// <summary>
	/// Matches whole member names only, so a numeric string such as "1" is not accepted. On a miss
	/// the method returns false and value is the first entry from Enum.GetValues.
	/// </summary>
	private static bool TryParseEnum<T>(string str, bool caseSensitive, out T value) where T : struct
	{
		if (!typeof(T).IsEnum)
		{			
			throw new System.ArgumentException("Type parameter must be an enum");
		}
		
		System.String[] names = System.Enum.GetNames(typeof(T));
		value = ((T[])(System.Enum.GetValues(typeof(T))))[0];
		
		foreach (System.String name in names)
		{
			if (System.String.Equals(name, str, caseSensitive == false ? System.StringComparison.OrdinalIgnoreCase : System.StringComparison.Ordinal))
			{
				value = (T)System.Enum.Parse(typeof(T), name);				
				return true;
			}
		}
		return false;
	}	


	/// <summary>
	/// Records visibility before hiding, so a banner that was hidden already stays hidden after
	/// dismissal.
	/// </summary>
	public static void OnInterstitialDisplayed()
	{
		bannerState = bannerQueue.isVisible;
		bannerQueue.Hide ();
	}

	public static void OnInterstitialDismissed()
	{
		//don't re-show the banner if the app is quitting
		//it that's the case the app could be backgrounding, which is not a currently
		//good way to hide the banner
		if ((bannerState == true) && (NativeAds.isQuitting == false))
		{
			bannerQueue.Show ();	
		}
	}

	public static void ShowBanner()
	{
		//after detecting a quit event, this is not 
		//being called because quitting can
		//actually be foregrounding the app
		NativeAPI.LogDebug ("NativeAds.ShowBanner");
		if (NativeAds.isAdsEnabled == true)
		{
			bannerQueue.Show ();
		}
	}

	public static void HideBanner()
	{
		NativeAPI.LogDebug ("NativeAds.HideBanner");
		if (NativeAds.isAdsEnabled == true)
		{
			bannerQueue.Hide ();
		}
	}

	/// <summary>
	/// While ads are disabled onComplete gets false at once; otherwise the queue decides when to
	/// call it and with what result.
	/// </summary>
	public static void ShowInterstitial(System.Action<bool> onComplete = null)
	{
		if (NativeAds.isAdsEnabled == true)
		{		
			interstitialQueue.Show (onComplete);
		}
		else
		{
			if (onComplete != null)
			{
				onComplete (false);
			}
		}
	}

	//force show an interstitial after every X times
	public static void ShowInterstitialPeriodic(System.Action<bool> onComplete = null)
	{
		// The period comes from periodicInterstitialPeriod on me. With ads disabled nothing shows
		// and onComplete gets false, as in ShowInterstitial.
		if (NativeAds.isAdsEnabled == true)
		{
			interstitialQueue.ShowPeriodic(me.periodicInterstitialPeriod, onComplete);
		}
		else if (onComplete != null)
		{
			onComplete (false);
		}
	}

	public static void ShowInterstitialAtInterval(System.Action<bool> onComplete = null)
	{
		if (NativeAds.isAdsEnabled == true)
		{
			interstitialQueue.ShowInterstitialAtInterval(onComplete);
		}
		else if (onComplete != null)
		{
			// When ads are disabled, onComplete gets false at once.
			onComplete (false);
		}
	}
		
	/// <summary>
	/// No callback is passed, so the caller is not told whether caching worked; nothing happens
	/// while ads are disabled.
	/// </summary>
	public static void CacheInterstitial()
	{
		if (NativeAds.isAdsEnabled == true)
		{
			interstitialQueue.Cache (null);
		}
	}

	/// <summary>
	/// Unlike assigning isAdsEnabled directly, this logs the change. Disabling hides the banner
	/// through the setter before the flag drops, and then again directly on the queue.
	/// </summary>
	public static void SetAdsEnabled(bool value)
	{
		NativeAPI.LogDebug ("NativeAds.SetAdsEnabled: " + value);
		if (value != NativeAds.isAdsEnabled)
		{
			NativeAds.isAdsEnabled = value;
			if (NativeAds.isAdsEnabled == false)
			{
				bannerQueue.Hide ();
			}
		}
	}
}
