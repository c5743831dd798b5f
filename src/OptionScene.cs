/// <summary>
/// オプション画面。SYSTEM・SOUND・HELPのタブを持つ。
/// </summary>
public class OptionScene : CustomMenuSceneBase
{

	/// <summary>【プロパティ】背景画像名</summary>
	protected override string background { get { return GameInitialize.DEFINITION.OPTION.background; } }

	/// <summary>【プロパティ】枠1の背景画像名</summary>
	protected override string background01 { get { return GameInitialize.DEFINITION.OPTION.background01; } }

	/// <summary>【プロパティ】枠2の背景画像名</summary>
	protected override string background02 { get { return GameInitialize.DEFINITION.OPTION.background02; } }

	/// <summary>【プロパティ】枠3の背景画像名</summary>
	protected override string background03 { get { return GameInitialize.DEFINITION.OPTION.background03; } }

	/// <summary>【プロパティ】タイトル文字画像x座標</summary>
	protected override int header_title_posX { get { return GameInitialize.DEFINITION.OPTION.header_title_posX; } }

	/// <summary>【プロパティ】タイトル文字画像y座標</summary>
	protected override int header_title_posY { get { return GameInitialize.DEFINITION.OPTION.header_title_posY; } }

	/// <summary>【プロパティ】X座標位置 (戻る)</summary>
	protected override int back_posX { get { return GameInitialize.DEFINITION.OPTION.back_posX; } }

	/// <summary>【プロパティ】Y座標位置 (戻る)</summary>
	protected override int back_posY { get { return GameInitialize.DEFINITION.OPTION.back_posY; } }



	/// <summary>開始時処理</summary>
	protected override void SceneStart()
	{
		// The shared menu-scene setup runs before the focus and tabs are set.
		base.SceneStart();

		// Focus is chosen before CreateOptionMenu builds the tabs, the same order SaveLoadScene
		// follows.
		SetFirstFocus(MenuType.SYSTEM);
		// The tabs are passed in the order SYSTEM, SOUND, HELP. The images and positions
		// overridden above all read the OPTION definition.
		CreateOptionMenu(this, MenuType.SYSTEM, MenuType.SOUND, MenuType.HELP);
	}

}
