// Stand-in for Unity: renderers and sprites (Renderer, SpriteRenderer, MeshRenderer, SpriteMask, Sprite).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    // Sorting layer names and ids. "Default" is 0; a new name gets the next id when first used.
    internal static class MediaSortingLayers
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static int nextId = 1;

        static MediaSortingLayers()
        {
            Clear();
            MediaClock.OnReset(Clear);
        }

        static void Clear()
        {
            lock (ids)
            {
                ids.Clear(); names.Clear(); nextId = 1;
                ids["Default"] = 0; names[0] = "Default";
            }
        }

        public static int IdOf(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    id = nextId++;
                    ids[name] = id;
                    names[id] = name;
                }
                return id;
            }
        }

        public static string NameOf(int id)
        {
            lock (ids) return names.TryGetValue(id, out var n) ? n : "";
        }
    }

    // A layer's draw order: here the order in which its name was first used ("Default" first).
    public struct SortingLayer
    {
        public static int GetLayerValueFromID(int id) => id;
    }

    // World-space boxes of flat (x/y) shapes under a transform.
    internal static class MediaGeometry
    {
        /// <summary>
        /// The world axis-aligned box of the local rectangle [x0,x1]x[y0,y1] (at local z) under t:
        /// scaled by lossyScale, rotated by rotation, moved to position.
        /// </summary>
        public static Bounds WorldBox(Transform t, float x0, float x1, float y0, float y1, float z = 0f)
        {
            if (t == null) return new Bounds(new Vector3(0, 0, 0), new Vector3(0, 0, 0));
            Vector3 pos = t.position;
            Vector3 s = t.lossyScale;
            Quaternion q = t.rotation;
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            float[] xs = { x0, x1 }, ys = { y0, y1 };
            foreach (float x in xs)
                foreach (float y in ys)
                {
                    Vector3 w = pos + q * new Vector3(x * s.x, y * s.y, z * s.z);
                    min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                    max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
                }
            var b = new Bounds(new Vector3(0, 0, 0), new Vector3(0, 0, 0));
            b.SetMinMax(min, max);
            return b;
        }

        public static Bounds At(Transform t) =>
            new Bounds(t != null ? t.position : new Vector3(0, 0, 0), new Vector3(0, 0, 0));
    }

    /// <summary>
    /// Base of everything drawn. Holds the materials, sorting and the enabled flag; bounds is
    /// the world box of what the subclass draws.
    /// </summary>
    public class Renderer : Component
    {
        static readonly Dictionary<string, Material> defaultMaterials = new Dictionary<string, Material>();
        static Renderer()
        {
            MediaClock.OnReset(() => { lock (defaultMaterials) defaultMaterials.Clear(); });
        }

        // One shared default material per name, like Unity's built-in ones.
        internal static Material DefaultMaterial(string name)
        {
            lock (defaultMaterials)
            {
                if (!defaultMaterials.TryGetValue(name, out var m) || m == null)
                    defaultMaterials[name] = m = new Material(name);
                return m;
            }
        }

        Material[] slots;
        int sortingOrderValue;

        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }
        public string sortingLayerName
        {
            get => MediaSortingLayers.NameOf(sortingLayerID);
            set => sortingLayerID = MediaSortingLayers.IdOf(value);
        }
        // Unity stores the order as a 16-bit value.
        public int sortingOrder
        {
            get => sortingOrderValue;
            set => sortingOrderValue = value < short.MinValue ? short.MinValue : value > short.MaxValue ? short.MaxValue : value;
        }

        public bool isVisible => enabled && this && gameObject != null && gameObject.activeInHierarchy;

        // The material a new renderer of this kind starts with.
        internal virtual string DefaultMaterialName => "Default-Material";

        Material[] Slots
        {
            get
            {
                if (slots == null) slots = new[] { DefaultMaterial(DefaultMaterialName) };
                return slots;
            }
        }

        // Gives slot i a material owned by this renderer, copying the shared one the first time.
        // A renderer cloned by Instantiate shares its original's array and instances at first;
        // the owner check makes it take its own copies.
        Material Own(int i)
        {
            var m = slots[i];
            if (m != null && !ReferenceEquals(m.instanceOwner, this))
            {
                var copy = new Material(m);
                copy.name = m.name.EndsWith(" (Instance)") ? m.name : m.name + " (Instance)";
                copy.instanceOwner = this;
                slots[i] = copy;
            }
            return slots[i];
        }

        void DetachSharedArray()
        {
            // A cloned renderer must not write into its original's array.
            slots = (Material[])Slots.Clone();
        }

        /// <summary>The first material, instantiated for this renderer on first use.</summary>
        public Material material
        {
            get
            {
                DetachSharedArray();
                if (slots.Length == 0) return null;
                return Own(0);
            }
            set
            {
                DetachSharedArray();
                if (slots.Length == 0) slots = new Material[1];
                slots[0] = value;
            }
        }

        public Material sharedMaterial
        {
            get { var s = Slots; return s.Length > 0 ? s[0] : null; }
            set
            {
                DetachSharedArray();
                if (slots.Length == 0) slots = new Material[1];
                slots[0] = value;
            }
        }

        /// <summary>All materials, each instantiated for this renderer; the array is a copy.</summary>
        public Material[] materials
        {
            get
            {
                DetachSharedArray();
                for (int i = 0; i < slots.Length; i++) Own(i);
                return (Material[])slots.Clone();
            }
            set => slots = value != null ? (Material[])value.Clone() : new Material[0];
        }

        public Material[] sharedMaterials
        {
            get => (Material[])Slots.Clone();
            set => slots = value != null ? (Material[])value.Clone() : new Material[0];
        }

        /// <summary>World axis-aligned box of what is drawn.</summary>
        public Bounds bounds => ComputeBounds();

        internal virtual Bounds ComputeBounds() => MediaGeometry.At(transform);

        internal override void OnObjectDestroyed()
        {
            if (slots == null) return;
            foreach (var m in slots)
                if (m != null && ReferenceEquals(m.instanceOwner, this)) Destroy(m);
        }
    }

    /// <summary>
    /// An image: a region of a texture with a pivot, measured in world units through
    /// pixelsPerUnit.
    /// </summary>
    public class Sprite : Object
    {
        Texture2D tex;
        Rect spriteRect;
        Vector2 normalizedPivot;
        float ppu;
        Vector4 spriteBorder;
        uint spriteExtrude;
        SpriteMeshType spriteMeshType;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, new Vector4(0, 0, 0, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, new Vector4(0, 0, 0, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) =>
            Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, new Vector4(0, 0, 0, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) =>
            Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, new Vector4(0, 0, 0, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) =>
            Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, border, false);

        /// <summary>
        /// rect is in texture pixels and must lie inside the texture; pivot is relative to the
        /// rect (0..1). Returns null, as Unity does, for a missing texture or a bad rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border, bool generateFallbackPhysicsShape)
        {
            if (texture == null)
            {
                Debug.LogError("Sprite.Create: texture is null");
                return null;
            }
            if (rect.width <= 0 || rect.height <= 0 || rect.x < 0 || rect.y < 0 ||
                rect.x + rect.width > texture.width + 0.001f || rect.y + rect.height > texture.height + 0.001f)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            if (pixelsPerUnit <= 0) pixelsPerUnit = 100f;
            return new Sprite
            {
                tex = texture,
                spriteRect = rect,
                normalizedPivot = pivot,
                ppu = pixelsPerUnit,
                spriteExtrude = extrude,
                spriteMeshType = meshType,
                spriteBorder = border,
            };
        }

        public Texture2D texture => tex;
        public Rect rect => spriteRect;
        public Rect textureRect => spriteRect;
        /// <summary>The pivot in pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot => new Vector2(normalizedPivot.x * spriteRect.width, normalizedPivot.y * spriteRect.height);
        /// <summary>Border widths in pixels: left, bottom, right, top.</summary>
        public Vector4 border => spriteBorder;
        public float pixelsPerUnit => ppu;
        public SpriteMeshType meshType => spriteMeshType;
        public uint extrude => spriteExtrude;

        // Size in world units before any transform.
        internal Vector2 UnitSize => new Vector2(spriteRect.width / ppu, spriteRect.height / ppu);
        internal Vector2 NormalizedPivot => normalizedPivot;

        /// <summary>Local box: size = rect / pixelsPerUnit, centred so the pivot is at the origin.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = UnitSize;
                var center = new Vector3((0.5f - normalizedPivot.x) * size.x, (0.5f - normalizedPivot.y) * size.y, 0);
                return new Bounds(center, new Vector3(size.x, size.y, 0));
            }
        }
    }

    /// <summary>Draws a sprite: tinted by color, stretched to size when sliced or tiled.</summary>
    public class SpriteRenderer : Renderer
    {
        Sprite spriteValue;
        SpriteDrawMode drawModeValue = SpriteDrawMode.Simple;
        Vector2 sizeValue;

        internal override string DefaultMaterialName => "Sprites-Default";

        public Color color { get; set; } = Color.white;
        public SpriteMaskInteraction maskInteraction { get; set; } = SpriteMaskInteraction.None;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        /// <summary>Assigning a sprite in Simple mode resets size to the sprite's size.</summary>
        public Sprite sprite
        {
            get => spriteValue;
            set
            {
                spriteValue = value;
                if (drawModeValue == SpriteDrawMode.Simple && value != null) sizeValue = value.UnitSize;
            }
        }

        public SpriteDrawMode drawMode
        {
            get => drawModeValue;
            set
            {
                if (drawModeValue == SpriteDrawMode.Simple && value != SpriteDrawMode.Simple && spriteValue != null)
                    sizeValue = spriteValue.UnitSize;
                drawModeValue = value;
            }
        }

        /// <summary>
        /// In Simple mode the sprite's own size in units; in Sliced/Tiled mode the size set (the
        /// sprite is stretched or repeated to fill it).
        /// </summary>
        public Vector2 size
        {
            get => drawModeValue == SpriteDrawMode.Simple && spriteValue != null ? spriteValue.UnitSize : sizeValue;
            set => sizeValue = value;
        }

        internal override Bounds ComputeBounds()
        {
            if (spriteValue == null) return MediaGeometry.At(transform);
            Vector2 s = size;
            Vector2 p = spriteValue.NormalizedPivot;
            if (flipX) p.x = 1 - p.x;
            if (flipY) p.y = 1 - p.y;
            float x0 = -p.x * s.x, y0 = -p.y * s.y;
            return MediaGeometry.WorldBox(transform, x0, x0 + s.x, y0, y0 + s.y);
        }
    }

    /// <summary>Limits sprites with maskInteraction to the area of its own sprite.</summary>
    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
        public float alphaCutoff { get; set; } = 0.2f;

        internal override string DefaultMaterialName => "Sprites-Mask";

        internal override Bounds ComputeBounds()
        {
            if (sprite == null) return MediaGeometry.At(transform);
            Vector2 s = sprite.UnitSize;
            Vector2 p = sprite.NormalizedPivot;
            float x0 = -p.x * s.x, y0 = -p.y * s.y;
            return MediaGeometry.WorldBox(transform, x0, x0 + s.x, y0, y0 + s.y);
        }
    }

    /// <summary>
    /// Draws a mesh. With a TextMesh on the same object the mesh is the text, and bounds is the
    /// text's; otherwise it is taken as Unity's 1x1 quad centred on the object.
    /// </summary>
    public class MeshRenderer : Renderer
    {
        internal override string DefaultMaterialName =>
            gameObject != null && GetComponent<TextMesh>() != null ? "Font Material" : "Default-Material";

        internal override Bounds ComputeBounds()
        {
            var tm = gameObject != null ? GetComponent<TextMesh>() : null;
            if (tm != null) return tm.ComputeBounds();
            return MediaGeometry.WorldBox(transform, -0.5f, 0.5f, -0.5f, 0.5f);
        }
    }
}
