// Ads, unlock, billing and analytics in the app scene, against the stand-ins of the ad networks,
// the store (which answers unpaid) and the analytics tracker.
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Most tests start the app with Harness.Start and drive it with Run scripts. They then check the
/// log that Run returns and the static state of NativeAds, NativeBilling, UIManager and the menus.
/// The XML test calls NativeAds.ParseAds directly.
/// </summary>
public class CommerceTests
{
	const string Tracker = "Analytics [UA-XXXXXXXX-1] ";

	// Serves `ads` at /ads/googleplay.xml (no `ads`: 404) while `run` runs.
	static void WithServer(string ads, Action run)
	{
		using (Server server = new Server())
		{
			if (ads != null)
				server.files["/ads/googleplay.xml"] = ads;
			// run executes inside the using block, so the ad download the app makes during it is
			// answered from these files.
			run();
		}
	}

	// Starts the app up to its first frame: the main scene is built, billing has not yet read the
	// store's inventory.
	static void StartApp()
	{
		Harness.Start();
		// Only one frame runs, so a test can change NativeAPI settings or add store purchases with
		// Own before the next frames read them. Running more frames first would let startup use
		// the defaults.
		Harness.Run("frames 1");
	}

	static void Own(string sku, GooglePurchaseState state = GooglePurchaseState.PURCHASED)
	{
		// The order id is built from the SKU, for example GPA.unlock_spacecraft. A state other
		// than PURCHASED adds a receipt that billing must not count as owned.
		AndroidInAppPurchaseManager.Instance.inventory.addPurchase(new GooglePurchaseTemplate { SKU = sku, orderId = "GPA." + sku, state = state });
	}

	/// <summary>
	/// Counts lines, not occurrences: a line holding part twice counts once.
	/// </summary>
	static int Count(string log, string part) { return log.Split('\n').Count(l => l.Contains(part)); }

	[Fact]
	public void AdsFollowTheDownloadedOrderAndTheBannerStepsAsideForAnInterstitial()
	{
		WithServer("<apps><app id=\"*\"><banner><ad id=\"Millennial\"/><ad id=\"admob\"/></banner>" +
			"<interstitial><ad id=\"chartboost\"/><ad id=\"admob\"/></interstitial></app></apps>", () =>
		{
			Harness.Start();
			// Ninety frames cover startup and the ad download. English is then picked from the
			// language menu before the main menu is used.
			string log = Harness.Run("frames 90", "click mnuLanguage/pnlScroll/EN", "frames 5");
			Assert.Contains("Millennial: banner 100001 shown", log);
			Assert.DoesNotContain("SMART_BANNER", log);
			Assert.Contains("AdMob: interstitial ca-app-pub-0000000000000000/0000000002 loaded", log);
			// The XML names only Chartboost and AdMob for interstitials, yet Millennial follows
			// them. The queue is therefore expected to gain that provider after the downloaded
			// ones.
			Assert.Equal(new[] { NativeAdProvider.Chartboost, NativeAdProvider.AdMob, NativeAdProvider.Millennial }, NativeAds.interstitialQueue.ads.Select(a => a.provider));

			log = Harness.Run("click mnuMain/btnInfo");
			// at carries each found position into the next search, so the steps must appear in
			// this order: the banner hides before the interstitial shows, and it comes back before
			// the next interstitial is cached.
			int at = 0;
			foreach (string step in new[] { "using Chartboost", "Millennial: banner hidden", "Chartboost: interstitial shown",
				"Millennial: banner 100001 shown", "Chartboost: interstitial cached" })
				Assert.True((at = log.IndexOf(step, at)) >= 0, step);
			Assert.True(NativeAds.bannerQueue.isVisible);
			// the next one waits for the interval (2 s)
			Assert.DoesNotContain("interstitial shown", Harness.Run("frames 30", "click mnuMain/btnInfo"));
			Assert.Contains("Chartboost: interstitial shown", Harness.Run("frames 40", "click mnuMain/btnInfo"));
		});
	}

