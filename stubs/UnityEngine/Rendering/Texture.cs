// Stand-in for Unity's Texture, Texture2D, RenderTexture and Sprite: pixel data held in memory
// (bottom row first, as in Unity); PNG encoding and decoding are real (see PngCodec).
using System;

namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture rectangle is out of bounds");
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(m_Pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length)
                throw new ArgumentException("Array size must match the texture's width * height");
            Array.Copy(colors, m_Pixels, colors.Length);
        }

        // Uploading to the GPU has nothing to do here: the pixels are already the texture's.
        public void Apply() { }

        public byte[] EncodeToPNG() { return PngCodec.Encode(m_Pixels, width, height); }

        // Replaces size and contents with the decoded PNG; false (texture unchanged) if the data is not a PNG this reads.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            var px = PngCodec.Decode(data, out w, out h);
            if (px == null) return false;
            width = w;
            height = h;
            m_Pixels = px;
            return true;
        }
    }

    /// <summary>Nothing is rendered: a render texture is its size only.</summary>
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create() { return true; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
                throw new ArgumentException("Could not create sprite: rect is outside the texture");
            // pivot is given normalized and kept in pixels, as Sprite.pivot is in Unity.
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }
    }
}

namespace UnityEngine.Sprites
{
    // Stand-in for Unity's UnityEngine.Sprites namespace (imported by UISpriteAnimation; nothing in it is called).
    public static class DataUtility
    {
    }
}
