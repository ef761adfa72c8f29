using UnityEngine;
using System;

// Keeps the camera on a sphere about its target: camAxis follows the target and carries the
// rotation, cam sits zoom units behind it. SetTarget flies axis and zoom over to a new target in
// flightTime seconds and then calls onArrive.
public class OrbitCam : MonoBehaviour
{
	const float flightTime = 2f;
	const float zoomSpeed = 0.1f;
	const float pitchLimit = 89f;

	public Camera cam;
	public GameObject camAxis;
	public GameObject camDstObject;

	public static OrbitCam me;

	float zoom = 1f;
	float zoomStart;
	float zoomTarget = 1f;
	float zoomMin = 1f;
	float zoomMax = 1f;
	Vector3 axisStart;
	float flight = 1f;
	float yaw;
	float pitch = 20f;
	Action<GameObject> onArrive;

	void Awake()
	{
		me = this;
	}

	public static void SetTarget( GameObject target, float zoomTarget, float zoomMin, float zoomMax, Action<GameObject> onArrive )
	{
		me.camDstObject = target;
		me.zoomMin = zoomMin;
		me.zoomMax = zoomMax;
		me.zoomTarget = Mathf.Clamp( zoomTarget, zoomMin, zoomMax );
		me.zoomStart = me.zoom;
		me.axisStart = me.camAxis.transform.position;
		me.onArrive = onArrive;
		me.flight = 0f;
	}

	// A positive delta (pinching in) moves the camera out, by a tenth of its distance per unit.
	public static void Zoom( float delta )
	{
		me.zoomTarget = Mathf.Clamp( me.zoomTarget * (1f + delta * zoomSpeed), me.zoomMin, me.zoomMax );
	}

	// Degrees about the vertical (h) and the horizontal axis (v); the pitch stops short of the poles.
	public static void Rotate( float h, float v )
	{
		me.yaw += h;
		me.pitch = Mathf.Clamp( me.pitch - v, -pitchLimit, pitchLimit );
	}

	public static void DoUpdate()
	{
		Transform axis = me.camAxis.transform;
		Vector3 dst = me.camDstObject.transform.position;
		if( me.flight < 1f )
		{
			me.flight = Mathf.Clamp01( me.flight + Time.deltaTime / flightTime );
			float s = me.flight * me.flight * (3f - 2f * me.flight); // ease in and out
			axis.position = Vector3.Lerp( me.axisStart, dst, s );
			me.zoom = Mathf.Lerp( me.zoomStart, me.zoomTarget, s );
		}
		else
		{
			axis.position = dst;
			me.zoom = me.zoomTarget;
		}
		axis.rotation = Quaternion.Euler( me.pitch, me.yaw, 0 );
		me.cam.transform.position = axis.position + axis.rotation * new Vector3( 0, 0, -me.zoom );
		me.cam.transform.rotation = axis.rotation;

		// Cleared before the call, since onArrive may set a new target.
		if( me.flight >= 1f && me.onArrive != null )
		{
			Action<GameObject> arrived = me.onArrive;
			me.onArrive = null;
			arrived( me.camDstObject );
		}
	}
}
