/*
 * Base for windows that translate their label objects whenever they are enabled. Translate hands
 * the labels to UIManager.Translate and then runs the OnTranslate hook. Any exception is logged
 * instead of being thrown.
 */
using UnityEngine;
using System.Collections.Generic;
using org.SolarExplorer.Commons;

public abstract class CustomWindow : MonoBehaviour {

    public List<GameObject> labels = new List<GameObject>();
    public bool isToolbar;

    void OnEnable()
    {
        Translate();
    }

    public virtual void Translate()
    {
        try
        {
            UIManager.Translate(labels);
            OnTranslate();
        }
        catch (System.Exception e)
        {
            Debug.LogError("CustomWindow: Error translating window " + gameObject.name + ": " + e.Message);
        }
    }

    /// <summary>
    /// Overridable callback, gets executed after the labels are translated
    /// </summary>
    public virtual void OnTranslate()
    {
    }
}
