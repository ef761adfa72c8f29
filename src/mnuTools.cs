/*
 * Drives the tools menu, a singleton window that Awake stores and hides. Show sets the title from
 * bundle name and version, raises the blocker, brings the panel to the front and refreshes the
 * cross-promotion ad. Hide lowers the blocker and may trigger an interstitial. The ad button acts
 * on the ad type that UpdateAds last chose.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


using dfScriptLite;

/// <summary>
/// The tools menu window with links to settings, rating, sharing, feedback,
/// news and cross-promotion ads.
/// </summary>
public class mnuTools : CustomWindow
{
	#region Exposed to editor
	public GameObject btnClose;
	public GameObject btnRate;
	public GameObject btnMoreApps;
	public GameObject btnSettings;
	public GameObject btnAbout;
	public GameObject btnFacebook;
	public GameObject btnTwitter;
	public GameObject btnShare;
	public GameObject btnFeedback;
	public GameObject btnNews;
	public GameObject btnQuit;
    public dfLabel lblTitle;
    public dfLabel lblSolarExDownloadNow;
    public dfLabel lblSolarExDownloadFullVersion;
    public GameObject adDefault;
    public GameObject adSolarExplorerPro;
    public GameObject adExoplanetExplorer;
    public GameObject btnAd;
    /// <summary>
    /// Static and written only by UpdateAds.
    /// </summary>
    private static AppAdType adType;

	#endregion

	public static mnuTools me;

	void Awake()
	{
		me = this;
		gameObject.SetActive(false);
        // The default ad starts hidden until UpdateAds picks which ad object to show.
        adDefault.SetActive(false);
	}

    public void Update()
    {
        // Escape closes the menu only while this panel has a higher ZOrder than the blocker panel;
        // otherwise the key is left to whatever is above.
        if ((Input.GetKeyUp(KeyCode.Escape) && 
            pnlBlocker.me.GetComponent<dfPanel>().ZOrder < me.GetComponent<dfPanel>().ZOrder))
        {
            Hide();
        }
    }

	#region Public methods
    
	public static void Show()
	{
	    me.lblTitle.Text = BundleInfo.productName + " " + BundleInfo.bundleVersion;
        pnlBlocker.Block();
		me.gameObject.SetActive(true);
		// Brought to front after Block so its ZOrder ends above the blocker, which the Escape
		// check in Update relies on.
		me.GetComponent<dfPanel>().BringToFront();
        UpdateAds();
	}

	public static void Hide()
	{
        pnlBlocker.Unblock();
		me.gameObject.SetActive(false);
        NativeAds.ShowInterstitialAtInterval(null);
	}

	public void OnButtonClick(StandardButton sender)
	{
		if (this.btnMoreApps.Equals(sender.gameObject))
		{
            UIManager.GotoMoreApps(gameObject);
		}
		else if (btnQuit.Equals(sender.gameObject))
		{
			UIManager.ConfirmQuit(me.name);
		}
		else if (btnRate.Equals(sender.gameObject))
		{
			// When the rating flow calls back, the blocker is raised again and this menu is put
			// back above it.
			UIManager.RateApp(me.name, delegate() {
				pnlBlocker.Block();
				me.GetComponent<dfPanel>().BringToFront();
			});
		}
		else if (btnSettings.Equals(sender.gameObject))
		{
			mnuSettings.Show();
		}
		else if (btnShare.Equals(sender.gameObject))
		{
			UIManager.ShareApp(me.name, true);
		}
        else if (btnNews.Equals(sender.gameObject))
        {
            mnuFeed.Show();
        }
		else if (btnClose.Equals(sender.gameObject))
        {
            mnuTools.Hide();
        }
        else if (btnFeedback.Equals(sender.gameObject))
        {
            UIManager.GotoFeedback(me.name);
        }
        else if (btnAd.Equals(sender.gameObject))
        {
            if (adType == AppAdType.SolarExplorerPro)
            {
                NativeAPI.LogClick("Ad.SolarExplorerProHD", me.name);
                if (NativeAPI.me.target == NativeAPITarget.Android)
                {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=solarexplorer.ralvevel.org");   
                }
                else if (NativeAPI.me.target == NativeAPITarget.Amazon)
                {
                    // After unlocking, UpdateAds runs again; on this target it switches to the
                    // default ad once either unlock flag is set.
                    UIManager.UnlockSpacecraft(delegate()
                    {
                        UpdateAds();
                    });
                }
            }
            else if (adType == AppAdType.ExoplanetExplorer)
            {
                NativeAPI.LogClick("Ad.ExoplanetExplorer", me.name);
                if (NativeAPI.me.target == NativeAPITarget.Android)
                {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=org.ralvevel.exoplanetexplorerlite");
                }
                else if (NativeAPI.me.target == NativeAPITarget.Amazon)
                {
                }
            }
        }
	}
	
    public static void UpdateAds()
    {
        // On Android one promoted ad is always chosen. On Amazon the default ad is chosen if
        // either unlock flag is set, and the other promoted ad otherwise. On any other target
        // adType keeps its previous value.
        if (NativeAPI.me.target == NativeAPITarget.Android)
        {
            adType = AppAdType.ExoplanetExplorer;
        }
        else if (NativeAPI.me.target == NativeAPITarget.Amazon)
        {
            if (UIManager.isSpacecraftUnlocked || UIManager.isRocketryUnlocked)
            {
                adType = AppAdType.Default;
            }
            else
            {
                adType = AppAdType.SolarExplorerPro;
            }
        }
        // At most one of the three ad objects stays active: the one whose type equals adType.
        me.adSolarExplorerPro.SetActive(adType == AppAdType.SolarExplorerPro);
        me.adExoplanetExplorer.SetActive(adType == AppAdType.ExoplanetExplorer);
        me.adDefault.SetActive(adType == AppAdType.Default);
        // The labels depend only on versionType: an IAP build offers to unlock, and any other
        // build offers a download.
        if (NativeAPI.me.versionType == NativeAPIVersionType.IAP)
        {
            me.lblSolarExDownloadNow.Text = UIManager.Translate("unlocknow");
            me.lblSolarExDownloadFullVersion.Text = UIManager.Translate("unlockfullversion");
        }
        else
        {
            me.lblSolarExDownloadNow.Text = UIManager.Translate("downloadnow");
            me.lblSolarExDownloadFullVersion.Text = UIManager.Translate("downloadfullversion");
        }
    }

	#endregion
}
