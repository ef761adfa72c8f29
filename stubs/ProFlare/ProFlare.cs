// Stand-in for ProFlare: a flare's lens position is its viewport position, which its batch updates each step.
using UnityEngine;

public class ProFlare : MonoBehaviour
{
	public float GlobalMaxDistance = 4000f;
	public Vector3 LensPosition;
}

public class ProFlareBatch : MonoBehaviour
{
	public Camera GameCamera;

	public void DoUpdate()
	{
		foreach (ProFlare flare in FindObjectsOfType<ProFlare>())
			flare.LensPosition = GameCamera.WorldToViewportPoint(flare.transform.position);
	}
}
