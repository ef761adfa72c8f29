/*
 * Shows a singleton upgrade offer window. Awake registers the instance and hides it, so the static
 * Show and Hide only work after Awake has run. Show fills captions that depend on the version
 * type, logs the view, blocks the UI behind it and brings the panel to the front. Hide releases
 * that block. The buy button either opens an external page on the desktop lite version or starts
 * the spacecraft unlock.
 */
using UnityEngine;
using org.SolarExplorer.Commons;
using org.SolarExplorer.Native;

public class mnuAd : CustomWindow {

    public GameObject btnClose;
    public GameObject btnBuy;
    public dfLabel lblTitle;
    public dfLabel lblSolarExDownloadNow;
    public dfLabel lblSolarExDownloadFullVersion;

    public static mnuAd me;
    static System.Action ur;

    void Awake()
    {
        me = this;
        // Starts hidden; the window only becomes visible through Show.
        gameObject.SetActive(false);
    }

    void Start()
    {
    }

    public static void Show()
    {
        me.lblTitle.Text = BundleInfo.productName;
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

        NativeAPI.LogView("Ad");
        // Every Show blocks and every Hide unblocks, so the two calls must stay paired.
        pnlBlocker.Block();
        me.gameObject.SetActive(true);
        me.GetComponent<dfPanel>().BringToFront();
    }

    public static void Hide()
    {
        pnlBlocker.Unblock();
        me.gameObject.SetActive(false);
    }

    public void OnButtonClick(StandardButton sender)
    {
        // hide on close button
        if (btnClose.Equals(sender.gameObject))
        {
            Hide();
        }

        // buy
        else if (btnBuy.Equals(sender.gameObject))
        {
            if (NativeAPI.me.target == NativeAPITarget.Windows && NativeAPI.me.versionType == NativeAPIVersionType.Lite) // desktop lite version
            {
                NativeAPI.LogClick("Ad.SolarExplorerProHD", me.name);
                Application.OpenURL("https://play.google.com/store/apps/details?id=solarexplorer.ralvevel.org");
            }
            else
            {
                // The window closes only when UnlockSpacecraft invokes this callback.
                UIManager.UnlockSpacecraft(() =>
                {
                    Hide();
                });
            }
        }

    }

    public void Update()
    {
        // Escape closes the window only while its panel's ZOrder is above the blocker's.
        if ((Input.GetKeyUp(KeyCode.Escape)) && (pnlBlocker.me.GetComponent<dfPanel>().ZOrder < me.GetComponent<dfPanel>().ZOrder))
        {
            Hide();
        }
    }
}
