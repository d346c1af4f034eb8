// Stand-in for the Unity engine's textures (Texture, Texture2D, RenderTexture, MovieTexture), the legacy GUIText and
// GUITexture, Font and WWW. Texture2D keeps real pixels: LoadImage decodes PNG/JPEG and EncodeToPNG encodes through
// System.Drawing (Mono's, on libgdiplus). Nothing is drawn; a movie only keeps its playing state on the virtual clock.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public int anisoLevel = 1;
		public float mipMapBias;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;	// row 0 is the bottom row, as in Unity
		TextureFormat m_Format;
		bool m_Mipmap;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Format = format;
			m_Mipmap = mipmap;
			Allocate(width, height);
		}

		void Allocate(int w, int h)
		{
			m_Width = Math.Max(0, w);
			m_Height = Math.Max(0, h);
			pixels = new Color32[m_Width * m_Height];
		}

		public TextureFormat format { get { return m_Format; } }
		public int mipmapCount { get { return m_Mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1; } }

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % m_Width) + m_Width) % m_Width;
				y = ((y % m_Height) + m_Height) % m_Height;
			}
			else
			{
				x = Mathf.Clamp(x, 0, m_Width - 1);
				y = Mathf.Clamp(y, 0, m_Height - 1);
			}
			return y * m_Width + x;
		}

		public Color GetPixel(int x, int y) { return pixels.Length == 0 ? Color.clear : (Color)pixels[Index(x, y)]; }

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) pixels[y * m_Width + x] = color;
		}

		public Color[] GetPixels() { return GetPixels(0, 0, m_Width, m_Height); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		// Pixels are kept on the CPU only, so there is nothing to upload.
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		// Nothing is rendered, so the screen reads as opaque black.
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			Color black = Color.black;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, black);
		}

		// Decodes a PNG or JPEG image and takes its size; false (texture unchanged) when the data is not an image.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			try
			{
				using (MemoryStream ms = new MemoryStream(data))
				using (Bitmap source = new Bitmap(ms))
				using (Bitmap bmp = source.Clone(new System.Drawing.Rectangle(0, 0, source.Width, source.Height), PixelFormat.Format32bppArgb))
				{
					Allocate(bmp.Width, bmp.Height);
					BitmapData bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
					byte[] row = new byte[m_Width * 4];
					for (int y = 0; y < m_Height; y++)
					{
						Marshal.Copy(new IntPtr(bd.Scan0.ToInt64() + (long)y * bd.Stride), row, 0, row.Length);
						int dst = (m_Height - 1 - y) * m_Width;
						for (int x = 0; x < m_Width; x++)
							pixels[dst + x] = new Color32(row[x * 4 + 2], row[x * 4 + 1], row[x * 4], row[x * 4 + 3]);
					}
					bmp.UnlockBits(bd);
				}
				if (m_Format != TextureFormat.RGB24) m_Format = TextureFormat.ARGB32;
				return true;
			}
			catch (ArgumentException) { return false; }
			catch (ExternalException) { return false; }
		}

		public byte[] EncodeToPNG()
		{
			using (Bitmap bmp = new Bitmap(Math.Max(1, m_Width), Math.Max(1, m_Height), PixelFormat.Format32bppArgb))
			{
				BitmapData bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
				byte[] row = new byte[bmp.Width * 4];
				bool alpha = m_Format != TextureFormat.RGB24 && m_Format != TextureFormat.RGB565;
				for (int y = 0; y < m_Height; y++)
				{
					int src = (m_Height - 1 - y) * m_Width;
					for (int x = 0; x < m_Width; x++)
					{
						Color32 c = pixels[src + x];
						row[x * 4] = c.b; row[x * 4 + 1] = c.g; row[x * 4 + 2] = c.r; row[x * 4 + 3] = alpha ? c.a : (byte)255;
					}
					Marshal.Copy(row, 0, new IntPtr(bd.Scan0.ToInt64() + (long)y * bd.Stride), row.Length);
				}
				bmp.UnlockBits(bd);
				using (MemoryStream ms = new MemoryStream())
				{
					bmp.Save(ms, ImageFormat.Png);
					return ms.ToArray();
				}
			}
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		internal Texture blitSource;
		internal Material blitMaterial;
		public int depth;
		public RenderTextureFormat format;
		bool created;

		public new int width { get { return m_Width; } set { m_Width = value; } }
		public new int height { get { return m_Height; } set { m_Height = value; } }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			this.format = format;
		}

		/// <summary>
		/// Unlike Unity, which reuses released textures from a pool, each call here makes a new
		/// RenderTexture.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height, depthBuffer, format); }

		/// <summary>
		/// Allocates nothing and always reports success.
		/// </summary>
		public bool Create() { created = true; return true; }
		public void Release() { created = false; }
	}

	// A movie plays on the virtual clock (Time.time) until its duration has passed, unless it loops.
	public class MovieTexture : Texture
	{
		public bool loop;
		float m_Duration;
		AudioClip m_AudioClip;
		bool playing;
		float startClock;
		float offset;	// seconds already played before startClock

		public MovieTexture() { }

		// For the host and tests: a blank movie of that many seconds, with a silent sound track as long.
		public MovieTexture(string name, float duration)
		{
			this.name = name;
			m_Duration = duration;
			m_AudioClip = new AudioClip(name, duration);
		}

		public float duration { get { return m_Duration; } }
		public AudioClip audioClip { get { return m_AudioClip; } }
		/// <summary>
		/// Always true, while Unity reports false until enough of the movie has loaded.
		/// </summary>
		public bool isReadyToPlay { get { return true; } }

		float Elapsed { get { return playing ? offset + Time.time - startClock : offset; } }

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && Elapsed >= m_Duration) { playing = false; offset = 0f; }
				return playing;
			}
		}

		public void Play()
		{
			if (isPlaying) return;
			startClock = Time.time;
			playing = true;
		}

		public void Pause()
		{
			if (!isPlaying) return;
			offset = Elapsed;
			playing = false;
		}

		public void Stop() { playing = false; offset = 0f; }
	}

	public class Font : Object
	{
		public Material material;
		public int fontSize;
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class GUIElement : Behaviour
	{
		/// <summary>
		/// An empty rect; GUIText does not override it, so its screen rect here is always empty,
		/// unlike Unity's, which covers the drawn text.
		/// </summary>
		public virtual Rect GetScreenRect() { return new Rect(0f, 0f, 0f, 0f); }
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public Material material;
		public int fontSize;
		public Vector2 pixelOffset;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public float lineSpacing = 1f;
		public float tabSize = 4f;
		public Color color = Color.white;
	}

	// Drawn (nowhere) at the object's position in viewport space plus pixelInset.
	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			Vector3 s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w * 0.5f + pixelInset.x, p.y * Screen.height - h * 0.5f + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}
	}

	// Reads file:// urls and plain paths at once; there is no network.
	public class WWW : IDisposable
	{
		readonly string m_Url;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public WWW(string url) : this(url, (byte[])null) { }

		public WWW(string url, byte[] postData)
		{
			m_Url = url;
			string path = FilePath(url);
			if (path == null) { m_Error = "no network"; return; }
			try { m_Bytes = File.ReadAllBytes(path); }
			catch (Exception e) { m_Error = "Couldn't open file " + path + ": " + e.Message; }
		}

		static string FilePath(string url)
		{
			if (url == null) return null;
			string path;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(url.Substring(7));
			else if (url.Contains("://")) return null;
			else path = url;
			if (Path.DirectorySeparatorChar == '/') path = path.Replace('\\', '/');
			else if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
			return path;
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public float uploadProgress { get { return 1f; } }
		public string error { get { return m_Error; } }
		public byte[] bytes { get { return m_Bytes; } }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(m_Bytes);
				return t;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) { if (tex != null) tex.LoadImage(m_Bytes); }

		public void Dispose() { }
	}
}
