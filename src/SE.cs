/*
 * Returns numeric sound effect settings from DEF_SOUND for submit, cancel and select actions plus
 * two main-select entries. Each defaults to -1 when the key is absent, and no range check is made
 * here.
 */
using UnityEngine;

public class SE : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_SOUND;
        }
    }

    public int submit_default
    {
        get
        {
            return this.readInt("submit_default", -1);
        }
    }

    public int cancel_default
    {
        get
        {
            return this.readInt("cancel_default", -1);
        }
    }

    public int select_default
    {
        get
        {
            return this.readInt("select_default", -1);
        }
    }

    public int main_select_submit
    {
        get
        {
            return this.readInt("main_select_submit", -1);
        }
    }

    public int main_select_select
    {
        get
        {
            return this.readInt("main_select_select", -1);
        }
    }
}
