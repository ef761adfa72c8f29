// Stand-in for Unity's rendering, physics and audio components, kept plain: Camera, Renderer, Material, Mesh, colliders, Rigidbody, Physics, AudioSource, Animator, TrailRenderer, GUIText, GUITexture, Font.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public bool orthographic;
		public float orthographicSize = 5f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.cameras)
					if (c.isActiveAndEnabled && c.tag == "MainCamera") return c;
				return Engine.cameras.Count > 0 ? Engine.cameras[0] : null;
			}
		}

		// Half the view height at distance 1 (perspective) or the fixed half height (orthographic).
		float HalfHeight { get { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// Plain projection from the transform; z is the distance along the view direction (negative behind).
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float d = orthographic ? 1 : Math.Abs(l.z) < 1e-7f ? 1e-7f : l.z;
			float h = HalfHeight;
			return new Vector3(0.5f + l.x / (d * h * aspect) * 0.5f, 0.5f + l.y / (d * h) * 0.5f, l.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		// The ray starts on the near plane: from the camera through the screen point, or straight ahead when orthographic.
		public Ray ScreenPointToRay(Vector3 s)
		{
			float h = HalfHeight;
			Vector3 off = new Vector3((s.x / Screen.width - 0.5f) * 2 * h * aspect, (s.y / Screen.height - 0.5f) * 2 * h, 0);
			Vector3 fwd = transform.rotation * Vector3.forward;
			if (orthographic) return new Ray(transform.position + transform.rotation * off + fwd * nearClipPlane, fwd);
			Vector3 dir = transform.rotation * (off + Vector3.forward);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Mesh : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;
		public Material material
		{
			get { if (_material == null) _material = new Material { name = "Default-Material" }; return _material; }
			set { _material = value; }
		}
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class Collider : Component { }

	public class MeshCollider : Collider { }

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	// Plain rigid body: forces and torques gathered during a step are integrated at the fixed step.
	public class Rigidbody : Component
	{
		const float angularDrag = 0.05f;
		public float mass = 1f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		Vector3 force, torque;

		public void AddRelativeForce(Vector3 f) { force += transform.rotation * f; }
		public void AddRelativeTorque(Vector3 t) { torque += transform.rotation * t; }

		internal void Step(float dt)
		{
			velocity += force / mass * dt;
			angularVelocity += torque / mass * dt;
			force = torque = Vector3.zero;
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		float startedAt = -1;

		public bool isPlaying
		{
			get
			{
				if (startedAt < 0 || clip == null || !isActiveAndEnabled) return false;
				return loop || Time.time - startedAt < clip.length;
			}
		}
		public void Play() { if (clip != null) startedAt = Time.time; }
		public void Stop() { startedAt = -1; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
	}

	public class Font : Object { }

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text = "";
		public int fontSize;
	}

	public class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
}
