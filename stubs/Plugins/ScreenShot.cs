// Stand-in for the screenshot plug-in: writes a blank white PNG of the asked size to a temporary file.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

public class ScreenShot
{
	public static ScreenShot Instance { get; } = new ScreenShot();
	static uint[] table;

	public void Take(Action<string> callback) => Write(Screen.width, Screen.height, callback);

	public void TakeRect(Rect rect, Action<string> callback) => Write((int)Math.Max(1, Math.Round(rect.width)), (int)Math.Max(1, Math.Round(rect.height)), callback);

	static void Write(int w, int h, Action<string> callback)
	{
		var pixels = new MemoryStream();
		using (var z = new ZLibStream(pixels, CompressionLevel.Optimal))
		{
			var row = new byte[w * 3 + 1];
			Array.Fill(row, (byte)255, 1, w * 3);
			for (int y = 0; y < h; y++)
				z.Write(row);
		}
		var header = new byte[13];
		BinaryPrimitives.WriteInt32BigEndian(header, w);
		BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), h);
		header[8] = 8;
		header[9] = 2;
		string path = Path.Combine(Path.GetTempPath(), "screenshot_" + Guid.NewGuid().ToString("N") + ".png");
		using (var file = File.Create(path))
		{
			file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(file, "IHDR", header);
			Chunk(file, "IDAT", pixels.ToArray());
			Chunk(file, "IEND", new byte[0]);
		}
		Player.Print("[screenshot] " + w + "x" + h + " " + path);
		callback?.Invoke(path);
	}

	static void Chunk(Stream s, string type, byte[] data)
	{
		var b = new byte[data.Length + 12];
		BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
		Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
		data.CopyTo(b, 8);
		BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(data.Length + 8), Crc(b, 4, data.Length + 4));
		s.Write(b);
	}

	static uint Crc(byte[] b, int start, int count)
	{
		if (table == null)
		{
			table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
		}
		uint crc = 0xFFFFFFFF;
		for (int i = start; i < start + count; i++)
			crc = table[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
		return crc ^ 0xFFFFFFFF;
	}
}
