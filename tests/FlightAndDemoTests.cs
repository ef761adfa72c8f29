/*
 * Drives the main app and its demo scenes through Harness. StartApp starts the main scene and
 * picks English. Each test then feeds Run a script of clicks, stick positions, keys, slider moves
 * and frames, and checks the text of Harness.Screen, the log Run returns, and object state such as
 * transforms, sounds and the UI mode. The holiday test's expectations depend on today's date, and
 * the UraniaTime test checks conversions directly with known values.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using EnergyBarToolkit;
using UnityEngine;
using Xunit;

public class FlightAndDemoTests
{
	static void StartApp()
	{
		Harness.Start();
		// Ninety frames cover startup, and the five frames after the language click let the menus
		// settle before a test starts.
		Harness.Run("frames 90", "click mnuLanguage/pnlScroll/EN", "frames 5");
	}

	// The looping sound of that name, while it plays.
	static AudioSource Sound(string clip)
	{
		// isPlaying is tested first, and it is false when the clip is null, so s.clip.name is only
		// read for a source with a clip. The result is null when no source of that name is
		// playing.
		return GameObject.Find("SoundManager").GetComponents<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip.name == clip);
	}

	[Fact]
	public void FreeFlightFliesTheShipUnderTheThrottleAndEscapeReturnsToTheModeBefore()
	{
		StartApp();
		// Misc mode is chosen first so that Escape later has a mode other than the default to
		// return to.
		Harness.Run("click mnuMain/btnMode", "click mnuMain/mnuMode/btnMisc", "frames 60",
			"click mnuMain/btnMode", "click mnuMain/mnuMode/btnFreeFlight", "frames 3");
		Assert.Equal(UIMode.FreeFlight, UIManager.mode);
		Assert.False(mnuMain.me.gameObject.activeSelf || UIManager.me.menuControl.activeSelf || UIManager.me.menuTargets.gameObject.activeSelf);
		Assert.True(mnuSpaceshipControl.me.gameObject.activeSelf);
		Assert.Contains("mnuSpaceshipControl/ebVelocity: bar 0.00", Harness.Screen());
		Transform ship = Spaceship.me.transform, cam = OrbitCam.me.cam.transform;
		Rigidbody body = ship.GetComponent<Rigidbody>();
		Quaternion heading = ship.rotation;
		Vector3 start = ship.position;

		// the throttle rises 50 a second; the left stick turns the ship and fires the thrusters
		Harness.Run("stick left 0.5 0.2", "stick right 0 1", "frames 28");
		// The range allows for the frame time around one second at 50 a second.
		Assert.InRange(Spaceship.me.throttle, 47f, 52f);
		Harness.Run("frames 60");
		Assert.Contains("mnuSpaceshipControl/ebVelocity: bar 1.00", Harness.Screen());
		Assert.False(Harness.Same(heading, ship.rotation));
		Assert.True(Vector3.Distance(start, ship.position) > 1f);
		// The camera may trail the ship by one fixed step of motion. At a speed of 10 with
		// fixedDeltaTime 0.02, for example, it can be up to 0.2 plus 1e-3 away.
		Assert.True(Vector3.Distance(cam.position, ship.position) <= body.velocity.magnitude * Time.fixedDeltaTime + 1e-3f);
		Assert.True(Harness.Same(cam.rotation, ship.rotation));
		Assert.NotNull(Sound("Thruster"));
		// The engine sound runs at volume 0.4 at this throttle, compared to 3 decimal places.
		Assert.Equal(0.4f, Sound("Engine").volume, 3);
		Assert.NotNull(Sound("Ambience"));

		// throttling back lowers the speed cap (1 at 61) below the speed; at zero the ship stops
		Harness.Run("stick left 0 0", "stick right 0 -1", "frames 20");
		// The upper bound is the speed cap at the current throttle plus 0.2. A throttle of 55, for
		// example, gives (55/61)^9, about 0.39, so up to about 0.59. The lower bound 0.5 shows the
		// ship is still slowing, not stopped.
		Assert.InRange(body.velocity.magnitude, 0.5f, Mathf.Pow(Spaceship.me.throttle / 61, 9) + 0.2f);
		Harness.Run("frames 70");
		Vector3 stopped = ship.position;
		Harness.Run("frames 10");
		Assert.Contains("mnuSpaceshipControl/ebVelocity: bar 0.00", Harness.Screen());
		// Exact equality over ten frames means the velocity reached exactly zero, not just a small
		// value.
		Assert.Equal(stopped, ship.position);
		Assert.Null(Sound("Thruster"));
		Assert.Equal(0f, Sound("Engine").volume);

		// Escape leaves free flight for Misc, the mode chosen before it, hides the ship and its
		// controls, and stops the flight sounds.
		Harness.Run("key Escape", "frames 60");
		Assert.Equal(UIMode.Misc, UIManager.mode);
		Assert.True(mnuMain.me.gameObject.activeSelf && UIManager.me.menuControl.activeSelf);
		Assert.False(mnuSpaceshipControl.me.gameObject.activeSelf || Spaceship.me.gameObject.activeSelf);
		Assert.False(mnuMsg.me.gameObject.activeSelf);
		Assert.Null(Sound("Engine") ?? Sound("Ambience"));
		Assert.Contains("selected: earth", Harness.Screen());
		Assert.Contains("camera: target earth", Harness.Screen());
	}

	[Fact]
	public void HolidaySleighCirclesEarthAndRidesBeforeTheCameraInSeasonWithTheSettingOn()
	{
		DateTime now = DateTime.Now;
		// && binds tighter than ||, so the season runs from 14 December to 12 January; the
		// assertions below change with the date the test runs.
		bool season = now.Month == 12 && now.Day >= 14 || now.Month == 1 && now.Day <= 12;
		StartApp();
		HolidayManager h = HolidayManager.me;
		Assert.Equal(season, h.santa.gameObject.activeSelf);
		Assert.Equal(season, h.rudolph.gameObject.activeSelf);
		if (season)
		{
			Assert.Same(SolarManager.me.objEarth.transform, h.transform.parent);
			// The sleigh is expected to turn 10 degrees about the vertical axis in 15 frames.
			Quaternion turned = h.transform.localRotation * Quaternion.Euler(0, 10, 0);
			Harness.Run("frames 15");
			Assert.True(Harness.Same(turned, h.transform.localRotation));
		}

		Harness.Run("click mnuMain/btnMode", "click mnuMain/mnuMode/btnFreeFlight", "frames 3");
		if (season)
		{
			Assert.Same(OrbitCam.me.cam.transform, h.transform.parent);
			// In free flight the sleigh sits under the camera at this local offset, in front of
			// and below the view.
			Assert.Equal(new Vector3(0, -0.3f, 0.9f), h.transform.localPosition);
		}
		Harness.Run("click mnuSpaceshipControl/btnExitFlightMode", "frames 3");
		Assert.Equal(UIMode.Planets, UIManager.mode);
		if (season)
			Assert.Same(SolarManager.me.objEarth.transform, h.transform.parent);

		// Turning the setting off hides both figures in any season; turning it on again shows them
		// only in season.
		Harness.Run("click mnuControl/btnOptions", "click mnuTools/btnSettings", "check mnuSettings/chkHolidayMode off");
		Assert.False(h.santa.gameObject.activeSelf || h.rudolph.gameObject.activeSelf);
		Harness.Run("check mnuSettings/chkHolidayMode on");
		Assert.Equal(season, h.santa.gameObject.activeSelf);
	}

	[Fact]
	public void DeepSpaceDrawsItsWindowsAndItsTogglesHideAndShowTheFirstTwo()
	{
		Harness.Start("deepspace");
		string log = Harness.Run("frames 1");
		string s = Harness.Screen();
		Assert.DoesNotContain("Unable to find style", log);
		// With Multiline, ^ matches at each line start, so this counts the windows drawn.
		Assert.Equal(3, Regex.Matches(s, "^Window: ", RegexOptions.Multiline).Count);
		foreach (string c in new[] { "Label: Standard Label", "Button: BUTTON", "Toggle: This is a Toggle Button", "SelectionGrid: Radio Button 2",
			"Label: Lorem Ipsum", "HorizontalSlider: 0.5", "VerticalSlider: 0.5", "Label: DeepSpace", "Toggle: Sliders & Scrollbars" })
			Assert.Contains(c, s);

		// A click names its control by caption; Standard Components hides the first window while
		// the sliders window stays.
		Harness.Run("click Standard Components", "frames 1");
		Assert.DoesNotContain("Button: BUTTON", Harness.Screen());
		Assert.Contains("HorizontalSlider", Harness.Screen());
		Harness.Run("click Sliders & Scrollbars", "frames 1");
		Assert.DoesNotContain("HorizontalSlider", Harness.Screen());
		// With both toggles off, only one window is left.
		Assert.Single(Regex.Matches(Harness.Screen(), "^Window: ", RegexOptions.Multiline));
		Harness.Run("click Standard Components", "frames 1");
		Assert.Contains("Button: BUTTON", Harness.Screen());
	}

	// Clicks a button of the Amazon-ads window and gives back what it logged; the window's message
	// is the last line of the screen.
	static string Ad(string caption) { return Harness.Run("click " + caption, "frames 1"); }
	/// <summary>
	/// Split on newlines and take the last line, where the demo window's message is drawn.
	/// </summary>
	static string Message() { return Harness.Screen().Split('\n').Last(); }

	[Fact]
	public void AmazonAdsMenuDrivesThePluginAndShowsEachEvent()
	{
		Harness.Start("amazonads");
		Harness.Run("frames 1");
		Assert.Equal("Label: JS demo ready...", Message());
		// Showing before anything is cached logs nothing.
		Assert.Equal("", Ad("Show cached interstitial"));
		Ad("Create Auto Banner, top-center");
		// A banner asked for before Init fails with the plugin's not-initialised error.
		Assert.Equal("Label: Banner failed to load: REQUEST_ERROR not initialised", Message());
		Ad("Init");
		Assert.Equal("Label: Amazon Ads API ready: 1.0", Message());

		Assert.Contains("banner AUTO shown at TOP_CENTER, scaled to width", Ad("Create Auto Banner, top-center"));
		// The doubled backslash makes the expected label hold a literal backslash-n, not a line
		// break.
		Assert.StartsWith("Label: Banner successfully loaded\\n  adType: IMAGE_BANNER", Message());
		Assert.Contains("banner SIZE_1024x50 shown at TOP_CENTER", Ad("Create 1024x50 banner, top-center"));
		Assert.Contains("banner SIZE_300x250 shown at TOP_CENTER", Ad("Create 300x250 banner, top-center"));
		Assert.Contains("banner SIZE_728x90 shown at BOTTOM_CENTER", Ad("Create 728x90 banner, bottom-center"));
		Assert.Contains("banner SIZE_728x90 shown at BOTTOM_CENTER", Ad("Refresh banner"));
		Assert.Contains("banner AUTO shown at TOP_CENTER, scaled to width, geolocation on", Ad("Test Geolocation"));
		// The scaling button toggles: each click flips the mode, and its caption then offers the
		// other one.
		Assert.Contains("fixed size", Ad("Scale ads to fill screen width"));
		Assert.Contains("Button: Ads use fixed pixel size", Harness.Screen());
		Assert.Contains("scaled to width", Ad("Ads use fixed pixel size"));
		Assert.Contains("Button: Scale ads to fill screen width", Harness.Screen());
		Assert.Contains("banner hidden", Ad("Hide banner"));
		Assert.Contains("no banner to refresh", Ad("Refresh banner"));

		Assert.Contains("interstitial cached", Ad("Cache an interstitial"));
		Assert.StartsWith("Label: Interstitial successfully loaded\\n  adType: INTERSTITIAL", Message());
		// A second cache while one is cached logs nothing, and so does a show after the cached one
		// was dismissed.
		Assert.Equal("", Ad("Cache an interstitial"));
		Assert.Contains("interstitial shown and dismissed", Ad("Show cached interstitial"));
		Assert.Equal("Label: Interstitial dismissed", Message());
		Assert.Equal("", Ad("Show cached interstitial"));
	}

	[Fact]
	public void PlayServiceExampleConnectsThroughItsHelper()
	{
		Harness.Start("jsuse");
		string log = Harness.Run("frames 1", "click Click");
		// Removing carriage returns lets the two lines match whether the log ends lines with CRLF
		// or LF.
		Assert.Contains("Play service: player connected\nPlayer Connected Event received", log.Replace("\r", ""));
		Assert.DoesNotContain("Error", log);
	}

	[Fact]
	public void EnergyBarFollowsTheSliderAndItsAnchorControl()
	{
		Harness.Start("energybar");
		Harness.Run("frames 1", "slide pnlDemo/sldValue 20");
		// A slider value of 20 shows as a bar fraction of 0.20.
		Assert.Contains("EnergyBars/bar: bar 0.20", Harness.Screen());

		dfPanel panel = GameObject.Find("pnlDemo").GetComponent<dfPanel>();
		EnergyBarToolkitDFAnchor anchor = GameObject.Find("ancBar").GetComponent<EnergyBarToolkitDFAnchor>();
		EnergyBar3DBase bar = anchor.energyBar;
		anchor.RelativePosition = new Vector3(100, 50);
		anchor.Size = new Vector2(128, 64);
		anchor.Color = new Color(1, 0, 0, 1);
		panel.Opacity = 0.5f;
		Harness.Run("frames 1");
		// Position follows the anchor's centre with y negated: 100 + 128/2 = 164 and -(50 + 64/2)
		// = -82.
		Assert.Equal(new Vector3(164, -82, 0), bar.transform.position);
		Assert.Equal(new Vector3(0.5f, 2f, 1f), bar.transform.localScale);
		Assert.Equal(new Color(1, 0, 0, 1), bar.tint);
		// The bar's opacity takes the panel's 0.5.
		Assert.Equal(0.5f, bar.opacity);
		anchor.IsVisible = false;
		Harness.Run("frames 1");
		// A hidden anchor tints its bar clear instead of disabling it.
		Assert.Equal(Color.clear, bar.tint);

		// The copied anchor must build its own bar under the same parent and, after a frame, place
		// it by the same rule.
		GameObject copy = (GameObject)UnityEngine.Object.Instantiate(anchor.gameObject, panel.transform);
		EnergyBarToolkitDFAnchor twin = copy.GetComponent<EnergyBarToolkitDFAnchor>();
		Assert.NotSame(bar, twin.energyBar);
		Assert.Same(bar.transform.parent, twin.energyBar.transform.parent);
		Assert.Equal(anchor.Size, twin.Size);
		Harness.Run("frames 1");
		Assert.Equal(new Vector3(164, -82, 0), twin.energyBar.transform.position);
	}

	[Fact]
	public void UraniaTimeConversions()
	{
		DateTime ut = new DateTime(1987, 4, 10, 19, 21, 0);
		// UT is zone time minus the zone: 12:00 at +2 gives 10:00, and 18:00 at -5 gives 23:00 on
		// the same day.
		Assert.Equal(new DateTime(2000, 1, 1, 10, 0, 0), UraniaTime.CalcUTFromZT(new DateTime(2000, 1, 1, 12, 0, 0), 2));
		Assert.Equal(new DateTime(1999, 12, 31, 23, 0, 0), UraniaTime.CalcUTFromZT(new DateTime(1999, 12, 31, 18, 0, 0), -5));
		Assert.Equal(new DateTime(2000, 1, 1, 5, 0, 0), UraniaTime.CalcZTFromUT(new DateTime(2000, 1, 1, 10, 0, 0), -5));
		// Longitude -75 is -5 hours, so 19:21 UT is 14:21 local mean time.
		Assert.Equal(new DateTime(1987, 4, 10, 14, 21, 0), UraniaTime.CalcLMTFromUT(ut, -75));
		// Longitude 15 is one hour, the same as zone 1, so local mean time equals zone time.
		Assert.Equal(ut, UraniaTime.CalcLMTFromZT(ut, 15, 1));
		Assert.Equal(ut.AddHours(-1), UraniaTime.CalcUTFromLMT(ut, 15));

		// sidereal times (check values: GST at 0h and 19:21 UT on 1987-04-10)
		Assert.Equal(13 + 10 / 60.0 + 46.3668 / 3600, UraniaTime.ConvTimeToDec(UraniaTime.CalcGSTFromUT(ut.Date)), 4);
		// ut.AddHours(2) in zone 2 is the same instant ut.
		Assert.Equal(8 + 34 / 60.0 + 57.0896 / 3600, UraniaTime.ConvTimeToDec(UraniaTime.CalcGSTFromZT(ut.AddHours(2), 2)), 4);
		// Local sidereal time at longitude -75 is GST minus 5 hours.
		Assert.Equal(3 + 34 / 60.0 + 57.0896 / 3600, UraniaTime.ConvTimeToDec(UraniaTime.CalcLSTFromZT(ut.AddHours(-5), -75, -5)), 4);
		// A round trip through local sidereal time at longitude 0 gives back 19:21, that is 19.35
		// hours.
		Assert.Equal(19.35, UraniaTime.ConvTimeToDec(UraniaTime.CalcUTFromLST(UraniaTime.CalcLSTFromUT(ut, 0), ut, 0)), 4);
		// a GST below that of 0h UT falls later on the same day (check value: 1980-04-22)
		Assert.Equal(new DateTime(1980, 4, 22, 14, 36, 51, 670), UraniaTime.CalcUTFromGST(new DateTime(1, 1, 1, 4, 40, 5, 230), new DateTime(1980, 4, 22)), TimeSpan.FromSeconds(1));

		// Julian day and back, with the calendar switch and a zone
		Assert.Equal(2299160.5, UraniaTime.GetJulianDay(new DateTime(1582, 10, 15), 0));
		// 13:00 in zone +1 is 12:00 UT on 2000-01-01, Julian day 2451545.0.
		Assert.Equal(2451545.0, UraniaTime.GetJulianDay(new DateTime(2000, 1, 1, 13, 0, 0), 1));
		// The day before Julian day 2299160.5 (15 October 1582) comes out as 4 October, across the
		// calendar switch.
		Assert.Equal(new DateTime(1582, 10, 4), UraniaTime.getDateFromJD(2299159.5, 0));
		DateTime leap = new DateTime(2024, 2, 29, 10, 25, 0);
		Assert.Equal(leap, UraniaTime.getDateFromJD(UraniaTime.GetJulianDay(leap, 3), 3));

		// The result is the first date minus the second: 1 March minus 1 February 2000 is 29 days.
		// In the next check the extra half day does not count.
		Assert.Equal(29, UraniaTime.GetDaysBetween(new DateTime(2000, 3, 1), new DateTime(2000, 2, 1)));
		Assert.Equal(-29, UraniaTime.GetDaysBetween(new DateTime(2000, 2, 1), new DateTime(2000, 3, 1, 12, 0, 0)));
		Assert.Equal(1, UraniaTime.GetDayOfYear(new DateTime(2000, 1, 1, 15, 0, 0)));
		Assert.Equal(366, UraniaTime.GetDayOfYear(new DateTime(2000, 12, 31)));
		// Sunday is 0: 2000-01-01 was a Saturday (6) and 2026-12-14 a Monday (1).
		Assert.Equal(6, UraniaTime.GetDayOfWeek(new DateTime(2000, 1, 1)));
		Assert.Equal(1, UraniaTime.GetDayOfWeek(new DateTime(2026, 12, 14, 18, 0, 0)));

		// With 0, 1900 is a leap year, as under the Julian rule; with 1 it is not, as under the
		// Gregorian rule. Both give 2000 and refuse 2023.
		Assert.True(UraniaTime.IsLeapYear(1900, 0) && !UraniaTime.IsLeapYear(1900, 1) && UraniaTime.IsLeapYear(2000, 1) && !UraniaTime.IsLeapYear(2023, 0));
		// Month 13 gives 0 days here, though MonthName throws for it below.
		Assert.Equal(new[] { 31, 28, 30, 0 }, new[] { 1, 2, 11, 13 }.Select(UraniaTime.DaysInMonth));
		// Style 0 gives the full name, 1 three letters and 2 the initial.
		Assert.Equal("February Sep D", UraniaTime.MonthName(2, 0) + " " + UraniaTime.MonthName(9, 1) + " " + UraniaTime.MonthName(12, 2));
		Assert.Equal("Wednesday", UraniaTime.DayName(3));
		Assert.Throws<ArgumentOutOfRangeException>(() => UraniaTime.MonthName(13, 1));
	}

	class Runner : MonoBehaviour { }

	[Fact]
	public void TrailResetClearsTheTrailForOneFrame()
	{
		Harness.Start("jsuse");
		GameObject go = new GameObject("trail");
		TrailRenderer trail = go.AddComponent<TrailRenderer>();
		trail.time = 3f;
		// Reset is expected to zero the trail's time at once and put back the earlier 3 seconds
		// after one frame, running on the given MonoBehaviour.
		trail.Reset(go.AddComponent<Runner>());
		Assert.Equal(0f, trail.time);
		Harness.Run("frames 1");
		Assert.Equal(3f, trail.time);
	}
}
