/*
 * Reads back_posX and back_posY for the backlog from DEF_UI, both 0 when absent.
 */
using UnityEngine;

public class BACKLOG : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }

    public int  back_posX
    {
        get
        {
            return this.readInt("back_posX", 0);
        }
    }

    public int back_posY
    {
        get
        {
            return this.readInt("back_posY", 0);
        }
    }
}