	[Fact]
	public void AdsAreReadyOnceEachInitWhenEveryProviderHasAnswered()
	{
		StartApp();
		NativeAPI.me.isDebug = true;
		// isDebug is set after the first frame, and the ninety frames that follow bring exactly
		// one Ready callback.
		Assert.Equal(1, Count(Harness.Run("frames 90"), "NativeAds.Ready: Executing callback"));
		// started again, then on the Amazon store, whose built-in lists name Amazon
		int ready = 0;
		// Each Init call is expected to run its own callback once, including the second one under
		// the Amazon target with debug off, which gives 2.
		NativeAds.Init(() => ready++);
		NativeAPI.me.isDebug = false;
		NativeAPI.me.target = NativeAPITarget.Amazon;
		NativeAds.Init(() => ready++);
		Harness.Run("frames 5");
		Assert.Equal(2, ready);
	}

	[Fact]
	public void AdXmlTakesTheBestVersionOfThisAppOrTheWildcardAndSkipsUnknownProviders()
	{
		// banners starts with StartApp in it, to show that ParseAds replaces a list's contents
		// rather than appending to it.
		List<NativeAdProvider> banners = new List<NativeAdProvider> { NativeAdProvider.StartApp }, inters = new List<NativeAdProvider>();
		string app = "<app id=\"SolarExplorer.ralvevel.org\"><banner><ad id=\"amazon\"/></banner>" +
			"<version id=\"1.0\"><banner><ad id=\"admob\"/></banner></version>" +
			"<version id=\"2.7\"><banner><ad id=\"MILLENNIAL\"/><ad id=\"nosuch\"/></banner><interstitial><ad id=\"admob\"/><ad id=\"admob\"/></interstitial></version>" +
			"<version id=\"2,8\"><banner><ad id=\"chartboost\"/></banner></version></app>";
		// The return value is false here even though the lists change. In these checks, only the
		// call whose lists come from a wildcard entry returns true.
		Assert.False(NativeAds.ParseAds("<apps><app id=\"other.app\"><banner><ad id=\"appnext\"/></banner></app>" + app + "</apps>", banners, inters, true));
		// Of this app's entries, the version 2.7 lists are taken, not the app-level amazon banner,
		// version 1.0 or the 2,8 version. The unknown nosuch is dropped, and the uppercase
		// MILLENNIAL still maps to Millennial.
		Assert.Equal(new[] { NativeAdProvider.Millennial }, banners);
		// Duplicates are kept: AdMob named twice gives two entries.
		Assert.Equal(new[] { NativeAdProvider.AdMob, NativeAdProvider.AdMob }, inters);

		Assert.True(NativeAds.ParseAds("<apps><app id=\"*\"><banner><ad id=\"amazon\"/></banner></app></apps>", banners, inters, true));
		Assert.Equal(new[] { NativeAdProvider.Amazon }, banners);
		// The wildcard entry has no interstitial element, so inters is emptied.
		Assert.Empty(inters);

		// this app's entry outranks a wildcard before it (and its versions) and one after it
		Assert.False(NativeAds.ParseAds("<apps><app id=\"*\"><banner><ad id=\"admob\"/></banner><version id=\"2.0\"><banner><ad id=\"appnext\"/></banner></version></app>" +
			"<app id=\"" + BundleInfo.bundleIdentifier + "\"><banner><ad id=\"amazon\"/></banner></app><app id=\"*\"><banner><ad id=\"admob\"/></banner></app></apps>", banners, inters, true));
		Assert.Equal(new[] { NativeAdProvider.Amazon }, banners);

		// an unreadable document, or a version of a single number, leaves the lists as they were
		Assert.False(NativeAds.ParseAds("<apps><app id=\"*\">", banners, inters, true));
		Assert.False(NativeAds.ParseAds("<apps><app id=\"*\"><version id=\"3\"/><banner><ad id=\"admob\"/></banner></app></apps>", banners, inters, true));
		Assert.Equal(new[] { NativeAdProvider.Amazon }, banners);
	}

