/*
 * Reads the font name from DEF_ADV; the result is empty when no Font key is set.
 */
using UnityEngine;

public class TEXT_SETTING : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_ADV;
        }
    }

    /// <summary>
    /// フォント名
    /// </summary>
    public string Font
    {
        get
        {
            return this.readString("Font", "");
        }
    }
}
