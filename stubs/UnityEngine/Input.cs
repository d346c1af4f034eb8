// Stand-in for the Unity engine's Input, KeyCode, Event and EventType (headless): the state is set by
// the host (EngineHost.PressKey, HoldKey, SetAxis, SetMouseButton ...) and read by the game each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47, Alpha0 = 48, Alpha1 = 49,
		Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91,
		Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96, A = 97, B = 98, C = 99,
		D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107,
		L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115,
		T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122, Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
		Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
		KeypadEquals = 272, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
		PageUp = 280, PageDown = 281, F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287,
		F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295,
		F15 = 296, Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
		AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319, Mouse0 = 323, Mouse1 = 324,
		Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329, JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332,
		JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339, JoystickButton10 = 340,
		JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343, JoystickButton14 = 344, JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347, JoystickButton18 = 348,
		JoystickButton19 = 349
	}

	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
		Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12
	}

	public sealed class Event
	{
		/// <summary>
		/// Unity sets Event.current only during OnGUI and gives one event per key or mouse change.
		/// This stub keeps a non-null Event.current at all times and builds one event per frame in
		/// BeginFrame. If several keys go down in the same frame, only the last shows in keyCode,
		/// and a host click replaces it with a MouseUp.
		/// </summary>
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		public int button;
		public int clickCount;
		public char character;
		public bool shift, control, alt;
		public Vector2 mousePosition;

		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; } }
		public void Use() { type = EventType.Used; }
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static HashSet<KeyCode> pressNext = new HashSet<KeyCode>(), holdNext = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static bool clickNext;
		public static Vector3 mousePosition;
		public static string inputString = "";

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); pressNext.Clear(); holdNext.Clear(); releaseNext.Clear(); pressed.Clear();
			axes.Clear(); clickNext = false; mousePosition = Vector3.zero; inputString = "";
			Event.current = new Event();
		}
		internal static void Press(KeyCode k) { pressNext.Add(k); }
		internal static void Hold(KeyCode k) { holdNext.Add(k); }
		internal static void Release(KeyCode k) { releaseNext.Add(k); }

		// Keys pressed by the host go down this frame and up the next; held keys stay down until released.
		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			foreach (KeyCode k in pressed) { held.Remove(k); up.Add(k); }
			pressed.Clear();
			foreach (KeyCode k in releaseNext) if (held.Remove(k)) up.Add(k);
			foreach (KeyCode k in holdNext) if (held.Add(k)) down.Add(k);
			foreach (KeyCode k in pressNext) if (held.Add(k)) { down.Add(k); pressed.Add(k); }
			releaseNext.Clear(); holdNext.Clear(); pressNext.Clear();
			inputString = "";
			Event e = new Event { mousePosition = new Vector2(mousePosition.x, Screen.height - mousePosition.y) };
			foreach (KeyCode k in up)
				if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6) { e.type = EventType.MouseUp; e.button = k - KeyCode.Mouse0; e.clickCount = 1; }
			foreach (KeyCode k in down) {
				if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6) { e.type = EventType.MouseDown; e.button = k - KeyCode.Mouse0; e.clickCount = 1; }
				else { e.type = EventType.KeyDown; e.keyCode = k; if ((int)k >= 32 && (int)k < 127) e.character = (char)k; }
				// The character is the key code's own value, so letters stay lowercase and shift
				// is never applied, unlike Unity's inputString, which carries the characters as
				// typed.
				if (e.character != 0) inputString += e.character;
			}
			if (clickNext) { e.type = EventType.MouseUp; e.button = 0; e.clickCount = 1; }
			clickNext = false;
			e.shift = held.Contains(KeyCode.LeftShift) || held.Contains(KeyCode.RightShift);
			e.control = held.Contains(KeyCode.LeftControl) || held.Contains(KeyCode.RightControl);
			e.alt = held.Contains(KeyCode.LeftAlt) || held.Contains(KeyCode.RightAlt);
			Event.current = e;
		}
		internal static void EndFrame() { Event.current = new Event { mousePosition = Event.current.mousePosition }; }

		// Unity's key names: "a", "1", "space", "left shift", "up", "[1]", "f1", "mouse 0" ...
		public static KeyCode ToKeyCode(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			if (n.Length == 3 && n[0] == '[' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
			switch (n) {
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": case "return": return KeyCode.Return;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "esc": return KeyCode.Escape;
			}
			if (n.StartsWith("joystick button ")) n = "joystickbutton" + n.Substring(16);
			KeyCode k;
			if (Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(ToKeyCode(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(ToKeyCode(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(ToKeyCode(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		// An axis the host set; else "Horizontal"/"Vertical" from the arrow and WASD keys, as Unity's defaults.
		public static float GetAxis(string axisName)
		{
			float v;
			if (axes.TryGetValue(axisName, out v)) return v;
			if (axisName == "Horizontal") return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
			if (axisName == "Vertical") return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
			return 0f;
		}
		static float Pair(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1f : 0f; }
		/// <summary>
		/// Unity zeroes axes and buttons for one frame only. Here the host-set axes are removed for
		/// good, and held keys stay up until the host holds or presses them again.
		/// </summary>
		public static void ResetInputAxes() { axes.Clear(); held.Clear(); down.Clear(); up.Clear(); pressed.Clear(); }
	}
}
