/*
 * Drives the running app through host commands such as frames, click, tap, swipe, pinch, slide and
 * check, then compares the camera, menus, labels, info panel and spacecraft with the game's own
 * state. Each test begins a new run, usually through Open, which gets past the first-run language
 * window. The small helpers read the camera's offset and distance, the active target buttons and
 * toolbar, and the private orbit-ring line through reflection. Waits of 70 or 130 frames give a
 * camera flight or a panel slide time to end before its result is read.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Vectrosity;
using Xunit;

public class ViewTests
{
	// Starts the app and picks the language on the first-run window.
	static void Open(string language = "EN")
	{
		Harness.Start();
		Harness.Run("frames 90", "click mnuLanguage/pnlScroll/" + language, "frames 5");
	}

	static Body B(string name) { return SolarManager.FindBody(name); }
	/// <summary>
	/// Camera offset from its pivot: its direction gives the view angle, and its length is what
	/// Zoom measures.
	/// </summary>
	static Vector3 View() { return OrbitCam.me.cam.transform.position - OrbitCam.me.camAxis.transform.position; }
	static float Zoom() { return Vector3.Distance(OrbitCam.me.cam.transform.position, OrbitCam.me.camAxis.transform.position); }
	/// <summary>
	/// Names of the active target buttons in list order, joined by commas so that a whole menu
	/// compares as one string.
	/// </summary>
	static string Targets() { return string.Join(",", UIManager.me.menuTargets.buttons.Where(b => b.activeSelf).Select(b => b.name)); }
	static string Toolbar() { return string.Join(",", mnuMain.activeButtons.Select(b => b.name)); }
	/// <summary>
	/// Reads SolarManager's non-public static objOrbits through reflection; if that field is
	/// missing, GetField returns null and the call throws.
	/// </summary>
	static VectorLine Rings() { return (VectorLine)typeof(SolarManager).GetField("objOrbits", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
	static bool On(Transform t) { return t.gameObject.activeSelf; }
	/// <summary>
	/// Fails with both vectors in the message once they are 0.001 or more apart.
	/// </summary>
	static void Near(Vector3 a, Vector3 b) { Assert.True(Vector3.Distance(a, b) < 1e-3f, a + " vs " + b); }

	static double Degrees(Vector3 a, Vector3 b)
	{
		// The angle comes from the chord between unit vectors: a chord of length c gives
		// 2·asin(c/2), and Math.Min keeps rounding from pushing the argument over 1. For example,
		// opposite vectors give a chord of 2 and asin(1) = 90°, so the result is 180°.
		return 2 * Math.Asin(Math.Min(1, (a.normalized - b.normalized).magnitude / 2)) * 180 / Math.PI;
	}

	[Fact]
	public void SimulationPlacesEveryBodyForTheDateAndRunsTheClock()
	{
		Open();
		Assert.Equal(16, SolarManager.bodies.Count);
		foreach (Body b in SolarManager.bodies.Where(b => b.orbit != null))
		{
			// Distance to the parent in orbit units, which must lie between a(1−e) and a(1+e),
			// with 1% slack on each side.
			float r = Vector3.Distance(b.transform.position, b.objParent.transform.position) / SolarManager.orbitScale;
			Assert.InRange(r, b.orbit.a * (1 - b.orbit.e) * 0.99f, b.orbit.a * (1 + b.orbit.e) * 1.01f);
		}
		// rings of the twelve primary bodies, the eight planets as full rings, hidden until show all
		Assert.Equal(12, SolarManager.primaryBodies.Count);
		// The count is two points per segment for each of the eight planet rings.
		Assert.Equal(8 * 2 * SolarManager.orbitRingSegments, Rings().points3.Length);
		Assert.False(Rings().active);
		// level of detail by apparent size: Earth close up, the Moon small, Jupiter a dot
		Assert.True(On(B("earth").objHidetail));
		Assert.True(On(B("moon").objLodetail) && !On(B("moon").objHidetail));
		Assert.False(On(B("jupiter").objHidetail) || On(B("jupiter").objLodetail));

		// Sets the speed slider to 100 before the start date, Earth's position and the Sun's
		// rotation are sampled.
		Harness.Run("click mnuMain/btnSpeed", "slide mnuSpeed/sldSpeed 100");
		DateTime date = SolarManager.simDate;
		Vector3 earth = B("earth").transform.position;
		Quaternion sun = SolarManager.me.objSol.objHidetail.rotation;
		Harness.Run("frames 1");
		// Expected spin in one frame: 360 degrees over the day length in seconds (day × 86400),
		// times the simulated seconds per frame.
		double turn = SolarManager.simFrameSecs * 360 / (SolarManager.me.objSol.stats.day * 86400);
		Assert.Equal(turn, Degrees(sun * Vector3.forward, SolarManager.me.objSol.objHidetail.rotation * Vector3.forward), 1);
		// objHidetail and objLodetail must carry one rotation.
		Assert.True(Harness.Same(SolarManager.me.objSol.objHidetail.rotation, SolarManager.me.objSol.objLodetail.rotation));
		Harness.Run("frames 29");
		Assert.InRange((SolarManager.simDate - date).TotalDays, 178, 186); // 30 frames are a second: 182 days at three months a half second
		// Half a year carries Earth about halfway round, so the angle between its old and new
		// world positions lies between 170 and 190 degrees.
		Assert.InRange(Degrees(earth, B("earth").transform.position), 170, 190);

		// After flying out to Jupiter, Jupiter shows its close detail and both of Earth's detail
		// objects are off.
		Harness.Run("click mnuTargets/jupiter", "frames 70");
		Assert.True(On(B("jupiter").objHidetail));
		Assert.False(On(B("earth").objHidetail) || On(B("earth").objLodetail));
	}

	[Fact]
	public void TargetsAndLabelsFlyToABodyAndFillTheInfoPanel()
	{
		Open();
		Harness.Run("click mnuTargets/mars", "frames 70");
		Assert.Contains("selected: mars\ncamera: target mars", Harness.Screen());
		// Once the flight ends, the camera distance equals Mars's zoomTarget to two decimals.
		Assert.Equal(B("mars").zoomTarget, Zoom(), 2);
		Assert.Equal("Mars", mnuInfo.me.lblTitle.Text);
		Assert.Contains("fourth planet", mnuInfo.me.txtText.Text);

		// the same body again is refused: the pinched zoom stays
		Harness.Run("pinch 30", "frames 5");
		// The pinch leaves the camera farther out than zoomTarget; this distance is what the
		// repeated click must keep.
		float zoom = Zoom();
		Assert.True(zoom > B("mars").zoomTarget);
		Harness.Run("click mnuTargets/mars", "frames 70");
		Assert.Equal(zoom, Zoom(), 3);

		// Tapping a label's text or its body name selects and flies just as the target menu does.
		Harness.Run("tap labelManager/tagJupiter/text", "frames 70");
		Assert.Contains("camera: target jupiter", Harness.Screen());
		Assert.Equal("Jupiter", mnuInfo.me.lblTitle.Text);
		Harness.Run("tap labelManager/tagEarth/earth", "frames 70");
		Assert.Contains("selected: earth", Harness.Screen());
		Assert.Contains("third planet", mnuInfo.me.txtText.Text);
	}

	[Fact]
	public void ModeMenusRebuildTheTargetsAndTheToolbar()
	{
		Open();
		Harness.Run("click mnuMain/btnMode");
		// The mode menu stays open until a mode is picked, and picking one closes it.
		Assert.True(mnuMain.me.mnuMode.IsOpen);
		Harness.Run("click mnuMain/mnuMode/btnMisc");
		Assert.False(mnuMain.me.mnuMode.IsOpen);
		// Each mode replaces both the target list and the toolbar.
		Assert.Equal("thebelt,eris,ceres,vesta,pluto", Targets());
		Assert.Contains("mnuMain/btnMode/lblmisc: Dwarf planets", Harness.Screen());
		Assert.Equal("btnShowAll,btnSpeed,btnInfo,btnStructure", Toolbar());

		Harness.Run("click mnuMain/btnMode", "click mnuMain/mnuMode/btnSpacecraft");
		Assert.Equal("voyager1", Targets());
		// In this run nothing is purchased, so spacecraft mode lists only voyager1 and leaves only
		// the info button.
		Assert.Equal("btnInfo", Toolbar());

		Harness.Run("click mnuMain/btnMode", "click mnuMain/mnuMode/btnPlanets");
		string planets = "sol,mercury,venus,earth,mars,jupiter,saturn,uranus,neptune";
		Assert.Equal(planets, Targets());
		// the selected planet again alternates between its moons and the default list
		Harness.Run("click mnuTargets/earth");
		// Selecting earth narrows the list to sol, the planet and its moon.
		Assert.Equal("sol,earth,moon", Targets());
		Harness.Run("click mnuTargets/earth");
		Assert.Equal(planets, Targets());
		// a moon lists its parent and siblings
		Harness.Run("click mnuTargets/earth", "click mnuTargets/moon");
		Assert.Equal("sol,earth,moon", Targets());
		// After the flight to the moon, choosing sol brings back the planet list and the full
		// toolbar.
		Harness.Run("frames 70", "click mnuTargets/sol", "frames 5");
		Assert.Equal(planets, Targets());
		Assert.Equal("btnShowAll,btnSpeed,btnInfo,btnStructure", Toolbar());
		Harness.Run("click mnuMain/btnMode", "click mnuMain/mnuMode/btnMisc", "click mnuTargets/eris");
		// Selecting eris takes btnStructure off the toolbar.
		Assert.Equal("btnShowAll,btnSpeed,btnInfo", Toolbar());
	}

	[Fact]
	public void ShowAllFliesToTheOverviewShowsTheRingsAndLocksTheZoom()
	{
		Open();
		// 130 frames give the flight to the overview time to end.
		Harness.Run("click mnuMain/btnShowAll", "frames 130");
		Assert.Contains("camera: target solarsystem", Harness.Screen());
		Assert.True(Rings().active);
		// The locked zoom is the distance between the overview target and the solar system object,
		// compared to whole units.
		float zoom = Vector3.Distance(SolarManager.me.objSolarSystemTarget.transform.position, SolarManager.me.objSolarSystem.transform.position);
		Assert.Equal(zoom, Zoom(), 0);
		Harness.Run("pinch 30", "pinch -30", "frames 5");
		Assert.Equal(zoom, Zoom(), 0);

		// Selecting a body after the overview hides the rings again.
		Harness.Run("click mnuTargets/earth", "frames 5");
		Assert.False(Rings().active);
	}

	[Fact]
	public void SwipeAndPinchMoveTheCameraOnlyWhenNoControlIsUnderThePointer()
	{
		Open();
		Vector3 view = View();
		Harness.Run("swipe 90 0");
		Vector3 turned = View();
		// Expected yaw is the swipe's 90 divided by 30, times speedSwipeH; only the horizontal
		// parts of the view are compared, so a change of pitch does not count.
		Assert.Equal(90 / 30.0 * SolarManager.speedSwipeH, Degrees(new Vector3(view.x, 0, view.z), new Vector3(turned.x, 0, turned.z)), 1);
		Harness.Run("pinch 30", "frames 2");
		Assert.True(Zoom() > B("earth").zoomTarget);

		// Setting a menu control as the one under the pointer must make swipe and pinch do
		// nothing; it is cleared straight afterwards so the later steps act on the scene again.
		dfInputManager.ControlUnderMouse = mnuMain.me.GetComponent<dfControl>();
		view = View();
		Harness.Run("swipe 90 0", "pinch 30", "frames 2");
		dfInputManager.ControlUnderMouse = null;
		Near(view, View());

		// zoom stays within the body's limits, the pitch short of the poles
		for (int i = 0; i < 40; i++)
			Harness.Run("pinch 300");
		Assert.Equal(B("earth").zoomMax, Zoom(), 3);
		for (int i = 0; i < 40; i++)
			Harness.Run("pinch -300");
		Assert.Equal(B("earth").zoomMin, Zoom(), 3);
		// A huge downward swipe tries to tip the camera past the pole; the view stays 1 degree
		// from straight up, so the pitch reads 89.
		Harness.Run("swipe 0 -100000");
		Assert.Equal(89, 90 - Degrees(View(), Vector3.up), 1);
	}

	[Fact]
	public void InfoPanelSlidesAndShowsTheStructureOrTheLocalizedText()
	{
		Open("DE");
		// a second request during the slide is dropped
		Harness.Run("click mnuMain/btnInfo", "click mnuMain/btnInfo", "frames 20");
		string screen = Harness.Screen();
		Assert.Contains("mnuInfo/earth: Erde", screen);
		Assert.Contains("mnuInfo/txtText: Die Erde ist der dritte Planet", screen);
		Assert.Contains("Text aus Wikipedia", screen);
		// Run returns the printed output, so the OpenURL line shows which address each click
		// opens.
		Assert.Contains("OpenURL: https://creativecommons.org/licenses/by-sa/3.0/", Harness.Run("click mnuInfo/txtText"));
		Assert.Contains("OpenURL: https://de.wikipedia.org/wiki/Erde", Harness.Run("click mnuInfo/btnWikipedia"));
		Harness.Run("click mnuMain/btnInfo", "frames 20");
		Assert.DoesNotContain("mnuInfo/", Harness.Screen());

		// Turning on chkEnglishInfo and saving switches the info text to English, and the
		// structure button shows the composition text with no source credit.
		Harness.Run("click mnuControl/btnOptions", "click mnuTools/btnSettings", "check mnuSettings/chkEnglishInfo on",
			"click mnuSettings/btnSave", "click mnuTools/btnClose", "click mnuMain/btnStructure", "frames 20");
		screen = Harness.Screen();
		Assert.Contains("mnuInfo/txtText: Composition A solid iron and nickel inner core", screen);
		Assert.DoesNotContain("Wikipedia", mnuInfo.me.txtText.Text);
		// the layer discs: the core and one disc a further layer, in the layers' colours
		Body earth = B("earth");
		Assert.True(BodyStructure.objHidetail.activeSelf);
		Assert.Same(earth.objHidetail, BodyStructure.objHidetail.transform.parent);
		Transform[] discs = BodyStructure.objHidetail.GetComponentsInChildren<MeshRenderer>().Select(r => r.transform).ToArray();
		// Disc names sorted by their layer's index must give the layer captions in order, one disc
		// per layer.
		Assert.Equal(earth.layers.Select(l => l.caption), discs.Select(d => d.name).OrderBy(n => earth.layers.FindIndex(l => l.caption == n)));
		foreach (Transform d in discs)
			Assert.Equal(earth.layers.Find(l => l.caption == d.name).colour, d.GetComponent<MeshRenderer>().material.name);
		// The disc of the last layer is at full scale 1.
		Assert.Equal(1f, discs.Single(d => d.name == earth.layers.Last().caption).localScale.x, 3);

		// The structure built again, as its scene loaded anew, lays out its own discs.
		GameObject[] first = { BodyStructure.objHidetail, BodyStructure.objLodetail, BodyStructure.me.gameObject };
		UnityEngine.Object.Instantiate(BodyStructure.me.gameObject);
		foreach (GameObject old in first)
			UnityEngine.Object.Destroy(old);
		// One frame lets the destroys take effect; info and structure are then shown again so that
		// the copy lays out its discs.
		Harness.Run("frames 1", "click mnuMain/btnInfo", "frames 20", "click mnuMain/btnStructure", "frames 20");
		// Exactly one renderer per layer caption must be found under the new objHidetail.
		Assert.Equal(earth.layers.Count, BodyStructure.objHidetail.GetComponentsInChildren<MeshRenderer>().Count(r => earth.layers.Exists(l => l.caption == r.name)));

		Harness.Run("click mnuMain/btnInfo", "frames 20");
		// Once info replaces the structure, the English setting shows the English description.
		Assert.Contains("mnuInfo/txtText: The Earth is the third planet", Harness.Screen());
	}

	[Fact]
	public void LabelsFollowTheirBodiesHideOffScreenAndTranslate()
	{
		Open("DE");
		Camera cam = OrbitCam.me.cam;
		// Aspect ratio used to map viewport x into the small label's space, which spans −width to
		// width across and −1 to 1 up and down.
		float width = (float)Screen.width / Screen.height;
		int behind = 0, outside = 0, shown = 0;
		foreach (Body b in SolarManager.bodies.Where(b => b.type != BodyType.None))
		{
			BodyLabel label = UnityEngine.Object.FindObjectsOfType<BodyLabel>().Single(l => l.target == b.transform);
			BodyLabelTK2D micro = label.GetComponentInChildren<BodyLabelTK2D>();
			Vector3 v = cam.WorldToViewportPoint(b.transform.position);
			// A body behind the camera has a negative viewport z, and both of its labels must be
			// hidden.
			if (v.z < 0)
			{
				behind++;
				Assert.False(label.text.gameObject.activeSelf || micro.text.gameObject.activeSelf);
				continue;
			}
			Assert.True(label.text.gameObject.activeSelf);
			// The large label sits 0.03 viewport units below the body's point.
			Near(v + new Vector3(0, -0.03f, 0), label.text.transform.position);
			// The small label shows only while the body's viewport point is inside flareBounds.
			bool inside = SolarManager.flareBounds.Contains(v);
			Assert.Equal(inside, micro.text.gameObject.activeSelf);
			if (inside)
				Near(new Vector3(v.x * width * 2 - width, v.y * 2 - 1, 1), micro.transform.position);
			outside += inside ? 0 : 1;
			shown += inside ? 1 : 0;
			Assert.Equal(Language.Get(b.name), micro.text.text);
		}
		// The camera must give at least one body behind, one outside and one inside flareBounds,
		// so every branch of the loop is tested.
		Assert.True(behind > 0 && outside > 0 && shown > 0);
		Assert.Equal("Mond", UIManager.me.labels.Single(l => l.name == "moon").text.text);
		Assert.Contains("labelManager/tagEarth/earth/text: Erde", Harness.Screen());

		// Unchecking chkShowTags takes every labelManager line off the screen dump.
		Harness.Run("click mnuControl/btnOptions", "click mnuTools/btnSettings", "check mnuSettings/chkShowTags off", "frames 2");
		Assert.DoesNotContain("labelManager/", Harness.Screen());
	}

	[Fact]
	public void SpacecraftArePinnedVisitedAndAllListedOnceUnlocked()
	{
		Harness.Start();
		// One frame first, so UIManager.me is set; the purchase of the unlock product is added
		// before the language is picked.
		Harness.Run("frames 1");
		AndroidInAppPurchaseManager.Instance.inventory.addPurchase(new GooglePurchaseTemplate
			{ SKU = UIManager.me.productIdUnlockSpacecraft, orderId = "test-1", state = GooglePurchaseState.PURCHASED });
		Harness.Run("frames 90", "click mnuLanguage/pnlScroll/EN", "frames 5");
		Harness.Run("click mnuMain/btnMode", "click mnuMain/mnuMode/btnSpacecraft");
		// With the unlock bought, hubble joins voyager1 in the list.
		Assert.Equal("voyager1,hubble", Targets());

		Harness.Run("click mnuTargets/hubble", "frames 70");
		Spacecraft hubble = SpacecraftManager.spacecraft.Single(s => s.name == "hubble");
		Body earth = B("earth");
		Assert.True(hubble.gameObject.activeSelf);
		Assert.Same(earth.transform, hubble.transform.parent);
		// Hubble is placed under Earth at zoomMax × 1.5 × its model's targetDist and must point
		// straight at Earth.
		Assert.Equal(earth.zoomMax * 1.5f * hubble.model.targetDist, Vector3.Distance(hubble.transform.position, earth.transform.position), 2);
		Assert.Equal(0, Degrees(hubble.transform.rotation * Vector3.forward, earth.transform.position - hubble.transform.position), 1);
		Assert.Contains("camera: target hubble", Harness.Screen());
		Assert.Equal("Hubble", mnuInfo.me.lblTitle.Text);
		Assert.Contains("Hubble Space Telescope circles the Earth", mnuInfo.me.txtText.Text);

		Harness.Run("click mnuTargets/voyager1", "frames 20");
		// Twenty frames into the flight away, the pinned craft is already hidden; 50 more frames
		// let the flight to voyager1 end.
		Assert.False(hubble.gameObject.activeSelf);
		Harness.Run("frames 50");
		Assert.Contains("selected: voyager1\ncamera: target voyager1", Harness.Screen());
		Assert.Contains("Voyager 1 was launched", mnuInfo.me.txtText.Text);
	}
}
