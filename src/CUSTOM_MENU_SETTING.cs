/*
 * Holds shared menu-screen values read from DEF_UI: background images, header title and back
 * positions, a tab column layout, and per-tab button images keyed by a MenuType. GALLERY uses
 * several of these properties as its own defaults. Changing a default here therefore also changes
 * Gallery's unconfigured values.
 */
using UnityEngine;

public class CUSTOM_MENU_SETTING : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }

    /// <summary>
    /// The main background defaults to "bg01", while the three numbered slots default to empty
    /// strings.
    /// </summary>
    public string background
    {
        get
        {
            return this.readString("background", "bg01");
        }
    }
    public string background01
    {
        get
        {
            return this.readString("background01", "");
        }
    }

    public string background02
    {
        get
        {
            return this.readString("background02", "");
        }
    }

    public string background03
    {
        get
        {
            return this.readString("background03", "");
        }
    }

    /// <summary>
    /// Header title position defaults to (30, 10).
    /// </summary>
    public int header_title_posX
    {
        get
        {
            return this.readInt("header_title_posX", 30);
        }
    }

    public int header_title_posY
    {
        get
        {
            return this.readInt("header_title_posY", 10);
        }
    }

    /// <summary>
    /// Back position defaults to (60, 630), which GALLERY inherits when it has no back keys of its
    /// own.
    /// </summary>
    public int back_posX
    {
        get
        {
            return this.readInt("back_posX", 60);
        }
    }


    public int back_posY
    {
        get
        {
            return this.readInt("back_posY", 630);
        }
    }

    /// <summary>
    /// The tab layout starts at (155, 135) by default, with a step of 0 across and 70 down; this
    /// class only returns the numbers.
    /// </summary>
    public int common_tab_button_startX
    {
        get
        {
            return this.readInt("common_tab_button_startX", 155);
        }
    }

    public int common_tab_button_startY
    {
        get
        {
            return this.readInt("common_tab_button_startY", 135);
        }
    }

    public int common_tab_button_plusX
    {
        get
        {
            return this.readInt("common_tab_button_plusX", 0);
        }
    }

    public int common_tab_button_plusY
    {
        get
        {
            return this.readInt("common_tab_button_plusY", 70);
        }
    }

    /// <summary>
    /// The key comes from the enum's name via ToString, so a member called X reads
    /// "X_tab_button_off". A value with no named member would produce its number instead. Falls
    /// back to "optbt_off".
    /// </summary>
    public string GetButtonOff(MenuType menuType)
    {
        return this.readString(menuType.ToString() + "_tab_button_off", "optbt_off");
    }

    /// <summary>
    /// Same naming scheme with "_tab_button_on", falling back to "optbt_on".
    /// </summary>
    public string GetButtonOn(MenuType menuType)
    {
        return this.readString(menuType.ToString() + "_tab_button_on", "optbt_on");
    }

    public string GetButtonText(MenuType menuType)
    {
        // Tab text defaults to the empty string.
        return this.readString(menuType.ToString() + "_tab_button_text", "");
    }

    /// <summary>
    /// Read with the one-argument readString, so the fallback is whatever DefinitionBase supplies
    /// rather than a value chosen here.
    /// </summary>
    public string etc_visual01
    {
        get
        {
            return this.readString("etc_visual01");
        }
    }

    public string etc_visual02
    {
        get
        {
            return this.readString("etc_visual02");
        }
    }

    public string etc_visual03
    {
        get
        {
            return this.readString("etc_visual03");
        }
    }
}
