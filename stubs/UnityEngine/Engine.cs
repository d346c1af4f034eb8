// Stand-in for the Unity engine's player loop (headless): the virtual clock (Time), the life cycle of
// MonoBehaviours in Unity's order, coroutines, Invoke, messages by reflection, Destroy at the end of the
// frame, Instantiate and level loading. The host drives it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	public static class Time
	{
		internal static double clock, realClock, levelStart;
		internal static float delta;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		public static int frameCount;

		public static float time { get { return (float)clock; } }
		public static float deltaTime { get { return delta; } }
		/// <summary>
		/// No smoothing, unlike Unity: always equal to deltaTime.
		/// </summary>
		public static float smoothDeltaTime { get { return delta; } }
		public static float unscaledDeltaTime { get { return fixedDeltaTime; } }
		public static float fixedTime { get { return (float)clock; } }
		public static float timeSinceLevelLoad { get { return (float)(clock - levelStart); } }
		public static float realtimeSinceStartup { get { return (float)realClock; } }
	}

	internal static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public double at; public float rate; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Transform> placed = new List<Transform>();	// copies whose overlaps wait for the physics step
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static List<MonoBehaviour> sceneAwake;	// not null while a scene is being created
		internal static string pendingLevel;
		internal static AsyncOperation pendingOp;
		internal static bool quit;
		internal static bool editMode;
		internal static int exceptions, errors;
		static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		const double Eps = 1e-4;

		internal static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); placed.Clear();
			scenes.Clear(); resources.Clear(); sceneAwake = null; pendingLevel = null; pendingOp = null;
			quit = false; editMode = false; exceptions = 0; errors = 0; Debug.errorCount = 0;
			Screen.SetResolution(1024, 768, false); Graphics.lastSource = null; Graphics.lastMaterial = null;
			Time.clock = Time.realClock = Time.levelStart = 0; Time.delta = 0f; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.frameCount = 0;
			Application.loadedLevel = -1; Application.loadedLevelName = "";
			Application.systemLanguage = SystemLanguage.English; Application.runInBackground = false; Application.targetFrameRate = -1;
			Input.Reset(); GUI.Reset(); PlayerPrefs.cache = null; Physics.Reset();
		}

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			exceptions++;
			List<string> lines = new List<string>(e.ToString().Split('\n'));
			lines.RemoveAll(l => l.Contains("System.Reflection.") || l.Contains("(wrapper managed-to-native)"));
			Console.Error.WriteLine("Exception: " + string.Join("\n", lines.ToArray()).TrimEnd());
		}
		internal static void LogError(string message)
		{
			errors++;
			Console.Error.WriteLine("Error: " + message);
		}

		internal static Type FindType(string name)
		{
			Type t;
			if (typeCache.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				try {
					t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				} catch (Exception) { t = null; }
				if (t != null) break;
			}
			return typeCache[name] = t;
		}

		// An array of the asked type (as Unity returns), so that callers may cast it to that type's array.
		internal static Array Typed<T>(List<T> items, Type type)
		{
			Array a = Array.CreateInstance(typeof(T).IsAssignableFrom(type) ? type : typeof(T), items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
			return a;
		}

		// All the game objects below (and including) g, parents first.
		internal static List<GameObject> Tree(GameObject g)
		{
			List<GameObject> list = new List<GameObject> { g };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform c in list[i].transform.children) list.Add(c.gameObject);
			return list;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
			return list;
		}
		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.owner.activeInHierarchy; }

		// ---- life cycle ----
		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || c.owner.asset) return;
			if (sceneAwake != null) sceneAwake.Add(b);
			else if (c.owner.activeInHierarchy) Wake(b);
		}
		static void Wake(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
			if (Runs(b)) Call(b, "OnEnable");
		}
		internal static void ActivationChanged(GameObject g, bool nowActive)
		{
			foreach (Component c in g.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				if (nowActive) {
					if (!b.awoken) Wake(b);
					else if (b.enabled) Call(b, "OnEnable");
				} else {
					if (b.awoken && b.enabled) Call(b, "OnDisable");
					foreach (Coroutine co in coroutines) if (co.owner == b) co.done = true;
				}
			}
		}

		// ---- reflection ----
		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && list.Find(x => x.GetBaseDefinition() == m.GetBaseDefinition()) == null)
						list.Add(m);
			return methodCache[key] = list.ToArray();
		}
		// A value goes to the overload taking it; no value (null) to the one without a parameter first. A method
		// without a parameter ignores a value only where no overload of its name takes one of another type.
		static MethodInfo Fitting(MethodInfo[] methods, object value, bool hasValue)
		{
			foreach (MethodInfo m in methods) {
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 1 && hasValue && value != null && p[0].ParameterType.IsInstanceOfType(value)) return m;
			}
			foreach (MethodInfo m in methods)
				if (m.GetParameters().Length == 0 && (value == null || Array.TrueForAll(methods, x => x.GetParameters().Length == 0))) return m;
			foreach (MethodInfo m in methods) {
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 1 && hasValue && value == null && !p[0].ParameterType.IsValueType) return m;
			}
			return null;
		}
		static object Invoke(MonoBehaviour b, MethodInfo m, object value)
		{
			try {
				return m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { value } : null);
			} catch (Exception e) {
				LogException(e);
				return null;
			}
		}
		// An image effect on an enabled camera processes the camera's frame: OnRenderImage(source, destination).
		static void RenderImage(MonoBehaviour b)
		{
			MethodInfo m = b.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Camera camera = m == null ? null : (Camera)b.GetComponent(typeof(Camera));
			if (camera == null || !camera.enabled) return;
			try {
				m.Invoke(b, new object[] { new RenderTexture(Screen.width, Screen.height, 24), camera.targetTexture });
			} catch (Exception e) {
				LogException(e);
			}
		}
		// Calls a life-cycle method if the behaviour has one; an IEnumerator result runs as a coroutine.
		internal static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = Fitting(Methods(b.GetType(), name), null, false);
			if (m == null) return;
			Physics.holding++;
			object r = Invoke(b, m, null);
			Physics.holding--;
			Physics.Release();
			if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, name);
		}
		internal static object CallWith(MonoBehaviour b, string name, object value, bool hasValue)
		{
			MethodInfo m = Fitting(Methods(b.GetType(), name), value, hasValue);
			if (m == null) {
				if (Methods(b.GetType(), name).Length > 0) LogError("Failed to call function " + name + " of class " + b.GetType().Name);
				return null;
			}
			return Invoke(b, m, value);
		}
		// SendMessage: every MonoBehaviour of the object with a fitting method (enabled or not); true if any.
		internal static bool Send(GameObject g, string name, object value)
		{
			if (g == null || !g.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in g.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed || Fitting(Methods(b.GetType(), name), value, true) == null) continue;
				any = true;
				object r = CallWith(b, name, value, true);
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, name);
			}
			return any;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
			// Unity logs an error when the object is inactive; this stub returns an already
			// finished coroutine without any log.
			if (routine == null || owner.destroyed || !owner.owner.activeInHierarchy) { c.done = true; return c; }
			coroutines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			Physics.holding++;
			try {
				if (!c.routine.MoveNext()) { c.done = true; return; }
			} catch (Exception e) {
				LogException(e);
				c.done = true;
				return;
			} finally {
				Physics.holding--;
				Physics.Release();
			}
			object y = c.routine.Current;
			if (y is IEnumerator) y = StartCoroutine(c.owner, (IEnumerator)y, null);
			c.resumeAt = (float)(Time.clock + (y is WaitForSeconds ? ((WaitForSeconds)y).seconds : 0f));
			c.waitFor = y;
			c.frame = Time.frameCount;
		}
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object y = c.waitFor;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || c.frame >= Time.frameCount) return false;
			if (y is WaitForSeconds) return Time.clock + Eps >= c.resumeAt;
			if (y is Coroutine) return ((Coroutine)y).done;
			if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
			return true;
		}
		// Waits resume by the time they are due (a yield other than WaitForSeconds is due when it was made).
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.OrderBy(x => x.resumeAt).ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.owner.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray()) {
				if (!invokes.Contains(i) || Time.clock + Eps < i.at) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.rate < 0f) invokes.Remove(i); else i.at += Math.Max(i.rate, 0.0001f);
				if (i.owner.owner.activeInHierarchy) Call(i.owner, i.method);
			}
		}

		// ---- the frame ----
		internal static void Frame()
		{
			Time.frameCount++;
			// realtimeSinceStartup advances by fixedDeltaTime each frame, not by wall-clock time
			// as in Unity, so it ignores timeScale but tells nothing about real elapsed time.
			Time.realClock += Time.fixedDeltaTime;
			Time.delta = Time.fixedDeltaTime * Time.timeScale;
			Time.clock += Time.delta;
			Input.BeginFrame();
			// A UnityScript behaviour's code outside functions (its Main) runs once, before its Start.
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.awoken && Runs(b)) { b.started = true; Call(b, "Main"); Call(b, "Start"); }
			// Exactly one FixedUpdate per frame, even when timeScale is 0 or not 1, unlike Unity,
			// which runs as many fixed steps as the scaled time since the last frame covers (none
			// while paused).
			foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) Call(b, "FixedUpdate");
			// The physics step: new copies meet what they overlap where they then stand.
			Transform[] step = placed.ToArray();
			placed.Clear();
			foreach (Transform t in step) Physics.CheckTriggers(t);
			foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) Call(b, "Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) Call(b, "LateUpdate");
			GUI.BeginFrame();
			foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) GUI.Run(b);
			GUI.EndFrame();
			foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) RenderImage(b);
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (Time.clock + Eps >= d.Value) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			if (pendingLevel != null) {
				string level = pendingLevel;
				AsyncOperation op = pendingOp;
				pendingLevel = null; pendingOp = null;
				LoadLevel(level);
				// An asynchronous load finishes in the frame that asked for it, jumping from
				// progress 0 to 1, unlike Unity, which loads over later frames;
				// allowSceneActivation is not read here.
				if (op != null) { op.isDone = true; op.progress = 1f; }
			}
			Input.EndFrame();
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (obj is Transform) { LogError("Destroying the transform component is not allowed."); return; }
			if (go != null) {
				List<GameObject> tree = Tree(go);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray()) Destroyed(c);
				foreach (GameObject g in tree) g.OnDestroyed();
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			} else if (obj is Component) {
				Destroyed((Component)obj);
				((Component)obj).owner.components.Remove((Component)obj);
			} else obj.OnDestroyed();
		}
		static void Destroyed(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.awoken) {
				if (b.enabled && b.owner.activeInHierarchy) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
			c.OnDestroyed();
			coroutines.RemoveAll(co => co.owner == c);
			invokes.RemoveAll(i => i.owner == c);
		}

		// ---- levels ----
		internal static int LevelIndex(string name)
		{
			int n = 0, i = 0;
			while (i < name.Length && char.IsDigit(name[i])) n = n * 10 + (name[i++] - '0');
			return i > 0 ? n : -1;
		}
		internal static string LevelName(int index)
		{
			foreach (string s in scenes.Keys) if (LevelIndex(s) == index) return s;
			return null;
		}
		internal static void LoadLevel(string name)
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && !g.asset && g.transform.parent == null && !g.keep) DestroyNow(g);
			destroyQueue.RemoveAll(d => d.Key.destroyed);
			Application.loadedLevelName = name;
			Application.loadedLevel = LevelIndex(name);
			Time.levelStart = Time.clock;
			Action create;
			if (scenes.TryGetValue(name, out create)) {
				List<MonoBehaviour> awake = sceneAwake = new List<MonoBehaviour>();
				try { create(); } catch (Exception e) { LogException(e); }
				sceneAwake = null;
				foreach (MonoBehaviour b in awake)
					if (!b.destroyed && b.owner.activeInHierarchy) Wake(b);
			}
			foreach (MonoBehaviour b in Behaviours())
				if (Methods(b.GetType(), "OnLevelWasLoaded").Length > 0) CallWith(b, "OnLevelWasLoaded", Application.loadedLevel, true);
		}

		// ---- Instantiate ----
		internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).owner : null);
			if (src == null) {
				// Every field of the original is copied, private and non-serialized ones included,
				// unlike Unity, which copies only serialized fields and leaves the others at their
				// defaults.
				Object clone = (Object)FormatterServices.GetUninitializedObject(original.GetType());
				foreach (FieldInfo f in Fields(original.GetType(), true)) f.SetValue(clone, f.GetValue(original));
				clone.Renumber();
				clone.name = original.name + "(Clone)";
				return clone;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Transform> order = new List<Transform>();
			GameObject copy = CloneTree(src, null, map, order);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform))
					foreach (FieldInfo f in Fields(pair.Key.GetType(), pair.Key.GetType().Namespace == "UnityEngine"))
						f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map, 0));
			copy.name = src.name + "(Clone)";
			Transform t = copy.transform;
			t.SetLocal(position ?? src.transform.position, rotation ?? src.transform.rotation, src.transform.lossyScale);
			foreach (Transform x in order)
				foreach (Component c in x.owner.components.ToArray())
					if (!c.destroyed) Added(c);
			if (!copy.destroyed) placed.Add(t);
			return original is GameObject ? copy : (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Transform> order)
		{
			GameObject g = new GameObject(src.name);
			map[src] = g;
			map[src.transform] = g.transform;
			g.tag = src.tag; g.layer = src.layer; g.activeSelfFlag = src.activeSelfFlag;
			if (parent != null) { g.transform.SetParent(parent, false); }
			g.transform.SetLocal(src.transform.localPosition, src.transform.localRotation, src.transform.localScale);
			order.Add(g.transform);
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.owner = g;
				if (c is Behaviour) ((Behaviour)n).SetEnabledQuietly(((Behaviour)c).enabled);
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
				if (!child.destroyed) CloneTree(child.owner, g.transform, map, order);
			return g;
		}
		// The fields Instantiate copies: the serialized ones of game classes (public or [SerializeField], not
		// [NonSerialized]); every field of the engine's own component types below Component.
		static List<FieldInfo> Fields(Type type, bool all)
		{
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (all || (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) list.Add(f);
			return list;
		}
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || depth > 8) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type type = v.GetType();
			if (type.IsArray) {
				Array a = (Array)((Array)v).Clone();
				if (a.Rank == 1) for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)Activator.CreateInstance(type);
				foreach (object o in (IList)v) l.Add(CopyValue(o, map, depth + 1));
				return l;
			}
			// A public field whose type comes from System, other than arrays and List, such as a
			// Dictionary, ends up sharing the original's object, whereas Unity, which does not
			// serialize such fields, leaves the copy with its own initial value.
			if (!type.IsSerializable || typeof(Delegate).IsAssignableFrom(type) || type.Namespace != null && type.Namespace.StartsWith("System")) return v;
			object n = type.IsValueType || type.GetConstructor(Type.EmptyTypes) == null ? FormatterServices.GetUninitializedObject(type) : Activator.CreateInstance(type);
			foreach (FieldInfo f in Fields(type, type.Namespace == "UnityEngine")) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
			return n;
		}
	}

	public sealed class SerializeField : Attribute { }
}
