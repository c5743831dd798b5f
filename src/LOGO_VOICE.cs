/*
 * Reads the logo voice name from DEF_SOUND, empty when not set.
 */
using UnityEngine;

public class LOGO_VOICE : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_SOUND;
        }
    }

    public string voice_logo
    {
        get
        {
            return this.readString("voice_logo", "");
        }
    }
}
