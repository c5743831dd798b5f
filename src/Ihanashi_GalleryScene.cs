/*
 * Builds a grid of gallery tiles from the configured definition and, when an unlocked tile is
 * chosen, steps through that entry's opened files in a full-screen viewer. SceneStart creates the
 * tiles, links their neighbours for key navigation through SetAutoOrder, and routes the submit and
 * cancel keys to the viewer. The bg field holds the viewer button while a file is shown; the click
 * handlers, the key handlers and Update all check it, so the grid, the back button and cursor
 * input do nothing while the viewer is open. ShowGallery and CloseGallery share showLock, which
 * blocks any new step while a movie plays and for 0.3 seconds after the viewer closes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Ihanashi_GalleryScene : SceneBase
{
    /// <summary>
    /// Set while a movie plays and for 0.3 seconds after the viewer closes; ShowGallery and
    /// CloseGallery return at once while it is set.
    /// </summary>
    private bool showLock;
    /// <summary>
    /// Full-screen button for the file now shown, or null when the viewer is closed; the other
    /// handlers treat non-null as "viewer open".
    /// </summary>
    private Button bg;
    /// <summary>
    /// Holds the outgoing viewer button while it fades out and until it is destroyed 0.3 seconds
    /// later.
    /// </summary>
    private Button destroyBg;
    private Button lastClickButton;

    /// <summary>
    /// Grid column count; SetAutoOrder also uses it to turn a list index into a row and column.
    /// </summary>
    private int lengthX {
        get {
            return GameInitialize.DEFINITION.GALLERY.content_lengthX;
        }
    }
    private int lengthY {
        get {
            return GameInitialize.DEFINITION.GALLERY.content_lengthY;
        }
    }
    private int width {
        get {
            return GameInitialize.DEFINITION.GALLERY.content_width;
        }
    }
    private int height {
        get {
            return GameInitialize.DEFINITION.GALLERY.content_height;
        }
    }
    private int space {
        get {
            return GameInitialize.DEFINITION.GALLERY.content_space;
        }
    }
    private string etc_visual01 {
        get {
            return GameInitialize.DEFINITION.GALLERY.etc_visual01;
        }
    }
    private string etc_visual02 {
        get {
            return GameInitialize.DEFINITION.GALLERY.etc_visual02;
        }
    }
    private string etc_visual03 {
        get {
            return GameInitialize.DEFINITION.GALLERY.etc_visual03;
        }
    }

    protected override void SceneStart()
    {
        base.SceneStart();

        if (GameInitialize.DEFINITION.GALLERY.content_cursor) {
            key.CreateCursor(100);
        }

        int basePriority = 30;

        int cancelBackX = GameInitialize.DEFINITION.GALLERY.back_posX;
        int cancelBackY = GameInitialize.DEFINITION.GALLERY.back_posY;
        Button cancelButton = Game.BackButton(cancelBackX, cancelBackY, 30);
        // Leaving the scene is ignored while a file is shown in the viewer.
        cancelButton.OnClicked = () => {
            if (bg == null) {
                Game.ReturnScene("Ihanashi_ExtraScene");
            }
        };
        key.ShortcutCancel = cancelButton;

        //2枚目の背景
        string backgroundName = GameInitialize.DEFINITION.GALLERY.background;
        Game.NewSprite(0, 0, backgroundName, 0);

        //右の装飾
        CreateImage(etc_visual01, 10);
        CreateImage(etc_visual02, 10);
        CreateImage(etc_visual03, 10);

        //3枚目の背景
        Game.NewSprite(0, 30, "l04", basePriority);

        int posX = GameInitialize.DEFINITION.GALLERY.content_posX;
        int posY = GameInitialize.DEFINITION.GALLERY.content_posY;
        bool isFrame = GameInitialize.DEFINITION.GALLERY.content_frame;

        GalleryDataManager.GetGalleryMaxNumber();
        
        List<Button> gallery_buttons = new List<Button>();
        for (int y = 0; y < lengthY; y++) {
            for (int x = 0; x < lengthX; x++) {
                // Tile numbers are 1-based and run row by row: with lengthX 4, the tile at x 2, y
                // 1 is number 7 and sits at posX + 2 * (width + space), posY + (height + space).
                int number = (y * lengthX) + x + 1;
                int pos_x = posX + (width + space) * x;
                int pos_y = posY + (height + space) * y;

                int count = -1;
                int opened = -1;
                // A number for which GetGalleryCount returns false gets no button, so
                // gallery_buttons holds only the tiles that exist.
                if (GalleryDataManager.GetGalleryCount(number, out count, out opened)){
                    GalleryData galleryData = GalleryDataManager.GetGalleryData(number);

                    Button galleryGameButton = CreateGalleryButton(pos_x, pos_y, basePriority + 1);
                    galleryGameButton.name = "gallery_" + number.ToString();
                    galleryGameButton.SetPressedImage("c10_c", false);
                    gallery_buttons.Add(galleryGameButton);

                    // opened 0 shows the placeholder "c10" tile with no click handler; opened 2 or
                    // more also adds the "c10_d" mark in the lower-right corner.
                    if (opened > 0) {
                        galleryGameButton.SetNormalImage(galleryData.thumb, false);

                        SpriteBase bookImage = Game.NewSpriteSlice(0, 0, galleryData.thumb, basePriority, new Vector2(width, height), null, SpriteDrawMode.Tiled);
                        bookImage.transform.SetParent(galleryGameButton.transform);
                        bookImage.transform.localPosition = new Vector3(0, 0, bookImage.transform.localPosition.z);

                        if (isFrame) {
                            SpriteBase bookFrame = Game.NewSpriteSlice(0, 0, "c10_b", basePriority + 3, new Vector2(width + 20, height + 20), null, SpriteDrawMode.Tiled);
                            bookFrame.transform.SetParent(galleryGameButton.transform);
                            bookFrame.transform.localPosition = new Vector3(0, 0, bookFrame.transform.localPosition.z);
                        }

                        if (opened >= 2) {
                            SpriteBase sabun = Game.NewSprite(0, 0, "c10_d", basePriority + 2);
                            sabun.transform.SetParent(galleryGameButton.transform);
                            // Puts the mark toward the lower-right corner, dividing by the
                            // button's scale so the offset is not scaled twice: with width 200,
                            // height 150 and scale 1, the offset is (80, -55).
                            sabun.transform.localPosition = new Vector3((width - 40) / 2 / galleryGameButton.transform.localScale.x, -(height - 40) / 2 / galleryGameButton.transform.localScale.y, sabun.transform.localPosition.z);
                        }

                        // number is a local of this iteration, so each handler opens its own
                        // entry, starting from its first file.
                        galleryGameButton.OnClicked = () => {
                            if (bg == null) {
                                lastClickButton = galleryGameButton;
                                ShowGallery(number, 0);
                            }
                        };

                    } else {
                        galleryGameButton.SetNormalImage("c10", false);

                        SpriteBase bookImage = Game.NewSpriteSlice(0, 0, "c10", basePriority + 3, new Vector2(width, height), null, SpriteDrawMode.Tiled);
                        bookImage.transform.SetParent(galleryGameButton.transform);
                        bookImage.transform.localPosition = new Vector3(0, 0, bookImage.transform.localPosition.z);
                    }

                    // Every tile, locked or not, gets the c10_c frame as its selected object and
                    // stays in the navigation list.
                    SpriteBase selectedFrame = Game.NewSpriteSlice(0, 0, "c10_c", basePriority + 4, new Vector2(width, height), null, SpriteDrawMode.Tiled);
                    galleryGameButton.SetSelectedObject(selectedFrame.gameObject);

                    selectedFrame.transform.localPosition = new Vector3(0, 0, selectedFrame.transform.localPosition.z);
                }
            }
        }

        AssetBundleManager.unloadOldAssetBundle();

        // Links neighbouring tiles for key navigation, reading the list as rows of lengthX.
        SetAutoOrder(gallery_buttons.ToArray());
        key.FirstTarget = gallery_buttons[0].gameObject;

        // Submit while the viewer is open acts like clicking the shown file, which moves on to the
        // next one.
        key.OnSubmitKey = () => {
            if (bg != null) {
                bg.OnClicked();
            }
        };
        // Cancel while the viewer is open closes it at once, skipping the remaining files.
        key.OnCancelKey = () => {
            if (bg != null) {
                CloseGallery();
            }
        };
    }
        
    private Button CreateGalleryButton(int x, int y, int priority)
    {
        Button bookButton = Game.NewButtonSlice(x, y, "c10_c", false, priority, new Vector2(width, height));
        bookButton.SE_Clicked = -1;
        return bookButton;
    }

    /// <summary>
    /// Each index i is treated as column i % lengthX and row i / lengthX. With lengthX 4, i 5 is
    /// column 1, row 1, so its left neighbour is index 4 and the one above is index 1. Links are
    /// set both ways only when both buttons are active; otherwise both directions are cleared.
    /// </summary>
    private void SetAutoOrder(Button[] gallery_buttons)
    {
        for (int i = 0; i < gallery_buttons.Length; i++) {
            int x = i % lengthX;
            int y = i / lengthX;

            if (x > 0) {
                int l = (y * lengthX) + (x-1);
                if (gallery_buttons[i].gameObject.activeSelf && gallery_buttons[l].gameObject.activeSelf) {
                    gallery_buttons[l].Right = gallery_buttons[i].gameObject;
                    gallery_buttons[i].Left = gallery_buttons[l].gameObject;
                } else {
                    gallery_buttons[l].Right = null;
                    gallery_buttons[i].Left = null;
                }
            }

            if (y > 0) {
                int u = ((y-1) * lengthX) + x;
                if (gallery_buttons[i].gameObject.activeSelf && gallery_buttons[u].gameObject.activeSelf) {
                    gallery_buttons[u].Down = gallery_buttons[i].gameObject;
                    gallery_buttons[i].Up = gallery_buttons[u].gameObject;
                } else {
                    gallery_buttons[u].Down = null;
                    gallery_buttons[i].Up = null;
                }
            }
        }
    }

    /// <summary>
    /// number picks the gallery entry and num picks the position in its opened-file list. Each
    /// click or finished movie calls this again with num + 1, so the viewer walks the list until it
    /// runs past the end.
    /// </summary>
    private void ShowGallery(int number, int num)
    {
        if (showLock) {
            return;
        }

        // The previous file fades out over 0.3 seconds while the next one fades in. bg is cleared
        // first, so running past the end leaves the viewer closed.
        if (bg != null) {
            destroyBg = bg;
            bg = null;

            iTween.FadeTo(destroyBg.gameObject, 0, 0.3f);
            Destroy(destroyBg.gameObject, 0.3f);
        }

        //ギャラリーファイル情報を取得
        List<GalleryFileData> galleryFileDataList = GalleryDataManager.GetOpened(number);
        if (num < galleryFileDataList.Count) {
            GalleryFileData fileData = galleryFileDataList[num];
            if (fileData.type == GalleryType.Image) {
                string filePath = fileData.path;
                bg = Game.NewButton(0, 0, filePath, false, 110);
                // The near-instant fade makes the new button transparent first, so the following
                // 0.3 second fade rises from zero.
                iTween.FadeTo(bg.gameObject, 0, 0.0001f);
                iTween.FadeTo(bg.gameObject, 1, 0.3f);
                bg.OnClicked = () => {
                    ShowGallery(number, num + 1);
                };

                Vector3 bg_position = bg.transform.localPosition;
                bg_position.x = 0;
                bg_position.y = 0;
                bg.transform.localPosition = bg_position;

                float rate = 1.0f;
                // Scales the image to a height of 720: a 1080-pixel-tall image gives rate 0.667,
                // before the UNITY_SCALE factor.
                rate = 720 / bg.Size.y;

                Vector3 bg_scale = bg.transform.localScale;
                bg_scale.x = rate * Game.UNITY_SCALE;
                bg_scale.y = rate * Game.UNITY_SCALE;
                bg.transform.localScale = bg_scale;
            }
            else if (fileData.type == GalleryType.Movie) {
                string filePath = fileData.path;
                // The scene is hidden and the music stopped while the video plays. showLock stops
                // clicks and keys from starting another step until onComplete restores both and
                // moves on.
                showLock = true;
                sceneObject.SetActive(false);
                SoundController.StopBGM();

                Action onComplete = () => {
                    showLock = false;
                    sceneObject.SetActive(true);
                    SoundController.RePlayBGM();

                    ShowGallery(number, num + 1);
                };
                Game.PlayVideo(filePath, onComplete, false);
            }
            else {
                // File types other than image and movie are skipped by going straight to the next
                // entry.
                ShowGallery(number, num + 1);
            }
        }
        else {
            // Past the last file the viewer is already closed; the 0.3 second lock stops
            // ShowGallery from reopening a tile during the fade-out.
            showLock = true;
            StartCoroutine(Game.Delay(0.3f, () => {
                showLock = false;
            }));
        }
    }

    /// <summary>
    /// Closes the viewer without showing the remaining files, then locks for 0.3 seconds while the
    /// image fades out.
    /// </summary>
    private void CloseGallery()
    {
        if (showLock) {
            return;
        }

        if (bg != null) {
            destroyBg = bg;
            bg = null;

            iTween.FadeTo(destroyBg.gameObject, 0, 0.3f);
            Destroy(destroyBg.gameObject, 0.3f);

            showLock = true;
            StartCoroutine(Game.Delay(0.3f, () => {
                showLock = false;
            }));
        }
    }

    /// <summary>
    /// Checked every frame: cursor input is off while the viewer is open and back on once bg is
    /// cleared.
    /// </summary>
    void Update()
    {
        if (bg != null) {
            key.CursorInput = false;
        }
        else {
            key.CursorInput = true;
        }
    }

}
