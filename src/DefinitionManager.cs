/*
 * Creates one object per definition section and loads the three definition files they read from.
 * The section objects are built as fields when the manager is constructed, but they hold no data.
 * Each one reads through the static DEF_ADV, DEF_UI or DEF_SOUND at access time, so it returns
 * file values only after Initialize has assigned those statics. Because the file references are
 * static, every manager instance and every definition object share the same three files.
 */
using UnityEngine;

public class DefinitionManager
{
    /// <summary>
    /// These four sections read DEF_ADV; the groups below read DEF_UI and then DEF_SOUND, as chosen
    /// by each class's def override.
    /// </summary>
    public readonly ADV_SETTING ADV_SETTING = new ADV_SETTING();
    public readonly SCRIPT_SETTING SCRIPT_SETTING = new SCRIPT_SETTING();
    public readonly TEXT_SETTING TEXT_SETTING = new TEXT_SETTING();
    public readonly CHART_SETTING CHART_SETTING = new CHART_SETTING();

    public readonly LOGO LOGO = new LOGO();
    public readonly TITLE TITLE = new TITLE();
    public readonly TITLE_MENU TITLE_MENU = new TITLE_MENU();
    public readonly INDEX INDEX = new INDEX();
    public readonly CHART CHART = new CHART();
    public readonly EXTRA_MENU EXTRA_MENU = new EXTRA_MENU();
    public readonly GALLERY GALLERY = new GALLERY();
    public readonly OPTION OPTION = new OPTION();
    public readonly SAVE_LOAD SAVE_LOAD = new SAVE_LOAD();
    public readonly CREDIT CREDIT = new CREDIT();
    public readonly ADV_MENU ADV_MENU = new ADV_MENU();
    public readonly CUSTOM_MENU_SETTING CUSTOM_MENU_SETTING = new CUSTOM_MENU_SETTING();
    public readonly ENDLIST ENDLIST = new ENDLIST();
    public readonly DESIGN_WORKS DESIGN_WORKS = new DESIGN_WORKS();
    public readonly APPEND APPEND = new APPEND();


    public readonly NAME NAME = new NAME();
    public readonly NAME_BOX NAME_BOX = new NAME_BOX();
    public readonly MESSAGE MESSAGE = new MESSAGE();
    public readonly MESSAGE_BOX MESSAGE_BOX = new MESSAGE_BOX();
    public readonly MESSAGE_BOX_FULL MESSAGE_BOX_FULL = new MESSAGE_BOX_FULL();
    public readonly MESSAGE_END_ICON MESSAGE_END_ICON = new MESSAGE_END_ICON();
    public readonly MESSAGE_FULL MESSAGE_FULL = new MESSAGE_FULL();
    public readonly LOADING_ICON LOADING_ICON = new LOADING_ICON();
    public readonly SKIP_ICON SKIP_ICON = new SKIP_ICON();
    public readonly AUTO_ICON AUTO_ICON = new AUTO_ICON();
    public readonly BACKLOG BACKLOG = new BACKLOG();

    public readonly BGM BGM = new BGM();
    public readonly SE SE = new SE();
    public readonly LOGO_VOICE LOGO_VOICE = new LOGO_VOICE();
    public readonly TITLE_VOICE TITLE_VOICE = new TITLE_VOICE();
    public readonly AUDIO_MIXER AUDIO_MIXER = new AUDIO_MIXER();

    /// <summary>
    /// Static and null until Initialize runs. A second Initialize call replaces all three with new
    /// DefFile objects, seen at once by every reader.
    /// </summary>
    private static DefFile def_adv_setting;
    private static DefFile def_ui;
    private static DefFile def_sound;
    public static DefFile DEF_ADV
    {
        get
        {
            return def_adv_setting;
        }
    }
    public static DefFile DEF_UI
    {
        get
        {
            return def_ui;
        }
    }
    public static DefFile DEF_SOUND
    { get
        {
            return def_sound;
        }
    }

    /// <summary>
    /// Builds the files in the order ADV, UI, SOUND. It has to run before any definition property
    /// is read, since every def getter returns one of these statics.
    /// </summary>
    public void Initialize()
    {
        def_adv_setting = new DefFile("def/def_adv_setting");
        def_ui = new DefFile("def/def_ui");
        def_sound = new DefFile("def/def_sound");
    }
}
