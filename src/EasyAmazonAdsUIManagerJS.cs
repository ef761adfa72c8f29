/*
 * Runs a one-window test screen for the static ads manager. Awake looks up the manager object by
 * name, Start sizes and centres the window, and OnGUI draws DoWindow, whose buttons set static
 * banner options and call the manager's show, refresh, hide, cache and interstitial methods.
 * OnEnable and OnDisable attach and detach handlers on the manager's static events; each handler
 * passes text to SetMessage, which logs it as a warning and shows it at the bottom of the window.
 * The interstitial handlers also keep isInterstitialReady, which decides which interstitial button
 * is clickable.
 */
using System;
using UnityEngine;

[Serializable]
public class EasyAmazonAdsUIManagerJS : MonoBehaviour
{
	private EasyAmazonAdsManager adsManagerCS;

	private string message;

	private Rect centered;

	/// <summary>
	/// Set true when an interstitial loads and false when one fails or is dismissed; DoWindow uses
	/// it to enable either the cache button or the show button.
	/// </summary>
	private bool isInterstitialReady;

	public EasyAmazonAdsUIManagerJS()
	{
		message = "JS demo ready...";
	}

	public virtual void Awake()
	{
		// GameObject.Find returns null when no object has this name, and the GetComponent call
		// would then throw.
		adsManagerCS = GameObject.Find("EasyAmazonAdsManager").GetComponent("EasyAmazonAdsManager") as EasyAmazonAdsManager;
	}

	public virtual void Start()
	{
		// Only the width and height survive CenterRect. On a 1080 by 1920 screen the window is
		// 1080 wide and 1536 tall, so x becomes 0 and y becomes (1920 - 1536) / 2 = 192. It is
		// computed once, so later resolution changes are not tracked.
		centered = CenterRect(new Rect(0, Screen.height * 0.8f, Screen.width, Screen.height * 0.8f));
	}

	public virtual Rect CenterRect(Rect rect)
	{
		// Rect is a struct, so this changes the parameter's copy, which is then returned.
		rect.x = (Screen.width - rect.width) / 2;
		rect.y = (Screen.height - rect.height) / 2;
		return rect;
	}

	public virtual void SetMessage(string msg)
	{
		Debug.LogWarning(msg);
		message = msg;
	}

	public virtual void OnGUI()
	{
		// The returned rect is discarded and the window makes no drag call, so it stays fixed.
		GUI.Window(0, centered, DoWindow, string.Empty);
	}

	public virtual void DoWindow(int windowID)
	{
		// Sixteen button heights fill the window's height; on a 1920 pixel tall screen each button
		// is 96 pixels.
		float buttonHeight = Screen.height * 0.8f / 16f;
		// These font sizes are written to the active skin's styles, so other GUI drawn with that
		// skin gets them too.
		GUI.skin.button.fontSize = 24;
		GUI.skin.label.fontSize = 24;
		GUI.skin.toggle.fontSize = 24;
		if (GUILayout.Button("Init", GUILayout.Height(buttonHeight)))
		{
			EasyAmazonAdsManager.Init(string.Empty, AmazonBannerSize.AUTO, AmazonBannerPlacement.TOP_CENTER, false, true);
		}
		if (GUILayout.Button("Create Auto Banner, top-center", GUILayout.Height(buttonHeight)))
		{
			// Each banner button sets the static size and placement before calling ShowBanner.
			EasyAmazonAdsManager.bannerSize = AmazonBannerSize.AUTO;
			EasyAmazonAdsManager.bannerPlacement = AmazonBannerPlacement.TOP_CENTER;
			EasyAmazonAdsManager.ShowBanner();
		}
		if (GUILayout.Button("Create 1024x50 banner, top-center", GUILayout.Height(buttonHeight)))
		{
			EasyAmazonAdsManager.bannerSize = AmazonBannerSize.SIZE_1024x50;
			EasyAmazonAdsManager.bannerPlacement = AmazonBannerPlacement.TOP_CENTER;
			EasyAmazonAdsManager.ShowBanner();
		}
		if (GUILayout.Button("Create 300x250 banner, top-center", GUILayout.Height(buttonHeight)))
		{
			EasyAmazonAdsManager.bannerSize = AmazonBannerSize.SIZE_300x250;
			EasyAmazonAdsManager.bannerPlacement = AmazonBannerPlacement.TOP_CENTER;
			EasyAmazonAdsManager.ShowBanner();
		}
		if (GUILayout.Button("Create 728x90 banner, bottom-center", GUILayout.Height(buttonHeight)))
		{
			EasyAmazonAdsManager.bannerSize = AmazonBannerSize.SIZE_728x90;
			EasyAmazonAdsManager.bannerPlacement = AmazonBannerPlacement.BOTTOM_CENTER;
			EasyAmazonAdsManager.ShowBanner();
		}
		if (GUILayout.Button("Refresh banner", GUILayout.Height(buttonHeight)))
		{
			EasyAmazonAdsManager.RefreshBanner();
		}
		if (GUILayout.Button("Test Geolocation", GUILayout.Height(buttonHeight)))
		{
			// Nothing here sets this flag back to false.
			EasyAmazonAdsManager.isGeolocationEnabled = true;
			EasyAmazonAdsManager.bannerSize = AmazonBannerSize.AUTO;
			EasyAmazonAdsManager.bannerPlacement = AmazonBannerPlacement.TOP_CENTER;
			EasyAmazonAdsManager.ShowBanner();
		}
		// The label shows the current mode; clicking flips isFixedSize and calls ShowBanner again.
		if (EasyAmazonAdsManager.isFixedSize)
		{
			if (GUILayout.Button("Ads use fixed pixel size", GUILayout.Height(buttonHeight)))
			{
				EasyAmazonAdsManager.isFixedSize = !EasyAmazonAdsManager.isFixedSize;
				EasyAmazonAdsManager.ShowBanner();
			}
		}
		else if (GUILayout.Button("Scale ads to fill screen width", GUILayout.Height(buttonHeight)))
		{
			EasyAmazonAdsManager.isFixedSize = !EasyAmazonAdsManager.isFixedSize;
			EasyAmazonAdsManager.ShowBanner();
		}
		if (GUILayout.Button("Hide banner", GUILayout.Height(buttonHeight)))
		{
			EasyAmazonAdsManager.HideBanner();
		}
		GUILayout.Label(string.Empty);
		// Exactly one of the next two buttons is enabled, depending on isInterstitialReady.
		// GUI.enabled is left set afterwards, so the message label is drawn in that same state.
		GUI.enabled = !isInterstitialReady;
		if (GUILayout.Button("Cache an interstitial", GUILayout.Height(buttonHeight)))
		{
			EasyAmazonAdsManager.CacheInterstitial(false);
		}
		GUI.enabled = isInterstitialReady;
		if (GUILayout.Button("Show cached interstitial", GUILayout.Height(buttonHeight)))
		{
			EasyAmazonAdsManager.ShowInterstitial(false);
		}
		GUILayout.Label(message);
	}

