/*
 * Shows the scene background as a sprite parented to this object and plays an entry transition on
 * it. ImgBack turns the current background into bgBack_old and creates the new sprite. It then
 * records the new sprite's resting pose in finalPos and finalScale, picks a ChangeType from the
 * script's type string and sets the duration. While changeType is not Normal, Update advances time
 * each frame and UpdateBackImage poses the new sprite from the elapsed fraction; once time reaches
 * time_max it snaps to rest and destroys the old background. The Normal type destroys the old
 * background at once and can slide this object or fade the new sprite with iTween.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ADV_BGControll : MonoBehaviour
{
    /// <summary>
    /// Entry transitions for a new background. Normal means no transition is running, so Update
    /// does nothing; each other value has a string in Parse and a case in UpdateBackImage.
    /// </summary>
    private enum ChangeType
    {
        Normal,
        fadeIn,
        fadeInDown,
        fadeInLeft,
        fadeInRight,
        fadeInUp,
        lightSpeedIn,
        rotateIn,
        rotateInDownLeft,
        rotateInDownRight,
        rotateInUpLeft,
        rotateInUpRight,
        zoomIn,
        zoomInDown,
        zoomInLeft,
        zoomInRight,
        zoomInUp,
        slideInDown,
        slideInLeft,
        slideInRight,
        slideInUp,
        bounceIn,
        bounceInDown,
        bounceInLeft,
        bounceInRight,
        bounceInUp,
        rollIn,
        vanishIn,
        puffIn
    };

    /// <summary>
    /// Current background. Pos3, FadeTo, MoveTo, RotateTo, Width and Height all dereference it, so
    /// they need a background shown by ImgBack first.
    /// </summary>
    private SpriteBase bgBack;
    /// <summary>
    /// Previous background, kept behind bgBack during a transition. It is destroyed when the
    /// transition ends, when a Normal change starts, or on the next ImgBack.
    /// </summary>
    private SpriteBase bgBack_old;

    private ChangeType changeType;
    /// <summary>
    /// Seconds elapsed in the current transition; ImgBack and the finish step reset it to 0.
    /// </summary>
    private float time = 0;
    /// <summary>
    /// Transition length in seconds; UpdateBackImage divides time by it to get progress t.
    /// </summary>
    private float time_max = 1;

    /// <summary>
    /// Resting pose of bgBack, captured after placement. Every transition offsets or scales
    /// relative to these values, and the finish step restores them exactly.
    /// </summary>
    private Vector3 finalPos = Vector3.zero;
    private Vector3 finalScale = Vector3.one;


    void Update()
    {
        if (changeType != ChangeType.Normal)
        {
            // Progress follows elapsed seconds rather than frames, so slow frames jump further but
            // the total duration stays the same.
            time += Time.deltaTime;

            UpdateBackImage();
        }
    }

    public Vector3 Pos3(float x, float y)
    {
        return bgBack.gameObject.Pos3(x, y);
    }

    public void FadeTo(float alpha, float time)
    {
        // iTween drives this fade on its own; it is not tracked by time or changeType.
        iTween.FadeTo(bgBack.gameObject, iTween.Hash("alpha", alpha, "time", time));

    }

    public void MoveTo(float x, float y, float time)
    {
        // Moves with a cubic ease-out in local coordinates, so x and y are in this object's space,
        // the same space as finalPos.
        iTween.MoveTo(bgBack.gameObject, iTween.Hash("x", x, "y", y, "isLocal", true, "time", time, "easeType", iTween.EaseType.easeOutCubic));

    }

    public void RotateTo(float y, float time)
    {
        iTween.RotateTo(bgBack.gameObject, iTween.Hash("y", y, "time", time));

    }


    public float Width()
    {
        return bgBack.gameObject.Width();
    }

    public float Height()
    {
        return bgBack.gameObject.Height();

    }

    /// <summary>
    /// Removes both backgrounds. Calls with a GameObject argument resolve to
    /// UnityEngine.Object.Destroy, not to this parameterless method, and Unity carries out the
    /// destruction at the end of the frame.
    /// </summary>
    public void Destroy()
    {
        if (bgBack_old != null)
        {
            Destroy(bgBack_old.gameObject);
            bgBack_old = null;
        }
        if (bgBack != null)
        {
            Destroy(bgBack.gameObject);
            bgBack = null;
        }
    }

    /// <summary>
    /// Replaces the background. n selects the image from ViewController.BG_PATH, type names the
    /// transition and changeTime its script duration, negative for the default. For the Normal
    /// type, direction with slideTime gives a slide of this object and fade gives a fade-in
    /// duration; zero means none, and both are ignored when skip is true.
    /// </summary>
    public void ImgBack(bool skip, string type, int changeTime, int n, float x, float y, bool centerPos, bool plane, int direction, int fade, int slideTime)
    {
        //古い背景は消す
        if (bgBack_old != null)
        {
            // Only two backgrounds exist at once, so one left over from an unfinished transition
            // is dropped before the current one takes its place.
            Destroy(bgBack_old.gameObject);
            bgBack_old = null;
        }
        if (bgBack != null)
        {
            bgBack_old = bgBack;
            // Pushed one unit further along +z, the axis this code orders drawing by, so it sits
            // behind the new background created at the same PRIORITY_BG.
            bgBack_old.transform.localPosition += Vector3.forward;
            bgBack = null;
        }

        string path = "";

        // An n missing from BG_PATH leaves path at its initial value instead of throwing.
        if (ViewController.BG_PATH.ContainsKey(n))
        {
            path = ViewController.BG_PATH[n];
        }

        //背景を表示
        bgBack = Game.NewSprite(x, y, path, PriorityManager.PRIORITY_BG, centerPos);

        if (!plane)
        {
            // Scales the image so its height becomes 720 units before Game.UNITY_SCALE, using one
            // rate for x and y to keep the aspect ratio; e.g. a sprite 1440 high gives rate 0.5.
            // plane skips this and keeps the sprite's own scale.
            float rate = 720 / bgBack.Size.y;

            Vector3 s = bgBack.transform.localScale;
            s.x = rate * Game.UNITY_SCALE;
            s.y = rate * Game.UNITY_SCALE;
            bgBack.transform.localScale = s;
        }

        //配置
        if (!centerPos)
        {
            //中心座標を配置する
            bgBack.setLocalPos(x, y, 1, 1);
        }

        // Setting transform.parent keeps world position and scale, which would rewrite the local
        // values. Saving and reapplying them makes the values set above local to this object, so
        // moving or sliding this object carries the background with it.
        Vector3 childPos = bgBack.transform.localPosition;
        Vector3 childScale = bgBack.transform.localScale;
        bgBack.transform.parent = transform;
        bgBack.transform.localPosition = childPos;
        bgBack.transform.localScale = childScale;



        //座標を調整
        this.time = 0;
        // Captured after reparenting so the targets are in this object's local space.
        finalPos = bgBack.transform.localPosition;
        finalScale = bgBack.transform.localScale;

        changeType = Parse(type);

        // A negative changeTime selects the default of 1.2 s for bounceIn and 1 s for the rest. A
        // time_max of 0 or less makes the UpdateBackImage call below finish at once.
        if (changeTime >= 0)
        {
            time_max = Game.ConvertScriptTime(changeTime);
        }
        else if (changeType == ChangeType.bounceIn)
        {
            time_max = 1.2f;
        }
        else
        {
            time_max = 1;
        }

        //切り替わる場合だけ、後始末をする
        if (changeType == ChangeType.Normal)
        {
            //古い背景は消す
            if (bgBack_old != null)
            {
                Destroy(bgBack_old.gameObject);
                bgBack_old = null;
            }

            // Slides this whole object, not just the sprite. It jumps to a fixed offset on one
            // axis chosen by direction (1 and 3 horizontal, 2 and 4 vertical), then iTween moves
            // it back to the saved xy over slideTime. Any other nonzero direction tweens from the
            // current position, so nothing moves.
            if (direction != 0 && skip == false)
            {
                Vector3 xy = transform.localPosition;

                if (direction == 1)
                {
                    transform.localPosition = new Vector3(640, xy.y, xy.z);
                }

                if (direction == 2)
                {
                    transform.localPosition = new Vector3(xy.x, -360, xy.z);
                }
                if (direction == 3)
                {
                    transform.localPosition = new Vector3(-640, xy.y, xy.z);
                }
                if (direction == 4)
                {
                    transform.localPosition = new Vector3(xy.x, 360, xy.z);
                }

                iTween.MoveTo(gameObject, iTween.Hash("x", xy.x, "y", xy.y, "isLocal", true
                       , "time", Game.ConvertScriptTime(slideTime)));
            }

            if (fade != 0 && skip == false)
            {
                // Alpha is forced to 0 first so the iTween fade starts from fully transparent.
                bgBack.gameObject.SetAlpha(0);
                iTween.FadeTo(bgBack.gameObject, iTween.Hash("alpha", 1, "time", Game.ConvertScriptTime(fade)));
            }
        }

        // Applies the t = 0 pose at once, so a transitioning background never shows a frame at its
        // resting pose before Update runs. For Normal with a positive time_max no case matches,
        // and nothing changes.
        UpdateBackImage();
    }


    /// <summary>
    /// Poses bgBack for the current progress, or ends the transition once time reaches time_max.
    /// Update calls it each frame while a transition runs, and ImgBack calls it once.
    /// </summary>
    private void UpdateBackImage()
    {
        if (time < time_max)
        {
            // t runs from 0 toward 1. t3 = sqrt(t(2 − t)) is a circular ease-out with t3(0) = 0
            // and t3(1) = 1 that moves fast early; e.g. t = 0.5 gives t3 ≈ 0.87.
            float t = time / time_max;
            float t3 = Mathf.Sqrt(t * (2 - t));

            // s_d and s_s are bounce curves. s_d rises from 0 to 1.2 by t = 0.7, drops to 0.9 by t
            // = 0.9 and settles at 1 at t = 1, while s_s follows the same shape through 1.05 and
            // 0.99. The pieces meet at their ends, so the curve never jumps.
            float s_d = 1, s_s = 1;
            {
                float a = 0.7f;
                float b = 0.9f;
                if (t < a)
                {
                    float q = (a - t) / a;
                    float p = q * q;
                    s_d = 1.2f * (1 - p);
                    s_s = 1.05f * (1 - p);
                }
                else if (t < b)
                {
                    // q goes from 1 at t = a to 0 at t = b; e.g. t = 0.8 gives q = 0.5, p = 0.25
                    // and s_d = 0.975.
                    float q = (b - t) / (b - a);
                    float p = q * q;
                    s_d = 0.9f + 0.3f * p;
                    s_s = 0.99f + 0.06f * p;
                }
                else
                {
                    // Linear last piece; e.g. t = 0.95 gives q = 0.5 and s_d = 0.95.
                    float q = (1 - t) / (1 - b);
                    s_d = 0.9f + 0.1f * (1 - q);
                    s_s = 0.99f + 0.01f * (1 - q);
                }

            }

            switch (changeType)
            {
                case ChangeType.lightSpeedIn:
                    break;

                case ChangeType.fadeIn:
                    bgBack.gameObject.SetAlpha(t);
                    break;

                case ChangeType.fadeInDown:
                    bgBack.gameObject.SetAlpha(t);
                    // Alpha follows raw t while motion uses eased t3, so the position settles
                    // before the image is fully opaque. This one starts a quarter of the screen
                    // height above finalPos; the Left and Right variants offset by only a
                    // thirty-second of the width.
                    bgBack.transform.localPosition = finalPos + Vector3.up * MyResolutionSystem.EngineResolutionY * (1 - t3) / 4;
                    break;

                case ChangeType.fadeInLeft:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localPosition = finalPos + Vector3.left * MyResolutionSystem.EngineResolutionX * (1 - t3) / 32;
                    break;

                case ChangeType.fadeInRight:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localPosition = finalPos + Vector3.right * MyResolutionSystem.EngineResolutionX * (1 - t3) / 32;
                    break;

                case ChangeType.fadeInUp:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localPosition = finalPos + Vector3.down * MyResolutionSystem.EngineResolutionY * (1 - t3) / 4;
                    break;

                case ChangeType.rotateIn:
                    bgBack.gameObject.SetAlpha(t);
                    // Spins from 180 degrees back to upright about the sprite's own origin.
                    bgBack.transform.localRotation = Quaternion.Euler(0, 0, 180 * (1 - t3));
                    break;

                case ChangeType.rotateInDownLeft:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localRotation = Quaternion.Euler(0, 0, 90 * (1 - t3));//rotateIn Downleft
                    // With E the resolution vector, the offset (R·E − E)/2 keeps the point
                    // finalPos − E/2 fixed while rotating. The sprite therefore swings about the
                    // lower-left corner of a screen-sized rectangle centred on finalPos.
                    bgBack.transform.localPosition = finalPos + (bgBack.transform.localRotation * MyResolutionSystem.EngineResolution - (Vector3)MyResolutionSystem.EngineResolution) / 2;
                    break;

                case ChangeType.rotateInDownRight:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localRotation = Quaternion.Euler(0, 0, -90 * (1 - t3));//rotateIn DownleftRight
                    // Same construction with E = (−X, Y), which keeps finalPos + (X, −Y)/2, the
                    // lower-right corner, fixed.
                    bgBack.transform.localPosition = finalPos + (bgBack.transform.localRotation * new Vector3(-MyResolutionSystem.EngineResolutionX, MyResolutionSystem.EngineResolutionY) - new Vector3(-MyResolutionSystem.EngineResolutionX, MyResolutionSystem.EngineResolutionY)) / 2;
                    break;

                case ChangeType.rotateInUpLeft:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localRotation = Quaternion.Euler(0, 0, -90 * (1 - t3));//rotateIn upleft
                    // Same pivot construction as rotateInDownLeft with the opposite angle.
                    bgBack.transform.localPosition = finalPos + (bgBack.transform.localRotation * MyResolutionSystem.EngineResolution - (Vector3)MyResolutionSystem.EngineResolution) / 2;
                    break;

                case ChangeType.rotateInUpRight:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localRotation = Quaternion.Euler(0, 0, 90 * (1 - t3));//rotateIn upleftright
                    // Same pivot construction as rotateInDownRight with the opposite angle.
                    bgBack.transform.localPosition = finalPos + (bgBack.transform.localRotation * new Vector3(-MyResolutionSystem.EngineResolutionX, MyResolutionSystem.EngineResolutionY) - new Vector3(-MyResolutionSystem.EngineResolutionX, MyResolutionSystem.EngineResolutionY)) / 2;
                    break;

                case ChangeType.zoomIn:
                    bgBack.gameObject.SetAlpha(t);
                    // Grows from zero to finalScale; z keeps its final value.
                    bgBack.transform.localScale = new Vector3(finalScale.x * t3, finalScale.y * t3, finalScale.z);
                    break;

                case ChangeType.zoomInDown:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localScale = new Vector3(finalScale.x * t3, finalScale.y * t3, finalScale.z);
                    // The offset shrinks with (1 − t3) squared, so it starts a full screen away
                    // and closes faster than the plain slides; e.g. t3 = 0.5 leaves a quarter
                    // screen.
                    bgBack.transform.localPosition = finalPos + Vector3.up * MyResolutionSystem.EngineResolutionY * (1 - t3) * (1 - t3);
                    break;

                case ChangeType.zoomInLeft:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localScale = new Vector3(finalScale.x * t3, finalScale.y * t3, finalScale.z);
                    bgBack.transform.localPosition = finalPos + Vector3.left * MyResolutionSystem.EngineResolutionX * (1 - t3) * (1 - t3);
                    break;

                case ChangeType.zoomInRight:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localScale = new Vector3(finalScale.x * t3, finalScale.y * t3, finalScale.z);
                    bgBack.transform.localPosition = finalPos + Vector3.right * MyResolutionSystem.EngineResolutionX * (1 - t3) * (1 - t3);
                    break;

                case ChangeType.zoomInUp:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localScale = new Vector3(finalScale.x * t3, finalScale.y * t3, finalScale.z);
                    bgBack.transform.localPosition = finalPos + Vector3.down * MyResolutionSystem.EngineResolutionY * (1 - t3) * (1 - t3);
                    break;

                case ChangeType.slideInDown:
                    // Starts one full screen height above its rest and eases into place.
                    bgBack.transform.localPosition = finalPos + Vector3.up * MyResolutionSystem.EngineResolutionY * (1 - t3);
                    break;

                case ChangeType.slideInLeft:
                    bgBack.transform.localPosition = finalPos + Vector3.left * MyResolutionSystem.EngineResolutionX * (1 - t3);
                    break;

                case ChangeType.slideInRight:
                    bgBack.transform.localPosition = finalPos + Vector3.right * MyResolutionSystem.EngineResolutionX * (1 - t3);
                    break;

                case ChangeType.slideInUp:
                    bgBack.transform.localPosition = finalPos + Vector3.down * MyResolutionSystem.EngineResolutionY * (1 - t3);
                    break;

                case ChangeType.bounceIn:
                    // Reaches full opacity at t = 0.7, the peak of the s_d overshoot.
                    bgBack.gameObject.SetAlpha(t / 0.7f);
                    bgBack.transform.localScale = new Vector3(finalScale.x * s_d, finalScale.y * s_d, finalScale.z);
                    break;

                case ChangeType.bounceInDown:
                    // The offset is (1 − s_s) of the screen: a full screen at t = 0, 5% past the
                    // target at t = 0.7, 1% short at t = 0.9 and zero at the end.
                    bgBack.transform.localPosition = finalPos + Vector3.up * MyResolutionSystem.EngineResolutionY * (1 - s_s);
                    break;

                case ChangeType.bounceInLeft:
                    bgBack.transform.localPosition = finalPos + Vector3.left * MyResolutionSystem.EngineResolutionX * (1 - s_s);
                    break;

                case ChangeType.bounceInRight:
                    bgBack.transform.localPosition = finalPos + Vector3.right * MyResolutionSystem.EngineResolutionX * (1 - s_s);
                    break;

                case ChangeType.bounceInUp:
                    bgBack.transform.localPosition = finalPos + Vector3.down * MyResolutionSystem.EngineResolutionY * (1 - s_s);
                    break;

                case ChangeType.rollIn:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localRotation = Quaternion.Euler(0, 0, 90 * (1 - t3));
                    // Rolls in from a full screen width to the left while turning from 90 degrees
                    // back to upright.
                    bgBack.transform.localPosition = finalPos + Vector3.left * MyResolutionSystem.EngineResolutionX * (1 - t3);
                    break;

                case ChangeType.vanishIn:
                    bgBack.gameObject.SetAlpha(t);
                    // Shrinks from twice finalScale down to finalScale while fading in; puffIn
                    // below does the same.
                    bgBack.transform.localScale = new Vector3(finalScale.x * (2 - t3), finalScale.y * (2 - t3), finalScale.z);
                    break;

                case ChangeType.puffIn:
                    bgBack.gameObject.SetAlpha(t);
                    bgBack.transform.localScale = new Vector3(finalScale.x * (2 - t3), finalScale.y * (2 - t3), finalScale.z);
                    break;
            }
        }
        else//終了処理
        {
            // Restoring every property, not only those the chosen type touched, leaves the sprite
            // exactly at rest whatever ran. The old background is removed only now, so it stays
            // visible under the incoming one until the end.
            changeType = ChangeType.Normal;

            time = 0;
            bgBack.transform.localPosition = finalPos;
            bgBack.transform.localScale = finalScale;
            bgBack.transform.localRotation = Quaternion.identity;
            bgBack.gameObject.SetAlpha(1);

            //古い背景は消す
            if (bgBack_old != null)
            {
                Destroy(bgBack_old.gameObject);
                bgBack_old = null;
            }
        }
    }


    /// <summary>
    /// Maps a script transition name to ChangeType by exact, case-sensitive match; any other
    /// string, including null, gives Normal.
    /// </summary>
    private ChangeType Parse(String type)
    {
        switch (type)
        {
            case "fadeIn":
                return ChangeType.fadeIn;

            case "fadeInDown":
                return ChangeType.fadeInDown;

            case "fadeInLeft":
                return ChangeType.fadeInLeft;

            case "fadeInRight":
                return ChangeType.fadeInRight;

            case "fadeInUp":
                return ChangeType.fadeInUp;

            case "lightSpeedIn":
                return ChangeType.lightSpeedIn;

            case "rotateIn":
                return ChangeType.rotateIn;

            case "rotateInDownLeft":
                return ChangeType.rotateInDownLeft;

            case "rotateInDownRight":
                return ChangeType.rotateInDownRight;

            case "rotateInUpLeft":
                return ChangeType.rotateInUpLeft;

            case "rotateInUpRight":
                return ChangeType.rotateInUpRight;

            case "zoomIn":
                return ChangeType.zoomIn;

            case "zoomInDown":
                return ChangeType.zoomInDown;

            case "zoomInLeft":
                return ChangeType.zoomInLeft;

            case "zoomInRight":
                return ChangeType.zoomInRight;

            case "zoomInUp":
                return ChangeType.zoomInUp;

            case "slideInDown":
                return ChangeType.slideInDown;

            case "slideInLeft":
                return ChangeType.slideInLeft;

            case "slideInRight":
                return ChangeType.slideInRight;

            case "slideInUp":
                return ChangeType.slideInUp;

            case "bounceIn":
                return ChangeType.bounceIn;

            case "bounceInDown":
                return ChangeType.bounceInDown;

            case "bounceInLeft":
                return ChangeType.bounceInLeft;

            case "bounceInRight":
                return ChangeType.bounceInRight;

            case "bounceInUp":
                return ChangeType.bounceInUp;

            case "rollIn":
                return ChangeType.rollIn;

            case "vanishIn":
                return ChangeType.vanishIn;

            case "puffIn":
                return ChangeType.puffIn;
        }

        return ChangeType.Normal;
    }
}
