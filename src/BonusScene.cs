/*
 * Shows a bonus image gallery: thumbnails in pages of twelve, each opening a click-through viewer
 * of one or more full-screen images with optional captions. SceneStart reads the definition file
 * into GalleryList, grouping consecutive rows that share an id into one entry. It then sets up the
 * page indicator and the key handlers and draws the first page through ChangePage. Clicking a
 * thumbnail calls ShowImage, which replaces the open image on each click and closes the viewer
 * after the last one. The field bg doubles as the open-viewer flag: while it is set, Update blocks
 * cursor input and the back button and page changes do nothing.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BonusScene : SceneBase
{
    /// <summary>
    /// All rows sharing one id. Every row adds one thumb, one image and one caption, so the three
    /// lists stay the same length.
    /// </summary>
    class BonusGalleryLine
    {
        public int id;
        public int count;
        public List<string> thumb = new List<string>();
        public List<string> image = new List<string>();
        public List<BonusGalleryText> galleryText = new List<BonusGalleryText>();
    }

    /// <summary>
    /// Caption drawn over one image; a missing or unparsed column leaves the default here.
    /// </summary>
    class BonusGalleryText
    {
        public int fontsize;
        public Color TextColor = Color.black;
        public bool outline;
        public int posX;
        public int posY;
        public string text = "";
    }

    int page;
    int pageMax;
    Button[] pageButton = new Button[7];

    string[] list;

    List<Button> galButton = new List<Button>();

    GameObject ThumbList;

    /// <summary>
    /// Full-screen image button of the open viewer; null while the grid is showing.
    /// </summary>
    Button bg;
    Button destroyBg;
    /// <summary>
    /// White copies that form the caption outline, destroyed on the next ShowImage call.
    /// </summary>
    List<GameObject> outline = new List<GameObject>();
    Button lastClickButton;
    /// <summary>
    /// Keyed by id; ChangePage needs the keys to run from 1 to Count without gaps, or its indexer
    /// throws.
    /// </summary>
    SortedDictionary<int, BonusGalleryLine> GalleryList = new SortedDictionary<int, BonusGalleryLine>();

    GameObject overText;
    GameObject destroyText;

    PageIndicator pageIndicator;

    /// <summary>
    /// Set for 0.3 seconds after the viewer closes; ShowImage returns at once meanwhile.
    /// </summary>
    bool showImageLock = false;

    protected override void SceneStart()
    {
        base.SceneStart();

        ThumbList = Game.NewGameObject();

        Game.NewSprite(0, 0, "bg01", 0, false);

        Button backButton = Game.BackButton(10, 10, 50);
        // Ignored while an image is open.
        backButton.OnClicked = () =>
        {
            if (bg == null)
            {
                Game.ReturnScene();
            }
        };

        string[] lines = Script.LoadTextAndSplit("def/bonusdef");

        int n = -1;
        int c = 0;
        BonusGalleryLine l = new BonusGalleryLine();

        foreach (string text in lines)
        {
            string[] columns = Script.SplitCSV(text);

            // Pads short rows with null columns and drops extra ones, so indices 0 to 9 are always
            // valid. TryParse fails on null and keeps the defaults.
            Array.Resize(ref columns, 10);

            // A row joins the previous entry only when it directly follows a row with the same id.
            // An id that returns later replaces its earlier entry, and a non-numeric id throws.
            if (n != int.Parse(columns[1]))
            {
                n = int.Parse(columns[1]);
                l = new BonusGalleryLine();
                c = 0;
                l.id = n;
                GalleryList[n] = l;
            }

            l.thumb.Add(columns[2]);
            l.image.Add(columns[3]);

            BonusGalleryText caption = new BonusGalleryText();

            int fontsize = 0;
            int outline = 0;
            int x = 0;
            int y = 0;

            if (int.TryParse(columns[4], out fontsize))
            {
                caption.fontsize = fontsize;
            }

            // Unknown colour names keep black.
            switch (columns[5])
            {
                case "black": caption.TextColor = Color.black; break;
                case "white": caption.TextColor = Color.white; break;
                case "red": caption.TextColor = Color.red; break;
                case "green": caption.TextColor = Color.green; break;
                case "blue": caption.TextColor = Color.blue; break;
            }

            // Only the value 1 turns the outline on.
            if (int.TryParse(columns[6], out outline))
            {
                caption.outline = outline == 1;
            }

            if(int.TryParse(columns[7], out x))
            {
                caption.posX = x;
            }

            if (int.TryParse(columns[8], out y))
            {
                caption.posY = y;
            }

            caption.text = columns[9];

            l.galleryText.Add(caption);

            c++;
            l.count = c;
        }

        // Example: 25 entries make ceil(25/12) = 3 pages.
        pageMax = (int)Math.Ceiling((float)GalleryList.Count / 12);

        pageIndicator = PageIndicator.NewPageIndicator(key, pageMax, 30);
        pageIndicator.OnChangePage = (pi) =>
        {
            if (bg == null)
            {
                page = pi;
                ChangePage();
            }
        };

        key.ShortcutCancel = backButton;
        Game.NewSprite(440, 10, "l11", 50);

        // Submit advances the open image, just like clicking it.
        key.OnSubmitKey = () =>
        {
            if (bg != null)
                bg.OnClicked();
        };

        //キーレイヤーを設定
        key.SetLayer("Default", Game.Layer);

        ChangePage();
    }

    void Update()
    {
        if (bg != null)
        {
            key.ClearCursor();
            key.target = null;
            key.CursorInput = false;//マウス操作の禁止
        }
        else
        {
            key.CursorInput = true;//マウス入力を再開する
        }
    }

    /// <summary>
    /// Rebuilds the grid for the current page from scratch. The old container and every thumbnail
    /// and badge under it are destroyed first.
    /// </summary>
    void ChangePage()
    {
        //着いでにサムネをチェック

        Destroy(ThumbList);
        Resources.UnloadUnusedAssets();

        key.ClearCursor();
        galButton.Clear();

        ThumbList = Game.NewGameObject();


        // entryId counts from 1 and is used as the GalleryList key, so page 1 covers keys 13 to 24.
        int entryId = page * 12;

        for (int y = 0; y < 3; y++)
            for (int x = 0; x < 4; x++)
            {

                entryId++;
                if (entryId > GalleryList.Count)
                {
                    // Ends only the inner loop; each later row stops at once, because entryId keeps
                    // growing.
                    break;
                }
                //中央座標を起点にしたいい感じの間隔
                float thumbX = 199 + 294 * x;
                // Example: column 3, row 2 centres at (1081, 550).
                float thumbY = 210 + 170 * y;

                BonusGalleryLine l = GalleryList[entryId];

                //サムネ背景
                Game.NewSprite_ByCenterXY(thumbX, thumbY, "c10", 29).gameObject.transform.parent = ThumbList.transform;//サムネ領域

                //同一idであるもののから検索している

                string thumbImage = "";
                int count = 0;
                int first = 0;
                // Takes the first non-empty thumbnail of the entry. count ends equal to
                // image.Count.
                for (int i = 0; i < l.image.Count; i++)
                {
                    if (thumbImage == "")
                    {
                        thumbImage = l.thumb[i];
                        first = i;
                    }

                    count++;
                }

                if (thumbImage != "")
                {//隠さない　隠す所も作りたいときはパスを何とかしてください
                    Button thumbButton = Game.NewButton_ByCenterXY(thumbX, thumbY, thumbImage, false, 30);
                    thumbButton.OnClicked = () =>
                    {
                        if (bg == null)
                        {
                            lastClickButton = thumbButton;
                            // first is the index of the chosen thumbnail, so the viewer opens on
                            // the matching image.
                            ShowImage(l,first);
                        }
                    };
                    thumbButton.gameObject.transform.parent = ThumbList.transform;
                    galButton.Add(thumbButton);

                }
                else
                {
                    // An entry with no thumbnail gets a placeholder without a click handler; it
                    // stays reachable by keys.
                    Button thumbButton = Game.NewButton_ByCenterXY(thumbX, thumbY, "c10", false, 30);
                    //コントローラーに100以上の物理番号を与えたくないのでゲームオブジェクトでの登録
                    thumbButton.gameObject.transform.parent = ThumbList.transform;
                    galButton.Add(thumbButton);
                }

                // The badge appears only for entries with more than one image.
                if (l.image.Count > 1)
                {
                    ThumbCount(x, y, count, l.image.Count);
                    l.count = count;
                }
            }

        if (galButton.Count > 0)
        {
            // Orders the buttons for key navigation and starts the cursor on the first one.
            KeyInput.SetAutoOrder(galButton.ToArray(), 1, 1, float.MaxValue, float.MaxValue);
            key.FirstTarget = galButton[0].gameObject;
        }

    }


    /// <summary>
    /// Draws a "count/max" badge offset by (+142, +80) from the thumbnail centre. Digit sprites are
    /// looked up by number, so each value shown needs its own sprite.
    /// </summary>
    void ThumbCount(int i, int j, int count, int max)
    {
        // Zero or negative values draw nothing.
        if (count <= 0 || max <= 0) { return; }

        float x = 341 + 294 * i;
        float y = 290 + 170 * j;

        int depth = 31;//サムネの表示順に左右する

        Game.NewSprite(x - 60 + 6, y - 60 + 26, "q4_n" + count.ToString(), depth + 1).gameObject.transform.parent = ThumbList.transform;
        Game.NewSprite(x - 60 + 20, y - 60 + 26, "q4_sh", depth + 1).gameObject.transform.parent = ThumbList.transform;
        Game.NewSprite(x - 60 + 33, y - 60 + 26, "q4_n" + max.ToString(), depth + 1).gameObject.transform.parent = ThumbList.transform;

        Game.NewSprite(x - 60, y - 60, "q04", depth).gameObject.transform.parent = ThumbList.transform;
    }

    void ShowImage(BonusGalleryLine bonus,int num)
    {
        Debug.Log("ShowImage"+bonus.image[0] + (num).ToString());
        // Calls made during the 0.3-second lock after closing are dropped.
        if (showImageLock) { return; }

        // The previous image and caption fade out over 0.3 seconds before removal, while the new
        // image fades in.
        if (bg != null)
        {

            destroyBg = bg;
            bg = null;

            pageIndicator.active = true;

            iTween.FadeTo(destroyBg.gameObject, 0, 0.3F);
            Destroy(destroyBg.gameObject, 0.3F);
        }

        if (overText != null)
        {
            destroyText = overText;
            overText = null;

            iTween.FadeTo(destroyText, 0, 0.3F);
            Destroy(destroyText, 0.3F);
        }

        //枠
        while (outline.Count > 0)
        {
            Destroy(outline[0]);
            outline.RemoveAt(0);
        }

        // An index past the end, such as the 9999 sent after the last image, closes the viewer and
        // returns the cursor to the thumbnail that opened it.
        if (num >= bonus.image.Count)
        {//最後の画像を見せてからもう一度クリックした場合、またギャラリーモードに戻る処理
            bg = null;
            pageIndicator.active = true;

            showImageLock = true;

            if (lastClickButton != null)
            {
                key.target = lastClickButton.gameObject;
            }
            else
            {
                key.target = key.FirstTarget;
            }
            key.SetCursor(key.target,false);

            StartCoroutine(Game.Delay(0.3F, () =>
            {
                showImageLock = false;
            }));

            return;
        }
        //背景
        bg = Game.NewButton(0, 0, bonus.image[num], false, 101, null, false);
        bg.OnClicked = () =>
        {
            if ((num + 1) < bonus.image.Count)
            {
                ShowImage(bonus, num + 1);


            }
            else
            {
                ShowImage(bonus, 9999);
            }
        };

        pageIndicator.active = false;

        // The first tween makes the image transparent almost at once, so the second can fade it
        // in.
        iTween.FadeTo(bg.gameObject, 0, 0.0001F);
        iTween.FadeTo(bg.gameObject, 1, 0.3F);

        Vector3 v = bg.transform.localPosition;
        v.x = 0;
        v.y = 0;
        bg.transform.localPosition = v;

        // Always true for an index in range, since every row adds a caption.
        if(num < bonus.galleryText.Count)
        {
            BonusGalleryText g = bonus.galleryText[num];

            if (!string.IsNullOrEmpty(g.text))
            {
                overText = Game.NewText(g.posX, g.posY, 103, g.text, g.fontsize, new Rect(), Color.black);

                TextMesh t = overText.GetComponent<TextMesh>();
                if (t != null)
                {
                    t.color = g.TextColor;

                    if (g.outline)
                    {
                        var copyText1 = Instantiate(t);
                        var copyText2 = Instantiate(t);
                        var copyText3 = Instantiate(t);
                        var copyText4 = Instantiate(t);
                        var copyText5 = Instantiate(t);
                        var copyText6 = Instantiate(t);
                        var copyText7 = Instantiate(t);
                        var copyText8 = Instantiate(t);

                        // Eight white copies, each shifted one unit in one of the eight directions
                        // and one unit along z, form the outline. They are parented to the caption
                        // so they share its transform.
                        float o = 1;

                        copyText1.transform.parent = t.transform;
                        copyText1.color = Color.white;
                        copyText1.transform.Translate(o, -o, 1);
                        outline.Add(copyText1.gameObject);

                        copyText2.transform.parent = t.transform;
                        copyText2.color = Color.white;
                        copyText2.transform.Translate(o, o, 1);
                        outline.Add(copyText2.gameObject);

                        copyText3.transform.parent = t.transform;
                        copyText3.color = Color.white;
                        copyText3.transform.Translate(-o, o, 1);
                        outline.Add(copyText3.gameObject);

                        copyText4.transform.parent = t.transform;
                        copyText4.color = Color.white;
                        copyText4.transform.Translate(-o, -o, 1);
                        outline.Add(copyText4.gameObject);

                        copyText5.transform.parent = t.transform;
                        copyText5.color = Color.white;
                        copyText5.transform.Translate(o, 0, 1);
                        outline.Add(copyText5.gameObject);

                        copyText6.transform.parent = t.transform;
                        copyText6.color = Color.white;
                        copyText6.transform.Translate(-o, 0, 1);
                        outline.Add(copyText6.gameObject);

                        copyText7.transform.parent = t.transform;
                        copyText7.color = Color.white;
                        copyText7.transform.Translate(0, o, 1);
                        outline.Add(copyText7.gameObject);

                        copyText8.transform.parent = t.transform;
                        copyText8.color = Color.white;
                        copyText8.transform.Translate(0, -o, 1);
                        outline.Add(copyText8.gameObject);
                    }
                }
            }
            
        }
        
        float f = 1.0F;

        // Scales the image so its height fills 720 units; for example, a 1080-high image gets
        // 720/1080 = 0.667 times UNITY_SCALE on x and y.
        f = 720F / bg.Size.y;

        Vector3 localScale = bg.transform.localScale;
        localScale.x = f * Game.UNITY_SCALE;
        localScale.y = f * Game.UNITY_SCALE;

        bg.transform.localScale = localScale;
    }

}
