// Stand-in for the engine's Texture, Texture2D and RenderTexture: real pixel arrays, nothing draws.
using System;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        int w, h;

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Init(width, height);
        }

        void Init(int width, int height)
        {
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            pixels = new Color32[w * h];
        }

        public override int width { get => w; set { } }
        public override int height { get => h; set { } }

        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return Color.clear;
            x = Wrap(x, w); y = Wrap(y, h);
            return pixels[y * w + x];
        }

        int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat) { v %= size; return v < 0 ? v + size : v; }
            return v < 0 ? 0 : v >= size ? size - 1 : v;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            pixels[y * w + x] = color;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("Texture2D.SetPixels: array size does not match texture size");
            for (int i = 0; i < colors.Length; i++) pixels[i] = colors[i];
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("Texture2D.SetPixels32: array size does not match texture size");
            Array.Copy(colors, pixels, colors.Length);
        }

        /// <summary>
        /// All three overloads do nothing, because GetPixel and EncodeToPNG read the pixel array
        /// directly. Unity's Apply uploads changed pixels to the GPU, and without it the changes
        /// are not drawn.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public byte[] EncodeToPNG() => Png.Encode(pixels, w, h);

        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted here, and anything else returns false with the texture
            // unchanged. Unity's LoadImage also reads JPG.
            if (!Png.TryDecode(data, out var px, out var pw, out var ph)) return false;
            w = pw; h = ph; pixels = px;
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture() : this(256, 256, 0) { }
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
            this.format = format;
        }
        public RenderTexture(RenderTexture textureToCopy) : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format) { }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool Create() => true;
        public void Release() { }
    }
}
