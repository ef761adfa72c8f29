/*
 * Holds the app's user preferences on one MonoBehaviour that the static me points to, and moves
 * them between PlayerPrefs and the rest of the app. Awake sets me and runs Load. Load resets every
 * field to its default, overlays the stored values and writes them straight back. Start then calls
 * Apply with force, so the language, the Wikipedia text table, sound, UI and screen-sleep state
 * all match what was loaded. The static methods all go through me, so none of them can run before
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

namespace PellaVex
{
	public class WikipediaEntry
	{
		public string url;
		public string description;

		public WikipediaEntry( string url, string description )
		{
			this.url = url;
			this.description = description;
		}
	}
	
	public class Settings : MonoBehaviour
	{
		/// <summary>
		/// The static constructor fills this once, with the names of eight LanguageCode members.
		/// </summary>
		public static List<string> supportedLanguages;

		public bool isMusicMuted;
		public bool isSFXMuted;
		public float musicVolume = 0.4f;
		public float sfxVolume = 0.6f;
		public float flightSpeed = 1f;

		public bool showFPS = false;
		public bool showInfo = false;
		public bool showTags = true;
		public bool showEffects = true;
		/// <summary>
		/// Reset computes this again: a screen 480 pixels wide gives true, and one 640 or wider
		/// gives false.
		/// </summary>
		public bool isLowRes = (Screen.width < 640);
		public bool isHolidayMode = true;
		public bool keepAwake = true;
		public bool englishInfo = false;
		public string language = string.Empty;
		/// <summary>
		/// Reset does not touch this; Load sets it to false only when no language was stored.
		/// </summary>
		public bool isLanguageSet = true;
	
		public static Settings me;
		/// <summary>
		/// Entries are keyed by each XML entry's key attribute, and LoadWikipedia rebuilds the
		/// table whenever the language is applied.
		/// </summary>
		public Dictionary<string,WikipediaEntry> wikipedia = new Dictionary<string, WikipediaEntry>();

		static Settings()
		{
			// An enum's ToString gives the member name, so the list holds EN, DE, FR and so on, in
			// this order.
			List<string> langs = new List<string>();
			langs.Add( LanguageCode.EN.ToString() );
			langs.Add( LanguageCode.DE.ToString() );
			langs.Add( LanguageCode.FR.ToString() );
			langs.Add( LanguageCode.IT.ToString() );
			langs.Add( LanguageCode.ES.ToString() );
			langs.Add( LanguageCode.PT.ToString() );
			langs.Add( LanguageCode.TR.ToString() );
			langs.Add( LanguageCode.RU.ToString() );
			supportedLanguages = langs;
		}
		
		void Awake()
		{
			me = this;
			Load();
		}
		
		public void Start()
		{
			Apply( true ); //Apply settings on startup, eg. set language
		}
		
		/// <summary>
		/// Restores the same values as the field initializers. Load relies on this so that each
		/// PlayerPrefs lookup falls back to these values when a key was never saved.
		/// </summary>
		public static void Reset()
		{
			me.isMusicMuted = false;
			me.isSFXMuted = false;
			me.musicVolume = 0.4f;
			me.sfxVolume = 0.6f;
			me.flightSpeed = 1f;
			me.showFPS = false;
			me.showInfo = false;
			me.showTags = true;
			me.showEffects = true;
			me.isLowRes = (Screen.width < 640);
			me.englishInfo = false;
			me.keepAwake = true;
			me.language = string.Empty;
			me.isHolidayMode = true;
		}


		public static void Apply( bool force = false )
		{
			// Language
			if( Language.current != me.language || force )
			{
				// Runs only when the stored language differs from the active one or force is set,
				// so repeated Apply calls don't reload the XML table each time.
				Language.SwitchLanguage( me.language ); 
				LoadWikipedia();
				UIManager.SetLanguage();
			}
		
			SoundManager.MuteMusic( me.isMusicMuted );
			SoundManager.MuteSFX( me.isSFXMuted );
			SoundManager.SetVolumeMusic( me.musicVolume );
			SoundManager.SetVolumeSFX( me.sfxVolume );
			UIManager.ShowFPS( me.showFPS );
			UIManager.SetLowRes( me.isLowRes );
			// SolarManager.me and HolidayManager.me must already be assigned, because they are
			// used here directly.
			SolarManager.me.objSpaceDust.SetActive( me.showEffects );
			HolidayManager.me.show = me.isHolidayMode;
			
			// screen sleep settings
			if( me.keepAwake )
			{
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				NativeAPI.LogDebug("Settings.Apply: keep screen awake");
			}
			else
			{
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
				NativeAPI.LogDebug("Settings.Apply: let screen sleep");
			}
		}
		
		public static void Load()
		{
			Reset();
			me.keepAwake = PlayerPrefsX.GetBool( "keepAwake", me.keepAwake );
			me.isMusicMuted = PlayerPrefsX.GetBool("isMusicMuted", me.isMusicMuted );
			me.isSFXMuted = PlayerPrefsX.GetBool("isSFXMuted", me.isSFXMuted );
			me.musicVolume = PlayerPrefs.GetFloat("musicVolume", me.musicVolume );
			me.flightSpeed = PlayerPrefs.GetFloat("flightSpeed", me.flightSpeed );
			me.sfxVolume = PlayerPrefs.GetFloat("sfxVolume", me.sfxVolume );
			me.showFPS = PlayerPrefsX.GetBool("showFPS", me.showFPS );
			me.showInfo = PlayerPrefsX.GetBool("showInfo", me.showInfo );
			me.showEffects = PlayerPrefsX.GetBool("showEffects", me.showEffects );
			me.showTags = PlayerPrefsX.GetBool("showTags", me.showTags );
			me.isLowRes = PlayerPrefsX.GetBool("isLowRes", me.isLowRes );
			me.isHolidayMode = PlayerPrefsX.GetBool("isHolidayMode", me.isHolidayMode );
			me.language = PlayerPrefs.GetString("language", me.language );
			// When nothing is stored, the lookup returns the empty default. A first run is then
			// marked as having no chosen language while still using EN.
			if( me.language == string.Empty )
			{
				me.isLanguageSet = false;
				me.language = "EN";
			}
			me.englishInfo = PlayerPrefsX.GetBool("englishInfo", me.englishInfo );
			// Writing back at once stores any defaults that were missing, including the EN
			// fallback.
			Save();
		}
	
		public static void Save()
		{
			// These keys must match the ones Load reads; a key renamed in only one of the two
			// would make Load use the default every time.
			PlayerPrefsX.SetBool("keepAwake", me.keepAwake );
			PlayerPrefsX.SetBool("isMusicMuted", me.isMusicMuted );
			PlayerPrefsX.SetBool("isSFXMuted", me.isSFXMuted );
			PlayerPrefs.SetFloat("musicVolume", me.musicVolume );
			PlayerPrefs.SetFloat("sfxVolume", me.sfxVolume );
			PlayerPrefs.SetFloat("flightSpeed", me.flightSpeed );
			PlayerPrefsX.SetBool("showFPS", me.showFPS );
			PlayerPrefsX.SetBool("showEffects", me.showEffects );
			PlayerPrefsX.SetBool("showTags", me.showTags );
			PlayerPrefsX.SetBool("isLowRes", me.isLowRes );
			PlayerPrefsX.SetBool("isHolidayMode", me.isHolidayMode );
			PlayerPrefs.SetString("language", me.language );
			PlayerPrefsX.SetBool("englishInfo", me.englishInfo );
			
			// On a low-resolution screen showInfo is stored as false, so the next Load starts with
			// it off, while the value in memory is left as it is.
			if( me.isLowRes )
				PlayerPrefsX.SetBool("showInfo", false );
			else
				PlayerPrefsX.SetBool("showInfo", me.showInfo );
		}
		
		private static void LoadWikipedia()
		{
			me.wikipedia.Clear();
			// With language EN this loads the resource wikipedia/wikipediaEN, and ToUpper lets a
			// lower-case code reach the same file.
			TextAsset resource = Resources.Load<TextAsset>("wikipedia/wikipedia" + me.language.ToUpper() );
			XmlDocument xml = new XmlDocument();
			xml.LoadXml( resource.text );
			// LastChild passes over a leading XML declaration and takes the document element,
			// whose children are the entries.
			XmlNode root = xml.LastChild;
			// Each child needs key and url attributes. Dictionary.Add throws on a repeated key, so
			// keys must be unique within one file.
			foreach( XmlNode xmlNode in root.ChildNodes )
				me.wikipedia.Add( xmlNode.Attributes["key"].Value, new WikipediaEntry( xmlNode.Attributes["url"].Value, xmlNode.InnerText ) );
		}
	}
}
