// The scenes, built as the engine would load them: objects, components and the field values a
// scene file would hold. Creation order is load order (Awake, then Start, in this order).
using System.Collections.Generic;
using UnityEngine;
using EnergyBarToolkit;

/// <summary>
/// Each private builder creates one scene's objects in code, and Register maps each scene name to
/// its builder. Helpers such as Obj, Ui, Label and Button build the small parts that the scene
/// builders put together.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// SolarSystem is registered under this name, and Splash sets it as the level to load, so the
	/// two stay in step through this one constant.
	/// </summary>
	public const string MainScene = "main";
	// Scenes drawn with IMGUI: their clicks go by caption and `show` lists the last GUI pass.
	public static readonly string[] Imgui = { "deepspace", "amazonads", "jsuse" };

	/// <summary>
	/// Program.Main calls this before Engine.LoadScene, so every name must be registered by then.
	/// The names in Imgui must match names used here, or Program will treat those scenes as DF
	/// scenes.
	/// </summary>
	public static void Register()
	{
		// "app" is the scene Program runs when it gets no argument. Its Splash object then leads
		// on to MainScene.
		Engine.RegisterScene("app", Splash);
		Engine.RegisterScene(MainScene, SolarSystem);
		Engine.RegisterScene("deepspace", DeepSpace);
		Engine.RegisterScene("amazonads", AmazonAds);
		Engine.RegisterScene("jsuse", JSUse);
		Engine.RegisterScene("energybar", EnergyBarDemo);
	}

	// ---- building blocks ----

	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		// SetParent with false keeps the new object's local transform as given. This lets callers
		// set localPosition later, relative to the parent, as BeltTarget does. A null parent makes
		// the object a scene root.
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		// The object is deactivated straight after it is made, before any component is added. Its
		// children and their components then start inactive in the hierarchy until something
		// activates it.
		if (!active)
			go.SetActive(false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>
	/// Each DF control gets its own new object. The active flag goes on to Obj, so an inactive
	/// window starts inactive together with everything built under it.
	/// </summary>
	static T Ui<T>(string name, Transform parent, bool active = true) where T : dfControl { return Add<T>(Obj(name, parent, active)); }

	static dfLabel Label(string name, Transform parent, string text = "", List<GameObject> labels = null)
	{
		// The text defaults to an empty string. Program.Show skips labels with empty text, so a
		// caption shows up only once something fills it in.
		dfLabel l = Ui<dfLabel>(name, parent);
		l.Text = text;
		// Passing a window's labels list registers the caption with that window. Passing null
		// leaves the label out of every list.
		if (labels != null)
			labels.Add(l.gameObject);
		return l;
	}

	static dfSprite Icon(Transform parent, string sprite)
	{
		dfSprite s = Ui<dfSprite>("icon", parent);
		s.SpriteName = sprite;
		return s;
	}

	// A clickable DF button reporting to its window through StandardButton; `key` names its
	// caption label ("lbl" + key, the translation key), added to the window's labels.
	static GameObject Button(string name, Transform parent, string key = null, List<GameObject> labels = null, string sprite = null)
	{
		// The dfButton is added first, then StandardButton on the same object. The icon becomes a
		// child named "icon" and the caption a child named "lbl" plus the key, so key "close"
		// gives a label "lblclose".
		GameObject b = Ui<dfButton>(name, parent).gameObject;
		Add<StandardButton>(b);
		if (sprite != null)
			Icon(b.transform, sprite);
		if (key != null)
			Label("lbl" + key, b.transform, "", labels);
		return b;
	}

	// A held button (calendar steppers): reports presses and releases through PressButton.
	static GameObject HoldButton(string name, Transform parent, string sprite)
	{
		// Steppers have an icon but no caption, so they add nothing to any labels list.
		GameObject b = Ui<dfButton>(name, parent).gameObject;
		Add<PressButton>(b);
		Icon(b.transform, sprite);
		return b;
	}

	// A wide popup button: icon plus a normal and a low-resolution caption, both named after the key.
	static WidePopup WideButton(string name, Transform parent, string key, string sprite, List<GameObject> labels = null, bool active = true)
	{
		// The active flag applies only to the button object. btnRockets passes false, so the whole
		// button, captions included, starts inactive.
		GameObject b = Ui<dfButton>(name, parent, active).gameObject;
		Add<StandardButton>(b);
		WidePopup w = Add<WidePopup>(b);
		w.icon = Icon(b.transform, sprite);
		// Both captions have the same name, "lbl" plus the key. Both are added to the labels list
		// when one is given.
		w.labelNormal = Label("lbl" + key, b.transform, "", labels);
		w.labelLowRes = Label("lbl" + key, b.transform, "", labels);
		// The low-resolution caption starts hidden. Program.Show skips controls that are not
		// visible, so at first only the normal caption is listed.
		w.labelLowRes.IsVisible = false;
		return w;
	}

	static T Window<T>(string name, bool active, Vector2 size) where T : MonoBehaviour
	{
		// Windows are root-level dfPanels. The behaviour T goes on the same object afterwards, so
		// it can reach the panel through GetComponent, as mnuInfo's tweens do below.
		dfPanel p = Ui<dfPanel>(name, null, active);
		p.Size = size;
		return Add<T>(p.gameObject);
	}

	static Material Mat(string name)
	{
		// The material carries only a name, which is all these builders set on it.
		Material m = new Material();
		m.name = name;
		return m;
	}

	// ---- app: the splash scene, which loads the main scene additively ----

	static void Splash()
	{
		GameObject go = Obj("Splash");
		// The splash behaviour gets MainScene as the level it moves on to. Its texture child is
		// named "splash".
		Splash s = Add<Splash>(go);
		s.levelName = MainScene;
		Add<GUITexture>(Obj("splash", go.transform));
	}

	/// <summary>
	/// Builds the main scene in this order: cameras, UI templates, windows, the native layer, then
	/// the solar system, spacecraft and extras. Later parts reuse objects made earlier, such as
	/// vectorCam, cam and the product ids.
	/// </summary>
	static void SolarSystem()
	{
		// cameras: the orbit camera carries OrbitCam; its axis follows the target
		GameObject camObj = Obj("Main Camera");
		// The MainCamera tag lets lookups of the main camera by tag find this one.
		camObj.tag = "MainCamera";
		Camera cam = Add<Camera>(camObj);
		OrbitCam orbit = Add<OrbitCam>(camObj);
		orbit.cam = cam;
		// CamAxis is a separate root object, not a child of the camera. Program's camera line
		// works out zoom as the distance between the two.
		orbit.camAxis = Obj("CamAxis");
		Camera vectorCam = Add<Camera>(Obj("VectorCam"));
		// The same vector camera also goes to SolarManager.camVector further down.
		Add<Preinit>(Obj("Preinit")).vectorCam = vectorCam;

		// UI manager; fonts and prefabs are kept as inactive templates under Assets
		GameObject uiObj = Obj("UIManager");
		UIManager ui = Add<UIManager>(uiObj);
		// These product ids are passed again to the store plugin at 606 and 607, so the UI and the
		// store use the same strings.
		ui.productIdUnlockSpacecraft = "unlock_spacecraft";
		ui.productIdUnlockRocketry = "unlock_rocketry";
		// Assets stays inactive, so its templates never count as active in the hierarchy.
		// Program.Show therefore never lists them.
		GameObject assets = Obj("Assets", null, false);
		dfAtlas atlas = Add<dfAtlas>(Obj("Atlas", assets.transform));
		dfFont font = Add<dfFont>(Obj("OpenSans", assets.transform));
		font.Atlas = atlas;
		ui.fonts.Add(font);
		tk2dFont tkFont = Add<tk2dFont>(Obj("OpenSans tk2d", assets.transform));
		// The font data sits on the same object as the tk2d font that refers to it.
		tkFont.data = Add<tk2dFontData>(tkFont.gameObject);
		ui.tk2dFonts.Add(tkFont);
		Transform prefabs = assets.transform;

		// A body-label template with three children: a GUIText "text", a GUITexture "icon", and a
		// tk2d variant "micro" with its own text and icon.
		GameObject pfbLabel = Obj("pfbBodyLabel", prefabs);
		BodyLabel bl = Add<BodyLabel>(pfbLabel);
		bl.text = Add<GUIText>(Obj("text", pfbLabel.transform));
		Add<BodyLabelText>(bl.text.gameObject);
		bl.icon = Add<GUITexture>(Obj("icon", pfbLabel.transform));
		bl.isIconVisible = true;
		bl.isLabelVisible = true;
		BodyLabelTK2D micro = Add<BodyLabelTK2D>(Obj("micro", pfbLabel.transform));
		micro.text = Add<tk2dTextMesh>(Obj("text", micro.transform));
		micro.icon = Add<tk2dSprite>(Obj("icon", micro.transform));
		ui.pfbBodyLabel = pfbLabel;
		ui.labelManager = Obj("labelManager");
		ui.pfbButton = Button("pfbButton", prefabs, null, null, "icnSpeed1");
		ui.pfbWideButton = WideButton("pfbWideButton", prefabs, "mode", "icnPlanet").gameObject;

		// The list-item templates are full buttons. Each carries the component that fills it from
		// data.
		GameObject pfbLanguage = Button("pfbLanguageItem", prefabs);
		Add<LanguageItem>(pfbLanguage).lblLanguage = Label("lblLanguage", pfbLanguage.transform, "");
		GameObject pfbFeed = Button("pfbFeedItem", prefabs);
		FeedItem fi = Add<FeedItem>(pfbFeed);
		fi.imgIcon = Icon(pfbFeed.transform, "icnNews");
		fi.txtHeading = Label("txtHeading", pfbFeed.transform);
		fi.txtBody = Label("txtBody", pfbFeed.transform);
		fi.lblRead = Label("lblRead", pfbFeed.transform).gameObject;
		GameObject pfbApp = Button("pfbAppItem", prefabs);
		// AppItem.Set writes txtHeading and calls Translate, which translates lblDownload and
		// fills txtBody. All three fields must be assigned here, or Set will fail on the first
		// missing one.
		AppItem ai = Add<AppItem>(pfbApp);
		ai.txtHeading = Label("txtHeading", pfbApp.transform);
		ai.txtBody = Label("txtBody", pfbApp.transform);
		ai.lblDownload = Label("lblDownload", pfbApp.transform).gameObject;

		// The FPS label is a scene root with empty text, so Show leaves it out until its text is
		// set.
		ui.txtFPS = Label("txtFPS", null, "").gameObject;

		// toolbars and windows; the windows hide themselves when they first wake, which
		// UIManager.OnNativeAPIReady brings about by activating each registered window
		GameObject blocker = Window<pnlBlocker>("pnlBlocker", true, new Vector2(1280, 720)).gameObject;
		// These two popup menus go to UIManager fields only, not into ui.windows below. mnuOptions
		// is set to hide itself automatically.
		ui.menuTargets = Window<PopupMenu>("mnuTargets", false, new Vector2(160, 720));
		PopupMenu options = Window<PopupMenu>("mnuOptions", false, new Vector2(200, 300));
		options.autoHide = true;
		ui.menuOptions = options;

		mnuMain main = Window<mnuMain>("mnuMain", true, new Vector2(1280, 80));
		main.isToolbar = true;
		main.btnMode = WideButton("btnMode", main.transform, "mode", "icnPlanet", main.labels).gameObject;
		// The mode popup is a child panel of the main toolbar. One PopupMenu is shared by
		// main.mnuMode and ui.menuMode.
		PopupMenu mode = Ui<dfPanel>("mnuMode", main.transform).gameObject.AddComponent<PopupMenu>();
		mode.autoHide = true;
		main.mnuMode = mode;
		ui.menuMode = mode;
		main.btnPlanets = WideButton("btnPlanets", mode.transform, "planets", "icnPlanet", main.labels).gameObject;
		main.btnMisc = WideButton("btnMisc", mode.transform, "misc", "icnAsteroid", main.labels).gameObject;
		main.btnSpacecraft = WideButton("btnSpacecraft", mode.transform, "spacecraft", "icnSpacecraft", main.labels).gameObject;
		// Rockets is the one mode button built inactive. Its captions still join main.labels.
		main.btnRockets = WideButton("btnRockets", mode.transform, "rockets", "icnSaturnV", main.labels, false).gameObject;
		main.btnFreeFlight = WideButton("btnFreeFlight", mode.transform, "freeflight", "icnSpaceship", main.labels).gameObject;

		mnuControl control = Window<mnuControl>("mnuControl", true, new Vector2(80, 480));
		// The control bar's buttons pass no key, so each gets an icon but no caption label.
		control.btnQuit = Button("btnQuit", control.transform, null, null, "icnQuit");
		control.btnOptions = Button("btnOptions", control.transform, null, null, "icnOptions");
		control.btnShare = Button("btnShare", control.transform, null, null, "icnShare");
		control.btnRate = Button("btnRate", control.transform, null, null, "icnRate");
		control.btnMoreApps = Button("btnMoreApps", control.transform, null, null, "icnMoreApps");
		control.btnUnlock = Button("btnUnlock", control.transform, null, null, "icnUnlock");
		ui.menuControl = control.gameObject;

		mnuInfo info = Window<mnuInfo>("mnuInfo", true, new Vector2(450, 600));
		info.isToolbar = true;
		info.licenseURL = "https://creativecommons.org/licenses/by-sa/3.0/";
		info.lblTitle = Label("lblTitle", info.transform);
		// txtText is a rich-text label, so Program.Show strips its tags and collapses whitespace
		// before printing it.
		info.txtText = Ui<dfRichTextLabel>("txtText", info.transform);
		info.btnWikipedia = Button("btnWikipedia", info.transform, "wikipedia", info.labels);
		info.btnHide = Button("btnHide", info.transform, "hide", info.labels);
		dfPanel infoPanel = info.GetComponent<dfPanel>();
		// Two Vector3 tweens named Show and Hide go on the info window. Both target its own panel
		// and last half a second.
		foreach (string tween in new[] { "Show", "Hide" })
		{
			dfTweenVector3 t = Add<dfTweenVector3>(info.gameObject);
			t.TweenName = tween;
			t.Target = infoPanel;
			t.Length = 0.5f;
		}

		mnuSpeed speed = Window<mnuSpeed>("mnuSpeed", false, new Vector2(400, 120));
		speed.isToolbar = true;
		speed.btnReset = Button("btnReset", speed.transform, null, null, "icnReset");
		speed.btnCalendar = Button("btnCalendar", speed.transform, null, null, "icnCalendar");
		// The speed slider's maximum is 100, its step 10 and its start value 50. It has no
		// caption, and its minimum is left as the slider's own.
		speed.sldSpeed = Ui<dfSlider>("sldSpeed", speed.transform);
		speed.sldSpeed.MaxValue = 100;
		speed.sldSpeed.StepSize = 10;
		speed.sldSpeed.Value = 50;
		speed.txtSpeed = Label("txtSpeed", speed.transform, "", speed.labels);
		// pnlDate groups the date, hour and minute labels under the speed bar. All three join
		// speed.labels.
		speed.pnlDate = Ui<dfPanel>("pnlDate", speed.transform).gameObject;
		speed.txtDate = Label("txtDate", speed.pnlDate.transform, "", speed.labels);
		speed.txtHour = Label("txtHour", speed.pnlDate.transform, "", speed.labels);
		speed.txtMin = Label("txtMin", speed.pnlDate.transform, "", speed.labels);

		mnuCalendar cal = Window<mnuCalendar>("mnuCalendar", false, new Vector2(500, 400));
		Label("lblCalendar", cal.transform, "", cal.labels);
		// Each field gets an up stepper, a value label and a down stepper, in that order. The
		// value labels stay out of cal.labels.
		cal.btnDayAdd = HoldButton("btnDayAdd", cal.transform, "icnUp");
		cal.lblDay = Label("lblDay", cal.transform);
		cal.btnDaySub = HoldButton("btnDaySub", cal.transform, "icnDown");
		cal.btnMonthAdd = HoldButton("btnMonthAdd", cal.transform, "icnUp");
		cal.lblMonth = Label("lblMonth", cal.transform);
		cal.btnMonthSub = HoldButton("btnMonthSub", cal.transform, "icnDown");
		cal.btnYearAdd = HoldButton("btnYearAdd", cal.transform, "icnUp");
		cal.lblYear = Label("lblYear", cal.transform);
		cal.btnYearSub = HoldButton("btnYearSub", cal.transform, "icnDown");
		cal.btnClose = Button("btnClose", cal.transform, "close", cal.labels);
		cal.btnApply = Button("btnApply", cal.transform, "apply", cal.labels);

		mnuSettings set = Window<mnuSettings>("mnuSettings", false, new Vector2(600, 600));
		Label("lblSettings", set.transform, "", set.labels);
		// Music and effects range from 0 to 100, flight speed from 10 to 200. Each control's
		// caption is a child named "lbl" plus its key.
		set.sldMusic = Slider("sldMusic", set.transform, "music", set.labels, 0, 100);
		set.sldSFX = Slider("sldSFX", set.transform, "sfx", set.labels, 0, 100);
		set.sldFlightSpeed = Slider("sldFlightSpeed", set.transform, "flightspeed", set.labels, 10, 200);
		set.chkShowFPS = Check("chkShowFPS", set.transform, "showfps", set.labels);
		set.chkShowTags = Check("chkShowTags", set.transform, "showtags", set.labels);
		set.chkLowRes = Check("chkLowRes", set.transform, "lowres", set.labels);
		set.chkShowEffects = Check("chkShowEffects", set.transform, "showeffects", set.labels);
		set.chkEnglishInfo = Check("chkEnglishInfo", set.transform, "englishinfo", set.labels);
		set.chkKeepAwake = Check("chkKeepAwake", set.transform, "keepawake", set.labels);
		set.chkHolidayMode = Check("chkHolidayMode", set.transform, "holidaymode", set.labels);
		set.btnLanguage = Button("btnLanguage", set.transform, "language", set.labels);
		set.btnSave = Button("btnSave", set.transform, "save", set.labels);
		set.btnClose = Button("btnClose", set.transform, "close", set.labels);

		mnuLanguage lang = Window<mnuLanguage>("mnuLanguage", false, new Vector2(400, 500));
		Label("lblLanguage", lang.transform, "", lang.labels);
		lang.pnlScroll = Ui<dfScrollPanel>("pnlScroll", lang.transform);
		// The language list takes its entries from the pfbLanguageItem template, which was built
		// under the inactive Assets.
		lang.pfbLanguageItem = pfbLanguage;

		mnuTools tools = Window<mnuTools>("mnuTools", false, new Vector2(600, 500));
		tools.lblTitle = Label("lblTitle", tools.transform);
		tools.btnRate = Button("btnRate", tools.transform, "rate", tools.labels);
		tools.btnShare = Button("btnShare", tools.transform, "share", tools.labels);
		tools.btnFeedback = Button("btnFeedback", tools.transform, "feedback", tools.labels);
		tools.btnNews = Button("btnNews", tools.transform, "news", tools.labels);
		tools.btnMoreApps = Button("btnMoreApps", tools.transform, "moreapps", tools.labels);
		tools.btnSettings = Button("btnSettings", tools.transform, "settings", tools.labels);
		tools.btnAbout = Button("btnAbout", tools.transform, "about", tools.labels);
		tools.btnFacebook = Button("btnFacebook", tools.transform, "facebook", tools.labels);
		tools.btnTwitter = Button("btnTwitter", tools.transform, "twitter", tools.labels);
		tools.btnQuit = Button("btnQuit", tools.transform, "quit", tools.labels);
		tools.btnClose = Button("btnClose", tools.transform, "close", tools.labels);
		// The ad button has no key, so it has no caption of its own. Its three child panels match
		// the three AppAdType values by name.
		tools.btnAd = Button("btnAd", tools.transform);
		tools.adDefault = Ui<dfPanel>("adDefault", tools.btnAd.transform).gameObject;
		tools.adExoplanetExplorer = Ui<dfPanel>("adExoplanetExplorer", tools.btnAd.transform).gameObject;
		Icon(tools.adExoplanetExplorer.transform, "icnExoplanet");
		tools.adSolarExplorerPro = Ui<dfPanel>("adSolarExplorerPro", tools.btnAd.transform).gameObject;
		tools.lblSolarExDownloadNow = Label("lblSolarExDownloadNow", tools.adSolarExplorerPro.transform);
		tools.lblSolarExDownloadFullVersion = Label("lblSolarExDownloadFullVersion", tools.adSolarExplorerPro.transform);

		mnuAd ad = Window<mnuAd>("mnuAd", false, new Vector2(600, 400));
		ad.lblTitle = Label("lblTitle", ad.transform);
		ad.lblSolarExDownloadNow = Label("lblSolarExDownloadNow", ad.transform);
		ad.lblSolarExDownloadFullVersion = Label("lblSolarExDownloadFullVersion", ad.transform);
		ad.btnBuy = Button("btnBuy", ad.transform, "unlock", ad.labels);
		ad.btnClose = Button("btnClose", ad.transform, "close", ad.labels);

		mnuMsg msg = Window<mnuMsg>("mnuMsg", false, new Vector2(600, 300));
		// The title and text are stored as GameObjects rather than dfLabels. Their names start
		// with "lbl", as the other translated captions do.
		msg.lblTitle = Label("lblTitle", msg.transform, "", msg.labels).gameObject;
		msg.lblText = Label("lblText", msg.transform, "", msg.labels).gameObject;
		// The plain yes/no buttons and the yes/no/cancel set are separate objects. Their keys
		// start with a capital letter, giving names like "lblYes".
		msg.btnYes = Button("btnYes", msg.transform, "Yes", msg.labels);
		msg.btnNo = Button("btnNo", msg.transform, "No", msg.labels);
		msg.btnOK = Button("btnOK", msg.transform, "OK", msg.labels);
		msg.btnYNCYes = Button("btnYNCYes", msg.transform, "Yes", msg.labels);
		msg.btnYNCNo = Button("btnYNCNo", msg.transform, "No", msg.labels);
		msg.btnYNCCancel = Button("btnYNCCancel", msg.transform, "Cancel", msg.labels);
		msg.btnClose = Button("btnClose", msg.transform, null, null, "icnClose");

		mnuMoreApps more = Window<mnuMoreApps>("mnuMoreApps", false, new Vector2(800, 600));
		Label("lblMoreApps", more.transform, "", more.labels);
		more.pnlScroll = Ui<dfScrollPanel>("pnlScroll", more.transform);
		more.pfbAppItem = pfbApp;
		more.btnClose = Button("btnClose", more.transform, "close", more.labels);

		mnuFeed feed = Window<mnuFeed>("mnuFeed", false, new Vector2(800, 600));
		Label("lblNews", feed.transform, "", feed.labels);
		feed.pnlScroll = Ui<dfScrollPanel>("pnlScroll", feed.transform);
		feed.pfbFeedItem = pfbFeed;
		feed.btnShare = Button("btnShare", feed.transform, "share", feed.labels);
		feed.btnMoreApps = Button("btnMoreApps", feed.transform, "moreapps", feed.labels);
		feed.btnTwitter = Button("btnTwitter", feed.transform, "twitter", feed.labels);
		feed.btnFAQ = Button("btnFAQ", feed.transform, "faq", feed.labels);
		feed.btnClose = Button("btnClose", feed.transform, "close", feed.labels);

		mnuSpaceshipControl ship = Window<mnuSpaceshipControl>("mnuSpaceshipControl", false, new Vector2(1280, 720));
		ship.isToolbar = true;
		ship.btnShare = Button("btnShare", ship.transform, null, null, "icnShare");
		ship.btnMoreApps = Button("btnMoreApps", ship.transform, null, null, "icnMoreApps");
		ship.btnOptions = Button("btnOptions", ship.transform, null, null, "icnOptions");
		ship.btnExitFlightMode = Button("btnExitFlightMode", ship.transform, "exitflightmode", ship.labels);
		// The joysticks are plain objects with a dfTouchJoystick and no dfControl from Ui.
		// Program's stick command addresses them as left and right.
		ship.btnLeftJoystick = Add<dfTouchJoystick>(Obj("btnLeftJoystick", ship.transform));
		ship.btnRightJoystick = Add<dfTouchJoystick>(Obj("btnRightJoystick", ship.transform));
		// Program.Show prints this bar as "bar" followed by its value to two decimals.
		ship.ebVelocity = Bar("ebVelocity", ship.transform);

		// These fourteen objects are the registered windows. menuTargets, menuOptions and the mode
		// popup are not among them.
		ui.windows.AddRange(new[] { main.gameObject, control.gameObject, info.gameObject, speed.gameObject, cal.gameObject,
			set.gameObject, lang.gameObject, tools.gameObject, ad.gameObject, msg.gameObject, more.gameObject, feed.gameObject,
			ship.gameObject, blocker });

		// settings and the native layer
		Add<PellaVex.Settings>(Obj("Settings"));
		NativeAPI api = Add<NativeAPI>(Obj("NativeAPI"));
		api.target = NativeAPITarget.GooglePlay;
		api.versionType = NativeAPIVersionType.IAP;
		api.hasAds = true;
		api.hasSpaceFeed = true;
		api.freeGoogleAnalyticsKey = "1";
		api.fullGoogleAnalyticsKey = "2";
		api.urlFAQ = UIManager.urlFAQ;
		// urlHome is read here without being set in this builder, so it holds whatever NativeAPI
		// gives it. urlAndroid is copied after urlAppGooglePlay is built, so it gets the full
		// address.
		api.urlAppHomePage = api.urlHome;
		api.urlAppGooglePlay = "https://play.google.com/store/apps/details?id=" + BundleInfo.bundleIdentifier;
		api.urlAndroid = api.urlAppGooglePlay;
		NativeAds ads = Add<NativeAds>(Obj("NativeAds"));
		ads.bannerPosition = NativeAdBannerPosition.BOTTOM;
		ads.admobBannerIdAndroid = "ca-app-pub-0000000000000000/0000000001";
		ads.admobInterstitialIdAndroid = "ca-app-pub-0000000000000000/0000000002";
		ads.millennialBannerIdAndroid = "100001";
		ads.millennialInterstitialIdAndroid = "100002";
		ads.chartboostAppIdAndroid = "000000000000000000000001";
		ads.chartboostAppSecretAndroid = "0000000000000000000000000000000000000001";
		// The Chartboost object is a child of NativeAds, so it sits under the ads object in the
		// hierarchy.
		Add<ChartboostSDK.Chartboost>(Obj("Chartboost", ads.transform));
		Add<NativeBilling>(Obj("NativeBilling"));
		// the store plugin's settings: the products it sells
		AndroidInAppPurchaseManager store = Add<AndroidInAppPurchaseManager>(Obj("AndroidInAppPurchaseManager"));
		// Registers both unlock products with the store, using the ids set on UIManager earlier.
		store.addProduct(ui.productIdUnlockSpacecraft);
		store.addProduct(ui.productIdUnlockRocketry);

		// the solar system
		SolarManager sm = Add<SolarManager>(Obj("SolarManager"));
		sm.systemData = Resources.Load<TextAsset>("solarsystem");
		sm.orbitRingMat = Mat("OrbitRing");
		sm.planetLineColour = new Color(0.4f, 0.6f, 1f, 0.5f);
		sm.asteroidLineColour = new Color(0.6f, 0.6f, 0.6f, 0.3f);
		sm.camVector = vectorCam;
		// The planets root starts inactive, so every body under it starts inactive in the
		// hierarchy.
		sm.planetsRoot = Obj("Planets", null, false);
		// The order of this list matters. Index 0 is sol, 3 is earth, 14 is thebelt and 15 is
		// solarsystem, and the lines below pick those entries by index.
		foreach (string name in new[] { "sol", "mercury", "venus", "earth", "mars", "jupiter", "saturn", "uranus", "neptune",
			"moon", "ceres", "vesta", "pluto", "eris", "thebelt", "solarsystem" })
			sm.planetObjs.Add(BodyObj(name, sm.planetsRoot.transform));
		sm.objSol = sm.planetObjs[0].GetComponent<Body>();
		sm.objEarth = sm.planetObjs[3].GetComponent<Body>();
		sm.objBelt = sm.planetObjs[14];
		// The asteroid ring and the belt target are children of the belt. The target sits 2700
		// units along its local x axis.
		Add<SGT_AsteroidRing>(Obj("AsteroidRing", sm.objBelt.transform));
		sm.objBeltTarget = Obj("BeltTarget", sm.objBelt.transform);
		sm.objBeltTarget.transform.localPosition = new Vector3(2700, 0, 0);
		sm.objSolarSystem = sm.planetObjs[15];
		sm.objSolarSystemTarget = Obj("SolarSystemTarget", sm.objSolarSystem.transform);
		// The solar-system target sits 40000 units back along local z from its parent.
		sm.objSolarSystemTarget.transform.localPosition = new Vector3(0, 0, -40000);
		sm.objFlare = Obj("Flare");
		sm.objProFlare = Add<ProFlare>(sm.objFlare);
		sm.proFlareBatch = Add<ProFlareBatch>(Obj("ProFlareBatch"));
		sm.proFlareBatch.GameCamera = cam;
		sm.objDirectionalLight = Obj("Directional Light");
		// Space dust is a child of the main camera, so it moves with the camera.
		sm.objSpaceDust = Obj("SpaceDust", camObj.transform);

		SpacecraftManager scm = Add<SpacecraftManager>(Obj("SpacecraftManager"));
		scm.craftData = Resources.Load<TextAsset>("spacecraft");
		foreach (string name in new[] { "voyager1", "hubble" })
		{
			// Each spacecraft starts inactive under the manager. Its MeshRenderer sits on a
			// "model" child and is stored as visibleRenderer.
			GameObject craft = Obj(name, scm.transform, false);
			Spacecraft s = Add<Spacecraft>(craft);
			s.visibleRenderer = Add<MeshRenderer>(Obj("model", craft.transform));
			scm.craftObjs.Add(craft);
		}

		BodyStructure bs = Add<BodyStructure>(Obj("BodyStructure"));
		// Uses the same "SolarSystem" layer that BodyObj gives every body.
		bs.gameObject.layer = LayerMask.NameToLayer("SolarSystem");
		bs.pfbHidetailDisc = Disc("pfbHidetailDisc", prefabs);
		bs.pfbLodetailDisc = Disc("pfbLodetailDisc", prefabs);
		bs.pfbStarHidetailDisc = Disc("pfbStarHidetailDisc", prefabs);
		bs.pfbStarLodetailDisc = Disc("pfbStarLodetailDisc", prefabs);
		bs.pfbCore = Disc("pfbCore", prefabs);
		// The eleven colour materials are added in this order, so an index into colours picks the
		// matching name.
		foreach (string c in new[] { "grey", "white", "beige", "yellow", "red", "pink", "brown", "orange", "blue", "aqua", "green" })
			bs.colours.Add(Mat(c));

		HolidayManager hm = Add<HolidayManager>(Obj("HolidayManager"));
		hm.santa = Add<Animator>(Obj("santa", hm.transform));
		// Only santa gets an AudioSource. Rudolph has an Animator alone.
		Add<AudioSource>(hm.santa.gameObject);
		hm.rudolph = Add<Animator>(Obj("rudolph", hm.transform));

		GameObject ss = Obj("Spaceship");
		// The Rigidbody with its 1000 mass is added before the Spaceship component on the same
		// object.
		Add<Rigidbody>(ss).mass = 1000f;
		Spaceship sp = Add<Spaceship>(ss);
		sp.thrusterForce = 1f;
	}

	// A body with its detailed and simple model; the two non-bodies (the belt, the solar system)
	// have no model.
	static GameObject BodyObj(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.layer = LayerMask.NameToLayer("SolarSystem");
		Planet p = Add<Planet>(go);
		// The belt and the solar system get a Planet component but no detail children, so
		// objHidetail and objLodetail stay unset for them.
		if (name == "thebelt" || name == "solarsystem")
			return go;
		GameObject hi = Obj("hidetail", go.transform);
		GameObject lo = Obj("lodetail", go.transform);
		// Sol gets SGT_Star on both detail levels. Every other body gets SGT_Planet.
		if (name == "sol")
		{
			Add<SGT_Star>(hi);
			Add<SGT_Star>(lo);
		}
		else
		{
			Add<SGT_Planet>(hi);
			Add<SGT_Planet>(lo);
		}
		p.objHidetail = hi.transform;
		p.objLodetail = lo.transform;
		return go;
	}

	static GameObject Disc(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		// Each disc template is an object with a MeshRenderer and nothing else.
		Add<MeshRenderer>(go);
		return go;
	}

	static dfSlider Slider(string name, Transform parent, string key, List<GameObject> labels, float min, float max)
	{
		dfSlider s = Ui<dfSlider>(name, parent);
		s.MinValue = min;
		s.MaxValue = max;
		// The caption is a child of the slider, named "lbl" plus the key.
		Label("lbl" + key, s.transform, "", labels);
		return s;
	}

	static dfCheckbox Check(string name, Transform parent, string key, List<GameObject> labels)
	{
		dfCheckbox c = Ui<dfCheckbox>(name, parent);
		Label("lbl" + key, c.transform, "", labels);
		return c;
	}

	// An energy bar: its renderer and the value component.
	static EnergyBar Bar(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		// The renderer base goes in first, on the same object as the EnergyBar that is returned.
		// EnergyBarDemo reaches the base through GetComponent.
		Add<EnergyBar3DBase>(go);
		return Add<EnergyBar>(go);
	}

	// ---- demo scenes ----

	static void DeepSpace()
	{
		GUISkin skin = new GUISkin();
		skin.name = "DeepSpace";
		List<GUIStyle> styles = new List<GUIStyle>();
		// The skin holds nine custom styles, each set only by name.
		foreach (string s in new[] { "Background", "Divider", "RadioButton", "ScrollText", "Waiting", "ProgressBar", "ProgressBarBg", "BigText", "PlainText" })
			styles.Add(new GUIStyle { name = s });
		skin.customStyles = styles.ToArray();
		Add<DeepSpaceTestScript>(Obj("DeepSpaceTest")).mySkin = skin;
	}

	static void AmazonAds()
	{
		Add<EasyAmazonAdsManager>(Obj("EasyAmazonAdsManager"));
		Add<EasyAmazonAdsUIManagerJS>(Obj("EasyAmazonAdsUIManager"));
	}

	static void JSUse()
	{
		GameObject go = Obj("JSUseExample");
		// Both components share one object.
		Add<JSUseExample>(go);
		Add<PlayServiceHelper>(go);
	}

	static void EnergyBarDemo()
	{
		GameObject barRoot = Obj("EnergyBars");
		EnergyBar bar = Bar("bar", barRoot.transform);
		// A root DF panel with no window behaviour. Only this scene's slider and anchor are built
		// under it.
		dfPanel panel = Ui<dfPanel>("pnlDemo", null);
		panel.Size = new Vector2(400, 200);
		dfSlider slider = Ui<dfSlider>("sldValue", panel.transform);
		slider.Value = 50;
		// DFBarControl sits on the slider, which starts at 50, and its bars array holds the one
		// bar built above.
		Add<DFBarControl>(slider.gameObject).bars = new[] { bar };
		// The anchor is a DF control under the panel. It refers to the bar's renderer base, not
		// the EnergyBar.
		EnergyBarToolkitDFAnchor anchor = Ui<EnergyBarToolkitDFAnchor>("ancBar", panel.transform);
		anchor.energyBar = bar.GetComponent<EnergyBar3DBase>();
	}
}
