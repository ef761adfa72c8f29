using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

// A body of the system data: keeps its place on its orbit at SolarManager.simJulianDate (moons
// relative to their parent), shows its hidetail or lodetail model by apparent size and drives its
// label. The non-bodies (the belt, the solar system) have no orbit, stats or label.
public class Body : MonoBehaviour
{
	// Ring segments of a simplified (asteroid or Kuiper belt) orbit; the others use
	// SolarManager.orbitRingSegments.
	public const int orbitSegments = 10;
	const float kmPerAU = 149597870.7f;

	public string caption;
	public string icon;
	public Color colour;
	public BodyType type;
	public UIMode mode;
	public string composition = string.Empty;
	public string description = string.Empty;
	public List<BodyLayer> layers = new List<BodyLayer>();

	public float zoomMin;
	public float zoomMax;
	public float zoomTarget;

	// The detailed and the simple model, children of the body.
	public Transform objHidetail;
	public Transform objLodetail;

	string parent;
	public Body objParent;
	public List<Body> objChildren = new List<Body>();
	public List<Spacecraft> nearbySpacecraft = new List<Spacecraft>();

	public BodyStats stats;
	public BodyOrbit orbit;
	public Vector3[] orbitPoints;

	// Radius in scene units and apparent diameter in degrees as seen from the main camera.
	public float radius;
	public float angularSize;

	BodyLabel label;
	BodyLabelTK2D microLabel; // the prefab's tk2d label

	public class BodyStats : XMLData
	{
		public float radius; // km
		public float day; // sidereal rotation in days, negative when retrograde

		public BodyStats( XmlNode root )
		{
			radius = ReadFloat(root.Attributes["radius"], 0f);
			day = ReadFloat(root.Attributes["day"], 1f);
		}
	}

	// Elements at J2000 and their rates per Julian century: semi-major axis (AU), eccentricity,
	// inclination, mean longitude, longitude of perihelion and longitude of the ascending node
	// (degrees, on the ecliptic of J2000).
	public class BodyOrbit : XMLData
	{
		public float a, e, i, L, lp, node;
		public float da, de, di, dL, dlp, dnode;

		public BodyOrbit( XmlNode root )
		{
			a = ReadFloat(root.Attributes["a"]);
			e = ReadFloat(root.Attributes["e"]);
			i = ReadFloat(root.Attributes["i"]);
			L = ReadFloat(root.Attributes["L"]);
			lp = ReadFloat(root.Attributes["lp"]);
			node = ReadFloat(root.Attributes["node"]);
			da = ReadFloat(root.Attributes["da"]);
			de = ReadFloat(root.Attributes["de"]);
			di = ReadFloat(root.Attributes["di"]);
			dL = ReadFloat(root.Attributes["dL"]);
			dlp = ReadFloat(root.Attributes["dlp"]);
			dnode = ReadFloat(root.Attributes["dnode"]);
		}
	}

	// A shell of the inner structure, listed from the core outwards; colour names a material of
	// BodyStructure, width counts only relative to the others.
	public class BodyLayer : XMLData
	{
		public string caption;
		public string colour;
		public float width;

		public BodyLayer( XmlNode root )
		{
			caption = ReadString(root.Attributes["caption"]);
			colour = ReadString(root.Attributes["colour"]);
			width = ReadFloat(root.Attributes["width"], 1f);
		}
	}

	public void ReadXML( XmlNode root )
	{
		// type and mode are required; a missing one throws.
		caption = XMLData.ReadString(root.Attributes["caption"]);
		icon = XMLData.ReadString(root.Attributes["icon"]);
		colour = XMLData.ReadColour(root.Attributes["colour"]);
		parent = XMLData.ReadString(root.Attributes["parent"]);
		type = (BodyType)Enum.Parse(typeof(BodyType), root.Attributes["type"].Value);
		mode = (UIMode)Enum.Parse(typeof(UIMode), root.Attributes["mode"].Value);
		zoomMin = XMLData.ReadFloat(root.Attributes["zoomMin"], 1f);
		zoomTarget = XMLData.ReadFloat(root.Attributes["zoomTarget"], 2f);
		zoomMax = XMLData.ReadFloat(root.Attributes["zoomMax"], 10f);

		//Parse Sub Nodes
		foreach( XmlNode data in root.ChildNodes )
			if (data.Name == "stats")
				stats = new BodyStats( data );
			else if (data.Name == "orbit")
				orbit = new BodyOrbit( data );
			else if (data.Name == "layers")
				ReadLayers( data );
			else if (data.Name == "composition")
				composition = data.InnerText.Trim();
			else if (data.Name == "description")
				description = data.InnerText.Trim();
	}

