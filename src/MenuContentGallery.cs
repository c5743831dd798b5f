/*
 * Shows gallery entries as a fixed grid of cells that page through a shared Page index, and opens
 * a chosen entry's images full screen one after another. Create builds the lengthX by lengthY
 * cells once, and each cell works out its entry number from the current Page whenever its
 * callbacks run, so paging relabels the same cells. SetAutoOrder rewires cursor neighbours among
 * active cells after every update, and left or right at a grid edge turns the page. While an image
 * button is open, paging is blocked and keys drive the viewer; after the last image the cursor is
 * restored and a short lock blocks reopening.
 */
using UnityEngine;

internal class MenuContentGallery : MenuContentPage
{
    const int space = 10;

    private int lengthX = GameInitialize.DEFINITION.GALLERY.content_lengthX;
    private int lengthY = GameInitialize.DEFINITION.GALLERY.content_lengthY;

    /// <summary>
    /// While true, ShowImage returns at once; it is set when the viewer closes and cleared by a
    /// coroutine 0.3 seconds later.
    /// </summary>
    private bool showImageLock;

    /// <summary>
    /// The image currently shown, or null when the viewer is closed; being non-null is what
    /// switches PageUp, PageDown and Key into viewer mode.
    /// </summary>
    Button bg;
    /// <summary>
    /// Keeps the previous image while it fades out for 0.3 seconds before being destroyed.
    /// </summary>
    Button destroyBg;
    
    /// <summary>
    /// When non-null, the cursor returns here after the viewer closes; otherwise it goes to the key
    /// handler's FirstTarget.
    /// </summary>
    Button lastClickButton;

    public override void Create(CustomMenuSceneBase parentScene, int priority)
    {
        base.Create(parentScene, priority);

        contentType = MenuType.GALLERY;

        // The 920 by 500 area is split into equal cells after the gaps; for example lengthX 4
        // gives (920 - 30) / 4 = 222 wide, and baseX = -460 + 111 = -349 centres the first column.
        int cellWidth = (920 - space * (lengthX - 1)) / lengthX;
        int cellHeight = (500 - space * (lengthY - 1)) / lengthY;
        int baseX = -460 + cellWidth / 2;
        int baseY = 285 - cellHeight / 2;
        int max = GalleryDataManager.GetGalleryMaxNumber();
        // Rounds the page count up, e.g. 25 entries at 12 per page gives 2 with remainder 1, so 3
        // pages.
        int maxPage = max / (lengthY * lengthX);
        if (max % (lengthY * lengthX) > 0)
            maxPage++;
        SetPageMax(maxPage);
        for (int i = 0; i < lengthY; i++)
        {
            for (int j = 0; j < lengthX; j++)
            {
                // Row-major index within the page, captured per cell; the 1-based entry number is
                // computed from Page at call time, e.g. Page 2 with 12 cells and num 0 gives 25.
                int num = i * lengthX + j;
                float x = baseX + (cellWidth + space) * j;
                float y = baseY - (cellHeight + space) * i;
                MenuContentElementGallery item = ContentElementGallery(x, y, priority);
                item.OnUpdate = (() =>
                {
                    item.SetGalleryDataNumber(lengthY * lengthX * Page + num + 1);
                });
                item.OnSubmit = (() =>
                {
                    ShowImage(lengthY * lengthX * Page + num + 1, 0);
                });
                item.OnSelect = (() =>
                {
                });
            }
        }

        AssetBundleManager.unloadOldAssetBundle();
        
        SetAutoOrder();

        firstElement = elements[0];
    }

    protected override void SetPage(int page)
    {
        base.SetPage(page);

        // If the selected cell's object is inactive on the new page, the cursor falls back to
        // firstElement.
        MenuContentElementBase e = GetSelectedElement();
        if (e != null && !e.gameObject.activeSelf)
            SelectElement(firstElement);
    }

    protected override void UpdateElements()
    {
        base.UpdateElements();

        // Relinks after the base update because the links depend on which cells are active.
        SetAutoOrder();
    }

    /// <summary>
    /// For cell i at column i % lengthX and row i / lengthX, links it both ways with its left and
    /// upper neighbours only when both are active, otherwise clears both sides, so inactive cells
    /// drop out of cursor movement.
    /// </summary>
    void SetAutoOrder()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            int x = i % lengthX;
            int y = i / lengthX;

