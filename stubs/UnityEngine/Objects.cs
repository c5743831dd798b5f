// Stand-in for Unity: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objName;
        internal virtual void SetName(string v) => objName = v ?? "";

        public int GetInstanceID() => id;
        internal Object ShallowCopy()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++nextId;
            o.destroyed = false;
            return o;
        }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && !Alive(this);
        public override int GetHashCode() => id;

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an && bn) return true;
            if (bn) return !Alive(a);
            if (an) return !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        // Called when the object is destroyed (media types may override to free state).
        internal virtual void OnObjectDestroyed() { }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (Alive(obj)) Engine.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (!Alive(g)) return;
            // A child object is not refused: its whole root hierarchy is moved to the kept scene
            // instead, while Unity warns that DontDestroyOnLoad only works for root GameObjects
            // and does not move the child.
            Transform root = g.transform.root;
            root.gameObject.sceneData = Engine.DdolScene;
        }

        public static Object Instantiate(Object original) => Engine.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Engine.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Engine.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Engine.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Engine.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Engine.Clone(original, parent, true, position, rotation);

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var g in Engine.Objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) list.Add(g);
                foreach (var c in g.comps) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object { var a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true;
        internal SceneData sceneData;   // meaningful for roots
        internal bool isAsset;          // prefab template: never active, not in any scene
        internal bool live;             // registered with the engine
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            if (register)
            {
                sceneData = Engine.SceneForNew();
                Engine.Register(this);
            }
        }

        public GameObject gameObject => this;
        public Transform transform => tr;
        public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
        public int layer { get; set; }
        public bool CompareTag(string t) => tagName == t;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !live) return false;
                for (Transform t = tr; t != null; t = t.parentTr)
                {
                    GameObject g = t.go;
                    if (!g.activeFlag) return false;
                    if (t.parentTr == null) return !g.isAsset;
                }
                return true;
            }
        }
        public bool isStatic { get; set; }

        public Scene scene
        {
            get
            {
                var d = tr.root.go.sceneData;
                return d == null ? default : new Scene(d);
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            Engine.RefreshTree(this);
        }

        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add type " + type);
                return null;
            }
            if (type == typeof(Transform)) return tr;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            if (live)
            {
                Engine.RegisterComponent(c);
                c.Refresh();
            }
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type)
        {
            foreach (var c in comps) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public Component[] GetComponents(Type type) => comps.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) =>
            Engine.Subtree(this).Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.comps).FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var g in Engine.Subtree(this))
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (var c in g.comps) if (!c.destroyed && c is T t) list.Add(t);
            }
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentTr)
            {
                if (!t.go.activeInHierarchy) continue;
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (var c in comps.ToArray())
                {
                    if (c.destroyed || !(c is MonoBehaviour)) continue;
                    var m = Engine.FindMessage(c.GetType(), methodName, value);
                    if (m == null) continue;
                    received = true;
                    var ps = m.GetParameters();
                    try { m.Invoke(c, ps.Length == 0 ? null : new[] { value }); }
                    catch (TargetInvocationException e) { Engine.Report(e.InnerException ?? e); }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => Engine.Find(name);
        /// <summary>
        /// A tag that was never defined just gives null in this stub, unlike Unity, which throws a
        /// UnityException saying the tag is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) =>
            Engine.Objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        internal GameObject go;
        // Engine bookkeeping for messages (Awake/OnEnable/Start/...).
        internal bool awoken, started, enableCalled;
        internal Action[] msgCache;

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        internal override string GetName() => go != null ? go.name : base.GetName();
        internal override void SetName(string v) { if (go != null) go.name = v; else base.SetName(v); }

        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);

        // Whether messages (Update etc.) are delivered; Behaviour adds its enabled flag.
        internal virtual bool MessagesEnabled => true;
        internal bool Running => !destroyed && MessagesEnabled && go != null && go.activeInHierarchy;

        internal Action Msg(int m)
        {
            if (msgCache == null)
            {
                msgCache = new Action[Engine.MsgNames.Length];
                for (int i = 0; i < msgCache.Length; i++)
                {
                    var mi = Engine.FindMessage(GetType(), Engine.MsgNames[i], null);
                    if (mi == null || mi.GetParameters().Length != 0) continue;
                    if (mi.ReturnType == typeof(void)) msgCache[i] = (Action)Delegate.CreateDelegate(typeof(Action), this, mi);
                    else if (mi.ReturnType == typeof(IEnumerator) && this is MonoBehaviour mb)
                    {
                        var f = (Func<IEnumerator>)Delegate.CreateDelegate(typeof(Func<IEnumerator>), this, mi);
                        msgCache[i] = () => mb.StartCoroutine(f());
                    }
                }
            }
            return msgCache[m];
        }
        internal void Call(int m)
        {
            var a = Msg(m);
            if (a == null) return;
            try { a(); } catch (Exception e) { Engine.Report(e); }
        }

        // Brings Awake/OnEnable/OnDisable in line with the current active state.
        internal void Refresh()
        {
            if (destroyed || go == null || !go.live) return;
            bool act = go.activeInHierarchy;
            if (act)
            {
                if (!awoken) { awoken = true; Call(Engine.MAwake); if (destroyed || !go.activeInHierarchy) return; }
                if (MessagesEnabled && !enableCalled) { enableCalled = true; Call(Engine.MOnEnable); }
            }
            else
            {
                if (enableCalled) { enableCalled = false; Call(Engine.MOnDisable); }
                if (this is MonoBehaviour mb) mb.StopAllCoroutines();
            }
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (destroyed || go == null || !go.live || !go.activeInHierarchy) return;
                if (value && awoken && !enableCalled) { enableCalled = true; Call(Engine.MOnEnable); }
                else if (!value && enableCalled) { enableCalled = false; Call(Engine.MOnDisable); }
            }
        }
        public bool isActiveAndEnabled => enabledFlag && !destroyed && go != null && go.activeInHierarchy;
        internal override bool MessagesEnabled => enabledFlag;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> routines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (destroyed || go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            routines.Add(co);
            Engine.Coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in routines.ToArray()) if (co.Root == routine) co.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var co in routines.ToArray()) co.Stop();
            routines.Clear();
        }

        public static void print(object message) => Debug.Log(message);
    }
}
