// Stand-in for the Easy Amazon Ads plugin: init succeeds; after it a banner shown and an interstitial cached report loaded, and a shown interstitial reports dismissed.
using System;
using UnityEngine;

public enum AmazonBannerSize { AUTO, SIZE_300x250, SIZE_728x90, SIZE_1024x50 }
public enum AmazonBannerPlacement { TOP_CENTER, BOTTOM_CENTER }

public class AmazonAdProperties
{
	public string adType;
	public bool canExpand, canPlayAudio, canPlayVideo;
}

public class EasyAmazonAdsManager : MonoBehaviour
{
	public static event Action<string> onInit;
	public static event Action<string> onFailedToInit;
	public static event Action<AmazonAdProperties> onBannerLoaded;
	public static event Action<string, string> onBannerFailedToLoad;
	public static event Action onBannerExpanded;
	public static event Action onBannerCollapsed;
	public static event Action<AmazonAdProperties> onInterstitialLoaded;
	public static event Action<string, string> onInterstitialFailedToLoad;
	public static event Action onInterstitialDismissed;

	public static AmazonBannerSize bannerSize;
	public static AmazonBannerPlacement bannerPlacement;
	public static bool isGeolocationEnabled;
	public static bool isFixedSize;

	static bool initialised, bannerShown, interstitialCached;

	// The plugin lives with its manager object, so a newly loaded manager starts uninitialised.
	void Awake() { initialised = bannerShown = interstitialCached = false; }

	/// <summary>
	/// appKey, isTesting and isLogging are ignored here, while the Amazon Mobile Ads SDK uses the
	/// key to identify the app and the flags to request test ads and to log.
	/// </summary>
	public static void Init(string appKey, AmazonBannerSize size, AmazonBannerPlacement placement, bool isTesting, bool isLogging)
	{
		bannerSize = size;
		bannerPlacement = placement;
		initialised = true;
		Debug.Log("Amazon ads: initialised");
		if (onInit != null) onInit("1.0");
	}

	public static void ShowBanner()
	{
		if (!initialised)
		{
			Debug.Log("Amazon ads: banner failed to load: not initialised");
			if (onBannerFailedToLoad != null) onBannerFailedToLoad("REQUEST_ERROR", "not initialised");
			return;
		}
		bannerShown = true;
		Debug.Log("Amazon ads: banner " + bannerSize + " shown at " + bannerPlacement + (isFixedSize ? ", fixed size" : ", scaled to width") + (isGeolocationEnabled ? ", geolocation on" : ""));
		if (onBannerLoaded != null) onBannerLoaded(new AmazonAdProperties { adType = "IMAGE_BANNER" });
	}

	public static void RefreshBanner()
	{
		if (bannerShown) ShowBanner();
		else Debug.Log("Amazon ads: no banner to refresh");
	}

	public static void HideBanner()
	{
		bannerShown = false;
		Debug.Log("Amazon ads: banner hidden");
	}

	public static void CacheInterstitial(bool option)
	{
		if (!initialised)
		{
			Debug.Log("Amazon ads: interstitial failed to load: not initialised");
			if (onInterstitialFailedToLoad != null) onInterstitialFailedToLoad("REQUEST_ERROR", "not initialised");
			return;
		}
		interstitialCached = true;
		Debug.Log("Amazon ads: interstitial cached");
		if (onInterstitialLoaded != null) onInterstitialLoaded(new AmazonAdProperties { adType = "INTERSTITIAL" });
	}

	public static void ShowInterstitial(bool option)
	{
		if (!interstitialCached)
		{
			Debug.Log("Amazon ads: no interstitial cached");
			return;
		}
		interstitialCached = false;
		// Dismissed is reported at once, while the real SDK keeps a full-screen ad up until the
		// user closes it.
		Debug.Log("Amazon ads: interstitial shown and dismissed");
		if (onInterstitialDismissed != null) onInterstitialDismissed();
	}
}
