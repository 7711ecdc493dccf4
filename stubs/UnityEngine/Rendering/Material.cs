// Stands in for UnityEngine.Material and Shader: named properties kept in memory (no drawing).
// color is "_Color" and mainTexture "_MainTex", as in Unity. Shader globals are kept too.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Vector4> s_vectors = new Dictionary<string, Vector4>();
        static readonly Dictionary<string, float> s_floats = new Dictionary<string, float>();
        static readonly Dictionary<string, Texture> s_textures = new Dictionary<string, Texture>();
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly List<string> s_idNames = new List<string>();

        public int maximumLOD = -1;
        public int renderQueue = 2000;
        public bool isSupported { get { return true; } }

        /// <summary>There are no shader files here: every name gives a shader of that name.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_ids.TryGetValue(name, out id))
            {
                id = s_idNames.Count;
                s_idNames.Add(name);
                s_ids[name] = id;
            }
            return id;
        }

        internal static string IDToName(int id) { return id >= 0 && id < s_idNames.Count ? s_idNames[id] : "#" + id; }

        public static void SetGlobalVector(string propertyName, Vector4 vec) { s_vectors[propertyName] = vec; }
        public static Vector4 GetGlobalVector(string propertyName) { Vector4 v; return s_vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero; }
        public static void SetGlobalColor(string propertyName, Color color) { s_vectors[propertyName] = color; }
        public static Color GetGlobalColor(string propertyName) { return GetGlobalVector(propertyName); }
        public static void SetGlobalFloat(string propertyName, float value) { s_floats[propertyName] = value; }
        public static float GetGlobalFloat(string propertyName) { float f; return s_floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public static void SetGlobalInt(string propertyName, int value) { SetGlobalFloat(propertyName, value); }
        public static int GetGlobalInt(string propertyName) { return (int)GetGlobalFloat(propertyName); }
        public static void SetGlobalTexture(string propertyName, Texture tex) { s_textures[propertyName] = tex; }
        public static Texture GetGlobalTexture(string propertyName) { Texture t; return s_textures.TryGetValue(propertyName, out t) ? t : null; }
        public static void EnableKeyword(string keyword) {}
        public static void DisableKeyword(string keyword) {}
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

        public Material(string contents) : this(Shader.Find(contents)) {}

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public string[] shaderKeywords
        {
            get { return new List<string>(m_keywords).ToArray(); }
            set { m_keywords.Clear(); if (value != null) m_keywords.UnionWith(value); }
        }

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

        /// <summary>Whether the property was ever set (there is no shader to declare it).</summary>
        public bool HasProperty(string propertyName)
        {
            return m_colors.ContainsKey(propertyName) || m_floats.ContainsKey(propertyName)
                || m_vectors.ContainsKey(propertyName) || m_textures.ContainsKey(propertyName);
        }

        public bool HasProperty(int nameID) { return HasProperty(Shader.IDToName(nameID)); }

        public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
        public Color GetColor(string propertyName)
        {
            Color c;
            if (m_colors.TryGetValue(propertyName, out c)) return c;
            Vector4 v;
            return m_vectors.TryGetValue(propertyName, out v) ? (Color)v : default(Color);
        }
        public void SetColor(int nameID, Color color) { SetColor(Shader.IDToName(nameID), color); }
        public Color GetColor(int nameID) { return GetColor(Shader.IDToName(nameID)); }

        public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return m_floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IDToName(nameID), value); }
        public float GetFloat(int nameID) { return GetFloat(Shader.IDToName(nameID)); }

        public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }

        public void SetVector(string propertyName, Vector4 vector) { m_vectors[propertyName] = vector; }
        public Vector4 GetVector(string propertyName)
        {
            Vector4 v;
            if (m_vectors.TryGetValue(propertyName, out v)) return v;
            Color c;
            return m_colors.TryGetValue(propertyName, out c) ? (Vector4)c : Vector4.zero;
        }

        public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { Texture t; return m_textures.TryGetValue(propertyName, out t) ? t : null; }

        public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }
        public Vector2 GetTextureScale(string propertyName) { Vector2 v; return m_scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }

        public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_keywords.Contains(keyword); }
    }
}
