// Stand-in for Unity's Texture2D (UnityEngine is not on this machine): pixels kept in memory, nothing uploaded.
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		int m_Width;
		int m_Height;

		public TextureFormat format { get; internal set; }
		public int mipmapCount { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
		{
		}

		// New pixels are transparent black.
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			format = textureFormat;
			mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
			Reinitialize(width, height);
		}

		public override int width
		{
			get { return m_Width; }
			set { throw new NotSupportedException("Can't set width of a Texture2D; use Reinitialize."); }
		}

		public override int height
		{
			get { return m_Height; }
			set { throw new NotSupportedException("Can't set height of a Texture2D; use Reinitialize."); }
		}

		public bool Reinitialize(int width, int height)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
			m_Pixels = new Color[m_Width * m_Height];
			return true;
		}

		internal void Fill(Color color)
		{
			for (int i = 0; i < m_Pixels.Length; i++)
				m_Pixels[i] = color;
		}

		// Coordinates outside the texture repeat or clamp by wrapMode.
		public Color GetPixel(int x, int y)
		{
			if (m_Pixels.Length == 0)
				return Color.clear;
			return m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (m_Pixels.Length == 0)
				return;
			m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)] = color;
		}

		// Row by row from the bottom left.
		public Color[] GetPixels()
		{
			return (Color[])m_Pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length < m_Pixels.Length)
				throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, m_Pixels, m_Pixels.Length);
		}

		// Nothing to upload.
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		/// <summary>
		/// makeNoLongerReadable is ignored here, so pixels stay readable; Unity frees the CPU copy,
		/// and later GetPixel calls then throw.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		int Wrap(int value, int size)
		{
			if (wrapMode == TextureWrapMode.Clamp)
				return Mathf.Clamp(value, 0, size - 1);
			value %= size;
			return value < 0 ? value + size : value;
		}
	}
}
