// Stand-in for Unity's renderers, sprites, textures, materials, cameras and GL (UnityEngine): they keep their values; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

		public Material()
		{
		}

		internal Material(Material source)
		{
			name = source.name + " (Instance)";
			color = source.color;
		}
	}

	public class Sprite : Object
	{
		public Rect rect;
	}

	public class Texture : Object
	{
		internal int width;
		internal int height;
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		/// <summary>
		/// The format and mip chain are ignored; only the size is kept, which EncodeToPNG reads.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		// Nothing is drawn, so the pixels stay black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}

		// A valid PNG of the texture's size, all black.
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, width);
			int h = Math.Max(1, height);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			MemoryStream header = new MemoryStream();
			WriteBigEndian(header, (uint)w);
			WriteBigEndian(header, (uint)h);
			header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
			WriteChunk(png, "IHDR", header.ToArray());
			// Each row: filter byte 0, then three zero bytes a pixel.
			byte[] rows = new byte[h * (1 + 3 * w)];
			MemoryStream zlib = new MemoryStream();
			zlib.WriteByte(0x78);
			zlib.WriteByte(0x01);
			using (DeflateStream deflate = new DeflateStream(zlib, CompressionMode.Compress, true))
			{
				deflate.Write(rows, 0, rows.Length);
			}
			WriteBigEndian(zlib, Adler32(rows));
			WriteChunk(png, "IDAT", zlib.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBigEndian(Stream stream, uint value)
		{
			stream.WriteByte((byte)(value >> 24));
			stream.WriteByte((byte)(value >> 16));
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
		}

		static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
			WriteBigEndian(stream, (uint)data.Length);
			stream.Write(typeBytes, 0, 4);
			stream.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			crc = Crc32(crc, typeBytes);
			crc = Crc32(crc, data);
			WriteBigEndian(stream, crc ^ 0xFFFFFFFF);
		}

		static uint Crc32(uint crc, byte[] data)
		{
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			return crc;
		}

		static uint Adler32(byte[] data)
		{
			uint a = 1;
			uint b = 0;
			foreach (byte x in data)
			{
				a = (a + x) % 65521;
				b = (b + a) % 65521;
			}
			return (b << 16) | a;
		}
	}

	public enum RenderTextureFormat
	{
		Default = 7
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}

		public void Create()
		{
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		// Whether sharedMaterial is this renderer's own copy already.
		[NonSerialized]
		bool ownMaterial;

		// Reading it gives the renderer its own copy of the shared material, as in Unity.
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = true;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
	}

	public class TrailRenderer : Renderer
	{
	}

	public class Camera : Behaviour
	{
		// The screen the stand-in pretends to have.
		const int ScreenWidth = 1280;
		const int ScreenHeight = 720;

		public RenderTexture targetTexture;
		public Matrix4x4 projectionMatrix = Matrix4x4.Identity;

		// The target texture's size, or the screen's.
		public Rect pixelRect
		{
			get
			{
				if (targetTexture != null)
				{
					return new Rect(0f, 0f, targetTexture.width, targetTexture.height);
				}
				return new Rect(0f, 0f, ScreenWidth, ScreenHeight);
			}
		}

		public void Render()
		{
		}

		public void ResetProjectionMatrix()
		{
			// Unity's reset makes the projection follow the camera's own settings again; here it
			// returns to the identity matrix the field starts with.
			projectionMatrix = Matrix4x4.Identity;
		}

		/// <summary>
		/// Does nothing here, while in Unity it makes the view matrix follow the camera's transform
		/// again.
		/// </summary>
		public void ResetWorldToCameraMatrix()
		{
		}
	}

	public static class GL
	{
		public static bool invertCulling;
	}
}
