// Stand-in for the Unity engine: textures with real pixel buffers (PNG through StbImageSharp / StbImageWriteSharp), Sprite, RenderTexture, Graphics.Blit, TextAsset and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		Default = 7
	}

	public enum RenderTextureReadWrite
	{
		Default = 0,
		Linear = 1,
		sRGB = 2
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;
		internal Color32[] m_Pixels;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }

		internal Color32[] Pixels
		{
			get
			{
				if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
				{
					m_Pixels = new Color32[m_Width * m_Height];
				}
				return m_Pixels;
			}
		}

		internal Color32 Read(int x, int y)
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
			return Pixels[y * m_Width + x];
		}

		// Copies a block of pixels into dest, nearest-neighbour scaled to the destination rectangle.
		internal void CopyTo(Texture dest, Rect from, int destX, int destY, int destWidth, int destHeight)
		{
			Color32[] target = dest.Pixels;
			for (int y = 0; y < destHeight; y++)
			{
				int ty = destY + y;
				if (ty < 0 || ty >= dest.m_Height)
				{
					continue;
				}
				int sy = Mathf.Clamp((int)(from.y + (y + 0.5f) * from.height / destHeight), 0, m_Height - 1);
				for (int x = 0; x < destWidth; x++)
				{
					int tx = destX + x;
					if (tx >= 0 && tx < dest.m_Width)
					{
						int sx = Mathf.Clamp((int)(from.x + (x + 0.5f) * from.width / destWidth), 0, m_Width - 1);
						target[ty * dest.m_Width + tx] = Pixels[sy * m_Width + sx];
					}
				}
			}
		}

		internal override Object CloneAsset()
		{
			Texture copy = (Texture)base.CloneAsset();
			copy.m_Pixels = m_Pixels == null ? null : (Color32[])m_Pixels.Clone();
			return copy;
		}
	}

	public sealed class Texture2D : Texture
	{
		private TextureFormat m_Format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			m_Format = format;
		}

		public TextureFormat format { get { return m_Format; } }

		#region Pixels

		public Color GetPixel(int x, int y) { return Read(x, y); }

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
			{
				Pixels[y * m_Width + x] = color;
			}
		}

		public Color[] GetPixels() { return Array.ConvertAll(Pixels, c => (Color)c); }

		public void SetPixels(Color[] colors) { SetPixels32(Array.ConvertAll(colors, c => (Color32)c)); }

		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }

		public void SetPixels32(Color32[] colors) { Array.Copy(colors, Pixels, Pixels.Length); }

		/// <summary>
		/// Apply does nothing in this stub, as the pixel buffer is read directly; in Unity it
		/// uploads the changes to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

		public bool Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = null;
			return true;
		}

		// Copies from the active render texture (or the screen), whose origin is bottom-left, into this texture.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			RenderTexture from = RenderTexture.active ?? RenderTexture.screen;
			from.CopyTo(this, source, destX, destY, (int)source.width, (int)source.height);
		}

		#endregion

		#region PNG

		// Decodes a PNG or JPG and resizes the texture to it; on failure the texture becomes Unity's 8x8 placeholder.
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult image;
			try
			{
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				image = null;
			}
			if (image == null)
			{
				Resize(8, 8);
				Color32[] placeholder = Pixels;
				for (int i = 0; i < placeholder.Length; i++)
				{
					placeholder[i] = new Color32(255, 0, 255, 255);
				}
				return false;
			}
			Resize(image.Width, image.Height);
			Color32[] pixels = Pixels;
			for (int y = 0; y < m_Height; y++)
			{
				int row = (m_Height - 1 - y) * m_Width * 4;
				for (int x = 0; x < m_Width; x++)
				{
					int i = row + x * 4;
					pixels[y * m_Width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
				}
			}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = m_Format != TextureFormat.RGB24 && m_Format != TextureFormat.RGB565;
			int channels = alpha ? 4 : 3;
			byte[] data = new byte[m_Width * m_Height * channels];
			Color32[] pixels = Pixels;
			for (int y = 0; y < m_Height; y++)
			{
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = pixels[(m_Height - 1 - y) * m_Width + x];
					int i = (y * m_Width + x) * channels;
					data[i] = c.r;
					data[i + 1] = c.g;
					data[i + 2] = c.b;
					if (alpha)
					{
						data[i + 3] = c.a;
					}
				}
			}
			using (MemoryStream stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(data, m_Width, m_Height, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}

		#endregion
	}

	public sealed class RenderTexture : Texture
	{
		private static readonly List<RenderTexture> s_Pool = new List<RenderTexture>();
		internal static RenderTexture s_Screen;
		private bool m_Temporary;
		private bool m_InUse;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			this.format = format;
		}

		public static RenderTexture active { get; set; }

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;

		// The frame buffer: made when first read or written, and from then on cleared by the screen's cameras each frame.
		internal static RenderTexture screen
		{
			get
			{
				if (s_Screen == null || s_Screen.width != Screen.width || s_Screen.height != Screen.height)
				{
					s_Screen = new RenderTexture(Screen.width, Screen.height, 24);
					List<Camera> cameras = Camera.s_All.FindAll(c => c.isActiveAndEnabled && c.targetTexture == null);
					cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
					foreach (Camera c in cameras)
					{
						c.Clear(s_Screen);
					}
				}
				return s_Screen;
			}
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1)
		{
			// A free pooled texture is reused when only its width and height match, keeping the
			// depth and format it was made with, unlike Unity, which also matches format and
			// depth.
			RenderTexture rt = s_Pool.Find(t => !t.m_InUse && !t.m_Destroyed && t.width == width && t.height == height);
			if (rt == null)
			{
				rt = new RenderTexture(width, height, depthBuffer, format);
				rt.m_Temporary = true;
				s_Pool.Add(rt);
			}
			rt.m_InUse = true;
			rt.antiAliasing = antiAliasing;
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && temp.m_Temporary)
			{
				// A released texture stays in the pool for good, unlike Unity, which frees
				// temporaries left unused for a few frames.
				temp.m_InUse = false;
			}
		}

		public bool Create() { return Pixels != null; }
		public void Release() { m_Pixels = null; }
		/// <summary>
		/// DiscardContents keeps the pixels in this stub; in Unity the contents become undefined.
		/// </summary>
		public void DiscardContents() { }

		internal void Fill(Color color, Rect area)
		{
			Color32 c = color;
			Color32[] pixels = Pixels;
			int x0 = Mathf.Max(0, (int)area.x), y0 = Mathf.Max(0, (int)area.y);
			int x1 = Mathf.Min(m_Width, (int)area.xMax), y1 = Mathf.Min(m_Height, (int)area.yMax);
			for (int y = y0; y < y1; y++)
			{
				Array.Fill(pixels, c, y * m_Width + x0, Mathf.Max(0, x1 - x0));
			}
		}
	}

	public static class Graphics
	{
		// Copies the source's pixels into dest (the screen when null), scaled nearest-neighbour; the material is ignored.
		public static void Blit(Texture source, RenderTexture dest)
		{
			RenderTexture target = dest ?? RenderTexture.screen;
			source.CopyTo(target, new Rect(0f, 0f, source.width, source.height), 0, 0, target.width, target.height);
			RenderTexture.active = dest;
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
			Blit(source, dest);
		}
	}

	public sealed class Sprite : Object
	{
		private Texture2D m_Texture;
		private Rect m_Rect;
		private Vector2 m_Pivot;
		private float m_PixelsPerUnit = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite sprite = new Sprite();
			sprite.m_Texture = texture;
			sprite.m_Rect = rect;
			sprite.m_Pivot = Vector2.Scale(pivot, rect.size);
			sprite.m_PixelsPerUnit = pixelsPerUnit;
			return sprite;
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
		{
			return Create(texture, rect, pivot, pixelsPerUnit);
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Vector2 pivot { get { return m_Pivot; } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

		public Bounds bounds
		{
			get
			{
				Vector2 size = m_Rect.size / m_PixelsPerUnit;
				Vector2 centre = (m_Rect.size * 0.5f - m_Pivot) / m_PixelsPerUnit;
				return new Bounds(centre, size);
			}
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] m_Bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	// file:// (or a plain absolute path) is read at once; http(s):// is fetched in the background.
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient s_Http = new HttpClient();

		private readonly string m_Url;
		private readonly Task m_Task;
		private byte[] m_Bytes;
		private string m_Error;

		public WWW(string url)
		{
			m_Url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(url))
			{
				string path = Path.IsPathRooted(url) ? url : Uri.UnescapeDataString(url.Substring(7));
				try
				{
					m_Bytes = File.ReadAllBytes(path);
				}
				catch (Exception)
				{
					m_Error = "Couldn't open file " + path;
				}
			}
			else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				m_Task = Fetch(url);
			}
			else
			{
				m_Error = "<url> malformed";
			}
		}

		private async Task Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage response = await s_Http.GetAsync(url).ConfigureAwait(false))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (response.IsSuccessStatusCode)
					{
						m_Bytes = body;
					}
					else
					{
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Task == null || m_Task.IsCompleted; } }
		/// <summary>
		/// Progress jumps from 0 to 1 here, unlike Unity, which reports the fraction downloaded so
		/// far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		/// <summary>
		/// Dispose does not cancel a running fetch in this stub, unlike Unity, where disposing
		/// aborts the download.
		/// </summary>
		public void Dispose() { }
	}
}
