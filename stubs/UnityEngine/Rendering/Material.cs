// Stands in for UnityEngine.Material and Shader: named properties kept in memory (no drawing).
// color is "_Color", as in Unity. Shader globals are kept too.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Vector4> s_vectors = new Dictionary<string, Vector4>();

        /// <summary>There are no shader files here: every name gives a shader of that name.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }

        public static void SetGlobalVector(string propertyName, Vector4 vec) { s_vectors[propertyName] = vec; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
        readonly HashSet<string> m_keywords = new HashSet<string>();

        public Shader shader;
        public int renderQueue = -1;

        Material() : this((Shader)null) {}

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "New Material";
            m_colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        /// <summary>
        /// The string is taken as a shader name in this stub, unlike Unity, where this constructor
        /// takes shader source text.
        /// </summary>
        public Material(string contents) : this(Shader.Find(contents)) {}

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var p in mat.m_colors) m_colors[p.Key] = p.Value;
            foreach (var p in mat.m_floats) m_floats[p.Key] = p.Value;
            foreach (var p in mat.m_vectors) m_vectors[p.Key] = p.Value;
            foreach (var p in mat.m_textures) m_textures[p.Key] = p.Value;
            foreach (var p in mat.m_offsets) m_offsets[p.Key] = p.Value;
            foreach (var p in mat.m_scales) m_scales[p.Key] = p.Value;
            m_keywords.UnionWith(mat.m_keywords);
            renderQueue = mat.renderQueue;
        }

        public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
        public Color GetColor(string propertyName)
        {
            Color c;
            if (m_colors.TryGetValue(propertyName, out c)) return c;
            Vector4 v;
            return m_vectors.TryGetValue(propertyName, out v) ? (Color)v : default(Color);
        }

        public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return m_floats.TryGetValue(propertyName, out f) ? f : 0f; }
    }
}
