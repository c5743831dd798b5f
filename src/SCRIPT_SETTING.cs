/*
 * Names the script and label run at start and a time specification text, all from DEF_ADV; the
 * script and the label both default to "scenario01".
 */
using UnityEngine;

public class SCRIPT_SETTING : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_ADV;
        }
    }

    /// <summary>
    /// スタート時に実行するスクリプト名
    /// </summary>
	public string StartScript
    {
        get
        {
            return this.readString("StartScript", "scenario01");
        }
    }

    /// <summary>
    /// スタート時に実行するラベル名
    /// </summary>
    public string StartLabel
    {
        get
        {
            return this.readString("StartLabel", "scenario01");
        }
    }   

    public string TimeSpecification
    {
        get
        {
            // The "ds" default is returned as plain text; no parsing happens here.
            return this.readString("TimeSpecification", "ds");
        }
    }   
}
