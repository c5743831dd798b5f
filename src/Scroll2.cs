/*
 * Pans and zooms a child container by clamping its two offsets to per-axis bounds and writing them
 * straight to the container's world position. The bounds are multiplied by the container's current
 * X scale. Drag input comes from an existing KeyInput on the object, or from one that Awake adds
 * and hooks itself. Update layers a decaying fling velocity, taken from recent touch deltas, on
 * top of that. The zoom methods rescale the container within ZoomMinSize and ZoomMaxSize, scale
 * the position by the same factor and re-clamp it. Every movement passes through DoScroll, which
 * does nothing while Enabled or key.ScrollInput is false.
 */
using System;
using UnityEngine;

public class Scroll2 : MonoBehaviour
{
    public const float SCROLL_FACTOR = 1f;

    public bool Enabled = true;

    public GameObject ScrollObject;

    private KeyInput key;

    public float yMin;

    public float yMax;

    public float xMin;

    public float xMax;

    public float scrollX;

    public float scrollY;

    private Vector2 delta = Vector2.zero;

    private Vector2 velocity;

    /// <summary>
    /// Viewport rect set by SetScrollBounds or SetAutoBounds; CenterToObject uses its center.
    /// </summary>
    private Rect scrollInRect;

    private int frameCount;

    /// <summary>
    /// Ring of the last five scaled touch deltas, indexed by frameCount % 5; unwritten slots stay
    /// zero.
    /// </summary>
    private Vector2[] last5 = new Vector2[5];

    private void OnDestroy()
    {
        UnityEngine.Object.Destroy(ScrollObject);
    }

    private void Awake()
    {
        ScrollObject = new GameObject();
        ScrollObject.name = "Scroll";
        // An existing KeyInput is reused as it is; only a newly added one gets the scroll
        // callback, whose delta is applied without screen-width scaling.
        key = gameObject.GetComponent<KeyInput>();
        if (key == null)
        {
            key = gameObject.AddComponent<KeyInput>();
            key.OnScroll = delegate(Vector2 cur, Vector2 delta)
            {
                DoScroll(new Vector3(0f - delta.x, 0f - delta.y));
            };
            key.DisableInputFunction();
            key.ScrollInput = true;
        }
    }

    private void Start()
    {
        // Parented in Start rather than Awake, so until then the container sits at the scene root.
        ScrollObject.transform.parent = gameObject.transform;
    }

