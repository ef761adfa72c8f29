// Stand-in for Energy Bar Toolkit: the bar's value between its minimum and maximum, and the 3D renderer's draw area, pivot, tint and opacity.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
	public int valueCurrent = 50;
	public int valueMin = 0;
	public int valueMax = 100;

	public float ValueF
	{
		get { return Mathf.Clamp01((float)(valueCurrent - valueMin) / (valueMax - valueMin)); }
		set { valueCurrent = valueMin + Mathf.RoundToInt(Mathf.Clamp01(value) * (valueMax - valueMin)); }
	}

	public void SetValueF(float value) { ValueF = value; }
}

namespace EnergyBarToolkit
{
	public class EnergyBar3DBase : MonoBehaviour
	{
		public enum Pivot { TopLeft, Center }

		public Vector2 size = new Vector2(256, 32);
		public Pivot pivot = Pivot.TopLeft;
		public bool editorSelectable = true;
		public Color tint = Color.white;
		public float opacity = 1f;

		// The area in local units that the bar covers around its pivot.
		public Rect DrawAreaRect
		{
			get { return pivot == Pivot.Center ? new Rect(-size.x / 2, -size.y / 2, size.x, size.y) : new Rect(0, -size.y, size.x, size.y); }
		}
	}

	public static class MadGameObject
	{
		public static void SafeDestroy(GameObject go)
		{
			if (go != null) Object.Destroy(go);
		}
	}
}

namespace Mad2D
{
	// The toolkit's 2D namespace; the game imports it without using anything from it.
	static class Namespace { }
}
