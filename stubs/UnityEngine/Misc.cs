// Stand-in for Unity: camera, screen, cursor, GUI, 2D physics, debug log, attributes, events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    public static class Debug
    {
        static readonly object gate = new object();
        static void Write(object message)
        {
            string line = message?.ToString() ?? "Null";
            lock (gate)
            {
                Console.Out.WriteLine(line);
                Host.Log.Add(line);
            }
        }
        public static void Log(object message) => Write(message);
        public static void Log(object message, Object context) => Write(message);
        /// <summary>
        /// Warnings and errors are written exactly like plain logs and the context object is
        /// dropped, unlike Unity, which tags each entry with its log type and links it to the
        /// context object.
        /// </summary>
        public static void LogWarning(object message) => Write(message);
        public static void LogWarning(object message, Object context) => Write(message);
        public static void LogError(object message) => Write(message);
        public static void LogError(object message, Object context) => Write(message);
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogException(Exception exception) => Engine.Report(exception);
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 360f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        float? aspectSet;
        public float aspect { get => aspectSet ?? (float)Screen.width / Screen.height; set => aspectSet = value; }
        public void ResetAspect() => aspectSet = null;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        /// <summary>
        /// Both pixel sizes always follow the screen in this stub, even when targetTexture is set,
        /// while Unity reports the size of the render target and the camera's viewport.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        /// <summary>
        /// Render draws nothing in this stub, while Unity renders the camera's view into its target
        /// at once.
        /// </summary>
        public void Render() { }

        // The first active, enabled camera tagged MainCamera (or named so), in creation order.
        public static Camera main
        {
            get
            {
                // The fallback to a camera named MainCamera is extra here; Unity picks only by the
                // MainCamera tag and gives null when no enabled camera has it.
                var cams = Engine.Components.ToArray().OfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault(c => c.name == "MainCamera");
            }
        }
        public static Camera[] allCameras => Engine.Components.ToArray().OfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
        public static int allCamerasCount => allCameras.Length;

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        // Screen pixels (origin bottom-left) to world units; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // The mapping is always orthographic and ignores the camera's rotation, orthographic
            // flag and field of view, unlike Unity, which projects through the camera's full
            // perspective or orthographic matrix.
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((w.x - c.x) / k + Screen.width / 2f, (w.y - c.y) / k + Screen.height / 2f, w.z - c.z);
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static float dpi => 96f;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { currentResolution };
        internal static void ResetState() { width = 1280; height = 720; fullScreen = false; }
        public static void SetResolution(int w, int h, bool full)
        {
            // The new size takes effect at once and a log line is written, while Unity logs
            // nothing here.
            width = w; height = h; fullScreen = full;
            Debug.Log($"Screen.SetResolution({w}, {h}, {full})");
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize; alignment = other.alignment; normal = new GUIStyleState { textColor = other.normal.textColor };
        }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    // There is no screen: labels are not drawn.
    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool OverlapPoint(Vector2 point)
        {
            var b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2? sizeSet;
        public Vector2 offset { get; set; }
        // Until set, the size follows the sprite of the object's SpriteRenderer (units), else 1x1.
        public Vector2 size
        {
            get
            {
                if (sizeSet.HasValue) return sizeSet.Value;
                var sr = GetComponent<SpriteRenderer>();
                if (sr != null && sr.sprite != null) return sr.sprite.bounds.size;
                return Vector2.one;
            }
            set => sizeSet = value;
        }
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 sz = size;
                Vector3 center = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
                return new Bounds(center, new Vector3(Mathf.Abs(sz.x * s.x), Mathf.Abs(sz.y * s.y), 0));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // Every active box collider whose world box holds the point, front (smaller z) first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity);
        /// <summary>
        /// The direction and distance are ignored and hits come only from boxes that hold the
        /// origin, ordered by z, unlike Unity, which casts along the direction up to the distance
        /// and orders hits by distance along the ray.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) =>
            Engine.Components.ToArray().OfType<BoxCollider2D>()
                .Where(c => c.isActiveAndEnabled && c.OverlapPoint(origin))
                .OrderBy(c => c.transform.position.z)
                .Select(c => new RaycastHit2D { collider = c, point = origin })
                .ToArray();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public class BaseEventData { }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        // Calls the function on the handlers of the first object, from root upwards, that has any.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction)
            where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<Component>()
                    .Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToArray();
                if (handlers.Length == 0) continue;
                foreach (var h in handlers)
                {
                    try { callbackFunction(h, eventData); } catch (Exception e) { Engine.Report(e); }
                }
                return t.gameObject;
            }
            return null;
        }
    }
}

namespace UnityEngine.UI
{
    // The game has no uGUI; the namespace exists for its using lines.
    internal static class UINamespace { }
}

namespace UnityEngine.Rendering
{
    internal static class RenderingNamespace { }
}
