/*
 * Gives the auto icon's position from DEF_UI, with separate full-mode coordinates that inherit the
 * normal ones when not configured.
 */
using UnityEngine;

public class AUTO_ICON : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }

    /// <summary>
    /// 位置X
    /// </summary>
	public int posX
    {
        get
        {
            return this.readInt("posX", 1081);
        }
    }

    /// <summary>
    /// 位置Y
    /// </summary>
    public int posY
    {
        get
        {
            return this.readInt("posY", 481);
        }
    }

    /// <summary>
    /// 位置X FULL
    /// </summary>
	public int posX_full
    {
        get
        {
            // Falls back to posX, so with neither key set the result is 1081, and setting only
            // posX also moves the full position.
            return this.readInt("posX_full", posX);
        }
    }

    /// <summary>
    /// 位置Y FULL
    /// </summary>
    public int posY_full
    {
        get
        {
            // Same fallback for Y: with no keys set the result is 481.
            return this.readInt("posY_full", posY);
        }
    }
}
