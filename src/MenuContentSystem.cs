/*
 * Builds the system options page as a vertical list of rows, with headers, sliders, two-choice
 * selects, a four-choice resolution select and two action buttons, stacked 40 units apart downward
 * from y 280. Each row's change callback writes into SaveData.Common or the screen resolution and
 * then calls UpdateElements. Each row's OnUpdate reads the stored value back, so the display
 * always follows the saved state. After building, the rows are chained up and down in the order
 * they sit in elements, and the back button saves common data before leaving. Update watches
 * Screen.fullScreen so the page refreshes when fullscreen mode changes outside the menu.
 */
using System;
using UnityEngine;

internal class MenuContentSystem : MenuContentBase
{
    /// <summary>
    /// Last fullscreen state seen by Update. It starts false, so a game already in fullscreen
    /// triggers one refresh on the first frame.
    /// </summary>
    bool FullScreen = false;

    public override void Create(CustomMenuSceneBase parentScene, int priority)
    {
        base.Create(parentScene, priority);
        contentType = MenuType.SYSTEM;

        // Replaces the back button's action: common save data is written first, and the scene
        // returns only in the save's completion callback.
        parentScene.BackButton.OnClicked = () =>
        {
            SaveData.SaveCommon(() => { Game.ReturnScene(); });
        };

        // 項目
        float element_posY = 280;
        // A row's y is 280 − 40 × posY_offset, and the offset is incremented after every row,
        // headers included. For example, the first header is at 280, text speed at 240 and auto
        // speed at 200.
        int posY_offset = 0; // オフセット値
        int posY_offset_Value = 40;

        CreateSeparate(-50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_TEXT);
        posY_offset++;
        // Only the text speed slider receives this maximum; the auto speed slider uses the
        // overload without one.
        int valueMax = 5;
        MenuContentElementSlider element_textspeed = CreateElementSlider(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_TEXT_SPEED, "", Localize.StringData.OPTION_ELEMENT_SLOW, Localize.StringData.OPTION_ELEMENT_FAST, valueMax,
        new Action<float>((value) =>
        {
            // The slider value is inverted before saving, so the right end stores 0. For example,
            // 0.8 saves 0.2, and OnUpdate inverts it again to show 0.8.
            SaveData.Common.MessageSpeed = 1.0f - value;
            UpdateElements();
        }));
        element_textspeed.OnUpdate = () => { element_textspeed.SetValue(1.0f - SaveData.Common.MessageSpeed); };
        posY_offset++;

        MenuContentElementSlider element_autotext = CreateElementSlider(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_TEXT_AUTO, "", Localize.StringData.OPTION_ELEMENT_SLOW, Localize.StringData.OPTION_ELEMENT_FAST,
        new Action<float>((value) =>
        {
            // Same inversion as text speed, applied to AutoSpeed.
            SaveData.Common.AutoSpeed = 1.0f - value;
            UpdateElements();
        }));
        element_autotext.OnUpdate = () => { element_autotext.SetValue(1.0f - SaveData.Common.AutoSpeed); };
        posY_offset++;

        MenuContentElementONOFF element_skip = CreateElementSelect(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_TEXT_SKIP, "", Localize.StringData.OPTION_ELEMENT_SKIP_ALL, Localize.StringData.OPTION_ELEMENT_SKIP_DEFAULT,
        new Action<bool>((AllSkip) =>
        {
            // The chosen boolean is stored as-is; the OnUpdate below feeds the saved flag back
            // into the select.
            SaveData.Common.AllSkip = AllSkip;
            UpdateElements();
        }));
        element_skip.OnUpdate = () => { element_skip.SetValue(SaveData.Common.AllSkip); };
        posY_offset++;

        MenuContentElementONOFF element_voicetype = CreateElementSelect(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_TEXT_TYPE1, "", Localize.StringData.OPTION_ELEMENT_TEXT_TYPE1_KEEP, Localize.StringData.OPTION_ELEMENT_TEXT_TYPE1_STOP,
        new Action<bool>((keepVoice) =>
        {
            SaveData.Common.keepVoice = keepVoice;
            UpdateElements();
        }));
        element_voicetype.OnUpdate = () => { element_voicetype.SetValue(SaveData.Common.keepVoice); };
        posY_offset++;

        MenuContentElementONOFF element_autocancel = CreateElementSelect(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_TEXT_TYPE2, "", Localize.StringData.OPTION_ELEMENT_TEXT_TYPE2_CANCEL, Localize.StringData.OPTION_ELEMENT_TEXT_TYPE2_KEEP,
        new Action<bool>((AutoCancel) =>
        {
            SaveData.Common.AutoCancel = AutoCancel;
            UpdateElements();
        }));
        element_autocancel.OnUpdate = () => { element_autocancel.SetValue(SaveData.Common.AutoCancel); };
        posY_offset++;

        CreateSeparate(-50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_VIEW);
        posY_offset++;
        MenuContentElementSlider element_textbox = CreateElementSlider(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_VIEW_TEXTBOX, "", Localize.StringData.OPTION_ELEMENT_THIN, Localize.StringData.OPTION_ELEMENT_DARK,
        new Action<float>((value) =>
        {
            // Opacity is stored directly, without inversion.
            SaveData.Common.Opacity = value;
            UpdateElements();
        }));
        element_textbox.OnUpdate = () => { element_textbox.SetValue(SaveData.Common.Opacity); };
        posY_offset++;

        MenuContentElementONOFF element_fonttype = CreateElementSelect(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_VIEW_OUTLINE, "", Localize.StringData.OPTION_ELEMENT_OUTLINE, Localize.StringData.OPTION_ELEMENT_SHADOW,
        new Action<bool>((TextOutline) =>
        {
            SaveData.Common.TextOutline = TextOutline;
            UpdateElements();
        }));
        element_fonttype.OnUpdate = () => { element_fonttype.SetValue(SaveData.Common.TextOutline); };
        posY_offset++;

        MenuContentElementONOFF element_hide = CreateElementSelect(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_VIEW_HIDE_BUTTON, "", Localize.StringData.OPTION_ELEMENT_ON, Localize.StringData.OPTION_ELEMENT_OFF,
        new Action<bool>((ButtonHide) =>
        {
            SaveData.Common.ButtonHide = ButtonHide;
            UpdateElements();
        }));
        element_hide.OnUpdate = () => { element_hide.SetValue(SaveData.Common.ButtonHide); };
        posY_offset++;

        MenuContentElementONOFF element_keyassign = CreateElementSelect(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_VIEW_KEYASSIGN, "", Localize.StringData.OPTION_ELEMENT_ON, Localize.StringData.OPTION_ELEMENT_OFF,
        new Action<bool>((KeyAssign) =>
        {
            SaveData.Common.KeyAssign = KeyAssign;
            UpdateElements();
        }));
        element_keyassign.OnUpdate = () => { element_keyassign.SetValue(SaveData.Common.KeyAssign); };
        posY_offset++;

        MenuContentElementSelect element_fullscreen = CreateElementSelectC(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_VIEW_FULLSCREEN, "", new string[] { Localize.StringData.OPTION_ELEMENT_FULLSCREEN, Localize.StringData.OPTION_ELEMENT_WINDOW_HD, Localize.StringData.OPTION_ELEMENT_WINDOW_FHD, Localize.StringData.OPTION_ELEMENT_WINDOW_4K },
        new Action<int>((resolution) =>
        {
            // Index 0 switches to fullscreen at the size given by GameInitialize.InitialResolution
            // and leaves the saved window size untouched. If that value matches none of the three
            // cases, the resolution is not changed. Indices 1 to 3 save a window size and apply it
            // in windowed mode.
            switch (resolution)
            {
                case 0:
                    switch (GameInitialize.InitialResolution)
                    {
                        case MyResolutionSystem.MyResolution.res4K:Screen.SetResolution(3840, 2160, true); break;
                        case MyResolutionSystem.MyResolution.resFHD:Screen.SetResolution(1920, 1080, true); break;
                        case MyResolutionSystem.MyResolution.resHD:Screen.SetResolution(1280, 720, true); break;
                    }
                    break;
                case 1:
                    SaveData.Common.displayWidth = 1280;
                    SaveData.Common.displayHeight = 720;
                    Screen.SetResolution(SaveData.Common.displayWidth, SaveData.Common.displayHeight, false);
                    break;
                case 2:
                    SaveData.Common.displayWidth = 1920;
                    SaveData.Common.displayHeight = 1080;
                    Screen.SetResolution(SaveData.Common.displayWidth, SaveData.Common.displayHeight, false);
                    break;
                case 3:
                    SaveData.Common.displayWidth = 3840;
                    SaveData.Common.displayHeight = 2160;
                    Screen.SetResolution(SaveData.Common.displayWidth, SaveData.Common.displayHeight, false);
                    break;
            }
            UpdateElements();
        }));
        // The reverse mapping reports 0 whenever the screen is fullscreen. Otherwise a width of
        // 1280 gives 1, 1920 gives 2 and any other width gives 3. For example, a 1920-wide window
        // shows index 2.
        element_fullscreen.OnUpdate = () => { element_fullscreen.SetValue(Screen.fullScreen ? 0 : (SaveData.Common.displayWidth == 1280) ? 1 : (SaveData.Common.displayWidth == 1920) ? 2 : 3); };
        posY_offset++;

        CreateSeparate(-50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_GENERAL);
        posY_offset++;
        // Both general buttons open a confirmation dialog rather than acting at once.
        CreateElementButton(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_DELETE, "", Localize.StringData.OPTION_ELEMENT_SUBMIT,
        new System.Action(() => { Clear(parentScene); }));
        posY_offset++;

        CreateElementButton(50, element_posY - posY_offset_Value * posY_offset, priority, Localize.StringData.OPTION_SYSTEM_RESET, "", Localize.StringData.OPTION_ELEMENT_SUBMIT,
        new System.Action(() => { ResetOption(parentScene); }));
        posY_offset++;

        // Each element is linked to its predecessor, so the first element's Up and the last
        // element's Down keep their earlier values. With three elements, 0↔1 and 1↔2 are linked.
        for (var i = 0; i < elements.Count; i++)
        {
            if (i > 0)
            {
                elements[i - 1].DownElement = elements[i];
                elements[i].UpElement = elements[i - 1];
            }
        }
        firstElement = element_textspeed;

        // Applies the menu's current alpha to everything just created.
        UpdateAlpha();
    }

