// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin),
// headless: each control drawn during OnGUI is recorded for the frame (EngineHost.Drawn); the control
// the host clicked returns true, text fields return what the host typed, sliders the value it set.
// A frame with an input event first runs OnGUI for layout, as Unity does.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public static GUIContent none = new GUIContent();

		public GUIContent() { }
		public GUIContent(string text) : this(text, null, "") { }
		public GUIContent(Texture image) : this("", image, "") { }
		public GUIContent(string text, Texture image) : this(text, image, "") { }
		public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
		public GUIContent(Texture image, string tooltip) : this("", image, tooltip) { }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }
		public GUIContent(GUIContent src) : this(src.text, src.image, src.tooltip) { }
	}

	public class GUIStyle
	{
		public string name = "";
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap, richText = true;
		public float fixedWidth, fixedHeight;
		public static GUIStyle none { get { return new GUIStyle(); } }

		public GUIStyle() { }
		/// <summary>
		/// The copy in this stub takes only name, font, fontSize, alignment and wordWrap, so
		/// richText, fixedWidth and fixedHeight return to their defaults; Unity's copy constructor
		/// copies every setting of the other style.
		/// </summary>
		public GUIStyle(GUIStyle other) { name = other.name; font = other.font; fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap; }
		public static implicit operator GUIStyle(string styleName) { return GUI.skin.GetStyle(styleName); }
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle box = Named("box"), label = Named("label"), button = Named("button"), toggle = Named("toggle"), textField = Named("textfield"), textArea = Named("textarea"), window = Named("window");
		public GUIStyle horizontalSlider = Named("horizontalslider"), verticalSlider = Named("verticalslider"), scrollView = Named("scrollview");
		public GUIStyle[] customStyles = new GUIStyle[0];
		static GUIStyle Named(string n) { return new GUIStyle { name = n }; }

		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, label, button, toggle, textField, textArea, window, horizontalSlider, verticalSlider, scrollView })
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			foreach (GUIStyle s in customStyles)
				if (s != null && s.name == styleName) return s;
			return null;
		}
		/// <summary>
		/// A name that no style has gives a new empty style with that name in this stub, unlike
		/// Unity, which logs a warning and returns the skin's error style.
		/// </summary>
		public GUIStyle GetStyle(string styleName) { return FindStyle(styleName) ?? Named(styleName); }
	}

	public sealed class GUILayoutOption
	{
		internal float width = -1f, height = -1f;
	}

	public static class GUI
	{
		static GUISkin defaultSkin = new GUISkin { name = "default" };
		static GUISkin currentSkin;
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static bool enabled = true;
		public static bool changed;
		public static int depth;
		public static string tooltip = "";
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }

		// What the host asked for the next frame, and what this frame drew.
		internal static string clickTarget; internal static int clickNth = 1, clickSeen; internal static bool clicked;
		internal static string typeText; internal static int typeNth = 1, typeSeen;
		internal static float? slideValue; internal static int slideNth = 1, slideSeen;
		internal static List<string> drawn = new List<string>(), lastDrawn = new List<string>();
		static bool layout;
		static Stack<Vector2> offsets = new Stack<Vector2>();

		internal static void Reset()
		{
			currentSkin = null; color = backgroundColor = contentColor = Color.white; enabled = true; changed = false; depth = 0; tooltip = "";
			matrix = Matrix4x4.identity; clickTarget = null; clicked = false; typeText = null; slideValue = null;
			drawn = new List<string>(); lastDrawn = new List<string>(); offsets.Clear();
		}
		internal static void BeginFrame() { drawn = new List<string>(); clickSeen = typeSeen = slideSeen = 0; clicked = false; }
		// As in Unity, a frame's input event reaches OnGUI after a Layout pass, which draws and clicks nothing.
		internal static void Run(MonoBehaviour b)
		{
			if (Event.current.type != EventType.Repaint) {
				Event e = Event.current;
				Event.current = new Event { type = EventType.Layout, mousePosition = e.mousePosition, shift = e.shift, control = e.control, alt = e.alt };
				layout = true;
				Pass(b);
				layout = false;
				Event.current = e;
			}
			Pass(b);
		}
		static void Pass(MonoBehaviour b)
		{
			currentSkin = null; color = Color.white; enabled = true; changed = false; matrix = Matrix4x4.identity;
			offsets.Clear(); GUILayout.Clear();
			Engine.Call(b, "OnGUI");
		}
		internal static void EndFrame()
		{
			lastDrawn = drawn;
			clickTarget = null; typeText = null; slideValue = null;
		}

		static Vector2 Offset() { return offsets.Count > 0 ? offsets.Peek() : Vector2.zero; }
		static string Describe(GUIContent c)
		{
			if (c == null) return "''";
			string s = "'" + c.text + "'";
			if (c.image != null) s = (c.text.Length > 0 ? s + " " : "") + "[" + c.image.name + "]";
			return s;
		}
		// Records a control; returns true when it is the one the host clicked.
		internal static bool Control(string kind, Rect r, GUIContent c, GUIStyle style, bool clickable)
		{
			if (layout) return false;
			Vector2 o = Offset();
			Rect s = new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
			string styleName = style != null ? style.name : "";
			drawn.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1}{2} @({3:0.#}, {4:0.#}, {5:0.#}, {6:0.#}){7}", kind, Describe(c),
				styleName.Length > 0 ? " style=" + styleName : "", s.x, s.y, s.width, s.height, enabled ? "" : " disabled"));
			if (c != null && c.tooltip.Length > 0 && s.Contains(Event.current.mousePosition)) tooltip = c.tooltip;
			if (!clickable || clickTarget == null || !enabled) return false;
			string text = c != null ? c.text : null, tex = c != null && c.image != null ? c.image.name : null;
			if (text != clickTarget && tex != clickTarget && styleName != clickTarget) return false;
			if (++clickSeen != clickNth) return false;
			clickTarget = null;
			clicked = true;
			changed = true;
			Event.current.mousePosition = s.center;
			Event.current.Use();
			return true;
		}
		internal static string Field(string kind, Rect r, string text, GUIStyle style)
		{
			Control(kind, r, new GUIContent(text), style, false);
			if (layout || typeText == null || !enabled || ++typeSeen != typeNth) return text;
			string t = typeText;
			typeText = null;
			changed = true;
			return t;
		}
		internal static float Slider(Rect r, float value, float left, float right, GUIStyle style)
		{
			Control("Slider", r, new GUIContent(value.ToString(CultureInfo.InvariantCulture)), style, false);
			if (layout || slideValue == null || !enabled || ++slideSeen != slideNth) return value;
			float v = Mathf.Clamp(slideValue.Value, Mathf.Min(left, right), Mathf.Max(left, right));
			slideValue = null;
			changed = true;
			return v;
		}
		internal static GUIContent Content(string text) { return new GUIContent(text); }
		internal static GUIContent Content(Texture image) { return new GUIContent(image); }

		public static void Label(Rect position, string text) { Control("Label", position, Content(text), skin.label, false); }
		public static void Label(Rect position, Texture image) { Control("Label", position, Content(image), skin.label, false); }
		public static void Label(Rect position, GUIContent content) { Control("Label", position, content, skin.label, false); }
		public static void Label(Rect position, string text, GUIStyle style) { Control("Label", position, Content(text), style, false); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Control("Label", position, Content(image), style, false); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Control("Label", position, content, style, false); }
		public static void Box(Rect position, string text) { Control("Box", position, Content(text), skin.box, false); }
		public static void Box(Rect position, Texture image) { Control("Box", position, Content(image), skin.box, false); }
		public static void Box(Rect position, GUIContent content) { Control("Box", position, content, skin.box, false); }
		public static void Box(Rect position, string text, GUIStyle style) { Control("Box", position, Content(text), style, false); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Control("Box", position, Content(image), style, false); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Control("Box", position, content, style, false); }
		public static bool Button(Rect position, string text) { return Control("Button", position, Content(text), skin.button, true); }
		public static bool Button(Rect position, Texture image) { return Control("Button", position, Content(image), skin.button, true); }
		public static bool Button(Rect position, GUIContent content) { return Control("Button", position, content, skin.button, true); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Control("Button", position, Content(text), style, true); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Control("Button", position, Content(image), style, true); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Control("Button", position, content, style, true); }
		/// <summary>
		/// Returns true only on the frame the host clicked it in this stub; Unity's RepeatButton
		/// keeps returning true on each frame while the mouse is held on it.
		/// </summary>
		public static bool RepeatButton(Rect position, string text) { return Control("RepeatButton", position, Content(text), skin.button, true); }
		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return Control("RepeatButton", position, Content(text), style, true); }
		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, Content(text), skin.toggle); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, Content(text), style); }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
		{
			return Control(value ? "Toggle(on)" : "Toggle(off)", position, content, style, true) ? !value : value;
		}
		public static int Toolbar(Rect position, int selected, string[] texts)
		{
			for (int i = 0; i < texts.Length; i++)
				if (Control(i == selected ? "Toolbar(on)" : "Toolbar", new Rect(position.x + i * position.width / texts.Length, position.y, position.width / texts.Length, position.height), Content(texts[i]), skin.button, true)) selected = i;
			return selected;
		}
		public static string TextField(Rect position, string text) { return Field("TextField", position, text, skin.textField); }
		public static string TextField(Rect position, string text, int maxLength) { string t = Field("TextField", position, text, skin.textField); return t.Length > maxLength ? t.Substring(0, maxLength) : t; }
		public static string TextField(Rect position, string text, GUIStyle style) { return Field("TextField", position, text, style); }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { string t = Field("TextField", position, text, style); return t.Length > maxLength ? t.Substring(0, maxLength) : t; }
		public static string TextArea(Rect position, string text) { return Field("TextArea", position, text, skin.textArea); }
		/// <summary>
		/// maskChar is ignored: the recorded entry shows the plain password, where Unity draws the
		/// mask character in its place.
		/// </summary>
		public static string PasswordField(Rect position, string password, char maskChar) { return Field("PasswordField", position, password, skin.textField); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return Slider(position, value, leftValue, rightValue, skin.horizontalSlider); }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return Slider(position, value, topValue, bottomValue, skin.verticalSlider); }
		public static void DrawTexture(Rect position, Texture image) { Control("Texture", position, Content(image), null, false); }
		/// <summary>
		/// scaleMode, and in the overloads below alphaBlend and imageAspect, are ignored in this
		/// stub, which only records the texture at the given rect; Unity uses them to fit and blend
		/// the image.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }

		public static void BeginGroup(Rect position) { BeginGroup(position, GUIContent.none, GUIStyle.none); }
		public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position, GUIContent.none, style); }
		public static void BeginGroup(Rect position, string text) { BeginGroup(position, Content(text), GUIStyle.none); }
		public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position, Content(text), style); }
		/// <summary>
		/// Only shifts later controls by the group's position; Unity also clips them to the group's
		/// rect and draws the content in the style, both of which this stub skips.
		/// </summary>
		public static void BeginGroup(Rect position, GUIContent content, GUIStyle style)
		{
			Vector2 o = Offset();
			offsets.Push(new Vector2(o.x + position.x, o.y + position.y));
		}
		public static void EndGroup() { if (offsets.Count > 0) offsets.Pop(); }
		/// <summary>
		/// viewRect is ignored and the scroll position comes back unchanged, since this stub
		/// neither clips nor scrolls; Unity handles scroll input and returns the new position.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Vector2 o = Offset();
			offsets.Push(new Vector2(o.x + position.x - scrollPosition.x, o.y + position.y - scrollPosition.y));
			return scrollPosition;
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return BeginScrollView(position, scrollPosition, viewRect); }
		public static void EndScrollView() { EndGroup(); }
		public static void EndScrollView(bool handleScrollWheel) { EndGroup(); }
	}

	// Automatic layout: controls are placed one under the other (or side by side in a horizontal group),
	// 20 pixels high unless an option says otherwise, so that each recorded control has a plausible rect.
	public static class GUILayout
	{
		class Group { public Rect area; public bool horizontal; public float x, y, maxW, maxH; }
		static Stack<Group> groups = new Stack<Group>();

		internal static void Clear() { groups.Clear(); }
		static Group Top()
		{
			if (groups.Count == 0) groups.Push(new Group { area = new Rect(0, 0, Screen.width, Screen.height) });
			return groups.Peek();
		}
		static Rect Next(GUILayoutOption[] options, float defaultWidth, float defaultHeight)
		{
			Group g = Top();
			float w = -1f, h = -1f;
			if (options != null) foreach (GUILayoutOption o in options) { if (o.width >= 0f) w = o.width; if (o.height >= 0f) h = o.height; }
			if (w < 0f) w = g.horizontal ? defaultWidth : Mathf.Max(0f, g.area.xMax - g.x);
			if (h < 0f) h = defaultHeight;
			Rect r = new Rect(g.x, g.y, w, h);
			if (g.horizontal) { g.x += w; g.maxH = Mathf.Max(g.maxH, h); } else { g.y += h; g.maxW = Mathf.Max(g.maxW, w); }
			return r;
		}
		static void Begin(bool horizontal, Rect? area)
		{
			Group p = Top();
			Rect a = area ?? new Rect(p.x, p.y, Mathf.Max(0f, p.area.xMax - p.x), 0f);
			groups.Push(new Group { area = a, horizontal = horizontal, x = a.x, y = a.y });
		}
		static void End(bool advance)
		{
			if (groups.Count == 0) return;
			Group g = groups.Pop();
			if (!advance) return;
			float w = g.horizontal ? g.x - g.area.x : g.maxW, h = g.horizontal ? g.maxH : g.y - g.area.y;
			Next(new[] { Width(w), Height(h) }, w, h);
		}
		static float TextWidth(string text) { return Mathf.Max(20f, 8f * (text ?? "").Length); }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption { width = width }; }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption { height = height }; }

		public static void Label(string text, params GUILayoutOption[] options) { Label(GUI.Content(text), GUI.skin.label, options); }
		public static void Label(Texture image, params GUILayoutOption[] options) { Label(GUI.Content(image), GUI.skin.label, options); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { Label(content, GUI.skin.label, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(GUI.Content(text), style, options); }
		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { Label(GUI.Content(image), style, options); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Control("Label", Next(options, TextWidth(content.text), 20f), content, style, false); }
		public static void Box(string text, params GUILayoutOption[] options) { Box(GUI.Content(text), GUI.skin.box, options); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Box(GUI.Content(text), style, options); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Control("Box", Next(options, TextWidth(content.text), 20f), content, style, false); }
		public static bool Button(string text, params GUILayoutOption[] options) { return Button(GUI.Content(text), GUI.skin.button, options); }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return Button(GUI.Content(image), GUI.skin.button, options); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return Button(content, GUI.skin.button, options); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(GUI.Content(text), style, options); }
		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return Button(GUI.Content(image), style, options); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Control("Button", Next(options, TextWidth(content.text), 20f), content, style, true); }
		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return GUI.Control("RepeatButton", Next(options, TextWidth(text), 20f), GUI.Content(text), GUI.skin.button, true); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return Toggle(value, GUI.Content(text), GUI.skin.toggle, options); }
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return Toggle(value, GUI.Content(text), style, options); }
		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Toggle(Next(options, TextWidth(content.text) + 20f, 20f), value, content, style); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field("TextField", Next(options, 100f, 20f), text, GUI.skin.textField); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { string t = TextField(text, options); return t.Length > maxLength ? t.Substring(0, maxLength) : t; }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Field("TextField", Next(options, 100f, 20f), text, style); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Field("TextArea", Next(options, 100f, 60f), text, GUI.skin.textArea); }
		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return GUI.Field("PasswordField", Next(options, 100f, 20f), password, GUI.skin.textField); }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return GUI.Slider(Next(options, 100f, 20f), value, leftValue, rightValue, GUI.skin.horizontalSlider); }
		public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options) { return GUI.Slider(Next(options, 20f, 100f), value, topValue, bottomValue, GUI.skin.verticalSlider); }
		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return GUI.Toolbar(Next(options, 100f * texts.Length, 20f), selected, texts); }

		public static void Space(float pixels) { Next(new[] { Width(pixels), Height(pixels) }, pixels, pixels); }
		/// <summary>
		/// Empty in this stub, so it takes no room; in Unity it expands to fill the spare space of
		/// its group.
		/// </summary>
		public static void FlexibleSpace() { }
		/// <summary>
		/// The style and options of a group are ignored here; Unity draws the style as the group's
		/// background and applies the options to its size.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true, null); }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { Begin(true, null); }
		public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) { Begin(true, null); }
		public static void EndHorizontal() { End(true); }
		public static void BeginVertical(params GUILayoutOption[] options) { Begin(false, null); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { Begin(false, null); }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { Begin(false, null); }
		public static void EndVertical() { End(true); }
		public static void BeginArea(Rect screenRect) { Begin(false, screenRect); }
		public static void BeginArea(Rect screenRect, string text) { Begin(false, screenRect); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { Begin(false, screenRect); }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { Begin(false, screenRect); }
		public static void EndArea() { End(false); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { Begin(false, null); return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { Begin(false, null); return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { Begin(false, null); return scrollPosition; }
		public static void EndScrollView() { End(true); }
	}
}
