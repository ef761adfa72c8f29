using UnityEngine;
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using Vectrosity;

/// <summary>
/// Drives the simulated clock, body updates, orbit lines and touch navigation. Static members go
/// through "me", which is set in Awake.
/// </summary>
public class SolarManager : MonoBehaviour
{
	/// <summary>
	/// Durations in seconds; the speed multipliers are simulated seconds per real second.
	/// </summary>
	const double OneHour = 1 * 60 * 60;
	const double OneDay = 1 * 60 * 60 * 24;
	const double OneWeek = 1 * 60 * 60 * 24 * 7;
	
	public const float lodFar = 1f;
	public const float lodNear = 8f;

	public const float orbitRingWidth = 3;
	/// <summary>
	/// Segment count used for orbit rings; keep it at least ten times Body.orbitSegments.
	/// </summary>
	public const int orbitRingSegments = 100; // must be at least 10 times Body.orbitSegments
	
	[HideInInspector]
	public List<GameObject> planetObjs = new List<GameObject>();
	
	private static DateTime _simDate = new DateTime(1999, 12, 31);
	public static DateTime simDate { 
		get{ return _simDate; }
		set {
			_simDate = value;
			// Every assignment also recomputes the Julian date, so always set the property rather
			// than _simDate.
			simJulianDate = OrbitMath.calcJulianDate( value ); // recalculate julian date (used by OrbitMath.calc)
		}
	}
	public static double simJulianDate;
	
	public static double simFrameSecs;
	static double simTotalTime = 0;
	static double _simMultiplier = 1;
	
	public static float solScale = 10f;
	public static float planetScale = 5f;
	public static float orbitScale = 1000f; // dependend on the data
	
	public static bool isShowAll = false;
	
	public static Rect flareBounds = new Rect(0f, 0f, 1f, 1f);
	public static bool isFlareVisible = false;
	
	static SimSpeed _simSpeed = SimSpeed.Realtime;
	
	public static SimSpeed simSpeed
	{
		get{ return _simSpeed;}
		set
		{
			// Any speed other than realtime is allowed only while the info panel shows the
			// description page; otherwise it is forced back to realtime.
			if( mnuInfo.page != InfoPage.Description ) // only if open
				value = SimSpeed.Realtime;
			// Update simMultiplier
			_simSpeed = value;
			_simMultiplier = 1.0;
			switch( simSpeed )
			{
				case SimSpeed.MinusThreeMonths:
					// Twice 91 days per second, so three months pass in about half a second.
					_simMultiplier = - 91 * OneDay * 2; //little bit faster
					break;
				case SimSpeed.MinusFourWeeks:
					_simMultiplier = - 4 * OneWeek;
					break;
				case SimSpeed.MinusOneWeek:
					_simMultiplier = - 1 * OneWeek;
					break;
				case SimSpeed.MinusOneDay:
					_simMultiplier = - 1 * OneDay;
					break;
				case SimSpeed.MinusOneHour:
					_simMultiplier = - 1 * OneHour;
					break;
				case SimSpeed.Realtime:
					_simMultiplier = 1;
					break;
				case SimSpeed.OneHour:
					_simMultiplier = 1 * OneHour;
					break;
				case SimSpeed.OneDay:
					_simMultiplier = 1 * OneDay;
					break;
				case SimSpeed.OneWeek:
					_simMultiplier = 1 * OneWeek;
					break;
				case SimSpeed.FourWeeks:
					_simMultiplier = 4 * OneWeek;
					break;
				case SimSpeed.ThreeMonths:
					_simMultiplier = 91 * OneDay * 2; //little bit faster
					break;
			}
			// Update SpeedPanel
			mnuSpeed.DoUpdate();
		}
	}
	
	
	// We calculate the orbit points for all bodies here so we can use the VectorLines API to draw them
	static Vector3[] orbitPoints = new Vector3[0];
	static Vector3[] asteroidPoints = new Vector3[0];
	static Color[] orbitColours = new Color[0];
	
	public Mesh meshGeosphereSurface10;
	public Mesh meshGeosphereSurface10Half;
	public Mesh meshGeosphereSurface3;
	public Mesh meshGeosphereSurface3Half;
	
	static VectorLine objOrbits;
	static VectorLine objAsteroids;
	public Color planetLineColour;
	public Color asteroidLineColour;
	
	public GameObject objSelected;
	public GameObject objBelt;
	public GameObject objBeltTarget;
	public GameObject objSolarSystem;
	public GameObject objSolarSystemTarget;
	public GameObject objFlare;
	public GameObject objDirectionalLight;
	public GameObject objSpaceDust;
	
