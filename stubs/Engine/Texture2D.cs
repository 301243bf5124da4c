// Stand-in for the engine's 2D texture: a Color[] pixel buffer that can be resized and saved as or loaded from a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }

	public enum FilterMode { Point = 0, Bilinear = 1 }

	public class Texture2D : Object
	{
		// Row-major, bottom row first, as the engine lays pixels out.
		Color[] pixels;

		public int width { get; private set; }
		public int height { get; private set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		public Texture2D(int width, int height) => Allocate(width, height);
		/// <summary>
		/// The format, mip chain and linear arguments are ignored here, whereas Unity uses them to
		/// choose storage and mip levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) => Allocate(width, height);

		void Allocate(int w, int h)
		{
			if (w < 0 || h < 0) throw new ArgumentException($"Texture2D: invalid size {w}x{h}.");
			width = w;
			height = h;
			pixels = new Color[w * h];
		}

		public Color[] GetPixels() => (Color[])pixels.Clone();

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != pixels.Length)
				throw new ArgumentException($"Texture2D.SetPixels: expected {pixels.Length} colors for {width}x{height}.");
			Array.Copy(colors, pixels, pixels.Length);
		}

		// Like the engine's, the contents after a resize are undefined; here they become clear.
		public bool Resize(int width, int height)
		{
			Allocate(width, height);
			return true;
		}

		/// <summary>
		/// Does nothing because reads come straight from the array, whereas in Unity Apply uploads
		/// pixel changes to the GPU.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			int stride = width * 4 + 1;
			var raw = new byte[stride * height];
			for (int y = 0; y < height; y++)
			{
				int row = (height - 1 - y) * stride; // PNG rows go top to bottom
				raw[row] = 0; // filter: none
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					int o = row + 1 + x * 4;
					raw[o] = ToByte(c.r); raw[o + 1] = ToByte(c.g); raw[o + 2] = ToByte(c.b); raw[o + 3] = ToByte(c.a);
				}
			}
			var zlib = new MemoryStream();
			using (var z = new ZLibStream(zlib, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);

			var png = new MemoryStream();
			png.Write(Signature, 0, Signature.Length);
			var ihdr = new byte[13];
			WriteBE(ihdr, 0, (uint)width);
			WriteBE(ihdr, 4, (uint)height);
			ihdr[8] = 8; // bit depth
			ihdr[9] = 6; // colour type: RGBA
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", zlib.ToArray());
			WriteChunk(png, "IEND", Array.Empty<byte>());
			return png.ToArray();
		}

		// Reads an 8-bit, non-interlaced grey, RGB, grey+alpha or RGBA PNG (what EncodeToPNG writes) and resizes
		// the texture to it. Returns false, leaving the texture unchanged, if the data cannot be read.
		internal bool LoadPng(byte[] data)
		{
			try
			{
				if (data == null || data.Length < 8) return false;
				for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
				int pos = 8, w = -1, h = -1, channels = 0;
				var idat = new MemoryStream();
				bool ended = false;
				while (!ended && pos + 12 <= data.Length)
				{
					int len = (int)ReadBE(data, pos);
					if (len < 0 || pos + 12 + len > data.Length) return false;
					string type = Encoding.ASCII.GetString(data, pos + 4, 4);
					if (Crc(data, pos + 4, len + 4) != ReadBE(data, pos + 8 + len)) return false;
					int body = pos + 8;
					switch (type)
					{
						case "IHDR":
							if (len != 13) return false;
							w = (int)ReadBE(data, body);
							h = (int)ReadBE(data, body + 4);
							byte depth = data[body + 8], colorType = data[body + 9], interlace = data[body + 12];
							channels = colorType switch { 0 => 1, 2 => 3, 4 => 2, 6 => 4, _ => 0 };
							if (depth != 8 || channels == 0 || interlace != 0 || w < 0 || h < 0) return false;
							break;
						case "IDAT": idat.Write(data, body, len); break;
						case "IEND": ended = true; break;
					}
					pos += 12 + len;
				}
				if (w < 0 || !ended) return false;

				int stride = w * channels;
				var raw = new byte[(stride + 1) * h];
				idat.Position = 0;
				using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.ReadExactly(raw, 0, raw.Length);

				var result = new Color[w * h];
				var prev = new byte[stride];
				var cur = new byte[stride];
				for (int py = 0; py < h; py++)
				{
					int start = py * (stride + 1);
					byte filter = raw[start];
					for (int i = 0; i < stride; i++)
					{
						int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
						int v = raw[start + 1 + i];
						cur[i] = (byte)(filter switch
						{
							0 => v,
							1 => v + a,
							2 => v + b,
							3 => v + (a + b) / 2,
							4 => v + Paeth(a, b, c),
							_ => throw new InvalidDataException("bad PNG filter")
						});
					}
					int y = h - 1 - py;
					for (int x = 0; x < w; x++)
					{
						int o = x * channels;
						float r, g, bl, al = 1f;
						if (channels >= 3) { r = cur[o] / 255f; g = cur[o + 1] / 255f; bl = cur[o + 2] / 255f; if (channels == 4) al = cur[o + 3] / 255f; }
						else { r = g = bl = cur[o] / 255f; if (channels == 2) al = cur[o + 1] / 255f; }
						result[y * w + x] = new Color(r, g, bl, al);
					}
					(prev, cur) = (cur, prev);
				}
				width = w;
				height = h;
				pixels = result;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] crcTable;

		static byte ToByte(float v) => v > 0f ? v < 1f ? (byte)Math.Round(v * 255f) : (byte)255 : (byte)0;

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}

		static void WriteBE(byte[] buf, int at, uint v)
		{
			buf[at] = (byte)(v >> 24); buf[at + 1] = (byte)(v >> 16); buf[at + 2] = (byte)(v >> 8); buf[at + 3] = (byte)v;
		}

		static uint ReadBE(byte[] buf, int at) => (uint)(buf[at] << 24 | buf[at + 1] << 16 | buf[at + 2] << 8 | buf[at + 3]);

		static void WriteChunk(Stream s, string type, byte[] body)
		{
			var chunk = new byte[body.Length + 12];
			WriteBE(chunk, 0, (uint)body.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			Array.Copy(body, 0, chunk, 8, body.Length);
			WriteBE(chunk, 8 + body.Length, Crc(chunk, 4, body.Length + 4));
			s.Write(chunk, 0, chunk.Length);
		}

		static uint Crc(byte[] buf, int at, int count)
		{
			if (crcTable == null)
			{
				var t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				crcTable = t;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = at; i < at + count; i++) crc = crcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
