// Stand-in for the Unity engine: Material and Shader (properties kept by name; nothing is drawn). Plain replacement, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        Shader() { }

        /// <summary>Every shader name is taken to be in the build: one shared Shader per name.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Unity returns null for a shader it cannot find; this stub never does for a non-null
            // name, and makes and stores one on first request.
            if (!s_Shaders.TryGetValue(name, out var s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public partial class Material : Object
    {
        const string MainTex = "_MainTex";

        [SerializeField] Shader m_Shader;
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_TextureScales = new Dictionary<string, Vector2>();

        Material() : this(Shader.Find("Standard")) { }

        public Material(Shader shader) { m_Shader = shader; }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_TextureScales = new Dictionary<string, Vector2>(source.m_TextureScales);
        }

        public Shader shader { get => m_Shader; set => m_Shader = value; }

        public Texture mainTexture
        {
            get => m_Textures.TryGetValue(MainTex, out var t) ? t : null;
            set => SetTexture(MainTex, value);
        }

        public Vector2 mainTextureScale
        {
            get => m_TextureScales.TryGetValue(MainTex, out var s) ? s : new Vector2(1f, 1f);
            set => SetTextureScale(MainTex, value);
        }

        public void SetColor(string name, Color value) => m_Colors[name] = value;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public void SetVector(string name, Vector4 value) => m_Vectors[name] = value;
        public void SetTexture(string name, Texture value) => m_Textures[name] = value;
        public void SetTextureScale(string name, Vector2 value) => m_TextureScales[name] = value;
    }
}
