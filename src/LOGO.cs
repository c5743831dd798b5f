/*
 * Reads the logo image name from DEF_UI, empty when not configured.
 */
using UnityEngine;

public class LOGO : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }

    public string logo
    {
        get
        {
            return this.readString("logo", "");
        }
    }
}
