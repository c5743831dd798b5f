/*
 * Gives the message frame rectangle from DEF_UI. With defaults it starts at (0, 370) and measures
 * 1280 by 350, so its bottom edge sits at 370 + 350 = 720.
 */
using UnityEngine;

public class MESSAGE_BOX : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }

    /// <summary>
    /// メッセージ枠の横位置
    /// </summary>
    public int posX
    {
        get
        {
            return this.readInt("posX", 0);
        }
    }

    /// <summary>
    /// メッセージ枠の縦位置
    /// </summary>
    public int posY
    {
        get
        {
            return this.readInt("posY", 370);
        }
    }

    /// <summary>
    /// メッセージ枠の横幅
    /// </summary>
    public int sizeX
    {
        get
        {
            return this.readInt("sizeX", 1280);
        }
    }

    /// <summary>
    /// メッセージ枠の縦幅
    /// </summary>
    public int sizeY
    {
        get
        {
            return this.readInt("sizeY", 350);
        }
    }
}
