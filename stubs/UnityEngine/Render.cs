// Stand-in for Unity's rendering, physics and audio components, kept plain: Camera, Renderer, Material, Mesh, colliders, Rigidbody, Physics, AudioSource, Animator, TrailRenderer, GUIText, GUITexture.

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.cameras)
					if (c.isActiveAndEnabled && c.tag == "MainCamera") return c;
				return Engine.cameras.Count > 0 ? Engine.cameras[0] : null;
			}
		}

		// Plain perspective projection from the transform; z is the distance along the view direction (negative behind).
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			// half the view height and width at distance l.z
			float h = l.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), w = h * Screen.width / Screen.height;
			return new Vector3(0.5f + l.x / w * 0.5f, 0.5f + l.y / h * 0.5f, l.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }
	}

	public class Material : Object { }

	public class Mesh : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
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

	// Nothing plays animations, so a parameter set changes nothing.
	public class Animator : Behaviour
	{
		public void SetFloat(string name, float value) { }
	}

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
