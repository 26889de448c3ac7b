// Stand-in for the Unity engine: the frame loop, scene loading, time, input, saved settings and the
// application calls that the game's scripts make. It is not the engine. Engine, SceneManager.scenes,
// Input.SetKey and the settable Input.acceleration are the seam that the host (example/, tests/)
// calls; they are not engine API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Becomes true on Application.Quit().</summary>
		public static bool quit;
		/// <summary>Every object of the loaded scene, in creation order.</summary>
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static int pendingLevel = -1;
		static bool loading;
		static int frame;
		static double clock;
		static long invokeCount;
		static readonly List<(MonoBehaviour target, string method, double due, int frame, long order)> invokes = new List<(MonoBehaviour, string, double, int, long)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Runs frames for that many seconds of real (unscaled) time, or until Quit.</summary>
		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / 0.02f); n > 0 && !quit; n--)
				Frame();
		}

		/// <summary>Runs one frame of 0.02 s.</summary>
		public static void Frame()
		{
			frame++;
			if (pendingLevel >= 0)
				Load();
			foreach (var b in Behaviours())
				if (b.enabled)
					Started(b);
			float dt = Time.deltaTime = 0.02f * Time.timeScale;
			clock += dt;
			if (Time.timeScale > 0)
			{
				foreach (var b in Behaviours())
					if (b.enabled && Started(b))
						Send(b, "FixedUpdate");
				Physics.Step(dt);
			}
			foreach (var b in Behaviours())
				if (b.enabled && Started(b))
					Send(b, "Update");
			var due = invokes.Where(i => i.frame < frame && i.due <= clock + 1e-6).OrderBy(i => i.due).ThenBy(i => i.order).ToList();
			foreach (var i in due)
			{
				invokes.Remove(i);
				Send(i.target, i.method, null, true);
			}
			foreach (var o in destroyQueue.ToList())
				Remove(o);
			destroyQueue.Clear();
			Input.EndFrame();
		}

		static void Load()
		{
			foreach (var o in objects.ToList())
				Remove(o);
			invokes.Clear();
			destroyQueue.Clear();
			Application.loadedLevel = pendingLevel;
			pendingLevel = -1;
			loading = true;
			SceneManagement.SceneManager.scenes[Application.loadedLevel].layout();
			loading = false;
			foreach (var b in Behaviours())
				Awaken(b);
		}

		static void Remove(Object o)
		{
			o.destroyed = true;
			if (o is GameObject g)
			{
				foreach (var child in g.transform.children.ToList())
					Remove(child.gameObject);
				g.transform.parent = null;
				objects.Remove(g);
				foreach (var c in g.components)
					c.destroyed = true;
			}
			else
				((Component)o).gameObject.components.Remove((Component)o);
			invokes.RemoveAll(i => i.target.destroyed);
		}

		internal static IEnumerable<GameObject> Live() => objects.Where(o => o.activeInHierarchy).ToList();

		/// <summary>Behaviours on objects active in the hierarchy, in creation order.</summary>
		internal static List<MonoBehaviour> Behaviours() => Live().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

		internal static void AwakeTree(GameObject o)
		{
			if (loading || !o.activeInHierarchy)
				return;
			foreach (var b in o.components.OfType<MonoBehaviour>().ToList())
				Awaken(b);
			foreach (var child in o.transform.children.ToList())
				AwakeTree(child.gameObject);
		}

		static void Awaken(MonoBehaviour b)
		{
			if (!b.awoken && b.gameObject.activeInHierarchy)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
		}

		/// <summary>Start comes once, before the first FixedUpdate or Update.</summary>
		static bool Started(MonoBehaviour b)
		{
			if (!b.started && b.gameObject.activeInHierarchy)
			{
				b.started = true;
				Send(b, "Start");
			}
			return b.started;
		}

		/// <summary>Calls the message by name, private methods included, on a behaviour not destroyed
		/// and, but for an Invoke, active in the hierarchy.</summary>
		internal static void Send(MonoBehaviour b, string message, object argument = null, bool invoked = false)
		{
			if (b.destroyed || !invoked && !b.gameObject.activeInHierarchy)
				return;
			var key = (b.GetType(), message);
			if (!methods.TryGetValue(key, out var m))
				methods[key] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { argument }, null);
		}

		internal static void Schedule(MonoBehaviour b, string method, float delay) =>
			invokes.Add((b, method, clock + delay, frame, invokeCount++));
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime;
	}

	public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, Space, H, Escape }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		/// <summary>The device tilt; settable by the host.</summary>
		public static Vector3 acceleration;

		/// <summary>Presses or releases a key (the host's seam).</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key))
				down.Add(key);
			if (!pressed && held.Remove(key))
				up.Add(key);
		}

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyDown(string name) => down.Contains(Enum.Parse<KeyCode>(name, true));
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);

		/// <summary>The arrow keys give -1, 0 or 1.</summary>
		public static float GetAxis(string axisName) => axisName == "Horizontal"
			? (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0)
			: (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		/// <summary>The level loads at the start of the next frame.</summary>
		public static void LoadLevel(int index) => Engine.pendingLevel = index;
		public static void LoadLevel(string name) => LoadLevel(SceneManagement.SceneManager.scenes.FindIndex(s => s.name == name));
		public static void Quit() => Engine.quit = true;
		public static void OpenURL(string url) => Console.WriteLine(url);
	}

	/// <summary>Ints in memory and, where PLAYERPREFS_FILE names a file, in that file too.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string File => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (!string.IsNullOrEmpty(File) && System.IO.File.Exists(File))
						foreach (var line in System.IO.File.ReadAllLines(File).Where(l => l.Contains('=')))
							values[line.Split('=')[0]] = int.Parse(line.Split('=')[1]);
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		static void Save()
		{
			if (!string.IsNullOrEmpty(File))
				System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>The build list: index = build index; a name and the code that lays the scene
		/// out (the host's seam).</summary>
		public static readonly List<(string name, Action layout)> scenes = new List<(string name, Action layout)>();
	}
}