	[Fact]
	public void AFailingProviderIsDisabledPastMaxRetriesAndTheNextOneServes()
	{
		// debug build: the built-in test XML, and the error provider is kept
		StartApp();
		NativeAPI.me.isDebug = true;
		// isDebug and errorProvider are set after the first frame and before the ads load. The
		// built-in test XML is therefore read, and AdMob fails every load.
		NativeAds.me.errorProvider = NativeAdProvider.AdMob;
		string log = Harness.Run("frames 90", "click mnuLanguage/pnlScroll/EN", "frames 5");
		Assert.Contains("NativeAds.DownloadAds: Using text XML", log);
		Assert.Equal(new[] { NativeAdProvider.AdMob }, NativeAds.bannerQueue.ads.Select(a => a.provider));
		Assert.Equal(new[] { NativeAdProvider.AdMob, NativeAdProvider.Chartboost }, NativeAds.interstitialQueue.ads.Select(a => a.provider));
		Assert.False(NativeAds.bannerQueue.ads[0].isEnabled || NativeAds.interstitialQueue.ads[0].isEnabled);
		// One first attempt plus maxRetries retries. With maxRetries of 3, for example, an entry
		// is disabled after four failures.
		Assert.Equal(NativeAds.maxRetries + 1, NativeAds.bannerQueue.ads[0].retries);
		Assert.Equal(NativeAds.maxRetries + 1, NativeAds.interstitialQueue.ads[0].retries);
		// Both queues fail maxRetries + 1 times, and each failure logs one analytics event, hence
		// twice that count.
		Assert.Equal(2 * (NativeAds.maxRetries + 1), Count(log, Tracker + "event Ad / AdMob / Testing error condition / 0"));
		Assert.DoesNotContain("AdMob: SMART_BANNER", log);
		Assert.Contains("Chartboost: interstitial shown", Harness.Run("click mnuMain/btnInfo"));

		// a failed download keeps the built-in lists; a banner that fails to load hands on to the next
		WithServer(null, () =>
		{
			StartApp();
			// An empty banner id is set before further frames, so the AdMob banner's loads fail
			// and the queue moves on to Millennial.
			NativeAds.me.admobBannerIdAndroid = "";
			log = Harness.Run("frames 90");
		});
		Assert.Equal(NativeAds.maxRetries + 1, Count(log, "AdMob: banner failed to load"));
		Assert.Contains("Millennial: banner 100001 shown", log);
		Assert.Equal(NativeAdProvider.Millennial, NativeAds.bannerQueue.selectedAd.provider);
		// The download answers 404, so these are the lists kept from before it, each ending in
		// Millennial.
		Assert.Equal(new[] { NativeAdProvider.AdMob, NativeAdProvider.Millennial }, NativeAds.bannerQueue.ads.Select(a => a.provider));
		Assert.Equal(new[] { NativeAdProvider.AdMob, NativeAdProvider.Chartboost, NativeAdProvider.Millennial }, NativeAds.interstitialQueue.ads.Select(a => a.provider));

		// periodic: the first call shows, then every periodicInterstitialPeriod-th
		List<bool> shown = new List<bool>();
		for (int i = 0; i < 6; i++)
			NativeAds.ShowInterstitialPeriodic(r => shown.Add(r));
		// True at the first and sixth calls means one showing every fifth call after the first.
		// This expectation therefore ties periodicInterstitialPeriod to 5.
		Assert.Equal(new[] { true, false, false, false, false, true }, shown);
		// with ads off, none shows however often asked
		NativeAds.SetAdsEnabled(false);
		shown.Clear();
		for (int i = 0; i < 6; i++)
			NativeAds.ShowInterstitialPeriodic(r => shown.Add(r));
		// new bool[6] is six false entries: every request reports no show.
		Assert.Equal(new bool[6], shown);

		// a banner that served and then keeps failing is given up for the next one
		StartApp();
		Harness.Run("frames 90");
		// The cast holds because a fresh start with these defaults selects the AdMob banner first.
		NativeAdAdmobBanner admob = (NativeAdAdmobBanner)NativeAds.bannerQueue.selectedAd;
		for (int i = 0; i <= NativeAds.maxRetries; i++)
			admob.banner.OnFailedLoadingAction(admob.banner);
		Assert.False(admob.isEnabled);
		Assert.Equal(NativeAdProvider.Millennial, NativeAds.bannerQueue.selectedAd.provider);
	}

