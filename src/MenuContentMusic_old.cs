/*
 * Builds a music-player menu page: a player object with transport controls sits on the left, and a
 * scrollable track list built from a definition table sits on the right, all wired into the menu's
 * cursor navigation. Create sets everything up once. When a track starts, the player's OnPlay
 * callback moves the highlight or selection to that track's row. It also keeps the repeat button's
 * right link pointing at that row, so moving right from the controls lands on it. Each frame,
 * Update pulses the alpha of whichever control is selected, while LateUpdate re-fades list rows
 * only when the scroll position has changed.
 */
using UnityEngine;
using System.Collections.Generic;

class MenuContentMusic_old : MenuContentBase
{
    /// <summary>
    /// Maps each track to its list row. OnPlay finds the playing row by comparing each key with the
    /// player's LastMusicData using ==, and UpdateElementAlpha walks the values.
    /// </summary>
    protected Dictionary<MusicData, MenuContentElementBase> musicElements = new Dictionary<MusicData, MenuContentElementBase>();

    /// <summary>
    /// These drive the pulse in Update: alpha = 1 - PingPong(Time.time / 1.5, 0.6). A selected
    /// control therefore swings between 1.0 and 0.4, taking 0.6 * 1.5 = 0.9 s each way.
    /// </summary>
    float time_cycle = 1.5f;
    float alpha_reduction = 0.6f;

    private Scroll scroll;
    private MusicPlayer musicPlayer;

    //コントロールボタン
    private MenuContentElementBase elementPlayButton;
    private MenuContentElementBase elementNextButton;
    private MenuContentElementBase elementBeforeButton;
    private MenuContentElementBase elementShuffleButton;
    private MenuContentElementBase elementRepeatButton;
    private MenuContentElementBase elementSeek;