            if (x > 0)
            {
                int index = y * lengthX + x - 1;
                if (elements[i].gameObject.activeSelf && elements[index].gameObject.activeSelf)
                {
                    elements[index].RightElement = elements[i];
                    elements[i].LeftElement = elements[index];
                }
                else
                {
                    elements[index].RightElement = null;
                    elements[i].LeftElement = null;
                }
            }
            if (y > 0)
            {
                int index = (y - 1) * lengthX + x;
                if (elements[i].gameObject.activeSelf && elements[index].gameObject.activeSelf)
                {
                    elements[index].DownElement = elements[i];
                    elements[i].UpElement = elements[index];
                }
                else
                {
                    elements[index].DownElement = null;
                    elements[i].UpElement = null;
                }
            }

            // Active edge cells wrap within their row: column 0 points left to the row's last cell
            // and turns to the previous page on Press, the last column mirrors this; with lengthX
            // 4, cell 4 wraps left to cell 7.
            if (elements[i].gameObject.activeSelf)
            {
                if (x == 0)
                {
                    int index = y * lengthX + lengthX - 1;
                    elements[i].LeftElement = elements[index];
                    elements[i].OnLeft = phase =>
                    {
                        if (phase == KeyInput.KeyPhase.Press)
                            PageDown();
                    };
                }
                else if (x == lengthX - 1)
                {
                    int index = y * lengthX;
                    elements[i].RightElement = elements[index];
                    elements[i].OnRight = phase =>
                    {
                        if (phase == KeyInput.KeyPhase.Press)
                            PageUp();
                    };
                }
            }
        }
    }

    protected override void PageUp()
    {
        // Page turns are ignored while an image is open.
        if(bg == null)
            base.PageUp();
    }

    protected override void PageDown()
    {
        if(bg == null)
            base.PageDown();
    }

    public override bool Key(KeyCode keyCode, KeyInput.KeyPhase phase)
    {
        // With the viewer open every key is consumed, and Return advances to the next image
        // through bg.OnClicked.
        if(bg == null)
            return base.Key(keyCode, phase);
        if (keyCode == KeyCode.Return)
            bg.OnClicked();
        return true;
    }

    /// <summary>
    /// number is a 1-based entry, num an index into its opened images; each click calls this again
    /// with num + 1, and once num passes the list end, including an empty list, the viewer closes.
    /// </summary>
    void ShowImage(int number, int num)
    {
        if(showImageLock)
            return;

        if (bg != null)
        {
            destroyBg = bg;
            // Cleared first so that if no further image exists bg stays null and viewer mode ends.
            bg = null;
            iTween.FadeTo(destroyBg.gameObject, 0, 0.3f);
            Destroy(destroyBg.gameObject, 0.3f);
        }

        var images = GalleryDataManager.GetOpened(number);
        if (num < images.Count)
        {
            string path = images[num].path;
            
            bg = Game.NewButton(0, 0, path, false, 110,null, false,32);
            // Drops alpha to 0 almost instantly, then fades in over the same 0.3 seconds the old
            // image fades out.
            iTween.FadeTo(bg.gameObject, 0, 0.0001f);
            iTween.FadeTo(bg.gameObject, 1, 0.3f);
            bg.OnClicked = () =>
            {
                ShowImage(number, num + 1);
            };
            
            var localPos = bg.transform.localPosition; 
            localPos.x = 0;
            localPos.y = 0;
            bg.transform.localPosition = localPos;
            
            float scale = 1;
            // Scales the image so its height fills 720 units, e.g. a Size.y of 1080 gives 0.667,
            // applied equally to x and y to keep the aspect ratio.
            scale = 720f / bg.Size.y;
        
            var localScale = bg.transform.localScale;
            localScale.x = scale * Game.UNITY_SCALE;
            localScale.y = scale * Game.UNITY_SCALE;
            bg.transform.localScale = localScale;
        }
        else
        {
            bg = null;
            showImageLock = true;
            if (lastClickButton != null)
                parentScene.key.target = lastClickButton.gameObject;
            else
                parentScene.key.target = parentScene.key.FirstTarget;
            parentScene.key.SetCursor(parentScene.key.target);
            StartCoroutine(Game.Delay(0.3f, () => { showImageLock = false; }));
        }
    }
}
