/*
 * Holds the same four frame values as MESSAGE_BOX for the full mode, defaulting to a 1280 by 720
 * frame at (0, 0). That matches MESSAGE_BOX's default width and its 720 bottom edge.
 */
using UnityEngine;

public class MESSAGE_BOX_FULL : DefinitionBase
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
            return this.readInt("posY", 0);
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
            return this.readInt("sizeY", 720);
        }
    }
}
