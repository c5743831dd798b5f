/*
 * Moves, scales and rotates this transform from a start state to a target state over time, as a
 * zoom. Zoom stores both states. Update blends them linearly each frame and snaps to the target
 * when the time is up.
 */
using UnityEngine;

public class ZoomCamera : MonoBehaviour
{
    int FromZoomX;
    int FromZoomY;
    int FromScale = 100;
    int FromAngle;

    int ToZoomX;
    int ToZoomY;
    int ToScale = 100;
    int ToAngle;

    /// <summary>
    /// These report the target values, even while a transition is still running.
    /// </summary>
    public int ZoomX { get { return ToZoomX; } }
    public int ZoomY { get { return ToZoomY; } }
    public int Percent { get { return ToScale; } }
    public int Angle { get { return ToAngle; } }

    float time = 0.0f;
    float CompleteTime = 0.0f;

    /// <summary>
    /// Scales are percentages and positions are negated, so zooming to (100, 50) at 150 moves the
    /// transform to (-100, -50) with scale 1.5. With targetTime 0 the target is applied at once.
    /// </summary>
    public void Zoom(int ToScale, int ToZoomX, int ToZoomY, int ToAngle, int FromScale, int FromZoomX, int FromZoomY, int FromAngle, int targetTime)
    {
        this.FromZoomX = FromZoomX;
        this.FromZoomY = FromZoomY;
        this.FromScale = FromScale;
        this.FromAngle = FromAngle;

        this.ToZoomX = ToZoomX;
        this.ToZoomY = ToZoomY;
        this.ToScale = ToScale;
        this.ToAngle = ToAngle;

        this.time = 0;
        this.CompleteTime = Game.ConvertScriptTime(targetTime);

        if (targetTime == 0)
        {
            //対象スケール/100で実際のスケールが求まる
            float sc = this.ToScale / 100f;
            float angle = this.ToAngle;
            float posx = -this.ToZoomX;
            float posy = -this.ToZoomY;

            transform.localPosition = new Vector3(posx, posy, transform.localPosition.z);
            transform.localScale = new Vector3(sc, sc, transform.localScale.z);
            transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angle);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs only while time is below CompleteTime, so after the frame that snaps to the target
        // it stops changing the transform.
        if (this.time < this.CompleteTime)
        {
            this.time += Time.deltaTime;
            if (this.time >= this.CompleteTime)
            {
                //対象スケール/100で実際のスケールが求まる
                float sc = this.ToScale / 100f;
                float angle = this.ToAngle;
                float posx = -this.ToZoomX;
                float posy = -this.ToZoomY;

                transform.localPosition = new Vector3(posx, posy, transform.localPosition.z);
                transform.localScale = new Vector3(sc, sc, transform.localScale.z);
                transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angle);
            }
            else
            {
                // Linear blend: from scale 100 to 200 at rate 0.25, the scale is (75 + 50) / 100 =
                // 1.25.
                float rate = this.time / this.CompleteTime;

                float sc = (((this.FromScale * (1 - rate)) + (this.ToScale * rate)) / 100f);
                float angle = this.FromAngle * (1 - rate) + this.ToAngle * rate;
                float posx = -((this.FromZoomX * (1 - rate)) + (this.ToZoomX * rate));
                float posy = -((this.FromZoomY * (1 - rate)) + (this.ToZoomY * rate));

                transform.localPosition = new Vector3(posx, posy, transform.localPosition.z);
                transform.localScale = new Vector3(sc, sc, transform.localScale.z);
                transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angle);
            }
        }
    }
}
