/*
 * Connects the Millennial banner to NativeAdBanner by forwarding MillennialWrapper's static load
 * events into the base handlers and routing _Show and _Hide to the wrapper. The static Init starts
 * the SDK and reports the result through onDone.
 */
using UnityEngine;
using System;

#pragma warning disable 0067
public class NativeAdMillennialBanner : NativeAdBanner {
	public NativeAdMillennialBanner (bool isEnabled) {

		try {
			provider = NativeAdProvider.Millennial;
			// The banner is always disabled in the editor. An exception during setup also leaves
			// it disabled instead of propagating.
			this.isEnabled = isEnabled && !Application.isEditor;

			if (isEnabled) {
				MillennialWrapper.onBannerLoaded += OnAdLoaded;
				// Prefixes the message with the retry count before this failure, so the first
				// failure reads "#0 …".
				MillennialWrapper.onBannerFailedToLoad += delegate(string error) {
					OnAdFailedToLoad("#" + retries.ToString() + " " + error);
				};
			}
		} catch (Exception e) {
			Debug.LogError ("NativeAdMillennialBanner.Create: " + e.ToString ());
			this.isEnabled = false;
		}
	}
	
	public override void _Show () {
		MillennialWrapper.ShowBanner ();
	}
	
	public override void _Hide () {
		MillennialWrapper.HideBanner ();
	}

	public static void Init (string bannerId, string interstitialId, Action<bool> onDone) {
		
		try {
			// Initialises when either id is non-empty. On error paths onDone(false) is called
			// directly; otherwise it waits for whichever wrapper init event fires.
			if (bannerId != string.Empty || interstitialId != string.Empty) {
				Debug.Log ("NativeAdMillennialBanner.Init: initialising");
				MillennialWrapper.onInit += delegate(string version) {
					onDone (true);
				};
				MillennialWrapper.onFailedToInit += delegate(string version) {
					onDone (false);
				};
				MillennialWrapper.Init (bannerId, interstitialId, MillennialBannerPlacement.TopCenter, NativeAPI.me.isDebug, NativeAPI.me.isDebug);
			} else {
				Debug.LogError ("NativeAdMillennialBanner.Init: appKey must be provided");
				onDone(false);
			}
		} catch (Exception e) {
			Debug.LogError ("NativeAdMillennialBanner.Init: " + e.ToString());
			onDone(false);
		}
	}
}
