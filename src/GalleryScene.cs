/// <summary>
/// Fills the custom menu base with gallery definition values and builds a menu with CG and media
/// entries, each included according to the game settings. When neither is enabled, no menu is
/// created, and the content is placed from the definition's position either way.
/// </summary>
public class GalleryScene : CustomMenuSceneBase
{

	/// <summary>【プロパティ】背景画像名</summary>
	protected override string background { get { return GameInitialize.DEFINITION.GALLERY.background; } }

	/// <summary>【プロパティ】枠1の背景画像名</summary>
	protected override string background01 { get { return GameInitialize.DEFINITION.GALLERY.background01; } }

	/// <summary>【プロパティ】枠2の背景画像名</summary>
	protected override string background02 { get { return GameInitialize.DEFINITION.GALLERY.background02; } }

	/// <summary>【プロパティ】枠3の背景画像名</summary>
	protected override string background03 { get { return GameInitialize.DEFINITION.GALLERY.background03; } }

	/// <summary>【プロパティ】タイトル文字画像x座標</summary>
	protected override int header_title_posX { get { return GameInitialize.DEFINITION.GALLERY.header_title_posX; } }

	/// <summary>【プロパティ】タイトル文字画像y座標</summary>
	protected override int header_title_posY { get { return GameInitialize.DEFINITION.GALLERY.header_title_posY; } }

	/// <summary>【プロパティ】X座標位置 (戻る)</summary>
	protected override int back_posX { get { return GameInitialize.DEFINITION.GALLERY.back_posX; } }

	/// <summary>【プロパティ】Y座標位置 (戻る)</summary>
	protected override int back_posY { get { return GameInitialize.DEFINITION.GALLERY.back_posY; } }

	/// <summary>【プロパティ】枠1のobj</summary>
	protected override string etc_visual01 { get { return GameInitialize.DEFINITION.GALLERY.etc_visual01; } }

	/// <summary>【プロパティ】枠2のobj</summary>
	protected override string etc_visual02 { get { return GameInitialize.DEFINITION.GALLERY.etc_visual02; } }

	/// <summary>【プロパティ】枠3のobj</summary>
	protected override string etc_visual03 { get { return GameInitialize.DEFINITION.GALLERY.etc_visual03; } }



	/// <summary>開始時処理</summary>
	protected override void SceneStart()
	{
		base.SceneStart();

		// A cursor is created only when the gallery definition enables it.
		if (GameInitialize.DEFINITION.GALLERY.content_cursor)
		{
			key.CreateCursor(100);
		}


		System.Collections.Generic.List<MenuType> MenuList = new System.Collections.Generic.List<MenuType>();
		if (GameInitialize.DEFINITION.ADV_SETTING.GalleryCG)
		{
			MenuList.Add(MenuType.GALLERY);
		}

		if (GameInitialize.DEFINITION.ADV_SETTING.GalleryMedia)
		{
			MenuList.Add(MenuType.MUSIC);
		}

		// The first enabled entry gets focus, with GALLERY ahead of MUSIC. When both settings are
		// off, neither focus nor menu is set up.
		if (MenuList.Count > 0)
		{
			SetFirstFocus(MenuList[0]);
			CreateOptionMenu(this, MenuList.ToArray());
		}

		int content_X = GameInitialize.DEFINITION.GALLERY.content_posX;
		// The definition's Y value is negated before use. For example, 120 becomes -120.
		int content_Y = (GameInitialize.DEFINITION.GALLERY.content_posY * -1);
		customMenuManager.SetContentPos(content_X, content_Y);
	}

}
