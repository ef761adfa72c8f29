/*
 * Keeps a screen-space caption and icon over a target transform and hides them when the target is
 * behind the camera or covered by another object. Start has to run first, because it caches the
 * camera, builds the raycast layer mask and sizes the icon and font from the screen height.
 * InitPlanet binds the target and caption. DoUpdate then repositions the pair and sets their
 * visibility from the occlusion test together with isLabelVisible and isIconVisible.
 */
using UnityEngine;
using org.SolarExplorer.Commons;

public class BodyLabel : MonoBehaviour {

    public GUIText text;
    public GUITexture icon;
    public Transform target;
    /// <summary>
    /// Viewport units, so the caption sits 3% of the screen height below the target's point.
    /// </summary>
    private Vector3 textOffset = new Vector3(0, -0.03f, 0.0f);
    private Camera cam;
    private Transform textTransform;
    public bool isIconVisible;
    public bool isLabelVisible;
    private int mask;
    private float iconRadius;

    void Start()
    {
        cam = Camera.main;
        textTransform = text.transform;
        mask = (1 << LayerMask.NameToLayer("SolarSystem"))
			+ (1 << LayerMask.NameToLayer("SolarSystemLit"))
			+ (1 << LayerMask.NameToLayer("Spacecraft"));

        // With zero position and scale, the icon's on-screen rectangle comes only from the
        // pixelInset set in DoUpdate.
        icon.gameObject.transform.position = Vector3.zero;
        icon.gameObject.transform.localScale = Vector3.zero;

        // Sizes are relative to a 768-pixel-high screen: at 1536 pixels the radius is 8 and the
        // font size is 64.
        iconRadius = Screen.height / 768.0f * 4.0f;
        text.fontSize = (int)(Screen.height / 768.0f * 32.0f);
    }

    public void InitPlanet(GameObject target, string caption, Color colour)
    {
        this.target = target.transform;
        gameObject.SetActive(true);

        text.text = caption;
        name = "tag" + caption;
        // Halves the RGB channels but keeps alpha, so (1, 0.8, 0.6, 1) becomes (0.5, 0.4, 0.3, 1).
        icon.color = colour * new Color(0.5f, 0.5f, 0.5f, 1);
    }

    public void DoUpdate()
    {
        // Does nothing until Start has cached the camera and a target is bound.
        if (cam == null || target == null)
        {
            return;
        }

        // A negative depth means the target is behind the camera, where its projected point would
        // be mirrored.
        if (cam.WorldToScreenPoint(target.position).z < 0)
        {
            text.gameObject.SetActive(false);
            icon.gameObject.SetActive(false);
            return;
        }

        textTransform.position = cam.WorldToViewportPoint(target.position) + textOffset;
        RaycastHit hitInfo;
        Vector3 screenPos = cam.WorldToScreenPoint(target.position);
        // The inset is a square with side 2 * iconRadius centred on the target's pixel position.
        icon.guiTexture.pixelInset = new Rect(screenPos.x - iconRadius, screenPos.y - iconRadius, iconRadius * 2, iconRadius * 2);

        // hide the label when another object is in front of the target
        Ray ray = cam.ScreenPointToRay(screenPos);
        // The first collider in the mask within 10000 units decides visibility: any other object
        // hides the label, and no hit leaves only the flags.
        if (Physics.Raycast(ray, out hitInfo, 10000, mask))
        {
            bool isTarget = target.gameObject.Equals(hitInfo.collider.gameObject);
            text.gameObject.SetActive(isTarget && isLabelVisible);
            icon.gameObject.SetActive(isTarget && isIconVisible);
        }
        else
        {
            text.gameObject.SetActive(isLabelVisible);
            icon.gameObject.SetActive(isIconVisible);
        }
    }

}
