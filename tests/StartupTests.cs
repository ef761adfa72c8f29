/*
 * Starts the app twice on one data folder: the first run must ask for the language and accept one,
 * and the second must skip the window and keep the choice.
 */
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void StartUpLiftsTheSplashAndAsksForTheLanguageOnTheFirstRunOnly()
	{
		Harness.Start();
		string log = Harness.Run("frames 90");
		Assert.Contains("Billing: connected", log);
		Assert.Contains("AdMob: SMART_BANNER banner", log);
		Assert.DoesNotContain("Error:", log);
		Assert.False(Splash.me.gameObject.activeSelf);
		Assert.True(mnuLanguage.me.gameObject.activeSelf);
		Assert.True(pnlBlocker.me.gameObject.activeSelf);
		Assert.Contains("mnuLanguage/pnlScroll/DE/lblLanguage: Deutsch", Harness.Screen());

		Harness.Run("click mnuLanguage/pnlScroll/DE", "frames 5");
		Assert.Contains("lblplanets: Planeten", Harness.Screen());
		Assert.False(pnlBlocker.me.gameObject.activeSelf);

		Application.Quit();
		// This is read before Start, which would otherwise make a new temp folder; passing it back
		// lets the second run read what the first run saved.
		string path = Harness.dataPath;
		Harness.Start("app", path);
		Harness.Run("frames 90");
		Assert.False(mnuLanguage.me.gameObject.activeSelf);
		Assert.False(pnlBlocker.me.gameObject.activeSelf);
		Assert.Equal("DE", PellaVex.Settings.me.language);
	}
}
