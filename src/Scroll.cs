/*
 * Pans a child container inside this component's object by keeping two offsets clamped to per-axis
 * bounds and adding them to the container's starting local position. Drag deltas arrive through
 * the KeyInput callback wired in Awake. Update adds a decaying fling velocity, estimated from the
 * last five touch deltas. Content is placed with Add, and bounds come from SetScrollBounds or from
 * the renderers' extents in SetAutoBounds. Every movement funnels through DoScroll, which does
 * nothing while Enabled or key.ScrollInput is false.
 */
using System;
using UnityEngine;

public class Scroll : MonoBehaviour
{
    public const float SCROLL_FACTOR = 1f;

    public bool Enabled = true;

    public GameObject ScrollObject;

    private Vector3 basePos = Vector2.zero;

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
    /// Viewport rect stored only by SetAutoBounds; CenterToObject aligns against its center, which
    /// is (0,0) until that call.
    /// </summary>
    private Rect scrollInRect;

    private int frameCount;

    /// <summary>
    /// Ring of the last five touch deltas in reference pixels, written at frameCount % 5; slots not
    /// yet written stay zero.
    /// </summary>
    private Vector2[] last5 = new Vector2[5];

    private void OnDestroy()
    {
        UnityEngine.Object.Destroy(ScrollObject);
    }

    private void Awake()
    {
        // Ratio of the real screen width to a 1280-pixel reference, so dividing by it converts to
        // reference units: at 640 wide the ratio is 0.5 and a 10-pixel drag changes the offset by
        // 20.
        float screenRatio = Screen.width / 1280f;
        ScrollObject = new GameObject();
        ScrollObject.name = "Scroll";
        key = gameObject.AddComponent<KeyInput>();
        key.OnScroll = delegate(Vector2 cur, Vector2 delta)
        {
            DoScroll(new Vector3((0f - delta.x) / screenRatio, (0f - delta.y) / screenRatio));
        };
        key.DisableInputFunction();
        key.ScrollInput = true;
        ScrollObject.transform.parent = gameObject.transform;
        // Read after parenting so the stored value is in the parent's local space; DoScroll adds
        // the offsets to it.
        basePos = ScrollObject.transform.localPosition;
    }

    private void Update()
    {
        // While scrolling is off the fling is discarded; DoScroll would ignore it anyway.
        if (!Enabled || !key.ScrollInput)
        {
            velocity = Vector2.zero;
        }
        // Velocity is applied before it decays: each frame divides it by 1.05 and zeroes it below
        // magnitude 1, so a fling of 10 lasts about 48 frames.
        DoScroll(-velocity);
        velocity /= 1.05f;
        if (velocity.magnitude < 1f)
        {
            velocity = Vector2.zero;
        }
        // A zero move that still re-clamps the offsets and rewrites the position.
        if (velocity != Vector2.zero)
        {
            DoScroll(Vector3.zero);
        }
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            Vector3 deltaPosition = touch.deltaPosition;
            deltaPosition *= 1280f / Screen.width;
            last5[frameCount % 5] = deltaPosition;
            frameCount++;
            Vector2 blended = Vector2.zero;
            if (last5.Length == 5)
            {
                // The result weights slot 4 by 1/2, slot 3 by 1/4, slot 2 by 1/8 and slots 0 and 1
                // by 1/16 each; weights follow slot index rather than which delta is newest.
                blended = last5[0];
                for (int i = 0; i < 5; i++)
                {
                    blended = Vector2.LerpUnclamped(blended, last5[i], 0.5f);
                }
            }
            // A release faster than 3 times 1280/width becomes the fling (6 at 640 wide); dragging
            // halves an ongoing fling and a new touch stops it.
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
    /// Reparents obj under the container and, for sprites, records InitialPos from the world
    /// position at that moment; CenterToObject later reads it.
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
    /// Subtracts v from the offsets, then clamps each axis against its min first and its max
    /// second, so if yMin exceeds yMax the result is yMax. Example: bounds 0..400, scrollY 390 and
    /// v.y -20 give 410, which is clamped to 400.
    /// </summary>
    public void DoScroll(Vector3 v)
    {
        if (!Enabled || !key.ScrollInput)
        {
            return;
        }
        scrollY -= v.y;
        scrollX -= v.x;
        if (yMin > scrollY)
        {
            scrollY = yMin;
        }
        if (yMax < scrollY)
        {
            scrollY = yMax;
        }
        if (xMin > scrollX)
        {
            scrollX = xMin;
        }
        if (xMax < scrollX)
        {
            scrollX = xMax;
        }
        ScrollObject.transform.localPosition = basePos + new Vector3(scrollX, scrollY);
    }

    /// <summary>
    /// Sets the offsets directly and clamps them through DoScroll; while scrolling is off the
    /// fields change but the container stays put.
    /// </summary>
    public void ScrollToPosition(Vector2 v)
    {
        scrollX = v.x;
        scrollY = v.y;
        DoScroll(Vector3.zero);
        velocity = Vector2.zero;
    }

    /// <summary>
    /// Aligns the sprite's centre, InitialPos plus half its size, with the viewport centre, with X
    /// negated: InitialPos (100,200), size 50x50 and centre (320,240) give offset (-195,-15), so
    /// scrollX is 195 and scrollY is -15.
    /// </summary>
    public void CenterToObject(SpriteBase obj)
    {
        Vector2 offset = obj.InitialPos + new Vector2(obj.Width(), obj.Height()) / 2f - scrollInRect.center;
        scrollY = offset.y;
        scrollX = 0f - offset.x;
        DoScroll(Vector3.zero);
        velocity = Vector2.zero;
    }

    /// <summary>
    /// The X defaults leave horizontal scrolling unbounded.
    /// </summary>
    public void SetScrollBounds(float yMin, float yMax, float xMin = float.MinValue, float xMax = float.MaxValue)
    {
        // Only stores the limits; current offsets are re-clamped at the next DoScroll.
        this.yMin = yMin;
        this.yMax = yMax;
        this.xMax = xMax;
        this.xMin = xMin;
    }

    /// <summary>
    /// Takes the union of world-space bounds of every Renderer under the container, inactive ones
    /// included. Content 1000 high in a 600-high inRect gives yMax 400 plus margin.height. With no
    /// renderers, maxY - minY overflows to negative infinity and the Max yields 0. The offsets then
    /// reset to zero and are clamped.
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
        Debug.Log("Bounds" + minX + "," + maxX + "," + minY + "," + maxY);
        yMin = 0f - margin.y;
        yMax = Mathf.Max(maxY - minY - inRect.height, 0f) + margin.height;
        xMin = Mathf.Max(maxX - minX - inRect.width, 0f) - margin.x;
        xMax = 0f + margin.width;
        scrollX = 0f;
        scrollY = 0f;
        DoScroll(Vector3.zero);
    }

    /// <summary>
    /// With keepObject the children move up to the container's parent before it is destroyed;
    /// otherwise they go with it. A fresh container named Scroll replaces it, and the offsets reset
    /// to zero.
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
}
