/*
 * Base for menu scenes whose look comes from the CUSTOM_MENU_SETTING definitions, which subclasses
 * may override through the virtual properties. SceneStart draws the backgrounds and extra images,
 * adds a back button that saves common data before returning, builds the header under a root
 * SceneObject, and routes input keys to customMenuManager. A subclass must then call
 * CreateOptionMenu after SceneStart, because it parents the manager to SceneObject and the key
 * handlers call the manager. The manager calls back SetHeaderTitleImage through UpdateHeader to
 * swap the header picture and guide text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CustomMenuSceneBase : SceneBase
{
    /// <summary>
    /// Overwritten with 11 by CreateHeader in SceneStart, so header title sprites get priority 12.
    /// </summary>
    private int priorityHeader = 21;

    protected virtual string background => GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background;
    protected virtual string background01 => GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background01;
    protected virtual string background02 => GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background02;
    protected virtual string background03 => GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.background03;

    protected virtual int header_title_posX{ get{ return GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.header_title_posX; } }
    protected virtual int header_title_posY{ get{ return GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.header_title_posY; } }

    public Button BackButton;

    protected virtual int back_posX{ get{ return GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.back_posX; } }
    protected virtual int back_posY{ get{ return GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.back_posY; } }

    protected virtual string etc_visual01{ get{ return GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.etc_visual01; } }
    protected virtual string etc_visual02{ get{ return GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.etc_visual02; } }
    protected virtual string etc_visual03{ get{ return GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.etc_visual03; } }

    public CustomMenuManager customMenuManager;

    private GameObject SceneObject;
    private SpriteBase HeaderTitle;
    private TextMesh HeaderGuideText;

    private MenuType firstFocus;


    /// <summary>
    /// Buttons shown in the header guide text, each mapped to a letter by GetButtonText.
    /// </summary>
    private enum GuideKey
    {
        Submit,
        Cancel,
        Menu,
        Option,
        L1,
        R1
    }

    protected override void SceneStart()
    {
        // Runs first so that SetKeyInput, called at the end, sets the key handlers last.
        base.SceneStart();

        // Each background is optional: an empty or null setting draws nothing, and the four layers
        // use priorities 0 to 3.
        if (!string.IsNullOrEmpty(background))
            Game.NewSprite(0, 0, background);
        if (!string.IsNullOrEmpty(background01))
            Game.NewSprite(0, 0, background01, 1);
        if (!string.IsNullOrEmpty(background02))
            Game.NewSprite(0, 0, background02, 2);
        if (!string.IsNullOrEmpty(background03))
            Game.NewSprite(0, 0, background03, 3);

        CreateImage(etc_visual01, 10);
        CreateImage(etc_visual02, 10);
        CreateImage(etc_visual03, 10);

        BackButton = Game.BackButton(back_posX, back_posY, 100);
        BackButton.OnClicked = () =>
        {
            SaveData.SaveCommon(() =>
            {
                Game.ReturnScene();
            });
        };
        // With the back button set as the cancel shortcut, the cancel handler in SetKeyInput does
        // not forward Escape to the menu unless a subclass clears ShortcutCancel.
        key.ShortcutCancel = BackButton;

        SceneObject = Game.NewGameObject();
        SceneObject.name = "SceneObject";

        CreateHeader(11);

        SetKeyInput();
    }

    protected void CreateOptionMenu(CustomMenuSceneBase parentScene, params MenuType[] menuTypes)
    {
        CreateOptionMenu(parentScene, new List<MenuType>(menuTypes), new List<MenuType>());
    }

    protected void CreateOptionMenu(CustomMenuSceneBase parentScene, MenuType[] menuTypes, MenuType[] disableType)
    {
        CreateOptionMenu(parentScene, new List<MenuType>(menuTypes), new List<MenuType>(disableType));
    }

    /// <summary>
    /// Builds the menu manager under SceneObject and applies the focus stored by SetFirstFocus.
    /// SetFirstFocus must be called before this for that focus to be used on creation. Types in
    /// disableType are handed to the manager together with the full list.
    /// </summary>
    protected void CreateOptionMenu(CustomMenuSceneBase parentScene, List<MenuType> menuTypes, List<MenuType> disableType)
    {
        customMenuManager = Game.NewGameObject().AddComponent<CustomMenuManager>();
        customMenuManager.name = "CustomMenuManager";
        customMenuManager.transform.SetParent(SceneObject.transform);
        customMenuManager.Create(parentScene, menuTypes, disableType);
        // Lets the manager refresh the header whenever the selected menu changes.
        customMenuManager.UpdateHeader = SetHeaderTitleImage;
        customMenuManager.Select(firstFocus, false);
    }

    /// <summary>
    /// Stores the focus for a later CreateOptionMenu. If the manager already exists, it also
    /// applies the focus to it at once.
    /// </summary>
    protected void SetFirstFocus(MenuType firstFocus)
    {
        this.firstFocus = firstFocus;

        if (customMenuManager != null)
            customMenuManager.SelectFirstElement(firstFocus, false);
    }

    /// <summary>
    /// The header root sits 360 units above SceneObject and holds a 1280x100 sliced frame with
    /// 16-unit side borders. The title sprite and the guide text are drawn one priority above the
    /// frame.
    /// </summary>
    private void CreateHeader(int priority)
    {
        priorityHeader = priority;
        var header = Game.NewGameObject();
        header.name = "Header";
        header.transform.SetParent(SceneObject.transform);
        header.transform.localPosition = Vector3.up * 360.0f;

        var headerFrame = Game.NewSpriteSlice(0, 0, "hedbg01", priority, new Vector2(1280, 100), new Vector4(16, 0, 16, 0), SpriteDrawMode.Sliced);
        headerFrame.transform.SetParent(header.transform);

        // Starts with no image and is replaced by SetHeaderContents once a menu type with a
        // picture is selected.
        HeaderTitle = Game.NewSprite(30, 10, "", priority + 1);
        HeaderTitle.transform.SetParent(header.transform);

        HeaderGuideText = Game.CreateText(620, -30, "", Color.black, TextAnchor.MiddleRight, 48, (priority + 1), header.transform);
    }

    /// <summary>
    /// Maps the selected menu to a header picture. SAVE, LOAD, the system group and the gallery
    /// group each get their own image, and MUSIC shares the gallery image and adds a button guide
    /// line. Any other type gives an empty image, which hides the title and clears the guide text.
    /// </summary>
    protected void SetHeaderTitleImage(MenuType selectType)
    {
        string image = "";
        string guideText = "";
        switch (selectType)
        {
            case MenuType.SAVE:
                image = "l01";
                break;
            case MenuType.LOAD:
                image = "l02";
                break;
            case MenuType.SYSTEM:
            case MenuType.SOUND:
            case MenuType.HELP:
                image = "l03";
                break;
            case MenuType.GALLERY:
            case MenuType.SLIDESHOW:
                image = "l04";
                break;
            case MenuType.MUSIC:
                image = "l04";
                guideText = GetGuideText(
                    Localize.StringData.OPTION_MUSIC_GUIDE_SUBMIT,
                    Localize.StringData.OPTION_MUSIC_GUIDE_CANCEL,
                    Localize.StringData.OPTION_MUSIC_GUIDE_MENU,
                    Localize.StringData.OPTION_MUSIC_GUIDE_OPTION,
                    Localize.StringData.OPTION_MUSIC_GUIDE_L1,
                    Localize.StringData.OPTION_MUSIC_GUIDE_R1
                );
                break;
        }

        SetHeaderContents(image, guideText, priorityHeader + 1);
    }

    /// <summary>
    /// Nothing changes while HeaderTitle is null, and that includes the guide text, which is only
    /// updated inside that check.
    /// </summary>
    protected void SetHeaderContents(string image, string guideText, int priority)
    {
        if (HeaderTitle != null)
        {
            if (!string.IsNullOrEmpty(image))
            {
                HeaderTitle.gameObject.SetActive(true);
                // The sprite is rebuilt only when the image name differs, so choosing another menu
                // with the same picture keeps the existing sprite.
                if (!image.Equals(HeaderTitle.ImageName))
                {
                    // The new sprite is placed at the configured title position with the given
                    // priority. It is reparented to the header before the old sprite is destroyed,
                    // so the header always holds one title.
                    var newHeaderTitle = Game.NewSprite(header_title_posX, header_title_posY, image, priority);
                    newHeaderTitle.transform.SetParent(HeaderTitle.transform.parent);
                    Destroy(HeaderTitle.gameObject);
                    HeaderTitle = newHeaderTitle;
                }
            }
            else
            {
                HeaderTitle.gameObject.SetActive(false);
            }

            if (HeaderGuideText != null)
            {
                if (!string.IsNullOrEmpty(guideText))
                {
                    HeaderGuideText.text = guideText;
                }
                else
                {
                    HeaderGuideText.text = "";
                }
            }
        }
    }

    private string GetGuideText(string submit, string cancel, string menu, string option, string L1, string R1)
    {
        var list = new List<string>();

        if (!string.IsNullOrEmpty(submit))
            list.Add(GetButtonText(GuideKey.Submit) + "：" + submit);

        if (!string.IsNullOrEmpty(cancel))
            list.Add(GetButtonText(GuideKey.Cancel) + "：" + cancel);

        if (!string.IsNullOrEmpty(menu))
            list.Add(GetButtonText(GuideKey.Menu) + "：" + menu);

        if (!string.IsNullOrEmpty(option))
            list.Add(GetButtonText(GuideKey.Option) + "：" + option);

        if (!string.IsNullOrEmpty(L1))
            list.Add(GetButtonText(GuideKey.L1) + "：" + L1);

        if (!string.IsNullOrEmpty(R1))
            list.Add(GetButtonText(GuideKey.R1) + "：" + R1);

        return string.Join("\u3000", list.ToArray());
    }

    /// <summary>
    /// The letters shown for each button. A key outside the switch would give an empty string.
    /// </summary>
    private string GetButtonText(GuideKey guideKey)
    {
        string text = "";
        switch (guideKey)
        {
            case GuideKey.Submit:
                text = "A";
                break;

            case GuideKey.Cancel:
                text = "B";
                break;

            case GuideKey.Menu:
                text = "X";
                break;

            case GuideKey.Option:
                text = "Y";
                break;

            case GuideKey.L1:
                text = "L";
                break;

            case GuideKey.R1:
                text = "R";
                break;
        }

        return text;
    }

    /// <summary>
    /// Forwards input to customMenuManager as fixed key codes. Submit is Return, cancel is Escape,
    /// menu is Z, option is C, R1 is S and L1 is A. A key is forwarded only when no shortcut is
    /// assigned for it. These handlers replace any set by base.SceneStart.
    /// </summary>
    private void SetKeyInput()
    {
        key.OnArrowKeyPress = new Action<KeyInput.Direction>(dir =>
        {
            switch (dir)
            {
                case KeyInput.Direction.Up:
                    if (key.ShortcutUp == null) customMenuManager.Key(KeyCode.UpArrow, KeyInput.KeyPhase.Press);
                    break;
                case KeyInput.Direction.Down:
                    if (key.ShortcutDown == null) customMenuManager.Key(KeyCode.DownArrow, KeyInput.KeyPhase.Press);
                    break;
                case KeyInput.Direction.Left:
                    if (key.ShortcutLeft == null) customMenuManager.Key(KeyCode.LeftArrow, KeyInput.KeyPhase.Press);
                    break;
                case KeyInput.Direction.Right:
                    if (key.ShortcutRight == null) customMenuManager.Key(KeyCode.RightArrow, KeyInput.KeyPhase.Press);
                    break;
            }
        });

        // A held arrow is forwarded with KeyPhase.Default, so the manager tells press, hold and
        // release apart by phase rather than by key code.
        key.OnArrowKeyHold = new Action<KeyInput.Direction>(dir =>
        {
            switch (dir)
            {
                case KeyInput.Direction.Up:
                    if (key.ShortcutUp == null) customMenuManager.Key(KeyCode.UpArrow, KeyInput.KeyPhase.Default);
                    break;
                case KeyInput.Direction.Down:
                    if (key.ShortcutDown == null) customMenuManager.Key(KeyCode.DownArrow, KeyInput.KeyPhase.Default);
                    break;
                case KeyInput.Direction.Left:
                    if (key.ShortcutLeft == null) customMenuManager.Key(KeyCode.LeftArrow, KeyInput.KeyPhase.Default);
                    break;
                case KeyInput.Direction.Right:
                    if (key.ShortcutRight == null) customMenuManager.Key(KeyCode.RightArrow, KeyInput.KeyPhase.Default);
                    break;
            }
        });

        key.OnArrowKeyRelease = new Action<KeyInput.Direction>(dir =>
        {
            switch (dir)
            {
                case KeyInput.Direction.Up:
                    if (key.ShortcutUp == null) customMenuManager.Key(KeyCode.UpArrow, KeyInput.KeyPhase.Release);
                    break;
                case KeyInput.Direction.Down:
                    if (key.ShortcutDown == null) customMenuManager.Key(KeyCode.DownArrow, KeyInput.KeyPhase.Release);
                    break;
                case KeyInput.Direction.Left:
                    if (key.ShortcutLeft == null) customMenuManager.Key(KeyCode.LeftArrow, KeyInput.KeyPhase.Release);
                    break;
                case KeyInput.Direction.Right:
                    if (key.ShortcutRight == null) customMenuManager.Key(KeyCode.RightArrow, KeyInput.KeyPhase.Release);
                    break;
            }
        });

        key.OnSubmitKey = () =>
        {
            if (key.ShortcutSubmit == null) customMenuManager.Key(KeyCode.Return, KeyInput.KeyPhase.Press);
        };
        key.OnCancelKey = () =>
        {
            if (key.ShortcutCancel == null) customMenuManager.Key(KeyCode.Escape, KeyInput.KeyPhase.Press);
        };
        key.OnMenuKey = () =>
        {
            if (key.ShortcutMenu == null) customMenuManager.Key(KeyCode.Z, KeyInput.KeyPhase.Press);
        };
        key.OnOptionKey = () =>
        {
            if (key.ShortcutOption == null) customMenuManager.Key(KeyCode.C, KeyInput.KeyPhase.Press);
        };
        key.OnR1Key = () =>
        {
            if (key.ShortcutR1 == null) customMenuManager.Key(KeyCode.S, KeyInput.KeyPhase.Press);
        };
        key.OnL1Key = () =>
        {
            if (key.ShortcutL1 == null) customMenuManager.Key(KeyCode.A, KeyInput.KeyPhase.Press);
        };
    }
}
