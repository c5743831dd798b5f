/*
 * Builds the extra menu from the EXTRA_MENU definition block: up to four layered backgrounds,
 * three visuals, a header, and one button for each of GALLERY, CREDIT, TRUTH, DESIGN_WORKS and
 * APPEND named in the comma-separated extra_menu_list. A button is made only when its off image
 * name is set, and it is stored in buttonList under that name. Clicking a button opens its scene
 * and records its name in the static firstFocus, so SceneActivate can put the cursor back on that
 * item. The back button returns to TitleSubScene and focuses its EXTRA item.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ihanashi_ExtraScene : SceneBase
{
    /// <summary>
    /// Static, so the last chosen item outlives this scene instance; each menu button's click
    /// handler sets it and SceneActivate reads it. The first visit focuses GALLERY.
    /// </summary>
    public static string firstFocus = "GALLERY";

    // 1：背景画像
    string background {
        // Each getter reads EXTRA_MENU on every access, so values come from whatever definition is
        // loaded when SceneStart runs.
        get {
            return GameInitialize.DEFINITION.EXTRA_MENU.background;
        }
    }
    /// 2：背景01画像
    string background01 {
        get {
            return GameInitialize.DEFINITION.EXTRA_MENU.background01;
        }
    }
    /// 3：背景02画像
    string background02 {
        get {
            return GameInitialize.DEFINITION.EXTRA_MENU.background02;
        }
    }
    /// 4：背景03画像
    string background03 {
        get {
            return GameInitialize.DEFINITION.EXTRA_MENU.background03;
        }
    }
    /// 5：ヘッダー画像x座標
    int header_title_posX {
        get {
            return GameInitialize.DEFINITION.EXTRA_MENU.header_title_posX;
        }
    }
    /// 6：ヘッダー画像y座標
    int header_title_posY {
        get {
            return GameInitialize.DEFINITION.EXTRA_MENU.header_title_posY;
        }
    }
    /// 7：戻るボタン座標
    int back_posX {
        get {
            return GameInitialize.DEFINITION.EXTRA_MENU.back_posX;
        }
    }
    int back_posY {
        get {
            return GameInitialize.DEFINITION.EXTRA_MENU.back_posY;
        }
    }

    /// 8:islemenu_etc_visual01
    string etc_visual01 {
        get {
            return GameInitialize.DEFINITION.EXTRA_MENU.etc_visual01;
        }
    }
    /// 9:islemenu_etc_visual02
    string etc_visual02 {
        get {
            return GameInitialize.DEFINITION.EXTRA_MENU.etc_visual02;
        }
    }
    /// 10:islemenu_etc_visual03
    string etc_visual03 {
        get {
            return GameInitialize.DEFINITION.EXTRA_MENU.etc_visual03;
        }
    }

    // ボタンのリスト
    Dictionary<string, Button> buttonList = new Dictionary<string, Button>();

	/// <summary>
	/// Buttons are always created in the fixed order gallery, credit, truth, design works, append,
	/// whatever their order in extra_menu_list.
	/// </summary>
	protected override void SceneStart()
	{
        base.SceneStart();

        // Base layer for menu parts: visuals at 10, buttons at 11, their highlight sprites at 12
        // and their text sprites at 13, all above background layers 0-3.
        int priority = 11;

        // 戻る
        Button back = Game.BackButton(back_posX, back_posY, 30);
        // The callback passed to ReturnScene finds the title sub scene object by name and moves
        // its cursor to EXTRA.
        back.OnClicked = delegate ()
        {
            Game.ReturnScene("TitleSubScene"
            , 0.0f
            , delegate ()
            {
                GameObject obj = GameObject.Find("TitleSubScene");
                // If that object is not found, the return still happens but nothing is focused.
                if (obj != null)
                {
                    obj.GetComponent<TitleSubScene>().setFocus("EXTRA");
                }
            });
        };
        // Binding the same button as the cancel shortcut sends the cancel key down the same route
        // back.
        key.ShortcutCancel = back;



        // 背景
        if (!string.IsNullOrEmpty(background))
        {
            // Each background layer is optional: a null or empty name skips that sprite, and the
            // ones present stack at priorities 0 to 3 in order.
            Game.NewSprite(0, 0, background, 0);
        }
		if (!string.IsNullOrEmpty(background01))
        {
            Game.NewSprite(0, 0, background01, 1);
        }
		if (!string.IsNullOrEmpty(background02))
        {
            Game.NewSprite(0, 0, background02, 2);
        }
		if (!string.IsNullOrEmpty(background03))
        {
            Game.NewSprite(0, 0, background03, 3);
        }


        // Titleの画像
        CreateImage(etc_visual01, priority - 1);
        CreateImage(etc_visual02, priority - 1);
        CreateImage(etc_visual03, priority - 1);

        // ヘッダー
        Game.NewSprite(header_title_posX, header_title_posY, "l18", priority);

        // 項目抜粋
        List<string> item = new List<string>(GameInitialize.DEFINITION.EXTRA_MENU.extra_menu_list.Split(new string[] { "," }, System.StringSplitOptions.None));

        // ギャラリー
        if (item.Contains("GALLERY"))
        {
            // extra_menu_list is split on commas with no trimming, so names must match exactly:
            // "GALLERY,CREDIT" enables both, while "GALLERY, CREDIT" yields " CREDIT" and no
            // credit button. A name listed twice still makes one button, since the list is only
            // checked with Contains.
            int gallery_button_posX  = GameInitialize.DEFINITION.EXTRA_MENU.gallery_button_posX;
            int gallery_button_posY  = GameInitialize.DEFINITION.EXTRA_MENU.gallery_button_posY;
            string gallery_button_off = GameInitialize.DEFINITION.EXTRA_MENU.gallery_button_off;
            string gallery_button_on  = GameInitialize.DEFINITION.EXTRA_MENU.gallery_button_on;
            string gallery_button_text = GameInitialize.DEFINITION.EXTRA_MENU.gallery_button_text;
            int gallery_button_sizeX = GameInitialize.DEFINITION.EXTRA_MENU.gallery_button_sizeX;
            int gallery_button_sizeY = GameInitialize.DEFINITION.EXTRA_MENU.gallery_button_sizeY;

            // Without an off image no button is made and no GALLERY key is stored, so a later
            // setFocus("GALLERY") does nothing.
            if (!string.IsNullOrEmpty(gallery_button_off))
            {
                // The off image is sliced to the configured width and height at the configured
                // position.
                Button gallery_button_off_bg = Game.NewButtonSlice(
                        gallery_button_posX,
                        gallery_button_posY,
                        gallery_button_off,
                        false,
                        priority,
                        new Vector2(gallery_button_sizeX, gallery_button_sizeY)
                        );
                gallery_button_off_bg.OnClicked = delegate ()
                {
                    Game.ChangeScene(GameInitialize.GALLERY_SCENE_NAME);
                    // Recording GALLERY here makes the next SceneActivate put the cursor back on
                    // this button.
                    firstFocus = "GALLERY";
                };
                if (!string.IsNullOrEmpty(gallery_button_on))
                {
                    // The on image serves twice: as the pressed image, and as a separate sprite
                    // one layer up that becomes the button's selected object.
                    gallery_button_off_bg.SetPressedImage(gallery_button_on);
                    SpriteBase s = Game.NewSpriteSlice(
                            gallery_button_posX,
                            gallery_button_posY,
                            gallery_button_on,
                            priority + 1,
                            new Vector2(gallery_button_sizeX, gallery_button_sizeY));
                    gallery_button_off_bg.SetSelectedObject(s.gameObject);
                    // The highlight fades its alpha to 0 over one second and back, repeating in a
                    // ping-pong loop.
                    iTween.ColorTo(s.gameObject, iTween.Hash("a", 0.0f, "time", 1.0f, "loopType", "pingpong"));
                }
                // Each name is added in one block only, so Dictionary.Add never meets a duplicate
                // key here.
                buttonList.Add("GALLERY", gallery_button_off_bg);

                if (!string.IsNullOrEmpty(gallery_button_text))
                {
                    SpriteBase font = Game.NewSprite(
                            gallery_button_posX,
                            gallery_button_posY,
                            gallery_button_text,
                            priority + 2);
                    // Parenting the text to the button and zeroing its local x and y puts it at
                    // the button's origin while keeping its own depth.
                    font.transform.SetParent(gallery_button_off_bg.transform);
                    font.transform.localPosition = new Vector3(0.0f, 0.0f, font.transform.localPosition.z);
                }
            }
        }

        // クレジット
        if (item.Contains("CREDIT"))
        {
            // Same layout as the gallery block, read from the credit fields.
            int credit_button_posX  = GameInitialize.DEFINITION.EXTRA_MENU.credit_button_posX;
            int credit_button_posY  = GameInitialize.DEFINITION.EXTRA_MENU.credit_button_posY;
            string credit_button_off = GameInitialize.DEFINITION.EXTRA_MENU.credit_button_off;
            string credit_button_on  = GameInitialize.DEFINITION.EXTRA_MENU.credit_button_on;
            string credit_button_text = GameInitialize.DEFINITION.EXTRA_MENU.credit_button_text;
            int credit_button_sizeX = GameInitialize.DEFINITION.EXTRA_MENU.credit_button_sizeX;
            int credit_button_sizeY = GameInitialize.DEFINITION.EXTRA_MENU.credit_button_sizeY;

            if (!string.IsNullOrEmpty(credit_button_off))
            {
                Button credit_button_off_bg = Game.NewButtonSlice(
                        credit_button_posX,
                        credit_button_posY,
                        credit_button_off,
                        false,
                        priority,
                        new Vector2(credit_button_sizeX, credit_button_sizeY)
                        );
                credit_button_off_bg.OnClicked = delegate ()
                {
                    // The credit scene's back button returns here by name, and firstFocus then
                    // brings the cursor back to CREDIT.
                    Game.ChangeScene("Ihanashi_CreditScene");
                    firstFocus = "CREDIT";
                };
                if (!string.IsNullOrEmpty(credit_button_on))
                {
                    credit_button_off_bg.SetPressedImage(credit_button_on);
                    SpriteBase s = Game.NewSpriteSlice(
                            credit_button_posX,
                            credit_button_posY,
                            credit_button_on,
                            priority + 1,
                            new Vector2(credit_button_sizeX, credit_button_sizeY));
                    credit_button_off_bg.SetSelectedObject(s.gameObject);
                    iTween.ColorTo(s.gameObject, iTween.Hash("a", 0.0f, "time", 1.0f, "loopType", "pingpong"));
                }
                // Stored under CREDIT, which is also the value setFocus looks up.
                buttonList.Add("CREDIT", credit_button_off_bg);

                if (!string.IsNullOrEmpty(credit_button_text))
                {
                    SpriteBase font = Game.NewSprite(
                            credit_button_posX,
                            credit_button_posY,
                            credit_button_text,
                            priority + 2);
                    font.transform.SetParent(credit_button_off_bg.transform);
                    font.transform.localPosition = new Vector3(0.0f, 0.0f, font.transform.localPosition.z);
                }
            }
        }

        // 真琴の真実
        if (item.Contains("TRUTH"))
        {
            // Same pattern for TRUTH; it opens the scene named by ENDLIST_SCENE_NAME.
            int truth_button_posX  = GameInitialize.DEFINITION.EXTRA_MENU.truth_button_posX;
            int truth_button_posY  = GameInitialize.DEFINITION.EXTRA_MENU.truth_button_posY;
            string truth_button_off = GameInitialize.DEFINITION.EXTRA_MENU.truth_button_off;
            string truth_button_on  = GameInitialize.DEFINITION.EXTRA_MENU.truth_button_on;
            string truth_button_text = GameInitialize.DEFINITION.EXTRA_MENU.truth_button_text;
            int truth_button_sizeX = GameInitialize.DEFINITION.EXTRA_MENU.truth_button_sizeX;
            int truth_button_sizeY = GameInitialize.DEFINITION.EXTRA_MENU.truth_button_sizeY;

            if (!string.IsNullOrEmpty(truth_button_off))
            {
                Button truth_button_off_bg = Game.NewButtonSlice(
                        truth_button_posX,
                        truth_button_posY,
                        truth_button_off,
                        false,
                        priority,
                        new Vector2(truth_button_sizeX, truth_button_sizeY)
                        );
                truth_button_off_bg.OnClicked = delegate ()
                {
                    // Clears the shared static EndlistSceneBase.LastIndex before the scene change;
                    // the design works and append buttons do the same before opening their
                    // endlist-based scenes.
                    EndlistSceneBase.LastIndex = 0;
                    Game.ChangeScene(GameInitialize.ENDLIST_SCENE_NAME);
                    firstFocus = "TRUTH";
                };
                if (!string.IsNullOrEmpty(truth_button_on))
                {
                    truth_button_off_bg.SetPressedImage(truth_button_on);
                    SpriteBase s = Game.NewSpriteSlice(
                            truth_button_posX,
                            truth_button_posY,
                            truth_button_on,
                            priority + 1,
                            new Vector2(truth_button_sizeX, truth_button_sizeY));
                    truth_button_off_bg.SetSelectedObject(s.gameObject);
                    iTween.ColorTo(s.gameObject, iTween.Hash("a", 0.0f, "time", 1.0f, "loopType", "pingpong"));
                }
                // Stored under TRUTH, matching the value written to firstFocus on click.
                buttonList.Add("TRUTH", truth_button_off_bg);

                if (!string.IsNullOrEmpty(truth_button_text))
                {
                    SpriteBase font = Game.NewSprite(
                            truth_button_posX,
                            truth_button_posY, 
                            truth_button_text,
                            priority + 2);
                    font.transform.SetParent(truth_button_off_bg.transform);
                    font.transform.localPosition = new Vector3(0.0f, 0.0f, font.transform.localPosition.z);
                }
            }
        }

        // DESIGN WORKS
        if (item.Contains("DESIGN_WORKS"))
        {
            // Same pattern for DESIGN_WORKS, which opens DesignWorksScene.
            int design_works_button_posX  = GameInitialize.DEFINITION.EXTRA_MENU.design_works_button_posX;
            int design_works_button_posY  = GameInitialize.DEFINITION.EXTRA_MENU.design_works_button_posY;
            string design_works_button_off = GameInitialize.DEFINITION.EXTRA_MENU.design_works_button_off;
            string design_works_button_on  = GameInitialize.DEFINITION.EXTRA_MENU.design_works_button_on;
            string design_works_button_text = GameInitialize.DEFINITION.EXTRA_MENU.design_works_button_text;
            int design_works_button_sizeX = GameInitialize.DEFINITION.EXTRA_MENU.design_works_button_sizeX;
            int design_works_button_sizeY = GameInitialize.DEFINITION.EXTRA_MENU.design_works_button_sizeY;

            if (!string.IsNullOrEmpty(design_works_button_off))
            {
                Button design_works_button_off_bg = Game.NewButtonSlice(
                        design_works_button_posX,
                        design_works_button_posY,
                        design_works_button_off,
                        false,
                        priority,
                        new Vector2(design_works_button_sizeX, design_works_button_sizeY)
                        );
                design_works_button_off_bg.OnClicked = delegate ()
                {
                    EndlistSceneBase.LastIndex = 0;
                    Game.ChangeScene("DesignWorksScene");
                    // Set after the scene change request, like the other handlers; firstFocus is
                    // static, so the value still holds when this scene is activated again.
                    firstFocus = "DESIGN_WORKS";
                };
                if (!string.IsNullOrEmpty(design_works_button_on))
                {
                    design_works_button_off_bg.SetPressedImage(design_works_button_on);
                    SpriteBase s = Game.NewSpriteSlice(
                            design_works_button_posX,
                            design_works_button_posY,
                            design_works_button_on,
                            priority + 1,
                            new Vector2(design_works_button_sizeX, design_works_button_sizeY));
                    design_works_button_off_bg.SetSelectedObject(s.gameObject);
                    iTween.ColorTo(s.gameObject, iTween.Hash("a", 0.0f, "time", 1.0f, "loopType", "pingpong"));
                }
                // Stored under DESIGN_WORKS, with an underscore, the same spelling extra_menu_list
                // must use.
                buttonList.Add("DESIGN_WORKS", design_works_button_off_bg);

                if (!string.IsNullOrEmpty(design_works_button_text))
                {
                    SpriteBase font = Game.NewSprite(
                            design_works_button_posX,
                            design_works_button_posY, 
                            design_works_button_text,
                            priority + 2);
                    font.transform.SetParent(design_works_button_off_bg.transform);
                    font.transform.localPosition = new Vector3(0.0f, 0.0f, font.transform.localPosition.z);
                }
            }
        }

        // 設定資料集
        if (item.Contains("APPEND"))
        {
            // Same pattern for APPEND, which opens AppendScene.
            int append_button_posX  = GameInitialize.DEFINITION.EXTRA_MENU.append_button_posX;
            int append_button_posY  = GameInitialize.DEFINITION.EXTRA_MENU.append_button_posY;
            string append_button_off = GameInitialize.DEFINITION.EXTRA_MENU.append_button_off;
            string append_button_on  = GameInitialize.DEFINITION.EXTRA_MENU.append_button_on;
            string append_button_text = GameInitialize.DEFINITION.EXTRA_MENU.append_button_text;
            int append_button_sizeX = GameInitialize.DEFINITION.EXTRA_MENU.append_button_sizeX;
            int append_button_sizeY = GameInitialize.DEFINITION.EXTRA_MENU.append_button_sizeY;

            if (!string.IsNullOrEmpty(append_button_off))
            {
                Button append_button_off_bg = Game.NewButtonSlice(
                        append_button_posX,
                        append_button_posY,
                        append_button_off,
                        false,
                        priority,
                        new Vector2(append_button_sizeX, append_button_sizeY)
                        );
                append_button_off_bg.OnClicked = delegate ()
                {
                    EndlistSceneBase.LastIndex = 0;
                    Game.ChangeScene("AppendScene");
                    firstFocus = "APPEND";
                };
                if (!string.IsNullOrEmpty(append_button_on))
                {
                    append_button_off_bg.SetPressedImage(append_button_on);
                    SpriteBase s = Game.NewSpriteSlice(
                            append_button_posX,
                            append_button_posY,
                            append_button_on,
                            priority + 1,
                            new Vector2(append_button_sizeX, append_button_sizeY));
                    append_button_off_bg.SetSelectedObject(s.gameObject);
                    iTween.ColorTo(s.gameObject, iTween.Hash("a", 0.0f, "time", 1.0f, "loopType", "pingpong"));
                }
                // Last button added, so it joins the cursor ordering after any buttons made above.
                buttonList.Add("APPEND", append_button_off_bg);

                if (!string.IsNullOrEmpty(append_button_text))
                {
                    SpriteBase font = Game.NewSprite(
                            append_button_posX,
                            append_button_posY,
                            append_button_text,
                            priority + 2);
                    // Text sprite follows the append button as its child, like the other button
                    // texts.
                    font.transform.SetParent(append_button_off_bg.transform);
                    font.transform.localPosition = new Vector3(0.0f, 0.0f, font.transform.localPosition.z);
                }
            }
        }


        // カーソル移動
        KeyInput.SetAutoOrder(new List<Button>(buttonList.Values).ToArray(),
                1.0f, 1.0f, float.MaxValue, float.MaxValue);
        // A menu without GALLERY (or with no off image for it) leaves the first target unset.
        if (buttonList.ContainsKey("GALLERY")) key.FirstTarget = buttonList["GALLERY"].gameObject;
    }

    /// <summary>
    /// Focuses the item stored in firstFocus, then starts the title menu BGM at 1.0.
    /// </summary>
    public override void SceneActivate()
    {
        base.SceneActivate();

        // 初期フォーカス
        if (!string.IsNullOrEmpty(firstFocus))
        {
            // If the stored item has no button, because it is not listed or has no off image,
            // setFocus leaves the cursor unchanged.
            setFocus(firstFocus);
        }
        SoundController.PlayBGM(GameInitialize.DEFINITION.BGM.title_menu, 1.0f);
    }

    public void setFocus(string buttonName)
    {
        // Names without a button are ignored rather than causing a lookup error.
        if (buttonList.ContainsKey(buttonName))
        {
            key.SetCursor(buttonList[buttonName].gameObject);
        }
    }
}
