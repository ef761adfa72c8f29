/*
 * Wraps one network's interstitial. Cache asks for a load through _Cache, and the network's
 * callbacks update isCached and the counters. Show plays a cached ad through _Show. A failed load
 * retries by calling Cache again until retries exceed NativeAds.maxRetries. Dismissal runs the
 * caller's callback, tells the queue and caches the next ad.
 */
using UnityEngine;
using System;

#pragma warning disable 0067

public abstract class NativeAdInterstitial {
	public abstract void _Show();
	public abstract void _Cache();

	public NativeAdProvider provider;
	public NativeAdInterstitialQueue queue;

	public string name = string.Empty;
	public int priority = NativeAds.maxPriority;
	public bool isEnabled = true;

	public Action<bool> onComplete;

	public bool isCached = false;
	public int responses = 0;
	public int retries = 0;

	protected NativeAdInterstitial () {
	}

	/// <summary>
	/// Returns false and changes nothing when no ad is cached. Otherwise it clears isCached and the
	/// retry count before showing, so the next Cache call may ask for a fresh ad.
	/// </summary>
	public bool Show (Action<bool> onComplete = null) {
		NativeAPI.LogDebug ("NativeAdInterstitial.Show (" + provider.ToString() + ")");
		if (isCached) {
			retries = 0;
			isCached = false;
			queue.OnAdDisplayed (this);
			this.onComplete = onComplete;
			_Show ();
			return true;
		} else {
			return false;
		}
	}

	public void Cache () {
		if (NativeAds.isQuitting) return;

		NativeAPI.LogDebug ("NativeAdInterstitial.Cache (" + provider.ToString() + ")");
		if (!isCached) {
			if (NativeAds.me.errorProvider == provider) {
				OnAdFailedToLoad ("Testing error condition");
				return;
			}
			_Cache ();
		} else {
			NativeAPI.LogDebug ("NativeAdInterstitial.Cache (" + provider.ToString() + "): ad already cached!");
		}
	}

	public void OnAdLoaded () {
		NativeAPI.LogDebug ("NativeAdInterstitial.OnAdLoaded");
		isCached = true;
		responses++;
		queue.OnResponseReceived ();
	}

	/// <summary>
	/// For the error provider, Cache fails again at once, so this recurses until the ad is
	/// disabled. The queue is then notified once per level as the recursion unwinds.
	/// </summary>
	public void OnAdFailedToLoad (string msg) {
		NativeAPI.LogDebug ("NativeAdInterstitial.OnAdFailedToLoad (" + provider.ToString() + "): " + msg);
		NativeAPI.LogAdFailedToLoad (provider.ToString(), msg);
		isCached = false;
		responses++;
		retries++;
		if (retries > NativeAds.maxRetries) {
			NativeAPI.LogDebug ("NativeAdInterstitial.OnAdFailedToLoad (" + provider.ToString() + "): retries exceeded, disabling");
			isEnabled = false;
		} else {
			Cache ();
		}
		queue.OnResponseReceived ();
	}

	/// <summary>
	/// Clearing onComplete after the call keeps a later dismissal from running this Show's callback
	/// again.
	/// </summary>
	public void OnAdDismissed () {
		if (onComplete != null) {
			onComplete (true);
		}
		queue.OnAdDismissed ();
		onComplete = null;
		Cache();
	}
}
