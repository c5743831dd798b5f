/*
 * Reads the loading icon position from DEF_UI, defaulting to (1140, 592); unlike AUTO_ICON it has
 * no separate full-mode position.
 */
using UnityEngine;

public class LOADING_ICON : DefinitionBase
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
            return this.readInt("posX", 1140);
        }
    }

    /// <summary>
    /// 位置Y
    /// </summary>
    public int posY
    {
        get
        {
            return this.readInt("posY", 592);
        }
    }
}