    private void Update()
    {
        if (!Enabled || !key.ScrollInput)
        {
            velocity = Vector2.zero;
        }
        // Applied before decay; each frame then divides velocity by 1.05 and drops it to zero
        // under magnitude 1.
        DoScroll(-velocity);
        velocity /= 1.05f;
        if (velocity.magnitude < 1f)
        {
            velocity = Vector2.zero;
        }
        if (velocity != Vector2.zero)
        {
            DoScroll(Vector3.zero);
        }
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            Vector3 deltaPosition = touch.deltaPosition;
            deltaPosition *= 1280f / Screen.width;
            // Deltas are scaled to a 1280-pixel reference width before being stored, so the fling
            // threshold below is in the same units.
            last5[frameCount % 5] = deltaPosition;
            frameCount++;
            Vector2 blended = Vector2.zero;
            if (last5.Length == 5)
            {
                // Blending gives slot 4 half the weight, slot 3 a quarter, slot 2 an eighth and
                // slots 0 and 1 a sixteenth each.
                blended = last5[0];
                for (int i = 0; i < 5; i++)
                {
                    blended = Vector2.LerpUnclamped(blended, last5[i], 0.5f);
                }
            }
            // A release above 3 times 1280/width starts a fling; moving halves an existing fling
            // and touching down stops it.
            if (touch.phase == TouchPhase.Ended && blended.magnitude > 3f * (1280f / Screen.width))
            {
                velocity = blended;
            }
            else if (touch.phase == TouchPhase.Moved && velocity != Vector2.zero)
            {
                velocity /= 2f;
            }
            else if (touch.phase == TouchPhase.Began)
            {
                velocity = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Reparents obj under the container and stores a sprite's InitialPos from its world position
    /// at that moment, for CenterToObject.
    /// </summary>
    public void Add(GameObject obj)
    {
        obj.transform.parent = ScrollObject.transform;
        SpriteBase sprite = obj.GetComponent<SpriteBase>();
        if (sprite)
        {
            sprite.InitialPos = obj.Pos2(sprite.transform.position);
        }
    }

    public void Add(SpriteBase spr)
    {
        Add(spr.gameObject);
    }

    /// <summary>
    /// Bounds are kept in unscaled units and multiplied by the X scale here, so yMax 400 at scale
    /// 0.5 stops scrollY at 200. The clamped offsets become the container's world position.
    /// </summary>
    public void DoScroll(Vector3 v)
    {
        if (!Enabled || !key.ScrollInput)
        {
            return;
        }
        scrollY -= v.y;
        scrollX -= v.x;
        float scaleX = ScrollObject.transform.localScale.x;
        if (yMin * scaleX > scrollY)
        {
            scrollY = yMin * scaleX;
        }
        if (yMax * scaleX < scrollY)
        {
            scrollY = yMax * scaleX;
        }
        if (xMin * scaleX > scrollX)
        {
            scrollX = xMin * scaleX;
        }
        if (xMax * scaleX < scrollX)
        {
            scrollX = xMax * scaleX;
        }
        ScrollObject.transform.position = new Vector3(scrollX, scrollY);
    }

    /// <summary>
    /// Sets and clamps the offsets and stops any fling; the zoom methods use it to re-clamp after
    /// rescaling.
    /// </summary>
    public void ScrollToPosition(Vector2 v)
    {
        scrollX = v.x;
        scrollY = v.y;
        DoScroll(Vector3.zero);
        velocity = Vector2.zero;
    }

    /// <summary>
    /// The distance from the viewport centre is scaled by the zoom, while the half-size is added
    /// unscaled, and X is negated. At scale 2, InitialPos (100,200), centre (320,240) and size
    /// 50x50 give (-440,-80) plus (25,25), so scrollX is 415 and scrollY is -55.
    /// </summary>
    public void CenterToObject(SpriteBase obj)
    {
        float scaleX = ScrollObject.transform.localScale.x;
        Vector2 initialPos = obj.InitialPos;
        initialPos -= new Vector2(scrollInRect.center.x, scrollInRect.center.y);
        initialPos *= scaleX;
        initialPos += new Vector2(obj.Width(), obj.Height()) / 2f;
        scrollY = initialPos.y;
        scrollX = 0f - initialPos.x;
        DoScroll(Vector3.zero);
        velocity = Vector2.zero;
    }

    /// <summary>
    /// Stores the viewport and limits without re-clamping; the X defaults leave horizontal movement
    /// unbounded.
    /// </summary>
    public void SetScrollBounds(Rect inRect, float yMin, float yMax, float xMin = float.MinValue, float xMax = float.MaxValue)
    {
        scrollInRect = inRect;
        this.yMin = yMin;
        this.yMax = yMax;
        this.xMax = xMax;
        this.xMin = xMin;
    }

    /// <summary>
    /// Measures every Renderer under the container, inactive ones included. Extra width becomes a
    /// negative xMin: content 2000 wide in a 1280-wide inRect gives xMin -720 minus margin.x, and
    /// xMax is margin.width. With no renderers the spans overflow to negative infinity and the Max
    /// yields 0.
    /// </summary>
    public void SetAutoBounds(Rect inRect = default(Rect), Rect margin = default(Rect))
    {
        scrollInRect = inRect;
        float minY = float.MaxValue;
        float maxY = float.MinValue;
        float minX = float.MaxValue;
        float maxX = float.MinValue;
        foreach (Renderer renderer in ScrollObject.GetComponentsInChildren<Renderer>(true))
        {
            if (renderer)
            {
                if (minX > renderer.bounds.min.x)
                {
                    minX = renderer.bounds.min.x;
                }
                if (maxX < renderer.bounds.max.x)
                {
                    maxX = renderer.bounds.max.x;
                }
                if (minY > renderer.bounds.min.y)
                {
                    minY = renderer.bounds.min.y;
                }
                if (maxY < renderer.bounds.max.y)
                {
                    maxY = renderer.bounds.max.y;
                }
            }
        }
        yMin = 0f - margin.y;
        yMax = Mathf.Max(maxY - minY - inRect.height, 0f) + margin.height;
        xMin = 0f - Mathf.Max(maxX - minX - inRect.width, 0f) - margin.x;
        xMax = 0f + margin.width;
        scrollX = 0f;
        scrollY = 0f;
        DoScroll(Vector3.zero);
    }

    /// <summary>
    /// With keepObject the children move up to the container's parent before it is destroyed; a new
    /// container named Scroll replaces it and the offsets reset to zero.
    /// </summary>
    public void Clear(bool keepObject = false)
    {
        if (keepObject)
        {
            foreach (GameObject child in GameExtention.GetChildren(ScrollObject.transform))
            {
                child.transform.parent = ScrollObject.transform.parent;
            }
        }
        UnityEngine.Object.Destroy(ScrollObject);
        ScrollObject = new GameObject();
        ScrollObject.name = "Scroll";
        scrollX = 0f;
        scrollY = 0f;
    }

    public GameObject[] ToArray()
    {
        return GameExtention.GetChildren(ScrollObject.transform);
    }

    /// <summary>
    /// Default zoom limits; setZoomMaxMin replaces them without rescaling the current zoom.
    /// </summary>
    private float ZoomMaxSize = 2f;
    private float ZoomMinSize = 0.4f;
    public void setZoomMaxMin(float max, float min)
    {
        ZoomMaxSize = max;
        ZoomMinSize = min;
    }
    /// <summary>
    /// Sets the X and Y scale to SizeTo and multiplies the position by SizeTo over the old X scale,
    /// so going from scale 1 to 2 turns (100,50) into (200,100). ScrollToPosition then re-clamps
    /// against the new scale.
    /// </summary>
    private void Zoom(float SizeTo)
    {
        float scale = ScrollObject.transform.localScale.x;
        Vector3 targetscale = ScrollObject.transform.localScale;
        targetscale.x = SizeTo;
        targetscale.y = SizeTo;
        ScrollObject.transform.localScale = targetscale;
        Vector2 pos = ScrollObject.transform.position;
        pos.x = (pos.x * SizeTo) / scale;
        pos.y = (pos.y * SizeTo) / scale;
        ScrollToPosition(pos);
    }
    /// <summary>
    /// Clamps the target into the zoom limits before applying it.
    /// </summary>
    public void ZoomTo(float SizeTo)
    {
        if (SizeTo < ZoomMinSize) SizeTo = ZoomMinSize;
        if (SizeTo > ZoomMaxSize) SizeTo = ZoomMaxSize;
        Zoom(SizeTo);
    }
    /// <summary>
    /// Grows the scale by speed times the frame time, capped at 0.02 s: scale 1 and speed 1 give
    /// 1.016 at 0.016 s and 1.02 at 0.05 s; a negative speed shrinks it.
    /// </summary>
    public void ZoomBySpeed(float speed)
    {
        float SizeTo = ScrollObject.transform.localScale.x + ScrollObject.transform.localScale.x * speed * Mathf.Min(Time.deltaTime, 0.02f);
        if (SizeTo < ZoomMinSize) SizeTo = ZoomMinSize;
        if (SizeTo > ZoomMaxSize) SizeTo = ZoomMaxSize;
        Zoom(SizeTo);
    }
    /// <summary>
    /// Relative step that ignores frame time: value 0.1 takes scale 1.5 to 1.65 before the limits
    /// apply.
    /// </summary>
    public void Zoom_Const(float value)
    {
        float SizeTo = ScrollObject.transform.localScale.x + ScrollObject.transform.localScale.x * value;
        if (SizeTo < ZoomMinSize) SizeTo = ZoomMinSize;
        if (SizeTo > ZoomMaxSize) SizeTo = ZoomMaxSize;
        Zoom(SizeTo);
    }
}
