/*
 * Shows a news-feed window built from up to ten pooled entries filled from
 * NativeAPI.spaceFeed.feedData, or opens UIManager.urlNews in the browser when that data is empty.
 * Awake creates the entries under the scroll panel, hides them and deactivates the window. Show
 * fills the entries on its first call that has data, then blocks the UI behind it and raises the
 * window. Hide, the close button and Escape unblock and may show an interstitial ad. Static calls
 * go through me, so Awake must have run first.
 */
using System.Collections.Generic;
using PellaVex;
using UBExtensions;
using UnityEngine;

public class mnuFeed : CustomWindow
{
  public GameObject btnClose;

  public GameObject btnShare;

  public GameObject btnMoreApps;

  public GameObject btnTwitter;

  public GameObject btnFAQ;

  [Header("prefabs")] public GameObject pfbFeedItem;

  public dfScrollPanel pnlScroll;

  public bool isReady;

  public static mnuFeed me;

  /// <summary>
  /// A list of that will hold all the available news items.
  /// </summary>
  public List<FeedItem> feedItems = new List<FeedItem>();

  private void Awake()
  {
    me = this;

    // The pool size is fixed at ten, so feed entries past the tenth are never shown.
    for (int i = 0; i < 10; ++i)
    {
      GameObject o = pnlScroll.AddPrefab(me.pfbFeedItem).gameObject;
      feedItems.Add(o.GetComponent<FeedItem>());
    }

    ClearFeedItems();

    gameObject.SetActive(false);
  }

  public override void OnTranslate()
  {
    foreach (FeedItem item in feedItems) item.Translate();
  }

  public static void Show()
  {
    if (NativeAPI.spaceFeed.feedData.Count > 0)
    {
      // Entries are filled once; after isReady is set, later changes to feedData do not refresh
      // them. With four feed entries, items 0 to 3 get Set and the other six stay as Awake left
      // them.
      if (!me.isReady)
      {
        // show news fetched from the API
        for (int i = 0; i < Mathf.Min(NativeAPI.spaceFeed.feedData.Count, me.feedItems.Count); ++i)
        {
          FeedItem item = me.feedItems[i];

          item.Set(NativeAPI.spaceFeed.feedData[i]);
        }

        me.isReady = true;
      }

      me.gameObject.SetActive(true);
      pnlBlocker.Block();
      me.GetComponent<dfPanel>().BringToFront();
    }
    else
    {
      // The blocker is released before the browser opens, so the app is not left blocked with no
      // window showing.
      pnlBlocker.Unblock();

      Application.OpenURL(UIManager.urlNews);
    }
  }

  public static void Hide()
  {
    pnlBlocker.Unblock();
    me.gameObject.SetActive(false);

    NativeAds.ShowInterstitialAtInterval();
  }

  public void OnButtonClick(StandardButton sender)
  {
    if (btnClose.Equals(sender.gameObject))
    {
      Hide();
    }
    else if (btnShare.Equals(sender.gameObject))
    {
      UIManager.ShareApp(me.name, true);
    }
    else if (btnFAQ.Equals(sender.gameObject))
    {
      UIManager.GotoFAQ(me.name);
    }
    else if (btnMoreApps.Equals(sender.gameObject))
    {
      UIManager.GotoMoreApps(gameObject);
    }
    else if (btnTwitter.Equals(sender.gameObject))
    {
      UIManager.GotoTwitter(me.name);
    }
  }

  public void ClearFeedItems()
  {
    foreach (FeedItem item in feedItems) item.gameObject.SetActive(false);
  }

  public void Update()
  {
    // Escape only closes the feed while the blocker panel sits below this window in z-order.
    if (Input.GetKeyUp(KeyCode.Escape) && pnlBlocker.me.GetComponent<dfPanel>().ZOrder < me.GetComponent<dfPanel>().ZOrder) Hide();
  }
}
