/*
 * Every frame, sizes four SpriteBase bars around the engine area to fill the space outside it on
 * screens that are not 16:9.
 */
using UnityEngine;

public class AutoHideBox : MonoBehaviour
{
    public SpriteBase sb_top;
    public SpriteBase sb_bottom;
    public SpriteBase sb_right;
    public SpriteBase sb_left;

    private readonly float yobun = 180;

    void LateUpdate()
    {
        float X = yobun;
        float Y = yobun;

        // Compares aspect ratios by cross-multiplying, so no division is needed; at exactly 16:9
        // both X and Y stay at yobun.
        if (Screen.width * 9 > Screen.height * 16)
        {//左右
            // Half the extra width in engine units. Example, assuming a 1920x1080 engine size on a
            // 2560x1080 screen: (1080*2560/1080-1920)/2 = 320, plus 180 = 500.
            X = (MyResolutionSystem.EngineResolutionY * Screen.width / Screen.height - MyResolutionSystem.EngineResolutionX) / 2.0f;
            X += yobun;
        }
        else if (Screen.width * 9 < Screen.height * 16)
        {//上下
            // On a taller screen the same half-difference, taken on the vertical axis, widens the
            // top and bottom bars instead.
            Y = (MyResolutionSystem.EngineResolutionX * Screen.height / Screen.width - MyResolutionSystem.EngineResolutionY) / 2.0f;
            Y += yobun;
        }

        // Left and right bars sit at -X and EngineResolutionX and reach yobun past the top and
        // bottom edges; the top and bottom bars do the same horizontally.
        sb_left.setPos(-X, -yobun, 1.0f, 1.0f);
        sb_left.Scale(new Vector3(X / 16.0f, (MyResolutionSystem.EngineResolutionY + yobun * 2) / 16.0f));

        sb_right.setPos(MyResolutionSystem.EngineResolutionX, -yobun, 1.0f, 1.0f);
        sb_right.Scale(new Vector3(X / 16.0f, (MyResolutionSystem.EngineResolutionY + yobun * 2) / 16.0f));

        sb_top.setPos(-yobun, -Y, 1.0f, 1.0f);
        sb_top.Scale(new Vector3((MyResolutionSystem.EngineResolutionX + yobun * 2) / 16.0f, Y / 16.0f));

        sb_bottom.setPos(-yobun, MyResolutionSystem.EngineResolutionY, 1.0f, 1.0f);
        sb_bottom.Scale(new Vector3((MyResolutionSystem.EngineResolutionX + yobun * 2) / 16.0f, Y / 16.0f));

    }
}
