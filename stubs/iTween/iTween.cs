// Stand-in for the iTween tweening library, as the game calls it: MoveTo along a path, FadeFrom,
// ShakePosition/ShakeRotation and the camera fade. A tween is an iTween component added to its target
// that runs on the engine's clock after its delay, eases, loops, and sends its onstart/onupdate/
// oncomplete messages. Hashtable keys are matched by their text, whatever the case.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo }
	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Fade, ShakePosition, ShakeRotation }

	static GameObject cameraFade;

	Kind kind;
	Hashtable args;
	float duration, delay, elapsed;
	EaseType ease;
	LoopType loop;
	bool running, backwards, stopped;
	Vector3[] points;
	float fromAlpha, toAlpha;
	Vector3 amount, origin;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args, EaseType.easeOutExpo);
	}

	// The target shows the given alpha at once and fades back to its own.
	public static void FadeFrom(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.Fade, args, EaseType.easeOutExpo);
		tween.toAlpha = GetAlpha(target);
		tween.fromAlpha = tween.Number(tween.args.ContainsKey("alpha") ? "alpha" : "amount", 0f);
		SetAlpha(target, tween.fromAlpha);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.Fade, args, EaseType.easeOutExpo);
		tween.fromAlpha = float.NaN;
		tween.toAlpha = tween.Number(tween.args.ContainsKey("alpha") ? "alpha" : "amount", 0f);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakePosition, Hash("amount", amount, "time", time), EaseType.linear).amount = amount;
	}

	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakeRotation, Hash("amount", amount, "time", time), EaseType.linear).amount = amount;
	}

	// A full-screen overlay showing the texture, transparent until faded; depth orders it among
	// the other GUI textures.
	public static GameObject CameraFadeAdd(Texture2D texture, int depth)
	{
		if (cameraFade) return cameraFade;
		cameraFade = new GameObject("iTween Camera Fade");
		cameraFade.transform.position = new Vector3(0.5f, 0.5f, depth);
		GUITexture overlay = cameraFade.AddComponent<GUITexture>();
		overlay.texture = texture;
		overlay.pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
		overlay.color = new Color(0.5f, 0.5f, 0.5f, 0f);
		return cameraFade;
	}

	public static void CameraFadeTo(float amount, float time)
	{
		if (cameraFade) FadeTo(cameraFade, Hash("alpha", amount, "time", time));
	}

	public static void CameraFadeFrom(float amount, float time)
	{
		if (cameraFade) FadeFrom(cameraFade, Hash("alpha", amount, "time", time));
	}

	// A new tween replaces the one of the same kind running on the target.
	static iTween Launch(GameObject target, Kind kind, Hashtable args, EaseType defaultEase)
	{
		foreach (iTween other in target.GetComponents<iTween>())
			if (other.kind == kind) other.Stop();
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = new Hashtable();
		foreach (DictionaryEntry entry in args) tween.args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		tween.duration = tween.Number("time", 1f);
		tween.delay = tween.Number("delay", 0f);
		tween.ease = (EaseType)tween.Choice("easetype", typeof(EaseType), defaultEase);
		tween.loop = (LoopType)tween.Choice("looptype", typeof(LoopType), LoopType.none);
		return tween;
	}

	float Number(string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	object Choice(string key, Type enumType, object fallback)
	{
		if (!args.ContainsKey(key)) return fallback;
		object value = args[key];
		return enumType.IsInstanceOfType(value) ? value : Enum.Parse(enumType, value.ToString(), true);
	}

	void Stop()
	{
		if (stopped) return;
		stopped = true;
		if (running && kind == Kind.ShakePosition) transform.position = origin;
		if (running && kind == Kind.ShakeRotation) transform.eulerAngles = origin;
		Destroy(this);
	}

	void Update()
	{
		if (stopped) return;
		if (!running)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			running = true;
			Begin();
		}
		elapsed += Time.deltaTime;
		float percent = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(backwards ? 1f - percent : percent);
		Callback("onupdate");
		if (percent < 1f) return;
		Callback("oncomplete");
		if (loop == LoopType.none)
		{
			Stop();
			return;
		}
		elapsed = 0f;
		if (loop == LoopType.pingPong) backwards = !backwards;
	}

	// Takes the starting values once the delay is over.
	void Begin()
	{
		if (kind == Kind.Move)
		{
			Vector3[] path = Path(args["path"]);
			// "movetopath" (on by default) first leads the target from where it stands to the path.
			bool fromCurrent = (!args.ContainsKey("movetopath") || (bool)args["movetopath"]) && transform.position != path[0];
			points = new Vector3[path.Length + (fromCurrent ? 1 : 0)];
			if (fromCurrent) points[0] = transform.position;
			path.CopyTo(points, fromCurrent ? 1 : 0);
			if (args.ContainsKey("speed")) duration = PathLength(points) / Number("speed", 1f);
		}
		else if (kind == Kind.Fade && float.IsNaN(fromAlpha)) fromAlpha = GetAlpha(gameObject);
		else if (kind == Kind.ShakePosition) origin = transform.position;
		else if (kind == Kind.ShakeRotation) origin = transform.eulerAngles;
		Callback("onstart");
	}

	void Apply(float percent)
	{
		float eased = Ease(ease, percent);
		switch (kind)
		{
			case Kind.Move:
				transform.position = PointOnPath(points, eased);
				break;
			case Kind.Fade:
				SetAlpha(gameObject, Mathf.Lerp(fromAlpha, toAlpha, eased));
				break;
			default:
				// The shake shrinks to nothing over its time, then leaves the target where it was.
				Vector3 reach = amount * (1f - percent);
				Vector3 offset = new Vector3(UnityEngine.Random.Range(-reach.x, reach.x), UnityEngine.Random.Range(-reach.y, reach.y), UnityEngine.Random.Range(-reach.z, reach.z));
				if (kind == Kind.ShakePosition) transform.position = origin + offset;
				else transform.eulerAngles = origin + offset;
				break;
		}
	}

	// "onupdate" names the method; "onupdatetarget" the object told (the tweened one by default);
	// "onupdateparams" the value passed.
	void Callback(string key)
	{
		if (!args.ContainsKey(key)) return;
		GameObject receiver = args[key + "target"] as GameObject ?? gameObject;
		if (args.ContainsKey(key + "params")) receiver.SendMessage(args[key].ToString(), args[key + "params"], SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(args[key].ToString(), SendMessageOptions.DontRequireReceiver);
	}

	static Vector3[] Path(object value)
	{
		Transform[] transforms = value as Transform[];
		if (transforms == null) return (Vector3[])value;
		return Array.ConvertAll(transforms, t => t.position);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : 1f - Mathf.Pow(2f, 10f - 20f * t) / 2f;
			default: return t;
		}
	}

	// A Catmull-Rom curve through the points, each span taking an equal share of the percentage; the
	// ends are extended by mirroring their neighbours.
	static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1) return path[0];
		int spans = path.Length - 1;
		float u = Mathf.Clamp01(percent) * spans;
		int i = Mathf.Min((int)u, spans - 1);
		float t = u - i;
		Vector3 p0 = i > 0 ? path[i - 1] : path[0] * 2f - path[1];
		Vector3 p1 = path[i], p2 = path[i + 1];
		Vector3 p3 = i + 2 < path.Length ? path[i + 2] : p2 * 2f - p1;
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
	}

	static float PathLength(Vector3[] path)
	{
		float length = 0f;
		int steps = 20 * Mathf.Max(1, path.Length - 1);
		Vector3 previous = PointOnPath(path, 0f);
		for (int i = 1; i <= steps; i++)
		{
			Vector3 point = PointOnPath(path, (float)i / steps);
			length += Vector3.Distance(previous, point);
			previous = point;
		}
		return length;
	}

	// The alpha of the target's GUI texture, GUI text or renderer material; setting it reaches the
	// children too.
	static float GetAlpha(GameObject target)
	{
		GUITexture texture = target.GetComponent<GUITexture>();
		if (texture) return texture.color.a;
		GUIText text = target.GetComponent<GUIText>();
		if (text) return text.color.a;
		Renderer renderer = target.GetComponent<Renderer>();
		return renderer ? renderer.material.color.a : 1f;
	}

	static void SetAlpha(GameObject target, float alpha)
	{
		foreach (GUITexture texture in target.GetComponentsInChildren<GUITexture>())
		{
			Color color = texture.color;
			color.a = alpha;
			texture.color = color;
		}
		foreach (GUIText text in target.GetComponentsInChildren<GUIText>())
		{
			Color color = text.color;
			color.a = alpha;
			text.color = color;
		}
		foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>())
		{
			Color color = renderer.material.color;
			color.a = alpha;
			renderer.material.color = color;
		}
	}
}
