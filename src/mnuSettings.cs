using UnityEngine;
using System;
using UnityEngine.UI;

using PellaVex;
using dfScriptLite;

/// <summary>
/// This is the settings window.
/// Note the use of custom events, such as the OnMusicChanged methods. This is a 
/// convenient way to send data from the window back to the calling application.
/// </summary>
public class mnuSettings : CustomWindow
{
	#region Exposed to editor

	public GameObject btnSave;
	public GameObject btnClose;

	public dfSlider sldMusic;
	public dfSlider sldSFX;
	public dfSlider sldFlightSpeed;
	public dfCheckbox chkShowFPS;
	public dfCheckbox chkShowTags;
	public dfCheckbox chkLowRes;
	public dfCheckbox chkShowEffects;
	public dfCheckbox chkEnglishInfo;
	public dfCheckbox chkKeepAwake;
	public dfCheckbox chkHolidayMode;
	public GameObject btnLanguage;


	#endregion

	public static mnuSettings me;

	/// <summary>
	/// Sets the static me used by Show and Hide, so calling them before this Awake has run fails on
	/// a null reference. Handlers are attached once here, and the window then starts hidden.
	/// </summary>
	void Awake()
	{
		me = this;
		sldMusic.ValueChanged += new PropertyChangedEventHandler<float>(OnMusicChanged);
		sldSFX.ValueChanged += new PropertyChangedEventHandler<float>(OnSFXChanged);
		sldFlightSpeed.ValueChanged += new PropertyChangedEventHandler<float>(OnFlightSpeedChanged);
		chkShowFPS.CheckChanged += new PropertyChangedEventHandler<bool>(OnShowFPSChanged);
		chkShowTags.CheckChanged += new PropertyChangedEventHandler<bool>(OnShowTagsChanged);
		chkShowEffects.CheckChanged += new PropertyChangedEventHandler<bool>(OnShowEffectsChanged);
		chkLowRes.CheckChanged += new PropertyChangedEventHandler<bool>(OnLowResChanged);
		chkEnglishInfo.CheckChanged += new PropertyChangedEventHandler<bool>(OnEnglishInfoChanged);
		chkKeepAwake.CheckChanged +=new PropertyChangedEventHandler<bool>(OnKeepAwakeChanged);
		chkHolidayMode.CheckChanged +=new PropertyChangedEventHandler<bool>(OnHolidayModeChanged);
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	public void Update()
	{
		// Escape closes settings only while the language window is not open. This leaves the key
		// to that window when it is on top.
		if ((Input.GetKeyUp(KeyCode.Escape) && 
			!mnuLanguage.me.gameObject.activeSelf))
		{
			Hide();
		}
	}
	
	#region Public methods

	public static void Show()
	{
		pnlBlocker.Block();
		me.gameObject.SetActive(true);
		me.GetComponent<dfPanel>().BringToFront();

		// Sliders show percent while Settings holds fractions: a volume of 0.35 shows as 35.
		me.sldMusic.Value = Settings.me.musicVolume * 100f;
		me.sldSFX.Value = Settings.me.sfxVolume * 100f;
		me.sldFlightSpeed.Value = Settings.me.flightSpeed * 100f;
		me.chkShowFPS.IsChecked = Settings.me.showFPS;
		me.chkShowTags.IsChecked = Settings.me.showTags;
		me.chkLowRes.IsChecked = Settings.me.isLowRes;
		me.chkShowEffects.IsChecked = Settings.me.showEffects;
		me.chkEnglishInfo.IsChecked = Settings.me.englishInfo;
		me.chkKeepAwake.IsChecked = Settings.me.keepAwake;
		me.chkHolidayMode.IsChecked = Settings.me.isHolidayMode;
	}
	
	/// <summary>
	/// Closing goes back to the tools menu, which blocks again and brings itself to the front. The
	/// blocker is therefore left in place here.
	/// </summary>
	public static void Hide()
	{
		me.gameObject.SetActive(false);
		mnuTools.Show();
		NativeAds.ShowInterstitialAtInterval(null);
	}
	
	/// <summary>
	/// Save and Close act the same. The handlers below already apply each change as it happens, so
	/// both buttons only persist the settings and close.
	/// </summary>
	public void OnButtonClick(StandardButton sender)
	{
		if (this.btnSave.Equals(sender.gameObject))
		{
			Settings.Save();
			mnuSettings.Hide();
		}
		else if (this.btnClose.Equals(sender.gameObject))
		{
			Settings.Save();
			mnuSettings.Hide();
		}
		else if (this.btnLanguage.Equals(sender.gameObject))
		{
			mnuLanguage.Show(this.gameObject);
		}
	}

	/// <summary>
	/// Handle the music slider value being changed. Since the slider displays
	/// the value using percent, this must be converted to a relative volume
	/// for the game.
	/// </summary>
	public void OnMusicChanged(dfControl sender, float value)
	{
		// Percent back to a fraction: slider 35 stores 0.35. Each handler applies its change at
		// once. Persisting is left to Settings.Save in OnButtonClick.
		Settings.me.musicVolume = value / 100f;
		Settings.Apply(false);
	}
	
	/// <summary>
	/// Handle the player flight speed slider value being changed.
	/// </summary>
	public void OnFlightSpeedChanged(dfControl sender, float value)
	{
		// Same percent scale as the volumes: slider 50 stores a flight speed of 0.5.
		Settings.me.flightSpeed = value / 100f;
		Settings.Apply(false);
	}
	
	/// <summary>
	/// Handle the Show Effects checkbox being changed
	/// </summary>
	public void OnShowEffectsChanged(dfControl sender, bool value)
	{
		Settings.me.showEffects = value;
		Settings.Apply(false);
	}
	
	public void OnEnglishInfoChanged(dfControl sender, bool value)
	{
		Settings.me.englishInfo = value;
		Settings.Apply(false);

		// Runs after Apply so the info text is rebuilt with the new language choice.
		mnuInfo.UpdateText();
	}

	
	/// <summary>
	/// Handle the SFX slider value being changed
	/// </summary>
	public void OnSFXChanged(dfControl sender, float value)
	{
		Settings.me.sfxVolume = value / 100f;
		Settings.Apply(false);
	}
	
	/// <summary>
	/// Handle the Show FPS checkbox being changed
	/// </summary>
	public void OnShowFPSChanged(dfControl sender, bool value)
	{
		Settings.me.showFPS = value;
		Settings.Apply(false);
	}

	/// <summary>
	/// Handle the Keep Awake checkbox being changed
	/// </summary>
	public void OnKeepAwakeChanged(dfControl sender, bool value)
	{
		Settings.me.keepAwake = value;
		Settings.Apply(false);
	}

	public void OnHolidayModeChanged(dfControl sender, bool value)
	{
		Settings.me.isHolidayMode = value;
		Settings.Apply(false);
	}

	/// <summary>
	/// Handle the Show Tags checkbox being changed
	/// </summary>
	public void OnShowTagsChanged(dfControl sender, bool value)
	{
		Settings.me.showTags = value;
		Settings.Apply(false);
	}
	
	/// <summary>
	/// Handle the Low Res checkbox being changed
	/// </summary>
	public void OnLowResChanged(dfControl sender, bool value)
	{
		Settings.me.isLowRes = value;
		Settings.Apply(false);
	}
	#endregion
}
