using UnityEngine;
using org.SolarExplorer.Commons;
using System.Collections.Generic;

/// <summary>
/// Draws a body's inner layers as nested discs plus a core, kept in two static sets for the
/// hidetail and lodetail versions of a body.
/// </summary>
public class BodyStructure : MonoBehaviour {

    public static GameObject objHidetail;
    public static GameObject objLodetail;
    private static int layer;

    // prefabs for the discs and the core of the structure
    public GameObject pfbHidetailDisc;
    public GameObject pfbLodetailDisc;
    public GameObject pfbStarHidetailDisc;
    public GameObject pfbStarLodetailDisc;
    public GameObject pfbCore;

    private float layerSpacing = 0.01f;

    // materials for the layer colours, looked up by name
    public List<Material> colours = new List<Material>();

    // the current discs in the scene that represent the layers
    private static List<GameObject> objHidetailDiscs = new List<GameObject>();
    private static List<GameObject> objLodetailDiscs = new List<GameObject>();
    private static GameObject objLodetailCore;
    private static GameObject objHidetailCore;
    public static BodyStructure me;

    void Awake()
    {
        me = this;
    }
    void Start()
    {
        layer = gameObject.layer;

        objHidetail = new GameObject("structure hidetail");
        objLodetail = new GameObject("structure lodetail");
        objHidetail.layer = layer;
        objLodetail.layer = layer;
        objHidetail.transform.position = Vector3.zero;
        objLodetail.transform.position = Vector3.zero;

        // Discs of an earlier load, destroyed with its scene, are dropped first.
        objHidetailDiscs.Clear();
        objLodetailDiscs.Clear();
        // Six discs per set, so a body may have at most seven layers, the core included; more
        // raise an index error in SetBody.
        for (int i = 0; i < 6; i++)
        {
            objHidetailDiscs.Add(Instantiate(pfbHidetailDisc) as GameObject);
            objLodetailDiscs.Add(Instantiate(pfbLodetailDisc) as GameObject);
        }

        float off = 0;
        foreach (GameObject objDisc in objHidetailDiscs)
        {
            objDisc.layer = layer;
            objDisc.transform.position = new Vector3(0, 0, off);
            objDisc.transform.parent = objHidetail.transform;
            // Each disc sits 0.01 further back than the previous one, so outer discs lie behind
            // inner ones and do not cover them.
            off -= layerSpacing;
        }

        off = 0;
        foreach (GameObject objDisc in objLodetailDiscs)
        {
            objDisc.layer = layer;
            objDisc.transform.position = new Vector3(0, 0, off);
            objDisc.transform.parent = objLodetail.transform;
            off -= layerSpacing;
        }

        objHidetailCore = Instantiate(pfbCore) as GameObject;
        objHidetailCore.layer = layer;
        objHidetailCore.transform.position = Vector3.zero;
        objHidetailCore.transform.parent = objHidetail.transform;

        objLodetailCore = Instantiate(pfbCore) as GameObject;
        objLodetailCore.layer = layer;
        objLodetailCore.transform.position = Vector3.zero;
        objLodetailCore.transform.parent = objLodetail.transform;

        objHidetail.transform.parent = transform;
        objLodetail.transform.parent = transform;
        // Stays hidden until SetBody attaches it to a body.
        objHidetail.SetActive(false);
        objLodetail.SetActive(false);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Hides every disc first so that layers of a previously shown body with more layers do not
    /// stay visible.
    /// </summary>
    public static void SetBody(Body body)
    {
        foreach (GameObject objDisc in objHidetailDiscs)
        {
            objDisc.SetActive(false);
        }

        foreach (GameObject objDisc in objLodetailDiscs)
        {
            objDisc.SetActive(false);
        }

        // determine the overall width of all layers together
        float totalWidth = 0;
        // Widths are relative; only their ratios count. A body with no layers or a total of zero
        // yields a division by zero below.
        foreach (Body.BodyLayer layer in body.layers)
        {
            totalWidth += layer.width;
        }

        // Running sum, so each layer's size is the cumulative fraction from the centre; layers 2,
        // 3, 5 give sizes 0.2, 0.5 and 1.0.
        float width = 0;
        for (int i = 0; i < body.layers.Count; i++)
        {
            Body.BodyLayer layer = body.layers[i];
            width += body.layers[i].width;

            // Layer 0 is the core, layer i uses disc i - 1.
            if (i == 0) // core
            {
                SetCoreProps(objHidetailCore, layer.colour, width / totalWidth, layer.caption);
                SetCoreProps(objLodetailCore, layer.colour, width / totalWidth, layer.caption);
            }
            else
            {
                SetDiscProps(objHidetailDiscs[i - 1], layer.colour, width / totalWidth, layer.caption);
                SetDiscProps(objLodetailDiscs[i - 1], layer.colour, width / totalWidth, layer.caption);
            }
        }

        AttachToBody(body.objHidetail, objHidetail);
        AttachToBody(body.objLodetail, objLodetail);
    }

    private static void AttachToBody(Transform target, GameObject structure)
    {
        structure.transform.parent = target;
        structure.transform.localPosition = Vector3.zero;
        structure.transform.localEulerAngles = Vector3.zero;

        // calculate the scale
        float scale = 0.995f;
        SGT_Planet planet = target.GetComponent<SGT_Planet>();
        if (planet != null)
        {
            scale *= planet.SurfaceRadius;
        }
        SGT_Star star = target.GetComponent<SGT_Star>();
        if (star != null)
        {
            scale *= star.SurfaceRadius;
        }

        structure.transform.localScale = new Vector3(scale, scale, scale);
        structure.SetActive(true);
    }

    /// <summary>
    /// Adapt a disc of the structure GameObject to a colour and the size
    /// </summary>
    /// <param name="disc">the disc to adapt</param>
    /// <param name="colour">the name of the colour</param>
    /// <param name="size">the size of the disc</param>
    /// <param name="caption">the name of the disc</param>
    private static void SetDiscProps(GameObject disc, string colour, float size, string caption)
    {
        disc.SetActive(true);
        disc.transform.localScale = new Vector3(size, size, size);
        // The colour is matched against material names in the colours list.
        Material material = me.colours.Find(c => c.name == colour);
        if (material != null)
        {
            disc.GetComponent<MeshRenderer>().material = material;
        }
        else
        {
            Debug.LogError("BodyStructure.SetDiscProps: unknown colour '" + colour + "'");
        }
        disc.name = caption;
    }

    /// <summary>
    /// Adapt the core of the structure GameObject to a colour and the size
    /// </summary>
    /// <param name="core">the core to adapt</param>
    /// <param name="colour">the name of the colour</param>
    /// <param name="size">the size of the core</param>
    /// <param name="caption">the name of the core</param>
    private static void SetCoreProps(GameObject core, string colour, float size, string caption)
    {
        core.SetActive(true);
        core.transform.localScale = new Vector3(size, size, size);
        Material material = me.colours.Find(c => c.name == colour);
        if (material != null)
        {
            core.GetComponent<MeshRenderer>().material = material;
        }
        else
        {
            Debug.LogError("BodyStructure.SetDiscProps: unknown colour '" + colour + "'");
        }
        core.name = caption;
    }
}
