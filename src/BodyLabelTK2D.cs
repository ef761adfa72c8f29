/*
 * Places a tk2d caption and sprite over a celestial body in GUI-layer coordinates. Start caches
 * the camera and aspect ratio, puts the object on the GUI layer and adds it to
 * UIManager.me.labels. Init binds the target and uses the target's name as the translation key.
 * DoUpdate hides the pair when the body is behind the camera or outside SolarManager.flareBounds,
 * and otherwise positions it and tests occlusion with a raycast. Clicking the label navigates to
 * the body.
 */
using UnityEngine;
using org.SolarExplorer.Commons;
using org.SolarExplorer.Native;

/// <summary>
/// A text label displayed above a celestial body
/// </summary>
public class BodyLabelTK2D : MonoBehaviour {

    public tk2dTextMesh text;
    public tk2dSprite icon;
    public Transform target;
    private Camera cam;
    public bool isIconVisible;
    public bool isLabelVisible;
    private int mask;
    private float width;

    void Start()
    {
        cam = Camera.main;
        mask = (1 << LayerMask.NameToLayer("SolarSystem"))
            + (1 << LayerMask.NameToLayer("SolarSystemLit"));

        // Aspect ratio: for example 1920x1080 gives about 1.778.
        width = (float)Screen.width / Screen.height;

        gameObject.layer = LayerMask.NameToLayer("GUI");

        UIManager.me.labels.Add(this);
    }

    /// <summary>
    /// Bind the label to a celestial body
    /// </summary>
    public void Init(GameObject target, Color colour)
    {
        this.target = target.transform;
        gameObject.SetActive(true);

        // The object's name doubles as the key Translate looks up.
        name = target.name;
        icon.color = colour;
        Translate();
    }

    /// <summary>
    /// Update position and visibility
    /// </summary>
    public void DoUpdate()
    {
        if (cam == null || target == null)
        {
            return;
        }
       
        Vector3 screenPos = cam.WorldToViewportPoint(target.position);        
        // The viewport point is also checked against SolarManager.flareBounds, so bodies outside
        // that region lose their label.
        if (screenPos.z < 0 || !SolarManager.flareBounds.Contains(screenPos))
        {
            text.gameObject.SetActive(false);
            icon.gameObject.SetActive(false);
            return;
        }

        // Maps the viewport x range 0..1 to -width..width and y to -1..1 at depth 1, so viewport
        // (0.5, 0.75) becomes (0, 0.5, 1).
        transform.position = new Vector3(screenPos.x * width * 2 - width, screenPos.y * 2 - 1, 1);

        // objects in front of the target hide its label
        RaycastHit hitInfo;
        Ray ray = cam.ScreenPointToRay(cam.WorldToScreenPoint(target.position));
        // Unlike BodyLabel, the mask leaves out the Spacecraft layer, so spacecraft never hide
        // these labels.
        if (Physics.Raycast(ray, out hitInfo, 100000, mask))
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

    public void OnMouseUp()
    {
        // Ignores clicks that land on a UI control and all clicks in free flight mode.
        if (dfInputManager.ControlUnderMouse == null && UIManager.mode != UIMode.FreeFlight)
        {
            UIManager.DoButtonClick();
            SolarManager.NavigateTo(target.gameObject, false);
        }
    }

    /// <summary>
    /// Request translation of the caption
    /// </summary>
    public void Translate()
    {
        // The font is reassigned on every translation, so a language change can also switch the
        // glyph set.
        text.font = UIManager.me.selectedTK2DFont.data;
        text.text = Language.Get(name);
    }
}
