/*
 * Builds a tabbed menu screen. Create lays out one tab button for each requested MenuType under a
 * TAB_BUTTON node, and one content panel for each type under CONTENT, inside a shared window
 * sprite. Selection state lives in the tab buttons and in the panels' active flags, and Select
 * keeps the two in step: it selects one tab, opens the matching panel, closes the rest and
 * notifies UpdateHeader. Key gives the active panel the first chance at input; otherwise it moves
 * between tabs, or enters the panel with Return. Create must run before any other method, because
 * it fills CONTENT and both lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomMenuManager : MonoBehaviour {
    /// <summary>
    /// Panels made by Create, searched in creation order by GetMenuContent, GetActiveContent and
    /// Select. A panel whose IsType accepts several types is stored only once.
    /// </summary>
    private List<MenuContentBase> menuContents = new List<MenuContentBase>();
    /// <summary>
    /// Holds only enabled tabs, in creation order. UpKey and DownKey step through this order, so
    /// the arrow keys never reach a disabled tab.
    /// </summary>
    private List<MenuTabButton> tabButtons = new List<MenuTabButton>();

    private GameObject CONTENT;

    /// <summary>
    /// Select invokes this with the newly chosen type after the tabs and panels are updated. It may
    /// be left null.
    /// </summary>
    public Action<MenuType> UpdateHeader;

    /// <summary>
    /// Positions come from CUSTOM_MENU_SETTING: tab n sits at x = plusX*n, y = (360 - startY) -
    /// plusY*n, relative to TAB_BUTTON. For example, with startY 100 and plusY 80, the third tab (n
    /// = 2) gets y = 260 - 160 = 100. Panels draw at priority+1 and tabs at priority+10, so tabs
    /// stay in front of the window and the panels.
    /// </summary>
    public void Create(CustomMenuSceneBase parentScene, List<MenuType> menuTypes, List<MenuType> disableType, int priority = 0)
    {
        int common_tab_button_startX = GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.common_tab_button_startX;
        int common_tab_button_startY = GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.common_tab_button_startY;
        int common_tab_button_plusX = GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.common_tab_button_plusX;
        int common_tab_button_plusY = GameInitialize.DEFINITION.CUSTOM_MENU_SETTING.common_tab_button_plusY;

        CONTENT = Game.NewGameObject();
        CONTENT.name = "CONTENT";
        CONTENT.transform.SetParent(transform);
        CONTENT.transform.localPosition = new Vector3(90, -35, CONTENT.transform.localPosition.z);
        CONTENT.transform.localScale = Vector3.one;

        GameObject TAB_BUTTON = Game.NewGameObject();
        TAB_BUTTON.name = "TAB_BUTTON";
        TAB_BUTTON.transform.SetParent(transform);
        TAB_BUTTON.transform.localPosition = new Vector3(common_tab_button_startX - 640, 0, TAB_BUTTON.transform.localPosition.z);
        TAB_BUTTON.transform.localScale = Vector3.one;

        SpriteBase content = Game.NewSpriteSlice(0, 0, "diabg_on", priority, new Vector2(1100, 650),
            new Vector4(110, 110, 110, 110), UnityEngine.SpriteDrawMode.Sliced, false, false, true);

        content.name = "ContentWindow";
        content.transform.SetParent(CONTENT.transform);
        content.transform.localPosition = new Vector3(0, 0, content.transform.localPosition.z);

        int tabIndex = 0;
        foreach (var menuType in menuTypes)
        {
            // A disabled type still gets a button and uses up a tabIndex, so later tabs keep their
            // slots. It gets no panel and is not added to tabButtons.
            if( disableType.Contains(menuType) )
            {
                //ボタンのみ
                float x = (common_tab_button_plusX * tabIndex);
                float y = (360 - common_tab_button_startY) - (common_tab_button_plusY * tabIndex);

                MenuTabButton tabButton = Game.NewGameObject().AddComponent<MenuTabButton>();
                tabButton.name = menuType.ToString();
                tabButton.transform.SetParent(TAB_BUTTON.transform);
                tabButton.transform.localPosition = new Vector3(x, y);
                tabButton.CreateDisableButton(menuType, priority+10);

                tabIndex++;
                continue;
            }

            // A panel made for an earlier type is reused when its IsType accepts this one, so SAVE
            // and LOAD can share one panel if it reports both flags.
            MenuContentBase menuContent = GetMenuContent(menuType);
            if (menuContent == null)
            {
                // A type outside this switch leaves menuContent null. The tab is still created and
                // receives null.
                switch (menuType)
                {
                    case MenuType.SYSTEM:
                        menuContent = Game.NewGameObject().AddComponent<MenuContentSystem>();
                        break;
                    case MenuType.SOUND:
                        menuContent = Game.NewGameObject().AddComponent<MenuContentSound>();
                        break;
                    case MenuType.HELP:
                        menuContent = Game.NewGameObject().AddComponent<MenuContentHelp>();
                        break;
                    case MenuType.SAVE:
                    case MenuType.LOAD:
                        menuContent = Game.NewGameObject().AddComponent<MenuContentSaveLoad>();
                        break;
                    case MenuType.GALLERY:
                        menuContent = Game.NewGameObject().AddComponent<MenuContentGallery>();
                        break;
                    case MenuType.MUSIC:
                        menuContent = Game.NewGameObject().AddComponent<MenuContentMusic>();
                        break;
                    case MenuType.SLIDESHOW:
                        menuContent = Game.NewGameObject().AddComponent<MenuContentSlideShow>();
                        break;
                }
            
                if (menuContent != null)
                {
                    menuContent.name = menuType.ToString();
                    menuContent.transform.SetParent(CONTENT.transform);
                    menuContent.transform.localPosition = new Vector3(0, 0);
                    menuContent.Create(parentScene, priority + 1);
                    menuContents.Add(menuContent);
                }
            }

            float tabX = (common_tab_button_plusX * tabIndex);
            float tabY = (360 - common_tab_button_startY) - (common_tab_button_plusY * tabIndex);

            MenuTabButton tab = Game.NewGameObject().AddComponent<MenuTabButton>();
            tab.name = menuType.ToString();
            tab.transform.SetParent(TAB_BUTTON.transform);
            tab.transform.localPosition = new Vector3(tabX, tabY);
            // Clicking a tab selects it and moves focus to the panel's default element, with the
            // submit sound.
            tab.Create(menuContent, menuType, priority + 10, delegate()
            {
                SelectFirstElement(menuType, true);
            });
            tabButtons.Add(tab);

            tabIndex++;
        }
    }

    /// <summary>
    /// Returns the first panel, in creation order, whose IsType accepts the type, or null if none
    /// does.
    /// </summary>
    MenuContentBase GetMenuContent(MenuType menuType)
    {
        foreach (var menuContent in menuContents)
        {
            if (menuContent.IsType(menuType))
            {
                return menuContent;
            }
        }

        return null;
    }

    /// <summary>
    /// Shifts the given point by (-140, +35) and keeps z. For example, SetContentPos(230, -70) puts
    /// CONTENT at (90, -35), where Create first places it.
    /// </summary>
    public void SetContentPos(float x, float y)
    {
        CONTENT.transform.localPosition = new Vector3(x - 140, y + 35, CONTENT.transform.localPosition.z);
    }

    /// <summary>
    /// Every tab whose ButtonType matches is selected and all others are unselected. Every panel
    /// that accepts the type is opened with it and all others are closed. MenuContentBase.Close
    /// clears only the shortcuts it still owns, so the opened panel keeps its shortcuts whatever
    /// the list order.
    /// </summary>
    public void Select(MenuType menuType, bool playSound = true)
    {
        foreach (var tabButton in tabButtons)
        {
            if (tabButton.ButtonType == menuType)
            {
                tabButton.Select(playSound);
            }
            else
            {
                tabButton.UnSelect();
            }
        }

        foreach (var menuContent in menuContents)
        {
            if (menuContent.IsType(menuType))
            {
                menuContent.Open(menuType);
            }
            else
            {
                menuContent.Close();
            }
        }

        if (UpdateHeader != null)
        {
            UpdateHeader(menuType);
        }
    }

    /// <summary>
    /// Selects the tab silently. Then, if a panel is now active, it plays the submit sound when
    /// asked and configured (an id below 0 turns it off) and focuses the panel's default element.
    /// </summary>
    public void SelectFirstElement(MenuType menuType, bool playSubmitSE = false)
    {
        Select(menuType,false);

        MenuContentBase menuContent = GetActiveContent();
        if (menuContent != null)
        {
            if (playSubmitSE && GameInitialize.DEFINITION.SE.submit_default >= 0)
            {
                SoundController.PlaySE_OneShot(GameInitialize.DEFINITION.SE.submit_default);
            }

            menuContent.SelectDefault();
        }
    }

    /// <summary>
    /// Returns the first panel whose own GameObject is active (judged by activeSelf), or null when
    /// every panel is closed.
    /// </summary>
    public MenuContentBase GetActiveContent()
    {
        foreach (var menuContent in menuContents)
        {
            if (menuContent.IsActive)
            {
                return menuContent;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns NONE when no tab is selected, for example before the first Select.
    /// </summary>
    public MenuType GetSelectedType()
    {
        foreach (var tabButton in tabButtons)
        {
            if (tabButton.IsSelect)
            {
                return tabButton.ButtonType;
            }
        }

        return MenuType.NONE;
    }

    MenuTabButton GetSelectedButton()
    {
        foreach (var tabButton in tabButtons)
        {
            if (tabButton.IsSelect)
            {
                return tabButton;
            }
        }

        return null;
    }

    /// <summary>
    /// The active panel consumes the key whenever its Key returns true, which MenuContentBase.Key
    /// does while any of its elements is selected. Only otherwise do Press events on Up, Down and
    /// Return drive the tabs; other phases and keys are ignored here.
    /// </summary>
    public void Key(KeyCode keyCode, KeyInput.KeyPhase phase)
    {
        MenuContentBase menuContent = GetActiveContent();
        if (menuContent == null || !menuContent.Key(keyCode, phase))
        {
            if (phase == KeyInput.KeyPhase.Press)
            {
                switch (keyCode)
                {
                    case KeyCode.UpArrow:
                        UpKey();
                        Select(GetSelectedType());
                        break;
                    case KeyCode.DownArrow:
                        DownKey();
                        Select(GetSelectedType());
                        break;
                    case KeyCode.Return:
                        SelectFirstElement(GetSelectedType(), true);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Moves to the previous enabled tab. At the first tab, or with no tab selected, nothing
    /// changes, so there is no wrap-around.
    /// </summary>
    public void UpKey()
    {
        MenuTabButton tabButton = GetSelectedButton();
        if (tabButton != null)
        {
            int index = tabButtons.IndexOf(tabButton);
            index--;
            if (index >= 0)
            {
                Select(tabButtons[index].ButtonType);
            }
        }
    }

    /// <summary>
    /// Mirror of UpKey: moves to the next enabled tab and stops at the last one.
    /// </summary>
    public void DownKey()
    {
        MenuTabButton tabButton = GetSelectedButton();
        if (tabButton != null)
        {
            int index = tabButtons.IndexOf(tabButton);
            index++;
            if (index < tabButtons.Count)
            {
                Select(tabButtons[index].ButtonType);
            }
        }
    }
}
