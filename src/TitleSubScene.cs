/*
 * Builds and runs the title menu, driven by the TITLE_MENU settings. SceneStart creates a root
 * object holding up to four layered key visuals and an optional dust effect, then the logo, the
 * license image and one button for each supported name found in title_menu_list, storing each
 * created button under that name in buttonList and finally linking the buttons for directional
 * navigation. Most click handlers open another scene or start the story and record their own
 * button name in firstFocus. SceneActivate then uses firstFocus, or the save state when it is
 * empty, to place the cursor through setFocus, which OpenTitleSubScene also calls once the scene
 * object can be found. End opens a quit confirmation dialog with key input disabled until the
 * dialog is removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タイトルサブシーンのコントローラ
/// </summary>
public class TitleSubScene : SceneBase
{
    /// <summary>
    /// タイトルのルートオブジェクト
    /// </summary>
    GameObject title_view;

    /// <summary>
    /// キービジュアルオブジェクト
    /// </summary>
    SpriteBase key_visual;

    /// <summary>
    /// キービジュアルオブジェクト
    /// </summary>
    SpriteBase key_visual01;

    /// <summary>
    /// キービジュアルオブジェクト
    /// </summary>
    SpriteBase key_visual02;

    /// <summary>
    /// キービジュアルオブジェクト
    /// </summary>
    SpriteBase key_visual03;

    /// <summary>
    /// ボタンのオブジェクトリスト
    /// </summary>
    Dictionary<string, Button> buttonList = new Dictionary<string, Button>();

    /// <summary>
    /// タイトルシーンを開く
    /// </summary>
    /// <param name="focus">最初にフォーカスするボタン</param>
    /// <param name="sceneMode">シーンモード</param>
    public static void OpenTitleSubScene(string focus = "", Game.SceneMode sceneMode = Game.SceneMode.Additive)
    {
        // The callback is registered before the scene change is requested. It looks up the scene's
        // root object by the name "TitleSubScene" and passes focus to setFocus; with the default
        // empty focus, setFocus finds no matching key and leaves the cursor where it was.
        // sceneMode defaults to Additive.
        AddSceneChangeTask(() =>
        {
            // The loading indicator is turned on first and turned off only inside the branch where
            // the TitleSubScene object is found; when Find returns null, neither setFocus nor
            // ShowLoading(false) runs in this callback.
            Game.ShowLoading(true);
            GameObject obj = GameObject.Find("TitleSubScene");
            if (obj != null)
            {
                TitleSubScene tss = obj.GetComponent<TitleSubScene>();
                tss.setFocus(focus);
                Game.ShowLoading(false);
            }
        });
        // The scene is requested under the same name that the queued callback searches for with
        // GameObject.Find.
        Game.ChangeScene("TitleSubScene", sceneMode);
    }

    /// <summary>
    /// 最初にフォーカスするボタンの名前
    /// </summary>
    string firstFocus = "";

    /// <summary>
    /// シーン開始時に呼ばれる。アセットのメモリへのロードが終わってからこの関数が呼ばれる。
    /// </summary>
    protected override void SceneStart()
    {
        SaveData.DefSlot(false);
        // orderValue is the base for the foreground layers. Each button stacks three values from
        // it: 11 for the normal image, 12 for the highlight sprite and 13 for the caption. The
        // logo and the license also use 11.
        int orderValue = 11;

        // title_view is the parent only for the key visuals and the dust effect. It is placed at
        // local origin, so children whose x and y are reset to 0 end up at its position. The
        // buttons, logo and license are created without being parented to it.
        title_view = Game.NewGameObject();
        title_view.name = "title_view";
        title_view.transform.localPosition = Vector3.zero;

        // All four key-visual names are optional. A null or empty name skips that layer, and its
        // field stays null.
        string keyVisual = GameInitialize.DEFINITION.TITLE_MENU.key_visual;
        string keyVisual01 = GameInitialize.DEFINITION.TITLE_MENU.key_visual01;
        string keyVisual02 = GameInitialize.DEFINITION.TITLE_MENU.key_visual02;
        string keyVisual03 = GameInitialize.DEFINITION.TITLE_MENU.key_visual03;

        if (!string.IsNullOrEmpty(keyVisual))
        {
            // The base visual is centered at (640, 360) and named "key_visual". Unlike the three
            // layers below it, its local position is not reset after SetParent.
            key_visual = Game.NewSprite_ByCenterXY(640, 360, keyVisual, 0, false, false);
            key_visual.name = "key_visual";
            key_visual.transform.SetParent(title_view.transform);
        }

        if (!string.IsNullOrEmpty(keyVisual01))
        {
            //キービジュアルレイヤー1の追加
            key_visual01 = Game.NewSprite_ByCenterXY(640, 360, keyVisual01, 0, false, false);
            key_visual01.transform.SetParent(title_view.transform);
            // After reparenting, x and y are zeroed while the z from creation is kept. The layer
            // therefore sits at title_view's origin without changing its depth. The same reset is
            // applied to layers 2 and 3.
            key_visual01.transform.localPosition = new Vector3(0, 0, key_visual01.transform.localPosition.z);
        }

        if (!string.IsNullOrEmpty(keyVisual02))
        {
            //キービジュアルレイヤー2の追加
            key_visual02 = Game.NewSprite_ByCenterXY(640, 360, keyVisual02, 2, false, false);
            // Layers 2 and 3 pass 2 and 3 as the fourth argument, where the base visual and layer
            // 1 both pass 0.
            key_visual02.transform.SetParent(title_view.transform);
            key_visual02.transform.localPosition = new Vector3(0, 0, key_visual02.transform.localPosition.z);
        }

        if (!string.IsNullOrEmpty(keyVisual03))
        {
            //キービジュアルレイヤー3の追加
            key_visual03 = Game.NewSprite_ByCenterXY(640, 360, keyVisual03, 3, false, false);
            key_visual03.transform.SetParent(title_view.transform);
            key_visual03.transform.localPosition = new Vector3(0, 0, key_visual03.transform.localPosition.z);
        }

        // The dust effect is built only when the dust flag is on. If the created object has no
        // Particle_Dust component, it is still parented and centered but is neither configured nor
        // restarted.
        if (GameInitialize.DEFINITION.TITLE_MENU.dust)
        {
            GameObject dustObject = Game.CreateParticle(Particle.Dust, 1);
            dustObject.transform.SetParent(title_view.transform);
            dustObject.transform.localPosition = new Vector3(0, 0, dustObject.transform.localPosition.z);
            Particle_Dust dust = dustObject.GetComponent<Particle_Dust>();
            if (dust != null)
            {
                // The effect is stopped before rate, speed and size are set, and is played again
                // only after all three have been applied.
                dust.Stop();
                int dustNum = GameInitialize.DEFINITION.TITLE_MENU.dust_num;
                // Speed and size settings are stored in hundredths. For example, dust_speed_min 25
                // and dust_speed_max 150 become 0.25f and 1.5f. Dividing by 100f keeps this a
                // float division, whereas integer division by 100 would turn 25 into 0.
                float dustSpeedMin = GameInitialize.DEFINITION.TITLE_MENU.dust_speed_min / 100f;
                float dustSpeedMax = GameInitialize.DEFINITION.TITLE_MENU.dust_speed_max / 100f;
                float dustSizeMin = GameInitialize.DEFINITION.TITLE_MENU.dust_size_min / 100f;
                float dustSizeMax = GameInitialize.DEFINITION.TITLE_MENU.dust_size_max / 100f;
                // dust_num is passed to SetParticleRate unchanged, with no scaling.
                dust.SetParticleRate(dustNum);
                dust.SetParticleSpeed(dustSpeedMin, dustSpeedMax);
                dust.SetParticleSize(dustSizeMin, dustSizeMax);
                dust.Play();
            }
        }

        //タイトルのロゴ
        string logo = GameInitialize.DEFINITION.TITLE_MENU.logo;
        // Unlike the key visuals and the license, the logo has no empty-name check, so NewSprite
        // is called with whatever the logo setting holds.
        int logoPosX = GameInitialize.DEFINITION.TITLE_MENU.logo_posX;
        int logoPosY = GameInitialize.DEFINITION.TITLE_MENU.logo_posY;
        Game.NewSprite(logoPosX, logoPosY, logo, orderValue);

        // The gallery button needs this flag in addition to its listing: at least one of GalleryCG
        // or GalleryMedia must be enabled.
        bool galleryFlag = (GameInitialize.DEFINITION.ADV_SETTING.GalleryCG
            || GameInitialize.DEFINITION.ADV_SETTING.GalleryMedia);

        // The list is split on ',' without trimming, and matching is case-sensitive.
        // "START,CONTINUE" matches both buttons, but "START, CONTINUE" yields " CONTINUE", which
        // fails every Contains check. The order of names does not change creation order or layout,
        // because each button takes its position from its own posX/posY settings.
        List<string> titleMenuList = new List<string>(GameInitialize.DEFINITION.TITLE_MENU.title_menu_list.Split(','));

        //スタートボタン
        if (titleMenuList.Contains("START"))
        {
            // Every button block follows the same pattern. It reads position, size, normal image,
            // highlight image and caption from the settings. If the normal image name is empty, it
            // creates nothing, so that name gets no buttonList entry, cannot be focused and takes
            // no part in the navigation links.
            int positionX = GameInitialize.DEFINITION.TITLE_MENU.start_button_posX;
            int positionY = GameInitialize.DEFINITION.TITLE_MENU.start_button_posY;
            string startButtonOffImage = GameInitialize.DEFINITION.TITLE_MENU.start_button_off;
            string startButtonOnImage = GameInitialize.DEFINITION.TITLE_MENU.start_button_on;
            string text = GameInitialize.DEFINITION.TITLE_MENU.start_button_text;
            int startButtonSizeX = GameInitialize.DEFINITION.TITLE_MENU.start_button_sizeX;
            int startButtonSizeY = GameInitialize.DEFINITION.TITLE_MENU.start_button_sizeY;
            if (!string.IsNullOrEmpty(startButtonOffImage))
            {
                // The button is created from the normal image, stretched to the configured size
                // and centered on (positionX, positionY).
                Button buttonStart = Game.NewButtonSlice(
                    positionX, positionY, startButtonOffImage, false, orderValue,
                    new Vector2(startButtonSizeX, startButtonSizeY));

                // Starting the game uses the StartScript and StartLabel settings. This handler
                // does not write firstFocus, so the previous value, or the save-based default
                // chosen in SceneActivate, is kept.
                buttonStart.OnClicked = new Action(() =>
                {
                    MainScene.StartMain(GameInitialize.DEFINITION.SCRIPT_SETTING.StartScript, GameInitialize.DEFINITION.SCRIPT_SETTING.StartLabel);
                });

                if (!string.IsNullOrEmpty(startButtonOnImage))
                {
                    buttonStart.SetPressedImage(startButtonOnImage, false);
                    SpriteBase startButtonOn = Game.NewSpriteSlice(
                        positionX, positionY, startButtonOnImage,
                        orderValue + 1,
                        new Vector2(startButtonSizeX, startButtonSizeY));
                    // The highlight image is used twice: as the button's pressed image and as a
                    // separate sprite at orderValue + 1 registered with SetSelectedObject.
                    // iTween.ColorTo with "a" 0 over 1 second and loopType pingpong animates that
                    // sprite's alpha toward 0 and back again, repeating for as long as the object
                    // exists.
                    buttonStart.SetSelectedObject(startButtonOn.gameObject);
                    //iTweenを使って、Imageオブジェクトのalpha値を
                    //0から255に1秒ごとに変化させる
                    iTween.ColorTo(startButtonOn.gameObject, iTween.Hash(
                        "a", 0f,
                        "time", 1f,
                        "loopType", "pingpong"
                        )
                    );
                }
                // The dictionary key is the same literal used in title_menu_list. firstFocus,
                // setFocus and the navigation links all look buttons up by these keys.
                // Dictionary.Add throws on a duplicate key, so each name may be added at most once
                // on an instance.
                buttonList.Add("START", buttonStart);
                if (!string.IsNullOrEmpty(text))
                {
                    // The caption is created at the button's position, then parented to the button
                    // with x and y zeroed. It follows the button while keeping its own depth.
                    SpriteBase startText = Game.NewSprite(positionX, positionY, text, orderValue + 2);
                    startText.transform.SetParent(buttonStart.transform);
                    startText.transform.localPosition = new Vector3(0,0,startText.transform.localPosition.z);
                }
            }
        }

        //コンティニューボタン
        if (titleMenuList.Contains("CONTINUE"))
        {
            int positionX = GameInitialize.DEFINITION.TITLE_MENU.continue_button_posX;
            int positionY = GameInitialize.DEFINITION.TITLE_MENU.continue_button_posY;
            string continueButtonOffImage = GameInitialize.DEFINITION.TITLE_MENU.continue_button_off;
            string continueButtonOnImage = GameInitialize.DEFINITION.TITLE_MENU.continue_button_on;
            string text = GameInitialize.DEFINITION.TITLE_MENU.continue_button_text;
            int continueButtonSizeX = GameInitialize.DEFINITION.TITLE_MENU.continue_button_sizeX;
            int continueButtonSizeY = GameInitialize.DEFINITION.TITLE_MENU.continue_button_sizeY;
            if (!string.IsNullOrEmpty(continueButtonOffImage))
            {
                Button buttonContinue = Game.NewButtonSlice(
                    positionX, positionY, continueButtonOffImage, false, orderValue,
                    new Vector2(continueButtonSizeX, continueButtonSizeY));

                buttonContinue.OnClicked = new Action(() =>
                {
                    // The save/load scene mode is set to Title before the scene change is
                    // requested.
                    SaveLoadScene.SaveLoadMode = SaveLoadScene.Mode.Title;
                    Game.ChangeScene(GameInitialize.SAVELOAD_SCENE_NAME);
                    // Recording the name here means the next SceneActivate finds firstFocus
                    // non-empty and puts the cursor back on this button instead of choosing by
                    // save state.
                    firstFocus = "CONTINUE";
                });

                if (!string.IsNullOrEmpty(continueButtonOnImage))
                {
                    buttonContinue.SetPressedImage(continueButtonOnImage, false);

                    SpriteBase continueButtonOn = Game.NewSpriteSlice(
                        positionX, positionY, continueButtonOnImage,
                        orderValue + 1,
                        new Vector2(continueButtonSizeX, continueButtonSizeY));
                    buttonContinue.SetSelectedObject(continueButtonOn.gameObject);
                    //iTweenを使って、Imageオブジェクトのalpha値を
                    //0から255に1秒ごとに変化させる
                    iTween.ColorTo(continueButtonOn.gameObject, iTween.Hash(
                        "a", 0f,
                        "time", 1f,
                        "loopType", "pingpong"
                        )
                    );
                }

                buttonList.Add("CONTINUE", buttonContinue);
                if (!string.IsNullOrEmpty(text))
                {
                    SpriteBase continueText = Game.NewSprite(positionX, positionY, text, orderValue + 2);
                    continueText.transform.SetParent(buttonContinue.transform);
                    continueText.transform.localPosition = new Vector3(0, 0, continueText.transform.localPosition.z);
                }
            }
        }


        //ギャラリーボタン
        if (titleMenuList.Contains("GALLERY") && galleryFlag)
        {
            // The gallery block runs only when "GALLERY" is listed and galleryFlag is true; either
            // condition alone is not enough.
            int positionX = GameInitialize.DEFINITION.TITLE_MENU.gallery_button_posX;
            int positionY = GameInitialize.DEFINITION.TITLE_MENU.gallery_button_posY;
            string galleryButtonOffImage = GameInitialize.DEFINITION.TITLE_MENU.gallery_button_off;
            string galleryButtonOnImage = GameInitialize.DEFINITION.TITLE_MENU.gallery_button_on;
            string text = GameInitialize.DEFINITION.TITLE_MENU.gallery_button_text;
            int galleryButtonSizeX = GameInitialize.DEFINITION.TITLE_MENU.gallery_button_sizeX;
            int galleryButtonSizeY = GameInitialize.DEFINITION.TITLE_MENU.gallery_button_sizeY;
            if (!string.IsNullOrEmpty(galleryButtonOffImage))
            {
                Button buttonGallery = Game.NewButtonSlice(
                    positionX, positionY, galleryButtonOffImage, false, orderValue,
                    new Vector2(galleryButtonSizeX, galleryButtonSizeY));

                buttonGallery.OnClicked = new Action(() =>
                {
                    // The gallery scene is opened with ChangeScene's default mode, since no
                    // sceneMode is passed.
                    Game.ChangeScene(GameInitialize.GALLERY_SCENE_NAME);
                    firstFocus = "GALLERY";
                });

                if (!string.IsNullOrEmpty(galleryButtonOnImage))
                {
                    buttonGallery.SetPressedImage(galleryButtonOnImage, false);
                    SpriteBase galleryButtonOn = Game.NewSpriteSlice(
                        positionX, positionY, galleryButtonOnImage,
                        orderValue + 1,
                        new Vector2(galleryButtonSizeX, galleryButtonSizeY));
                    buttonGallery.SetSelectedObject(galleryButtonOn.gameObject);
                    //iTweenを使って、Imageオブジェクトのalpha値を
                    //0から255に1秒ごとに変化させる
                    iTween.ColorTo(galleryButtonOn.gameObject, iTween.Hash(
                        "a", 0f,
                        "time", 1f,
                        "loopType", "pingpong"
                        )
                    );
                }
                buttonList.Add("GALLERY", buttonGallery);
                if (!string.IsNullOrEmpty(text))
                {
                    SpriteBase galleryText = Game.NewSprite(positionX, positionY, text, orderValue + 2);
                    galleryText.transform.SetParent(buttonGallery.transform);
                    galleryText.transform.localPosition = new Vector3(0, 0, galleryText.transform.localPosition.z);
                }
            }
        }

        //オプションボタン
        if (titleMenuList.Contains("OPTION"))
        {
            int positionX = GameInitialize.DEFINITION.TITLE_MENU.option_button_posX;
            int positionY = GameInitialize.DEFINITION.TITLE_MENU.option_button_posY;
            string optionButtonOffImage = GameInitialize.DEFINITION.TITLE_MENU.option_button_off;
            string optionButtonOnImage = GameInitialize.DEFINITION.TITLE_MENU.option_button_on;
            string text = GameInitialize.DEFINITION.TITLE_MENU.option_button_text;
            int optionButtonSizeX = GameInitialize.DEFINITION.TITLE_MENU.option_button_sizeX;
            int optionButtonSizeY = GameInitialize.DEFINITION.TITLE_MENU.option_button_sizeY;
            if (!string.IsNullOrEmpty(optionButtonOffImage))
            {
                Button buttonOption = Game.NewButtonSlice(
                    positionX, positionY, optionButtonOffImage, false, orderValue,
                    new Vector2(optionButtonSizeX, optionButtonSizeY));

                buttonOption.OnClicked = new Action(() =>
                {
                    // The option scene is opened the same way, and OPTION is then remembered as
                    // the focus target for the next activation.
                    Game.ChangeScene(GameInitialize.OPTION_SCENE_NAME);
                    firstFocus = "OPTION";
                });

                if (!string.IsNullOrEmpty(optionButtonOnImage))
                {
                    buttonOption.SetPressedImage(optionButtonOnImage, false);
                    SpriteBase optionButtonOn = Game.NewSpriteSlice(
                        positionX, positionY, optionButtonOnImage,
                        orderValue + 1,
                        new Vector2(optionButtonSizeX, optionButtonSizeY));
                    buttonOption.SetSelectedObject(optionButtonOn.gameObject);
                    //iTweenを使って、Imageオブジェクトのalpha値を
                    //0から255に1秒ごとに変化させる
                    iTween.ColorTo(optionButtonOn.gameObject, iTween.Hash(
                        "a", 0f,
                        "time", 1f,
                        "loopType", "pingpong"
                        )
                    );
                }
                buttonList.Add("OPTION", buttonOption);
                if (!string.IsNullOrEmpty(text))
                {
                    SpriteBase optionText = Game.NewSprite(positionX, positionY, text, orderValue + 2);
                    optionText.transform.SetParent(buttonOption.transform);
                    optionText.transform.localPosition = new Vector3(0, 0, optionText.transform.localPosition.z);
                }
            }
        }

        //エンドリストボタン
        if (titleMenuList.Contains("ENDLIST") && GameInitialize.DEFINITION.ADV_SETTING.Endlist)
        {
            // The end-list button additionally requires ADV_SETTING.Endlist to be true.
            int positionX = GameInitialize.DEFINITION.TITLE_MENU.endlist_button_posX;
            int positionY = GameInitialize.DEFINITION.TITLE_MENU.endlist_button_posY;
            string endlistButtonOffImage = GameInitialize.DEFINITION.TITLE_MENU.endlist_button_off;
            string endlistButtonOnImage = GameInitialize.DEFINITION.TITLE_MENU.endlist_button_on;
            string text = GameInitialize.DEFINITION.TITLE_MENU.endlist_button_text;
            int endlistButtonSizeX = GameInitialize.DEFINITION.TITLE_MENU.endlist_button_sizeX;
            int endlistButtonSizeY = GameInitialize.DEFINITION.TITLE_MENU.endlist_button_sizeY;
            if (!string.IsNullOrEmpty(endlistButtonOffImage))
            {
                Button buttonEndlist = Game.NewButtonSlice(
                    positionX, positionY, endlistButtonOffImage, false, orderValue,
                    new Vector2(endlistButtonSizeX, endlistButtonSizeY));

                buttonEndlist.OnClicked = new Action(() =>
                {
                    // EndlistSceneBase.LastIndex is reset to 0 before each entry from the title,
                    // so the end list does not keep an index left over from a previous visit.
                    EndlistSceneBase.LastIndex = 0;
                    Game.ChangeScene(GameInitialize.ENDLIST_SCENE_NAME);
                    firstFocus = "ENDLIST";
                });

                if (!string.IsNullOrEmpty(endlistButtonOnImage))
                {
                    buttonEndlist.SetPressedImage(endlistButtonOnImage, false);
                    SpriteBase endlistButtonOn = Game.NewSpriteSlice(
                        positionX, positionY, endlistButtonOnImage,
                        orderValue + 1,
                        new Vector2(endlistButtonSizeX, endlistButtonSizeY));
                    buttonEndlist.SetSelectedObject(endlistButtonOn.gameObject);
                    //iTweenを使って、Imageオブジェクトのalpha値を
                    //0から255に1秒ごとに変化させる
                    iTween.ColorTo(endlistButtonOn.gameObject, iTween.Hash(
                        "a", 0f,
                        "time", 1f,
                        "loopType", "pingpong"
                        )
                    );
                }
                buttonList.Add("ENDLIST", buttonEndlist);
                if (!string.IsNullOrEmpty(text))
                {
                    SpriteBase endlistText = Game.NewSprite(positionX, positionY, text, orderValue + 2);
                    endlistText.transform.SetParent(buttonEndlist.transform);
                    endlistText.transform.localPosition = new Vector3(0, 0, endlistText.transform.localPosition.z);
                }
            }
        }

        //エキストラボタン
        if (titleMenuList.Contains("EXTRA"))
        {
            int positionX = GameInitialize.DEFINITION.TITLE_MENU.extra_button_posX;
            int positionY = GameInitialize.DEFINITION.TITLE_MENU.extra_button_posY;
            string extraButtonOffImage = GameInitialize.DEFINITION.TITLE_MENU.extra_button_off;
            string extraButtonOnImage = GameInitialize.DEFINITION.TITLE_MENU.extra_button_on;
            string text = GameInitialize.DEFINITION.TITLE_MENU.extra_button_text;
            int extraButtonSizeX = GameInitialize.DEFINITION.TITLE_MENU.extra_button_sizeX;
            int extraButtonSizeY = GameInitialize.DEFINITION.TITLE_MENU.extra_button_sizeY;
            if (!string.IsNullOrEmpty(extraButtonOffImage))
            {
                Button buttonExtra = Game.NewButtonSlice(
                    positionX, positionY, extraButtonOffImage, false, orderValue,
                    new Vector2(extraButtonSizeX, extraButtonSizeY));

                buttonExtra.OnClicked = new Action(() =>
                {
                    // Before the extra scene opens, its own static firstFocus is set to "GALLERY".
                    // This scene is opened in Smooth mode, unlike the other scene changes in this
                    // class.
                    Ihanashi_ExtraScene.firstFocus = "GALLERY";
                    Game.ChangeScene(GameInitialize.EXTRA_SCENE_NAME, Game.SceneMode.Smooth);
                    firstFocus = "EXTRA";
                });

                if (!string.IsNullOrEmpty(extraButtonOnImage))
                {
                    buttonExtra.SetPressedImage(extraButtonOnImage, false);
                    SpriteBase extraButtonOn = Game.NewSpriteSlice(
                        positionX, positionY, extraButtonOnImage,
                        orderValue + 1,
                        new Vector2(extraButtonSizeX, extraButtonSizeY));
                    buttonExtra.SetSelectedObject(extraButtonOn.gameObject);
                    //iTweenを使って、Imageオブジェクトのalpha値を
                    //0から255に1秒ごとに変化させる
                    iTween.ColorTo(extraButtonOn.gameObject, iTween.Hash(
                        "a", 0f,
                        "time", 1f,
                        "loopType", "pingpong"
                        )
                    );
                }
                buttonList.Add("EXTRA", buttonExtra);
                if (!string.IsNullOrEmpty(text))
                {
                    SpriteBase extraText = Game.NewSprite(positionX, positionY, text, orderValue + 2);
                    extraText.transform.SetParent(buttonExtra.transform);
                    extraText.transform.localPosition = new Vector3(0, 0, extraText.transform.localPosition.z);
                }
            }
        }

        //選択肢再生ボタン
        if (titleMenuList.Contains("CHART") && GameInitialize.DEFINITION.ADV_SETTING.Chart)
        {
            // chart_map_default is read once during SceneStart and captured by the click handler.
            // A later change to the setting is not seen by this button until SceneStart runs
            // again.
            string chart_map_default = GameInitialize.DEFINITION.CHART_SETTING.chart_map_default;
            int positionX = GameInitialize.DEFINITION.TITLE_MENU.chart_button_posX;
            int positionY = GameInitialize.DEFINITION.TITLE_MENU.chart_button_posY;
            string chartButtonOffImage = GameInitialize.DEFINITION.TITLE_MENU.chart_button_off;
            string chartButtonOnImage = GameInitialize.DEFINITION.TITLE_MENU.chart_button_on;
            string text = GameInitialize.DEFINITION.TITLE_MENU.chart_button_text;
            int chartButtonSizeX = GameInitialize.DEFINITION.TITLE_MENU.chart_button_sizeX;
            int chartButtonSizeY = GameInitialize.DEFINITION.TITLE_MENU.chart_button_sizeY;
            if (!string.IsNullOrEmpty(chartButtonOffImage))
            {
                Button buttonChart = Game.NewButtonSlice(
                    positionX, positionY, chartButtonOffImage, false, orderValue,
                    new Vector2(chartButtonSizeX, chartButtonSizeY));

                buttonChart.OnClicked = new Action(() =>
                {
                    // The chart scene is opened additively through its own helper, with the two
                    // numeric arguments fixed at 1 and 1.
                    ChartScene.OpenChartScene(chart_map_default, 1, 1, Game.SceneMode.Additive);
                    firstFocus = "CHART";
                });

                if (!string.IsNullOrEmpty(chartButtonOnImage))
                {
                    buttonChart.SetPressedImage(chartButtonOnImage, false);
                    SpriteBase chartButtonOn = Game.NewSpriteSlice(
                        positionX, positionY, chartButtonOnImage,
                        orderValue + 1,
                        new Vector2(chartButtonSizeX, chartButtonSizeY));
                    buttonChart.SetSelectedObject(chartButtonOn.gameObject);
                    //iTweenを使って、Imageオブジェクトのalpha値を
                    //0から255に1秒ごとに変化させる
                    iTween.ColorTo(chartButtonOn.gameObject, iTween.Hash(
                        "a", 0f,
                        "time", 1f,
                        "loopType", "pingpong"
                        )
                    );
                }
                buttonList.Add("CHART", buttonChart);
                if (!string.IsNullOrEmpty(text))
                {
                    SpriteBase chartText = Game.NewSprite(positionX, positionY, text, orderValue + 2);
                    chartText.transform.SetParent(buttonChart.transform);
                    chartText.transform.localPosition = new Vector3(0, 0, chartText.transform.localPosition.z);
                }
            }
        }

        //エピソードボタン
        if (titleMenuList.Contains("EPISODE"))
        {
            // The episode button needs both episode_script and episode_label to be non-empty, in
            // addition to its listing and its normal image. Both strings are captured by the
            // handler and passed to StartMain on click.
            string script = GameInitialize.DEFINITION.TITLE_MENU.episode_script;
            string label = GameInitialize.DEFINITION.TITLE_MENU.episode_label;
            if (!string.IsNullOrEmpty(script) && !string.IsNullOrEmpty(label))
            {
                int positionX = GameInitialize.DEFINITION.TITLE_MENU.episode_button_posX;
                int positionY = GameInitialize.DEFINITION.TITLE_MENU.episode_button_posY;
                string episodeButtonOffImage = GameInitialize.DEFINITION.TITLE_MENU.episode_button_off;
                string episodeButtonOnImage = GameInitialize.DEFINITION.TITLE_MENU.episode_button_on;
                string text = GameInitialize.DEFINITION.TITLE_MENU.episode_button_text;
                int episodeButtonSizeX = GameInitialize.DEFINITION.TITLE_MENU.episode_button_sizeX;
                int episodeButtonSizeY = GameInitialize.DEFINITION.TITLE_MENU.episode_button_sizeY;
                if (!string.IsNullOrEmpty(episodeButtonOffImage))
                {
                    Button buttonEpisode = Game.NewButtonSlice(
                        positionX, positionY, episodeButtonOffImage, false, orderValue,
                        new Vector2(episodeButtonSizeX, episodeButtonSizeY));

                    buttonEpisode.OnClicked = new Action(() =>
                    {
                        MainScene.StartMain(script, label);
                        firstFocus = "EPISODE";
                    });

                    if (!string.IsNullOrEmpty(episodeButtonOnImage))
                    {
                        buttonEpisode.SetPressedImage(episodeButtonOnImage, false);
                        SpriteBase episodeButtonOn = Game.NewSpriteSlice(
                            positionX, positionY, episodeButtonOnImage,
                            orderValue + 1,
                            new Vector2(episodeButtonSizeX, episodeButtonSizeY));
                        buttonEpisode.SetSelectedObject(episodeButtonOn.gameObject);
                        //iTweenを使って、Imageオブジェクトのalpha値を
                        //0から255に1秒ごとに変化させる
                        iTween.ColorTo(episodeButtonOn.gameObject, iTween.Hash(
                            "a", 0f,
                            "time", 1f,
                            "loopType", "pingpong"
                            )
                        );
                    }
                    buttonList.Add("EPISODE", buttonEpisode);
                    if (!string.IsNullOrEmpty(text))
                    {
                        SpriteBase episodeText = Game.NewSprite(positionX, positionY, text, orderValue + 2);
                        episodeText.transform.SetParent(buttonEpisode.transform);
                        episodeText.transform.localPosition = new Vector3(0, 0, episodeText.transform.localPosition.z);
                    }
                }
            }
        }

        //TIPSボタン
        if (titleMenuList.Contains("TIPS") && GameInitialize.DEFINITION.ADV_SETTING.Tips)
        {
            // The tips button additionally requires ADV_SETTING.Tips to be true.
            int positionX = GameInitialize.DEFINITION.TITLE_MENU.tips_button_posX;
            int positionY = GameInitialize.DEFINITION.TITLE_MENU.tips_button_posY;
            string tipsButtonOffImage = GameInitialize.DEFINITION.TITLE_MENU.tips_button_off;
            string tipsButtonOnImage = GameInitialize.DEFINITION.TITLE_MENU.tips_button_on;
            string text = GameInitialize.DEFINITION.TITLE_MENU.tips_button_text;
            int tipsButtonSizeX = GameInitialize.DEFINITION.TITLE_MENU.tips_button_sizeX;
            int tipsButtonSizeY = GameInitialize.DEFINITION.TITLE_MENU.tips_button_sizeY;
            if (!string.IsNullOrEmpty(tipsButtonOffImage))
            {
                Button buttonTips = Game.NewButtonSlice(
                    positionX, positionY, tipsButtonOffImage, false, orderValue,
                    new Vector2(tipsButtonSizeX, tipsButtonSizeY));

                buttonTips.OnClicked = new Action(() =>
                {
                    // The word scene opens on its Note data, and TIPS is remembered as the focus
                    // target.
                    WordScene.OpenWordScene(WordScene.WordData.Note);
                    firstFocus = "TIPS";
                });

                if (!string.IsNullOrEmpty(tipsButtonOnImage))
                {
                    buttonTips.SetPressedImage(tipsButtonOnImage, false);
                    SpriteBase tipsButtonOn = Game.NewSpriteSlice(
                        positionX, positionY, tipsButtonOnImage,
                        orderValue + 1,
                        new Vector2(tipsButtonSizeX, tipsButtonSizeY));
                    buttonTips.SetSelectedObject(tipsButtonOn.gameObject);
                    //iTweenを使って、Imageオブジェクトのalpha値を
                    //0から255に1秒ごとに変化させる
                    iTween.ColorTo(tipsButtonOn.gameObject, iTween.Hash(
                        "a", 0f,
                        "time", 1f,
                        "loopType", "pingpong"
                        )
                    );
                }
                buttonList.Add("TIPS", buttonTips);
                if (!string.IsNullOrEmpty(text))
                {
                    SpriteBase tipsText = Game.NewSprite(positionX, positionY, text, orderValue + 2);
                    tipsText.transform.SetParent(buttonTips.transform);
                    tipsText.transform.localPosition = new Vector3(0, 0, tipsText.transform.localPosition.z);
                }
            }
        }

        //ExitGameボタン
        if (titleMenuList.Contains("EXIT"))
        {
            int positionX = GameInitialize.DEFINITION.TITLE_MENU.exit_button_posX;
            int positionY = GameInitialize.DEFINITION.TITLE_MENU.exit_button_posY;
            string exitButtonOffImage = GameInitialize.DEFINITION.TITLE_MENU.exit_button_off;
            string exitButtonOnImage = GameInitialize.DEFINITION.TITLE_MENU.exit_button_on;
            string text = GameInitialize.DEFINITION.TITLE_MENU.exit_button_text;
            int exitButtonSizeX = GameInitialize.DEFINITION.TITLE_MENU.exit_button_sizeX;
            int exitButtonSizeY = GameInitialize.DEFINITION.TITLE_MENU.exit_button_sizeY;
            if (!string.IsNullOrEmpty(exitButtonOffImage))
            {
                Button buttonExit = Game.NewButtonSlice(
                    positionX, positionY, exitButtonOffImage, false, orderValue,
                    new Vector2(exitButtonSizeX, exitButtonSizeY));

                buttonExit.OnClicked = new Action(() =>
                {
                    // The exit button does not set firstFocus. It only opens the quit confirmation
                    // built in End.
                    End();
                });

                if (!string.IsNullOrEmpty(exitButtonOnImage))
                {
                    buttonExit.SetPressedImage(exitButtonOnImage, false);
                    SpriteBase exitButtonOn = Game.NewSpriteSlice(
                        positionX, positionY, exitButtonOnImage,
                        orderValue + 1,
                        new Vector2(exitButtonSizeX, exitButtonSizeY));
                    buttonExit.SetSelectedObject(exitButtonOn.gameObject);
                    //iTweenを使って、Imageオブジェクトのalpha値を
                    //0から255に1秒ごとに変化させる
                    iTween.ColorTo(exitButtonOn.gameObject, iTween.Hash(
                        "a", 0f,
                        "time", 1f,
                        "loopType", "pingpong"
                        )
                    );
                }
                buttonList.Add("EXIT", buttonExit);
                if (!string.IsNullOrEmpty(text))
                {
                    SpriteBase exitText = Game.NewSprite(positionX, positionY, text, orderValue + 2);
                    exitText.transform.SetParent(buttonExit.transform);
                    exitText.transform.localPosition = new Vector3(0, 0, exitText.transform.localPosition.z);
                }
            }
        }

        //ライセンスの追加
        string license = GameInitialize.DEFINITION.TITLE_MENU.license;
        int licensePosX = GameInitialize.DEFINITION.TITLE_MENU.license_posX;
        int licensePosY = GameInitialize.DEFINITION.TITLE_MENU.license_posY;
        // The license image is optional. When its name is empty, nothing is drawn and its position
        // settings go unused.
        if (!string.IsNullOrEmpty(license))
        {
            Game.NewSprite(licensePosX, licensePosY, license, orderValue);
        }

        //コントローラー設定
        if (buttonList.ContainsKey("START") && buttonList.ContainsKey("CONTINUE"))
        {
            // Links form a small grid: START, CONTINUE and CHART in a top row; GALLERY below
            // START; OPTION below CONTINUE; EPISODE below GALLERY. Each link is set only when both
            // buttons exist. For example, without CONTINUE, START gets no Right target. ENDLIST,
            // EXTRA, TIPS and EXIT receive no links in this method.
            buttonList["START"].Right = buttonList["CONTINUE"].gameObject;
            buttonList["CONTINUE"].Left = buttonList["START"].gameObject;
        }
        if (buttonList.ContainsKey("CONTINUE") && buttonList.ContainsKey("CHART"))
        {
            buttonList["CONTINUE"].Right = buttonList["CHART"].gameObject;
            buttonList["CHART"].Left = buttonList["CONTINUE"].gameObject;
        }
        if (buttonList.ContainsKey("START") && buttonList.ContainsKey("GALLERY"))
        {
            buttonList["START"].Down = buttonList["GALLERY"].gameObject;
            buttonList["GALLERY"].Up = buttonList["START"].gameObject;
        }
        if (buttonList.ContainsKey("CONTINUE") && buttonList.ContainsKey("OPTION"))
        {
            buttonList["CONTINUE"].Down = buttonList["OPTION"].gameObject;
            buttonList["OPTION"].Up = buttonList["CONTINUE"].gameObject;
        }
        if (buttonList.ContainsKey("CHART") && buttonList.ContainsKey("OPTION"))
        {
            // This link is one-directional: Down from CHART leads to OPTION, but OPTION's Up stays
            // CONTINUE when that button exists.
            buttonList["CHART"].Down = buttonList["OPTION"].gameObject;
        }
        if (buttonList.ContainsKey("GALLERY") && buttonList.ContainsKey("OPTION"))
        {
            buttonList["GALLERY"].Right = buttonList["OPTION"].gameObject;
            buttonList["OPTION"].Left = buttonList["GALLERY"].gameObject;
        }
        if (buttonList.ContainsKey("GALLERY") && buttonList.ContainsKey("EPISODE"))
        {
            buttonList["GALLERY"].Down = buttonList["EPISODE"].gameObject;
            buttonList["EPISODE"].Up = buttonList["GALLERY"].gameObject;
        }
        if (buttonList.ContainsKey("OPTION") && buttonList.ContainsKey("EPISODE"))
        {
            // This is also one-directional: OPTION moves down to EPISODE, while EPISODE's Up
            // points to GALLERY when GALLERY exists.
            buttonList["OPTION"].Down = buttonList["EPISODE"].gameObject;
        }

        if (buttonList.ContainsKey("START"))
        {
            // The first key target is set only when a START button was created. Otherwise this
            // method leaves FirstTarget untouched.
            key.FirstTarget = buttonList["START"].gameObject;
        }
    }

    bool CheckIndexOpen()
    {
        // Returns true when any line of def/indexdef has a first CSV column that parses as an
        // integer whose global flag is set. It returns false when no line qualifies or the text
        // has no lines.
        var lines = Script.LoadTextAndSplit("def/indexdef");
        foreach (var line in lines)
        {
            var columns = Script.SplitCSV(line);
            int flagNumber = -1;
            // Lines whose first column is not an integer are skipped. The initial -1 is only a
            // placeholder that TryParse overwrites.
            if (int.TryParse(columns[0], out flagNumber))
            {
                // The search stops at the first set flag, so later lines are not read once a match
                // is found.
                if (SaveData.GetFlag(FlagType.Global, flagNumber)) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// シーンが開かれる直前に呼ばれる。
    /// </summary>
    public override void SceneActivate()
    {
        // The base activation runs before the focus choice and the BGM start.
        base.SceneActivate();

        // firstFocus is empty only until a click handler records a name. With no name recorded, an
        // active save slot selects CONTINUE, and otherwise START is selected. If a save exists but
        // CONTINUE was not created, setFocus("CONTINUE") finds no key and the cursor is left
        // unchanged. firstFocus still stays "CONTINUE" for later activations.
        if (string.IsNullOrEmpty(firstFocus))
        {
            if (SaveData.IsActiveAnySlot()) firstFocus = "CONTINUE"; //セーブデータがあるなら、コンティニューが一番最初
            else firstFocus = "START"; //セーブデータがないならスタートが一番最初
        }

        if (!string.IsNullOrEmpty(firstFocus)) setFocus(firstFocus);
        // The title BGM is started on every activation, using the title_menu entry of the BGM
        // settings.
        SoundController.PlayBGM(GameInitialize.DEFINITION.BGM.title_menu, 1f);
    }

    /// <summary>
    /// フォーカスを変更する
    /// </summary>
    /// <param name="buttonName"></param>
    public void setFocus(string buttonName)
    {
        // Names with no entry in buttonList, including the empty string, are ignored, so callers
        // may pass any name without checking it first.
        if (buttonList.ContainsKey(buttonName))
        {
            key.SetCursor(buttonList[buttonName].gameObject, false, false);
        }
    }

    /// <summary>
    /// ゲームを終了する
    /// </summary>
    void End()
    {
        // The current enabled state of key input is saved before input is disabled. This lets the
        // dialog's removal restore exactly that state instead of forcing input back on.
        bool lastFlag = key.Enabled;
        key.Enabled = false;
        Dialog dialog = Dialog.NewDialog(Localize.StringData.DIALOG_QUIT_GAME);
        dialog.OnYes = new Action(() =>
        {
            // Application.Quit is called with exit code 0.
            Application.Quit(0);
        });
        dialog.OnRemove = new Action(() =>
        {
            // Restores the enabled state saved at the start of End, so input stays off after the
            // dialog if it was already off before.
            key.Enabled = lastFlag;
        });
    }
}
