/*
 * Returns numeric settings from DEF_SOUND for the title, title menu, end list, design works and
 * append screens. The title entries default to 999 and the rest to 2, and the numbers are passed
 * on without any check.
 */
using UnityEngine;

public class BGM : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_SOUND;
        }
    }

    public int title
    {
        get
        {
            return this.readInt("title", 999);
        }
    }

    public int title_menu
    {
        get
        {
            return this.readInt("title_menu", 999);
        }
    }

    public int endlist
    {
        get
        {
            return this.readInt("endlist", 2);
        }
    }

    public int design_works
    {
        get
        {
            return this.readInt("design_works", 2);
        }
    }

    public int append
    {
        get
        {
            return this.readInt("append", 2);
        }
    }
}
