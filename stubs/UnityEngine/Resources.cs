// Stand-in for Unity: Resources (plain files under Assets/Resources), TextAsset, Application, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public byte[] bytes => data;
        public string text
        {
            get
            {
                using var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true);
                return r.ReadToEnd();
            }
        }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void ClearCache() => cache.Clear();

        static readonly string[] textExt = { ".txt", ".csv", ".bytes", ".json", ".xml" };
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg" };
        static readonly string[] allExt = textExt.Concat(imageExt).Concat(new[] { ".prefab", ".mat", ".renderTexture" }).ToArray();

        public static Object Load(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (cache.TryGetValue(path, out var hit) && hit) return hit;
            string file = FindFile(path);
            if (file == null) return null;
            Object asset = Read(file);
            if (asset != null) cache[path] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            if (o == null || systemTypeInstance.IsInstanceOfType(o)) return o;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponent(systemTypeInstance);
            return null;
        }

        /// <summary>
        /// Nothing is unloaded and the cache above keeps every loaded asset; Unity frees assets
        /// that nothing references any more, while this stub only hands back an operation already
        /// marked finished.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        // <project>/Assets/Resources/<path>.<ext>, names matched without regard to case as Unity does.
        static string FindFile(string path)
        {
            string dir = Path.Combine(Application.ProjectDir, "Assets", "Resources");
            var parts = path.Replace('\\', '/').Split('/').Where(p => p.Length > 0).ToArray();
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string next = Path.Combine(dir, parts[i]);
                if (!Directory.Exists(next))
                {
                    if (!Directory.Exists(dir)) return null;
                    next = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                    if (next == null) return null;
                }
                dir = next;
            }
            if (!Directory.Exists(dir) || parts.Length == 0) return null;
            string name = parts[parts.Length - 1];
            foreach (var ext in allExt)
            {
                string f = Path.Combine(dir, name + ext);
                if (File.Exists(f)) return f;
            }
            foreach (var ext in allExt)
            {
                var f = Directory.GetFiles(dir).FirstOrDefault(x => string.Equals(Path.GetFileName(x), name + ext, StringComparison.OrdinalIgnoreCase));
                if (f != null) return f;
            }
            return null;
        }

        static Object Read(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            // A .mat file comes out as a bare Material named after the file, and its contents are
            // never read. A render texture is always 1280x720 with a 24-bit depth buffer. Unity
            // restores both from their saved settings.
            Object o;
            if (textExt.Contains(ext)) o = new TextAsset(File.ReadAllBytes(file));
            else if (imageExt.Contains(ext))
            {
                var tex = new Texture2D(2, 2);
                if (!ImageConversion.LoadImage(tex, File.ReadAllBytes(file))) Debug.LogWarning("Resources: cannot read image " + file);
                o = tex;
            }
            else if (ext == ".prefab") o = ReadPrefab(file, name);
            else if (ext == ".mat") o = new Material(name);
            else if (ext == ".rendertexture") o = new RenderTexture(1280, 720, 24);
            else return null;
            o.name = name;
            return o;
        }

        // A prefab is plain text: one component class name per line; "child Name" opens a child
        // whose lines are indented further.
        static GameObject ReadPrefab(string file, string name)
        {
            var root = new GameObject(name, false) { isAsset = true };
            var stack = new Stack<(GameObject go, int indent)>();
            stack.Push((root, -1));
            foreach (var raw in File.ReadAllLines(file))
            {
                string line = raw.TrimEnd();
                string trimmed = line.TrimStart();
                if (trimmed.Length == 0 || trimmed.StartsWith("#") || trimmed.StartsWith("//")) continue;
                int indent = line.Length - trimmed.Length;
                while (stack.Count > 1 && stack.Peek().indent >= indent) stack.Pop();
                var owner = stack.Peek().go;
                if (trimmed.StartsWith("child "))
                {
                    var child = new GameObject(trimmed.Substring(6).Trim(), false);
                    child.transform.SetParent(owner.transform, false);
                    stack.Push((child, indent));
                    continue;
                }
                var type = FindComponentType(trimmed);
                if (type == null) Debug.LogWarning("Prefab " + name + ": unknown component " + trimmed);
                else owner.AddComponent(type);
            }
            WireReferences(root);
            return root;
        }

        // The text format holds no field values: an empty serialized reference to a component is
        // pointed at the component of that type on the same object, or else below it.
        static void WireReferences(GameObject root)
        {
            foreach (var c in root.GetComponentsInChildren<Component>(true))
                for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!typeof(Component).IsAssignableFrom(f.FieldType) || f.GetValue(c) != null) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        var target = c.gameObject.GetComponentInChildren(f.FieldType, true);
                        if (target != null) f.SetValue(c, target);
                    }
        }

        static Type FindComponentType(string name)
        {
            foreach (var a in new[] { typeof(Resources).Assembly }.Concat(Engine.GameAssemblies()))
                foreach (var t in Engine.TypesOf(a))
                    if (t.Name == name && !t.IsAbstract && !t.ContainsGenericParameters && typeof(Component).IsAssignableFrom(t)) return t;
            return null;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        static string projectDir;

        // The first folder, walking up from the working folder and then from the program's folder, that has Assets/Resources.
        internal static string ProjectDir
        {
            get
            {
                if (projectDir != null) return projectDir;
                foreach (var start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return projectDir = d.FullName;
                return projectDir = Environment.CurrentDirectory;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                // The path comes from this environment variable or from a fixed folder under the
                // user's home. Unity instead builds it from the company and product names in the
                // player settings.
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "VNGame");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string streamingAssetsPath => Path.Combine(ProjectDir, "Assets", "StreamingAssets");
        public static string dataPath => Path.Combine(ProjectDir, "Assets");
        /// <summary>
        /// These are fixed values: the platform is always LinuxPlayer, and the code always reports
        /// a player in play mode. Unity reports the platform and editor state it actually runs in.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() => Quit(0);
        /// <summary>
        /// exitCode is ignored, and repeat calls are dropped: the stub only sends the quit messages
        /// once and sets the host's quit flag. Unity ends the player with that exit code.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (Host.QuitRequested) return;
            Debug.Log("Application.Quit");
            Engine.QuitMessages();
            Host.QuitRequested = true;
        }
    }

    // Unity's rules: public fields and [SerializeField] fields, no properties, no statics.
    public static class JsonUtility
    {
        sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                var chain = new List<Type>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (Storable(f.FieldType, true)) list.Add(f);
                    }
                return list;
            }
            // Primitives, enums, strings, the engine's value types, [Serializable] classes, and one level of array or List.
            static bool Storable(Type t, bool collectionAllowed)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
                if (t.IsArray) return collectionAllowed && t.GetArrayRank() == 1 && Storable(t.GetElementType(), false);
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    return collectionAllowed && Storable(t.GetGenericArguments()[0], false);
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
                if (t.IsValueType && t.Namespace == "UnityEngine") return true;
                return !t.IsAbstract && !t.IsInterface && t.IsSerializable && !typeof(System.Collections.IEnumerable).IsAssignableFrom(t);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true; p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var s = new JsonSerializerSettings
            {
                ContractResolver = settings.ContractResolver,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Formatting = prettyPrint ? Formatting.Indented : Formatting.None,
            };
            return JsonConvert.SerializeObject(obj, s);
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, settings);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }
}
