using UnityEngine;

public class Preinit : MonoBehaviour {

    /// <summary>
    /// Set from the Unity inspector.
    /// </summary>
    public Camera vectorCam;
	// Use this for initialization
	void OnEnable () {
	}
}
