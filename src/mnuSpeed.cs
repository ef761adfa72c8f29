using UnityEngine;
using System;
using UnityEngine.UI;


using dfScriptLite;

/// <summary>
/// Window for controlling the simulation speed and showing the simulation date.
/// </summary>
public class mnuSpeed : CustomWindow
{
	#region Exposed to editor

	public GameObject btnReset;
	public GameObject btnCalendar;
	public dfSlider sldSpeed;

	public GameObject pnlDate;
	public dfLabel txtSpeed;
	public dfLabel txtDate;
	public dfLabel txtHour;
	public dfLabel txtMin;

	#endregion

	public static mnuSpeed me;

	/// <summary>
	/// Used only by Toggle. Show and Hide are the only places that set it.
	/// </summary>
	private static bool isVisible;

	void Awake()
	{
		me = this;
		sldSpeed.ValueChanged += new PropertyChangedEventHandler<float>(OnSpeedChanged);
		isReady = true;
		Hide();
	}

	#region Public methods

	public override void Translate()
	{        
		// Without a selected font, fonts and cached speed strings are left unchanged.
		if (UIManager.me.selectedFont == null)
		{
			return;
		}
		// we have to do some pretty nasty stuff to get this to work
		// since Daikon Forge does not supply the necessary tools
		foreach (var gameObj in this.labels)
		{
			dfLabel label = gameObj.GetComponent<dfLabel>();
			if (label != null)
			{
				label.Font = UIManager.me.selectedFont;
				label.Atlas = UIManager.me.selectedFont.Atlas;
			}
		}

		// get cached strings for updating the speed timer later
		realtime = Language.Get("realtime");
		// Labels are cached so UpdateText does no lookups. They stay empty until Translate has
		// run.
		hourper = Language.Get("hourpersec");
		dayper = Language.Get("daypersec");
		weekper = Language.Get("weekpersec");
		weeksper = Language.Get("weekspersec");

		UpdateText();
	}

	private static bool isReady;
	private static string realtime = string.Empty;
	private static string hourper = string.Empty;
	private static string dayper = string.Empty;
	private static string weekper = string.Empty;
	private static string weeksper = string.Empty;

    public static void Show()
	{
		// Refreshes the date display every 0.1 seconds while shown. Hide stops it with
		// CancelInvoke.
		me.InvokeRepeating("DoUpdateDate", 0, 0.1f);
		me.gameObject.SetActive(true);
		UpdateSlider();
		UpdateDate();
		UpdateText();
		mnuInfo.Show(false);
		isVisible = true;
	}

	// called every time the updater gets called
	public void DoUpdateDate()
	{
		UpdateDate();
	}

	public static void DoUpdate()
	{
		UpdateSlider();
		UpdateText();
	}
	
	public static void Hide()
	{
		if (!isReady)
		{
			return;
		}
		isVisible = false;
		me.CancelInvoke();
		me.gameObject.SetActive(false);
	}
	
	public void OnButtonClick(StandardButton sender)
	{
		if (this.btnReset.Equals(sender.gameObject))
		{
			SolarManager.simSpeed = SimSpeed.Realtime;
			UpdateSlider();
			UpdateText();
		}
		else if (this.btnCalendar.Equals(sender.gameObject))
		{
			mnuCalendar.Show();
		}
	}

	public static void Toggle()
	{
		if (isVisible)
			Hide();
		else
			Show();
	}

	/// <summary>
	/// Handle the speed slider value being changed. The slider value is
	/// converted to a simulation speed step.
	/// </summary>
	public void OnSpeedChanged(dfControl sender, float value)
	{
		// The slider maps to SimSpeed in steps of 10: value 37 gives (SimSpeed)3. UpdateSlider
		// does the reverse, 3 giving 30. The slider range must therefore match the enum values
		// times 10.
		SolarManager.simSpeed = (SimSpeed)((int)(value/10f));
		UpdateText();
	}

	public static void UpdateSlider()
	{
		me.sldSpeed.Value = (int)SolarManager.simSpeed*10;
	}

	public static void UpdateText()
	{
		// Skipped while hidden. Show calls it again after activating the window.
		if (!me.gameObject.activeSelf)
		{
			return;
		}
		string text = string.Empty;
		switch(SolarManager.simSpeed)
		{
		case SimSpeed.MinusThreeMonths:
			// Three months is shown as 26 weeks using the plural week label.
			text = "-26 " + weeksper;
			break;
			
		case SimSpeed.MinusFourWeeks:
			text = "-4 " + weeksper;
			break;
			
		case SimSpeed.MinusOneWeek:
			text = "-1 " + weekper;
			break;
			
		case SimSpeed.MinusOneDay:
			text = "-1 " + dayper;
			break;
			
		case SimSpeed.MinusOneHour:
			text = "-1 " + hourper;
			break;
			
		case SimSpeed.Realtime:
			text = realtime;
			break;
			
		case SimSpeed.OneHour:
			text = "+1 " + hourper;
			break;
			
		case SimSpeed.OneDay:
			text = "+1 " + dayper;
			break;
			
		case SimSpeed.OneWeek:
			text = "+1 " + weekper;
			break;
			
		case SimSpeed.FourWeeks:
			text = "+4 " + weeksper;
			break;
			
		case SimSpeed.ThreeMonths:
			text = "+26 " + weeksper;
			break;
		}
		me.txtSpeed.Text = text;
	}
	
	public static void UpdateDate()
	{
		// decompose the simulation date
		string year = SolarManager.simDate.Year.ToString();
		// The month key is the lowercased full English month name, e.g. "january", whatever the
		// device's culture.
		string month = Language.Get(SolarManager.simDate.ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture).ToLower());
		string day = SolarManager.simDate.Day.ToString();
		
		// update the data and hour displays
		me.txtDate.Text = string.Format("{0} {1} {2}", day, month, year);
		// Two digits each: hour 7 shows as "07".
		me.txtHour.Text = SolarManager.simDate.Hour.ToString("00");
		me.txtMin.Text =  SolarManager.simDate.Minute.ToString("00");
	}
	
	#endregion
}
