// Stand-in for the Unity player: scenes, the frame loop, coroutines, simulated time, input,
// screen, platform and PlayerPrefs. Player is what the start drives; the rest is UnityEngine's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public float until; public WWW www; }

		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static List<GameObject> objects = new List<GameObject>();
		public static List<string> log = new List<string>();
		public static int frame;
		public static bool ended, closed, quitSent;
		internal static bool cancelled;
		internal static string pending;
		static List<Routine> routines = new List<Routine>();

		// Builds the scene at once: the objects that are not kept go, with their coroutines.
		public static void Load(string name)
		{
			pending = null;
			objects.RemoveAll(o => !o.kept);
			routines.RemoveAll(r => !objects.Contains(r.owner.gameObject));
			Application.loadedLevelName = name;
			scenes[name]();
		}

		static IEnumerable<MonoBehaviour> Behaviours() { return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList(); }

		static void Send(MonoBehaviour b, string message)
		{
			var m = b.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
			try { m?.Invoke(b, null); }
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
		}

		// One frame: Start (once), Update, coroutines, OnGUI, in scene order; a load happens at its end.
		public static void Frame()
		{
			foreach (var b in Behaviours().Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
			foreach (var b in Behaviours()) Send(b, "Update");
			foreach (var r in routines.ToList())
			{
				if (r.frame > frame || Time.time < r.until) continue;
				if (r.www != null) r.www.Wait();
				if (!Step(r)) routines.Remove(r);
			}
			GUI.drawn.Clear();
			// OnGUI runs once per behaviour per frame here, whereas Unity calls it for several
			// events in a frame, such as layout and repaint.
			foreach (var b in Behaviours()) { GUI.matrix = Matrix4x4.identity; GUI.color = GUI.backgroundColor = Color.white; Send(b, "OnGUI"); }
			Input.mouseButtonDown = Input.mouseButtonUp = false;
			Input.keysDown.Clear();
			Input.typed = string.Empty;
			frame++;
			Time.time += Time.deltaTime;
			if (pending != null) Load(pending);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			if (Step(r)) routines.Add(r);
		}

		// Runs a coroutine to its next yield: null or a number waits a frame, WaitForSeconds
		// simulated time, WWW its answer (the frame waits for it).
		static bool Step(Routine r)
		{
			try { if (!r.body.MoveNext()) return false; }
			catch (Exception e) { Console.Error.WriteLine(e); return false; }
			r.frame = frame + 1;
			r.www = r.body.Current as WWW;
			r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			return true;
		}

		// Closing the window: OnApplicationQuit once, then a few frames for the requests it started.
		public static void Close()
		{
			if (closed) return;
			closed = true;
			if (!ended) Application.Quit();
			for (var i = 0; i < 3; i++) Frame();
		}

		internal static void Quit()
		{
			if (quitSent) { ended = true; return; }
			quitSent = true;
			cancelled = false;
			foreach (var b in Behaviours()) Send(b, "OnApplicationQuit");
			if (!cancelled) ended = true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, IPhonePlayer, Android, LinuxPlayer }
	public enum SystemLanguage { English }

	public static class Application
	{
		/// <summary>
		/// Fixed at LinuxPlayer, so PlayIntroSound.mobile is false, while Unity reports the
		/// platform actually running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string loadedLevelName;
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config/unity3d/quabeTix Games/Kink");
		public static string dataPath = AppContext.BaseDirectory;
		public static void LoadLevel(string name) { Player.pending = name; }
		public static void Quit() { Player.Quit(); }
		public static void CancelQuit() { Player.cancelled = true; }
		public static void OpenURL(string url) { Player.log.Add("open " + url); }
	}

	public static class Time
	{
		public static float time;
		/// <summary>
		/// Each frame advances time by exactly 1/60 second, whereas Unity measures the real time
		/// between frames.
		/// </summary>
		public static float deltaTime = 1 / 60f;
	}

	public struct Resolution { public int width, height, refreshRate; }

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768, while Unity reports the window's real size.
		/// </summary>
		public static int width = 1024, height = 768;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public static class SystemInfo
	{
		public static string operatingSystem = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
		public static string deviceModel = Environment.MachineName;
		public static string processorType = System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
		public static int processorCount = Environment.ProcessorCount;
		public static string deviceUniqueIdentifier = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
	}

	public enum KeyCode { Escape }
	public struct Touch { public Vector2 position; }

	// Mouse in pixels, origin bottom-left; the start sets the state before each frame.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseButton, mouseButtonDown, mouseButtonUp;
		public static HashSet<string> keysDown = new HashSet<string>();
		public static string typed = string.Empty;
		/// <summary>
		/// Only button 0 is simulated, so any other button always reads false, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseButton; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseButtonUp; }
		public static bool GetKeyDown(string name) { return keysDown.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
		public static Touch GetTouch(int index) { return new Touch { position = new Vector2(mousePosition.x, mousePosition.y) }; }
	}

	// Kept in a file, one "key<TAB>type<TAB>value" line each; read when first used or when file is set.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string path = Path.Combine(Application.persistentDataPath, "prefs");
		public static string file { get { return path; } set { path = value; values = null; } }

		static Dictionary<string, object> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, object>();
			if (File.Exists(path))
				foreach (var line in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(l => l.Length == 3))
					values[line[0]] = line[1] == "i" ? int.Parse(line[2]) : line[1] == "f" ? float.Parse(line[2], System.Globalization.CultureInfo.InvariantCulture) : (object)line[2];
			return values;
		}

		static T Get<T>(string key, T defaultValue) { object v; return Values().TryGetValue(key, out v) && v is T t ? t : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values()[key] = value; }
		public static void SetFloat(string key, float value) { Values()[key] = value; }
		public static void SetString(string key, string value) { Values()[key] = value; }

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, Values().Select(p => p.Key + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" +
				(p.Value is float f ? f.ToString(System.Globalization.CultureInfo.InvariantCulture) : p.Value)));
		}
	}
}
