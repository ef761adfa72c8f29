/*
 * Builds one spacecraft scene object from an XML node and places it beside a body of the solar
 * system. ReadXML fills the caption, the names of the body to face and the body to sit near, the
 * stats, model and tags objects and the description, then derives the camera zoom limits from the
 * model distance. AfterInit needs the model and the bodies registered with SolarManager: it moves
 * the object and, when a near body is named, parents it to that body and offsets it. SetPosition
 * turns it toward its lookat body, and after arrival Update hides it once the camera is far away
 * or it leaves the view.
 */
using UnityEngine;
using Vectrosity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

public class Spacecraft : MonoBehaviour
{
	public string caption;
	
	string lookat;
	public GameObject objLookat;
	
	string near;
	public GameObject objNear;
	
	public DateTime nearDate;
	
	public Vector3 position;
	
	public SpacecraftModel model;
	
	public class SpacecraftModel : XMLData
	{
		public Vector3 position;
		public Vector3 scale;
		public float dist;
		public float targetDist;
		
		public SpacecraftModel( XmlNode root ) 
		{
			// The y coordinate is always 0, so the model position lies in the x-z plane.
			position = new Vector3( ReadFloat(root.Attributes["xCoord"], 0f), 0, ReadFloat(root.Attributes["zCoord"], 0f));
			float scaleValue = ReadFloat(root.Attributes["scale"], 0.1f);
			// One scale value is copied to all three axes, which keeps the model's proportions.
			scale = new Vector3( scaleValue, scaleValue, scaleValue );
			dist = ReadFloat(root.Attributes["dist"], 1f);
			// dist drives the zoom limits in ReadXML, and targetDist scales the offset from the
			// near body in AfterInit.
			targetDist = ReadFloat(root.Attributes["targetDist"], 1f);
		}
	}
	
	public SpacecraftStats stats;
	public class SpacecraftStats : XMLData
	{
		string country;
		
		float mass;
		string massDisplay;
		
		int date;
		
		List<string> mission = new List<string>();

		string status;
		string launchVehicle;
		string launchSite;
		string powerSource;
		
		List<string> propulsion = new List<string>();

		/// <summary>
		/// Each known child node fills one field from the attribute of the same name, except mass,
		/// which reads value and display. Unknown children are ignored. mission and propulsion are
		/// split on commas, so "a,b" gives two items, and a later node of the same name replaces
		/// the earlier list.
		/// </summary>
		public SpacecraftStats( XmlNode root )
		{
			//Parse Sub Nodes
			foreach( XmlNode data in root.ChildNodes )
				if (data.Name == "mass")
				{
					mass = ReadFloat(data.Attributes["value"], 0);
					massDisplay = ReadString( data.Attributes["display"] );
				}
				else if (data.Name == "country")
					country = ReadString( data.Attributes["country"] );
				else if (data.Name == "date")
					date = ReadInt( data.Attributes["date"], 0);
				else if (data.Name == "status")
					status = ReadString(data.Attributes["status"]);
				else if (data.Name == "launchVehicle")
					launchVehicle = ReadString( data.Attributes["launchVehicle"]);
				else if (data.Name == "launchSite")
					launchSite = ReadString( data.Attributes["launchSite"] );
				else if (data.Name == "mission")
					mission = ReadString(data.Attributes["mission"]).Split( new char[]{','} ).ToList();
				else if (data.Name == "powerSource")
					powerSource = ReadString( data.Attributes["powerSource"] );
				else if (data.Name == "propulsion")
					propulsion = ReadString(data.Attributes["propulsion"]).Split( new char[]{','} ).ToList();
		}
	}
	
	public List<SpacecraftTag> tags = new List<SpacecraftTag>();
	
	public class SpacecraftTag : XMLData
	{
		string id;
		string caption;
		
		/// <summary>
		/// Reads caption and id from child nodes of those names, each from the attribute with the
		/// same name.
		/// </summary>
		public SpacecraftTag( XmlNode root )
		{
			//Parse Sub Nodes
			foreach( XmlNode data in root.ChildNodes )
				if (data.Name == "caption")
					caption = ReadString( data.Attributes["caption"] );
				else if (data.Name == "id")
					id = ReadString( data.Attributes["id"] );
		}
	}
	
