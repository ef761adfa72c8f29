/*
 * Routes clicks from the control menu's buttons to the matching menus or actions, and Awake stores
 * the instance in a static field for other code.
 */
using UnityEngine;

public class mnuControl : MonoBehaviour
{
    public GameObject btnQuit;
    public GameObject btnOptions;
    public GameObject btnShare;
    public GameObject btnRate;
    public GameObject btnMoreApps;
    public GameObject btnUnlock;
    static public mnuControl me;

    private void Awake()
    {
        me = this;
    }

    /// <summary>
    /// Compares the sender's GameObject with each button field in turn, and a sender that matches
    /// none does nothing.
    /// </summary>
    public void OnButtonClick(StandardButton sender)
    {
        if (btnOptions.Equals(sender.gameObject))
        {
            mnuTools.Show();
        }
        else if (btnShare.Equals(sender.gameObject))
        {
            UIManager.ShareApp(me.name, true);
        }
        else if (btnMoreApps.Equals(sender.gameObject))
        {
            UIManager.GotoMoreApps(null);
        }
        else if (btnUnlock.Equals(sender.gameObject))
        {
            mnuAd.Show();
        }
    }
}
