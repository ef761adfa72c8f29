using System.Collections.Generic;
using UBExtensions;
using UnityEngine;

public class mnuMoreApps : CustomWindow
{
  [Header("prefabs")] public GameObject pfbAppItem;

  public GameObject btnClose;

  public dfScrollPanel pnlScroll;

  /// <summary>
  /// In case this window is called from one of the other windows, the source window will
  /// be stored here, and will be brought to front again upon exit.
  /// </summary>
  protected static GameObject source;

  public static mnuMoreApps me;

  /// <summary>
  /// A list of that will hold all the available app items.
  /// </summary>
  public List<AppItem> appItems = new List<AppItem>();

  private void Awake()
  {
    me = this;

    // Four fixed slots; the selection request asks for exactly this many apps.
    for (int i = 0; i < 4; ++i)
    {
      GameObject o = pnlScroll.AddPrefab(me.pfbAppItem).gameObject;
      appItems.Add(o.GetComponent<AppItem>());
    }

    ClearAppItems();
  }

  private void Start()
  {
    gameObject.SetActive(false);
  }

  public override void OnTranslate()
  {
    foreach (AppItem item in appItems) item.Translate();
  }

  public static void Show(GameObject source = null)
  {
    // Without app data, the window is not opened and the request is passed to
    // NativeAPI.GotoMoreApps instead.
    if (NativeAPI.moreApps != null && NativeAPI.moreApps.apps.Count > 0)
    {
      mnuMoreApps.source = source;

      pnlBlocker.Block();
      me.gameObject.SetActive(true);
      me.GetComponent<dfPanel>().BringToFront();

      // Clearing on every Show hides slots beyond the count returned by this call's selection.
      ClearAppItems();

      List<MoreApps_App> moreApps = NativeAPI.GetMoreAppsSelection(me.appItems.Count);
      NativeAPI.UpdateAppsIcons(moreApps);
      // show the selected apps
      for (int i = 0; i < Mathf.Min(moreApps.Count, me.appItems.Count); ++i)
      {
        AppItem item = me.appItems[i];

        item.Set(moreApps[i]);
      }
    }
    else
    {
      NativeAPI.GotoMoreApps(me.name);
    }
  }

  public static void Hide()
  {
    me.gameObject.SetActive(false);

    // bring the source menu back into focus
    if (source != null)
    {
      source.GetComponent<dfPanel>().BringToFront();
      source = null;
    }
    else
    {
      pnlBlocker.Unblock();
    }

    // The interstitial check runs after every close, including Escape.
    NativeAds.ShowInterstitialAtInterval();
  }

  public void Update()
  {
    if (Input.GetKeyUp(KeyCode.Escape)) Hide();
  }

  public static void ClearAppItems()
  {
    foreach (AppItem item in me.appItems) item.gameObject.SetActive(false);
  }

  public void OnButtonClick(StandardButton sender)
  {
    if (btnClose.Equals(sender.gameObject))
    {
      Hide();
    }
  }
}
