/*
 * Runs a side panel that shows text about the selected body or spacecraft and slides on or off the
 * right edge of the screen. All state is static and shared through `me`: Awake finds the two
 * tweens and hooks their completion, and Start sets the on-screen positions and `isReady`, so
 * calls made before Start change nothing. Show saves the wanted visibility in the settings, and
 * Apply compares it with `isVisible` to play the show or hide tween. `isTweening` blocks further
 * changes until a tween completes. UpdateText builds the rich text from the selected object's
 * description, or from the localized wikipedia text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mad2D;
using PellaVex;

public enum InfoPage { Current, Structure, Description, License, HelpURL, AsteroidListing }

public class mnuInfo : CustomWindow {
	
	public string wikipediaURL;
	public string licenseURL;
	public dfLabel lblTitle;
	public GameObject btnHide;
	public dfRichTextLabel txtText;
	public GameObject btnWikipedia;
	
	private static dfTweenVector3 twnShow;
	private static dfTweenVector3 twnHide;
	public static bool isReady;
	
	private static bool isVisible = true;
	private static InfoPage _page = InfoPage.Description;
	/// <summary>
	/// Switching to any page other than Description forces the simulation to realtime speed;
	/// assigning the current value does nothing.
	/// </summary>
	public static InfoPage page {
		get {
			return _page;
		}
		set {
			if (value != _page) {
				_page = value;
				if (_page != InfoPage.Description) {
					SolarManager.simSpeed = SimSpeed.Realtime;
				}
			}
		}
	}
	
	private static bool isTweening = false;
	private static Vector3 hrPos;
	private static Vector3 lrPos;
	public static mnuInfo me;
	
	void Awake() {
		me = this;
		
		// Every tween not named "Show" is taken as the hide tween, so if there are several, the
		// last one found is kept.
		foreach (dfTweenVector3 tween in transform.GetComponentsInChildren<dfTweenVector3>()) {
			if (tween.TweenName == "Show") {
				twnShow = tween;
			} else {
				twnHide = tween;
			}
		}
		
		twnShow.TweenCompleted += OnTweenCompleted;
		twnHide.TweenCompleted += OnTweenCompleted;
		
		txtText.LinkClicked += OnLinkClicked;
	}
	
	void Start() {
		// The high-res spot is 450 px from the right edge, matching the 450 width set in
		// SetLowRes; on a 1920-wide screen x is 1470.
		hrPos = new Vector3(GetComponent<dfControl>().GUIManager.GetScreenSize().x - 450, 84);
		lrPos = new Vector3(175, 84, 0);
		isReady = true;
		SetLowRes(PellaVex.Settings.me.isLowRes);
	}
	
	public void OnButtonClick(StandardButton sender) {
		if (btnWikipedia.Equals(sender.gameObject)) {
			Application.OpenURL(wikipediaURL);
		}
	}
	
	private static void VerifyLanguage() {
		foreach (Body body in SolarManager.bodies) {
			if (PellaVex.Settings.me.wikipedia[body.name] == null) {
				Debug.Log("No language defined for " + body.name);
			}
		}
		foreach (Spacecraft craft in SpacecraftManager.spacecraft) {
			if (PellaVex.Settings.me.wikipedia[craft.name] == null) {
				Debug.Log("No language defined for " + craft.name);
			}
		}
	}
	
	public static void UpdateText() {
		if (SolarManager.me.objSelected != null) {
			if (UIManager.mode == UIMode.Planets || UIManager.mode == UIMode.Misc) {
				Body body = SolarManager.me.objSelected.GetComponent<Body>();
				me.lblTitle.Text = Language.Get( body.name);
				me.lblTitle.name = body.name;
				
				string text = string.Empty;
				string txt = body.description;

				me.wikipediaURL = PellaVex.Settings.me.wikipedia[body.name].url;
				// When the language is not English and English info is off, the trimmed wikipedia
				// text plus a license link replaces the description, and the Structure page is not
				// shown.
				if (PellaVex.Settings.me.language.ToLower() != LanguageCode.EN.ToString().ToLower() && !PellaVex.Settings.me.englishInfo) {
					txt = PellaVex.Settings.me.wikipedia[body.name].description.Trim() + string.Format("<br><br><a style='color: #b7ebf8' href='{0}'>{1}</a>", Language.Get("cclicense"), Language.Get("wikipediacopyright"));
				} else {
					if (page == InfoPage.Structure) {
						// The composition must be longer than 10 characters; otherwise the page
						// falls back to Description.
						if (body.composition.Length > 10) {
							txt = body.composition;
							text = "<h4><p align='center'>Composition</p></h4>";
							BodyStructure.SetBody(body);
						}
						else {
							page = InfoPage.Description;
						}
					}
				}
				// An empty chosen text falls back to the plain description.
				if (txt == string.Empty) {
					txt = body.description;
				}

                // Each non-empty line becomes its own justified paragraph, so blank lines leave no
                // empty paragraphs.
                string[] lines = txt.Split(new string[2] { "\n", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
				foreach (string line in lines) {
					text += string.Format("<p style='text-align:justify;'>{0}</p>", line);
				}
				me.txtText.Text = text;
			} else if (UIManager.mode == UIMode.Spacecraft) {
				Spacecraft spacecraft = SolarManager.me.objSelected.GetComponent<Spacecraft>();
				me.lblTitle.Text = Language.Get(spacecraft.name);
				
				string text = string.Empty;
				string txt = spacecraft.description;
				
				me.wikipediaURL = PellaVex.Settings.me.wikipedia[spacecraft.name].url;
				if (PellaVex.Settings.me.language.ToLower() != LanguageCode.EN.ToString().ToLower() && !PellaVex.Settings.me.englishInfo) {
					txt = PellaVex.Settings.me.wikipedia[spacecraft.name].description.Trim() + string.Format("<br><br><a style='color: #b7ebf8' href='{0}'>{1}</a>", Language.Get("cclicense"), Language.Get("wikipediacopyright"));
				}
				if (txt == string.Empty) {
					txt = spacecraft.description;
				}

                string[] lines = txt.Split(new string[2] { "\n", "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string line in lines) {
					text += string.Format("<p style='text-align:justify;'>{0}</p>", line);
				}
				
				me.txtText.Text = text;
			} else {
				me.txtText.Text = string.Empty;
			}
		} else {
			me.txtText.Text = string.Empty;
		}
	}
	
	/// <summary>
	/// Every link in the text opens the license URL, whatever the anchor's href.
	/// </summary>
	public void OnLinkClicked(dfRichTextLabel sender, dfMarkupTagAnchor tag) {
		Application.OpenURL(licenseURL);
	}
	
	public static void Show(bool show) {
		if (show) {
			// The speed menu is hidden even if the call then returns early because of a running
			// tween.
			mnuSpeed.Hide();
		}
		if (isTweening || !isReady) {
			return;
		}
		// The setting is saved before Apply, which reads it back to decide what to play.
		PellaVex.Settings.me.showInfo = show;
		PellaVex.Settings.Save();
		Apply();
	}
	
	public static void Apply() {
		if (isTweening || !isReady) {
			return;
		}
		// Acts only when the panel's visibility differs from the saved setting.
		if (!isVisible &&  PellaVex.Settings.me.showInfo || isVisible && !PellaVex.Settings.me.showInfo) {
			if (PellaVex.Settings.me.showInfo) {
				ShowPanel();
			} else {
				HidePanel();
			}
		}
	}	
	
	static void ShowPanel() {
		isVisible = true;
		isTweening = true;
		me.GetComponent<dfPanel>().BringToFront();
		// Stop and Reset make the tween replay from its start value even if it was midway.
		twnShow.Stop();
		twnShow.Reset();
		twnShow.Play();
	}
	
	static void HidePanel() {
		if (isTweening || !isReady) {
			return;
		}
		isVisible = false;
		isTweening = true;
		twnHide.Stop();
		twnHide.Reset();
		twnHide.Play();
	}
	
	public static void Toggle(InfoPage page = InfoPage.Current) {
		// With Current or the page already shown, this flips visibility; a different page swaps
		// the text and opens the panel only if it is hidden.
		if (page == InfoPage.Current || page == mnuInfo.page) {
			Show(!PellaVex.Settings.me.showInfo);
		} else {
			mnuInfo.page = page;
			UpdateText();
			if (!isVisible) {
				Show(!PellaVex.Settings.me.showInfo);
			}
		}
	}
	
	/// <summary>
	/// Both tweens share this handler, so finishing either one unlocks the next show or hide.
	/// </summary>
	public static void OnTweenCompleted(dfTweenPlayableBase tween) {
		isTweening = false;
	}
	
	public static void SetLowRes(bool set) {
		// In low res the panel reaches from x 175 to the screen edge with 1.5 text scale; on a
		// 1280-wide screen the width is 1105.
		if (set) {
			twnHide.StartValue = lrPos;
			me.GetComponent<dfPanel>().Width = me.GetComponent<dfControl>().GUIManager.GetScreenSize().x - lrPos.x;
			me.txtText.GetComponent<dfRichTextLabel>().textScale = 1.5f;
		} else {
			twnHide.StartValue = hrPos;
			me.GetComponent<dfPanel>().Width = 450;
			me.txtText.GetComponent<dfRichTextLabel>().textScale = 1f;
		}
		// Hidden sits 1 px past the right edge, and the show tween runs the hide path in reverse,
		// so both stay matched after a mode change.
		twnHide.EndValue = new Vector3(me.GetComponent<dfControl>().GUIManager.GetScreenSize().x + 1, hrPos.y, 0);
		twnShow.StartValue = twnHide.EndValue;
		twnShow.EndValue = twnHide.StartValue;
		Apply();
	}

}
