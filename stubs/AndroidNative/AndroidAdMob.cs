// Stand-in for the Android native plugin's AdMob controller: a banner shown reports loaded when a banner unit id is set; an interstitial loaded reports loaded when its unit id is set, and shown reports closed.
using System;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner
{
	public Action<GoogleMobileAdBanner> OnLoadedAction;
	public Action<GoogleMobileAdBanner> OnFailedLoadingAction;
	public bool ShowOnLoad = true;
	public bool IsOnScreen;

	readonly string unitId;
	readonly TextAnchor anchor;
	readonly GADBannerSize size;

	public GoogleMobileAdBanner(string unitId, TextAnchor anchor, GADBannerSize size)
	{
		this.unitId = unitId;
		this.anchor = anchor;
		this.size = size;
	}

	public void Show()
	{
		if (IsOnScreen) return;
		// The banner counts as loaded as soon as a unit id is set, while AdMob requests it over
		// the network and can fail to fill it.
		if (string.IsNullOrEmpty(unitId))
		{
			Debug.Log("AdMob: banner failed to load: no banner unit id");
			if (OnFailedLoadingAction != null) OnFailedLoadingAction(this);
			return;
		}
		IsOnScreen = true;
		Debug.Log("AdMob: " + size + " banner " + unitId + " shown at " + anchor);
		if (OnLoadedAction != null) OnLoadedAction(this);
	}

	public void Hide()
	{
		if (!IsOnScreen) return;
		IsOnScreen = false;
		Debug.Log("AdMob: banner hidden");
	}
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController>
{
	public event Action OnInterstitialLoaded;
	public event Action OnInterstitialFailedLoading;
	public event Action OnInterstitialClosed;

	string bannerUnitId, interstitialUnitId;
	bool interstitialLoaded;

	public void Init(string bannersUnitId, string interstitialUnitId)
	{
		bannerUnitId = bannersUnitId;
		this.interstitialUnitId = interstitialUnitId;
		Debug.Log("AdMob: initialised");
	}

	public void TagForChildDirectedTreatment(bool tag)
	{
		Debug.Log("AdMob: child-directed " + tag);
	}

	public void AddTestDevices(params string[] ids)
	{
		Debug.Log("AdMob: test devices " + string.Join(", ", ids));
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		return new GoogleMobileAdBanner(bannerUnitId, anchor, size);
	}

	public void LoadInterstitialAd()
	{
		if (string.IsNullOrEmpty(interstitialUnitId))
		{
			Debug.Log("AdMob: interstitial failed to load: no interstitial unit id");
			if (OnInterstitialFailedLoading != null) OnInterstitialFailedLoading();
			return;
		}
		interstitialLoaded = true;
		Debug.Log("AdMob: interstitial " + interstitialUnitId + " loaded");
		if (OnInterstitialLoaded != null) OnInterstitialLoaded();
	}

	public void ShowInterstitialAd()
	{
		if (!interstitialLoaded)
		{
			Debug.Log("AdMob: no interstitial loaded");
			return;
		}
		interstitialLoaded = false;
		// Closed is reported at once, while a real interstitial stays on screen until the user
		// closes it.
		Debug.Log("AdMob: interstitial " + interstitialUnitId + " shown and closed");
		if (OnInterstitialClosed != null) OnInterstitialClosed();
	}
}
