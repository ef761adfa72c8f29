// Stand-in for the Unity player loop: scene loading, object lifecycle, frames, invokes, coroutines, messages and cloning, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static bool quitting;
		public static List<string> guiControls = new List<string>();

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>(), pendingKeysUp = new HashSet<KeyCode>();
		internal static HashSet<string> clicks = new HashSet<string>(), pendingClicks = new HashSet<string>();
		internal static List<Camera> cameras = new List<Camera>();
		internal static List<Rigidbody> bodies = new List<Rigidbody>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<GameObject> building;
		static float fixedAccum;
		static Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			// The scene's objects are built at once, alongside those already loaded, whereas
			// Unity's single-scene load destroys the earlier scene's objects except those kept
			// with DontDestroyOnLoad.
			List<GameObject> outer = building;
			List<GameObject> made = new List<GameObject>();
			building = made;
			try { build(); }
			finally { building = outer; }
			Application.loadedLevelName = name;
			foreach (GameObject go in made) go.pendingBuild = false;
			foreach (GameObject go in made.ToArray()) if (!go.destroyed) Sync(go);
		}

		public static void Frame()
		{
			// Every frame advances a fixed 1/30 s scaled by timeScale, whereas Unity measures the
			// real time elapsed.
			const float frameTime = 1f / 30f;
			keysUp = pendingKeysUp;
			pendingKeysUp = new HashSet<KeyCode>();
			Time.frameCount++;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;

			MonoBehaviour[] list = LiveBehaviours();
			foreach (MonoBehaviour b in list)
				if (!b.started && b.live)
				{
					b.started = true;
					object r = Call(b, "Start", null);
					if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r);
				}

			fixedAccum += Time.deltaTime;
			// Inside FixedUpdate deltaTime reads the fixed step, as in Unity.
			Time.deltaTime = Time.fixedDeltaTime;
			while (fixedAccum >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Phase("FixedUpdate");
				foreach (Rigidbody r in bodies.ToArray()) if (r.gameObject.activeInHierarchy) r.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameTime * Time.timeScale;

			Phase("Update");
			RunInvokes();
			StepCoroutines();
			Phase("LateUpdate");
			GuiPass();
			keysUp.Clear();
		}

		static void Phase(string method)
		{
			foreach (MonoBehaviour b in LiveBehaviours()) if (b.started && b.live) Call(b, method, null);
		}

		static void GuiPass()
		{
			guiControls = new List<string>();
			clicks = pendingClicks;
			pendingClicks = new HashSet<string>();
			// Each OnGUI runs once per frame here, whereas Unity calls it several times a frame,
			// once per GUI event such as layout and repaint.
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (!b.started || !b.live || FindMethod(b.GetType(), "OnGUI", 0) == null) continue;
				GUI.BeginPass();
				Call(b, "OnGUI", null);
			}
			clicks.Clear();
		}

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			cameras.Clear();
			bodies.Clear();
			keysUp.Clear(); pendingKeysUp.Clear(); clicks.Clear(); pendingClicks.Clear();
			guiControls = new List<string>();
			building = null;
			quitting = false;
			fixedAccum = 0;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Application.loadedLevelName = "";
			PlayerPrefs.Drop();
			GUI.Reset();
		}

		public static void KeyUp(KeyCode key) { pendingKeysUp.Add(key); }
		public static void ClickGui(string caption) { pendingClicks.Add(caption); }
		public static IEnumerable<GameObject> AllObjects() { return objects.ToArray(); }

		public static GameObject FindPath(string path)
		{
			foreach (GameObject go in objects)
				if (!go.destroyed && go.transform.Path() == path) return go;
			return null;
		}

		// ---- object model ----

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (building != null) { go.pendingBuild = true; building.Add(go); }
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			if (c is Camera) cameras.Add((Camera)c);
			if (c is Rigidbody) bodies.Add((Rigidbody)c);
		}

		// Brings every component of go in line with its active state: Awake once, OnEnable/OnDisable on change.
		internal static void Sync(GameObject go)
		{
			if (go.pendingBuild || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				bool active = go.activeInHierarchy;
				if (!active) coroutines.RemoveAll(k => k.owner == c);
				if (!c.awoken && active)
				{
					c.awoken = true;
					Call(c, "Awake", null);
					if (c.destroyed || go.destroyed) continue;
				}
				bool want = c.awoken && ((Behaviour)c).enabled && go.activeInHierarchy;
				if (want && !c.live)
				{
					c.live = true;
					Call(c, "OnEnable", null);
				}
				else if (!want && c.live)
				{
					c.live = false;
					Call(c, "OnDisable", null);
				}
			}
		}

		internal static void SyncTree(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants()) Sync(t.gameObject);
		}

		static MonoBehaviour[] LiveBehaviours()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components)
					if (c.live && c is MonoBehaviour) l.Add((MonoBehaviour)c);
			return l.ToArray();
		}

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == args && !mi.ContainsGenericParameters) { m = mi; break; }
			methodCache[key] = m;
			return m;
		}

		internal static object Call(object target, string name, object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
			return m == null ? null : Invoke(target, m, args);
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException) { Debug.LogError("Failed to call function " + m.Name + " of class " + m.DeclaringType.Name + ": the argument does not fit its parameter"); }
			return null;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = value != null ? FindMethod(c.GetType(), name, 1) ?? FindMethod(c.GetType(), name, 0) : FindMethod(c.GetType(), name, 0) ?? FindMethod(c.GetType(), name, 1);
				if (m == null) continue;
				any = true;
				int n = m.GetParameters().Length;
				object r = Invoke(c, m, n == 0 ? null : new object[] { value });
				if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
			}
			return any;
		}

		// ---- invokes and coroutines ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + delay, repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || i.due > Time.time + 1e-5f) continue;
				i.due += i.repeat;
				if (FindMethod(i.owner.GetType(), i.method, 0) == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Call(i.owner, i.method, null);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!coroutines.Contains(c)) continue;
				if (c.lastFrame == Time.frameCount) continue;
				object w = c.waitingOn;
				if (w is Coroutine && !((Coroutine)w).done) continue;
				if (w is WWW && !((WWW)w).isDone && !((WWW)w).WaitDone(10000)) continue;
				Advance(c);
			}
		}

		// Runs the coroutine up to its next yield and records what it waits on.
		static void Advance(Coroutine c)
		{
			c.waitingOn = null;
			c.lastFrame = Time.frameCount;
			while (c.stack.Count > 0)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); more = false; c.stack.Clear(); break; }
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.waitingOn = y;
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}

		// ---- destruction ----

		// Destruction is immediate: OnDisable and OnDestroy run, then the objects are gone (== null).
		internal static void Destroy(Object obj)
		{
			if (obj == null) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			// Unity instead delays the actual destruction until after the current Update loop, so
			// there the object still compares unequal to null until then.
			GameObject go = obj as GameObject;
			if (go != null)
			{
				Transform[] tree = new List<Transform>(go.transform.SelfAndDescendants()).ToArray();
				foreach (Transform t in tree)
					foreach (Component c in t.gameObject.components.ToArray()) Teardown(c);
				foreach (Transform t in tree) { t.gameObject.destroyed = true; objects.Remove(t.gameObject); }
				go.transform.Detach();
				return;
			}
			Component comp = obj as Component;
			if (comp != null) { Teardown(comp); comp.gameObject.components.Remove(comp); return; }
			obj.destroyed = true;
		}

		static void Teardown(Component c)
		{
			if (c.destroyed) return;
			if (c.live) { c.live = false; Call(c, "OnDisable", null); }
			if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null);
			c.destroyed = true;
			coroutines.RemoveAll(k => k.owner == c);
			invokes.RemoveAll(k => k.owner == c);
			if (c is Camera) cameras.Remove((Camera)c);
			if (c is Rigidbody) bodies.Remove((Rigidbody)c);
		}

		// ---- cloning ----

		// Deep copy of the object's hierarchy; references into the copied hierarchy point at the copies.
		internal static Object Clone(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (srcRoot == null) return CloneAsset(original);
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject copy = CopyTree(srcRoot, map, made);
			copy.name = srcRoot.name + "(Clone)";
			Transform ct = copy.transform;
			if (parent != null) ct.SetParent(parent, false);
			else { ct.localPosition = srcRoot.transform.position; ct.localRotation = srcRoot.transform.rotation; }
			foreach (KeyValuePair<object, object> p in map)
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
			foreach (GameObject g in made) if (building == null) g.pendingBuild = false;
			foreach (GameObject g in made) Sync(g);
			object result;
			map.TryGetValue(original, out result);
			return (Object)result;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<GameObject> made)
		{
			GameObject dst = new GameObject(src.name);
			made.Add(dst);
			dst.pendingBuild = true;
			dst.layer = src.layer;
			dst.tag = src.tag;
			dst.activeSelfFlag = src.activeSelfFlag;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				Attach(dst, n);
				map[c] = n;
			}
			foreach (Transform ch in src.transform.children)
				CopyTree(ch.gameObject, map, made).transform.SetParent(dst.transform, false);
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every writable instance field is copied, private ones included, whereas
					// Unity's Instantiate copies only serialized fields and leaves the rest at
					// their defaults.
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly) continue;
					if (t == typeof(Behaviour) || t == typeof(MonoBehaviour)) { if (f.FieldType != typeof(bool)) continue; }
					f.SetValue(dst, MapValue(f.GetValue(src), map));
				}
		}

		static object MapValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object m;
			// Only direct references and arrays or List<> of Objects are remapped to the copies,
			// whereas Unity also remaps references held inside nested serializable classes.
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Type t = v.GetType();
			if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(MapValue(a.GetValue(i), map), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) l.Add(MapValue(o, map));
				return l;
			}
			return v;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType());
			for (Type t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) f.SetValue(copy, f.GetValue(original));
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
