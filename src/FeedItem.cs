using UnityEngine;
using org.SolarExplorer.FeedProxy;
using org.SolarExplorer.Native;

/// <summary>
/// A section of a news feed
/// </summary>
public class FeedItem : MonoBehaviour
{
    public GameObject lblRead;
    public dfLabel txtBody;
    public dfLabel txtHeading;
    public dfSprite imgIcon;
    public string link;

    /// <summary>
    /// Set the contents of the item
    /// </summary>
    /// <param name="data">a section of the feed</param>
    public void Set(FeedData data)
    {
        txtBody.Text = data.description;
        txtHeading.Text = data.title;
        link = data.link;
        gameObject.SetActive(true);
        Translate();
    }

    /// <summary>
    /// Opens the link of the feed entry and logs the click with the heading.
    /// </summary>
    public void OnButtonClick(StandardButton sender)
    {
        Application.OpenURL(link);
        NativeAPI.LogClick("FeedItem", txtHeading.Text);
    }

    /// <summary>
    /// Only the "read" caption is translated; heading and body show the feed text as given.
    /// </summary>
    public void Translate()
    {
        UIManager.Translate(lblRead);
    }
}
