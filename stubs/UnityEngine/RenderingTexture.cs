// Stand-in for Unity's Texture, Texture2D, RenderTexture and Sprite (not Unity). Pixels are kept in memory;
// nothing is drawn, so a render texture only holds what Camera.Render cleared it to.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public enum RenderTextureFormat { ARGB32 = 0 }

	public class Texture : Object
	{
		Color[] pixels;

		public int width { get; internal set; }
		public int height { get; internal set; }

		internal Color[] Pixels
		{
			get
			{
				if (pixels == null || pixels.Length != width * height) pixels = new Color[width * height];
				return pixels;
			}
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
		}

		readonly TextureFormat format;

		public Color GetPixel(int x, int y)
		{
			// Out-of-range coordinates are always clamped to the edge here, whereas Unity clamps
			// or repeats them according to the texture's wrapMode.
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return Pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			Pixels[y * width + x] = color;
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = GetPixel(x + i, y + j);
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
		}

		// Copies a block of the active render texture (or the blank screen) into this texture.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture src = RenderTexture.active;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
				{
					int sx = (int)source.x + i, sy = (int)source.y + j;
					Color c = new Color(0f, 0f, 0f, 1f);
					// Every pixel inside the active render texture gets its single cleared colour,
					// and opaque black is used where the block falls outside it or no render
					// texture is active; Unity copies the actually rendered pixels.
					if (src != null && sx >= 0 && sy >= 0 && sx < src.width && sy < src.height)
						c = src.m_Color;
					SetPixel(destX + i, destY + j, c);
				}
		}

		/// <summary>
		/// Does nothing here, since the pixels are read straight from memory; Unity uploads the
		/// changed pixels to the GPU at this call.
		/// </summary>
		public void Apply() { }

		// A real PNG (8-bit RGBA, or RGB for RGB24) of the texture's pixels.
		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			byte[] raw = new byte[(width * channels + 1) * height];
			int p = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				raw[p++] = 0;
				for (int x = 0; x < width; x++)
				{
					Color c = Pixels[y * width + x];
					raw[p++] = ToByte(c.r);
					raw[p++] = ToByte(c.g);
					raw[p++] = ToByte(c.b);
					if (alpha) raw[p++] = ToByte(c.a);
				}
			}
			MemoryStream zipped = new MemoryStream();
			using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", zipped.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float f) => (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f);

		static void WriteInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			WriteInt(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			byte[] crc = new byte[4];
			WriteInt(crc, 0, (int)Crc32(body));
			s.Write(crc, 0, 4);
		}

		static uint Crc32(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }

		/// <summary>
		/// The depth and format arguments are ignored here, unlike Unity, which uses them to create
		/// the texture.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}

		// Nothing is drawn, so every pixel holds the colour of the last clear (none yet: all zero).
		internal Color m_Color;

		internal void Clear(Color color) { m_Color = color; }
	}

	public class Sprite : Object
	{
	}
}
