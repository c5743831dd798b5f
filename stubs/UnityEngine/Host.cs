// Stand-in for Unity: the engine loop (frames, messages, scenes, destroy) and the Host API that drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static Action OnReset;

        // Destroys everything and brings the engine and the game's static state back to the start.
        public static void Reset()
        {
            Engine.Clear();
            Log.Clear();
            QuitRequested = false;
            Input.ResetState();
            Resources.ClearCache();
            Random.ResetState();
            Screen.ResetState();
            Cursor.visible = true;
            QualitySettings.vSyncCount = 1;
            Application.targetFrameRate = -1;
            try { OnReset?.Invoke(); } catch (Exception e) { Engine.Report(e); }
            Engine.ResetGameStatics();
        }

        // Boots the engine on a first scene, as the Unity player does.
        public static void Start(string firstScene)
        {
            Reset();
            Engine.LoadReferencedAssemblies();
            Engine.RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
            Engine.LoadNow(firstScene, LoadSceneMode.Single);
            Engine.RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        public static void Frame() => Engine.RunFrame();
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Engine.RunFrame();
        }

        // Input queue: each entry is applied on its own frame, in order.
        public static void KeyDown(KeyCode key) => Input.Enqueue(s => s.Press(key));
        public static void KeyUp(KeyCode key) => Input.Enqueue(s => s.Release(key));
        public static void Key(KeyCode key) { KeyDown(key); KeyUp(key); }
        public static void MouseMove(float x, float y) => Input.Enqueue(s => s.Move(x, y));
        public static void Click(float x, float y)
        {
            MouseMove(x, y);
            KeyDown(KeyCode.Mouse0);
            KeyUp(KeyCode.Mouse0);
        }
        public static void RightClick() { KeyDown(KeyCode.Mouse1); KeyUp(KeyCode.Mouse1); }
        public static void Wheel(float delta) => Input.Enqueue(s => s.wheel = delta);
        public static int PendingInput => Input.QueueLength;

        // One line per active object: path, screen position, image, text, alpha.
        public static string Tree()
        {
            var sb = new System.Text.StringBuilder();
            var cam = Camera.main;
            foreach (var root in Engine.OrderedRoots())
                foreach (var g in Engine.Subtree(root))
                {
                    if (!g.activeInHierarchy) continue;
                    var path = g.name;
                    for (var t = g.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
                    sb.Append(path);
                    if (cam != null)
                    {
                        var p = cam.WorldToScreenPoint(g.transform.position);
                        sb.Append($"  @({Mathf.RoundToInt(p.x)},{Mathf.RoundToInt(Screen.height - p.y)})");
                    }
                    var sr = g.GetComponent<SpriteRenderer>();
                    if (sr != null)
                    {
                        var tex = sr.sprite != null ? sr.sprite.texture : null;
                        if (tex != null && !string.IsNullOrEmpty(tex.name)) sb.Append(" img=" + tex.name);
                    }
                    var tm = g.GetComponent<TextMesh>();
                    if (tm != null) sb.Append(" text=\"" + (tm.text ?? "").Replace("\n", "\\n") + "\"");
                    var au = g.GetComponent<AudioSource>();
                    if (au != null && au.isPlaying && au.clip != null) sb.Append(" plays=" + au.clip.name);
                    if (sr != null && sr.color.a < 1f)
                        sb.Append(" alpha=" + sr.color.a.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
                    sb.Append('\n');
                }
            return sb.ToString();
        }
    }

    internal static class Engine
    {
        internal static readonly string[] MsgNames =
            { "Awake", "OnEnable", "OnDisable", "Start", "Update", "LateUpdate", "FixedUpdate", "OnDestroy", "OnGUI", "OnApplicationQuit" };
        internal const int MAwake = 0, MOnEnable = 1, MOnDisable = 2, MStart = 3, MUpdate = 4, MLateUpdate = 5,
            MFixedUpdate = 6, MOnDestroy = 7, MOnGUI = 8, MOnApplicationQuit = 9;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        internal static SceneData ActiveScene;
        internal static SceneData DdolScene = NewDdol();
        static SceneData forcedScene;

        class Pending { public string name; public LoadSceneMode mode; public SceneData unload; public AsyncOperation op; public int frame; }
        static readonly List<Pending> pending = new List<Pending>();
        static readonly List<AsyncOperation> finishing = new List<AsyncOperation>();
        static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();

        internal static int FrameNo;
        internal static double ScaledTime, UnscaledTime;
        internal static bool InEndOfFrame;
        internal const float FrameTime = 1f / 60f;

        static SceneData NewDdol() => new SceneData("DontDestroyOnLoad") { loaded = true };

        internal static void Clear()
        {
            foreach (var co in Coroutines) co.done = true;
            foreach (var g in Objects)
            {
                foreach (var c in g.comps) { c.destroyed = true; try { c.OnObjectDestroyed(); } catch { } }
                g.destroyed = true;
                g.live = false;
            }
            Objects.Clear(); Components.Clear(); Coroutines.Clear(); Loaded.Clear();
            pending.Clear(); finishing.Clear(); destroyQueue.Clear();
            ActiveScene = null; forcedScene = null;
            DdolScene = NewDdol();
            FrameNo = 0; ScaledTime = 0; UnscaledTime = 0; InEndOfFrame = false;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = FrameTime;
        }

        // ---- registry ----

        internal static SceneData SceneForNew() => forcedScene ?? ActiveScene;
        internal static void Register(GameObject g) { g.live = true; Objects.Add(g); }
        internal static void RegisterComponent(Component c) => Components.Add(c);

        internal static IEnumerable<GameObject> Roots(SceneData d) =>
            Objects.Where(g => !g.destroyed && g.tr.parentTr == null && g.sceneData == d);

        internal static IEnumerable<GameObject> OrderedRoots()
        {
            var list = new List<GameObject>();
            foreach (var d in Loaded.ToArray()) list.AddRange(Roots(d));
            list.AddRange(Roots(DdolScene));
            list.AddRange(Roots(null));
            return list;
        }

        internal static List<GameObject> Subtree(GameObject g)
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                if (t.destroyed) return;
                list.Add(t.go);
                foreach (var c in t.children.ToArray()) Walk(c);
            }
            Walk(g.tr);
            return list;
        }

        internal static void RefreshTree(GameObject g)
        {
            foreach (var c in Subtree(g).SelectMany(x => x.comps).ToArray())
                if (!(c is Transform)) c.Refresh();
        }

        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool absolute = name.StartsWith("/");
            var parts = name.Split('/').Where(p => p.Length > 0).ToArray();
            if (parts.Length == 0) return null;
            foreach (var root in OrderedRoots())
                foreach (var g in Subtree(root))
                {
                    if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                    Transform t = g.tr;
                    bool ok = true;
                    for (int i = parts.Length - 2; i >= 0 && ok; i--)
                    {
                        t = t.parentTr;
                        ok = t != null && t.name == parts[i];
                    }
                    if (ok && absolute && t.parentTr != null) ok = false;
                    if (ok) return g;
                }
            return null;
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> msgLookup = new Dictionary<(Type, string), MethodInfo>();

        // Finds a method by name on the type or its bases (private ones too), below Component.
        internal static MethodInfo FindMessage(Type type, string name, object arg)
        {
            if (arg == null && msgLookup.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
                if (arg != null)
                    found = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
                found = found ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms.FirstOrDefault();
                if (found != null) break;
            }
            if (arg == null) msgLookup[(type, name)] = found;
            return found;
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Debug.LogError("Exception: " + e);
        }

        static void Pass(int msg, bool needStarted)
        {
            foreach (var c in Components.ToArray())
            {
                if (!c.Running || !c.awoken || (needStarted && !c.started)) continue;
                c.Call(msg);
            }
        }

        // ---- the frame ----

        internal static void RunFrame()
        {
            FrameNo++;
            foreach (var op in finishing.ToArray())
                if (op.doneFrame <= FrameNo) { finishing.Remove(op); op.Finish(); }
            Input.BeginFrame();

            foreach (var c in Components.ToArray())
            {
                if (!c.Running || !c.awoken || c.started) continue;
                c.started = true;
                c.Call(MStart);
            }
            // FixedUpdate runs exactly once per frame here, even at timeScale 0, whereas Unity
            // runs it as many times as fixedDeltaTime fits into the scaled time passed, which may
            // be none.
            Pass(MFixedUpdate, true);
            Pass(MUpdate, true);
            ResumeCoroutines(false);
            Pass(MLateUpdate, true);
            Pass(MOnGUI, true);
            InEndOfFrame = true;
            ResumeCoroutines(true);
            InEndOfFrame = false;

            try { MediaClock.MediaTick(FrameTime); } catch (Exception e) { Report(e); }
            ProcessScenes();
            foreach (var d in destroyQueue.ToArray())
            {
                if (d.time > ScaledTime + 1e-6) continue;
                destroyQueue.Remove(d);
                if (d.obj) DestroyNow(d.obj);
            }
            Objects.RemoveAll(g => g.destroyed);
            Components.RemoveAll(c => c.destroyed);
            Coroutines.RemoveAll(c => c.done);

            ScaledTime += FrameTime * Time.timeScale;
            UnscaledTime += FrameTime;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (co.done) continue;
                var o = co.owner;
                if (o.destroyed || o.go == null || !o.go.activeInHierarchy) { co.Stop(); continue; }
                if (co.Ready(endOfFrame)) co.Step();
            }
        }

        internal static void QuitMessages()
        {
            foreach (var c in Components.ToArray())
                if (c.Running && c.awoken) c.Call(MOnApplicationQuit);
        }

        // ---- scenes ----

        internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode, bool sync = false)
        {
            // Requested during a frame, a sync load (frame set one back) takes effect in
            // ProcessScenes at the end of that same frame and an async one at the end of the next;
            // either AsyncOperation then finishes at the start of the following frame through
            // doneFrame. A Unity async load instead takes as many frames as loading needs.
            var p = new Pending { name = name, mode = mode, op = new AsyncOperation(), frame = sync ? FrameNo - 1 : FrameNo };
            pending.Add(p);
            return p.op;
        }

        internal static AsyncOperation RequestUnload(SceneData d)
        {
            if (d == null || !d.loaded || d == DdolScene)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            if (Loaded.Count <= 1)
            {
                Debug.LogError("Unloading the last loaded scene " + d.name + " is not supported.");
                return null;
            }
            var p = new Pending { unload = d, op = new AsyncOperation(), frame = FrameNo };
            pending.Add(p);
            return p.op;
        }

        static void ProcessScenes()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.unload != null) UnloadNow(p.unload);
                else if (p.frame < FrameNo) LoadNow(p.name, p.mode);
                else continue;
                pending.Remove(p);
                p.op.doneFrame = FrameNo + 1;
                finishing.Add(p.op);
            }
        }

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in Loaded.ToArray()) UnloadNow(s);
            var d = new SceneData(name) { loaded = true };
            Loaded.Add(d);
            if (mode == LoadSceneMode.Single || ActiveScene == null || !ActiveScene.loaded) ActiveScene = d;
            // Objects made before any scene existed join the first one.
            foreach (var g in Objects) if (!g.destroyed && g.tr.parentTr == null && g.sceneData == null) g.sceneData = d;

            // A scene here is only a new root object named after the scene, given the
            // MonoBehaviour class of that name if one exists, whereas Unity builds the objects
            // saved in the scene asset.
            forcedScene = d;
            GameObject root;
            try { root = new GameObject(name); }
            finally { forcedScene = null; }
            var type = FindSceneType(name);
            if (type == null) Debug.Log("Scene '" + name + "': no MonoBehaviour class named " + name + "; its root object is empty.");
            else root.AddComponent(type);
        }

        static void UnloadNow(SceneData d)
        {
            if (!d.loaded) return;
            foreach (var g in Roots(d).ToArray()) DestroyNow(g);
            d.loaded = false;
            Loaded.Remove(d);
            if (ActiveScene == d) ActiveScene = Loaded.LastOrDefault();
        }

        internal static IEnumerable<Assembly> GameAssemblies() =>
            AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic &&
                a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine"));

        internal static IEnumerable<Type> TypesOf(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        static Type FindSceneType(string name)
        {
            Type best = null;
            foreach (var a in GameAssemblies().Append(typeof(Engine).Assembly))
                foreach (var t in TypesOf(a))
                {
                    if (t.Name != name || t.IsAbstract || t.ContainsGenericParameters || !typeof(MonoBehaviour).IsAssignableFrom(t)) continue;
                    if (best == null || (best.IsNested && !t.IsNested)) best = t;
                }
            return best;
        }

        // Loads the assemblies referenced by the entry assembly and the game assemblies (so game types are found).
        internal static void LoadReferencedAssemblies()
        {
            var seen = new HashSet<string>();
            var todo = new Queue<Assembly>();
            var entry = Assembly.GetEntryAssembly();
            if (entry != null) todo.Enqueue(entry);
            foreach (var a in GameAssemblies()) todo.Enqueue(a);
            while (todo.Count > 0)
            {
                var a = todo.Dequeue();
                if (!seen.Add(a.FullName)) continue;
                foreach (var r in a.GetReferencedAssemblies())
                {
                    if (r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || r.Name == "mscorlib") continue;
                    try { todo.Enqueue(Assembly.Load(r)); } catch { }
                }
            }
        }

        internal static void RunInitializers(RuntimeInitializeLoadType when)
        {
            foreach (var a in GameAssemblies().ToArray())
                foreach (var t in TypesOf(a))
                {
                    if (t.ContainsGenericParameters) continue;
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var at = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (at == null || m.GetParameters().Length != 0) continue;
                        // AfterAssembliesLoaded, BeforeSplashScreen and SubsystemRegistration
                        // methods count as before here and run in the BeforeSceneLoad batch, while
                        // Unity calls them at their own earlier steps of startup.
                        bool before = at.loadType != RuntimeInitializeLoadType.AfterSceneLoad;
                        if (before != (when == RuntimeInitializeLoadType.BeforeSceneLoad)) continue;
                        try { m.Invoke(null, null); } catch (Exception e) { Report(e); }
                    }
                }
        }

        // Sets the game's static fields to default and runs its static constructors again.
        internal static void ResetGameStatics()
        {
            var types = new List<Type>();
            foreach (var a in GameAssemblies().ToArray())
            {
                var n = a.GetName().Name;
                if (a == typeof(Engine).Assembly || n.EndsWith("Tests") || n == "Player") continue;
                types.AddRange(TypesOf(a).Where(t => !t.ContainsGenericParameters));
            }
            // Let the runtime run each type initializer once first, on consistent state: a type
            // whose first initializer fails stays unusable for the rest of the process.
            foreach (var t in types)
                try { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle); } catch { }
            foreach (var t in types)
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    try { f.SetValue(null, null); } catch { }
                }
            // An initializer that reads another type's statics may run before that type's: retry.
            for (int pass = 0; pass < 3 && types.Count > 0; pass++)
            {
                var failed = new List<Type>();
                foreach (var t in types)
                    try { RerunTypeInitializer(t); } catch { failed.Add(t); }
                types = failed;
            }
        }

        // ConstructorInfo.Invoke does not run a type initializer a second time, so call it from IL.
        static void RerunTypeInitializer(Type t)
        {
            var cctor = t.TypeInitializer;
            if (cctor == null) return;
            var dm = new System.Reflection.Emit.DynamicMethod("reinit", null, Type.EmptyTypes, t.Module, true);
            var il = dm.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Call, cctor);
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            ((Action)dm.CreateDelegate(typeof(Action)))();
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay) => destroyQueue.Add((obj, ScaledTime + Math.Max(0f, delay)));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var gos = Subtree(g);
                var comps = gos.SelectMany(x => x.comps).ToList();
                foreach (var c in comps)
                    if (c.enableCalled && !c.destroyed) { c.enableCalled = false; c.Call(MOnDisable); }
                foreach (var c in comps) if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                foreach (var c in comps) if (c.awoken && !c.destroyed) c.Call(MOnDestroy);
                foreach (var c in comps) { c.destroyed = true; c.OnObjectDestroyed(); }
                foreach (var x in gos) { x.destroyed = true; x.live = false; }
                g.tr.parentTr?.children.Remove(g.tr);
                g.OnObjectDestroyed();
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (c.enableCalled) { c.enableCalled = false; c.Call(MOnDisable); }
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.awoken) c.Call(MOnDestroy);
                c.destroyed = true;
                c.go?.comps.Remove(c);
                c.OnObjectDestroyed();
            }
            else
            {
                o.destroyed = true;
                o.OnObjectDestroyed();
            }
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<Component>();
            GameObject Build(GameObject s, Transform parentCopy)
            {
                var d = new GameObject(s.name, false) { tag = s.tag, layer = s.layer };
                d.activeFlag = s.activeFlag;
                d.tr.CopyLocal(s.tr);
                map[s] = d; map[s.tr] = d.tr;
                if (parentCopy != null) { d.tr.parentTr = parentCopy; parentCopy.children.Add(d.tr); }
                foreach (var c in s.comps)
                {
                    if (c is Transform || c.destroyed) continue;
                    // Every field is copied here, private and non-serialized ones included, with
                    // delegates cleared and collections copied later in Remap; Unity's Instantiate
                    // copies only serialized fields, so other fields start at their defaults in
                    // the clone.
                    var cc = (Component)c.ShallowCopy();
                    cc.go = d;
                    cc.awoken = cc.started = cc.enableCalled = false;
                    cc.msgCache = null;
                    if (cc is MonoBehaviour mb) mb.routines = new List<Coroutine>();
                    d.comps.Add(cc);
                    map[c] = cc;
                    made.Add(cc);
                }
                foreach (var ch in s.tr.children.ToArray()) if (!ch.destroyed) Build(ch.go, d.tr);
                return d;
            }
            var root = Build(src, null);
            root.name = src.name + "(Clone)";
            foreach (var cc in made) Remap(cc, map);

            if (parent != null && !parent.destroyed)
            {
                root.tr.parentTr = parent;
                parent.children.Add(root.tr);
                if (pos.HasValue) { root.tr.position = pos.Value; root.tr.rotation = rot.Value; }
                else if (worldStays) { root.tr.position = src.tr.position; root.tr.rotation = src.tr.rotation; }
            }
            else
            {
                root.sceneData = SceneForNew();
                if (pos.HasValue) { root.tr.localPosition = pos.Value; root.tr.localRotation = rot.Value; }
                else if (src.tr.parentTr != null) { root.tr.localPosition = src.tr.position; root.tr.localRotation = src.tr.rotation; }
            }

            foreach (var g in Subtree(root))
            {
                Register(g);
                foreach (var c in g.comps) if (!(c is Transform)) RegisterComponent(c);
            }
            RefreshTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        // Re-points fields of a copied component at the copies of objects inside the copied tree.
        static void Remap(Component cc, Dictionary<object, object> map)
        {
            for (Type t = cc.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    try
                    {
                        object v = f.GetValue(cc);
                        if (v == null) continue;
                        // Plain class objects that are not UnityEngine.Object stay shared between
                        // original and clone here, while Unity's serializer gives the clone its
                        // own copy of serializable ones.
                        if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(cc, n); }
                        else if (v is Delegate) f.SetValue(cc, null);
                        else if (v is Array arr)
                        {
                            var copy = (Array)arr.Clone();
                            if (arr.Rank == 1 && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                                for (int i = 0; i < copy.Length; i++)
                                    if (copy.GetValue(i) is object e && map.TryGetValue(e, out var n)) copy.SetValue(n, i);
                            f.SetValue(cc, copy);
                        }
                        else if (v.GetType().IsGenericType)
                        {
                            var gt = v.GetType().GetGenericTypeDefinition();
                            var args = v.GetType().GetGenericArguments();
                            if (gt == typeof(List<>))
                            {
                                var list = (System.Collections.IList)Activator.CreateInstance(v.GetType(), v);
                                if (typeof(Object).IsAssignableFrom(args[0]))
                                    for (int i = 0; i < list.Count; i++)
                                        if (list[i] is object e && map.TryGetValue(e, out var n)) list[i] = n;
                                f.SetValue(cc, list);
                            }
                            else if (gt == typeof(Dictionary<,>))
                            {
                                var ctor = v.GetType().GetConstructor(new[] { typeof(IDictionary<,>).MakeGenericType(args) });
                                f.SetValue(cc, ctor.Invoke(new[] { v }));
                            }
                            else if (gt == typeof(HashSet<>))
                                f.SetValue(cc, Activator.CreateInstance(v.GetType(), v));
                        }
                    }
                    catch { }
                }
        }
    }

    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0, BeforeSceneLoad = 1, AfterAssembliesLoaded = 2, BeforeSplashScreen = 3, SubsystemRegistration = 4
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; set; }
        public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }

    public static class Time
    {
        public static float time => (float)Engine.ScaledTime;
        /// <summary>
        /// This is always one 1/60 frame times timeScale, inside FixedUpdate too; Unity gives the
        /// measured frame time and returns fixedDeltaTime inside FixedUpdate.
        /// </summary>
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float unscaledTime => (float)Engine.UnscaledTime;
        /// <summary>
        /// This can be set, but the frame loop never reads it, so the number of FixedUpdate calls
        /// per frame stays one.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        /// <summary>
        /// This equals the frame's scaled time, not a value advancing in fixedDeltaTime steps as in
        /// Unity.
        /// </summary>
        public static float fixedTime => (float)Engine.ScaledTime;
        /// <summary>
        /// This is not reset when a scene loads, unlike Unity, where it counts from the latest
        /// scene load.
        /// </summary>
        public static float timeSinceLevelLoad => (float)Engine.ScaledTime;
        /// <summary>
        /// This advances exactly 1/60 per frame whatever timeScale is, not with wall-clock time as
        /// in Unity, so WaitForSecondsRealtime also counts in frames.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.UnscaledTime;
        public static int frameCount => Engine.FrameNo;
        public static float timeScale { get; set; } = 1f;
    }
}
