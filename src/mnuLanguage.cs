using System.Collections.Generic;
using PellaVex;
using UBExtensions;
using UnityEngine;

public class mnuLanguage : CustomWindow
{
  [Header("prefabs")] public GameObject pfbLanguageItem;

  public dfScrollPanel pnlScroll;

  public bool isReady;

  /// <summary>
  /// In case this window is called from one of the other windows, the source window
  /// will be stored here, and will be brought to front again upon exit.
  /// </summary>
  protected static GameObject source;

  public static mnuLanguage me;

  /// <summary>
  /// A list of that will hold all the available language items.
  /// </summary>
  public List<LanguageItem> languageItems = new List<LanguageItem>();

  private void Awake()
  {
    me = this;

    gameObject.SetActive(false);
  }

  public override void OnTranslate()
  {
  }

  public static void Show(GameObject source = null)
  {
    mnuLanguage.source = source;
    // The list is built once, on the first Show.
    if (me.languageItems.Count == 0)
    {
      foreach (string lang in Language.languages)
      {
        if (!Settings.supportedLanguages.Contains(lang.ToUpper())) continue;

        // Switching language is needed to read each language's own font and spoken name; the
        // switch back after the loop must stay.
        Language.SwitchLanguage(lang);
        string font = Language.Get("languagefont");
        // Languages whose font entry is empty or comes back wrapped in #!# markers are left out.
        if (font == string.Empty || font == "#!#languagefont#!#") continue;

        LanguageItem item = me.pnlScroll.AddPrefab(me.pfbLanguageItem).gameObject.GetComponent<LanguageItem>();
        me.languageItems.Add(item);
        item.Set(lang, Language.Get("languagespoken"), font);
      }

      Language.SwitchLanguage(Settings.me.language);
    }

    me.gameObject.SetActive(true);
    pnlBlocker.Block();
    me.GetComponent<dfPanel>().BringToFront();
  }

  public static void Hide()
  {
    me.gameObject.SetActive(false);

    // bring the source menu back into focus
    if (source != null)
    {
      source.GetComponent<dfPanel>().BringToFront();
      source = null;
    }
    else
    {
      pnlBlocker.Unblock();
    }
  }

  public void OnLanguageClick(LanguageItem item)
  {
    NativeAPI.LogView("mnuLanguage: " + item.code);

    Hide();

    Settings.me.language = item.code;
    Settings.Save();
    Settings.Apply(false);
  }
}
