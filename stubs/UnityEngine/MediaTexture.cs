// Stand-in for Unity: textures (Texture, Texture2D, RenderTexture) and image encoding/decoding.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        BGRA32 = 14,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3,
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    /// <summary>Base of all textures: a size, sampling settings and a name.</summary>
    public class Texture : Object
    {
        internal int texWidth;
        internal int texHeight;

        public virtual int width { get => texWidth; set => throw new NotSupportedException("Texture.width cannot be set on " + GetType().Name); }
        public virtual int height { get => texHeight; set => throw new NotSupportedException("Texture.height cannot be set on " + GetType().Name); }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    /// <summary>
    /// A texture whose pixels live in memory: four bytes (r, g, b, a) a pixel, row 0 at the
    /// bottom as in Unity.
    /// </summary>
    public class Texture2D : Texture
    {
        byte[] pixels;
        bool readable = true;

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; } = 1;
        public bool isReadable => readable;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// The linear argument is never used in this stub, while Unity uses it to pick linear
        /// rather than sRGB colour space for the texture.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("Texture2D: width and height must be positive (" + width + "x" + height + ")");
            format = textureFormat;
            Allocate(width, height, mipChain);
        }

        void Allocate(int w, int h, bool mipChain)
        {
            texWidth = w;
            texHeight = h;
            pixels = new byte[checked(w * h * 4)];
            mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(w, h), 2)) : 1;
        }

        void CheckReadable()
        {
            if (!readable)
                throw new InvalidOperationException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
        }

        // Maps a coordinate into the texture according to wrapMode, as GetPixel does in Unity.
        int WrapCoord(int c, int size)
        {
            switch (wrapMode)
            {
                case TextureWrapMode.Repeat:
                    c %= size; if (c < 0) c += size; return c;
                case TextureWrapMode.Mirror:
                    {
                        int period = size * 2;
                        c %= period; if (c < 0) c += period;
                        return c < size ? c : period - 1 - c;
                    }
                case TextureWrapMode.MirrorOnce:
                    if (c < 0) c = -c - 1;
                    return c >= size ? size - 1 : c;
                default:
                    return c < 0 ? 0 : c >= size ? size - 1 : c;
            }
        }

        static byte ToByte(float f) => (byte)Math.Round((f < 0 ? 0 : f > 1 ? 1 : f) * 255f);

        void Store(int index, Color c)
        {
            switch (format)
            {
                case TextureFormat.RGB24:
                    pixels[index] = ToByte(c.r); pixels[index + 1] = ToByte(c.g); pixels[index + 2] = ToByte(c.b); pixels[index + 3] = 255;
                    break;
                case TextureFormat.Alpha8:
                    pixels[index] = 255; pixels[index + 1] = 255; pixels[index + 2] = 255; pixels[index + 3] = ToByte(c.a);
                    break;
                default:
                    pixels[index] = ToByte(c.r); pixels[index + 1] = ToByte(c.g); pixels[index + 2] = ToByte(c.b); pixels[index + 3] = ToByte(c.a);
                    break;
            }
        }

        Color Load(int index) =>
            new Color(pixels[index] / 255f, pixels[index + 1] / 255f, pixels[index + 2] / 255f, pixels[index + 3] / 255f);

        public void SetPixel(int x, int y, Color color)
        {
            CheckReadable();
            if (x < 0 || y < 0 || x >= texWidth || y >= texHeight) return;
            Store((y * texWidth + x) * 4, color);
        }

        public Color GetPixel(int x, int y)
        {
            CheckReadable();
            x = WrapCoord(x, texWidth);
            y = WrapCoord(y, texHeight);
            return Load((y * texWidth + x) * 4);
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, texWidth, texHeight, colors);
        /// <summary>
        /// The miplevel argument is ignored, so this overload always fills the top level, unlike
        /// Unity, which writes the colours into the given mip level.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel) => SetPixels(0, 0, texWidth, texHeight, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckReadable();
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("SetPixels: array size " + colors.Length + " is smaller than the block " + blockWidth + "x" + blockHeight);
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                {
                    int px = x + i, py = y + j;
                    if (px < 0 || py < 0 || px >= texWidth || py >= texHeight) continue;
                    Store((py * texWidth + px) * 4, colors[j * blockWidth + i]);
                }
        }

        public Color[] GetPixels() => GetPixels(0, 0, texWidth, texHeight);
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckReadable();
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        /// <summary>There is no GPU: pixels set are already what is drawn. Only the readable flag changes.</summary>
        public void Apply() => Apply(true, false);
        public void Apply(bool updateMipmaps) => Apply(updateMipmaps, false);
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            CheckReadable();
            if (makeNoLongerReadable) readable = false;
        }

        /// <summary>
        /// Replaces size and pixels with a decoded PNG or JPG (as Unity, PNGs become RGBA32 and
        /// JPGs RGB24). Returns false and leaves the texture as it was if the data is not an image.
        /// </summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try
            {
                img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (img == null || img.Data == null || img.Width <= 0 || img.Height <= 0) return false;

            bool isJpg = data.Length >= 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
            format = isJpg ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            Allocate(img.Width, img.Height, mipmapCount > 1);
            // The decoder gives the top row first; Unity keeps the bottom row first.
            int stride = img.Width * 4;
            for (int row = 0; row < img.Height; row++)
                Buffer.BlockCopy(img.Data, row * stride, pixels, (img.Height - 1 - row) * stride, stride);
            readable = !markNonReadable;
            return true;
        }

        // Pixel rows top first, as image files store them.
        byte[] TopDown(int components)
        {
            var outData = new byte[texWidth * texHeight * components];
            for (int row = 0; row < texHeight; row++)
            {
                int src = (texHeight - 1 - row) * texWidth * 4;
                int dst = row * texWidth * components;
                for (int i = 0; i < texWidth; i++)
                    for (int k = 0; k < components; k++)
                        outData[dst + i * components + k] = pixels[src + i * 4 + k];
            }
            return outData;
        }

        public byte[] EncodeToPNG()
        {
            CheckReadable();
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(TopDown(4), texWidth, texHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }

        public byte[] EncodeToJPG() => EncodeToJPG(75);
        public byte[] EncodeToJPG(int quality)
        {
            CheckReadable();
            quality = quality < 1 ? 1 : quality > 100 ? 100 : quality;
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(TopDown(3), texWidth, texHeight, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Copies a screen (or RenderTexture.active) rectangle into the texture at (destX, destY).
        /// Nothing is ever rendered here, so the source is opaque black.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        /// <summary>
        /// The recalculateMipMaps flag is ignored, since this stub keeps only one level of pixels,
        /// while Unity rebuilds the mip chain after the copy when it is true.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            CheckReadable();
            int srcW, srcH;
            RenderTexture rt = RenderTexture.active;
            if (rt != null) { srcW = rt.width; srcH = rt.height; }
            else { srcW = Screen.width; srcH = Screen.height; }

            int sx0 = Math.Max(0, (int)source.x), sy0 = Math.Max(0, (int)source.y);
            int sx1 = Math.Min(srcW, (int)(source.x + source.width)), sy1 = Math.Min(srcH, (int)(source.y + source.height));
            var black = new Color(0, 0, 0, 1);
            for (int y = sy0; y < sy1; y++)
                for (int x = sx0; x < sx1; x++)
                {
                    int dx = destX + (x - (int)source.x), dy = destY + (y - (int)source.y);
                    if (dx < 0 || dy < 0 || dx >= texWidth || dy >= texHeight) continue;
                    Store((dy * texWidth + dx) * 4, black);
                }
        }
    }

    /// <summary>A render target. Nothing draws into it; it keeps its size and state.</summary>
    public class RenderTexture : Texture
    {
        static RenderTexture activeTexture;
        static RenderTexture()
        {
            MediaClock.OnReset(() => activeTexture = null);
        }

        bool created;

        public static RenderTexture active
        {
            get => activeTexture != null ? activeTexture : null;
            set => activeTexture = value;
        }

        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            texWidth = width;
            texHeight = height;
            this.depth = depth;
        }

        public override int width
        {
            get => texWidth;
            set { if (created) throw new InvalidOperationException("Setting width of already created render texture is not supported!"); texWidth = value; }
        }
        public override int height
        {
            get => texHeight;
            set { if (created) throw new InvalidOperationException("Setting height of already created render texture is not supported!"); texHeight = value; }
        }

        public bool Create()
        {
            created = texWidth > 0 && texHeight > 0;
            return created;
        }
        public bool IsCreated() => created;
        public void Release() => created = false;

        internal override void OnObjectDestroyed()
        {
            created = false;
            if (ReferenceEquals(activeTexture, this)) activeTexture = null;
        }
    }

    /// <summary>Static image helpers, the same work as the Texture2D methods.</summary>
    public static class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data) => tex.LoadImage(data, false);
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable) => tex.LoadImage(data, markNonReadable);
        public static byte[] EncodeToJPG(Texture2D tex) => tex.EncodeToJPG();
        public static byte[] EncodeToJPG(Texture2D tex, int quality) => tex.EncodeToJPG(quality);
        public static byte[] EncodeToPNG(Texture2D tex) => tex.EncodeToPNG();
    }
}