    void Clear(CustomMenuSceneBase parentScene)
    {
        Dialog dialog = Dialog.NewDialog(Localize.StringData.DIALOG_SAVE_DELETE, Localize.StringData.DIALOG_BUTTON_DELETE);
        // Scene key input is turned off while the dialog is open and restored in OnRemove.
        parentScene.key.Enabled = false;
        dialog.OnYes = () =>
        {
            // Global key lock is held from the confirmation until the asynchronous delete
            // completes. Music is then stopped and the title scene loaded.
            KeyInput.AllLock = true;
            Game.ShowToast(Localize.StringData.TOAST_SAVE_DELETE);

            SaveData.DeleteAllData(() =>
            {
                KeyInput.AllLock = false;
                SoundController.StopBGM();
                SoundController.StopME();
                Game.ChangeScene("TitleSubScene", Game.SceneMode.Single);// -。*タイトルメニューID
            });
        };
        dialog.OnRemove = () => { parentScene.key.Enabled = true; };
    }

    void ResetOption(CustomMenuSceneBase parentScene)
    {
        Dialog dialog = Dialog.NewDialog(Localize.StringData.DIALOG_OPTION_RESET, Localize.StringData.DIALOG_BUTTON_SUBMIT);
        parentScene.key.Enabled = false;
        dialog.OnYes = () =>
        {
            // After the reset, both volumes are set with −1 and UpdateElements redraws every row
            // from the reset values.
            SaveData.Common.ResetOption();
            SoundController.SetVolumeBGM(-1);
            SoundController.SetVolumeME(-1);
            UpdateElements();
            Game.ShowToast(Localize.StringData.TOAST_OPTION_RESET);
        };
        dialog.OnRemove = () => { parentScene.key.Enabled = true; };
    }


    protected override void Update()
    {
        base.Update();
        // Refreshes only on a change in fullscreen state, so rows are not redrawn every frame.
        if (FullScreen != Screen.fullScreen)
        {
            FullScreen = Screen.fullScreen;
            UpdateElements();
        }
    }

}
