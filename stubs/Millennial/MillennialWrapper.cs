// Stand-in for the Millennial Media wrapper: init succeeds; a banner shown and an interstitial cached report loaded when their placement id is set, and a shown interstitial reports dismissed.
using System;
using UnityEngine;

public enum MillennialBannerPlacement { TopCenter }

public static class MillennialWrapper
{
	public static event Action<string> onInit;
	public static event Action<string> onFailedToInit;
	public static event Action onBannerLoaded;
	public static event Action<string> onBannerFailedToLoad;
	public static event Action onInterstitialLoaded;
	public static event Action<string> onInterstitialFailedToLoad;
	public static event Action onInterstitialDismissed;

	static string bannerId, interstitialId;
	static MillennialBannerPlacement placement;
	static bool initialised, interstitialCached;

	public static void Init(string bannerId, string interstitialId, MillennialBannerPlacement placement, bool isTesting, bool isLogging)
	{
		MillennialWrapper.bannerId = bannerId;
		MillennialWrapper.interstitialId = interstitialId;
		MillennialWrapper.placement = placement;
		initialised = true;
		Debug.Log("Millennial: initialised");
		if (onInit != null) onInit("1.0");
	}

	public static void ShowBanner()
	{
		if (!initialised || string.IsNullOrEmpty(bannerId))
		{
			Debug.Log("Millennial: banner failed to load: no banner placement");
			if (onBannerFailedToLoad != null) onBannerFailedToLoad("no banner placement");
			return;
		}
		Debug.Log("Millennial: banner " + bannerId + " shown at " + placement);
		if (onBannerLoaded != null) onBannerLoaded();
	}

	public static void HideBanner()
	{
		Debug.Log("Millennial: banner hidden");
	}

	public static void CacheInterstitial(bool option)
	{
		if (!initialised || string.IsNullOrEmpty(interstitialId))
		{
			Debug.Log("Millennial: interstitial failed to load: no interstitial placement");
			if (onInterstitialFailedToLoad != null) onInterstitialFailedToLoad("no interstitial placement");
			return;
		}
		// Loaded and dismissed fire inside these calls here, whereas the real SDK reports a load
		// once the ad has downloaded and a dismissal once the user closes the ad.
		interstitialCached = true;
		Debug.Log("Millennial: interstitial " + interstitialId + " cached");
		if (onInterstitialLoaded != null) onInterstitialLoaded();
	}

	public static void ShowInterstitial(bool option)
	{
		if (!interstitialCached)
		{
			Debug.Log("Millennial: no interstitial cached");
			return;
		}
		interstitialCached = false;
		Debug.Log("Millennial: interstitial " + interstitialId + " shown and dismissed");
		if (onInterstitialDismissed != null) onInterstitialDismissed();
	}
}
