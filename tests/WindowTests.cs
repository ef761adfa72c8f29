/*
 * Drives the app's windows end to end through Harness: each test starts the app, feeds it text
 * commands (frames, click, press, release, slide, check, key), then asserts on screen text, on
 * singleton state and on the log each Run returns. Begin is the common start-up path, so most
 * tests rely on it to reach the main screen with the first-run language and news windows already
 * dismissed. Tests that need downloads wrap the run in a Server whose files map request paths to
 * bodies and whose asked list records requests. Persistence is checked by writing under
 * Harness.dataPath, calling Application.Quit and starting again with that path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using PellaVex;
using UnityEngine;
using Xunit;

// The windows: speed panel, calendar, settings, language, tools, message boxes, more apps, news,
// quit and the FPS counter, each run through the host's commands.
public class WindowTests
{
	/// <summary>
	/// Request paths the tests fill in Server.files; the app is expected to ask them for the
	/// more-apps list and the news feed.
	/// </summary>
	const string MoreAppsPath = "/moreapps/googleplay.xml", FeedPath = "/category/space-exploration/feed/";

	/// <summary>
	/// Builds one app element with single-quoted attributes; the title is "T " plus the id, which
	/// is why tests later recover the id with Substring(2). The icon path /icons/&lt;id&gt;.png
	/// matches the keys the tests serve. The description is inserted as raw inner XML, so it can
	/// carry description elements.
	/// </summary>
	static string App(string id, bool featured, string description = "")
	{
		return "<app id='" + id + "' title='T " + id + "' url='http://store.example/" + id + "' icon='http://apps.example/icons/"
			+ id + ".png' featured='" + (featured ? "true" : "false") + "'>" + description + "</app>";
	}

	// Own entry (left out of the window, lends the share text), one featured app and four others.
	static readonly string MoreAppsXml = "<apps>" + App(BundleInfo.bundleIdentifier, true, "<description lang='de'>Teile mich</description>")
		+ App("feat", true) + App("a1", false, "<description lang='en'>First app</description>") + App("a2", false) + App("a3", false)
		+ App("a4", false) + "</apps>";

	static string Rss(int items)
	{
		StringBuilder b = new StringBuilder("<rss version='2.0'><channel><title>News</title>");
		for (int i = 1; i <= items; i++)
			b.Append("<item><title>Item " + i + "</title><link>http://news.example/" + i + "</link><description>Text " + i + "</description></item>");
		return b.Append("</channel></rss>").ToString();
	}

	// Start-up to the main screen: optionally with the unlock bought, the language picked on the
	// first run and the news window closed; the main scene loads under the given device culture.
	static string Begin(string path = null, bool unlocked = false, string language = "EN", CultureInfo culture = null)
	{
		// A null path is passed straight to Harness.Start; tests pass Harness.dataPath to restart
		// on the files saved by an earlier run.
		Harness.Start("app", path);
		// The culture is set before any frame runs, so the main scene loads and reads its data
		// under it.
		if (culture != null)
			CultureInfo.CurrentCulture = culture;
		// The first frame loads the main scene; billing reads the store in the next.
		string log = Harness.Run("frames 1");
		// Adding the purchase at this point places it in the inventory before billing reads the
		// store.
		if (unlocked)
			AndroidInAppPurchaseManager.Instance.inventory.addPurchase(new GooglePurchaseTemplate { SKU = UIManager.me.productIdUnlockSpacecraft, orderId = "1", state = GooglePurchaseState.PURCHASED });
		// Together with the first frame this makes 90 frames, the same start-up that the news test
		// runs by hand.
		log += Harness.Run("frames 89");
		// Each of these clicks runs only if its window is up, so the helper serves both a first
		// run and a restart with stored settings.
		if (mnuLanguage.me.gameObject.activeSelf)
			log += Harness.Run("click mnuLanguage/pnlScroll/" + language);
		if (mnuFeed.me.gameObject.activeSelf)
			log += Harness.Run("click mnuFeed/btnClose");
		// The returned log joins everything the harness wrote during start-up.
		return log + Harness.Run("frames 5");
	}

	static AudioSource Sound(string clip)
	{
		// First throws when no source on SoundManager plays a clip of that name.
		return GameObject.Find("SoundManager").GetComponents<AudioSource>().First(s => s.clip.name == clip);
	}

	static bool Active(MonoBehaviour window) { return window.gameObject.activeSelf; }

	[Fact]
	public void SpeedPanelStepsTheClockAndResetsToRealtime()
	{
		Begin();
		Harness.Run("click mnuMain/btnSpeed");
		// The window opens on real time.
		Assert.Contains("mnuSpeed/txtSpeed: Real time", Harness.Screen());
		DateTime start = SolarManager.simDate;
		// Slider 80 selects one week per second. At the 30 frames per second the FPS counter
		// reports under the harness, 30 frames are about one second, so the date moves about 7
		// days; 6.5 to 8 leaves slack.
		Harness.Run("slide mnuSpeed/sldSpeed 80", "frames 30");
		Assert.Equal(SimSpeed.OneWeek, SolarManager.simSpeed);
		Assert.Contains("mnuSpeed/txtSpeed: +1 week/sec", Harness.Screen());
		Assert.InRange((SolarManager.simDate - start).TotalDays, 6.5, 8);

		Harness.Run("click mnuSpeed/btnReset", "frames 4");
		Assert.Equal(SimSpeed.Realtime, SolarManager.simSpeed);
		// Reset puts the slider back on 50, its real-time position.
		Assert.Equal(50, mnuSpeed.me.sldSpeed.Value);
		Assert.Contains("mnuSpeed/txtSpeed: Real time", Harness.Screen());
		DateTime d = SolarManager.simDate;
		// The date reads day, translated lower-case month name, year; the month name is the lookup
		// key for Language.Get.
		Assert.Equal(d.Day + " " + Language.Get(d.ToString("MMMM").ToLower()) + " " + d.Year, mnuSpeed.me.txtDate.Text);
		Assert.Equal(d.Hour.ToString("00"), mnuSpeed.me.txtHour.Text);
		// The speed button toggles the window, so a second click closes it.
		Harness.Run("click mnuMain/btnSpeed");
		Assert.False(Active(mnuSpeed.me));
	}

	[Fact]
	public void SpeedIsForcedToRealtimeOffTheDescriptionPage()
	{
		Begin();
		// On the structure page, slider 90 has no effect: the speed stays real time and the slider
		// snaps back to 50.
		Harness.Run("click mnuMain/btnStructure", "frames 20", "click mnuMain/btnSpeed", "slide mnuSpeed/sldSpeed 90");
		Assert.Equal(InfoPage.Structure, mnuInfo.page);
		Assert.Equal(SimSpeed.Realtime, SolarManager.simSpeed);
		Assert.Equal(50, mnuSpeed.me.sldSpeed.Value);
		// On the info page, slider 20 selects minus one week per second.
		Harness.Run("click mnuMain/btnInfo", "frames 20", "click mnuMain/btnSpeed", "slide mnuSpeed/sldSpeed 20");
		Assert.Equal(SimSpeed.MinusOneWeek, SolarManager.simSpeed);
		// Leaving the description page stops a running clock.
		mnuInfo.page = InfoPage.Structure;
		// No frame runs after the assignment, so the reset happens on the assignment itself.
		Assert.Equal(SimSpeed.Realtime, SolarManager.simSpeed);
	}

	[Fact]
	public void CalendarStepsTheDateWhileHeldAndAppliesIt()
	{
		Begin();
		// Without the unlock the calendar button is hidden, so the test starts again with the
		// purchase granted.
		Assert.False(mnuSpeed.me.btnCalendar.activeSelf);
		Begin(null, true);
		Harness.Run("click mnuMain/btnSpeed", "slide mnuSpeed/sldSpeed 70", "click mnuSpeed/btnCalendar");
		Assert.True(Active(mnuCalendar.me));
		// Opening the calendar drops the speed set on the slider back to real time.
		Assert.Equal(SimSpeed.Realtime, SolarManager.simSpeed);
		DateTime start = mnuCalendar.me.calDate;
		Assert.Equal(start.Year.ToString(), mnuCalendar.me.lblYear.Text);

		// A press steps at once, then waits its delay before repeating.
		Harness.Run("press mnuCalendar/btnYearAdd", "frames 4");
		Assert.Equal(start.Year + 1, mnuCalendar.me.calDate.Year);
		// Backdating the press by 0.3 s passes the 0.25 s repeat delay, so these frames add a
		// second year.
		mnuCalendar.btnYearAddTime = DateTime.Now.AddSeconds(-0.3);
		Harness.Run("frames 4", "release mnuCalendar/btnYearAdd");
		// This backdating follows the release and must add nothing; the year stays at start plus
		// 2.
		mnuCalendar.btnYearAddTime = DateTime.Now.AddSeconds(-1);
		Harness.Run("frames 4", "press mnuCalendar/btnMonthSub", "frames 4", "release mnuCalendar/btnMonthSub");
		// Trace: press +1 year, repeat +1 year, release, then one month-minus press gives start
		// plus 2 years minus 1 month.
		DateTime picked = start.AddYears(2).AddMonths(-1);
		Assert.Equal(picked, mnuCalendar.me.calDate);
		Assert.Equal(Language.Get(picked.ToString("MMMM").ToLower()), mnuCalendar.me.lblMonth.Text);

		Harness.Run("click mnuCalendar/btnApply");
		Assert.False(Active(mnuCalendar.me));
		// Applying closes both the calendar and the blocker behind it.
		Assert.False(pnlBlocker.me.gameObject.activeSelf);
		Assert.Equal(picked.Year, SolarManager.simDate.Year);
		Assert.EndsWith(" " + picked.Year, mnuSpeed.me.txtDate.Text);
		Assert.Contains("mnuSpeed/pnlDate/txtDate: " + SolarManager.simDate.Day, Harness.Screen());
	}

	[Fact]
	public void CalendarRepeatsFasterWhileHeldAndKeepsItsYears()
	{
		Begin(null, true);
		Harness.Run("click mnuMain/btnSpeed", "click mnuSpeed/btnCalendar");
		DateTime day = new DateTime(2000, 6, 10);
		mnuCalendar.me.calDate = day;
		// Adding repeats after 0.25 s for the second and third step, then after 0.125 s;
		// subtracting takes twice as long.
		Harness.Run("press mnuCalendar/btnDayAdd", "frames 4");
		// Trace from the press's first step (+1): 0.2 s is short of 0.25 s, no step; 0.3 s steps
		// (+2); 0.2 s none; 0.3 s steps (+3); after that the delay is 0.125 s, so 0.15 s steps
		// (+4).
		foreach (double wait in new[] { 0.2, 0.3, 0.2, 0.3, 0.15 })
		{
			mnuCalendar.btnDayAddTime = DateTime.Now.AddSeconds(-wait);
			Harness.Run("frames 4");
		}
		Harness.Run("release mnuCalendar/btnDayAdd");
		Assert.Equal(day.AddDays(4), mnuCalendar.me.calDate);
		Harness.Run("press mnuCalendar/btnDaySub", "frames 4");
		// Subtracting: the press steps -1 (net +3); 0.3 s is short of the 0.5 s delay; 0.6 s steps
		// again, leaving +2.
		foreach (double wait in new[] { 0.3, 0.6 })
		{
			mnuCalendar.btnDaySubTime = DateTime.Now.AddSeconds(-wait);
			Harness.Run("frames 4");
		}
		Harness.Run("release mnuCalendar/btnDaySub");
		Assert.Equal(day.AddDays(2), mnuCalendar.me.calDate);

		// Past 2049 it stops on the last day; below 1950 it comes round to that day too.
		mnuCalendar.me.calDate = new DateTime(2049, 6, 1);
		// One year forward from mid 2049 clamps to the last day of 2049.
		Harness.Run("press mnuCalendar/btnYearAdd", "frames 4", "release mnuCalendar/btnYearAdd");
		Assert.Equal(new DateTime(2049, 12, 31), mnuCalendar.me.calDate);
		mnuCalendar.me.calDate = new DateTime(1950, 1, 1);
		// One day back from the first day of 1950 wraps to the same last day of 2049.
		Harness.Run("press mnuCalendar/btnDaySub", "frames 4", "release mnuCalendar/btnDaySub");
		Assert.Equal(new DateTime(2049, 12, 31), mnuCalendar.me.calDate);
		Assert.Equal("2049", mnuCalendar.me.lblYear.Text);
	}

	// A device culture with German month names and a decimal comma.
	static CultureInfo German()
	{
		// InvariantCulture is read-only, so a clone is needed before its formats can be changed.
		CultureInfo c = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		// .NET month-name arrays take 13 entries, the last empty; setting the genitive names too
		// makes "MMMM" give German either way.
		c.DateTimeFormat.MonthNames = c.DateTimeFormat.MonthGenitiveNames = new[] { "Januar", "Februar", "März", "April", "Mai", "Juni", "Juli",
			"August", "September", "Oktober", "November", "Dezember", "" };
		// With a decimal comma and a dot as group separator, any number parsed under the current
		// culture would come out wrong.
		c.NumberFormat.NumberDecimalSeparator = ",";
		c.NumberFormat.NumberGroupSeparator = ".";
		return c;
	}

	[Fact]
	public void AGermanDeviceReadsTheSameDataAndMonthNames()
	{
		// CurrentCulture is kept and put back in finally, so the German culture never leaks into
		// later tests.
		CultureInfo device = CultureInfo.CurrentCulture;
		try
		{
			Begin(null, true, "EN", German());
			// Orbit data is read the same as under the invariant culture.
			Assert.Equal(1.00000261f, SolarManager.FindBody("earth").orbit.a, 6);
			Harness.Run("click mnuMain/btnSpeed");
			DateTime d = SolarManager.simDate;
			// The expected text builds the key from the invariant month name, so the app must not
			// look up translations by the device's German month names.
			Assert.Equal(d.Day + " " + Language.Get(d.ToString("MMMM", CultureInfo.InvariantCulture).ToLower()) + " " + d.Year, mnuSpeed.me.txtDate.Text);
			Harness.Run("click mnuSpeed/btnCalendar");
			d = mnuCalendar.me.calDate;
			Assert.Equal(Language.Get(d.ToString("MMMM", CultureInfo.InvariantCulture).ToLower()), mnuCalendar.me.lblMonth.Text);
		}
		finally
		{
			CultureInfo.CurrentCulture = device;
		}
	}

	[Fact]
	public void SettingsApplyAtOnceSaveAndLoadOnTheNextRun()
	{
		// "DE" is the entry clicked on the first-run language window.
		Begin(null, false, "DE");
		Harness.Run("click mnuControl/btnOptions", "click mnuTools/btnSettings");
		Assert.True(Active(mnuSettings.me));
		Assert.Equal(40, mnuSettings.me.sldMusic.Value);
		// Mute is set on the settings object directly; the check below shows the music source
		// follows it once frames run.
		Settings.me.isMusicMuted = true;
		Harness.Run("slide mnuSettings/sldMusic 20", "slide mnuSettings/sldSFX 30", "slide mnuSettings/sldFlightSpeed 150",
			"check mnuSettings/chkShowFPS on", "check mnuSettings/chkShowTags off", "check mnuSettings/chkLowRes on",
			"check mnuSettings/chkShowEffects off", "check mnuSettings/chkEnglishInfo on", "check mnuSettings/chkKeepAwake off",
			"check mnuSettings/chkHolidayMode off", "frames 3");
		// Slider values map to hundredths: music 20 gives volume 0.2, effects 30 gives 0.3, flight
		// speed 150 gives 1.5.
		Assert.Equal(0.2f, Sound("main").volume, 3);
		Assert.True(Sound("main").mute);
		Assert.Equal(0.3f, Sound("ButtonTap").volume, 3);
		Assert.Equal(1.5f, Settings.me.flightSpeed);
		Assert.True(UIManager.me.txtFPS.activeSelf);
		Assert.DoesNotContain("labelManager/tag", Harness.Screen());
		Assert.True(mnuMain.me.btnMode.GetComponent<WidePopup>().labelLowRes.IsVisible);
		Assert.False(SolarManager.me.objSpaceDust.activeSelf);
		// English info shows the English Earth text although the language is German; the justify
		// wrapper is stripped before the prefix check.
		Assert.StartsWith("The Earth", mnuInfo.me.txtText.Text.Replace("<p style='text-align:justify;'>", ""));
		// Keep-awake off hands the sleep timeout back to the system setting.
		Assert.Equal(SleepTimeout.SystemSetting, UnityEngine.Screen.sleepTimeout);
		Assert.False(HolidayManager.me.show);

		Harness.Run("click mnuSettings/btnSave");
		Assert.False(Active(mnuSettings.me));
		// Saving closes settings and returns to the tools window that opened it.
		Assert.True(Active(mnuTools.me));
		Application.Quit();
		// Everything below is read back from the saved data after a restart.
		Begin(Harness.dataPath);
		Assert.Equal(0.2f, Sound("main").volume, 3);
		Assert.True(Sound("main").mute);
		Assert.True(Settings.me.showFPS && Settings.me.isLowRes && Settings.me.englishInfo);
		Assert.False(Settings.me.showTags || Settings.me.showEffects || Settings.me.keepAwake || Settings.me.isHolidayMode);
		Assert.Equal(1.5f, Settings.me.flightSpeed);
		Assert.False(SolarManager.me.objSpaceDust.activeSelf);
		// Had the language window shown, Begin would have clicked its default EN, so the kept DE
		// also shows the window stays closed when a language is stored.
		Assert.Equal("DE", Settings.me.language);
	}

	[Fact]
	public void LanguageWindowSwitchesTextsEncyclopediaAndFonts()
	{
		Begin();
		Harness.Run("click mnuControl/btnOptions", "click mnuTools/btnSettings", "click mnuSettings/btnLanguage");
		Assert.True(Active(mnuLanguage.me));
		string screen = Harness.Screen();
		Assert.Contains("mnuLanguage/pnlScroll/EN/lblLanguage: English", screen);
		Assert.Contains("mnuLanguage/pnlScroll/DE/lblLanguage: Deutsch", screen);
		// Before the switch every language entry is drawn in the first font.
		Assert.All(mnuLanguage.me.languageItems, i => Assert.Same(UIManager.me.fonts[0], i.lblLanguage.Font));

		Harness.Run("click mnuLanguage/pnlScroll/DE", "frames 3");
		Assert.False(Active(mnuLanguage.me));
		Assert.True(Active(mnuSettings.me));
		// The blocker stays, because settings is still open under it.
		Assert.True(pnlBlocker.me.gameObject.activeSelf);
		Assert.Equal("DE", Language.current);
		// The choice is stored under the "language" key of PlayerPrefs.
		Assert.Equal("DE", PlayerPrefs.GetString("language", ""));
		screen = Harness.Screen();
		Assert.Contains("mnuSettings/lblSettings: Einstellungen", screen);
		Assert.Contains("mnuTargets/earth/lblearth: Erde", screen);
		Assert.Contains("labelManager/tagEarth/text: Erde", screen);
		// Switching also reloads the encyclopedia in the new language.
		Assert.StartsWith("Die Erde", Settings.me.wikipedia["earth"].description);
		Assert.Contains("Die Erde", mnuInfo.me.txtText.Text);
		// The selected font reaches labels in windows other than the language window.
		Assert.Same(UIManager.me.selectedFont, mnuSettings.me.btnSave.GetComponentInChildren<dfLabel>().Font);
		Assert.Same(UIManager.me.selectedFont, mnuSpeed.me.txtSpeed.Font);
	}

	[Fact]
	public void ToolsMenuRatesSharesAndOpensItsLinksAndWindows()
	{
		Begin();
		// First run, the more-apps list not downloaded: the translated text is shared.
		Harness.Run("click mnuControl/btnOptions", "click mnuTools/btnShare");
		// Only the text before the line break is checked here.
		Assert.Contains("message '" + Language.Get("sharemsg") + "\n", Harness.Run("click mnuMsg/btnYes"));
		// A cached list holding only another app is written; on the restart below it lets the
		// more-apps window open from the tools menu.
		File.WriteAllText(Path.Combine(Harness.dataPath, "moreapps.xml"), "<apps>" + App("a1", false) + "</apps>");
		Application.Quit();
		using (Server server = new Server())
		{
			// Only the feed is served, so the news button opens the news window.
			server.files[FeedPath] = Rss(1);
			Begin(Harness.dataPath);
			Harness.Run("click mnuControl/btnOptions");
			Assert.Contains("mnuTools/lblTitle: " + BundleInfo.productName + " " + BundleInfo.bundleVersion, Harness.Screen());
			// With the default target and no unlock, only the default ad shows.
			Assert.True(mnuTools.me.adDefault.activeSelf);
			Assert.False(mnuTools.me.adExoplanetExplorer.activeSelf || mnuTools.me.adSolarExplorerPro.activeSelf);

			Harness.Run("click mnuTools/btnRate");
			Assert.Contains("mnuMsg/btnYes/lblYes: Rate now", Harness.Screen());
			string log = Harness.Run("click mnuMsg/btnYes");
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=" + BundleInfo.bundleIdentifier, log);
			Assert.True(pnlBlocker.me.gameObject.activeSelf);
			// After the message box, the blocker comes back and the tools window sits above it.
			Assert.True(mnuTools.me.GetComponent<dfPanel>().ZOrder > pnlBlocker.me.GetComponent<dfPanel>().ZOrder);

			Harness.Run("click mnuTools/btnShare");
			Assert.Contains("mnuMsg/btnYes/lblYes: Share now", Harness.Screen());
			log = Harness.Run("click mnuMsg/btnYes");
			Assert.Contains("message '" + Language.Get("sharemsg") + "\n" + NativeAPI.me.urlAppGooglePlay + "'", log);
			// Each share also writes a click record naming the window.
			Assert.Contains("Click / Share / mnuTools", log);

			Assert.Contains("OpenURL: " + UIManager.urlFeedback, Harness.Run("click mnuTools/btnFeedback"));
			Harness.Run("click mnuTools/btnNews");
			Assert.True(Active(mnuFeed.me));
			// The tools window is opened again after the news window closes.
			Harness.Run("click mnuFeed/btnClose", "click mnuControl/btnOptions", "click mnuTools/btnMoreApps");
			Assert.True(Active(mnuMoreApps.me));
			// After more apps closes, tools is still open, so settings is clicked on it directly.
			Harness.Run("click mnuMoreApps/btnClose", "click mnuTools/btnSettings");
			Assert.True(Active(mnuSettings.me));
			Harness.Run("click mnuSettings/btnClose", "click mnuTools/btnClose");
			// Closing settings and then tools removes the blocker too.
			Assert.False(Active(mnuTools.me) || pnlBlocker.me.gameObject.activeSelf);
		}
	}

	[Fact]
	public void ToolsAdAreaFollowsTargetAndUnlock()
	{
		Begin();
		NativeAPI.me.target = NativeAPITarget.Android;
		Harness.Run("click mnuControl/btnOptions");
		// On Android the ad area promotes the exoplanet app and links to its store page.
		Assert.True(mnuTools.me.adExoplanetExplorer.activeSelf);
		Assert.False(mnuTools.me.adDefault.activeSelf || mnuTools.me.adSolarExplorerPro.activeSelf);
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=org.ralvevel.exoplanetexplorerlite", Harness.Run("click mnuTools/btnAd"));
		NativeAPI.me.target = NativeAPITarget.Amazon;
		Harness.Run("click mnuTools/btnClose", "click mnuControl/btnOptions");
		Assert.True(mnuTools.me.adSolarExplorerPro.activeSelf);
		Assert.Equal("Unlock now", mnuTools.me.lblSolarExDownloadNow.Text);
		// On Amazon the ad sells the unlock, which the store does not grant.
		Assert.Contains("Billing: purchase of " + UIManager.me.productIdUnlockSpacecraft + " failed", Harness.Run("click mnuTools/btnAd"));

		// A fresh start with the unlock bought: on Amazon the ad area falls back to the default.
		Begin(null, true);
		NativeAPI.me.target = NativeAPITarget.Amazon;
		Harness.Run("click mnuControl/btnOptions");
		Assert.True(mnuTools.me.adDefault.activeSelf);
		Assert.False(mnuTools.me.adSolarExplorerPro.activeSelf);
	}

	[Fact]
	public void MessageBoxesRunThePressedButtonsCallbackAndPutTheBlockerBack()
	{
		Begin();
		List<string> called = new List<string>();
		Harness.Run("click mnuControl/btnOptions");
		// The tools window's z-order is kept to check where the blocker goes back to.
		int tools = mnuTools.me.GetComponent<dfPanel>().ZOrder;
		mnuMsg.Info("T", "text", "Fine", () => called.Add("ok"));
		Assert.Contains("mnuMsg/btnOK/lblOK: Fine", Harness.Screen());
		// A message box is drawn above the blocker.
		Assert.True(mnuMsg.me.GetComponent<dfPanel>().ZOrder > pnlBlocker.me.GetComponent<dfPanel>().ZOrder);
		// While one box shows, another is dropped.
		mnuMsg.Confirm("T", "other", "Y", () => called.Add("dropped"), "N");
		Harness.Run("click mnuMsg/btnOK");
		Assert.True(pnlBlocker.me.gameObject.activeSelf);
		// Closing the box puts the blocker just below tools, at its z-order minus 1.
		Assert.Equal(tools - 1, pnlBlocker.me.GetComponent<dfPanel>().ZOrder);

		mnuMsg.YesNoCancel("T", "text", "Y", () => called.Add("yes"), "N", () => called.Add("no"), "C", () => called.Add("cancel"));
		// Yes/no/cancel hides the plain yes and close buttons and uses its own set.
		Assert.False(mnuMsg.me.btnYes.activeSelf || mnuMsg.me.btnClose.activeSelf);
		Harness.Run("click mnuMsg/btnYNCCancel");
		mnuMsg.Confirm("T", "text", "Y", () => called.Add("yes"), "N", () => called.Add("no"), true);
		Harness.Run("click mnuMsg/btnNo");
		mnuMsg.Confirm("T", "text", "Y", () => called.Add("yes"), "N", () => called.Add("no"), true);
		// The box with its last argument true shows a close button; closing runs neither callback.
		Harness.Run("click mnuMsg/btnClose");
		mnuMsg.Confirm("T", "text", "Y", () => called.Add("yes"), "N", () => called.Add("no"));
		// Escape closes the box without running either callback.
		Harness.Run("frames 1", "key Escape");
		Assert.False(Active(mnuMsg.me));
		Assert.True(Active(mnuTools.me));
		// Trace: OK ran "ok"; the dropped confirm ran nothing; cancel ran "cancel"; No ran "no";
		// close and Escape ran nothing.
		Assert.Equal(new[] { "ok", "cancel", "no" }, called);

		// With no window below, the blocker goes.
		Harness.Run("click mnuTools/btnClose");
		mnuMsg.Info("T", "text", "OK");
		Harness.Run("click mnuMsg/btnOK");
		Assert.False(pnlBlocker.me.gameObject.activeSelf);
	}

	[Fact]
	public void MoreAppsShowsOtherAppsFetchesTheirIconsAndOpensTheirLinks()
	{
		using (Server server = new Server())
		{
			server.files[MoreAppsPath] = MoreAppsXml;
			foreach (string id in new[] { "feat", "a1", "a2", "a3", "a4" })
				server.files["/icons/" + id + ".png"] = "icon " + id;
			Begin();
			// Start-up downloads the list into moreapps.xml under the data path.
			Assert.True(File.Exists(Path.Combine(Harness.dataPath, "moreapps.xml")));
			Harness.Run("click mnuControl/btnMoreApps", "frames 5");
			Assert.True(Active(mnuMoreApps.me));
			// Of the five other apps four are shown; the featured one must be among them and this
			// app's own entry never is.
			List<AppItem> shown = mnuMoreApps.me.appItems.FindAll(i => i.gameObject.activeSelf);
			Assert.Equal(4, shown.Count);
			Assert.Contains(shown, i => i.txtHeading.Text == "T feat");
			Assert.DoesNotContain(shown, i => i.txtHeading.Text == "T " + BundleInfo.bundleIdentifier);
			foreach (AppItem item in shown)
			{
				string id = item.txtHeading.Text.Substring(2);
				// Each shown app's icon is saved as <id>.png holding the served body.
				Assert.Equal("icon " + id, File.ReadAllText(Path.Combine(Harness.dataPath, id + ".png")));
			}
			AppItem first = mnuMoreApps.me.appItems[0];
			// The click goes to the first item clone by name, which the test expects to be
			// appItems[0].
			string log = Harness.Run("click mnuMoreApps/pnlScroll/pfbAppItem(Clone)");
			Assert.Contains("OpenURL: " + first.link, log);
			Assert.Contains("Click / AppItem / " + first.txtHeading.Text.Substring(2), log);
			Harness.Run("key Escape");
			// Escape closes the window and the blocker with it.
			Assert.False(Active(mnuMoreApps.me) || pnlBlocker.me.gameObject.activeSelf);

			server.files.Clear();
			Begin();
			log = Harness.Run("click mnuControl/btnMoreApps");
			Assert.False(Active(mnuMoreApps.me));
			// With nothing served, the more-apps button opens the apps web page instead of the
			// window.
			Assert.Contains("OpenURL: http://apps.ralvevel.org/apps/?view=google", log);
		}
	}

	[Fact]
	public void MoreAppsSelectionLeavesThisAppOutAndKeepsTheFeatured()
	{
		Harness.Start();
		// An id containing "solarexplorer" is also left out, though it differs from this bundle's
		// id.
		string lite = App("com.ralvevel.solarexplorerlite", true);
		NativeAPI.moreApps = new MoreApps("<apps>" + lite + App("f1", true) + App("f2", true) + App("a1", false) + App("a2", false) + App("a3", false) + "</apps>", false);
		// The checks run ten times, so they must hold for every selection returned, not just one.
		for (int i = 0; i < 10; i++)
		{
			List<MoreApps_App> apps = NativeAPI.GetMoreAppsSelection(4);
			Assert.Equal(4, apps.Count);
			Assert.Equal(4, apps.Distinct().Count());
			// After leaving out that entry, five remain (f1, f2, a1, a2, a3); four places take
			// both featured apps plus two of the three others.
			Assert.Equal(2, apps.Count(a => a.featured));
			Assert.DoesNotContain(apps, a => a.id.Contains("solarexplorer"));
		}
		// More featured apps than places: all of them come back.
		NativeAPI.moreApps = new MoreApps("<apps>" + App("f1", true) + App("f2", true) + App("f3", true) + App("a1", false) + "</apps>", false);
		// Three featured apps for two places come back in full and a1 is dropped; the ids are
		// sorted because their order isn't fixed.
		Assert.Equal(new[] { "f1", "f2", "f3" }, NativeAPI.GetMoreAppsSelection(2).Select(a => a.id).OrderBy(a => a));
	}

	[Fact]
	public void MoreAppsCacheIsFetchedAgainWhenStaleAndIconsAfterTwoDays()
	{
		using (Server server = new Server())
		{
			server.files[MoreAppsPath] = "<apps>" + App("a1", false) + App("a2", false) + "</apps>";
			server.files["/icons/a1.png"] = "new";
			server.files["/icons/a2.png"] = "new";
			Begin();
			string cache = Path.Combine(Harness.dataPath, "moreapps.xml");
			// a1's icon is written fresh; a2's is backdated three days.
			File.WriteAllText(Path.Combine(Harness.dataPath, "a1.png"), "old");
			File.WriteAllText(Path.Combine(Harness.dataPath, "a2.png"), "old");
			File.SetLastWriteTime(Path.Combine(Harness.dataPath, "a2.png"), DateTime.Now.AddDays(-3));
			Application.Quit();
			// Requests are cleared so the restart's own requests can be checked.
			server.asked.Clear();
			// A fresh cache is used as it is; the icons of the apps shown are fetched when older than two days.
			Begin(Harness.dataPath);
			// The fresh cache is used without downloading the list again.
			Assert.DoesNotContain(MoreAppsPath, server.asked);
			Harness.Run("click mnuControl/btnMoreApps", "frames 3");
			Assert.Equal("old", File.ReadAllText(Path.Combine(Harness.dataPath, "a1.png")));
			// Trace: a1's fresh icon stays "old"; a2's three-day-old icon is refetched as "new".
			Assert.Equal("new", File.ReadAllText(Path.Combine(Harness.dataPath, "a2.png")));

			// A stale or broken cache is downloaded again.
			File.WriteAllText(cache, "<apps");
			File.SetLastWriteTime(cache, DateTime.Now.AddDays(-2));
			Application.Quit();
			Begin(Harness.dataPath);
			Assert.Equal(2, NativeAPI.moreApps.apps.Count);
			// The list is parsed again with its two apps and the cache holds the served body.
			Assert.Equal(server.files[MoreAppsPath], File.ReadAllText(cache));

			// Asked again in the same run, the list comes from the same address.
			File.Delete(cache);
			// Called directly with no restart; two frames are enough to write the file again.
			NativeAPI.UpdateMoreApps();
			Harness.Run("frames 2");
			Assert.True(File.Exists(cache));
		}
	}

	[Fact]
	public void NewsListsUpToTenItemsAndOpensTheirLinks()
	{
		using (Server server = new Server())
		{
			server.files[FeedPath] = Rss(12);
			// Start-up runs by hand instead of through Begin, which would close the news window.
			Harness.Start();
			Harness.Run("frames 90", "click mnuLanguage/pnlScroll/EN");
			Assert.True(Active(mnuFeed.me));
			// Of the twelve served items only ten get shown.
			Assert.Equal(10, mnuFeed.me.feedItems.Count(i => i.gameObject.activeSelf));
			Assert.Contains("mnuFeed/pnlScroll/pfbFeedItem(Clone)/txtHeading: Item 10", Harness.Screen());
			string log = Harness.Run("click mnuFeed/pnlScroll/pfbFeedItem(Clone)");
			// The first clone is item 1; clicking opens its link and writes a click record.
			Assert.Contains("OpenURL: http://news.example/1", log);
			Assert.Contains("Click / FeedItem / Item 1", log);
			Harness.Run("click mnuFeed/btnClose");
			Assert.False(Active(mnuFeed.me) || pnlBlocker.me.gameObject.activeSelf);

			server.files.Clear();
			// With no feed served, no news window opens at start-up.
			Begin();
			Assert.False(Active(mnuFeed.me));
			Harness.Run("click mnuControl/btnOptions");
			// The news button then opens the news web page instead.
			Assert.Contains("OpenURL: " + UIManager.urlNews, Harness.Run("click mnuTools/btnNews"));
			Assert.False(Active(mnuFeed.me));
		}
	}

	[Fact]
	public void EscapeAsksToQuitAndBothAnswersQuit()
	{
		Begin();
		Harness.Run("key Escape");
		Assert.Contains("mnuMsg/lblText: Do you really want to quit?", Harness.Screen());
		// A second Escape dismisses the quit box without quitting.
		Harness.Run("key Escape");
		Assert.False(Active(mnuMsg.me) || pnlBlocker.me.gameObject.activeSelf);
		Assert.False(Engine.quitting);
		Harness.Run("key Escape");
		string log = Harness.Run("click mnuMsg/btnYes");
		// Yes opens this app's store page and then quits.
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=" + BundleInfo.bundleIdentifier, log);
		Assert.True(Engine.quitting);

		Begin();
		Harness.Run("key Escape", "click mnuMsg/btnNo");
		Assert.True(Engine.quitting);
		// No also quits and silences the music.
		Assert.Equal(0f, Sound("main").volume);
	}

	[Fact]
	public void FpsCounterShowsFramesPerSecond()
	{
		Begin();
		Assert.False(UIManager.me.txtFPS.activeSelf);
		Harness.Run("click mnuControl/btnOptions", "click mnuTools/btnSettings", "check mnuSettings/chkShowFPS on", "frames 20");
		// Under the harness the counter reads 30.
		Assert.Contains("txtFPS: 30 FPS", Harness.Screen());
		Harness.Run("check mnuSettings/chkShowFPS off");
		// Unchecking hides the counter again.
		Assert.False(UIManager.me.txtFPS.activeSelf);
	}
}
