// Stand-in for the Unity engine's assets: Sprite, Texture/Texture2D (pixels kept, images decoded to
// their size only), TextAsset, Material, AudioClip, AnimationClip, and ImageConversion. Nothing is drawn.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        [NonSerialized] internal byte[] data;
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipChain arguments are ignored here, while Unity keeps them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Keeps the bytes; the size is read from a PNG or JPEG header when there is one.</summary>
        public bool LoadImage(byte[] bytes)
        {
            // Any non-empty bytes return true and no pixels are decoded, unlike Unity, which
            // decodes the image and returns false on data it can't read.
            if (bytes == null || bytes.Length == 0) return false;
            data = bytes;
            pixels = null;
            if (bytes.Length > 24 && bytes[0] == 0x89 && bytes[1] == 'P')
            {
                width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
                height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            }
            else if (bytes.Length > 4 && bytes[0] == 0xFF && bytes[1] == 0xD8)
            {
                for (int i = 2; i + 8 < bytes.Length;)
                {
                    if (bytes[i] != 0xFF) break;
                    int marker = bytes[i + 1], len = (bytes[i + 2] << 8) | bytes[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        height = (bytes[i + 5] << 8) | bytes[i + 6];
                        width = (bytes[i + 7] << 8) | bytes[i + 8];
                        break;
                    }
                    i += 2 + len;
                }
            }
            return true;
        }
        /// <summary>
        /// Both encoders ignore quality and pixels. They give back the loaded bytes unchanged, or
        /// four fixed bytes when nothing was loaded, where Unity encodes the current pixels.
        /// </summary>
        public byte[] EncodeToJPG(int quality = 75) => data ?? new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 };
        public byte[] EncodeToPNG() => data ?? new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' };
        Color[] Pixels => pixels != null && pixels.Length == width * height ? pixels : (pixels = new Color[Math.Max(0, width * height)]);
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[Math.Max(0, blockWidth * blockHeight)];
            Color[] all = Pixels;
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (x + i < width && y + j < height) block[j * blockWidth + i] = all[(y + j) * width + x + i];
            return block;
        }
        public void SetPixels(Color[] colors) { pixels = colors; }
        public bool Resize(int width, int height) { this.width = width; this.height = height; pixels = null; return true; }
        public void Apply() { }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data) => tex.LoadImage(data);
        public static byte[] EncodeToJPG(Texture2D tex, int quality = 75) => tex.EncodeToJPG(quality);
        public static byte[] EncodeToPNG(Texture2D tex) => tex.EncodeToPNG();
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        internal Sprite(string name) { objName = name; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite(texture != null ? texture.name : "") { texture = texture, rect = rect, pivot = pivot };
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) { this.text = text; data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; text = System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        public string text { get; }
        public byte[] bytes => data;
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public Material(Material source) { objName = source.name; mainTexture = source.mainTexture; color = source.color; }
        public Material(Shader shader) { objName = shader != null ? shader.name : ""; }
        internal Material(string name) { objName = name; }
    }

    /// <summary>Only a name (the UI's default material is made from one).</summary>
    public class Shader : Object
    {
        /// <summary>
        /// This never gives null, where Unity gives null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name) => new Shader { objName = name };
    }

    public class AudioClip : Object
    {
        internal AudioClip(string name) { objName = name; }
        /// <summary>
        /// Every clip lasts one second here.
        /// </summary>
        public float length => 1f;
    }

    public class AnimationClip : Object
    {
        internal AnimationClip(string name) { objName = name; }
    }
}