    public override void Create(CustomMenuSceneBase parentScene, int priority)
    {
        base.Create(parentScene, priority);

        contentType = MenuType.MUSIC;

        scroll = gameObject.AddComponent<Scroll>();

        musicPlayer = Game.NewGameObject().AddComponent<MusicPlayer>();
        musicPlayer.name = "MusicPlayer";
        musicPlayer.transform.SetParent(transform);
        musicPlayer.transform.localPosition = new Vector3(-210, 35);
        musicPlayer.Create(parentScene, priority);

        // If the cursor is on any transport button or the seek bar, the playing row only gets
        // Focus, so the cursor stays on the controls. Otherwise the cursor is in the list, so the
        // row is selected outright and the others are unselected. This callback reads control
        // fields that are assigned further down in Create, so it must not fire before Create
        // finishes.
        musicPlayer.OnPlay = delegate () { 
            if (elementPlayButton.IsSelect 
                || elementNextButton.IsSelect
                || elementBeforeButton.IsSelect
                || elementShuffleButton.IsSelect
                || elementRepeatButton.IsSelect
                || elementSeek.IsSelect
            ) {
                foreach (var key in musicElements.Keys)
                {
                    if (key == musicPlayer.LastMusicData)
                    {
                        musicElements[key].Focus();
                        elementRepeatButton.RightElement = musicElements[musicPlayer.LastMusicData]; 
                    }
                    else
                    {
                        musicElements[key].UnFocus();
                    }
                }
            } else {
                foreach (var key in musicElements.Keys)
                {
                    if (key == musicPlayer.LastMusicData)
                    {
                        musicElements[key].Select(false);
                        elementRepeatButton.RightElement = musicElements[musicPlayer.LastMusicData];
                    }
                    else
                    {
                        musicElements[key].UnSelect(false);
                    }
                }
            }
        };

        //===================================
        //コントロールボタン
        elementPlayButton = musicPlayer.PlayButton.gameObject.AddComponent<MenuContentElementBase>();
        // Each transport sprite gets a menu element so the key cursor can reach it. Submitting the
        // element runs the same handler as clicking the button, and adding it to elements puts it
        // in this content's element list.
        elementPlayButton.parentMenu = this;
        elementPlayButton.OnSubmit = musicPlayer.PlayButton.OnClicked;
        elements.Add(elementPlayButton);

        elementNextButton = musicPlayer.NextButton.gameObject.AddComponent<MenuContentElementBase>();
        elementNextButton.parentMenu = this;
        elementNextButton.OnSubmit = musicPlayer.NextButton.OnClicked;
        elements.Add(elementNextButton);

        elementBeforeButton = musicPlayer.BeforeButton.gameObject.AddComponent<MenuContentElementBase>();
        elementBeforeButton.parentMenu = this;
        elementBeforeButton.OnSubmit = musicPlayer.BeforeButton.OnClicked;
        elements.Add(elementBeforeButton);

        elementShuffleButton = musicPlayer.ShuffleButton.gameObject.AddComponent<MenuContentElementBase>();
        elementShuffleButton.parentMenu = this;
        elementShuffleButton.OnSubmit = musicPlayer.ShuffleButton.OnClicked;
        elements.Add(elementShuffleButton);

        elementRepeatButton = musicPlayer.RepeatButton.gameObject.AddComponent<MenuContentElementBase>();
        elementRepeatButton.parentMenu = this;
        elementRepeatButton.OnSubmit = musicPlayer.RepeatButton.OnClicked;
        elements.Add(elementRepeatButton);

        // The seek bar has no OnSubmit; it is driven only by the left/right handlers set below.
        elementSeek = musicPlayer.seek.AddComponent<MenuContentElementBase>();
        elementSeek.parentMenu = this;

        elements.Add(elementSeek);

        // The controls form one row, left to right: shuffle, before, play, next, repeat, with the
        // seek bar above all of them. Shuffle has no left link, and repeat's right link is set
        // only from a list row, either by OnPlay or by a row's left press.
        elementShuffleButton.RightElement = elementBeforeButton;
        elementShuffleButton.UpElement = elementSeek;
        // Each control's up handler records that control as the seek bar's DownElement on press,
        // so pressing down from the seek bar returns to the button the cursor came from.
        elementShuffleButton.OnUp = delegate(KeyInput.KeyPhase phase) {
            if (phase == KeyInput.KeyPhase.Press) {elementSeek.DownElement = elementShuffleButton;}
        };
        // R1 and L1 skip to the next or previous track from every control, from the seek bar and
        // from every list row.
        elementShuffleButton.OnR1 = delegate () {
            musicPlayer.PlayNext();
        };
        elementShuffleButton.OnL1 = delegate () {
            musicPlayer.PlayBefore();
        };


        elementBeforeButton.LeftElement = elementShuffleButton;
        elementBeforeButton.RightElement = elementPlayButton;
        elementBeforeButton.UpElement = elementSeek;
        elementBeforeButton.OnUp = delegate(KeyInput.KeyPhase phase) {
            if (phase == KeyInput.KeyPhase.Press) {elementSeek.DownElement = elementBeforeButton;}
        };
        elementBeforeButton.OnR1 = delegate () {
            musicPlayer.PlayNext();
        };
        elementBeforeButton.OnL1 = delegate () {
            musicPlayer.PlayBefore();
        };

        elementPlayButton.LeftElement = elementBeforeButton;
        elementPlayButton.RightElement = elementNextButton;
        elementPlayButton.UpElement = elementSeek;
        elementPlayButton.OnUp = delegate(KeyInput.KeyPhase phase) {
            if (phase == KeyInput.KeyPhase.Press) {elementSeek.DownElement = elementPlayButton;}
        };
        elementPlayButton.OnR1 = delegate () {
            musicPlayer.PlayNext();
        };
        elementPlayButton.OnL1 = delegate () {
            musicPlayer.PlayBefore();
        };

        elementNextButton.LeftElement = elementPlayButton;
        elementNextButton.RightElement = elementRepeatButton;
        elementNextButton.UpElement = elementSeek;
        elementNextButton.OnUp = delegate(KeyInput.KeyPhase phase) {
            if (phase == KeyInput.KeyPhase.Press) {elementSeek.DownElement = elementNextButton;}
        };
        elementNextButton.OnR1 = delegate () {
            musicPlayer.PlayNext();
        };
        elementNextButton.OnL1 = delegate () {
            musicPlayer.PlayBefore();
        };

        elementRepeatButton.LeftElement = elementNextButton;
        elementRepeatButton.UpElement = elementSeek;
        elementRepeatButton.OnUp = delegate(KeyInput.KeyPhase phase) {
            if (phase == KeyInput.KeyPhase.Press) {elementSeek.DownElement = elementRepeatButton;}
        };
        elementRepeatButton.OnR1 = delegate () {
            musicPlayer.PlayNext();            
        };
        elementRepeatButton.OnL1 = delegate () {
            musicPlayer.PlayBefore();
        };

        // Holding right fast-forwards and holding left rewinds. Releasing either key, or moving
        // the cursor off the seek bar through OnUnSelect, calls Normal, so playback does not stay
        // fast or rewinding once the cursor leaves.
        elementSeek.OnRight = delegate (KeyInput.KeyPhase phase)
        {
            if (phase == KeyInput.KeyPhase.Press)
            {
                musicPlayer.Fast();
            }
            else if (phase == KeyInput.KeyPhase.Release)
            {
                musicPlayer.Normal();
            }
        };

        elementSeek.OnLeft = delegate (KeyInput.KeyPhase phase)
        {
            if (phase == KeyInput.KeyPhase.Press)
            {
                musicPlayer.Rewind();
            }
            else if (phase == KeyInput.KeyPhase.Release)
            {
                musicPlayer.Normal();
            }
        };

        elementSeek.OnUnSelect = delegate ()
        {
            musicPlayer.Normal();
        };

        elementSeek.OnR1 = delegate () {
            musicPlayer.PlayNext();
        };
        elementSeek.OnL1 = delegate () {
            musicPlayer.PlayBefore();
        };

        //===============================
        // 再生リストエレメント
        GameObject list = Game.NewGameObject();
        list.name = "MusicList";
        list.transform.SetParent(transform);
        list.transform.localScale = Vector3.one;
        // Rows are placed at y = -50 * i inside this container, so row 0 sits at the container's
        // origin and row 10 sits 500 units below it.
        list.transform.localPosition = new Vector3(213.33333333f, 250);
        
        scroll.Add(list);

        // Each line of def/mediadef is split as CSV and fields 1 to 5 are read, so a line with
        // fewer than six fields throws an index error. int.Parse throws if field 1 is not an
        // integer.
        string[] mediadef = Script.LoadTextAndSplit("def/mediadef");
        for (int i = 0; i < mediadef.Length; i++)
        {
            string[] def = Script.SplitCSV(mediadef[i]);
            int id = int.Parse(def[1]);
            string movieName = def[2];
            string musicName = def[3];
            string musicTitle = def[4];
            string comment = def[5];
            
            float x = 0;
            float y = -50 * i;

            MusicData musicData = new MusicData(musicTitle, musicName);
            musicPlayer.AddMusicData(musicData);
            
            // Row labels are numbered from 1. The row is created at 0,0, then reparented into the
            // list and moved to its slot while keeping its own z.
            MenuContentElementMusic element = ContentElementMusic(0, 0, priority, i + 1, musicTitle);
            element.transform.SetParent(list.transform);
            element.transform.localPosition = new Vector3(x, y, element.transform.localPosition.z);

            // Keeps the selected row within world y 0 to -500. The row's world y is the scroll
            // object's y plus the row's local y. Above the band, ScrollToPosition receives -y;
            // below it, it receives -500 - y. For example, with the scroll at world y 0, row 12 (y
            // = -600) is at -600, below -500, so the argument is 100. With the scroll at 250, the
            // same row is at -350 and no scroll happens.
            element.OnSelect = delegate () {
                float listGlobalPosY = scroll.ScrollObject.transform.position.y + y;
                if (listGlobalPosY > 0)
                {
                    scroll.ScrollToPosition(new Vector2(0, -y));
                }
                else if (listGlobalPosY < -500)
                {
                    scroll.ScrollToPosition(new Vector2(0, -500.0f - y));
                }
            };
            element.OnSubmit = delegate () {
                musicPlayer.Play(musicData, false);
            };

            // Moving left from any row goes to the repeat button. The press also records this row
            // as the repeat button's right link and keeps the row highlighted with Focus, so
            // moving right again returns to it.
            element.LeftElement = elementRepeatButton;
            element.OnLeft = delegate (KeyInput.KeyPhase phase) {
                if (phase == KeyInput.KeyPhase.Press)
                {
                    elementRepeatButton.RightElement = element;
                    element.Focus();
                }
            };
            element.OnR1 = delegate () {
                musicPlayer.PlayNext();
            };
            element.OnL1 = delegate () {
                musicPlayer.PlayBefore();
            };

            musicElements.Add(musicData, element);
        }

        // Rows at 0 to -500, 50 apart, make 11 visible rows. Each extra track extends the scroll
        // bound by 50, so 15 tracks give 50 * 4 = 200, and 11 or fewer allow no scrolling.
        if (musicElements.Count > 11)
        {
            scroll.SetScrollBounds(0, 50 * (musicElements.Count - 11), 0.0f, 0.0f);
        }
        else
        {
            scroll.SetScrollBounds(0, 0, 0.0f, 0.0f);
        }

        //===============================
        //Scrollボタン
        Button up = Game.NewButton_ByCenterXY(0, 0, "bs01_u_off", false, priority);
        up.SetPressedImage("bs01_u_on");
        up.name = "UP";
        up.transform.SetParent(transform);
        up.transform.localPosition = new Vector3(430, 265, up.transform.localPosition.z);
        // Holding an arrow scrolls 500 units per second. The distance is scaled by frame time, so
        // the speed does not depend on frame rate.
        up.OnHold = delegate ()
        {
            scroll.DoScroll(Vector3.up * 500.0f * Time.deltaTime);
        };

        Button down = Game.NewButton_ByCenterXY(0, 0, "bs01_d_off", false, priority);
        down.SetPressedImage("bs01_d_on");
        down.name = "DOWN";
        down.transform.SetParent(transform);
        down.transform.localPosition = new Vector3(430, -265, down.transform.localPosition.z);
        down.OnHold = delegate ()
        {
            scroll.DoScroll(Vector3.down * 500.0f * Time.deltaTime);
        };

        // Rows are linked up and down in the order musicElements.Values yields them. The first row
        // gets no UpElement and the last gets no DownElement, so the cursor does not wrap.
        var contents = new List<MenuContentElementBase>(musicElements.Values);

        //===============================
        //カーソル移動用リンク
        for (int i = 0; i < contents.Count; i++)
        {
            if (i > 0)
            {
                contents[i - 1].DownElement = contents[i];
                contents[i].UpElement = contents[i - 1];
            }
        }

        // Applies the edge fades once now, because LateUpdate only refreshes them after the scroll
        // moves.
        UpdateElementAlpha();

        // Create needs at least one track: with an empty definition list, contents[0] throws.
        firstElement = contents[0];
        
    }