	public string description;
	
	public float zoomMin;
	public float zoomMax;
	public float zoomTarget;
	
	public bool hasArrived = false;
	public MeshRenderer visibleRenderer;
	public void Update()
	{
		if( hasArrived ) // timed to be run after initial zoom of the camera is done.
		{
			float dist = Vector3.Distance( OrbitCam.me.cam.transform.position, gameObject.transform.position );
			
			// Beyond 10 units the craft is always hidden. Between 1 and 10 it is hidden only when
			// its renderer is off screen: at a distance of 5, an off-screen craft is deactivated.
			// Within 1 it stays active.
			if( dist > 10 )
				gameObject.SetActive( false );
			else if( dist > 1 && !visibleRenderer.isVisible )
				gameObject.SetActive( false );
		}
	}
	
	public virtual void Init()
	{
		gameObject.SetActive( true );
	}
	
	public void AfterInit()
	{
		// ReadXML must have set model before this runs.
		transform.position = model.position;
		transform.localScale = new Vector3( 0.1f, 0.1f, 0.1f );
		gameObject.AddComponent<MeshCollider>();
        if( near != string.Empty )
		{
			//Pin this spacecraft to the body
			Body b = SolarManager.FindBody( near );
			// near must name a body already registered with SolarManager, since the result of
			// FindBody is used directly.
			transform.parent = b.transform;
			transform.localPosition = Vector3.zero;
			// Moves the object along its own x axis, away from the body; with a body zoomMax of 4
			// and a targetDist of 1, the offset is -6.
			transform.Translate( new Vector3( -b.zoomMax * 1.5f * model.targetDist, 0, 0 )); //RelativeSizeFormula
			// The model scale replaces the 0.1 set above only for craft pinned to a body.
			transform.localScale = model.scale;
			
			if (b.nearbySpacecraft.Count > 0)
				//If the body contains another spacecraft, switch this one so it's on the other side
				transform.localPosition = -transform.localPosition;
			
			//Add this spacecraft to the body's nearbySpacecraft list
			b.nearbySpacecraft.Add (this);
			
			// Update reads this renderer's visibility. It is the object's own MeshRenderer, or
			// else the first one found among its children.
			visibleRenderer = gameObject.GetComponent<MeshRenderer>();
			if( visibleRenderer == null )
				visibleRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
		}
	}
	
	public void SetPosition()
	{
		if( lookat != string.Empty )
		{
			// lookat must name a registered body for the same reason; when lookat is empty,
			// whatever objLookat already holds is used.
			objLookat = SolarManager.FindBody( lookat ).gameObject;
		}
		
		if( objLookat != null )
			transform.LookAt( objLookat.transform.position );
	}
	
	public void ReadXML( XmlNode root )
	{
		// These four attributes are read directly, so each must be present on the node, though
		// they may be empty.
		caption = root.Attributes["caption"].Value;
		
		lookat = root.Attributes["lookat"].Value;

		near = root.Attributes["near"].Value;
		// When neardate can't be parsed, TryParse leaves nearDate at DateTime.MinValue.
		DateTime.TryParse( root.Attributes["neardate"].Value, out nearDate );
		
		//Parse Sub Nodes
		foreach( XmlNode data in root.ChildNodes )
			if (data.Name == "stats")
				stats = new SpacecraftStats( data );
			else if (data.Name == "model")
				model = new SpacecraftModel( data );
			else if (data.Name == "tags")
				ReadTags( data );
			else if (data.Name == "description")
				description = data.InnerText;
		
		// A model child node is required. With dist 2, the limits run from 1.5 to 6 and the start
		// distance is 2.5.
		zoomMin = 0.75f * model.dist;
		zoomMax = 3f * model.dist;
		zoomTarget = 1.25f * model.dist;
	}
	
	/// <summary>
	/// Adds one SpacecraftTag for each tag child, appending to any tags already in the list.
	/// </summary>
	private void ReadTags( XmlNode root )
	{
		//Parse Sub Nodes
		foreach( XmlNode data in root.ChildNodes )
			if (data.Name == "tag")
				tags.Add( new SpacecraftTag( data ) );
	}
}
