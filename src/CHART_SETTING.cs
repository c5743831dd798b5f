/*
 * Reads a start flag number, default -1, and a default map name, default "CH0000", from DEF_ADV
 * rather than DEF_UI.
 */
using UnityEngine;

public class CHART_SETTING : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_ADV;
        }
    }

    public int ChartStartFlag
    {
        get
        {
            return this.readInt("ChartStartFlag", -1);
        }
    }

    public string chart_map_default
    {
        get
        {
            return this.readString("chart_map_default", "CH0000");
        }
    }
}