    float lastScrollPosY;
    /// <summary>
    /// LateUpdate runs after every Update in the frame, so it sees this frame's scroll movement. It
    /// re-fades the rows only when the scroll object's world y differs from the last value seen.
    /// </summary>
    void LateUpdate()
    {
        if (scroll.ScrollObject.transform.position.y != lastScrollPosY)
        {
            lastScrollPosY = scroll.ScrollObject.transform.position.y;
            UpdateElementAlpha();
        }
    }

    /// <summary>
    /// The null checks skip the fades for any control not yet created. An unselected control's
    /// sprite is reset to alpha 1, and a selected one is pulsed. Shuffle and repeat copy the
    /// button's whole colour onto their icon images, and the seek bar pulses its pointer sprite
    /// rather than the bar itself.
    /// </summary>
    void Update()
    {
        if (elementPlayButton != null)
        {
            float alpha = 1.0f;
            if (elementPlayButton.IsSelect)
            {
                alpha = 1.0f - Mathf.PingPong(Time.time / time_cycle, alpha_reduction);
            }            
            Color color = musicPlayer.PlayButton.GetComponent<SpriteRenderer>().color;
            color.a = alpha;
            musicPlayer.PlayButton.GetComponent<SpriteRenderer>().color =  color;
        }
        if (elementNextButton != null)
        {
            float alpha = 1.0f;
            if (elementNextButton.IsSelect)
            {
                alpha = 1.0f - Mathf.PingPong(Time.time / time_cycle, alpha_reduction);
            }            
            Color color = musicPlayer.NextButton.GetComponent<SpriteRenderer>().color;
            color.a = alpha;
            musicPlayer.NextButton.GetComponent<SpriteRenderer>().color =  color;
        }
        if (elementBeforeButton != null)
        {
            float alpha = 1.0f;
            if (elementBeforeButton.IsSelect)
            {
                alpha = 1.0f - Mathf.PingPong(Time.time / time_cycle, alpha_reduction);
            }
            Color color = musicPlayer.BeforeButton.GetComponent<SpriteRenderer>().color;
            color.a = alpha;
            musicPlayer.BeforeButton.GetComponent<SpriteRenderer>().color =  color;
        }
        if (elementShuffleButton != null)
        {
            float alpha = 1.0f;
            if (elementShuffleButton.IsSelect)
            {
                alpha = 1.0f - Mathf.PingPong(Time.time / time_cycle, alpha_reduction);
            }
            Color color = musicPlayer.ShuffleButton.GetComponent<SpriteRenderer>().color;
            color.a = alpha;
            musicPlayer.ShuffleButton.GetComponent<SpriteRenderer>().color =  color;
            musicPlayer.ShuffleImage.GetComponent<SpriteRenderer>().color =  color;
        }
        if (elementRepeatButton != null)
        {
            float alpha = 1.0f;
            if (elementRepeatButton.IsSelect)
            {
                alpha = 1.0f - Mathf.PingPong(Time.time / time_cycle, alpha_reduction);
            }
            Color color = musicPlayer.RepeatButton.GetComponent<SpriteRenderer>().color;
            color.a = alpha;
            musicPlayer.RepeatButton.GetComponent<SpriteRenderer>().color =  color;
            musicPlayer.RepeatImage.GetComponent<SpriteRenderer>().color =  color;
        }
        if (elementSeek != null)
        {
            float alpha = 1.0f;
            if (elementSeek.IsSelect)
            {
                alpha = 1.0f - Mathf.PingPong(Time.time / time_cycle, alpha_reduction);
            }
            Color color = musicPlayer.seek_pointer.GetComponent<SpriteRenderer>().color;
            color.a = alpha;
            musicPlayer.seek_pointer.GetComponent<SpriteRenderer>().color =  color;
        }
    }