	public ProFlare objProFlare;
	public ProFlareBatch proFlareBatch;
	
	public Camera camVector;
	
	public Body objEarth;
	public Body objSol;
	
	public static List<Body> bodies = new List<Body>();
	public static List<Body> primaryBodies = new List<Body>();
		
	public GameObject planetsRoot;
	public TextAsset systemData;
	public Material orbitRingMat;
	
	public static float speedSwipeV = 0.5f;
	public static float speedSwipeH = 1f;
	public static float speedFlight = 1f;

	public static bool isReady = false;
	
	public static SolarManager me;
	public static GameObject prevPlanet;
	public static GameObject thisPlanet;
	
	void Awake()
	{
		me = this;
		// Bodies compute their positions from simJulianDate during Init, so the date must be set
		// before ParseSystemData runs in Start.
		simDate = DateTime.Now; // simDate must be set here - before any planet is initialized.
		VectorLine.SetCamera3D( me.camVector );
		VectorLine.vectorLayer3D = LayerMask.NameToLayer("VectorLines");
		VectorLine.SetLineParameters( Color.white, orbitRingMat, orbitRingWidth, 0f, 1, LineType.Continuous, Joins.Weld );
	}

	void Start()
	{
		// The planets must be active before ParseSystemData so their components are initialised
		// when Init runs.
		planetsRoot.SetActive( true ); // enable planets so that they will autostart properly
		
		ParseSystemData();

		//Setup Bodies
		foreach( Body body in bodies )
		{
			// AfterInit runs only after every body has been read and initialised, because a body
			// may refer to others.
			body.AfterInit();
			if( body.objParent != null )
				if( body.objParent.Equals( objSol ) ) // child of objSol
					primaryBodies.Add( body );
		}
		
		foreach( Body body in bodies )
			if( body.objParent != null )
				if( body.objParent.Equals( me.objSol ) ) // child of objSol
					if( body.orbitPoints != null )
					{
						// Orbit points for all primary bodies are packed into two flat arrays so
						// each group is drawn as one discrete VectorLine; non-asteroids and
						// asteroids get separate colours.
						if( body.type != BodyType.Asteroid ) // asteroids and kuiper belt are drawn seperately and simplified
						{
							int i = orbitPoints.Length;
							Array.Resize(ref orbitPoints, orbitPoints.Length + body.orbitPoints.Length );
							body.orbitPoints.CopyTo(orbitPoints, i );
						}
						else
						{
							int i = asteroidPoints.Length;
							Array.Resize(ref asteroidPoints, asteroidPoints.Length + body.orbitPoints.Length );
							body.orbitPoints.CopyTo(asteroidPoints, i );
						}
							
					}

		//Create Orbit Lines
		objOrbits = new VectorLine("planets", orbitPoints, planetLineColour, orbitRingMat, orbitRingWidth, LineType.Discrete, Joins.Weld );
		objAsteroids = new VectorLine("asteroids", asteroidPoints, asteroidLineColour, orbitRingMat, orbitRingWidth, LineType.Discrete, Joins.Weld );

		//Setup Spacecraft
		SpacecraftManager.Init();
		
		//Setup Orbit Camera start position
		NavigateToBody ( "earth" );
		// Update and other code check this to wait until bodies and orbit lines exist.
		isReady = true;
	}
	
	void OnEnable()
	{
		EasyTouch.On_SimpleTap += On_SimpleTap;
		EasyTouch.On_DoubleTap += On_DoubleTap;
		EasyTouch.On_SwipeStart += On_SwipeStart;
		EasyTouch.On_Swipe += OnSwipe;
		EasyTouch.On_SwipeEnd += On_SwipeEnd;
		EasyTouch.On_PinchIn += On_PinchIn;
		EasyTouch.On_PinchOut += On_PinchOut;
		EasyTouch.On_PinchEnd += On_PinchEnd;
	}

	void OnDisable()
	{
		EasyTouch.On_SimpleTap -= On_SimpleTap;
		EasyTouch.On_DoubleTap -= On_DoubleTap;
		EasyTouch.On_SwipeStart -= On_SwipeStart;
		EasyTouch.On_Swipe -= OnSwipe;
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
		EasyTouch.On_PinchIn -= On_PinchIn;
		EasyTouch.On_PinchOut -= On_PinchOut;
		EasyTouch.On_PinchEnd -= On_PinchEnd;
	}
	
