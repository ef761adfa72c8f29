/*
 * Keeps banners from several ad providers in priority order and sends show and hide to one of
 * them. Add links each banner back to this queue, and Sort orders the list by a given provider
 * ranking. Show either reuses the banner selected earlier or asks the first enabled one.
 * OnResponseReceived takes the outcome: on success it selects that banner and marks the queue
 * visible, and on failure it calls Show again.
 */
using System.Linq;
using System.Collections.Generic;

public class NativeAdBannerQueue
{
    public List<NativeAdBanner> ads = new List<NativeAdBanner>();
    public NativeAdBanner selectedAd;
    public bool isVisible;

    public virtual void OnResponseReceived(NativeAdBanner ad, bool success)
    {
        if (success)
        {
            selectedAd = ad;
            UnityEngine.Debug.Log("NativeAdBannerQueue.OnResponseReceived: using " + ad.provider);
            isVisible = true;
        } else
        {
            // A failed banner is not disabled or cleared here, so the retry depends on Show's
            // checks of selectedAd and isEnabled.
            Show();
        }
    }

    public void Show()
    {
        if (selectedAd == null || !selectedAd.isEnabled)
        {
            // Only the first enabled banner is asked to show, also once the banner in use has been
            // disabled; its result comes back through OnResponseReceived.
            foreach (NativeAdBanner ad in ads)
            {
                if (ad.isEnabled)
                {
                    ad.Show();
                    break;
                }
            }
        } else
        {
            selectedAd.Show();
            isVisible = true;
        }
    }

    public void Hide()
    {
        NativeAPI.LogDebug("NativeAdBannerQueue.Hide");
        if (selectedAd != null)
        {
            selectedAd.Hide();
        }
        // Cleared even when nothing was selected, so the flag reads false after any Hide.
        isVisible = false;
    }

    public NativeAdBanner Add(NativeAdBanner ad)
    {
        // Sets the back-reference the banner needs to report to this queue.
        ad.queue = this;
        ads.Add(ad);
        return ad;
    }

    public void Sort(List<NativeAdProvider> providers)
    {
        foreach (NativeAdBanner ad in ads)
        {
            if (ad.provider == NativeAdProvider.None)
            {
                UnityEngine.Debug.LogError("NativeAdBannerQueue.Sort: provider required for banner " + ad);
            }
            // Every banner starts at maxPriority, so providers missing from the ranking sort after
            // the listed ones.
            ad.priority = NativeAds.maxPriority;
        }

        int priority = 0;
        List<string> order = new List<string>();
        foreach (NativeAdProvider provider in providers)
        {
            // Find returns only the first banner for a provider, so a second banner of the same
            // provider keeps maxPriority.
            NativeAdBanner ad = ads.Find((a) => a.provider == provider);
            if (ad != null)
            {
                order.Add(provider + " (" + ad.isEnabled + ")");
                ad.priority = priority++;
            }

        }
        NativeAPI.LogDebug("NativeAdBannerQueue.Sort: order = " + string.Join(", ", order.ToArray()));

        // For example, with ranking [A, B] and ads [B, C, A], the priorities are A=0, B=1 and
        // C=maxPriority, so the order is A, B, C. OrderBy is stable, so tied banners keep the
        // order they were added in.
        ads = ads.OrderBy((a) => a.priority).ToList();
    }
}
