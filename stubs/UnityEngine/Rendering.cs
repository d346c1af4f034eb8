// Stand-in for the Unity engine's Camera, Light, Renderer, MeshRenderer, Material, Shader, RenderSettings, QualitySettings,
// Graphics and Screen: state only, draws nothing. Camera projections are computed from its transform and field of view.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2 }
	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		public DepthTextureMode depthTextureMode;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		float m_Aspect = -1f;

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		// The enabled cameras of active objects, in the order their objects were made.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> found = new List<Camera>();
				foreach (GameObject g in Engine.objects)
					if (g.activeInHierarchy)
						foreach (Component c in g.components)
							if (c is Camera && !c.destroyed && ((Camera)c).enabled) found.Add((Camera)c);
				return found.ToArray();
			}
		}

		/// <summary>
		/// Unity's Camera.current is the camera that is rendering right now and is null outside
		/// rendering; here it is always the main camera, or null when there is none.
		/// </summary>
		public static Camera current { get { return main; } }

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f); }
			set { m_Aspect = value; }
		}

		// Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
		float HalfHeight { get { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight, w = h * aspect;
			float d = orthographic ? 1f : local.z;
			if (d == 0f) d = 1E-06f;
			return new Vector3(0.5f + local.x / (d * w) * 0.5f, 0.5f + local.y / (d * h) * 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight, w = h * aspect;
			float d = orthographic ? 1f : position.z;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * w * d, (position.y - 0.5f) * 2f * h * d, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : near - transform.position;
			return new Ray(near, dir);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

	}

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public float intensity = 1f;
		public Color color = Color.white;
		public float range = 10f;
		public float spotAngle = 30f;
		public int cullingMask = -1;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		Material[] m_Shared = new Material[0];
		bool instanced;	// material has made the renderer's own copies

		// The renderer's own copy of its first material (made on first use, as Unity does).
		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set { m_Shared = new Material[] { value }; instanced = true; }
		}

		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					if (m_Shared.Length == 0) m_Shared = new Material[] { new Material(Shader.Find("Diffuse")) };
					else m_Shared = Array.ConvertAll(m_Shared, m => m == null ? null : new Material(m));
					instanced = true;
				}
				return m_Shared;
			}
			set { m_Shared = value ?? new Material[0]; instanced = true; }
		}

		public Material sharedMaterial
		{
			get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
			set { m_Shared = new Material[] { value }; instanced = false; }
		}

		public Material[] sharedMaterials
		{
			get { return m_Shared; }
			set { m_Shared = value ?? new Material[0]; instanced = false; }
		}

		// A box the size of the object's scale around its position.
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		// Seen by some camera: enabled, active, and its centre in front of the camera within the view.
		public bool isVisible
		{
			get
			{
				if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
				foreach (Camera c in Camera.allCameras)
				{
					Vector3 v = c.WorldToViewportPoint(transform.position);
					if (v.z > c.nearClipPlane && v.z < c.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
				}
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		public int maximumLOD = -1;

		// Every shader name is known: the stand-in compiles nothing.
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			// Unity's Shader.Find returns null for a name with no shader; here any non-null name
			// gives a shader, made on first request and reused until it is destroyed.
			if (!known.TryGetValue(name, out s) || s.destroyed)
			{
				s = new Shader();
				s.name = name;
				known[name] = s;
			}
			return s;
		}

		/// <summary>
		/// Always true, while Unity reports false for a shader the graphics hardware cannot run.
		/// </summary>
		public bool isSupported { get { return true; } }
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = -1;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(string contents) : this(Shader.Find(contents)) { }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			CopyPropertiesFromMaterial(source);
		}

		public void CopyPropertiesFromMaterial(Material source)
		{
			foreach (var p in source.floats) floats[p.Key] = p.Value;
			foreach (var p in source.vectors) vectors[p.Key] = p.Value;
			foreach (var p in source.textures) textures[p.Key] = p.Value;
			foreach (var p in source.offsets) offsets[p.Key] = p.Value;
			foreach (var p in source.scales) scales[p.Key] = p.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		/// <summary>
		/// Fixed at one, while Unity gives the pass count of the material's shader.
		/// </summary>
		public int passCount { get { return 1; } }


		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
		public void SetColor(string propertyName, Color color) { vectors[propertyName] = color; }

		public Color GetColor(string propertyName)
		{
			Vector4 v;
			return vectors.TryGetValue(propertyName, out v) ? (Color)v : (propertyName == "_Color" ? Color.white : Color.clear);
		}

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
		public static float haloStrength = 0.5f;
		public static float flareStrength = 1f;
	}

	public static class QualitySettings
	{
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static QualityLevel level = QualityLevel.Good;

		public static QualityLevel currentLevel
		{
			get { return level; }
			set { level = (QualityLevel)Mathf.Clamp((int)value, 0, names.Length - 1); }
		}

		public static void SetQualityLevel(int index) { currentLevel = (QualityLevel)index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { currentLevel = (QualityLevel)index; }
	}

	public static class Graphics
	{
		// Draws nothing: the destination (null is the screen) only records what was blitted into it last.
		public static Texture lastSource;
		public static Material lastMaterial;
		public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null, -1); }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest, mat, -1); }
		/// <summary>
		/// The pass argument is ignored.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
			if (dest != null) { dest.blitSource = source; dest.blitMaterial = mat; }
			else { lastSource = source; lastMaterial = mat; }
		}
		/// <summary>
		/// These two overloads do nothing and record nothing, while Unity blits into the active
		/// render target.
		/// </summary>
		public static void Blit(Texture source, Material mat) { }
		public static void Blit(Texture source, Material mat, int pass) { }
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		static int m_Width = 1024, m_Height = 768;

		public static int width { get { return m_Width; } set { m_Width = value; } }
		public static int height { get { return m_Height; } set { m_Height = value; } }
		public static bool fullScreen;
		public static bool showCursor = true;
		public static bool lockCursor;
		public static float dpi = 96f;

		public static Resolution currentResolution
		{
			// The display's resolution, which a windowed SetResolution does not change.
			get { Resolution r; r.width = 1024; r.height = 768; r.refreshRate = 60; return r; }
		}

		/// <summary>
		/// A single entry, unlike Unity, which lists the display's supported full-screen
		/// resolutions.
		/// </summary>
		public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }

		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }

		/// <summary>
		/// The preferred refresh rate is ignored; only the size and fullScreen change.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			m_Width = width;
			m_Height = height;
			fullScreen = fullscreen;
		}
	}
}
