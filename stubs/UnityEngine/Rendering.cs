// Stand-in for the Unity engine's rendering, UI canvas and audio types. Art is a blank
// placeholder; textures hold real pixels, Camera.Render draws the scene's RawImages into its
// target texture and Texture2D.EncodeToPNG writes a real PNG. Playing audio is a log line.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get; set; }

        // As in Unity, the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material("Default-Material");
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>
    /// Only an emission rate is kept and nothing is ever emitted or drawn, whereas Unity's
    /// ParticleSystem also has Play, Stop and module properties such as emission.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public struct EmissionModule
        {
        }

        public float emissionRate { get; set; } = 10f;
    }

    public sealed class Sprite : Object
    {
        Texture2D m_Texture;

        Sprite()
        {
        }

        /// <summary>
        /// Always 100 by 100 here, whatever the art, whereas in Unity rect and textureRect give the
        /// sprite's real size and place in its texture.
        /// </summary>
        public Rect rect => new Rect(0f, 0f, 100f, 100f);

        public Rect textureRect => new Rect(0f, 0f, 100f, 100f);

        public Texture2D texture
        {
            get
            {
                // Unity's sprite texture is the loaded image, but here a blank 100x100 texture
                // named after the sprite is made on first read and then kept.
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(100, 100);
                    m_Texture.name = name;
                }
                return m_Texture;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        Material()
        {
        }

        public Material(string name) => this.name = name;

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            color = source.color;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
        }

        public Texture mainTexture { get; set; }

        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value) => m_Floats[name] = value;

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    // Pixels are stored bottom row first, as Unity's textures are.
    public class Texture : Object
    {
        internal Color32[] m_Pixels;

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color32[width * height];
        }

        public int width { get; private set; }

        public int height { get; private set; }
    }

    // SetPixels32/ReadPixels write the texture's own copy; Apply hands it to rendering, which
    // reads m_Pixels of the base class.
    public sealed class Texture2D : Texture
    {
        readonly Color32[] m_Data;
        readonly TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored and no mipmap levels are made, while Unity builds a mip chain when
        /// it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
            m_Format = textureFormat;
            m_Data = new Color32[width * height];
        }

        public TextureFormat format => m_Format;

        public Color32[] GetPixels32() => (Color32[])m_Data.Clone();

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != m_Data.Length)
            {
                throw new ArgumentException("Texture2D.SetPixels32: " + colors.Length + " colors for a " + width + "x" + height + " texture");
            }
            for (int i = 0; i < colors.Length; i++)
            {
                m_Data[i] = Stored(colors[i]);
            }
        }

        Color32 Stored(Color32 c)
        {
            if (m_Format == TextureFormat.RGB24)
            {
                c.a = 255;
            }
            return c;
        }

        public void Apply() => Array.Copy(m_Data, m_Pixels, m_Data.Length);

        // Copies a region of RenderTexture.active into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            // Unity reads from the screen when no RenderTexture is active, but here the call logs
            // an error and leaves the texture unchanged.
            if (rt == null)
            {
                Debug.LogError("ReadPixels: no active RenderTexture");
                return;
            }
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height && dx < width && dy < height)
                    {
                        m_Data[dy * width + dx] = Stored(rt.m_Pixels[sy * rt.width + sx]);
                    }
                }
            }
        }

        // An 8-bit RGBA PNG of the texture's pixels (top row first, as PNG wants).
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[height * (1 + width * 4)];
            int i = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[i++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_Data[y * width + x];
                    raw[i++] = c.r;
                    raw[i++] = c.g;
                    raw[i++] = c.b;
                    raw[i++] = c.a;
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[12 + data.Length];
            WriteInt(chunk, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }
            Array.Copy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            WriteInt(chunk, 8 + data.Length, (int)~crc);
            png.Write(chunk, 0, chunk.Length);
        }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : base(width, height) => this.depth = depth;

        public int depth { get; private set; }

        public static RenderTexture active { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }

        public float depth { get; set; }

        // Clears the target texture to white, then draws the texture of every active RawImage in
        // the scene, scaled (nearest neighbour) into its rect: sizeDelta, centred at the
        // texture's centre + anchoredPosition.
        public void Render()
        {
            RenderTexture target = targetTexture;
            if (target == null)
            {
                return;
            }
            Color32 white = new Color32(255, 255, 255, 255);
            for (int i = 0; i < target.m_Pixels.Length; i++)
            {
                target.m_Pixels[i] = white;
            }
            foreach (GameObject root in EngineHost.RootObjects)
            {
                foreach (RawImage image in root.GetComponentsInChildren<RawImage>())
                {
                    if (image.enabled && image.texture != null && image.texture != target)
                    {
                        Draw(target, image.texture, image.transform as RectTransform);
                    }
                }
            }
        }

        static void Draw(RenderTexture target, Texture texture, RectTransform rect)
        {
            Vector2 size = rect != null ? rect.sizeDelta : new Vector2(100f, 100f);
            Vector2 centre = new Vector2(target.width / 2f, target.height / 2f) + (rect != null ? rect.anchoredPosition : Vector2.zero);
            int w = (int)size.x, h = (int)size.y;
            int left = (int)Math.Round(centre.x - w / 2f), bottom = (int)Math.Round(centre.y - h / 2f);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int tx = left + x, ty = bottom + y;
                    if (tx < 0 || ty < 0 || tx >= target.width || ty >= target.height)
                    {
                        continue;
                    }
                    Color32 src = texture.m_Pixels[(y * texture.height / h) * texture.width + x * texture.width / w];
                    Color32 dst = target.m_Pixels[ty * target.width + tx];
                    int a = src.a;
                    target.m_Pixels[ty * target.width + tx] = new Color32(
                        (byte)((src.r * a + dst.r * (255 - a)) / 255),
                        (byte)((src.g * a + dst.g * (255 - a)) / 255),
                        (byte)((src.b * a + dst.b * (255 - a)) / 255),
                        (byte)Math.Max(dst.a, src.a));
                }
            }
        }
    }

    /// <summary>
    /// Canvas has no members here, whereas Unity's Canvas carries settings such as render mode,
    /// sorting order and scale factor.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool blocksRaycasts { get; set; } = true;

        public bool interactable { get; set; } = true;
    }

    /// <summary>
    /// Empty here, with no parameters, states or Play calls, so nothing ever animates, unlike with
    /// Unity's Animator.
    /// </summary>
    public sealed class Animator : Behaviour
    {
    }

    public sealed class AudioClip : Object
    {
        AudioClip()
        {
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public void Play() => Played(clip);

        public void PlayOneShot(AudioClip clip) => Played(clip);

        void Played(AudioClip played)
        {
            if (played != null && !mute)
            {
                Console.Error.WriteLine("audio: play " + played.name);
            }
        }
    }
}
