// Stand-in for Unity: Material and Shader (named property stores; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader is only a name here; Find gives one shared object per name.</summary>
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static Shader()
        {
            MediaClock.OnReset(() => { lock (shaders) shaders.Clear(); });
        }

        Shader(string shaderName) { name = shaderName; }

        /// <summary>
        /// Any non-empty name gives a shader in this stub, created on first request, while Unity's
        /// Shader.Find returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out var s) || s == null)
                    shaders[name] = s = new Shader(name);
                return s;
            }
        }
    }

    /// <summary>
    /// A material keeps its shader and the values set on it, by property name. color is the
    /// "_Color" property and mainTexture "_MainTex", as in Unity.
    /// </summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        // The renderer this material was instantiated for by Renderer.material (null for a shared one).
        internal Renderer instanceOwner;

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        public Material(string name)
        {
            this.name = name ?? "";
            shader = Shader.Find("Standard");
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.ints) ints[kv.Key] = kv.Value;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in source.vectors) vectors[kv.Key] = kv.Value;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        /// <summary>
        /// Only names that were set on this material count here, while Unity answers from the
        /// properties the shader declares, whether or not a value was ever set.
        /// </summary>
        public bool HasProperty(string name) =>
            floats.ContainsKey(name) || ints.ContainsKey(name) || colors.ContainsKey(name) ||
            vectors.ContainsKey(name) || textures.ContainsKey(name);

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : ints.TryGetValue(name, out var i) ? i : 0f;

        public void SetInt(string name, int value) => ints[name] = value;
        public int GetInt(string name) => ints.TryGetValue(name, out var v) ? v : floats.TryGetValue(name, out var f) ? (int)f : 0;

        public void SetColor(string name, Color value) => colors[name] = value;
        // An unset "_Color" reads white, the default of Unity's shaders.
        public Color GetColor(string name) =>
            colors.TryGetValue(name, out var c) ? c : name == "_Color" ? Color.white : vectors.TryGetValue(name, out var v) ? (Color)v : new Color(0, 0, 0, 0);

        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name)
        {
            if (vectors.TryGetValue(name, out var v)) return v;
            if (colors.TryGetValue(name, out var c)) return new Vector4(c.r, c.g, c.b, c.a);
            return name == "_Color" ? new Vector4(1, 1, 1, 1) : Vector4.zero;
        }

        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }
}