	[Fact]
	public void UnlockIsRefusedUnpaidAndAPurchaseInTheStoreUnlocksAtStartUp()
	{
		Harness.Start();
		// The language is chosen, then the unlock button opens the ad menu that offers the
		// purchase.
		Harness.Run("frames 90", "click mnuLanguage/pnlScroll/EN", "frames 5", "click mnuControl/btnUnlock");
		Assert.True(mnuAd.me.gameObject.activeSelf);
		Assert.Contains("mnuAd/lblSolarExDownloadNow: Unlock now", Harness.Screen());
		string log = Harness.Run("click mnuAd/btnBuy", "frames 5");
		Assert.Contains("Billing: purchase of unlock_spacecraft failed", log);
		Assert.Contains(Tracker + "event Purchase / unlock_spacecraft / Cancelled / 0", log);
		Assert.True(mnuAd.me.gameObject.activeSelf);
		// Nothing is unlocked: the unlock button stays, the calendar button stays hidden and the
		// banner still shows.
		Assert.False(UIManager.isSpacecraftUnlocked);
		Assert.True(mnuControl.me.btnUnlock.activeSelf);
		Assert.False(mnuSpeed.me.btnCalendar.activeSelf);
		Assert.True(NativeAds.bannerQueue.isVisible);

		StartApp();
		// The purchase is added after one frame and before billing reads the inventory, so startup
		// finds it already owned.
		Own(UIManager.me.productIdUnlockSpacecraft);
		log = Harness.Run("frames 90");
		Assert.True(UIManager.isSpacecraftUnlocked);
		Assert.False(mnuControl.me.btnUnlock.activeSelf);
		Assert.True(mnuSpeed.me.btnCalendar.activeSelf);
		// An unlocked app is expected to turn ads off, so no AdMob line appears in ninety frames.
		Assert.False(NativeAds.isAdsEnabled);
		Assert.DoesNotContain("AdMob:", log);
	}

	[Fact]
	public void BillingRestoresReceiptsAndMapsTheStoresRefusals()
	{
		StartApp();
		string sku = UIManager.me.productIdUnlockSpacecraft, rocketry = UIManager.me.productIdUnlockRocketry;
		Own(sku);
		Own(rocketry, GooglePurchaseState.CANCELED);
		Harness.Run("frames 90");
		Assert.True(NativeBilling.isReady);
		// Both receipts become products, in the order they were added. Only the PURCHASED one
		// counts as bought, and an unknown id is not bought.
		Assert.Equal(new[] { sku, rocketry }, NativeBilling.products.Select(p => p.id));
		Assert.True(NativeBilling.HasPurchasedByProductId(sku));
		Assert.False(NativeBilling.HasPurchasedByProductId(rocketry));
		Assert.False(NativeBilling.HasPurchasedByProductId("other"));

		// a consumable is bought, then consumed: the store refuses both an unpaid and an owned product
		List<string> answers = new List<string>();
		NativeBilling.Purchase("other", r => answers.Add("paid"), (id, reason) => answers.Add(id + " " + reason));
		NativeBilling.Purchase(sku, r => answers.Add("paid"), (id, reason) => answers.Add(id + " " + reason));
		NativeBilling.Consume(sku, r => answers.Add("consumed"), (id, reason) => answers.Add(id + " " + reason));
		Assert.Equal(new[] { "other Cancelled", sku + " AlreadyPurchased", sku + " AlreadyPurchased" }, answers);
		Assert.True(NativeBilling.HasPurchasedByProductId(sku));
	}

	[Fact]
	public void AnalyticsGetsStartUpViewsClicksAndPurchasesUnderTheTrackerMadeFromTheKey()
	{
		Harness.Start();
		string log = Harness.Run("frames 90", "click mnuLanguage/pnlScroll/EN", "frames 5", "click mnuControl/btnOptions",
			"click mnuTools/btnFeedback", "click mnuTools/btnClose", "click mnuControl/btnUnlock", "click mnuAd/btnBuy");
		// The double space in the install event is an empty label field.
		foreach (string hit in new[] { "event New install / GooglePlay /  / 0", "view Start", "view mnuLanguage: EN",
			"event Click / Feedback / mnuTools / 0", "view Ad", "event Purchase / unlock_spacecraft / Cancelled / 0" })
			Assert.Contains(Tracker + hit, log);
		// Every line naming Analytics must carry the tracker prefix, so no hit went to another
		// tracker.
		Assert.Equal(Count(log, "Analytics"), Count(log, Tracker));
	}

	[Fact]
	public void NothingButPurchasesReachesAnalyticsWithoutAKey()
	{
		StartApp();
		// The key is emptied after the first frame, before the tracker would start.
		NativeAPI.me.freeGoogleAnalyticsKey = "";
		string log = Harness.Run("frames 90", "click mnuLanguage/pnlScroll/EN", "frames 5", "click mnuControl/btnUnlock", "click mnuAd/btnBuy");
		// purchase events skip the checks by design; they reach a tracker never started
		Assert.Equal(new[] { "Analytics [] (not started) event Purchase / unlock_spacecraft / Cancelled / 0" },
			log.Split('\n').Where(l => l.StartsWith("Analytics")).Select(l => l.TrimEnd('\r')));
	}
}