	/// <summary>
	/// Unsubscribes again because OnDestroy can run without a preceding OnDisable; removing a
	/// handler that was not added has no effect.
	/// </summary>
	void OnDestroy()
	{
		EasyTouch.On_SimpleTap -= On_SimpleTap;
		EasyTouch.On_DoubleTap -= On_DoubleTap;
		EasyTouch.On_SwipeStart -= On_SwipeStart;
		EasyTouch.On_Swipe -= OnSwipe;
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
		EasyTouch.On_PinchIn -= On_PinchIn;
		EasyTouch.On_PinchOut -= On_PinchOut;
		EasyTouch.On_PinchEnd -= On_PinchEnd;
	}

	private void On_SimpleTap (Gesture gesture)
	{
        if( gesture != null )
		    if( gesture.pickObject != null )
			    if( gesture.pickObject.layer != LayerMask.NameToLayer("SolarSystem") )
				    return;
	}

	private void On_DoubleTap (Gesture gesture)
	{
		
	}

	private void On_PinchIn (Gesture gesture)
	{
		if( dfInputManager.ControlUnderMouse == null ) // we only want Zoom if we are not touching any GUI element
			OrbitCam.Zoom( Time.deltaTime * gesture.deltaPinch );
	}
	
	private void On_PinchOut (Gesture gesture)
	{
		if( dfInputManager.ControlUnderMouse == null ) // we only want Zoom if we are not touching any GUI element
			OrbitCam.Zoom( Time.deltaTime * - gesture.deltaPinch );
	}

	private void On_PinchEnd (Gesture gesture)
	{
    }
	
	private void On_SwipeStart( Gesture gesture )
	{
	}

	public static void OnSwipe (Gesture gesture)
	{
		if( dfInputManager.ControlUnderMouse == null ) // we only want Swipe if we are not touching any GUI element
			OrbitCam.Rotate( gesture.deltaPosition.x * Time.deltaTime * speedSwipeH, gesture.deltaPosition.y * Time.deltaTime * speedSwipeV );
	}

	private void On_SwipeEnd (Gesture gesture)
	{
	}
	
	private void ParseSystemData()
	{
		//Setup internal data structure with data from xml object
		XmlDocument xml = new XmlDocument();
		xml.LoadXml( systemData.text );
		XmlNodeList planetNodes = xml.GetElementsByTagName("planet");
		
		foreach( XmlNode planetNode in planetNodes )
		{
			// Matches XML planets to scene objects by name against the "tag" attribute; a planet
			// with no matching object is logged and skipped.
			GameObject objMatch = me.planetObjs.Find( p => p.name == planetNode.Attributes["tag"].Value );
		
			if( objMatch != null )
			{
				Body b = objMatch.GetComponent<Body>();
				b.ReadXML( planetNode ); //XMLData
				bodies.Add ( b );
				b.Init();
			}
			else Debug.LogError("SolarManager.ParseSystemData: no body found for " + planetNode.Attributes["tag"].Value );
		}
	}

	/// <summary>
	/// Returns false when the target is already selected, unless in bird's-eye mode, and when the
	/// target has neither a Body nor a Spacecraft.
	/// </summary>
	public static bool NavigateTo( GameObject target, bool isBirdsEye = false )
	{
		if( me.objSelected != null )
			if( !isBirdsEye )
				if( me.objSelected.Equals( target ) )
					return false;
		
		me.objSelected = target;
		Body b = target.GetComponent<Body>();
		Spacecraft s = target.GetComponent<Spacecraft>();
		
		SpacecraftManager.SetInactive();
		
		if( mnuInfo.page == InfoPage.Structure ) // close structure
			mnuInfo.Toggle( InfoPage.Description );
		
		if( b != null )
		{
			// Body Description
			if( b.name == "thebelt" ) // The Belt - not a real body
			{
				OrbitCam.SetTarget( me.objBeltTarget, b.zoomTarget, b.zoomMin, b.zoomMax, null );
				isShowAll = false;
			}
			else if( b.name == "solarsystem" ) // The Solar System - not a real body
			{
				// On arrival OnSolarSystemArrive shows the orbit rings and locks the zoom.
				OrbitCam.SetTarget( me.objSolarSystemTarget, b.zoomTarget, b.zoomMin, b.zoomMax, OnSolarSystemArrive );
				isShowAll = true;
			}
			else
			{
				OrbitCam.SetTarget( target, b.zoomTarget, b.zoomMin, b.zoomMax, null ); //bodies/planets
				isShowAll = false;
			}
			
			ShowPrimaryBodyOrbitRings( false );
			UIManager.mode = b.mode;
			mnuInfo.UpdateText();
			return true;
		}
		else if( s != null )
		{
			// Spacecraft
			SpacecraftManager.SetInactive();
			OrbitCam.SetTarget( target, s.zoomTarget, s.zoomMin, s.zoomMax, SpacecraftManager.OnSpacecraftArrive );
			UIManager.mode = UIMode.Spacecraft;
			ShowPrimaryBodyOrbitRings( false );
			mnuInfo.UpdateText();
			return true;
		}
		
		return false;
	}

