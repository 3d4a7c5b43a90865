// Stand-in for the Unity engine: Texture, Texture2D, RenderTexture, Sprite and their enums (sizes and settings kept; no GPU). Plain replacement, not Unity's code.
namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    public enum RenderTextureFormat
    {
        Default = 7,
        DefaultHDR = 9,
        RFloat = 14,
    }

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1,
    }

    public partial class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;
        [SerializeField] FilterMode m_FilterMode = FilterMode.Bilinear;
        [SerializeField] TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;

        protected Texture() { }

        public virtual int width => m_Width;
        public virtual int height => m_Height;
        public FilterMode filterMode { get => m_FilterMode; set => m_FilterMode = value; }
        public TextureWrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }
    }

    public partial class Texture2D : Texture
    {
        [SerializeField] TextureFormat m_Format;
        Color[] m_Pixels;

        Texture2D() : this(0, 0) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        /// <summary>
        /// mipChain is ignored here; in Unity it decides whether the texture gets mipmap levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
        }

        public TextureFormat format => m_Format;

        /// <summary>Takes the size from PNG or JPEG data (pixels are not decoded). Other data gives Unity's 8x8 error image and false.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            // markNonReadable is ignored, and pixels set earlier with SetPixel are dropped without
            // being replaced, whereas Unity fills the texture with the decoded image.
            m_Pixels = null;
            if (ImageSize(data, out int w, out int h)) { m_Width = w; m_Height = h; return true; }
            m_Width = m_Height = 8;
            return false;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
            {
                w = BigEndian(d, 16, 4);
                h = BigEndian(d, 20, 4);
                return w > 0 && h > 0;
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) { i++; continue; }
                byte m = d[i + 1];
                if (m == 0xFF || m == 0x01 || (m >= 0xD0 && m <= 0xD9)) { i += 2; continue; }
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = BigEndian(d, i + 5, 2);
                    w = BigEndian(d, i + 7, 2);
                    return w > 0 && h > 0;
                }
                i += 2 + BigEndian(d, i + 2, 2);
            }
            return false;
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | d[at + i];
            return v;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels ??= new Color[m_Width * m_Height];
            m_Pixels[y * m_Width + x] = color;
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }

    public partial class RenderTexture : Texture
    {
        [SerializeField] int m_Depth;
        [SerializeField] RenderTextureFormat m_Format;

        RenderTexture() { }

        RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            m_Depth = depth;
            m_Format = format;
        }

        /// <summary>
        /// Makes a new texture on every call; Unity instead hands out textures from a pool and may
        /// return one released earlier with matching settings.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) =>
            new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };

        /// <summary>
        /// Does nothing here; in Unity this gives the texture back to the pool for reuse.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public partial class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;
        [SerializeField] Vector2 m_Pivot;
        [SerializeField] float m_PixelsPerUnit = 100f;
        [SerializeField] SpriteMeshType m_MeshType;

        // A placeholder sprite: a blank texture and an empty rect.
        Sprite() { m_Texture = new Texture2D(0, 0); }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, SpriteMeshType meshType)
        {
            m_Texture = texture;
            m_Rect = rect;
            m_Pivot = pivot;
            m_PixelsPerUnit = pixelsPerUnit;
            m_MeshType = meshType;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            if (texture == null) return null;
            return new Sprite(texture, rect, pivot, pixelsPerUnit, meshType);
        }

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        public float pixelsPerUnit => m_PixelsPerUnit;
    }
}
