/*
 * Builds one tab button from a menu type's images and tracks whether it is selected. Create stacks
 * four layers, each one priority above the last: a pressable base image, a highlight group holding
 * a static and a pulsing copy of the on image, and a centred text image. Select and UnSelect show
 * or hide the highlight group. Update chooses which copy is visible from whether the linked
 * content has a selected element. CreateDisableButton instead builds a non-pressable copy at 40%
 * opacity, and Select and UnSelect rely on objects that only Create makes.
 */
using UnityEngine;

/// <summary>
/// 左上のタブボタン
/// </summary>
public class MenuTabButton : MonoBehaviour
{
    /// <summary>
    /// Content whose selected element decides which highlight copy Update shows. When it is null,
    /// Update leaves the highlight as Create made it, with the pulsing copy visible.
    /// </summary>
    private MenuContentBase targetContent;


    private bool isSelect;

    private MenuType buttonType;
    public bool IsSelect { get { return isSelect; } }
    public MenuType ButtonType { get { return buttonType; } }

    private Button button;


    /// <summary>
    /// ボタン生成
    /// </summary>
    public void Create(MenuContentBase targetContent, MenuType menuType, int priority, System.Action OnPressed = null)
    {
        this.targetContent = targetContent;  //ここをnullにするとElementがなくてもタブボタンを表示する

        buttonType = menuType;

        var image_off = GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.GetButtonOff(menuType);
        var image_on = GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.GetButtonOn(menuType);
        var image_text = GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.GetButtonText(menuType);


        button = Game.NewButton(0, 0, image_off, priority: priority, enableAutoPressedSound: true, sePressedOverride_seNumber: 32);
        button.name = "Button_" + menuType.ToString();
        button.transform.SetParent(transform);
        // Only x and y are reset, so the z set at creation is kept. Every child below follows the
        // same pattern.
        button.transform.localPosition = new Vector3(0, 0, button.transform.localPosition.z);
        button.OnPressed = OnPressed;

        // Both highlight copies hang under this one object, so Select and UnSelect toggle them
        // together while Update switches between them.
        selected = Game.NewGameObject();
        selected.transform.SetParent(button.transform);
        selected.transform.localPosition = Vector3.zero;
        selected.transform.localScale = Vector3.one;

        selected_normal = Game.NewSprite(0, 0, image_on, priority + 1);
        selected_normal.transform.SetParent(selected.transform);
        selected_normal.transform.localPosition = new Vector3(0, 0, selected_normal.transform.localPosition.z);
        selected_normal.gameObject.SetActive(false);

        selected_animation = Game.NewSprite(0, 0, image_on, priority + 1);
        selected_animation.transform.SetParent(selected.transform);
        selected_animation.transform.localPosition = new Vector3(0, 0, selected_animation.transform.localPosition.z);
        // The pulsing copy fades its alpha to GameInitialize.ButtonAnimation_iTweenAlpha and back
        // over one second, looping.
        iTween.ColorTo(selected_animation.gameObject, iTween.Hash("a", GameInitialize.ButtonAnimation_iTweenAlpha, "time", 1f, "loopType", "pingpong"));

        var menuText = Game.NewSprite_ByCenterXY(0, 0, image_text, priority + 2);
        menuText.transform.SetParent(button.transform);
        menuText.transform.localPosition = new Vector3(0, 0, menuText.transform.localPosition.z);
    }
    private SpriteBase selected_normal;
    private SpriteBase selected_animation;


    /// <summary>
    /// Builds only faded sprites, with no Button, highlight or press callback. button and selected
    /// stay unassigned, so Select and UnSelect work only on a tab made by Create.
    /// </summary>
    public void CreateDisableButton(MenuType menuType, int priority)
    {
        buttonType = menuType;

        var image_off = GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.GetButtonOff(menuType);
        var image_on = GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.GetButtonOn(menuType);
        var image_text = GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.GetButtonText(menuType);

        var backButton = Game.NewSprite(0, 0, image_off, priority: priority);
        backButton.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.4f);
        backButton.name = "Button_" + menuType.ToString();
        backButton.transform.SetParent(transform);
        backButton.transform.localPosition = new Vector3(0, 0, backButton.transform.localPosition.z);


        var menuText = Game.NewSprite_ByCenterXY(0, 0, image_text, priority + 2);
        menuText.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.4f);
        menuText.transform.SetParent(backButton.transform);
        menuText.transform.localPosition = new Vector3(0, 0, menuText.transform.localPosition.z);
    }


    /// <summary>
    /// Maps menu types to fixed image names and returns an empty string for any type not listed.
    /// The images used in Create and CreateDisableButton come from CUSTOM_MENU_SETTING instead.
    /// </summary>
    private string GetImage(MenuType menuType)
    {
        switch (menuType)
        {
            case MenuType.SYSTEM:
                return "mopt01";
            case MenuType.SOUND:
                return "mopt02";
            case MenuType.HELP:
                return "mopt03";

            case MenuType.SAVE:
                return "mcnt01";
            case MenuType.LOAD:
                return "mcnt02";

            case MenuType.GALLERY:
                return "mgal01";
            case MenuType.MUSIC:
                return "mgal02";
            case MenuType.SLIDESHOW:
                return "mgal03";

            default:
                return "";
        }
    }


    private GameObject selected;


    public void Select(bool playSound = true)
    {
        isSelect = true;
        selected.SetActive(true);

        //ここでplaySoundセットしているから、MenuControllerでステート切り替えても音が鳴らない
        if (playSound && button.SE_Selected >= 0)
        {
            SoundController.PlaySE(button.SE_Selected);
        }
    }
    public void UnSelect()
    {
        isSelect = false;
        selected.SetActive(false);
    }


    private void Update()
    {
        if (targetContent != null)
        {
            // Checked every frame so the highlight follows the content: the static copy shows
            // while the content has a selected element, and the pulsing copy shows otherwise.
            if (targetContent.GetSelectedElement() != null)
            {
                selected_normal.gameObject.SetActive(true);
                selected_animation.gameObject.SetActive(false);
            }
            else
            {
                selected_normal.gameObject.SetActive(false);
                selected_animation.gameObject.SetActive(true);
            }
        }
    }
}
