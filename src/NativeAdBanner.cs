/*
 * Wraps one ad network's banner and reports its load results to the owning NativeAdBannerQueue.
 * Subclasses supply _Show and _Hide, and the network's callbacks into OnAdLoaded and
 * OnAdFailedToLoad set isShowing and the counters before notifying the queue.
 */
using UnityEngine;
using System;

#pragma warning disable 0067

public abstract class NativeAdBanner {
	public abstract void _Show();
	public abstract void _Hide();

	public NativeAdProvider provider;
	public NativeAdBannerQueue queue;

	public string name = string.Empty;
	public int priority = NativeAds.maxPriority;
	public bool isEnabled = true;

	public Action onLoaded;
	public Action<string> onFailedToLoad;

	public int responses = 0;
	public int retries = 0;
	public bool isShowing = false;

	protected NativeAdBanner () {

	}

	/// <summary>
	/// Returns true both when the banner is already showing and after asking the network to show.
	/// It returns false only for NativeAds.me.errorProvider, which fakes a failure through the
	/// normal failure path.
	/// </summary>
	public virtual bool Show () {
		NativeAPI.LogDebug ("NativeAdBanner.Show (" + provider.ToString() + ")");
		if (!isShowing) {
			if (NativeAds.me.errorProvider == provider) {
				OnAdFailedToLoad ("Testing error condition");
				return false;
			}
			_Show ();
			return true;
		}
		return true;

	}

	public virtual void Hide () {
		NativeAPI.LogDebug ("NativeAdBanner.Hide (" + provider.ToString() + ")");
		// Also before the network reports a load, since _Show has already asked it to show.
		_Hide ();
		isShowing = false;
	}

	public void OnAdLoaded () {
		NativeAPI.LogDebug ("NativeAdBanner.OnAdLoaded (" + provider.ToString() + ")");
		responses++;
		isShowing = true;
		queue.OnResponseReceived (this, true);
	}

	public void OnAdFailedToLoad (string msg) {
		NativeAPI.LogDebug ("NativeAdBanner.OnAdFailedToLoad (" + provider.ToString() + "): " + msg);
		NativeAPI.LogAdFailedToLoad (provider.ToString(), msg);
		isShowing = false;
		responses++;
		// Every failure counts as a response and a retry. With maxRetries 2, the third failure
		// disables the banner, and the queue is still told with success false.
		retries++;
		if (retries > NativeAds.maxRetries) {
			NativeAPI.LogDebug ("NativeAdBanner.OnAdFailedToLoad (" + provider.ToString() + "): retries exceeded, disabling");
			isEnabled = false;
		}
		queue.OnResponseReceived (this, false);
	}

	public virtual void Init () {
	
	}
}
