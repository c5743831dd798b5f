/*
 * Settings for the extra menu screen from DEF_UI. These cover background images, header and back
 * positions, a comma-separated list of entries, and images, text, position and size for each of
 * five buttons. Button image and text keys are read with the one-argument readString, so their
 * fallback comes from DefinitionBase, while every button number defaults to 0.
 */
using UnityEngine;

public class EXTRA_MENU : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }

    /// <summary>
    /// Background defaults to "bg01" and the numbered slots to empty. They match
    /// CUSTOM_MENU_SETTING's defaults but are read separately and never fall back to it, unlike
    /// GALLERY.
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
    /// Header position defaults to (30, 10), the same numbers as CUSTOM_MENU_SETTING.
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
    /// Back position defaults to (1050, 35), the same as INDEX and unlike CUSTOM_MENU_SETTING's
    /// (60, 630).
    /// </summary>
    public int back_posX
    {
        get
        {
            return this.readInt("back_posX", 1050);
        }
    }


    public int back_posY
    {
        get
        {
            return this.readInt("back_posY", 35);
        }
    }

    /// <summary>
    /// 表示するべきシーン一覧
    /// </summary>
    public string extra_menu_list
    {
        get
        {
            // No splitting is done here. The default names two of the five button blocks below,
            // GALLERY and CREDIT.
            return this.readString("extra_menu_list", "GALLERY,CREDIT");
        }
    }

    /// <summary>
    /// No default is passed, so an absent key returns whatever the one-argument readString yields;
    /// the same holds for the on image and the text.
    /// </summary>
    public string gallery_button_off
    {
        get
        {
            return this.readString("gallery_button_off");
        }
    }

    public string gallery_button_on
    {
        get
        {
            return this.readString("gallery_button_on");
        }
    }

    public string gallery_button_text
    {
        get
        {
            return this.readString("gallery_button_text");
        }
    }

    /// <summary>
    /// All four numbers default to 0, so an unconfigured button has zero size at (0, 0).
    /// </summary>
    public int gallery_button_posX
    {
        get
        {
            return this.readInt("gallery_button_posX", 0);
        }
    }

    public int gallery_button_posY
    {
        get
        {
            return this.readInt("gallery_button_posY", 0);
        }
    }

    public int gallery_button_sizeX
    {
        get
        {
            return this.readInt("gallery_button_sizeX", 0);
        }
    }

    public int gallery_button_sizeY
    {
        get
        {
            return this.readInt("gallery_button_sizeY", 0);
        }
    }


    /// <summary>
    /// Same pattern as the gallery block: images and text without a passed default, with position
    /// and size falling back to 0.
    /// </summary>
    public string credit_button_off
    {
        get
        {
            return this.readString("credit_button_off");
        }
    }

    public string credit_button_on
    {
        get
        {
            return this.readString("credit_button_on");
        }
    }

    public string credit_button_text
    {
        get
        {
            return this.readString("credit_button_text");
        }
    }

    public int credit_button_posX
    {
        get
        {
            return this.readInt("credit_button_posX", 0);
        }
    }

    public int credit_button_posY
    {
        get
        {
            return this.readInt("credit_button_posY", 0);
        }
    }

    public int credit_button_sizeX
    {
        get
        {
            return this.readInt("credit_button_sizeX", 0);
        }
    }

    public int credit_button_sizeY
    {
        get
        {
            return this.readInt("credit_button_sizeY", 0);
        }
    }

    /// <summary>
    /// Same pattern again, with every truth button number defaulting to 0.
    /// </summary>
    public string truth_button_off
    {
        get
        {
            return this.readString("truth_button_off");
        }
    }

    public string truth_button_on
    {
        get
        {
            return this.readString("truth_button_on");
        }
    }

    public string truth_button_text
    {
        get
        {
            return this.readString("truth_button_text");
        }
    }

    public int truth_button_posX
    {
        get
        {
            return this.readInt("truth_button_posX", 0);
        }
    }

    public int truth_button_posY
    {
        get
        {
            return this.readInt("truth_button_posY", 0);
        }
    }

    public int truth_button_sizeX
    {
        get
        {
            return this.readInt("truth_button_sizeX", 0);
        }
    }

    public int truth_button_sizeY
    {
        get
        {
            return this.readInt("truth_button_sizeY", 0);
        }
    }

    /// <summary>
    /// Same pattern for design works; this block is read independently of the DESIGN_WORKS section
    /// class.
    /// </summary>
    public string design_works_button_off
    {
        get
        {
            return this.readString("design_works_button_off");
        }
    }

    public string design_works_button_on
    {
        get
        {
            return this.readString("design_works_button_on");
        }
    }

    public string design_works_button_text
    {
        get
        {
            return this.readString("design_works_button_text");
        }
    }

    public int design_works_button_posX
    {
        get
        {
            return this.readInt("design_works_button_posX", 0);
        }
    }

    public int design_works_button_posY
    {
        get
        {
            return this.readInt("design_works_button_posY", 0);
        }
    }

    public int design_works_button_sizeX
    {
        get
        {
            return this.readInt("design_works_button_sizeX", 0);
        }
    }

    public int design_works_button_sizeY
    {
        get
        {
            return this.readInt("design_works_button_sizeY", 0);
        }
    }

    /// <summary>
    /// Same pattern for append, with all numbers 0 when unset.
    /// </summary>
    public string append_button_off
    {
        get
        {
            return this.readString("append_button_off");
        }
    }

    public string append_button_on
    {
        get
        {
            return this.readString("append_button_on");
        }
    }

    public string append_button_text
    {
        get
        {
            return this.readString("append_button_text");
        }
    }

    public int append_button_posX
    {
        get
        {
            return this.readInt("append_button_posX", 0);
        }
    }

    public int append_button_posY
    {
        get
        {
            return this.readInt("append_button_posY", 0);
        }
    }

    public int append_button_sizeX
    {
        get
        {
            return this.readInt("append_button_sizeX", 0);
        }
    }

    public int append_button_sizeY
    {
        get
        {
            return this.readInt("append_button_sizeY", 0);
        }
    }

    /// <summary>
    /// Extra visual names with no default passed, as in CUSTOM_MENU_SETTING.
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
