/*
 * Reads the title start voice name from DEF_SOUND, empty when unset.
 */
using UnityEngine;

public class TITLE_VOICE : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_SOUND;
        }
    }

    public string voice_start
    {
        get
        {
            return this.readString("voice_start", "");
        }
    }
}
