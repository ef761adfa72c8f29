/*
 * Loads spacecraft definitions from the XML text asset, binds each to the scene object whose name
 * matches its tag attribute, and keeps them in a static registry. It also moves a chosen craft
 * into view through SolarManager and tracks its arrival flag. Awake must run before Init, because
 * parsing reads the asset and object list through me.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SpacecraftManager : MonoBehaviour {
	public static List<Spacecraft> spacecraft = new List<Spacecraft>();
	public TextAsset craftData;
	public List<GameObject> craftObjs = new List<GameObject>();
	private static Spacecraft currentObj = null;
	public static SpacecraftManager me;

	void Awake(){me = this;}
	void Update() {}

	//For initial loading
	public static void Init(){
		ParseSpacecraftData();
		
		// AfterInit runs while each craft is active, then the craft is hidden until NavigateTo
		// shows it again.
		foreach(Spacecraft craft in spacecraft){
			craft.gameObject.SetActive(true);
			craft.AfterInit();
			craft.gameObject.SetActive(false);
		}
	}
	static void ParseSpacecraftData(){
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(me.craftData.text);
		XmlNodeList craftData = doc.GetElementsByTagName("spacecraft");
		foreach(XmlNode craftNode in craftData){
			// Nodes whose tag matches no listed object are skipped without error.
			GameObject toAttach = me.craftObjs.Find(c => c.name == craftNode.Attributes["tag"].Value);
			if(toAttach != null){
				Spacecraft craft = toAttach.GetComponent<Spacecraft>();
				craft.ReadXML(craftNode);
				// The craft is registered before its own Init runs.
				spacecraft.Add(craft);
				craft.Init();
			}
		}
	}

	public static bool NavigateTo(string name){
		// Lookup is by GameObject name, not by XML tag.
		Spacecraft toNav = spacecraft.Find(p => p.name == name);
		if(toNav != null){
			toNav.SetPosition();
			// The craft is shown, reset to not arrived and made current only if SolarManager
			// accepts the navigation.
			if(SolarManager.NavigateTo(toNav.gameObject, false)){
				toNav.gameObject.SetActive(true);
				toNav.hasArrived = false;
				currentObj = toNav;
				return true;
			}else{
				return false;
			}
		}
		Debug.Log("SpacecraftManager.NavigateTo: spacecraft " + name + " not found");
		return false;
	}

	public static void SetInactive(){
		if(currentObj != null){
			currentObj.hasArrived = true;
		}
	}
	public static void OnSpacecraftArrive(GameObject target){
		target.GetComponent<Spacecraft>().hasArrived = true;
	}
}
