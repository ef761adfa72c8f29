// The console host: loads a scene, then reads commands one a line from standard input, feeds
// them to the engine as input and prints the screen on `show`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
	public static string scene = "app";

	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if (args.Length > 0)
			scene = args[0];
		Scenes.Register();
		Engine.LoadScene(scene);
		string line;
		while (!Engine.quitting && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
				continue;
			Console.WriteLine("> " + line);
			if (line == "quit")
				break;
			Run(line);
		}
		if (!Engine.quitting)
			Application.Quit();
		return 0;
	}

	static bool IsImgui { get { return Array.IndexOf(Scenes.Imgui, scene) >= 0; } }

	// Runs one command. Input is handed to the game as the engine would (an exception a handler
	// throws is logged and play goes on), then one frame runs so its effect is seen.
	public static void Run(string line)
	{
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		Action input;
		try
		{
			input = Parse(a);
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
		{
			Console.WriteLine("error: bad arguments: " + line);
			return;
		}
		if (input == null)
			return;
		try
		{
			input();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
		Engine.Frame();
	}

	// The command's input to the game, or null when there is none (or an error was printed).
	static Action Parse(string[] a)
	{
		switch (a[0])
		{
			case "frames":
				for (int i = int.Parse(a[1]); i > 0 && !Engine.quitting; i--)
					Engine.Frame();
				return null;
			case "show":
				foreach (string s in Show())
					Console.WriteLine(s);
				return null;
			case "click":
			case "press":
			case "release":
			{
				string path = Arg(a, 0);
				if (IsImgui && a[0] == "click")
					return () => Engine.ClickGui(path);
				dfControl c = Control<dfControl>(path);
				if (c == null)
					return null;
				return () =>
				{
					// The pointer is over the control meanwhile.
					dfInputManager.ControlUnderMouse = c;
					try
					{
						if (!(a[0] == "click" ? c.DoClick() : a[0] == "press" ? c.DoMouseDown() : c.DoMouseUp()))
							Console.WriteLine("error: " + path + " takes no input (inactive, hidden or disabled)");
					}
					finally
					{
						dfInputManager.ControlUnderMouse = null;
					}
				};
			}
			case "slide":
			{
				float v = Num(a[a.Length - 1]);
				dfSlider s = Control<dfSlider>(Arg(a, 1));
				return s == null ? null : (Action)(() => s.Value = v);
			}
			case "check":
			{
				string v = a[a.Length - 1];
				if (v != "on" && v != "off")
					throw new FormatException();
				dfCheckbox c = Control<dfCheckbox>(Arg(a, 1));
				return c == null ? null : (Action)(() => c.IsChecked = v == "on");
			}
			case "key":
			{
				KeyCode k = Enum.Parse<KeyCode>(a[1], true);
				return () => Engine.KeyUp(k);
			}
			case "tap":
			{
				GameObject go = Find(Arg(a, 0));
				if (go == null)
					return null;
				return () =>
				{
					go.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
					go.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				};
			}
			case "swipe":
			{
				Vector2 d = new Vector2(Num(a[1]), Num(a[2]));
				return () => EasyTouch.Swipe(d);
			}
			case "pinch":
			{
				float d = Num(a[1]);
				return () => EasyTouch.Pinch(d);
			}
			case "stick":
			{
				if (a[1] != "left" && a[1] != "right")
					throw new FormatException();
				Vector2 p = new Vector2(Num(a[2]), Num(a[3]));
				return () => dfTouchJoystick.SetJoystickPosition(a[1], p);
			}
			default:
				Console.WriteLine("error: unknown command " + a[0]);
				return null;
		}
	}

	// The path: the arguments after the command, less the last `tail` ones.
	static string Arg(string[] a, int tail)
	{
		if (a.Length < 2 + tail)
			throw new FormatException();
		return string.Join(" ", a, 1, a.Length - 1 - tail);
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Find(string path)
	{
		GameObject go = Engine.FindPath(path);
		if (go == null)
			Console.WriteLine("error: no object " + path);
		return go;
	}

	static T Control<T>(string path) where T : dfControl
	{
		GameObject go = Find(path);
		if (go == null)
			return null;
		T c = go.GetComponent<T>();
		if (c == null)
			Console.WriteLine("error: " + path + " is no " + typeof(T).Name);
		return c;
	}

	// The screen: every active, visible text (path and text), or the last IMGUI pass; in the app
	// also the simulated date, the selection and the camera.
	public static List<string> Show()
	{
		List<string> lines = new List<string>();
		if (IsImgui)
			foreach (string c in Engine.guiControls)
				lines.Add(c.Replace("\r", "").Replace("\n", "\\n"));
		else
			foreach (GameObject go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				string text = null;
				dfControl c = go.GetComponent<dfControl>();
				if (c != null && (!c.IsVisible || !OnScreen(c)))
					continue;
				if (c is dfLabel)
					text = ((dfLabel)c).Text;
				else if (c is dfRichTextLabel)
					text = Regex.Replace(Regex.Replace(((dfRichTextLabel)c).Text, "<[^>]*>", " "), "\\s+", " ").Trim();
				else if (go.GetComponent<tk2dTextMesh>() != null)
					text = go.GetComponent<tk2dTextMesh>().text;
				else if (go.GetComponent<GUIText>() != null)
					text = go.GetComponent<GUIText>().text;
				else if (go.GetComponent<EnergyBar>() != null)
					text = "bar " + go.GetComponent<EnergyBar>().ValueF.ToString("0.00");
				if (!string.IsNullOrEmpty(text))
					lines.Add(Path(go.transform) + ": " + text.Replace("\r", "").Replace("\n", "\\n"));
			}
		if (SolarManager.me != null)
		{
			lines.Add("date: " + SolarManager.simDate.ToString("yyyy-MM-dd HH:mm:ss"));
			lines.Add("selected: " + (SolarManager.me.objSelected != null ? SolarManager.me.objSelected.name : "none"));
			if (OrbitCam.me != null)
				lines.Add("camera: " + CameraLine());
		}
		return lines;
	}

	// Whether the control's top left corner lies on the screen (windows slide off it to hide).
	static bool OnScreen(dfControl c)
	{
		Vector3 p = Vector3.zero;
		for (; c != null; c = c.Parent)
			p += c.RelativePosition;
		return p.x >= 0 && p.y >= 0 && p.x < UnityEngine.Screen.width && p.y < UnityEngine.Screen.height;
	}

	public static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

	static string CameraLine()
	{
		OrbitCam o = OrbitCam.me;
		return "target " + (o.camDstObject != null ? o.camDstObject.name : "none") + ", position " + o.cam.transform.position
			+ ", zoom " + Vector3.Distance(o.cam.transform.position, o.camAxis.transform.position).ToString("0.###");
	}
}
