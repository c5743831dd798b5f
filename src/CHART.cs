/*
 * Reads a background name and a back position for the chart screen from DEF_UI; background is
 * empty and the position is (10, 10) when not configured.
 */
using UnityEngine;

public class CHART : DefinitionBase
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
            return this.readInt("back_posX", 10);
        }
    }


    public int back_posY
    {
        get
        {
            return this.readInt("back_posY", 10);
        }
    }
}
