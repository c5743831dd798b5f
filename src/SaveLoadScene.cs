/*
 * Opens the save/load menu according to the static SaveLoadMode set by the caller, which keeps its
 * value between openings. Title mode lists only LOAD, while Save and Load modes list SAVE then
 * LOAD. Images and layout read the SAVE_LOAD definition.
 */
using System.Collections.Generic;

/// <summary>
/// セーブ・ロード画面。タイトルから開かれた場合はロードのみ。
/// </summary>
public class SaveLoadScene : CustomMenuSceneBase
{
	public enum Mode {
		Title,	// タイトルから（ロードのみ）
		Save,
		Load
	}

	/// <summary>開く前に呼び出し側が設定する</summary>
	public static Mode SaveLoadMode = Mode.Title;

	protected override string background { get { return GameInitialize.DEFINITION.SAVE_LOAD.background; } }
	protected override string background01 { get { return GameInitialize.DEFINITION.SAVE_LOAD.background01; } }
	protected override string background02 { get { return GameInitialize.DEFINITION.SAVE_LOAD.background02; } }
	protected override string background03 { get { return GameInitialize.DEFINITION.SAVE_LOAD.background03; } }
	protected override int header_title_posX { get { return GameInitialize.DEFINITION.SAVE_LOAD.header_title_posX; } }
	protected override int header_title_posY { get { return GameInitialize.DEFINITION.SAVE_LOAD.header_title_posY; } }
	protected override int back_posX { get { return GameInitialize.DEFINITION.SAVE_LOAD.back_posX; } }
	protected override int back_posY { get { return GameInitialize.DEFINITION.SAVE_LOAD.back_posY; } }

	/// <summary>開始時処理</summary>
	protected override void SceneStart()
	{
		base.SceneStart();

		List<MenuType> MenuList = new List<MenuType>();
		// Title mode yields [LOAD]; the other modes yield [SAVE, LOAD].
		if (SaveLoadMode != Mode.Title)
		{
			MenuList.Add(MenuType.SAVE);
		}
		MenuList.Add(MenuType.LOAD);

		// Focus goes to SAVE only in Save mode, so Load mode lists SAVE but starts on LOAD.
		SetFirstFocus(SaveLoadMode == Mode.Save ? MenuType.SAVE : MenuType.LOAD);
		CreateOptionMenu(this, MenuList.ToArray());
	}
}
