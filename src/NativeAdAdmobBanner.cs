/*
 * Wraps an AdMob banner as a NativeAdBanner. The constructor only records the provider and whether
 * the banner is enabled. Init configures the shared AndroidAdMobController with unit IDs,
 * child-directed tagging and test devices, and _Show later asks that same controller for a banner
 * the first time it runs. Load results from that banner are passed to the base class through
 * OnAdLoaded and OnAdFailedToLoad.
 */
using System;
using UnityEngine;

public class NativeAdAdmobBanner : NativeAdBanner
{
    public GoogleMobileAdBanner banner;

    public NativeAdAdmobBanner(bool isEnabled)
    {
        try
        {
            this.provider = NativeAdProvider.AdMob;
            // Inside the editor the banner is always disabled, whatever isEnabled was passed.
            this.isEnabled = isEnabled && !Application.isEditor;
        }
        catch (Exception e)
        {
            // Any exception while setting up leaves the banner disabled instead of escaping the
            // constructor.
            Debug.LogError("NativeAdAdmobBanner.Create: " + e.ToString());
            this.isEnabled = false;
        }
    }

    public override void _Show()
    {
        // A banner that is already on screen is left alone, so Show is not called on it again.
        if (banner != null && banner.IsOnScreen)
        {
            return;
        }
        if (banner == null)
        {
            // The banner is created once and then reused. Its anchor follows
            // NativeAds.me.bannerPosition: TOP gives UpperCenter, and any other value gives
            // LowerCenter.
            banner = AndroidAdMobController.Instance.CreateAdBanner(
                NativeAds.me.bannerPosition == NativeAdBannerPosition.TOP ? 
                    TextAnchor.UpperCenter : 
                    TextAnchor.LowerCenter,
                GADBannerSize.SMART_BANNER);
            banner.OnFailedLoadingAction += delegate(GoogleMobileAdBanner b)
            {
                // retries is read when the failure fires, not when the handler is attached, so the
                // message shows the count at that moment.
                OnAdFailedToLoad("retries = " + retries);
            };
            banner.OnLoadedAction += delegate(GoogleMobileAdBanner b)
            {
                OnAdLoaded();
            };
            // when creating the banner start with ShowOnLoad = false so the banner
            // isn't showing when OnLoad actions run
            banner.ShowOnLoad = false;
        }
        // Reached both for a newly created banner and for an existing one that is not on screen.
        banner.Show();
    }

    public override void _Hide()
    {
        if (banner != null)
        {
            // Does nothing if _Show has never created a banner.
            banner.Hide();
        }
    }
    
    public static void Init(string bannerUnitId, string interstitialUnitId, System.Action<bool> onDone)
    {
        // onDone is called once on every path. It gets true only after all three controller calls
        // return without throwing.
        try
        {
            // Init is refused only when both IDs equal the empty string; one non-empty ID is
            // enough.
            if (bannerUnitId != string.Empty || interstitialUnitId != string.Empty)
            {
                Debug.Log("NativeAdAdmobBanner.Init: initialising");
                AndroidAdMobController.Instance.Init(bannerUnitId, interstitialUnitId);
                AndroidAdMobController.Instance.TagForChildDirectedTreatment(NativeAds.me.isChildDirected);
                AndroidAdMobController.Instance.AddTestDevices(NativeAds.me.admobTestDevices.ToArray());
                onDone(true);
            }
            else
            {
                Debug.LogError("NativeAdAdmobBanner.Init: appKey must be provided");
                onDone(false);
            }            
        }
        catch (Exception e)
        {
            Debug.LogError("NativeAdAdmobBanner.Init: " + e.ToString());
            onDone(false);
        }
    }
}
