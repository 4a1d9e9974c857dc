// Stand-in for Unity's Texture, Texture2D and TextureFormat (UnityEngine): a blank image of a size;
// EncodeToPNG writes a real PNG of that size, LoadImage reads the size back from one.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>Pixel formats (only named here).</summary>
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
	}

	/// <summary>Base of textures: a size.</summary>
	public class Texture : Object
	{
		[SerializeField]
		protected int m_Width;
		[SerializeField]
		protected int m_Height;

		public virtual int width
		{
			get { return m_Width; }
			set { m_Width = value; }
		}
	}

	/// <summary>A 2D texture with blank pixels.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			name = "";
			m_Width = width;
			m_Height = height;
		}

		/// <summary>A PNG file (RGBA, 8 bits) of the texture's size.</summary>
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, m_Width), h = Math.Max(1, m_Height);
			byte[] raw = new byte[h * (1 + w * 4)]; // each row: filter 0, then blank RGBA pixels
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
				zs.Write(raw, 0, raw.Length);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			PutInt(ihdr, 0, w);
			PutInt(ihdr, 4, h);
			ihdr[8] = 8;  // bit depth
			ihdr[9] = 6;  // colour type RGBA
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>Takes the size of a PNG image; false when the data is not a PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 0x50 || data[2] != 0x4E || data[3] != 0x47)
				return false;
			m_Width = GetInt(data, 16);
			m_Height = GetInt(data, 20);
			return true;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++)
				head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
			byte[] tail = new byte[4];
			PutInt(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte[] data, int start, int count)
		{
			for (int i = start; i < start + count; i++)
			{
				crc ^= data[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}

		static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static int GetInt(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}
	}
}
