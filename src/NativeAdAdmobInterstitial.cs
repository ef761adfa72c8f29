using System;
using UnityEngine;

/// <summary>
/// AdMob interstitial via AndroidAdMobController, which NativeAdAdmobBanner.Init sets up with both
/// unit ids.
/// </summary>
public class NativeAdAdmobInterstitial : NativeAdInterstitial
{
    public NativeAdAdmobInterstitial(bool isEnabled)
    {
        try
        {
            provider = NativeAdProvider.AdMob;
            // Never enabled when running in the editor.
            this.isEnabled = isEnabled && !Application.isEditor;

            // The controller's events are shared by every interstitial, so they are hooked only
            // once this ad is enabled.
            if (this.isEnabled)
            {
                AndroidAdMobController.Instance.OnInterstitialLoaded += OnAdLoaded;
                AndroidAdMobController.Instance.OnInterstitialFailedLoading += delegate()
                {
                    OnAdFailedToLoad("retries = " + retries);
                };
                AndroidAdMobController.Instance.OnInterstitialClosed += OnAdDismissed;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("NativeAdAdmobInterstitial.Create: " + e.ToString());
            this.isEnabled = false;
        }
    }

    public override void _Cache()
    {
        AndroidAdMobController.Instance.LoadInterstitialAd();
    }

    public override void _Show()
    {
        AndroidAdMobController.Instance.ShowInterstitialAd();
    }
}
