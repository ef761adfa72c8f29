/*
 * Connects the Millennial interstitial to NativeAdInterstitial by subscribing the base load,
 * failure and dismissal handlers to MillennialWrapper's static events and forwarding _Cache and
 * _Show.
 */
using UnityEngine;
using System;

#pragma warning disable 0067
public class NativeAdMillennialInterstitial : NativeAdInterstitial {
	public NativeAdMillennialInterstitial (bool isEnabled) {

		try {
			provider = NativeAdProvider.Millennial;
			this.isEnabled = isEnabled && !Application.isEditor;

			// Subscribes only when enabled, which excludes the editor, so a disabled instance gets
			// no wrapper callbacks.
			if (this.isEnabled) {
				MillennialWrapper.onInterstitialLoaded += OnAdLoaded;
				MillennialWrapper.onInterstitialFailedToLoad += delegate(string error) {
					OnAdFailedToLoad("#" + retries.ToString() + " " + error);
				};
				MillennialWrapper.onInterstitialDismissed += OnAdDismissed;
			}
		} catch (Exception e) {
			Debug.LogError ("MillennialWrapper.Create: " + e.ToString ());
			this.isEnabled = false;
		}
	}

	public override void _Cache () {
		MillennialWrapper.CacheInterstitial (false);
	}

	public override void _Show () {
		MillennialWrapper.ShowInterstitial (false);
	}
}
