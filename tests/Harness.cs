// Runs the host's own scenes and commands in the test process. Each start begins as a new run
// of the program would: the engine reset, every static field of the game and the stand-ins back
// to its first value, and a new folder behind persistentDataPath unless one is given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Net.Sockets;
using System.Net;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	public static string dataPath;

	public static void Start(string scene = "app", string path = null)
	{
		Engine.Reset();
		if (first == null)
		{
			first = new List<(FieldInfo, object, object[])>();
			foreach (Type t in typeof(UIManager).Assembly.GetTypes().Concat(typeof(dfControl).Assembly.GetTypes()))
				if (t.Namespace != "UnityEngine" && !t.ContainsGenericParameters)
				{
					Keep(t);
					if (t.BaseType != null && t.BaseType.IsGenericType && !t.BaseType.ContainsGenericParameters)
						Keep(t.BaseType);
				}
		}
		foreach ((FieldInfo f, object value, object[] items) in first)
		{
			if (!f.IsInitOnly)
				f.SetValue(null, Fresh(value));
			if (items == null)
				continue;
			if (value is IList list)
			{
				list.Clear();
				foreach (object item in items)
					list.Add(item);
			}
			else if (value is IDictionary map)
			{
				map.Clear();
				foreach (DictionaryEntry item in items)
					map.Add(item.Key, item.Value);
			}
		}
		// Downloads stay on this machine: with no test server up, they go to a closed local port.
		if (Environment.GetEnvironmentVariable("WWW_HOST") == null)
			Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:9");
		dataPath = path ?? Directory.CreateTempSubdirectory("test").FullName;
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Program.scene = scene;
		Scenes.Register();
		Engine.LoadScene(scene);
	}

	// The first value of each static field, and the first items of a list or dictionary.
	static List<(FieldInfo, object, object[])> first;

	static void Keep(Type t)
	{
		RuntimeHelpers.RunClassConstructor(t.TypeHandle);
		foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			if (!f.IsLiteral)
			{
				object value = f.GetValue(null);
				object[] items = value is IList && !(value is Array) ? ((IList)value).Cast<object>().ToArray() : null;
				if (value is IDictionary)
				{
					List<object> entries = new List<object>();
					for (IDictionaryEnumerator e = ((IDictionary)value).GetEnumerator(); e.MoveNext();)
						entries.Add(e.Entry);
					items = entries.ToArray();
				}
				if (!f.IsInitOnly || items != null)
					first.Add((f, value, items));
			}
	}

	// A game object that a static field holds from its initialiser (an ad queue, the news feed)
	// starts anew, as a new run would make it.
	static object Fresh(object value)
	{
		return value == null || value is IList || value is IDictionary || value is Delegate || value.GetType().IsValueType
			|| value.GetType().Assembly != typeof(UIManager).Assembly ? value : Activator.CreateInstance(value.GetType(), true);
	}

	// Runs host commands, one a line, and gives back what they printed.
	public static string Run(params string[] lines)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			foreach (string line in lines)
				Program.Run(line);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static string Screen()
	{
		return string.Join("\n", Program.Show());
	}

	// Whether two rotations turn alike.
	public static bool Same(Quaternion a, Quaternion b)
	{
		return Math.Abs(Quaternion.Dot(a, b)) > 0.999999f;
	}
}

// A static file server on 127.0.0.1 behind WWW_HOST: path -> body; anything else is a 404.
public sealed class Server : IDisposable
{
	readonly HttpListener http = new HttpListener();
	public readonly Dictionary<string, string> files = new Dictionary<string, string>();
	public readonly List<string> asked = new List<string>();

	public Server()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:" + port);
		Serve();
	}

	async void Serve()
	{
		while (http.IsListening)
		{
			HttpListenerContext c;
			try { c = await http.GetContextAsync(); }
			catch (Exception) { return; }
			string path = c.Request.Url.AbsolutePath, body;
			lock (asked) asked.Add(path);
			c.Response.StatusCode = files.TryGetValue(path, out body) ? 200 : 404;
			byte[] data = Encoding.UTF8.GetBytes(body ?? "");
			c.Response.OutputStream.Write(data, 0, data.Length);
			c.Response.Close();
		}
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("WWW_HOST", null);
		http.Stop();
	}
}
