// Stand-in for the engine's textures: sizes, settings and pixels held in memory, atlas packing and PNG encoding; nothing is uploaded or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7, RGHalf = 13 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		[NonSerialized] internal int texWidth;
		[NonSerialized] internal int texHeight;

		protected Texture() { }

		public int width { get { return texWidth; } }
		public int height { get { return texHeight; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
	}

	public sealed class Texture2D : Texture
	{
		/// <summary>Pixels row by row from the bottom, made on the first write (a texture nobody wrote to holds none).</summary>
		[NonSerialized] Color32[] pixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			if (width < 0 || height < 0) throw new ArgumentException("Texture dimensions must not be negative.");
			texWidth = width;
			texHeight = height;
			this.format = format;
		}

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp)
			{
				x = Mathf.Clamp(x, 0, texWidth - 1);
				y = Mathf.Clamp(y, 0, texHeight - 1);
			}
			else
			{
				x = ((x % texWidth) + texWidth) % texWidth;
				y = ((y % texHeight) + texHeight) % texHeight;
			}
			return y * texWidth + x;
		}

		Color32[] Pixels
		{
			get { return pixels ?? (pixels = new Color32[texWidth * texHeight]); }
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (texWidth == 0 || texHeight == 0) return;
			Pixels[Index(x, y)] = color;
		}

		public Color GetPixel(int x, int y)
		{
			if (texWidth == 0 || texHeight == 0 || pixels == null) return new Color(0f, 0f, 0f, 0f);
			return pixels[Index(x, y)];
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length != texWidth * texHeight)
				throw new ArgumentException("Array size must be at least width*height");
			pixels = (Color32[])colors.Clone();
		}

		/// <summary>Uploads the pixels to the graphics card: nothing to do here.</summary>
		public void Apply() { }

		/// <summary>Changes the size; the pixels become undefined (here: none).</summary>
		public bool Resize(int width, int height)
		{
			texWidth = width;
			texHeight = height;
			pixels = null;
			return true;
		}

		/// <summary>
		/// Packs the textures into this one, which becomes the atlas (a power of two on each side, at most
		/// maximumAtlasSize; textures are scaled down by halves until they fit). Returns one rect per
		/// texture in 0..1 atlas space; a null texture gets an empty rect.
		/// </summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
		{
			if (textures == null) throw new ArgumentNullException("textures");
			int n = textures.Length;
			Rect[] result = new Rect[n];
			if (n == 0) return result;
			padding = Math.Max(0, padding);
			maximumAtlasSize = Math.Max(1, maximumAtlasSize);

			int[] px = new int[n], py = new int[n], pw = new int[n], ph = new int[n];
			int atlasW = 0, atlasH = 0;
			for (float scale = 1f; ; scale *= 0.5f)
			{
				for (int i = 0; i < n; i++)
				{
					Texture2D t = textures[i];
					pw[i] = t == null ? 0 : Math.Min(maximumAtlasSize, Math.Max(1, (int)(t.width * scale)));
					ph[i] = t == null ? 0 : Math.Min(maximumAtlasSize, Math.Max(1, (int)(t.height * scale)));
				}
				if (FindAtlas(pw, ph, padding, maximumAtlasSize, px, py, out atlasW, out atlasH)) break;
				if (scale < 1e-4f) throw new InvalidOperationException("PackTextures: the textures do not fit.");
			}

			Resize(atlasW, atlasH);
			for (int i = 0; i < n; i++)
			{
				Texture2D t = textures[i];
				if (t == null) continue;
				result[i] = new Rect(px[i] / (float)atlasW, py[i] / (float)atlasH, pw[i] / (float)atlasW, ph[i] / (float)atlasH);
				if (t.pixels == null) continue;
				Color32[] dst = Pixels;
				for (int y = 0; y < ph[i]; y++)
				{
					int sy = Math.Min(t.texHeight - 1, y * t.texHeight / ph[i]);
					for (int x = 0; x < pw[i]; x++)
					{
						int sx = Math.Min(t.texWidth - 1, x * t.texWidth / pw[i]);
						dst[(py[i] + y) * atlasW + px[i] + x] = t.pixels[sy * t.texWidth + sx];
					}
				}
			}
			return result;
		}

		/// <summary>The smallest power-of-two atlas (growing width, then height) that the shelf packing fits in.</summary>
		static bool FindAtlas(int[] w, int[] h, int padding, int max, int[] x, int[] y, out int atlasW, out int atlasH)
		{
			long area = 0;
			int widest = 1, tallest = 1;
			for (int i = 0; i < w.Length; i++)
			{
				area += (long)(w[i] + padding) * (h[i] + padding);
				widest = Math.Max(widest, w[i]);
				tallest = Math.Max(tallest, h[i]);
			}
			atlasW = Mathf.NextPowerOfTwo(widest);
			atlasH = Mathf.NextPowerOfTwo(tallest);
			while ((long)atlasW * atlasH < area)
			{
				if (atlasW <= atlasH) atlasW *= 2; else atlasH *= 2;
			}
			while (atlasW <= max && atlasH <= max)
			{
				if (Shelves(w, h, padding, atlasW, atlasH, x, y)) return true;
				if (atlasW <= atlasH) atlasW *= 2; else atlasH *= 2;
			}
			return false;
		}

		/// <summary>Places the textures tallest first in rows from the bottom left.</summary>
		static bool Shelves(int[] w, int[] h, int padding, int atlasW, int atlasH, int[] x, int[] y)
		{
			int[] order = new int[w.Length];
			for (int i = 0; i < order.Length; i++) order[i] = i;
			Array.Sort(order, (a, b) => h[b] != h[a] ? h[b].CompareTo(h[a]) : a.CompareTo(b));
			int cx = 0, cy = 0, shelf = 0;
			foreach (int i in order)
			{
				if (cx > 0 && cx + w[i] > atlasW)
				{
					cy += shelf + padding;
					cx = 0;
					shelf = 0;
				}
				if (cx + w[i] > atlasW || cy + h[i] > atlasH) return false;
				x[i] = cx;
				y[i] = cy;
				cx += w[i] + padding;
				shelf = Math.Max(shelf, h[i]);
			}
			return true;
		}

		/// <summary>A PNG (8-bit RGBA) of the texture's pixels; a texture nobody wrote to is blank (transparent black).</summary>
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, texWidth), h = Math.Max(1, texHeight);
			byte[] raw = new byte[h * (w * 4 + 1)];
			int o = 0;
			for (int row = h - 1; row >= 0; row--)
			{
				raw[o++] = 0;
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels != null && row < texHeight && x < texWidth ? pixels[row * texWidth + x] : new Color32();
					raw[o++] = c.r;
					raw[o++] = c.g;
					raw[o++] = c.b;
					raw[o++] = c.a;
				}
			}
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(header, 0, w);
			BigEndian(header, 4, h);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", compressed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			BigEndian(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Buffer.BlockCopy(data, 0, b, 8, data.Length);
			BigEndian(b, 8 + data.Length, (int)Crc32(b, 4, 4 + data.Length));
			s.Write(b, 0, b.Length);
		}

		static uint[] crcTable;

		static uint Crc32(byte[] b, int start, int count)
		{
			if (crcTable == null)
			{
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				crcTable = t;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			if (pixels != null) copy.pixels = (Color32[])pixels.Clone();
			return copy;
		}
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			texWidth = width;
			texHeight = height;
			this.depth = depth;
			this.format = format;
		}

		/// <summary>The render target that drawing would go to (none: the screen).</summary>
		public static RenderTexture active { get; set; }

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;

		/// <summary>Makes the texture on the graphics card: nothing to do here.</summary>
		public bool Create() { return true; }
	}
}
