/*
 * Builds a paged save/load screen of eight slot tiles. One instance serves both modes: Open sets
 * the mode, and each tile reads it when it refreshes or is submitted. Each tile shows slot 8 *
 * Page + its index, so turning a page reuses the same tiles. Moving left off the left column or
 * right off the right column also turns the page. Saving confirms through a dialog, screenshots
 * the main scene, then writes the slot, its thumbnail and the common data in that order before
 * hiding the loading indicator and refreshing the tiles.
 */
using UnityEngine;

class MenuContentSaveLoad : MenuContentPage
{
    private MenuType mode = MenuType.SAVE;
    /// <summary>
    /// The grid has yoko columns of tate tiles each; x changes with yoko and y with tate.
    /// </summary>
    private const int yoko = 2;
    private const int tate = 4;

    public override void Create(CustomMenuSceneBase parentScene, int priority)
    {
        base.Create(parentScene, priority);
        contentType = MenuType.SAVE | MenuType.LOAD;

        for (int iterationYoko = 0; iterationYoko < yoko; iterationYoko++)
        {
            for (int iterationTate = 0; iterationTate < tate; iterationTate++)
            {
                // Indices fill each column top to bottom, so column 0 holds tiles 0-3 and column 1
                // holds tiles 4-7. For example, column 1, row 2 is 1 * 4 + 2 = 6, placed at x =
                // 260, y = -30.
                int index = iterationYoko * tate + iterationTate;

                float x = -260 + 520 * iterationYoko;
                float y = 230 - 130 * iterationTate;

                MenuContentElementSaveLoad element = ContentElementSaveLoad(x, y, priority);

                // The slot is recomputed on every refresh from the current page, so tile 6 on page
                // 2 shows slot 22.
                element.OnUpdate = delegate () {
                    element.SetSlot(8 * Page + index, mode);
                };

                element.OnSubmit = delegate () {
                    switch (mode)
                    {
                        case MenuType.SAVE:
                            if (element.Slot == 0) { break; } //最初の番目は保存不可
                            SaveDialog(parentScene, element.Slot);
                            break;
                        case MenuType.LOAD:
                            // Loading is offered only for slots that hold data; submitting an
                            // empty slot does nothing.
                            if (SaveData.IsActive(element.Slot))
                            {
                                LoadDialog(parentScene, element.Slot);
                            }
                            break;
                    }
                };

                // Remembers the last tile the cursor touched, so SelectDefault returns to it.
                element.OnSelect = delegate ()
                {
                    firstElement = element;
                };
            }
        }

        //============================
        //カーソル移動用
        for (int i = 0; i < elements.Count; i++)
        {
            // The link math treats elements[i] as tile i from the loop above, so column = i / 4
            // and row = i % 4.
            int iterationYoko = i / tate;
            int iterationTate = i % tate;
            if (iterationTate > 0)
            {
                int index = iterationYoko * tate + iterationTate - 1;
                elements[index].DownElement = elements[i];
                elements[i].UpElement = elements[index];
            }

            if (iterationYoko > 0)
            {
                int index = (iterationYoko - 1) * tate + iterationTate;
                elements[index].RightElement = elements[i];
                elements[i].LeftElement = elements[index];
            }

            // Left-column tiles link left to the same row in the right column and call PageDown on
            // press. Right-column tiles link right to the left column and call PageUp. Crossing
            // the edge therefore lands on the matching tile of the adjacent page.
            if (iterationYoko == 0)
            {
                int index = tate + iterationTate;
                elements[i].LeftElement = elements[index];
                elements[i].OnLeft = delegate (KeyInput.KeyPhase phase) {
                    if (phase ==KeyInput.KeyPhase.Press) { PageDown(); }
                };
            } else if (iterationYoko == 1)
            {
                int index = iterationTate;
                elements[i].RightElement = elements[index];
                elements[i].OnRight = delegate (KeyInput.KeyPhase phase) {
                    if (phase == KeyInput.KeyPhase.Press) { PageUp(); }
                };
            }
        }


        //============================
        //Pages
        SetPageMax(8);


        // Opens on the page and tile of the newest save. A negative result falls back to slot 0.
        // For example, latest slot 13 gives page 13 / 8 = 1 and tile 13 % 8 = 5.
        int index_latest = SaveData.FindLatestSlot();
        if (index_latest < 0)
        {
            index_latest = 0;
        }
        
        firstPage = index_latest / 8;
        
        
        firstElement = elements[index_latest % 8];

    }

