/*
 * Gives the gallery screen layout from DEF_UI. The background, header and back values fall back to
 * the matching CUSTOM_MENU_SETTING property, reached through GameInitialize.DEFINITION. A gallery
 * key overrides the shared menu value; otherwise the shared value or its built-in default applies.
 * The grid properties describe content cells per page, with their own fixed defaults and frame and
 * cursor switches.
 */
using UnityEngine;

public class GALLERY : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }

    public string background
    {
        get
        {
            // The fallback argument is evaluated on every call before readString runs, so the
            // CUSTOM_MENU_SETTING lookup happens even when the gallery key exists. With neither
            // key set the result is "bg01".
            return this.readString("background", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background);
        }
    }
    public string background01
    {
        get
        {
            // The numbered slots chain the same way and end at an empty string when nothing is
            // set.
            return this.readString("background01", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background01);
        }
    }

    public string background02
    {
        get
        {
            return this.readString("background02", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background02);
        }
    }

    public string background03
    {
        get
        {
            return this.readString("background03", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background03);
        }
    }

    public int header_title_posX
    {
        get
        {
            // Header position resolves to (30, 10) when neither file section sets it.
            return this.readInt("header_title_posX", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.header_title_posX);
        }
    }

    public int header_title_posY
    {
        get
        {
            return this.readInt("header_title_posY", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.header_title_posY);
        }
    }

    public int back_posX
    {
        get
        {
            // Chain example: with no keys set, back_posX resolves to CUSTOM_MENU_SETTING's 60 and
            // back_posY to 630.
            return this.readInt("back_posX", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.back_posX);
        }
    }


    public int back_posY
    {
        get
        {
            return this.readInt("back_posY", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.back_posY);
        }
    }

    /// <summary>コンテンツ左上の座標X</summary>
    public int content_posX
    {
        get
        {
            return this.readInt("content_posX", 280);
        }
    }
    /// <summary>コンテンツ左上の座標Y</summary>
    public int content_posY
    {
        get
        {
            return this.readInt("content_posY", 70);
        }
    }
    /// <summary>1ページ当たりのコンテンツ横個数</summary>
    public int content_lengthX
    {
        get
        {
            // With both defaults, a page holds 3 × 3 = 9 cells.
            return this.readInt("content_lengthX", 3);
        }
    }
    /// <summary>1ページ当たりのコンテンツ縦個数</summary>
    public int content_lengthY
    {
        get
        {
            return this.readInt("content_lengthY", 3);
        }
    }
    /// <summary>コンテンツ１つ当たりの横幅</summary>
    public int content_width
    {
        get
        {
            // Cell size defaults to 228 by 127 with a spacing value of 10; this class does not
            // combine them.
            return this.readInt("content_width", 228);
        }
    }
    /// <summary>コンテンツ１つ当たりの縦幅</summary>
    public int content_height
    {
        get
        {
            return this.readInt("content_height", 127);
        }
    }
    /// <summary>コンテンツ間の余白</summary>
    public int content_space
    {
        get
        {
            return this.readInt("content_space", 10);
        }
    }
    /// <summary>コンテンツ外部フレームON/OFF</summary>
    public bool content_frame
    {
        get
        {
            // Frame defaults on and cursor defaults off, both read with readONOFF.
            return this.readONOFF("content_frame", true);
        }
    }
    /// <summary>コンテンツ选択カーソルON/OFF</summary>
    public bool content_cursor
    {
        get
        {
            return this.readONOFF("content_cursor", false);
        }
    }

    public string etc_visual01
    {
        get
        {
            // No default is passed, so these rely on the one-argument readString fallback and do
            // not chain to CUSTOM_MENU_SETTING.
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
