/*
 * Supplies the in-game menu's layout and images from the DEF_UI definition file. This covers the
 * menu button, the log, auto and skip buttons, the slide-out panel with its close button, and a
 * list of panel entries. Each property looks its key up on every access and passes a built-in
 * default, so nothing is cached and a changed file value is seen on the next read. Some defaults
 * chain to other properties. The Get* methods build keys from an action name, so one method serves
 * any entry.
 */
using UnityEngine;

public class ADV_MENU : DefinitionBase
{
    /// <summary>
    /// Returns the static DefinitionManager.DEF_UI each time it is read; that field stays null
    /// until DefinitionManager.Initialize assigns it, so reads made earlier have no file behind
    /// them.
    /// </summary>
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }


    /// <summary>
    /// When back_posX is not set it takes menu_ui_close_posX, which itself defaults to 1140. With
    /// neither key present the result is 1140, and setting only menu_ui_close_posX moves both
    /// values.
    /// </summary>
    public int back_posX
    {
        get
        {
            return this.readInt("back_posX", menu_ui_close_posX);
        }
    }

    /// <summary>
    /// Same chain as back_posX: it falls back to menu_ui_close_posY, giving 630 when neither key is
    /// set.
    /// </summary>
    public int back_posY
    {
        get
        {
            return this.readInt("back_posY", menu_ui_close_posY);
        }
    }

    /// <summary>
    /// The off and on image defaults for the menu button equal those of menu_ui_close_off and
    /// menu_ui_close_on. The opening and closing buttons therefore share images unless the file
    /// sets them apart.
    /// </summary>
    public string menu_button_off
    {
        get
        {
            return this.readString("menu_button_off", "gpm_off");
        }
    }

    public string menu_button_on
    {
        get
        {
            return this.readString("menu_button_on", "gpm_on");
        }
    }

    public string menu_button_text
    {
        get
        {
            return this.readString("menu_button_text", "gpm_menu");
        }
    }

    /// <summary>
    /// The default "gpm_menu_sub" is also the default of menu_ui_close_key.
    /// </summary>
    public string menu_button_key
    {
        get
        {
            return this.readString("menu_button_key", "gpm_menu_sub");
        }
    }

    /// <summary>
    /// Maps the stored text to a KeyAssignType by exact string match. An empty, missing or unknown
    /// value, such as "right" in lower case, falls into the default branch and yields Left, the
    /// same as "Left". The same mapping is repeated for the log, auto, skip and close buttons.
    /// </summary>
    public KeyAssignType menu_button_key_type
    {
        get
        {
            switch (this.readString("menu_button_key_type", ""))
            {
                default:
                    return KeyAssignType.Left;
                case "Left":
                    return KeyAssignType.Left;
                case "Right":
                    return KeyAssignType.Right;
                case "Overlap":
                    return KeyAssignType.Overlap;
                case "Swap":
                    return KeyAssignType.Swap;
            }
        }
    }

    /// <summary>
    /// Key image offsets are 0 on both axes unless configured.
    /// </summary>
    public int menu_button_key_shiftX
    {
        get
        {
            return this.readInt("menu_button_key_shiftX", 0);
        }
    }

    public int menu_button_key_shiftY
    {
        get
        {
            return this.readInt("menu_button_key_shiftY", 0);
        }
    }

    /// <summary>
    /// Position and size default to (1140, 630) and 140 by 60, the same numbers as the close
    /// button's defaults.
    /// </summary>
    public int menu_button_posX
    {
        get
        {
            return this.readInt("menu_button_posX", 1140);
        }
    }

    public int menu_button_posY
    {
        get
        {
            return this.readInt("menu_button_posY", 630);
        }
    }

    public int menu_button_sizeX
    {
        get
        {
            return this.readInt("menu_button_sizeX", 140);
        }
    }

    public int menu_button_sizeY
    {
        get
        {
            return this.readInt("menu_button_sizeY", 60);
        }
    }

    /// <summary>
    /// The log, auto and skip buttons share the same off and on image defaults and the same 100 by
    /// 40 size. Their default X positions 765, 875 and 985 step by 110, which is the 100 width plus
    /// a 10 gap, all at Y 650.
    /// </summary>
    public string log_button_off
    {
        get
        {
            return this.readString("log_button_off", "gmm_off");
        }
    }

    public string log_button_on
    {
        get
        {
            return this.readString("log_button_on", "gmm_on");
        }
    }

    public string log_button_text
    {
        get
        {
            return this.readString("log_button_text", "gmm_log");
        }
    }

    public string log_button_key
    {
        get
        {
            return this.readString("log_button_key", "gmm_log_sub");
        }
    }

    /// <summary>
    /// Same string-to-KeyAssignType mapping as menu_button_key_type, returning Left for anything
    /// unrecognised.
    /// </summary>
    public KeyAssignType log_button_key_type
    {
        get
        {
            switch (this.readString("log_button_key_type", ""))
            {
                default:
                    return KeyAssignType.Left;
                case "Left":
                    return KeyAssignType.Left;
                case "Right":
                    return KeyAssignType.Right;
                case "Overlap":
                    return KeyAssignType.Overlap;
                case "Swap":
                    return KeyAssignType.Swap;
            }
        }
    }

    public int log_button_key_shiftX
    {
        get
        {
            return this.readInt("log_button_key_shiftX", 0);
        }
    }

    public int log_button_key_shiftY
    {
        get
        {
            return this.readInt("log_button_key_shiftY", 0);
        }
    }

    public int log_button_posX
    {
        get
        {
            return this.readInt("log_button_posX", 765);
        }
    }

    public int log_button_posY
    {
        get
        {
            return this.readInt("log_button_posY", 650);
        }
    }

    public int log_button_sizeX
    {
        get
        {
            return this.readInt("log_button_sizeX", 100);
        }
    }

    public int log_button_sizeY
    {
        get
        {
            return this.readInt("log_button_sizeY", 40);
        }
    }

    public string auto_button_off
    {
        get
        {
            return this.readString("auto_button_off", "gmm_off");
        }
    }

    public string auto_button_on
    {
        get
        {
            return this.readString("auto_button_on", "gmm_on");
        }
    }

    public string auto_button_text
    {
        get
        {
            return this.readString("auto_button_text", "gmm_auto");
        }
    }

    public string auto_button_key
    {
        get
        {
            return this.readString("auto_button_key", "gmm_auto_sub");
        }
    }

    /// <summary>
    /// Same mapping again; an unset auto key type is Left.
    /// </summary>
    public KeyAssignType auto_button_key_type
    {
        get
        {
            switch (this.readString("auto_button_key_type", ""))
            {
                default:
                    return KeyAssignType.Left;
                case "Left":
                    return KeyAssignType.Left;
                case "Right":
                    return KeyAssignType.Right;
                case "Overlap":
                    return KeyAssignType.Overlap;
                case "Swap":
                    return KeyAssignType.Swap;
            }
        }
    }

    public int auto_button_key_shiftX
    {
        get
        {
            return this.readInt("auto_button_key_shiftX", 0);
        }
    }

    public int auto_button_key_shiftY
    {
        get
        {
            return this.readInt("auto_button_key_shiftY", 0);
        }
    }

    public int auto_button_posX
    {
        get
        {
            return this.readInt("auto_button_posX", 875);
        }
    }

    public int auto_button_posY
    {
        get
        {
            return this.readInt("auto_button_posY", 650);
        }
    }

    public int auto_button_sizeX
    {
        get
        {
            return this.readInt("auto_button_sizeX", 100);
        }
    }

    public int auto_button_sizeY
    {
        get
        {
            return this.readInt("auto_button_sizeY", 40);
        }
    }


    public string skip_button_off
    {
        get
        {
            return this.readString("skip_button_off", "gmm_off");
        }
    }

    public string skip_button_on
    {
        get
        {
            return this.readString("skip_button_on", "gmm_on");
        }
    }

    public string skip_button_text
    {
        get
        {
            return this.readString("skip_button_text", "gmm_skip");
        }
    }

    public string skip_button_key
    {
        get
        {
            return this.readString("skip_button_key", "gmm_skip_sub");
        }
    }

    /// <summary>
    /// Same mapping again; an unset skip key type is Left.
    /// </summary>
    public KeyAssignType skip_button_key_type
    {
        get
        {
            switch (this.readString("skip_button_key_type", ""))
            {
                default:
                    return KeyAssignType.Left;
                case "Left":
                    return KeyAssignType.Left;
                case "Right":
                    return KeyAssignType.Right;
                case "Overlap":
                    return KeyAssignType.Overlap;
                case "Swap":
                    return KeyAssignType.Swap;
            }
        }
    }

    public int skip_button_key_shiftX
    {
        get
        {
            return this.readInt("skip_button_key_shiftX", 0);
        }
    }

    public int skip_button_key_shiftY
    {
        get
        {
            return this.readInt("skip_button_key_shiftY", 0);
        }
    }


    public int skip_button_posX
    {
        get
        {
            return this.readInt("skip_button_posX", 985);
        }
    }

    public int skip_button_posY
    {
        get
        {
            return this.readInt("skip_button_posY", 650);
        }
    }

    public int skip_button_sizeX
    {
        get
        {
            return this.readInt("skip_button_sizeX", 100);
        }
    }

    public int skip_button_sizeY
    {
        get
        {
            return this.readInt("skip_button_sizeY", 40);
        }
    }

    /// <summary>
    /// Read with readBoolean rather than readONOFF, defaulting to false.
    /// </summary>
    public bool menu_ui_blur
    {
        get
        {
            return this.readBoolean("menu_ui_blur", false);
        }
    }

    /// <summary>
    /// Slide offsets default to 320 across and 0 down; the 320 equals the default background width
    /// below.
    /// </summary>
    public int menu_ui_slideX
    {
        get
        {
            return this.readInt("menu_ui_slideX", 320);
        }
    }

    public int menu_ui_slideY
    {
        get
        {
            return this.readInt("menu_ui_slideY", 0);
        }
    }

    public string menu_ui_background
    {
        get
        {
            return this.readString("menu_ui_background", "gsm_shd");
        }
    }

    /// <summary>
    /// With defaults the panel background is 320 by 720 at X 960, so its right edge lands at 960 +
    /// 320 = 1280.
    /// </summary>
    public int menu_ui_background_posX
    {
        get
        {
            return this.readInt("menu_ui_background_posX", 960);
        }
    }

    public int menu_ui_background_posY
    {
        get
        {
            return this.readInt("menu_ui_background_posY", 0);
        }
    }

    public int menu_ui_background_sizeX
    {
        get
        {
            return this.readInt("menu_ui_background_sizeX", 320);
        }
    }

    public int menu_ui_background_sizeY
    {
        get
        {
            return this.readInt("menu_ui_background_sizeY", 720);
        }
    }

    public string menu_ui_close_off
    {
        get
        {
            return this.readString("menu_ui_close_off", "gpm_off");
        }
    }

    public string menu_ui_close_on
    {
        get
        {
            return this.readString("menu_ui_close_on", "gpm_on");
        }
    }

    public string menu_ui_close_text
    {
        get
        {
            return this.readString("menu_ui_close_text", "gpm_close");
        }
    }

    public string menu_ui_close_key
    {
        get
        {
            return this.readString("menu_ui_close_key", "gpm_menu_sub");
        }
    }

    /// <summary>
    /// Same mapping as the other key types, with Left as the fallback.
    /// </summary>
    public KeyAssignType menu_ui_close_key_type
    {
        get
        {
            switch (this.readString("menu_ui_close_key_type", ""))
            {
                default:
                    return KeyAssignType.Left;
                case "Left":
                    return KeyAssignType.Left;
                case "Right":
                    return KeyAssignType.Right;
                case "Overlap":
                    return KeyAssignType.Overlap;
                case "Swap":
                    return KeyAssignType.Swap;
            }
        }
    }

    public int menu_ui_close_key_shiftX
    {
        get
        {
            return this.readInt("menu_ui_close_key_shiftX", 0);
        }
    }

    public int menu_ui_close_key_shiftY
    {
        get
        {
            return this.readInt("menu_ui_close_key_shiftY", 0);
        }
    }


    /// <summary>
    /// These close-button values are also the fallbacks for back_posX and back_posY above, so
    /// changing them moves those as well.
    /// </summary>
    public int menu_ui_close_posX
    {
        get
        {
            return this.readInt("menu_ui_close_posX", 1140);
        }
    }

    public int menu_ui_close_posY
    {
        get
        {
            return this.readInt("menu_ui_close_posY", 630);
        }
    }

    public int menu_ui_close_sizeX
    {
        get
        {
            return this.readInt("menu_ui_close_sizeX", 140);
        }
    }

    public int menu_ui_close_sizeY
    {
        get
        {
            return this.readInt("menu_ui_close_sizeY", 60);
        }
    }

    public string menu_ui_list
    {
        get
        {
            // Returned as one raw string; this class does no splitting of the comma-separated
            // entries.
            return this.readString("menu_ui_list", "SAVE,LOAD,OPTION,INDEX,TITLE");
        }
    }

    /// <summary>
    /// Start point and per-step offsets default to (1080, 220) with steps of 0 across and 60 down;
    /// no arithmetic on them happens here.
    /// </summary>
    public int menu_ui_button_startX
    {
        get
        {
            return this.readInt("menu_ui_button_startX", 1080);
        }
    }

    public int menu_ui_button_startY
    {
        get
        {
            return this.readInt("menu_ui_button_startY", 220);
        }
    }

    public int menu_ui_button_plusX
    {
        get
        {
            return this.readInt("menu_ui_button_plusX", 0);
        }
    }

    public int menu_ui_button_plusY
    {
        get
        {
            return this.readInt("menu_ui_button_plusY", 60);
        }
    }

    /// <summary>
    /// Builds the key from the action name; for example, action "SAVE" reads "SAVE_button_off". A
    /// null action yields the key "_button_off". Falls back to "gsm_bt_off".
    /// </summary>
    public string GetButtonOff(string action)
    {
        return this.readString(action + "_button_off", "gsm_bt_off");
    }

    /// <summary>
    /// Same key scheme with "_button_on", falling back to "gsm_bt_on".
    /// </summary>
    public string GetButtonOn(string action)
    {
        return this.readString(action + "_button_on", "gsm_bt_on");
    }

    /// <summary>
    /// The text defaults to the empty string when the key is absent.
    /// </summary>
    public string GetButtonText(string action)
    {
        return this.readString(action + "_button_text", "");
    }

    /// <summary>
    /// Unlike the fixed properties, the fallback position comes from the caller and is 0 if
    /// omitted. GetButtonPosX("LOAD", 1080) reads "LOAD_button_posX" and returns 1080 when it is
    /// unset.
    /// </summary>
    public int GetButtonPosX(string action, int defaultValue = 0)
    {
        return this.readInt(action + "_button_posX", defaultValue);
    }

    /// <summary>
    /// Y counterpart of GetButtonPosX, reading action + "_button_posY" with the caller's default.
    /// </summary>
    public int GetButtonPosY(string action, int defaultValue = 0)
    {
        return this.readInt(action + "_button_posY", defaultValue);
    }
}
