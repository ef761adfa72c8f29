/*
 * Drives the app's menu layer as a static facade over one instance that Awake stores in me. Start
 * brings up the native layer, and its ready callback activates the windows and starts billing.
 * OnReady then polls every half second until each subsystem reports ready, and finishes startup.
 * Setting mode rebuilds the shared menuTargets popup for planets, misc bodies, spacecraft or
 * rockets, and entering or leaving free flight swaps the toolbars for the spaceship controls.
 * Unlock flags come from the version type and purchases, and they decide how many spacecraft are
 * listed and whether ads run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Diagnostics;



public class UIManager : MonoBehaviour {

	public GameObject pfbBodyLabel;
	public GameObject labelManager;
	public GameObject pfbButton;
	public GameObject pfbWideButton;
	public GameObject txtFPS;

	/// <summary>
	/// SetLanguage retranslates each label here, but only when it found a matching dfFont.
	/// </summary>
	[HideInInspector] public List<BodyLabelTK2D> labels = new List<BodyLabelTK2D>();
	/// <summary>
	/// Scanned by GetTopmostActiveWindow, activated all at once when the native API is ready, and
	/// retranslated by SetLanguage.
	/// </summary>
	[HideInInspector] public List<GameObject> windows = new List<GameObject>();
	/// <summary>
	/// SetLanguage searches these by name prefix; until selectedFont is set, Translate(GameObject)
	/// does nothing.
	/// </summary>
	[HideInInspector] public List<dfFont> fonts = new List<dfFont>();
	[HideInInspector] public List<tk2dFont> tk2dFonts = new List<tk2dFont>();

	public PopupMenu menuOptions;
	public PopupMenu menuMode;
	public GameObject menuControl;
	public PopupMenu menuTargets;
	/// <summary>
	/// Store product id that UpdateUnlocks checks for a purchase and UnlockSpacecraft buys.
	/// </summary>
	public string productIdUnlockSpacecraft;
	public string productIdUnlockRocketry;
	public dfFont selectedFont;
	public tk2dFont selectedTK2DFont;

	/// <summary>
	/// Mode in force when free flight began; ExitFlightMode restores it.
	/// </summary>
	private static UIMode preFlightMode;
	/// <summary>
	/// Together these also decide whether ads are enabled and whether the unlock button, calendar
	/// and date panel show.
	/// </summary>
	public static bool isSpacecraftUnlocked = false;
	public static bool isRocketryUnlocked = false;
	/// <summary>
	/// Set by UnlockSpacecraft inside the editor; UpdateUnlocks counts it as a purchase only while
	/// Application.isEditor is true.
	/// </summary>
	public static bool isUnlockedInEditor = false;
	public static int mnuTargetsLevel = 0;
	private static UIMode _mode = UIMode.Undefined;
	/// <summary>
	/// True right after a mode change, and flipped by the planets and misc builders. The first
	/// build after a switch lists the default set, and the next rebuild lists the selected body's
	/// children.
	/// </summary>
	private static bool isModeToggle = true;
	/// <summary>
	/// Starts at 0, so the first counted frame publishes a one-frame reading at once.
	/// </summary>
	private static float fpsTimeLeft;
	public static Dictionary<string, Color> colours = new Dictionary<string, Color>();
	/// <summary>
	/// The setter calls EnableFlightMode before assigning _mode, so EnableFlightMode still sees the
	/// old mode and can save it in preFlightMode. Any value other than FreeFlight passes false,
	/// which tears flight mode down if the spaceship controls are showing. Assigning the current
	/// mode again still rebuilds the menu but leaves isModeToggle unchanged.
	/// </summary>
	public static UIMode mode {
		get{ return _mode; }
		set{ 
			if (value != _mode) {
				isModeToggle = true;
			}
			EnableFlightMode (value == UIMode.FreeFlight && _mode != UIMode.FreeFlight);
			_mode = value;
			// Each case rebuilds menuTargets and copies the matching main button's icon and labels
			// onto btnMode. Rockets only rebuilds the menu, and FreeFlight only copies the button.
			switch (mode) {
			case UIMode.Planets:
				BuildPlanetsMenu ();
				mnuMain.ShowPlanetsButtons ();
				mnuMain.me.btnMode.GetComponent<WidePopup> ().Clone (mnuMain.me.btnPlanets.GetComponent<WidePopup> ());
				break;
			case UIMode.Misc:
				BuildMiscMenu ();
				mnuMain.ShowMiscButtons ();
				mnuMain.me.btnMode.GetComponent<WidePopup> ().Clone (mnuMain.me.btnMisc.GetComponent<WidePopup> ());
				break;
			case UIMode.Spacecraft:
				BuildSpacecraftMenu ();
				mnuMain.me.btnMode.GetComponent<WidePopup> ().Clone (mnuMain.me.btnSpacecraft.GetComponent<WidePopup> ());
				mnuMain.ShowSpacecraftButtons ();
				break;
			case UIMode.Rockets:
				BuildRocketsMenu ();
				break;
			case UIMode.FreeFlight:
				mnuMain.me.btnMode.GetComponent<WidePopup> ().Clone (mnuMain.me.btnFreeFlight.GetComponent<WidePopup> ());
				break;
			}
		}
	}
	/// <summary>
	/// Ids that BuildPlanetsMenu resolves once into objPlanets; this order is the order of the
	/// default buttons.
	/// </summary>
	private static string[] planets = new string[]{
		"mercury", 
		"venus", 
		"earth", 
		"mars", 
		"jupiter", 
		"saturn", 
		"uranus", 
		"neptune"
	};
	/// <summary>
	/// Ids that BuildMiscMenu resolves once into objMisc.
	/// </summary>
	private static string[] misc = new string[]{
		"ceres",
		"vesta",
		"pluto",
		"eris"
	};
	private static List<Body> objPlanets = new List<Body>();
	private static List<Body> objMisc = new List<Body>();
	/// <summary>
	/// Keys asked for without a translation, each kept once and logged when the application quits.
	/// </summary>
	private static List<string> missing = new List<string>();

	public static UIManager me;
	/// <summary>
	/// Time at Start; OnReady uses it to measure how long startup has been waiting.
	/// </summary>
	private float start;
	private static int fpsFrames = 0;
	private static float fpsAccum = 0f;
    	private static float fpsUpdateInterval = .5f;

	/// <summary>
	/// Set at the end of Start; it is one of the conditions OnReady waits for.
	/// </summary>
	public static bool isReady = false;

	/// <summary>
	/// Publishes the singleton that every static member relies on. colours is static and
	/// Dictionary.Add throws for a key already present, so these entries can be added only once per
	/// run.
	/// </summary>
	void Awake() {
		UIManager.me = this;
        colours.Add("grey", ParseColour("A9A9A9"));
        colours.Add("white", ParseColour("FFFFFF"));
        colours.Add("beige", ParseColour("EEE8AA"));
        colours.Add("yellow", ParseColour("FFFACD"));
        colours.Add("red", ParseColour("FA8072"));
        colours.Add("pink", ParseColour("FFA07A"));
        colours.Add("brown", ParseColour("DEB887"));
        colours.Add("orange", ParseColour("F4A460"));
        colours.Add("blue", ParseColour("6495ED"));
        colours.Add("aqua", ParseColour("B0E0E6"));
        colours.Add("green", ParseColour("90EE90"));
	}
	/// <summary>
	/// Returns the active, non-toolbar window whose dfPanel has the highest ZOrder, or null when no
	/// window qualifies. A window needs both dfPanel and CustomWindow. A ZOrder at or below -99 is
	/// never chosen, and on equal ZOrder the earliest window in the list wins.
	/// </summary>
	public static GameObject GetTopmostActiveWindow() {
		int max = -99;
		GameObject topmost = null;
		foreach (var wnd in me.windows) {
			if (wnd.activeSelf) {
				var pnl = wnd.GetComponent<dfPanel>();
				if (pnl != null && pnl.ZOrder > max) {
					var win = wnd.GetComponent<CustomWindow>();
					if (win != null && !win.isToolbar) {
						topmost = wnd;
						max = pnl.ZOrder;
					}
				}
			}
		}
		return topmost;
	}
    /// <summary>
    /// Parses hex digits with an optional '#'. For example, "1A2B3C" becomes 0x001A2B3C, and on a
    /// little-endian platform BitConverter yields the bytes 3C, 2B, 1A, 00. So bytes[2] (0x1A) is
    /// red, bytes[1] (0x2B) is green and bytes[0] (0x3C) is blue, each divided by 255. Alpha is
    /// always 1.
    /// </summary>
    public static Color ParseColour(string code) {
        if (code == string.Empty)
            return Color.white;

        byte[] bytes = BitConverter.GetBytes(int.Parse(code.Replace("#", string.Empty), System.Globalization.NumberStyles.HexNumber));
        return new Color(
            bytes[2] / 255f,
            bytes[1] / 255f,
            bytes[0] / 255f,
            1f);
    }
	void Start () {
		start = Time.time;
		// Subscribing before Init means a ready event raised during Init itself still reaches
		// OnNativeAPIReady.
		NativeAPI.onReady += OnNativeAPIReady;
		NativeAPI.Init ();
		isReady = true;
	}
	/// <summary>
	/// Activates every registered window, hides the ad menu and sets up menuTargets with the wide
	/// button prefab. UpdateUnlocks is subscribed to purchase updates before billing starts, so no
	/// update is missed. Polling of OnReady begins after 1 s and repeats every 0.5 s.
	/// </summary>
	private void OnNativeAPIReady() {
		foreach (var w in windows) {
			w.SetActive (true);
		}
		mnuAd.me.gameObject.SetActive (false);
		UIManager.me.menuTargets.Init (UIManager.me.pfbWideButton, 10, new Vector3 (0f, -65f));
		mnuInfo.me.gameObject.SetActive (true);

		NativeAPI.LogView ("Start");
		NativeAPI.UpdateMoreApps ();
		NativeBilling.onPurchasesUpdated += UpdateUnlocks;
		NativeBilling.Init ();
		NativeAPI.LogDebug ("UIManager.OnNativeAPIReady: complete");
		InvokeRepeating ("OnReady", 1f, .5f);
	}
	public void OnReady() {
		float waiting = Time.time - start;
		// After 5 s of waiting, each poll names the subsystems still pending.
		if (waiting > 5f) {
			List<string> waits = new List<string> ();
			if (!NativeAPI.isReady)
				waits.Add ("NativeAPI");
			if (!SolarManager.isReady)
				waits.Add ("SolarMAnager");
			if (!UIManager.isReady)
				waits.Add ("UIManager");
			if (!NativeAPI.spaceFeed.isReady)
				waits.Add ("NativeAPI.SpaceFeed");
			if (NativeAPI.me.versionType == NativeAPIVersionType.IAP && !NativeBilling.isReady)
				waits.Add ("NativeBilling");

			UnityEngine.Debug.LogWarning ("UIManager.OnReady: Waiting " + waiting.ToString ("0.0") + ": " + string.Join (", ", waits.ToArray ()));
		}
		// Billing readiness is required only for the IAP version type. Once every condition holds,
		// polling stops, unlocks are applied and ads start.
		if (NativeAPI.isReady && SolarManager.isReady && UIManager.isReady && NativeAPI.spaceFeed.isReady) {
			if ((NativeAPI.me.versionType == NativeAPIVersionType.IAP && NativeBilling.isReady) || (NativeAPI.me.versionType != NativeAPIVersionType.IAP)) {
				CancelInvoke ("OnReady");
				NativeAPI.LogDebug ("UIManager.OnReady: app ready");

				UpdateUnlocks ();

				NativeAds.Init (OnAdsReady);
				NativeAPI.LogDebug ("UIManager.OnInterstitialDismissed: Startup complete");
				SoundManager.PlayConnection(Application.loadedLevelName, false, 0);
				Splash.Hide ();

				// A feed with entries is shown; with an empty feed, the blocker is removed
				// instead.
				if (NativeAPI.spaceFeed.feedData.Count > 0) {
					mnuFeed.Show ();
				} else {
					pnlBlocker.Unblock ();
				}

				if (!PellaVex.Settings.me.isLanguageSet) {
					mnuLanguage.Show (null);
				}
			}
		}
	}
	/// <summary>
	/// Callback for NativeAds.Init: shows the banner and preloads an interstitial.
	/// </summary>
	public void OnAdsReady() {
		NativeAds.ShowBanner ();
		NativeAds.CacheInterstitial ();
	}
	void Update () {
		UpdateFPS ();

		// Escape asks to quit only when the blocker panel is hidden and the user is not in free
		// flight.
		if (Input.GetKeyUp(KeyCode.Escape) && !pnlBlocker.me.gameObject.activeSelf && mode != UIMode.FreeFlight) {
			ConfirmQuit (me.name);
		}
	}
	/// <summary>
	/// The handler is removed on both disable and destroy. Removing a handler that is not
	/// subscribed has no effect, so the second removal does nothing.
	/// </summary>
	void OnEnable() {
		EasyTouch.On_TouchDown += OnTouchDown;
	}
	void OnDisable() {
		EasyTouch.On_TouchDown -= OnTouchDown;
	}
	void OnDestroy() {
		EasyTouch.On_TouchDown -= OnTouchDown;
	}
	// checks whether the menu is currently underneath the mouse
	private bool IsMenuButtonUnderMouse(PopupMenu menu) {
		if (dfInputManager.ControlUnderMouse == null)
			return false;

		// Walks at most 7 ancestors of the control under the pointer, stopping at the first
		// dfPanel. A hit on the menu control itself (depth == 1) counts as not over a menu button,
		// only a hit on one of its descendants does.
		int depth = 1;
		var ctl = menu.GetComponent<dfControl>();
		for (var t = dfInputManager.ControlUnderMouse; t != null && depth < 8; t = t.Parent, depth++) {
			if (t.Equals(ctl)) {
				if (depth == 1) {
					return false;
				} else {
					return true;
				}
			}
			if (t.GetComponent<dfPanel>() != null) {
				break;
			}
		}
		return false;
	}

	#region UI Event Handlers
	/// <summary>
	/// Closes the options popup on a touch anywhere except one of its buttons.
	/// </summary>
	void OnTouchDown (Gesture gesture) {
		if (menuOptions.IsOpen) {
			if (!IsMenuButtonUnderMouse(menuOptions)) {
				menuOptions.Hide ();
			}
		}
	}
	#endregion

	#region FPS
	public static void ShowFPS(bool show) {
		me.txtFPS.SetActive (show);
	}
	/// <summary>
	/// Averages the instantaneous rate, timeScale/deltaTime, over about 0.5 s. Example: 30 frames
	/// at 1/60 s each give an accumulator of 1800, so 1800/30 shows "60 FPS". Under slow motion,
	/// timeScale lowers the shown value; paused frames (deltaTime 0) are left out.
	/// </summary>
	private static void UpdateFPS() {
		if (PellaVex.Settings.me.showFPS && Time.deltaTime > 0) {
			fpsTimeLeft -= Time.deltaTime;
			fpsAccum += Time.timeScale/Time.deltaTime;
			++fpsFrames;
			
			if( fpsTimeLeft <= 0.0 ) {
				me.txtFPS.GetComponent<dfLabel>().Text = string.Format("{0} FPS", Mathf.RoundToInt(fpsAccum/fpsFrames));
				fpsTimeLeft = fpsUpdateInterval;
				fpsFrames = 0;
				fpsAccum = 0f;
			}
		}
	}
	#endregion

	#region UI Event Handlers

	#region Options Menu
	/// <summary>
	/// Each options handler closes the popup; Prefs opens the settings menu first.
	/// </summary>
	private static void OnOptionsQuitClicked (StandardButton source) {
		me.menuOptions.Hide ();
	}
	private static void OnOptionsPrefsClicked (StandardButton source) {
		mnuSettings.Show ();
		me.menuOptions.Hide ();
	}
	private static void OnOptionsInfoBoxClicked (StandardButton source) {
		me.menuOptions.Hide ();
	}
	private static void OnOptionsOrbitsClicked (StandardButton source) {
		me.menuOptions.Hide ();
	}
	private static void OnOptionsAboutClicked (StandardButton source) {
		me.menuOptions.Hide ();
	}
	#endregion

	#region Planets Menu
	/// <summary>
	/// Resolves the planet bodies on first use, then clears and re-shows menuTargets. With nothing
	/// selected, the menu stays empty. A selected sun lists the eight default planets, a moon lists
	/// its parent and the parent's moons, and a planet alternates between the defaults and its own
	/// children.
	/// </summary>
	private static void BuildPlanetsMenu() {
		if (objPlanets.Count == 0) {
			foreach (var name in planets) {
				objPlanets.Add (SolarManager.FindBody (name));
			}
		}

		me.menuTargets.Clear ();
		me.menuTargets.Show (false);

		if (SolarManager.me.objSelected == null)
			return;
		
		var body = SolarManager.me.objSelected.GetComponent<Body> ();

		if (SolarManager.me.objSelected == null)
			return;

		// A selection outside planets mode, or a scene that is not ready, falls back to the sun.
		if (body == null || body.mode != UIMode.Planets || !SolarManager.isReady) {
			body = SolarManager.me.objSol;
		}
		// Whenever something is selected, the sun's button comes first.
		me.menuTargets.AddButton (Language.Get(SolarManager.me.objSol.caption.ToLower ().Replace(" ", string.Empty)), SolarManager.me.objSol.icon, OnPlanetClicked, SolarManager.me.objSol.name);
		if (body.name == "sol") {
			AddDefaultPlanetButtons ();
			// While the scene is not ready, the sun stands for any selection. Clearing
			// isModeToggle here makes the next build for a planet with children list those
			// children.
			if (!SolarManager.isReady) {
				isModeToggle = false;
			}
		} else if (body.type == BodyType.Moon) {
			// Lists the parent and all of the parent's children, the moon included. Clearing
			// isModeToggle makes a later build for a planet list its children.
			me.menuTargets.AddButton (body.objParent.caption, body.objParent.icon, OnPlanetClicked, body.objParent.name);
			foreach (var child in body.objParent.objChildren) {
				me.menuTargets.AddButton (Language.Get(child.caption.ToLower().Replace(" ", string.Empty)), child.icon, OnPlanetClicked, child.name);
			}
			isModeToggle = false;
		} else {
			// Example: after switching to planets with a planet that has children selected,
			// isModeToggle is true. So the defaults are listed and the flag becomes false. If the
			// next click fails to navigate, OnPlanetClicked rebuilds the menu and the children are
			// listed.
			if (isModeToggle || body.objChildren.Count == 0) {
				AddDefaultPlanetButtons ();
			} else {
				me.menuTargets.AddButton (Language.Get(body.caption.ToLower().Replace(" ", string.Empty)), body.icon, OnPlanetClicked, body.name);
				foreach (var child in body.objChildren) {
					me.menuTargets.AddButton (Language.Get(child.caption.ToLower().Replace(" ", string.Empty)), child.icon, OnPlanetClicked, child.name);
				}
			}
			isModeToggle = !isModeToggle;
		}
	}
	private static void AddDefaultPlanetButtons() {
		foreach (var obj in objPlanets) {
			me.menuTargets.AddButton (Language.Get(obj.caption.ToLower ().Replace(" ", string.Empty)), obj.icon, OnPlanetClicked, obj.name);
		}
	}
	private static void BuildPlanetsSubMenu() {
	}
	/// <summary>
	/// Rebuilds only when NavigateToBody returns false; through isModeToggle, each rebuild swaps
	/// between the defaults and the selected body's children.
	/// </summary>
	private static void OnPlanetClicked(StandardButton source) {
		if (!SolarManager.NavigateToBody (source.id)) {
			BuildPlanetsMenu ();
		}
	}
	#endregion

	#region Misc menu
	/// <summary>
	/// Works like BuildPlanetsMenu without the sun button or the moon case. The defaults are listed
	/// when isModeToggle is set, the selection has no Body, or the body has no children; otherwise
	/// the body and its children are listed. Each build flips isModeToggle.
	/// </summary>
	public static void BuildMiscMenu() {
		if (objMisc.Count == 0) {
			foreach (var name in misc) {
				objMisc.Add (SolarManager.FindBody (name));
			}
		}

		me.menuTargets.Clear ();
		me.menuTargets.Show (false);

		if (SolarManager.me.objSelected == null)
			return;

		var body = SolarManager.me.objSelected.GetComponent<Body> ();
		
		if (isModeToggle || body == null || body.objChildren.Count == 0) {
			AddDefaultMiscButtons ();
			isModeToggle = !isModeToggle;
		} else {
			me.menuTargets.AddButton (body.caption, body.icon, OnPlanetClicked, body.name);
			foreach (var child in body.objChildren) {
				me.menuTargets.AddButton (Language.Get(child.caption.ToLower().Replace(" ", string.Empty)), child.icon, OnPlanetClicked, child.name);
			}
			isModeToggle = !isModeToggle;
		}
	}
	/// <summary>
	/// Fixed ids, including "thebelt", which is not in misc. These buttons use OnMiscClicked, which
	/// does not rebuild the menu when navigation fails.
	/// </summary>
	public static void AddDefaultMiscButtons() {
		me.menuTargets.AddButton (Language.Get("thebelt"), "icnAsteroid", OnMiscClicked, "thebelt");
		me.menuTargets.AddButton (Language.Get("eris"), "icnAsteroid", OnMiscClicked, "eris");
		me.menuTargets.AddButton (Language.Get("ceres"), "icnAsteroid", OnMiscClicked, "ceres");
		me.menuTargets.AddButton (Language.Get("vesta"), "icnAsteroid", OnMiscClicked, "vesta");
		me.menuTargets.AddButton (Language.Get("pluto"), "icnMoon", OnMiscClicked, "pluto");
	}
	private static void OnMiscClicked(StandardButton source) {
		SolarManager.NavigateToBody (source.id);
	}
	#endregion

	#region Spacecraft Menu
	/// <summary>
	/// Lists craft in SpacecraftManager order; while spacecraft are locked, the loop stops after
	/// the first, so only one is offered.
	/// </summary>
	public static void BuildSpacecraftMenu() {
		me.menuTargets.Clear ();
		me.menuTargets.Show (false);
		foreach (var craft in SpacecraftManager.spacecraft) {
			me.menuTargets.AddButton (craft.caption, "icnSpacecraft", OnSpacecraftClicked, craft.name);
			if (!isSpacecraftUnlocked)
				break;
		}
	}
	private static void OnSpacecraftClicked(StandardButton source) {
		SpacecraftManager.NavigateTo (source.id);
	}
	public static void OnUnlockSpacecraftClicked(StandardButton source) {

	}
	#endregion

	#region Rockets Menu
	public static void BuildRocketsMenu() {
		me.menuTargets.Clear ();
		me.menuTargets.Show (false);
		me.menuTargets.AddButton ("Saturn V", "icnSaturnV", OnRocketClicked, "saturnv");
	}
	private static void OnRocketClicked(StandardButton source) {
		
	}
	#endregion
	#endregion

	#region Communications
	/// <summary>
	/// Both buttons run onClicked, but only the first opens the rating.
	/// </summary>
	public static void RateApp(string source, OnMsgButtonClicked onClicked = null) {
		mnuMsg.Confirm (Language.Get("rate"), Language.Get("raterequest"), Language.Get("ratenow"), () => {
			NativeAPI.RateApp(source);
			if (onClicked != null)
				onClicked.Invoke();
		}, Language.Get("later"), () => {
			if (onClicked != null)
				onClicked.Invoke();
		}, false);
	}

	public static void GotoMoreApps(GameObject source) {
		mnuMoreApps.Show (source);
	}

	public static void GotoTwitter(string source) {
		NativeAPI.LogClick ("Twitter", source);
		Application.OpenURL(NativeAPI.urlSpaceTwitter);
	}

	/// <summary>
	/// Sends the localized "sharemsg" text, unless moreApps has an entry for this bundle id with a
	/// description in the current language (both lowercased). When confirm is true the user is
	/// asked first, and "later" does nothing.
	/// </summary>
	public static void ShareApp(string source, bool confirm) {
		string msg = Language.Get ("sharemsg");
		MoreApps_App matched = NativeAPI.moreApps == null ? null : NativeAPI.moreApps.FindById(BundleInfo.bundleIdentifier.ToLower());
		if (matched != null && matched.description.ContainsKey(PellaVex.Settings.me.language.ToLower())) {
			NativeAPI.LogDebug("ShareApp: Sharing moreapps description for " + BundleInfo.bundleIdentifier);
			msg = matched.description[PellaVex.Settings.me.language.ToLower()];
		}

		if (confirm) {
			mnuMsg.Confirm(Language.Get ("share"), Language.Get ("sharerequest"), Language.Get ("sharenow"), () => {
				NativeAPI.ShareApp("Share with your friends", msg, source, PellaVex.Settings.me.language);
			}, Language.Get("later"), () => {}, false);
		} else {
			NativeAPI.ShareApp("Share with your friends", msg, source, PellaVex.Settings.me.language);
		}
	}

	public static string urlFeedback = "http://apps.example/solar-explorer/"; 
	public static string urlFAQ = "http://apps.example/solar-explorer/solar-explorer-faq/"; 
	public static string urlNews = "http://apps.example/category/space-exploration/"; 

	public static void GotoFAQ(string source) {
		NativeAPI.LogClick ("FAQ", source);
		Application.OpenURL(urlFAQ);
	}

	public static void GotoFeedback(string source) {
		NativeAPI.LogClick ("Feedback", source);
		Application.OpenURL(urlFeedback);
	}

	/// <summary>
	/// Either button quits. The "rate" button logs and opens the rating first, while the "quit"
	/// button mutes sound before logging.
	/// </summary>
	public static void ConfirmQuit(string source) {
		mnuMsg.Confirm (Translate("quit"), Translate("confirmquit"), Translate("rate"), () => {
			NativeAPI.LogClickQuit(source);
			NativeAPI.RateApp(me.name);
			Application.Quit();
		}, Translate("quit"), () => {
			SoundManager.SetVolume(0f);
			NativeAPI.LogClickQuit(source);
			Application.Quit();
		}, true);
	}
	#endregion

	#region Localization
	public static void Translate(List<GameObject> objs) {
		foreach (var obj in objs) {
			Translate(obj);
		}
	}

	/// <summary>
	/// Does nothing until SetLanguage has found a font. The key is the lowercased object name with
	/// a leading "lbl" dropped, so "lblConfirmQuit" gives "confirmquit". Objects without a dfLabel
	/// are skipped.
	/// </summary>
	public static void Translate(GameObject obj) {
        if (me == null || me.selectedFont == null)
            return;

		string id = obj.name.ToLower();
		if (id.StartsWith("lbl")) {
			id = id.Substring(3, id.Length - 3);
		}
		var lbl = obj.GetComponent<dfLabel> ();
		if (lbl != null) {
			lbl.Font = me.selectedFont;
			lbl.Atlas = me.selectedFont.Atlas;
			lbl.Text = Translate (id);
		}
	}

	/// <summary>
	/// Unknown keys come back as "* key *" and are recorded once in missing for the warning logged
	/// at quit.
	/// </summary>
	public static string Translate(string text) {
		if (!Language.Has(text)) {
			if (!missing.Contains(text))
				missing.Add(text);
			return "* " + text + " *";
		}
		return Language.Get(text);
	}
	#endregion

	#region Display
	/// <summary>
	/// Applies to every target button, to the info tooltip once it is ready, and to the five
	/// main-menu buttons.
	/// </summary>
	public static void SetLowRes(bool set) {
		foreach (var menu in me.menuTargets.buttons) {
			menu.GetComponent<WidePopup>().SetLowRes(set);
		}
		if (mnuInfo.isReady) {
			mnuInfo.SetLowRes(set);
		}

		mnuMain.me.btnFreeFlight.GetComponent<WidePopup>().SetLowRes(set);
		mnuMain.me.btnMisc.GetComponent<WidePopup>().SetLowRes(set);
		mnuMain.me.btnMode.GetComponent<WidePopup>().SetLowRes(set);
		mnuMain.me.btnPlanets.GetComponent<WidePopup>().SetLowRes(set);
		mnuMain.me.btnSpacecraft.GetComponent<WidePopup>().SetLowRes(set);
	}

	/// <summary>
	/// The "languagefont" text is used as a prefix. The first font in each list whose name starts
	/// with it is selected, or null if none does.
	/// </summary>
	public static void SetLanguage () {
		NativeAPI.LogDebug("UIManager.SetLanguage: setting language " + PellaVex.Settings.me.language);

		string currentFont = Language.Get("languagefont");
		// find corresponding fonts
		me.selectedFont = me.fonts.Find((f) => f.name.StartsWith(currentFont));
		me.selectedTK2DFont = me.tk2dFonts.Find((f) => f.name.StartsWith(currentFont));
		// update menu items
		mnuMain.me.Translate ();
		me.menuMode.Translate ();
		me.menuTargets.Translate ();
		// update body labels and captions
		foreach (var body in objPlanets) {
			body.Translate();
		}
		// update windows
		foreach (var win in me.windows) {
			var cwin = win.GetComponent<CustomWindow>();
			if (cwin != null) {
				cwin.Translate();
			}
		}
		// update tooltip
		mnuInfo.UpdateText ();
		// update micro labels
		if(me.selectedFont != null) {
			// Labels are retranslated only when a dfFont matched, since Translate(GameObject)
			// needs selectedFont.
			foreach (var lbl in me.labels) {
				lbl.Translate();
			}
		}
	}
	#endregion

	#region Flight Modes
	/// <summary>
	/// HideToolbars and ShowToolbars switch the same three objects in opposite directions.
	/// </summary>
	public static void HideToolbars() {
		me.menuTargets.gameObject.SetActive (false);
		mnuMain.me.gameObject.SetActive (false);
		me.menuControl.gameObject.SetActive (false);
	}

	public static void ShowToolbars() {
		me.menuTargets.gameObject.SetActive (true);
		mnuMain.me.gameObject.SetActive (true);
		me.menuControl.gameObject.SetActive (true);
	}

	public static void EnableFlightMode(bool isActive) {
		// Returns when the spaceship controls' active state already matches the request, so
		// repeated calls do nothing.
		if ((isActive && mnuSpaceshipControl.me.gameObject.activeSelf) || 
			(!isActive && !mnuSpaceshipControl.me.gameObject.activeSelf)) {
			return;
		}

		// Here mode is still the previous one when called from the mode setter, so that mode is
		// what gets restored later.
		if (isActive) {
			preFlightMode = mode;
			SolarManager.ShowPrimaryBodyOrbitRings(false);
		}
		
		if (isActive) {
			// A far clip plane of 2000 applies in flight, and 600 otherwise.
			OrbitCam.me.cam.farClipPlane = 2000f;
		} else {
			OrbitCam.me.cam.farClipPlane = 600f;
		}

		mnuInfo.Show (!isActive);
		mnuMain.me.gameObject.SetActive (!isActive);
		me.menuControl.gameObject.SetActive (!isActive);
		me.menuTargets.gameObject.SetActive(!isActive);

		if (isActive) {
			mnuSpaceshipControl.Show ();
		} else {
			mnuSpaceshipControl.Hide ();
		}
		Spaceship.EnableFlightMode (isActive);

		// Leaving flight clears the camera target and the selection, moves the camera axis to the
		// camera and navigates to earth.
		if (!isActive) {
			OrbitCam.me.camDstObject = null;
			SolarManager.me.objSelected = null;
			OrbitCam.me.camAxis.transform.position = OrbitCam.me.cam.transform.position;
			SolarManager.NavigateToBody("earth");
		}

		HolidayManager.me.flightMode = isActive;
	}

	/// <summary>
	/// Assigning mode runs the setter, which passes false to EnableFlightMode for any
	/// non-FreeFlight value and then rebuilds that mode's menu.
	/// </summary>
	public static void ExitFlightMode() {
		mode = preFlightMode;
		HolidayManager.me.flightMode = false;
	}
	#endregion
	#region Shared Stuff
	public static void DoButtonClick() {
		SoundManager.PlaySFX ("ButtonTap", false);
	}
	#endregion
	#region Native Monetization
	/// <summary>
	/// A Full version unlocks both features. When the build has ads, the spacecraft flag is
	/// recomputed from the purchase record or the editor flag, replacing the value set above, and
	/// ads are turned off once either feature is unlocked. In spacecraft mode the menu is rebuilt
	/// so every craft appears. The unlock button shows only while both features are locked.
	/// </summary>
	public static void UpdateUnlocks() {
		if (NativeAPI.me.versionType == NativeAPIVersionType.Full) {
			isSpacecraftUnlocked = true;
			isRocketryUnlocked	= true;
		}

		if (NativeAPI.me.hasAds) {
			isSpacecraftUnlocked = NativeBilling.HasPurchasedByProductId (me.productIdUnlockSpacecraft) || (Application.isEditor && isUnlockedInEditor);
			if (isSpacecraftUnlocked || isRocketryUnlocked) {
				NativeAds.SetAdsEnabled (false);
			} else {
				NativeAds.SetAdsEnabled (true);
			}
		}

		if (isSpacecraftUnlocked && _mode == UIMode.Spacecraft) {
			BuildSpacecraftMenu ();
			mnuMain.me.btnMode.GetComponent<WidePopup> ().Clone (mnuMain.me.btnSpacecraft.GetComponent<WidePopup> ());
			mnuMain.ShowSpacecraftButtons ();
		}
		NativeAPI.LogDebug ("UIManager.UpdateUnlocks: " + isSpacecraftUnlocked.ToString ());

		mnuSpeed.me.btnCalendar.SetActive (isSpacecraftUnlocked || isRocketryUnlocked);
		mnuSpeed.me.pnlDate.SetActive (isSpacecraftUnlocked || isRocketryUnlocked);
		mnuSpeed.me.txtSpeed.TextAlignment = isSpacecraftUnlocked || isRocketryUnlocked ? TextAlignment.Left : TextAlignment.Center;

		mnuControl.me.btnUnlock.gameObject.SetActive (!(isSpacecraftUnlocked || isRocketryUnlocked));
	}

	/// <summary>
	/// In the editor, no store is involved: the editor flag is set and the thanks shown at once. On
	/// a device, a successful purchase refreshes unlocks, thanks the user and calls onComplete. A
	/// failure is only logged, and onComplete is not called.
	/// </summary>
	public static void UnlockSpacecraft(System.Action onComplete) {
		if (Application.isEditor) {
			isUnlockedInEditor = true;
			UpdateUnlocks ();
			mnuMsg.Info (UIManager.Translate("unlocked"), UIManager.Translate("thankyou"), UIManager.Translate("ok"), null);
			if (onComplete != null)
				onComplete();
		} else {
			NativeBilling.Purchase (me.productIdUnlockSpacecraft, (receipt) => {
				NativeAPI.LogPurchaseSuccess (receipt.productId);
				UpdateUnlocks ();
				mnuMsg.Info (UIManager.Translate ("unlocked"), UIManager.Translate ("thankyou"), UIManager.Translate ("ok"), null);
				if (onComplete != null) {
					onComplete ();
				}
			}, ( productId, reason) => {
				NativeAPI.LogPurchaseFailed (productId, reason.ToString ());
			});
		}
	}
	#endregion
	/// <summary>
	/// Reports every translation key that was asked for but missing during the run.
	/// </summary>
	void OnApplicationQuit() {
		if (missing.Count > 0) {
			UnityEngine.Debug.LogWarning("Missing translations: " + string.Join(", ", missing.ToArray()));
		}
	}
}
