/*
 * Exposes UI layout and asset settings as typed read-only properties, one small class per screen
 * element, each a DefinitionBase subclass whose def override points at DefinitionManager.DEF_UI.
 * Every getter calls a reader inherited from DefinitionBase (readInt, readString, readBoolean or
 * readONOFF) with a key string and a second argument, and returns the result directly. Nothing is
 * cached here, so each property access repeats the read. The second argument is usually a literal.
 * OPTION and SAVE_LOAD take theirs from GameInitialize.DEFINITION.CUSTOM_MENU_SETTING, and
 * SKIP_ICON takes two of its own from sibling properties.
 */
using UnityEngine;

//-----------------------------------------
public class MESSAGE_END_ICON : DefinitionBase {
	/// <summary>
	/// Every class in this document overrides def in exactly this way, so all of their keys go
	/// through the one DEF_UI object. Pointing one class at a different DefFile would affect only
	/// that class's properties.
	/// </summary>
	override protected DefFile def {
		get {
			return DefinitionManager.DEF_UI;
		}
	}
	/// <summary>
	/// The key string is passed verbatim and must match the setting's name exactly. The literal
	/// after it is handed to readInt together with the key on every access.
	/// </summary>
	public int posX { get { return readInt("posX", 630); } }
	public int posY { get { return readInt("posY", 695); } }
	/// <summary>
	/// This flag uses readBoolean, while NAME, TITLE and TITLE_MENU use readONOFF for theirs. They
	/// are separate inherited methods, so swapping one for the other changes which code interprets
	/// the value.
	/// </summary>
	public bool posMessageEnd { get { return readBoolean("posMessageEnd", false); } }
}
//-----------------------------------------
public class MESSAGE_FULL : DefinitionBase {
	override protected DefFile def {
		get {
			return DefinitionManager.DEF_UI;
		}
	}
	/// <summary>
	/// MESSAGE_FULL exposes only these two keys. Any further setting for this element needs a new
	/// property with its own key and second argument.
	/// </summary>
	public int posX { get { return readInt("posX", 266); } }
	public int posY { get { return readInt("posY", 56); } }
}
//-----------------------------------------
public class NAME : DefinitionBase {
	override protected DefFile def {
		get {
			return DefinitionManager.DEF_UI;
		}
	}
	public int posX { get { return readInt("posX", 15); } }
	public int posY { get { return readInt("posY", 375); } }
	public int fontSize { get { return readInt("fontSize", 30); } }
	/// <summary>
	/// rubySize and ruby are read independently of each other. Nothing here ties a rubySize of 0 to
	/// ruby being on or off, so callers decide how the pair combines.
	/// </summary>
	public int rubySize { get { return readInt("rubySize", 0); } }
	public bool ruby { get { return readONOFF("ruby", true); } }
}
//-----------------------------------------
public class NAME_BOX : DefinitionBase {
	override protected DefFile def {
		get {
			return DefinitionManager.DEF_UI;
		}
	}
	public int posX { get { return readInt("posX", 0); } }
	public int posY { get { return readInt("posY", 365); } }
	/// <summary>
	/// These size keys are unrelated in code to NAME's position keys. Moving the name text together
	/// with its box means changing the settings of both classes.
	/// </summary>
	public int sizeX { get { return readInt("sizeX", 360); } }
	public int sizeY { get { return readInt("sizeY", 70); } }
}
//-----------------------------------------
public class OPTION : DefinitionBase {
	override protected DefFile def {
		get {
			return DefinitionManager.DEF_UI;
		}
	}
	/// <summary>
	/// Each second argument is a full member access on CUSTOM_MENU_SETTING, evaluated before
	/// readString runs. Every access to these properties therefore also runs through
	/// GameInitialize.DEFINITION and that member's getter.
	/// </summary>
	public string background { get { return readString("background", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background); } }
	public string background01 { get { return readString("background01", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background01); } }
	public string background02 { get { return readString("background02", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background02); } }
	public string background03 { get { return readString("background03", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background03); } }
	public int header_title_posX{ get { return readInt("header_title_posX", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.header_title_posX); } }
	public int header_title_posY{ get { return readInt("header_title_posY", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.header_title_posY); } }
	public int back_posX{ get { return readInt("back_posX", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.back_posX); } }
	public int back_posY{ get { return readInt("back_posY", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.back_posY); } }
}
//-----------------------------------------
public class SAVE_LOAD : DefinitionBase {
	/// <summary>
	/// SAVE_LOAD declares the same eight keys, with the same CUSTOM_MENU_SETTING sources, as
	/// OPTION. An edit to one class is not reflected in the other.
	/// </summary>
	override protected DefFile def {
		get {
			return DefinitionManager.DEF_UI;
		}
	}
	public string background { get { return readString("background", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background); } }
	public string background01 { get { return readString("background01", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background01); } }
	public string background02 { get { return readString("background02", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background02); } }
	public string background03 { get { return readString("background03", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background03); } }
	public int header_title_posX{ get { return readInt("header_title_posX", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.header_title_posX); } }
	public int header_title_posY{ get { return readInt("header_title_posY", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.header_title_posY); } }
	public int back_posX{ get { return readInt("back_posX", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.back_posX); } }
	public int back_posY{ get { return readInt("back_posY", GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.back_posY); } }
}
//-----------------------------------------
public class SKIP_ICON : DefinitionBase {
	override protected DefFile def {
		get {
			return DefinitionManager.DEF_UI;
		}
	}
	public int posX { get { return readInt("posX", 1081); } }
	public int posY { get { return readInt("posY", 481); } }
	/// <summary>
	/// The second argument is the posX property itself, so each access performs the posX read first
	/// and then this one. Whatever posX yields is what readInt receives here.
	/// </summary>
	public int posX_full { get { return readInt("posX_full", posX); } }
	/// <summary>
	/// Same chaining as posX_full, here through posY.
	/// </summary>
	public int posY_full { get { return readInt("posY_full", posY); } }
}
//-----------------------------------------
public class TITLE : DefinitionBase {
	override protected DefFile def {
		get {
			return DefinitionManager.DEF_UI;
		}
	}
	/// <summary>
	/// TITLE and TITLE_MENU repeat many keys with identical literals: key_visual01 to 03, the dust
	/// settings, logo, logo_trial, the logo position, the start button on/off images and the
	/// license trio. Only key_visual and start_button_text differ. Editing a literal in one class
	/// does not change the other.
	/// </summary>
	public string key_visual { get { return readString("key_visual", ""); } }
	public string key_visual01 { get { return readString("key_visual01", "tit_vis_bg01"); } }
	public string key_visual02 { get { return readString("key_visual02", "tit_vis_bg02"); } }
	public string key_visual03 { get { return readString("key_visual03", "tit_vis_bg03"); } }
	/// <summary>
	/// key_visual_scroll_speed, flash and flash_fadein_time exist only in TITLE; TITLE_MENU has no
	/// counterparts.
	/// </summary>
	public int key_visual_scroll_speed { get { return readInt("key_visual_scroll_speed", 100); } }
	public bool dust { get { return readONOFF("dust", true); } }
	public int dust_num { get { return readInt("dust_num", 50); } }
	/// <summary>
	/// Each min key and its max key are read separately. Nothing here checks that the min result is
	/// at most the max result, so a settings entry can invert them.
	/// </summary>
	public int dust_speed_min { get { return readInt("dust_speed_min", 10); } }
	public int dust_speed_max { get { return readInt("dust_speed_max", 100); } }
	public int dust_size_min { get { return readInt("dust_size_min", 10); } }
	public int dust_size_max { get { return readInt("dust_size_max", 40); } }
	public bool flash { get { return readONOFF("flash", true); } }
	public int flash_fadein_time { get { return readInt("flash_fadein_time", 3000); } }
	public string logo { get { return readString("logo", "title_logo"); } }
	public string logo_trial { get { return readString("logo_trial", "title_logo_t"); } }
	public int logo_posX { get { return readInt("logo_posX", 150); } }
	public int logo_posY { get { return readInt("logo_posY", 50); } }
	/// <summary>
	/// TITLE names its start position start_posX and start_posY, while TITLE_MENU uses
	/// start_button_posX and start_button_posY. A setting written under one name is not picked up
	/// by the other class.
	/// </summary>
	public int start_posX { get { return readInt("start_posX", 280); } }
	public int start_posY { get { return readInt("start_posY", 380); } }
	public string start_button_off { get { return readString("start_button_off", "sh_ti_bg_off"); } }
	public string start_button_on { get { return readString("start_button_on", "sh_ti_bg_on"); } }
	public string start_button_text { get { return readString("start_button_text", "sh_ti_b00_off"); } }
	public string license { get { return readString("license", "t_license"); } }
	public int license_posX { get { return readInt("license_posX", 145); } }
	public int license_posY { get { return readInt("license_posY", 640); } }
}
//-----------------------------------------
public class TITLE_MENU : DefinitionBase {
	override protected DefFile def {
		get {
			return DefinitionManager.DEF_UI;
		}
	}
	public string key_visual { get { return readString("key_visual", "key_visual"); } }
	public string key_visual01 { get { return readString("key_visual01", "tit_vis_bg01"); } }
	public string key_visual02 { get { return readString("key_visual02", "tit_vis_bg02"); } }
	public string key_visual03 { get { return readString("key_visual03", "tit_vis_bg03"); } }
	public bool dust { get { return readONOFF("dust", true); } }
	public int dust_num { get { return readInt("dust_num", 50); } }
	public int dust_speed_min { get { return readInt("dust_speed_min", 10); } }
	public int dust_speed_max { get { return readInt("dust_speed_max", 100); } }
	public int dust_size_min { get { return readInt("dust_size_min", 10); } }
	public int dust_size_max { get { return readInt("dust_size_max", 40); } }
	public string logo { get { return readString("logo", "title_logo"); } }
	public string logo_trial { get { return readString("logo_trial", "title_logo_t"); } }
	public int logo_posX { get { return readInt("logo_posX", 150); } }
	public int logo_posY { get { return readInt("logo_posY", 50); } }
	/// <summary>
	/// The list comes back as one comma-separated string; this getter does not split it. The
	/// literal names five entries, while the class declares ten button groups.
	/// </summary>
	public string title_menu_list { get { return readString("title_menu_list", "START,CONTINUE,GALLERY,OPTION,EXIT"); } }
	/// <summary>
	/// Each group from here through exit repeats the same seven suffixes after its prefix: _off,
	/// _on, _text, _posX, _posY, _sizeX and _sizeY. A new button needs all seven with a matching
	/// prefix to be configurable the same way.
	/// </summary>
	public string start_button_off { get { return readString("start_button_off", "sh_ti_bg_off"); } }
	public string start_button_on { get { return readString("start_button_on", "sh_ti_bg_on"); } }
	public string start_button_text { get { return readString("start_button_text", "sh_ti_b01_off"); } }
	public int start_button_posX { get { return readInt("start_button_posX", 200); } }
	public int start_button_posY { get { return readInt("start_button_posY", 310); } }
	public int start_button_sizeX { get { return readInt("start_button_sizeX", 160); } }
	public int start_button_sizeY { get { return readInt("start_button_sizeY", 160); } }
	public string continue_button_off { get { return readString("continue_button_off", "sh_ti_bg_off"); } }
	public string continue_button_on { get { return readString("continue_button_on", "sh_ti_bg_on"); } }
	public string continue_button_text { get { return readString("continue_button_text", "sh_ti_b02_off"); } }
	public int continue_button_posX { get { return readInt("continue_button_posX", 360); } }
	public int continue_button_posY { get { return readInt("continue_button_posY", 310); } }
	public int continue_button_sizeX { get { return readInt("continue_button_sizeX", 160); } }
	public int continue_button_sizeY { get { return readInt("continue_button_sizeY", 160); } }
	public string gallery_button_off { get { return readString("gallery_button_off", "sh_ti_bg_off"); } }
	public string gallery_button_on { get { return readString("gallery_button_on", "sh_ti_bg_on"); } }
	public string gallery_button_text { get { return readString("gallery_button_text", "sh_ti_b03_off"); } }
	public int gallery_button_posX { get { return readInt("gallery_button_posX", 200); } }
	public int gallery_button_posY { get { return readInt("gallery_button_posY", 470); } }
	public int gallery_button_sizeX { get { return readInt("gallery_button_sizeX", 160); } }
	public int gallery_button_sizeY { get { return readInt("gallery_button_sizeY", 160); } }
	public string option_button_off { get { return readString("option_button_off", "sh_ti_bg_off"); } }
	public string option_button_on { get { return readString("option_button_on", "sh_ti_bg_on"); } }
	public string option_button_text { get { return readString("option_button_text", "sh_ti_b04_off"); } }
	public int option_button_posX { get { return readInt("option_button_posX", 360); } }
	public int option_button_posY { get { return readInt("option_button_posY", 470); } }
	public int option_button_sizeX { get { return readInt("option_button_sizeX", 160); } }
	public int option_button_sizeY { get { return readInt("option_button_sizeY", 160); } }
	public string endlist_button_off { get { return readString("endlist_button_off", "sh_ti_bg_off"); } }
	public string endlist_button_on { get { return readString("endlist_button_on", "sh_ti_bg_on"); } }
	public string endlist_button_text { get { return readString("endlist_button_text", ""); } }
	/// <summary>
	/// endlist, extra, chart, episode and tips all pass 0 for both position literals, unlike the
	/// first four groups. Their size literals stay 160.
	/// </summary>
	public int endlist_button_posX { get { return readInt("endlist_button_posX", 0); } }
	public int endlist_button_posY { get { return readInt("endlist_button_posY", 0); } }
	public int endlist_button_sizeX { get { return readInt("endlist_button_sizeX", 160); } }
	public int endlist_button_sizeY { get { return readInt("endlist_button_sizeY", 160); } }
	public string extra_button_off { get { return readString("extra_button_off", "sh_ti_bg_off"); } }
	public string extra_button_on { get { return readString("extra_button_on", "sh_ti_bg_on"); } }
	public string extra_button_text { get { return readString("extra_button_text", ""); } }
	public int extra_button_posX { get { return readInt("extra_button_posX", 0); } }
	public int extra_button_posY { get { return readInt("extra_button_posY", 0); } }
	public int extra_button_sizeX { get { return readInt("extra_button_sizeX", 160); } }
	public int extra_button_sizeY { get { return readInt("extra_button_sizeY", 160); } }
	public string chart_button_off { get { return readString("chart_button_off", "sh_ti_bg_off"); } }
	public string chart_button_on { get { return readString("chart_button_on", "sh_ti_bg_on"); } }
	public string chart_button_text { get { return readString("chart_button_text", ""); } }
	public int chart_button_posX { get { return readInt("chart_button_posX", 0); } }
	public int chart_button_posY { get { return readInt("chart_button_posY", 0); } }
	public int chart_button_sizeX { get { return readInt("chart_button_sizeX", 160); } }
	public int chart_button_sizeY { get { return readInt("chart_button_sizeY", 160); } }
	public string episode_button_off { get { return readString("episode_button_off", "sh_ti_bg_off"); } }
	public string episode_button_on { get { return readString("episode_button_on", "sh_ti_bg_on"); } }
	public string episode_button_text { get { return readString("episode_button_text", ""); } }
	public int episode_button_posX { get { return readInt("episode_button_posX", 0); } }
	public int episode_button_posY { get { return readInt("episode_button_posY", 0); } }
	public int episode_button_sizeX { get { return readInt("episode_button_sizeX", 160); } }
	public int episode_button_sizeY { get { return readInt("episode_button_sizeY", 160); } }
	/// <summary>
	/// null rather than a string is passed as the second argument here and on the next line. These
	/// are the only two properties in the document that do so.
	/// </summary>
	public string episode_script { get { return readString("episode_script", null); } }
	public string episode_label { get { return readString("episode_label", null); } }
	public string tips_button_off { get { return readString("tips_button_off", "sh_ti_bg_off"); } }
	public string tips_button_on { get { return readString("tips_button_on", "sh_ti_bg_on"); } }
	public string tips_button_text { get { return readString("tips_button_text", ""); } }
	public int tips_button_posX { get { return readInt("tips_button_posX", 0); } }
	public int tips_button_posY { get { return readInt("tips_button_posY", 0); } }
	public int tips_button_sizeX { get { return readInt("tips_button_sizeX", 160); } }
	public int tips_button_sizeY { get { return readInt("tips_button_sizeY", 160); } }
	/// <summary>
	/// The exit group uses image literals of its own and sizes of 60, where every other group
	/// passes 160.
	/// </summary>
	public string exit_button_off { get { return readString("exit_button_off", "b02h_off"); } }
	public string exit_button_on { get { return readString("exit_button_on", "b02h_on"); } }
	public string exit_button_text { get { return readString("exit_button_text", ""); } }
	public int exit_button_posX { get { return readInt("exit_button_posX", 1210); } }
	public int exit_button_posY { get { return readInt("exit_button_posY", 10); } }
	public int exit_button_sizeX { get { return readInt("exit_button_sizeX", 60); } }
	public int exit_button_sizeY { get { return readInt("exit_button_sizeY", 60); } }
	/// <summary>
	/// This license trio matches TITLE's literals exactly.
	/// </summary>
	public string license { get { return readString("license", "t_license"); } }
	public int license_posX { get { return readInt("license_posX", 145); } }
	public int license_posY { get { return readInt("license_posY", 640); } }
}