    /// <summary>
    /// Fades rows over 35 units at each edge of the visible band. Rows above world y 35 or below
    /// -535 are hidden. Between 0 and 35, alpha = (35 - y) / 35, so y = 14 gives 0.6. Between -500
    /// and -535, alpha = (y + 535) / 35, so y = -521 gives 0.4. Rows inside the band are opaque.
    /// The casts hold because Create fills musicElements only with rows from ContentElementMusic.
    /// </summary>
    private void UpdateElementAlpha()
    {
        foreach (var element in musicElements.Values)
        {
            float listGlobalPosY = scroll.ScrollObject.transform.position.y + element.transform.localPosition.y;

            if (listGlobalPosY > 35)
            {
                ((MenuContentElementMusic)element).SetAlpha(0);
            }
            else if (listGlobalPosY > 0)
            {
                ((MenuContentElementMusic)element).SetAlpha((35 - listGlobalPosY) / 35);
            }
            else if (listGlobalPosY < -535)
            {
                ((MenuContentElementMusic)element).SetAlpha(0);
            }
            else if (listGlobalPosY < -500)
            {
                ((MenuContentElementMusic)element).SetAlpha((listGlobalPosY + 535) /  35);
            }
            else
            {
                ((MenuContentElementMusic)element).SetAlpha(1);
            }
        }
    }
}
