// Small PNG writer for the stand-in weather images (meteogram, radar frames); RGBA, no filtering.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace StubServer
{
	public static class Png
	{
		static readonly uint[] crcTable = new uint[256];

		static Png()
		{
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				crcTable[n] = c;
			}
		}

		/// <summary>rgba: width*height*4 bytes, rows top to bottom.</summary>
		public static byte[] Encode(int width, int height, byte[] rgba)
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = 0; y < height; y++)
				{
					z.WriteByte(0);
					z.Write(rgba, y * width * 4, width * 4);
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var buf = new byte[data.Length + 12];
			BigEndian(buf, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
			Array.Copy(data, 0, buf, 8, data.Length);
			uint c = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++) c = crcTable[(c ^ buf[i]) & 0xFF] ^ (c >> 8);
			BigEndian(buf, data.Length + 8, c ^ 0xFFFFFFFF);
			s.Write(buf, 0, buf.Length);
		}
	}
}