	public static void OnSolarSystemArrive( GameObject target )
	{
		ShowPrimaryBodyOrbitRings( true );
		
		// set a fixed zoomTarget for the Solar System to have a nice overview of it by default
		float zoomTarget = Vector3.Distance( me.objSolarSystemTarget.transform.position, me.objSolarSystem.transform.position );
		
		// lock zoom distance of the camera
		OrbitCam.SetTarget( me.objSolarSystem, zoomTarget, zoomTarget, zoomTarget, null );
		
		// Update sets this back to 4000 once the lens leaves flareBounds outside the overview.
		me.objProFlare.GlobalMaxDistance = 15000; // We need a higher value so the flare in the Solar System doesn't get small
	}

	public static Body FindBody( string name )
	{
		return bodies.Find(p => p.name == name);
	}

	public static bool NavigateToBody( string name )
	{
		Body body = bodies.Find(p => p.name == name);
		
		if( body != null )			
			return NavigateTo(body.gameObject, false);
		else Debug.Log("SolarManager.NavigateToBody: body " + name + " not found");
	
		return false;	
	}
	
	public static void ShowAll()
	{
		NavigateTo( FindBody ("solarsystem").gameObject, false );
	}
	
	public void Update()
	{
		// The flare shows only while the sun appears small, under 8 in angularSize units.
		isFlareVisible = objSol.angularSize < 8;
		me.objFlare.SetActive( isFlareVisible );
		
		//rotate the sun relative to its day length
		float rot = (float)(simFrameSecs * 360 / (me.objSol.stats.day * OneDay));

		me.objSol.objHidetail.Rotate( new Vector3( 0, rot, 0 ) );
		me.objSol.objLodetail.rotation = me.objSol.objHidetail.rotation;
		
		//Asteroid Belt Rotation (full circle takes 1400 days - much faster than the planets period but we don't need the details here)
		rot = (float)(simFrameSecs * 360 / (1400 * OneDay) );
		me.objBelt.transform.Rotate( new Vector3( 0, rot, 0 ) );
		
		// Scales the ring spin with the current speed.
		double speedScale = 3E-05f; // simMultiplier then results in 3 s/frame of one year per second
		speedScale *= _simMultiplier;
		me.objBelt.GetComponentInChildren<SGT_AsteroidRing>().SpinRateMax = (float)speedScale;

		//Update Bodies
		foreach( Body body in bodies )
		{
			body.DoUpdate();
			body.UpdateLOD();
		}

		//Draw Orbit Rings
		if( objOrbits != null){
			// Both lines are created together in Start, so checking one covers both.
			objOrbits.Draw3D();
			objAsteroids.Draw3D();
		}
		
		// reset
		if( !isShowAll )
			if( !flareBounds.Contains( me.objProFlare.LensPosition ) )
				me.objProFlare.GlobalMaxDistance = 4000;
	}
	
	
	
	
	public void FixedUpdate()
	{
		foreach( Body body in bodies )
			body.UpdateLabel();
		
		//Update SIMULATION
		//======================
		
		//Rotate Directional light used for the Corona so it is always facing the camera.
		me.objDirectionalLight.transform.LookAt( OrbitCam.me.transform );
			
		// The clock advances in FixedUpdate by fixed-step delta times the multiplier; at OneDay
		// one real second adds 86400 simulated seconds. A negative multiplier runs time backward.
		simFrameSecs = Time.deltaTime * _simMultiplier;
		simTotalTime += simFrameSecs;
		// AddMilliseconds throws if the date moves outside the DateTime range.
		simDate = simDate.AddMilliseconds( simFrameSecs * 1000 );
		foreach( Body body in bodies )
			body.UpdatePosition();

		//Reposition Camera
		if( UIManager.mode == UIMode.FreeFlight )
			Spaceship.DoUpdate();
		else OrbitCam.DoUpdate();
			
		me.proFlareBatch.DoUpdate();
	}
	
	public static void ShowPrimaryBodyOrbitRings( bool show )
	{
		if( objOrbits != null )
		{
			objOrbits.active = show;
			objAsteroids.active = show;
		}
	}
}
