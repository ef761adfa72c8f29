// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent); }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		/// <summary>
		/// Empty in this stub, whereas in Unity the object is kept alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }

		/// <summary>
		/// Only components are collected, so asking for typeof(GameObject) gives an empty array,
		/// whereas Unity returns the active GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c)) found.Add(c);
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static T FindObjectOfType<T>() where T : Object { T[] a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool pendingBuild;
		Transform _transform;

		public int layer;
		/// <summary>
		/// Any string can be stored here, whereas Unity throws when a tag that is not defined is
		/// assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			Engine.Attach(this, _transform);
			Engine.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return activeSelfFlag && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			Engine.SyncTree(this);
		}

		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t);
			Engine.Attach(this, c);
			Engine.Sync(this);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public Component[] GetComponents(Type t)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) l.Add(c);
			return l.ToArray();
		}
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in GetComponents(typeof(T))) l.Add((T)(object)c);
			return l.ToArray();
		}

		public Component GetComponentInChildren(Type t, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponent(t);
			if (c != null) return c;
			foreach (Transform ch in transform.children.ToArray())
			{
				c = ch.gameObject.GetComponentInChildren(t, includeInactive);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }

		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			CollectInChildren(t, includeInactive, l);
			return l.ToArray();
		}
		void CollectInChildren(Type t, bool includeInactive, List<Component> l)
		{
			if (!includeInactive && !activeInHierarchy) return;
			l.AddRange(GetComponents(t));
			foreach (Transform ch in transform.children.ToArray()) ch.gameObject.CollectInChildren(t, includeInactive, l);
		}
		public T[] GetComponentsInChildren<T>()
		{
			Component[] a = GetComponentsInChildren(typeof(T), false);
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
			return r;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool any = false;
			for (Transform t = transform; t != null; t = t.parent)
				any |= Engine.Send(t.gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// The name is compared whole, so a "/" in it is not read as a path, unlike Unity's Find,
		/// which walks a hierarchy path such as "Parent/Child".
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy && go.name == name) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, live, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.transform : null; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

		public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }

		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (go != null) Engine.Sync(go);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal int lastFrame;
		internal bool done;
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (go != null) Engine.SyncTree(go);
		}
		internal void Detach() { if (_parent != null) _parent.children.Remove(this); _parent = null; }
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 l = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? l : _parent.TransformPoint(l);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = _parent == null ? p : _parent.InverseTransformPoint(p);
			l = Quaternion.Inverse(_localRotation) * (l - _localPosition);
			return new Vector3(Div(l.x, _localScale.x), Div(l.y, _localScale.y), Div(l.z, _localScale.z));
		}

		public void Translate(Vector3 t) { position += rotation * t; }

		public void Rotate(Vector3 eulers) { _localRotation = _localRotation * Quaternion.Euler(eulers); }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		internal string Path() { return _parent == null ? name : _parent.Path() + "/" + name; }
		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform c in children.ToArray())
				foreach (Transform d in c.SelfAndDescendants()) yield return d;
		}
	}
}
