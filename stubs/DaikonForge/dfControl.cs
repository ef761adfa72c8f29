// Stand-in for Daikon Forge's dfControl, the base of every UI control: size, position relative to
// the parent control (pixels, y down, kept in the transform), visibility and enabled state (each
// also requires the parent control's), colours, opacity, z-order, and the mouse events that the
// host raises on a control and that bubble from it up through its ancestor controls.
using System;
using System.Reflection;
using UnityEngine;

public class dfMouseEventArgs
{
	public bool Used;
}

public class dfGUIManager
{
	public Vector2 GetScreenSize() { return new Vector2(Screen.width, Screen.height); }
}

public static class dfInputManager
{
	// Set by the host while the pointer is over a control.
	public static dfControl ControlUnderMouse { get; set; }
}

public class dfControl : MonoBehaviour
{
	static readonly dfGUIManager manager = new dfGUIManager();
	static int frontOrder;
	[SerializeField] Vector2 size = new Vector2(100, 25);
	[SerializeField] bool isVisible = true, isEnabled = true;
	[SerializeField] int zOrder;
	public Color Color = UnityEngine.Color.white, DisabledColor = UnityEngine.Color.white;
	public float Opacity = 1f;

	public Vector2 Size { get { return size; } set { size = value; } }
	public float Width { get { return size.x; } set { size.x = value; } }
	public float Height { get { return size.y; } set { size.y = value; } }
	public Vector3 RelativePosition
	{
		get { var p = transform.localPosition; return new Vector3(p.x, -p.y, p.z); }
		set { transform.localPosition = new Vector3(value.x, -value.y, value.z); }
	}
	public dfControl Parent { get { return transform.parent == null ? null : transform.parent.GetComponent<dfControl>(); } }
	public bool IsVisible { get { return isVisible && (Parent == null || Parent.IsVisible); } set { isVisible = value; } }
	public bool IsEnabled { get { return isEnabled && (Parent == null || Parent.IsEnabled); } set { isEnabled = value; } }
	public int ZOrder { get { return zOrder; } set { zOrder = value; frontOrder = Math.Max(frontOrder, value); } }
	public dfGUIManager GUIManager { get { return manager; } }

	public void BringToFront() { ZOrder = frontOrder + 1; }

	protected float CalculateOpacity() { return Opacity * (Parent == null ? 1f : Parent.CalculateOpacity()); }

	// Upper left, upper right, lower left, lower right, in world space, as Daikon Forge orders them.
	public Vector3[] GetCorners()
	{
		var s = transform.lossyScale;
		var right = transform.rotation * new Vector3(Width * s.x, 0, 0);
		var down = transform.rotation * new Vector3(0, -Height * s.y, 0);
		var p = transform.position;
		return new[] { p, p + right, p + down, p + right + down };
	}

	// Instantiates the prefab as a child control, keeping the prefab's relative position.
	public dfControl AddPrefab(GameObject prefab)
	{
		return ((GameObject)Instantiate(prefab, transform)).GetComponent<dfControl>();
	}

	public virtual void OnEnable() { }
	public virtual void OnDestroy() { }
	public virtual void Update() { }
	public virtual void LateUpdate() { }

	// Host input: false when the control is inactive, hidden or disabled and so takes no input.
	public bool DoClick() { return Mouse("OnClick"); }
	public bool DoMouseDown() { return Mouse("OnMouseDown"); }
	public bool DoMouseUp() { return Mouse("OnMouseUp"); }

	bool Mouse(string message)
	{
		if (!gameObject.activeInHierarchy || !IsVisible || !IsEnabled)
			return false;
		var args = new dfMouseEventArgs();
		OnMouse(message);
		for (var c = this; c != null && !args.Used; c = c.Parent)
			c.Signal(message, c, args);
		return true;
	}

	protected virtual void OnMouse(string message) { }

	// Calls the named method on every script of this object that takes these arguments or none.
	protected void Signal(string name, params object[] args)
	{
		foreach (var mb in GetComponents<MonoBehaviour>())
		{
			var m = Find(mb.GetType(), name, args);
			if (m != null)
				m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
		}
	}

	static MethodInfo Find(Type t, string name, object[] args)
	{
		for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				var p = m.GetParameters();
				if (m.Name != name || (p.Length != 0 && p.Length != args.Length))
					continue;
				bool fits = true;
				for (int i = 0; i < p.Length; i++)
					fits &= args[i] == null || p[i].ParameterType.IsInstanceOfType(args[i]);
				if (fits)
					return m;
			}
		return null;
	}
}