    protected int firstPage;

    public override void SelectDefault()
    {
        // The page is applied first, so the default selection happens on the remembered page.
        SetPage(firstPage);
        base.SelectDefault();
    }

    public override void Open(MenuType menuType)
    {
        mode = menuType;
        base.Open(menuType);
    }

    protected override void SetPage(int page)
    {
        base.SetPage(page);
        // Storing the page lets SelectDefault reopen where the user left off. The selected tile is
        // selected again after the page content changes.
        firstPage = page;

        MenuContentElementBase element = GetSelectedElement();
        if (element != null)
        {
            element.Select(false);
        }
    }

    private void SaveDialog(CustomMenuSceneBase parentScene, int slot) {
        string text;
        string button;
        if (SaveData.IsActive(slot)) {
            text = Localize.StringData.DIALOG_SAVE_OVERWRITE;
            button = Localize.StringData.DIALOG_BUTTON_OVERWRITE;
        } else {
            text = Localize.StringData.DIALOG_SAVE_CREATE;
            button = Localize.StringData.DIALOG_BUTTON_SUBMIT;
        }

        Dialog dialog = Dialog.NewDialog(text, button);
        // Cursor and button input are off while the dialog is shown; OnRemove turns them back on.
        parentScene.key.ButtonInput = false;
        parentScene.key.CursorInput = false;

        dialog.OnYes = delegate () {
            // Locks all key input for the save. The loading sprite pulses between full and 0.2
            // alpha once per second.
            KeyInput.AllLock = true;
            if (StaticViewController.Loading!= null)
            {
                StaticViewController.Loading.gameObject.SetAlpha(1);
                iTween.FadeTo(
                    StaticViewController.Loading.gameObject, 
                    iTween.Hash(
                        "loopType", "pingpong" ,
                        "alpha", 0.2f,
                        "time", 1f
                    )
                );
                StaticViewController.Loading.gameObject.SetActive(true);
            }
            GameObject go = Game.FindRootObject("MainScene");
            if (go != null)
            {
                // If the main scene is inactive, it is activated for the screenshot, then returned
                // to its earlier state in the callback.
                bool wasActive = go.activeSelf;
                if (!go.activeSelf) { go.SetActive(true); }
                StartCoroutine(Game.TakeScreenshot(go, null, delegate (Texture2D texture) {
                    go.SetActive(wasActive);
                    // Each write starts only when the previous one reports completion. The toast,
                    // the hidden loading indicator and the tile refresh happen only after all
                    // three writes are done.
                    SaveData.SaveSlot(slot, delegate () {
                        SaveData.SaveThumb(
                            slot, 
                            texture,
                            delegate (){
                                SaveData.SaveCommon(delegate (){
                                    if (StaticViewController.Loading != null)
                                    {
                                        iTween.Stop(StaticViewController.Loading.gameObject);
                                        StaticViewController.Loading.gameObject.SetActive(false);
                                    }
                                    Game.ShowToast(Localize.StringData.TOAST_SAVE, true);
                                    UpdateElements();
                                });
                            }
                        );
                    });
                }));
            }
        };

        dialog.OnRemove = delegate ()
        {
            parentScene.key.ButtonInput = true;
            parentScene.key.CursorInput = true;
        };
    }

    private void LoadDialog(CustomMenuSceneBase parentScene, int slot) {
        string text = Localize.StringData.DIALOG_LOAD;
        string button = Localize.StringData.DIALOG_BUTTON_LOAD;

        // Input is restored only on No. On Yes, the music stops, the slot loads, and the main
        // scene restarts from the loaded data.
        parentScene.key.ButtonInput = false;
        parentScene.key.CursorInput = false;

        Dialog dialog = Dialog.NewDialog(text, button);
        dialog.OnYes = delegate () {
            SoundController.StopBGM();
            SaveData.LoadSlot(slot, delegate () {
                Game.ShowToast(Localize.StringData.TOAST_LOAD, true);
                MainScene.StartMain("", "", true, SaveData.Slot.FromBadEnd, false);
            }, false);
        };
        dialog.OnNo = delegate ()
        {
            parentScene.key.ButtonInput = true;
            parentScene.key.CursorInput = true;
        };
    }

}
