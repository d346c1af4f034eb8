// Stand-in for the Unity engine's Application, AsyncOperation, PlayerPrefs and Resources (headless):
// levels are the scenes the host registered (EngineHost.RegisterScene), the index is a scene name's
// leading number; PlayerPrefs live in a plain file; Resources.Load returns what the host registered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public int priority;
		public bool allowSceneActivation = true;
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static int levelCount { get { return Engine.scenes.Count; } }
		public static bool isLoadingLevel { get { return Engine.pendingLevel != null; } }
		public static string companyName { get { return EngineHost.CompanyName; } }
		public static string productName { get { return EngineHost.ProductName; } }
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).Replace("Roaming", "LocalLow") + "\\" + companyName + "\\" + productName;
				System.IO.Directory.CreateDirectory(path);
				return path;
			}
		}
		public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + "/" + productName + "_Data"; } }
		/// <summary>
		/// Fixed in this stub whatever machine runs it, unlike Unity, which reports the platform
		/// the player was built for.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		// A player unless the host stands in for the editor out of play mode (EngineHost.EditMode).
		public static bool isEditor { get { return Engine.editMode; } }
		public static bool isPlaying { get { return !Engine.editMode; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		// Loading happens at the end of the current frame, as in Unity.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void LoadLevel(int index) { LoadLevel(Name(index)); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.pendingLevel = name;
			Engine.pendingOp = op;
			return op;
		}
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Name(index)); }
		static string Name(int index)
		{
			string name = Engine.LevelName(index);
			if (name == null) Engine.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
			// Unity logs this error and loads nothing; this stub still queues a level named by the
			// index's digits, so at the end of the frame the scene's objects are destroyed and
			// loadedLevelName becomes that text.
			return name ?? index.ToString(CultureInfo.InvariantCulture);
		}
		public static void Quit() { Engine.quit = true; }
		/// <summary>
		/// Opens nothing, unlike Unity, which hands the address to the system; it only prints the
		/// address and adds it to EngineHost.OpenedUrls.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); EngineHost.OpenedUrls.Add(url); }
	}

	// key=type:value lines in EngineHost.PrefsFile, read on first use and written on every change.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> cache;

		static Dictionary<string, string> Prefs()
		{
			if (cache != null) return cache;
			cache = new Dictionary<string, string>();
			if (File.Exists(EngineHost.PrefsFile))
				foreach (string line in File.ReadAllLines(EngineHost.PrefsFile)) {
					int eq = line.IndexOf('=');
					if (eq > 0) cache[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
				}
			return cache;
		}
		static string Get(string key, string type)
		{
			string v;
			return Prefs().TryGetValue(key, out v) && v.StartsWith(type + ":") ? v.Substring(type.Length + 1) : null;
		}
		/// <summary>
		/// Rewrites the whole file on every Set, unlike Unity, which keeps changes in memory until
		/// Save or quit.
		/// </summary>
		static void Set(string key, string type, string value) { Prefs()[key] = type + ":" + value; Save(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in Prefs()) lines.Add(Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value));
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(EngineHost.PrefsFile)));
			File.WriteAllLines(EngineHost.PrefsFile, lines.ToArray());
		}
		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "float"); return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
	}

	public static class Resources
	{
		// What the host registered under that path, else a blank placeholder texture named by the path.
		public static Object Load(string path)
		{
			Object o;
			if (Engine.resources.TryGetValue(path, out o) && o) return o;
			// Unity returns null for a path with nothing under it; this stub stores a 1×1 texture
			// there instead, so later loads of that path get the same texture and a typed Load for
			// a non-texture type gives null.
			return Engine.resources[path] = new Texture2D(1, 1) { name = path };
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object[] LoadAll(string path)
		{
			List<Object> list = new List<Object>();
			foreach (KeyValuePair<string, Object> p in Engine.resources)
				if (p.Key.StartsWith(path.TrimEnd('/') + "/") && !(p.Value is Texture2D && p.Value.name == p.Key)) list.Add(p.Value);
			return list.ToArray();
		}
		public static Object[] LoadAll(string path, Type systemTypeInstance) { return Array.FindAll(LoadAll(path), o => systemTypeInstance.IsInstanceOfType(o)); }
	}
}
