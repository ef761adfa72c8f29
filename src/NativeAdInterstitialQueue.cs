/*
 * Holds interstitials in priority order and spreads calls over them. Cache asks each enabled,
 * uncached ad to load and keeps one pending onCached callback, which OnResponseReceived fires once
 * every ad has responded or is disabled. Show plays the first enabled ad that has one cached.
 * ShowPeriodic and ShowInterstitialAtInterval gate Show by a call count or elapsed time, kept in
 * static fields shared by all queues.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 0067

public class NativeAdInterstitialQueue {
	public List<NativeAdInterstitial> ads = new List<NativeAdInterstitial>();

	public Action onAllAdsResponded;

	Action onCached = null;
	/// <summary>
	/// A new call replaces any pending onCached. If no ad needed loading, the callback runs at
	/// once; otherwise it waits for OnResponseReceived.
	/// </summary>
	public virtual void Cache (Action onCached = null) {
		this.onCached = onCached;
		int dontCall = 0;
		foreach (NativeAdInterstitial ad in ads) {
			if (ad.isEnabled && !ad.isCached) {
				ad.Cache();
				dontCall++;
			}
		}

		if (dontCall == 0) {
			if (onCached != null) {
				onCached ();
			}
			this.onCached = null;
		}
	}

	public virtual void OnResponseReceived () {
		if (onCached != null) {
			int enabledResponses = 0;
			foreach (NativeAdInterstitial ad in ads) {
				// Because && binds tighter than ||, an ad counts when it has any response or is
				// disabled. The callback fires when this count equals ads.Count.
				if (ad.isEnabled && 
				    ad.responses > 0 || !ad.isEnabled) {
					enabledResponses++;
				}
			}
			NativeAPI.LogDebug ("NativeAdInterstitialQueue.OnResponseReceived: onCached is not null: " + enabledResponses + " of " + ads.Count );

			if (enabledResponses == ads.Count) {
				NativeAPI.LogDebug ("NativeAdInterstitialQueue.OnResponseReceived: calling onCached");
				onCached ();
				onCached = null;
			}
		} else {
			NativeAPI.LogDebug ("NativeAdInterstitialQueue.OnResponseReceived: onCached is null");
		}
	}

	public NativeAdInterstitial Add (NativeAdInterstitial ad) {
		ad.queue = this;
		ads.Add (ad);
		return ad;
	}
	
	/// <summary>
	/// Every ad first gets maxPriority, then ads found in providers get 0, 1, 2 in list order. For
	/// example, providers [B, A] with ads A, B, C gives B=0, A=1, C=maxPriority. Only the first ad
	/// per provider is ranked, and OrderBy is stable, so unlisted ads keep their order.
	/// </summary>
	public void Sort (List<NativeAdProvider> providers) {
		foreach (NativeAdInterstitial ad in ads) {
			if (ad.provider == NativeAdProvider.None) {
				Debug.LogError ("NativeAdInterstitialQueue.Sort: provider required for interstitial " + ad.ToString());
			}
			ad.priority = NativeAds.maxPriority;
		}

		int order = 0;
		List<string> sortOrder = new List<string>();

		foreach (NativeAdProvider provider in providers) {
			NativeAdInterstitial ad = ads.Find (delegate(NativeAdInterstitial a) {
				return a.provider == provider;
			});

			if (ad != null) {
				sortOrder.Add (provider.ToString() + " (" + ad.isEnabled.ToString() + ")");
				ad.priority = order++;
			}
		}

		NativeAPI.LogDebug ("NativeAdInterstitialQueue.Sort: order = " + string.Join(", ", sortOrder.ToArray ()));

		ads = ads.OrderBy(a => a.priority).ToList();
	}

	public bool isCached {
		get {
			foreach (NativeAdInterstitial ad in ads) {
				if (ad.isEnabled && ad.isCached) {
					return true;
				}
			}
			return false;
		}
	}

	public void Show (Action<bool> onComplete) {
		NativeAPI.LogDebug ("NativeAdInterstitialQueue.Show");
		foreach (NativeAdInterstitial ad in ads) {
			if (ad.isEnabled && ad.Show(onComplete)) {
				return;
			}
		}
		NativeAPI.LogDebug ("NativeAdInterstitialQueue.Show: no ads active");
		if (onComplete != null) {
			onComplete (false);
		}
	}

	/// <summary>
	/// Starts high so the first ShowPeriodic call shows at once for any period up to 1000. A
	/// successful show by either method resets it to 0, so with period 3 the next two calls return
	/// false and the third shows.
	/// </summary>
	static int interstitialPeriodCount = 999;
	public void ShowPeriodic (int interstitialPeriod, Action<bool> onComplete) {
		interstitialPeriodCount ++;
		
		NativeAPI.LogDebug ("NativeAdInterstitialQueue.ShowPeriodic: " + interstitialPeriodCount);
		if (interstitialPeriodCount >= interstitialPeriod) {
			NativeAPI.LogDebug ("NativeAdInterstitialQueue.ShowPeriodic: showing now");
			Show(delegate(bool result) {
				if (result) {
					lastShowedTime = Time.time;
					interstitialPeriodCount = 0;
				}
				if (onComplete != null) {
					onComplete (result);
				}
			});
		} else {
			if (onComplete != null) {
				onComplete (false);
			}
		}
	}

	static float lastShowedTime = 0;
	public void ShowInterstitialAtInterval (Action<bool> onComplete) {
		NativeAPI.LogDebug ("NativeAdInterstitialQueue.ShowInterstitialAtInterval: " + (Time.time - lastShowedTime).ToString());
		// A lastShowedTime of 0 means no successful show yet, so the first call shows whatever
		// Time.time is.
		if (Time.time - lastShowedTime > NativeAds.me.autoShowInterstitialInterval || lastShowedTime == 0) {
			NativeAPI.LogDebug ("NativeAdInterstitialQueue.ShowInterstitialAtInterval: showing now");
			Show(delegate(bool result) {
				NativeAPI.LogDebug ("NativeAdInterstitialQueue.ShowInterstitialAtInterval: shown");
				if (result) {
					lastShowedTime = Time.time;
					interstitialPeriodCount = 0;
				}
				if (onComplete != null) {
					onComplete (result);
				}
			});
		} else {
			if (onComplete != null) {
				onComplete (false);
			}
		}
	}

	public void OnAdDisplayed (NativeAdInterstitial ad) {
		Debug.Log ("NativeAdInterstitial.OnAdDisplayed: using " + ad.provider.ToString());
		NativeAds.OnInterstitialDisplayed();
	}

	public void OnAdDismissed () {
		NativeAds.OnInterstitialDismissed ();
	}
}
