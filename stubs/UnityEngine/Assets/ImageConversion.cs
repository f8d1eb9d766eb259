// Stand-in for Unity's ImageConversion (UnityEngine is not on this machine): LoadImage reads the
// size from a PNG or JPG header; the pixels are not decoded and come out white.

namespace UnityEngine
{
	public static class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			return LoadImage(tex, data, false);
		}

		// False, with the texture unchanged, when the data is not a PNG or JPG.
		public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
		{
			int width, height;
			TextureFormat format;
			if (!ReadPngSize(data, out width, out height) && !ReadJpgSize(data, out width, out height))
				return false;
			format = data[0] == 0x89 ? TextureFormat.RGBA32 : TextureFormat.RGB24;
			tex.Reinitialize(width, height);
			tex.format = format;
			tex.Fill(Color.white);
			return true;
		}

		static bool ReadPngSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (data == null || data.Length < 24)
				return false;
			for (int i = 0; i < signature.Length; i++)
				if (data[i] != signature[i])
					return false;
			// The first chunk must be IHDR: length, type, then width and height big-endian.
			if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
				return false;
			width = ReadBigEndian(data, 16, 4);
			height = ReadBigEndian(data, 20, 4);
			return width > 0 && height > 0;
		}

		static bool ReadJpgSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
				return false;
			int pos = 2;
			while (pos + 4 <= data.Length)
			{
				if (data[pos] != 0xFF)
					return false;
				byte marker = data[pos + 1];
				if (marker == 0xFF)
				{
					pos++;
					continue;
				}
				if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
				{
					pos += 2;
					continue;
				}
				if (marker == 0xD9 || marker == 0xDA)
					return false;
				int length = ReadBigEndian(data, pos + 2, 2);
				// Start-of-frame markers (not DHT, JPG or DAC) hold the size.
				bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
				if (startOfFrame)
				{
					if (pos + 9 > data.Length)
						return false;
					height = ReadBigEndian(data, pos + 5, 2);
					width = ReadBigEndian(data, pos + 7, 2);
					return width > 0 && height > 0;
				}
				pos += 2 + length;
			}
			return false;
		}

		static int ReadBigEndian(byte[] data, int offset, int count)
		{
			int value = 0;
			for (int i = 0; i < count; i++)
				value = (value << 8) | data[offset + i];
			return value;
		}
	}
}
