using System;
using UnityEngine;
using org.SolarExplorer.Commons;

/// <summary>
/// An entry of the language menu
/// </summary>
public class LanguageItem : MonoBehaviour
{
    public dfLabel lblLanguage;
    public string code;

    /// <summary>
    /// Set the translated caption and the font
    /// </summary>
    /// <param name="code">the code</param>
    /// <param name="caption">the caption</param>
    /// <param name="fontname">the start of the font's name</param>
    public void Set(string code, string caption, string fontname)
    {
        // The object name and the code are both set to the language code.
        name = code;
        this.code = code;
        lblLanguage.Text = caption;
        // Takes the first font whose name starts with fontname; if none matches, font is null and
        // reading its Atlas throws.
        dfFont font = UIManager.me.fonts.Find(delegate(dfFont f)
        {
            return f.name.StartsWith(fontname);
        });
        lblLanguage.Font = font; 
        lblLanguage.Atlas = font.Atlas;
        gameObject.SetActive(true);
    }

    public void OnButtonClick(StandardButton sender)
    {
        // Handled by an OnLanguageClick receiver on a parent object.
        SendMessageUpwards("OnLanguageClick", this);
    }
}
