/*
 * Adapts the Chartboost SDK's interstitial to the NativeAdInterstitial base. The constructor sets
 * the provider and the enabled state, which is always false in the editor. It then subscribes to
 * the SDK's static events and turns them into the base callbacks for loaded, dismissed and
 * failed-to-load. _Cache and _Show pass on to the SDK at the default location. The static Init
 * sets up the SDK with credentials and reports the result through onDone. Any exception during
 * setup disables the instance or reports false.
 */
#pragma warning disable 0618
#pragma warning disable CS0618

using System;
using UnityEngine;
using ChartboostSDK;

public class NativeAdChartboostInterstitial : NativeAdInterstitial
{
    public NativeAdChartboostInterstitial(bool isEnabled)
    {
        try
        {
            provider = NativeAdProvider.Chartboost;
            this.isEnabled = isEnabled && !Application.isEditor;

            // This tests the parameter, not the field, so the handlers are attached whenever true
            // is passed, including in the editor.
            if (isEnabled)
            {
                // Assign to listen for when an interstitial finishes being cached
                Chartboost.didCacheInterstitial += (CBLocation location) =>
                {
                    OnAdLoaded();
                };

                // Assign to listen for when a user exits an instl via the instl's close button
                Chartboost.didCloseInterstitial += (CBLocation location) =>
                {
                    OnAdDismissed();
                };

                // Assign to listen for when interstitial did fail to load
                Chartboost.didFailToLoadInterstitial += (CBLocation location, CBImpressionError error) =>
                {
                    // The failure message carries the base class's retry count next to the SDK
                    // error.
                    OnAdFailedToLoad("#" + retries + " " + error);
                };
            }
        } catch (Exception e)
        {
            Debug.LogError("NativeAdChartboostInterstitial.Create: " + e);
            // A failure anywhere in setup leaves this interstitial disabled instead of throwing to
            // the caller.
            this.isEnabled = false;
        }
    }

    public override void _Cache()
    {
        Chartboost.cacheInterstitial(CBLocation.Default);
    }

    public override void _Show()
    {
        Chartboost.showInterstitial(CBLocation.Default);
    }

    public static void Init(string appId, string appSecret, Action<bool> onDone)
    {
        try
        {
            if (!string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(appSecret))
            {
                Debug.Log("NativeAdChartboostInterstitial.Init: initialising");
                CBExternal.init(appId, appSecret);
                // The SDK is given the name of the GameObject that holds the Chartboost component
                // under NativeAds.me. If there is no such component, the exception goes to the
                // catch and onDone gets false, after CBExternal.init has already run.
                CBExternal.setGameObjectName(NativeAds.me.gameObject.GetComponentInChildren<Chartboost>().gameObject.name);
                onDone(true);
            }
            else
            {
                Debug.LogError("NativeAdChartboostInterstitial.Init: appId and appSecret must be provided");
                onDone(false);
            }
        } catch (Exception e)
        {
            Debug.LogError("NativeAdChartboostInterstitial.Init: " + e);
            onDone(false);
        }
    }
}
