// Stands in for UnityEngine's art assets: Mesh, Texture, Texture2D, Sprite. There is no art
// here; they keep sizes, bounds and, for Texture2D, pixels in memory.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;

        public TextureFormat format { get; private set; }

        Texture2D() : this(0, 0) {}

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) {}

        /// <summary>
        /// The mipmap argument is ignored and no mip levels are kept, unlike Unity, which builds a
        /// mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            base.width = width;
            base.height = height;
            this.format = format;
            m_pixels = new Color[Math.Max(0, width * height)];
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit);
                Vector2 center = new Vector2(size.x * 0.5f - pivot.x / pixelsPerUnit, size.y * 0.5f - pivot.y / pixelsPerUnit);
                return new Bounds(center, size);
            }
        }
    }
}
