/*
 * Same shape as CHART, but the back position defaults to (60, 630); values come from DEF_UI on
 * each access.
 */
using UnityEngine;

public class CREDIT : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }

    public string background
    {
        get
        {
            return this.readString("background", "");
        }
    }

    public int back_posX
    {
        get
        {
            return this.readInt("back_posX", 60);
        }
    }


    public int back_posY
    {
        get
        {
            return this.readInt("back_posY", 630);
        }
    }
}
