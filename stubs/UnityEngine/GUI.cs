// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle): each control drawn is recorded as "Kind: caption" in Engine.guiControls; clicks come from Engine.ClickGui.
using System;
using System.Globalization;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle toggle = new GUIStyle { name = "toggle" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		/// <summary>
		/// Only label, button, toggle and customStyles are searched, unlike Unity's skin, which
		/// also holds box, textField, window and other built-in styles.
		/// </summary>
		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { label, button, toggle })
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			foreach (GUIStyle s in customStyles)
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle();
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin defaultSkin = new GUISkin { name = "GameSkin" };
		static GUISkin current;
		public static bool enabled = true;

		public static GUISkin skin
		{
			get { return current ?? defaultSkin; }
			set { current = value; }
		}

		internal static void BeginPass() { enabled = true; current = null; }
		internal static void Reset() { BeginPass(); defaultSkin = new GUISkin { name = "GameSkin" }; }

		internal static void Record(string kind, string caption) { Engine.guiControls.Add(kind + ": " + caption); }
		internal static bool Clicked(string caption) { return enabled && Engine.clicks.Contains(caption); }
		internal static string Num(float f) { return f.ToString("0.###", CultureInfo.InvariantCulture); }

		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", text); }

		/// <summary>
		/// A click is matched by caption, not by position, so two buttons with the same text both
		/// report it, whereas Unity tests the mouse against the rect.
		/// </summary>
		public static bool Button(Rect position, string text) { Record("Button", text); return Clicked(text); }

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
		{
			for (int i = 0; i < texts.Length; i++)
			{
				Record("SelectionGrid", texts[i]);
				if (Clicked(texts[i])) selected = i;
			}
			return selected;
		}

		/// <summary>
		/// The rect always comes back unchanged, whereas Unity returns the moved rect when the
		/// window is dragged.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("Window", text);
			func(id);
			return clientRect;
		}

		public static void DragWindow(Rect position) { }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("Label", text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("Label", text); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Record("Box", text); }

		public static bool Button(string text, params GUILayoutOption[] options) { GUI.Record("Button", text); return GUI.Clicked(text); }

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { GUI.Record("Toggle", text); return GUI.Clicked(text) ? !value : value; }

		/// <summary>
		/// The text is returned as passed in, whereas Unity returns the text as the user has edited
		/// it.
		/// </summary>
		public static string TextField(string text, params GUILayoutOption[] options) { GUI.Record("TextField", text); return text; }
		public static string TextArea(string text, params GUILayoutOption[] options) { GUI.Record("TextArea", text); return text; }

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { GUI.Record("HorizontalSlider", GUI.Num(value)); return value; }
		public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options) { GUI.Record("VerticalSlider", GUI.Num(value)); return value; }

		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }

		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}
}
