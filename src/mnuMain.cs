/*
 * Builds the main toolbar and switches the UI mode. Awake creates six icon buttons from a shared
 * prefab, hidden, and records each in the static buttons list. The Show*Buttons methods hide all
 * of them, then ShowButtons lays the chosen ones out left to right and tracks them in
 * activeButtons. OnButtonClick sends toolbar clicks to the speed, info, structure, show-all and
 * mode-popup actions; any other sender goes to OnModeClick, which sets UIManager.mode and logs it.
 * The buttons are static fields, so Awake must run before any static Show method.
 */
using System.Collections.Generic;
using PellaVex;
using UBExtensions;
using UnityEngine;

public class mnuMain : CustomWindow
{
  [Header("mode")] public GameObject btnPlanets;

  public GameObject btnMisc;

  public GameObject btnSpacecraft;

  public GameObject btnRockets;

  public GameObject btnFreeFlight;

  public GameObject btnMode;

  public PopupMenu mnuMode;

  private static GameObject btnSpeed;

  private static GameObject btnDate;

  private static GameObject btnInfo;

  private static GameObject btnStructure;

  private static GameObject btnStats;

  private static GameObject btnShowAll;

  public static mnuMain me;

  public static List<GameObject> buttons = new List<GameObject>();

  public static List<GameObject> activeButtons = new List<GameObject>();

  private void Awake()
  {
    me = this;

    btnSpeed = AddButton("btnSpeed", "icnSpeed1");
    btnDate = AddButton("btnDate", "icnTime");
    btnInfo = AddButton("btnInfo", "icnEye");
    btnStructure = AddButton("btnStructure", "icnPieChart", 0.75f);
    btnStats = AddButton("btnStats", "icnBarChart");
    btnShowAll = AddButton("btnShowAll", "icnOrbits");
    mnuMode.gameObject.SetActive(false);
  }

  /// <summary>
  /// Fits the icon into the button while keeping its aspect ratio, then scales it by iconSize. For
  /// a 200 x 100 pixel sprite the height is multiplied by 100 / 200 = 0.5 and the width is kept. A
  /// size of 0.75 then shrinks both sides to three quarters.
  /// </summary>
  private GameObject AddButton(string name, string spriteName, float iconSize = 1f)
  {
    dfPanel panel = GetComponent<dfPanel>();
    GameObject newObject = panel.AddPrefab(UIManager.me.pfbButton).gameObject;
    dfSprite sprite = newObject.GetComponentInChildren<dfSprite>();
    sprite.SpriteName = spriteName;
    if (sprite.SpriteInfo.sizeInPixels.x > sprite.SpriteInfo.sizeInPixels.y)
      sprite.Height *= sprite.SpriteInfo.sizeInPixels.y / sprite.SpriteInfo.sizeInPixels.x;
    else
      sprite.Width *= sprite.SpriteInfo.sizeInPixels.x / sprite.SpriteInfo.sizeInPixels.y;
    sprite.Size *= iconSize;
    newObject.name = name;
    newObject.SetActive(false);

    // Every created button is listed here, so HideButtons reaches all of them.
    buttons.Add(newObject);

    return newObject;
  }

  public void OnButtonClick(StandardButton sender)
  {
    if (btnDate.Equals(sender.gameObject))
    {
    }
    else if (btnShowAll.Equals(sender.gameObject))
    {
      SolarManager.ShowAll();
    }
    else if (btnSpeed.Equals(sender.gameObject))
    {
      mnuSpeed.Toggle();
    }
    else if (btnInfo.Equals(sender.gameObject))
    {
      // An interstitial may be shown before the info panel toggles.
      NativeAds.ShowInterstitialAtInterval();
      mnuInfo.Toggle(InfoPage.Description);
    }
    else if (btnStructure.Equals(sender.gameObject))
    {
      NativeAds.ShowInterstitialAtInterval();
      mnuInfo.Toggle(InfoPage.Structure);
    }
    else if (btnMode.Equals(sender.gameObject))
    {
      mnuMode.Show();
    }
    else OnModeClick(sender.gameObject);
  }

  /// <summary>
  /// When the sender matches none of the mode buttons, the mode stays as it was but is still
  /// logged.
  /// </summary>
  public void OnModeClick(GameObject sender)
  {
    if (btnPlanets.Equals(sender.gameObject))
    {
      UIManager.mode = UIMode.Planets;
    }
    else if (btnMisc.Equals(sender.gameObject))
    {
      UIManager.mode = UIMode.Misc;
    }
    else if (btnSpacecraft.Equals(sender.gameObject))
    {
      UIManager.mode = UIMode.Spacecraft;
    }
    else if (btnFreeFlight.Equals(sender.gameObject))
    {
      UIManager.mode = UIMode.FreeFlight;
    }

    NativeAPI.LogView(UIManager.mode.ToString());
  }

  public static void HideButtons()
  {
    foreach (GameObject button in buttons) button.SetActive(false);
    // Clearing activeButtons makes the next ShowButtons call start its layout again at x = 168.
    activeButtons.Clear();
  }

  public static void ShowButtons(List<GameObject> items)
  {
    foreach (GameObject button in items)
    {
      button.SetActive(true);
      // Each button is placed 75 units after the one before it: 168, 243, 318, 393. Because the
      // offset counts activeButtons, calling this again without HideButtons appends after the
      // buttons already shown.
      float pos = 168 + activeButtons.Count * 75;
      button.GetComponent<dfControl>().RelativePosition = new Vector3(pos, 0, 0);
      activeButtons.Add(button);
    }
  }

  public static void ShowPlanetsButtons()
  {
    HideButtons();
    List<GameObject> visibleButtons = new List<GameObject>
    {
      btnShowAll,
      btnSpeed,
      btnInfo
    };
    // The structure button is added only when the selected object has a Body whose composition is
    // longer than 10.
    if (SolarManager.me.objSelected != null)
    {
      Body body = SolarManager.me.objSelected.GetComponent<Body>();
      if (body != null && body.composition.Length > 10) visibleButtons.Add(btnStructure);
    }

    ShowButtons(visibleButtons);
  }

  public static void ShowMiscButtons()
  {
    HideButtons();
    List<GameObject> visibleButtons = new List<GameObject>
    {
      btnShowAll,
      btnSpeed,
      btnInfo
    };
    if (SolarManager.me.objSelected != null)
    {
      Body body = SolarManager.me.objSelected.GetComponent<Body>();
      if (body != null && body.composition.Length > 10) visibleButtons.Add(btnStructure);
    }

    ShowButtons(visibleButtons);
  }

  public static void ShowSpacecraftButtons()
  {
    HideButtons();
    List<GameObject> visibleButtons = new List<GameObject>
    {
      btnInfo
    };
    ShowButtons(visibleButtons);
    // Spacecraft mode shows only the info button and also closes the speed menu.
    mnuSpeed.Hide();
  }
}
