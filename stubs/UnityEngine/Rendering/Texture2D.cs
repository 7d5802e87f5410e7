// Stand-in for UnityEngine.Texture2D (Unity engine): an image whose pixels are kept in memory, row by row from the bottom left.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture2D : Texture
    {
        readonly int m_width;
        readonly int m_height;
        Color[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture2D size must not be negative.");
            }
            m_width = width;
            m_height = height;
            format = textureFormat;
            m_pixels = new Color[width * height];
        }

        public TextureFormat format { get; }

        public override int width => m_width;
        public override int height => m_height;

        /// <summary>Coordinates outside the texture wrap or clamp as wrapMode says.</summary>
        public Color GetPixel(int x, int y)
        {
            if (m_pixels.Length == 0)
            {
                return Color.clear;
            }
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, m_width - 1);
                y = Mathf.Clamp(y, 0, m_height - 1);
            }
            else
            {
                x = ((x % m_width) + m_width) % m_width;
                y = ((y % m_height) + m_height) % m_height;
            }
            return m_pixels[y * m_width + x];
        }

        /// <summary>Writes outside the texture are ignored.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < m_width && y >= 0 && y < m_height)
            {
                m_pixels[y * m_width + x] = color;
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

        /// <summary>Nothing to upload headless; counts the update.</summary>
        public void Apply() => updateCount++;
    }
}
