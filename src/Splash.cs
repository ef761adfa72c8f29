/*
 * Shows a full-screen splash image, corrected for the window's aspect ratio, while the level named
 * in levelName loads additively behind it. Awake must run first, because it fills the static me
 * field that Start and Hide rely on. Hide fades the image out through OnFade and then OnFaded.
 */
using UnityEngine;

public class Splash : MonoBehaviour
{
    private GUITexture splash;
    public static Splash me;

    public float SplashWidth = 1280;
    public float SplashHeight = 720;
    public string levelName = string.Empty;

    void Awake()
    {
        me = this;
        splash = transform.GetComponentInChildren<GUITexture>();
    }

	void Start()
    {
        float targetAspect = (me.SplashWidth / me.SplashHeight);
        float windowAspect = ((float)Screen.width / Screen.height);

        Vector3 scale = splash.transform.localScale;
        // Multiplies the width by design aspect over window aspect: on a 4:3 window, 1.78 / 1.33
        // stretches x by about 1.33.
        scale.x *= targetAspect / windowAspect;
        splash.transform.localScale = scale;

        Application.LoadLevelAdditive(me.levelName);
	}

    public static void Hide()
    {
        if (me != null)
        {
            iTween.ValueTo(me.gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.5f, "onupdate", "OnFade", "oncomplete", "OnFaded"));            
        }
    }

    private void OnFade(float value)
    {
        splash.color = new Color(0.5f, 0.5f, 0.5f, value);
    }

    private void OnFaded()
    {
        if (me != null)
            me.gameObject.SetActive(false);
    }
}