	private void ReadLayers( XmlNode root )
	{
		foreach( XmlNode data in root.ChildNodes )
			if (data.Name == "layer")
				layers.Add( new BodyLayer( data ) );
	}

	public void Init()
	{
		// Radii are enlarged: the sun by solScale, the others by planetScale.
		if( stats != null )
		{
			radius = stats.radius / kmPerAU * SolarManager.orbitScale * (type == BodyType.Star ? SolarManager.solScale : SolarManager.planetScale);
			transform.localScale = new Vector3( radius, radius, radius );
		}
		UpdatePosition();
	}

	// Runs once every body is read, since the parent is looked up by name.
	public void AfterInit()
	{
		if( parent != string.Empty )
		{
			objParent = SolarManager.FindBody( parent );
			objParent.objChildren.Add( this );
		}
		UpdatePosition();

		if( orbit != null )
		{
			// Pairs of points, one pair a segment, as a discrete VectorLine takes them.
			int segments = type == BodyType.Asteroid ? orbitSegments : SolarManager.orbitRingSegments;
			orbitPoints = new Vector3[segments * 2];
			// Each segment starts where the one before it ends.
			Vector3 start = ToScene( OrbitMath.calcAtAnomaly( orbit, SolarManager.simJulianDate, 0 ) );
			for( int k = 0; k < segments; k++ )
			{
				orbitPoints[k * 2] = start;
				start = orbitPoints[k * 2 + 1] = ToScene( OrbitMath.calcAtAnomaly( orbit, SolarManager.simJulianDate, 2 * Math.PI * (k + 1) / segments ) );
			}
		}
	}

	public void UpdatePosition()
	{
		if( orbit != null )
			transform.position = ToScene( OrbitMath.calc( orbit, SolarManager.simJulianDate ) );
	}

	// Ecliptic AU around the parent to scene units; the ecliptic north becomes Unity's up (y).
	Vector3 ToScene( Vector3 p )
	{
		Vector3 centre = objParent != null ? objParent.transform.position : Vector3.zero;
		return centre + new Vector3( p.x, p.z, p.y ) * SolarManager.orbitScale;
	}

	public void DoUpdate()
	{
		Camera cam = Camera.main;
		float dist = Vector3.Distance( cam.transform.position, transform.position );
		angularSize = dist > radius ? 2 * Mathf.Asin( radius / dist ) * Mathf.Rad2Deg : 180f;
	}

	// Hidetail from lodNear degrees up, lodetail down to lodFar; smaller bodies show only their label.
	public void UpdateLOD()
	{
		if( objHidetail == null || objLodetail == null )
			return;
		objHidetail.gameObject.SetActive( angularSize >= SolarManager.lodNear );
		objLodetail.gameObject.SetActive( angularSize < SolarManager.lodNear && angularSize >= SolarManager.lodFar );
	}

	public void UpdateLabel()
	{
		if( type == BodyType.None )
			return;
		if( label == null )
		{
			GameObject obj = Instantiate( UIManager.me.pfbBodyLabel ) as GameObject;
			obj.transform.parent = UIManager.me.labelManager.transform;
			label = obj.GetComponent<BodyLabel>();
			label.InitPlanet( gameObject, Language.Get( name ), colour );
			microLabel = obj.GetComponentInChildren<BodyLabelTK2D>();
			microLabel.Init( gameObject, colour );
		}
		label.isLabelVisible = PellaVex.Settings.me.showTags;
		label.isIconVisible = PellaVex.Settings.me.showTags;
		label.DoUpdate();
		microLabel.isLabelVisible = microLabel.isIconVisible = PellaVex.Settings.me.showTags;
		microLabel.DoUpdate();
	}

	public void Translate()
	{
		if( label != null )
			label.text.text = Language.Get( name );
	}
}
