/*
 * Returns attenuation numbers for the BGM, SE, voice and movie mixers from DEF_SOUND, each 0 by
 * default.
 */
using UnityEngine;

public class AUDIO_MIXER : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_SOUND;
        }
    }

    //  BGMミキサー用音量
    public int attenuation_bgm
    {
        get
        {
            return this.readInt("attenuation_bgm", 0);
        }
    }

    //  SEミキサー用音量
    public int attenuation_se
    {
        get
        {
            return this.readInt("attenuation_se", 0);
        }
    }

    //  voice効果用に音量を調整
    public int attenuation_voice
    {
        get
        {
            return this.readInt("attenuation_voice", 0);
        }
    }

    //  movie効果用に音量を調整
	public int attenuation_movie
    {
        get
        {
            // Falls back to attenuation_bgm, so setting only that key also changes the movie
            // value; with neither set the result is 0.
            return this.readInt("attenuation_movie", attenuation_bgm);
        }
    }
}
