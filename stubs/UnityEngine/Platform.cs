// Stand-in for Unity's platform services: Application, Debug, Time, Input, Screen, PlayerPrefs, Resources, TextAsset, WWW, Texture2D.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static bool isEditor { get { return false; } }

		public static string persistentDataPath
		{
			get
			{
				// Unity sets this path from the platform. This stub takes it from
				// PERSISTENT_DATA_PATH, or else a folder under local application data, and creates
				// the folder on every read.
				string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-standin");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		/// <summary>
		/// Unity opens the URL with the system's handler; this stub only prints it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void LoadLevelAdditive(string name) { Engine.LoadScene(name); }

		public static void Quit()
		{
			foreach (GameObject go in Engine.AllObjects())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && c.awoken && !c.destroyed) Engine.Call(c, "OnApplicationQuit", null);
			PlayerPrefs.Save();
			Engine.quitting = true;
		}
	}

	public static class Debug
	{
		static void Write(string line) { Console.WriteLine(line); }
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		// The exception and the game's own stack frames, without the reflection frames of the engine's calls.
		public static void LogException(Exception e)
		{
			StringBuilder b = new StringBuilder("Error: " + e.GetType().FullName + ": " + e.Message);
			foreach (string line in (e.StackTrace ?? "").Split('\n'))
				if (!line.Contains(" System.Reflection.") && !line.Contains(" InvokeStub_")) b.Append('\n').Append(line.TrimEnd());
			Write(b.ToString());
		}
	}

	public static class Time
	{
		public static float time, deltaTime;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;
	}

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// Unity reports the real screen or window size; this stub always gives 1280 by 720.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		/// <summary>
		/// Unity keeps PlayerPrefs in platform storage; this stub keeps them in a tab-separated
		/// text file under persistentDataPath.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		internal static void Drop() { values = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
				{
					string[] p = line.Split('\t');
					string key = Unescape(p[0]), v = Unescape(p[2]);
					var inv = System.Globalization.CultureInfo.InvariantCulture;
					if (p[1] == "int") values[key] = int.Parse(v, inv);
					else if (p[1] == "float") values[key] = float.Parse(v, inv);
					else values[key] = v;
				}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static void Save()
		{
			if (values == null) return;
			StringBuilder b = new StringBuilder();
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", inv) : Convert.ToString(kv.Value, inv);
				b.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}

	public class TextAsset : Object
	{
		string _text;
		internal TextAsset(byte[] bytes, string name)
		{
			_text = new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
			this.name = name;
		}
		public string text { get { return _text; } }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			// Unity loads an asset of the type asked for. This stub reads the file as a TextAsset,
			// so any other T gives null.
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(f) != Path.GetFileName(full)) continue;
				byte[] bytes = File.ReadAllBytes(f);
				return new TextAsset(bytes, Path.GetFileName(full)) as T;
			}
			return null;
		}
	}

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Object
	{
		internal byte[] data = new byte[0];
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
		/// <summary>
		/// Unity encodes the texture's pixels. This stub returns a copy of the bytes that
		/// LoadImageIntoTexture stored.
		/// </summary>
		public byte[] EncodeToPNG() { return (byte[])data.Clone(); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		readonly Task task;
		volatile bool done;
		byte[] data = new byte[0];
		string err;

		public WWW(string url)
		{
			string fetch = Redirect(url);
			task = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await client.GetAsync(fetch))
					{
						data = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
				finally { done = true; }
			});
		}

		// WWW_HOST=host:port sends every request to that server instead, keeping path and query.
		static string Redirect(string url)
		{
			string host = Environment.GetEnvironmentVariable("WWW_HOST");
			Uri u;
			if (string.IsNullOrEmpty(host) || !Uri.TryCreate(url, UriKind.Absolute, out u)) return url;
			UriBuilder b = new UriBuilder(u) { Scheme = "http" };
			int colon = host.LastIndexOf(':');
			if (colon > 0) { b.Host = host.Substring(0, colon); b.Port = int.Parse(host.Substring(colon + 1)); }
			else { b.Host = host; b.Port = 80; }
			return b.Uri.AbsoluteUri;
		}

		internal bool WaitDone(int ms) { task.Wait(ms); return done; }

		public bool isDone { get { return done; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public int bytesDownloaded { get { return done ? data.Length : 0; } }
		public string text { get { return done ? new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF') : ""; } }
		public void LoadImageIntoTexture(Texture2D tex) { tex.data = bytes; }
		public void Dispose() { }
	}
}
