// Stand-in for UnityEngine.Texture2D (Unity engine): an image whose pixels are kept in memory, row by row from the bottom left.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color[width * height];
        }

        public int width { get; }
        public int height { get; }

        /// <summary>Coordinates outside the texture wrap round.</summary>
        public Color GetPixel(int x, int y)
        {
            if (m_pixels.Length == 0)
            {
                return Color.clear;
            }
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            return m_pixels[y * width + x];
        }

        /// <summary>Writes outside the texture are ignored.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                m_pixels[y * width + x] = color;
            }
        }

        public Color[] GetPixels() => (Color[])m_pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_pixels.Length)
            {
                throw new ArgumentException("SetPixels needs " + m_pixels.Length + " colours.");
            }
            m_pixels = (Color[])colors.Clone();
        }

        /// <summary>Nothing to upload headless.</summary>
        public void Apply()
        {
        }
    }
}
