// Stand-in for the Unity player's host side (headless): what GameHost and the tests call to register
// scenes and prefabs, run frames on the virtual clock, set input, and the typed-command console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static string CompanyName = "Harbor Pixel Works Ltd";
		public static string ProductName = "DungeonGate";
		public static string PrefsFile = DefaultPrefsFile();
		public static readonly List<string> OpenedUrls = new List<string>();

		static string DefaultPrefsFile()
		{
			return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CompanyName), ProductName), "playerprefs.txt");
		}

		// A fresh engine: no objects, scenes, resources, input, time; PlayerPrefs re-read from PrefsFile.
		public static void Reset() { Engine.Reset(); OpenedUrls.Clear(); }
		public static void RegisterScene(string sceneName, Action create) { Engine.scenes[sceneName] = create; }
		public static ICollection<string> Scenes { get { return Engine.scenes.Keys; } }
		// A GameObject registered here becomes a prefab: outside the scene, no life cycle; Instantiate gives live copies.
		public static void RegisterResource(string path, Object asset)
		{
			if (asset is GameObject) ((GameObject)asset).asset = true;
			Engine.resources[path] = asset;
		}
		// An empty prefab object to build with AddComponent (its components don't wake), registered under path.
		public static GameObject NewPrefab(string path)
		{
			GameObject g = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { asset = true };
			Engine.resources[path] = g;
			return g;
		}
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		public static void Frame() { Engine.Frame(); }
		public static void Frames(int n) { for (int i = 0; i < n && !Quit; i++) Engine.Frame(); }
		// Frames until that much time has passed (unscaled, so that a paused game does not hang the host).
		public static void Wait(float seconds)
		{
			double end = Time.realClock + seconds - 1e-4;
			while (Time.realClock < end && !Quit) Engine.Frame();
		}

		public static bool Quit { get { return Engine.quit; } set { Engine.quit = value; } }
		// The editor out of play mode, where editor-only code runs (the context-menu jobs).
		public static bool EditMode { get { return Engine.editMode; } set { Engine.editMode = value; } }
		public static int ExceptionCount { get { return Engine.exceptions; } }
		public static int ErrorCount { get { return Engine.errors + Debug.errorCount; } }
		public static List<string> Drawn { get { return GUI.lastDrawn; } }
		public static bool Clicked { get { return GUI.clicked; } }

		public static void PressKey(KeyCode key) { Input.Press(key); }
		public static void HoldKey(KeyCode key) { Input.Hold(key); }
		public static void ReleaseKey(KeyCode key) { Input.Release(key); }
		public static void PressMouse(int button) { Input.Press(KeyCode.Mouse0 + button); }
		public static void SetMouseButton(int button, bool down) { if (down) Input.Hold(KeyCode.Mouse0 + button); else Input.Release(KeyCode.Mouse0 + button); }
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		// The next frame: the nth control drawn with this text, texture name or style name is clicked.
		public static void Click(string text, int nth = 1) { GUI.clickTarget = text; GUI.clickNth = nth; Input.clickNext = true; }
		// The next frame: the nth text field drawn returns this text.
		public static void Type(string text, int nth = 1) { GUI.typeText = text; GUI.typeNth = nth; }
		// The next frame: the nth slider drawn returns this value.
		public static void Slide(float value, int nth = 1) { GUI.slideValue = value; GUI.slideNth = nth; }
		// OnMouseEnter/Down/Up/Exit/Over sent to the named object's behaviours; false if it is not there.
		public static bool SendMouse(string objectName, string eventName)
		{
			GameObject g = GameObject.Find(objectName);
			if (g == null) return false;
			g.SendMessage("OnMouse" + eventName, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		const string Help = "commands: frame [N] | wait SECONDS | click [#N] TEXT | type [N] TEXT | slider [N] VALUE | key NAME | hold NAME | release NAME | "
			+ "mouse N | cursor X Y | axis NAME VALUE | send OBJECT Enter|Down|Up|Exit|Over | draw | level | load SCENE | find NAME | quit | help";

		// One typed command a line until Quit or the end of the input.
		public static void RunConsole(TextReader input, TextWriter output)
		{
			string line;
			while (!Quit && (line = input.ReadLine()) != null) {
				line = line.Trim();
				if (line.Length == 0) continue;
				int sp = line.IndexOf(' ');
				string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant(), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
				int before = ExceptionCount + ErrorCount;
				try {
					output.WriteLine(Command(cmd, arg, output));
				} catch (Exception e) {
					output.WriteLine("error: " + e.Message);
				}
				if (ExceptionCount + ErrorCount > before) output.WriteLine("(" + (ExceptionCount + ErrorCount - before) + " new errors in the log)");
			}
			output.Flush();
		}

		static int Nth(ref string arg, bool hash)
		{
			int sp = arg.IndexOf(' '), n;
			if (sp < 0) return 1;
			string first = arg.Substring(0, sp);
			if (hash && !first.StartsWith("#")) return 1;
			if (!int.TryParse(hash ? first.Substring(1) : first, out n)) return 1;
			arg = arg.Substring(sp + 1).Trim();
			return n;
		}
		static string Status() { return string.Format(CultureInfo.InvariantCulture, "frame {0}, time {1:0.00}s", Time.frameCount, Time.time); }
		static string DrawnText() { return Drawn.Count == 0 ? "(nothing drawn)" : string.Join(Environment.NewLine, Drawn.ToArray()); }

		static string Command(string cmd, string arg, TextWriter output)
		{
			switch (cmd) {
				case "frame":
					Frames(arg.Length > 0 ? int.Parse(arg, CultureInfo.InvariantCulture) : 1);
					return "ok, " + Status();
				case "wait":
					Wait(float.Parse(arg, CultureInfo.InvariantCulture));
					return "ok, " + Status();
				case "click": {
					int n = Nth(ref arg, true);
					Click(arg, n);
					Frame();
					return DrawnText() + Environment.NewLine + (Clicked ? "clicked '" + arg + "'" : "no control '" + arg + "' was drawn") + ", " + Status();
				}
				case "type": {
					int n = Nth(ref arg, false);
					Type(arg, n);
					Frame();
					return "typed '" + arg + "' into text field " + n + ", " + Status();
				}
				case "slider": {
					int n = Nth(ref arg, false);
					Slide(float.Parse(arg, CultureInfo.InvariantCulture), n);
					Frame();
					return "slider " + n + " set to " + arg + ", " + Status();
				}
				case "key": PressKey(Input.ToKeyCode(arg)); Frame(); return "pressed " + Input.ToKeyCode(arg) + ", " + Status();
				case "hold": HoldKey(Input.ToKeyCode(arg)); return "holding " + Input.ToKeyCode(arg);
				case "release": ReleaseKey(Input.ToKeyCode(arg)); return "released " + Input.ToKeyCode(arg);
				case "mouse": PressMouse(int.Parse(arg, CultureInfo.InvariantCulture)); Frame(); return "pressed mouse " + arg + ", " + Status();
				case "cursor": {
					string[] xy = arg.Split(' ');
					SetMousePosition(new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f));
					Frame();
					return "cursor at " + Input.mousePosition + ", " + Status();
				}
				case "axis": {
					int sp = arg.LastIndexOf(' ');
					SetAxis(arg.Substring(0, sp), float.Parse(arg.Substring(sp + 1), CultureInfo.InvariantCulture));
					return "axis " + arg;
				}
				case "send": {
					int sp = arg.LastIndexOf(' ');
					string ev = arg.Substring(sp + 1);
					ev = char.ToUpperInvariant(ev[0]) + ev.Substring(1).ToLowerInvariant();
					return SendMouse(arg.Substring(0, sp), ev) ? "sent OnMouse" + ev + " to " + arg.Substring(0, sp) : "no object " + arg.Substring(0, sp);
				}
				case "draw": return DrawnText();
				case "level": return "level " + Application.loadedLevelName + " (" + Application.loadedLevel + ")";
				case "load": LoadLevel(arg); return "loaded " + Application.loadedLevelName + " (" + Application.loadedLevel + ")";
				case "find": {
					GameObject g = GameObject.Find(arg);
					return g != null ? arg + " found at " + g.transform.position : "no object " + arg;
				}
				case "quit": Quit = true; return "bye";
				case "help": return Help;
				default: return "unknown command '" + cmd + "' (help lists them)";
			}
		}
	}
}