	public virtual void OnEnable()
	{
		// Handlers are added here and removed in OnDisable; removal with a new delegate works
		// because delegates compare equal when target and method match, so a re-enabled object is
		// not subscribed twice.
		EasyAmazonAdsManager.onInit += new Action<string>(OnInit);
		EasyAmazonAdsManager.onFailedToInit += new Action<string>(OnFailedToInit);
		EasyAmazonAdsManager.onBannerLoaded += new Action<AmazonAdProperties>(OnBannerLoaded);
		EasyAmazonAdsManager.onBannerFailedToLoad += new Action<string, string>(OnBannerFailedToLoad);
		EasyAmazonAdsManager.onBannerExpanded += new Action(OnBannerExpanded);
		EasyAmazonAdsManager.onBannerCollapsed += new Action(OnBannerCollapsed);
		EasyAmazonAdsManager.onInterstitialLoaded += new Action<AmazonAdProperties>(OnInterstitialLoaded);
		EasyAmazonAdsManager.onInterstitialFailedToLoad += new Action<string, string>(OnInterstitialFailedToLoad);
		EasyAmazonAdsManager.onInterstitialDismissed += new Action(OnInterstitialDismissed);
	}

	public virtual void OnDisable()
	{
		EasyAmazonAdsManager.onInit -= new Action<string>(OnInit);
		EasyAmazonAdsManager.onFailedToInit -= new Action<string>(OnFailedToInit);
		EasyAmazonAdsManager.onBannerLoaded -= new Action<AmazonAdProperties>(OnBannerLoaded);
		EasyAmazonAdsManager.onBannerFailedToLoad -= new Action<string, string>(OnBannerFailedToLoad);
		EasyAmazonAdsManager.onBannerExpanded -= new Action(OnBannerExpanded);
		EasyAmazonAdsManager.onBannerCollapsed -= new Action(OnBannerCollapsed);
		EasyAmazonAdsManager.onInterstitialLoaded -= new Action<AmazonAdProperties>(OnInterstitialLoaded);
		EasyAmazonAdsManager.onInterstitialFailedToLoad -= new Action<string, string>(OnInterstitialFailedToLoad);
		EasyAmazonAdsManager.onInterstitialDismissed -= new Action(OnInterstitialDismissed);
	}

	public virtual void OnInit(string version)
	{
		SetMessage("Amazon Ads API ready: " + version);
	}

	public virtual void OnFailedToInit(string error)
	{
		SetMessage("Amazon Ads API failed to initialise: " + error);
	}

	public virtual void OnBannerLoaded(AmazonAdProperties props)
	{
		SetMessage("Banner successfully loaded\n  adType: " + props.adType + "\n  canExpand: " + props.canExpand + "\n  canPlayAudio: " + props.canPlayAudio + "\n  canPlayVideo: " + props.canPlayVideo + "\n");
	}

	public virtual void OnBannerFailedToLoad(string code, string msg)
	{
		SetMessage("Banner failed to load: " + code + " " + msg);
	}

	public virtual void OnBannerExpanded()
	{
		SetMessage("Banner expanded");
	}

	public virtual void OnBannerCollapsed()
	{
		SetMessage("Banner collapsed");
	}

	public virtual void OnInterstitialFailedToLoad(string code, string msg)
	{
		// Clearing the flag enables the cache button again.
		isInterstitialReady = false;
		SetMessage("Interstitial failed to load:: " + code + " " + msg);
	}

	public virtual void OnInterstitialLoaded(AmazonAdProperties props)
	{
		isInterstitialReady = true;
		SetMessage("Interstitial successfully loaded\n  adType: " + props.adType + "\n  canExpand: " + props.canExpand + "\n  canPlayAudio: " + props.canPlayAudio + "\n  canPlayVideo: " + props.canPlayVideo + "\n");
	}

	public virtual void OnInterstitialDismissed()
	{
		// Clearing the flag lets another interstitial be cached.
		isInterstitialReady = false;
		SetMessage("Interstitial dismissed");
	}
}
