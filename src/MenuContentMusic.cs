/*
 * Lists the tracks from def/mediadef as a scrolling column of rows beside a MusicPlayer; selecting
 * a row scrolls it into view and marks its track as focused, and submitting plays it. The player's
 * OnPlay callback highlights the row of the track now playing. Fixed keys map straight to player
 * controls, other keys go to the selected row. Rows fade near the top and bottom of a 500-unit
 * band, recomputed in LateUpdate whenever the list has moved.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

internal class MenuContentMusic : MenuContentBase
{
    /// <summary>
    /// Maps each track to its row so OnPlay can highlight the playing track and
    /// GetSelectedElementMusic can find the selected row.
    /// </summary>
    protected Dictionary<MusicData, MenuContentElementMusic> musicElements = new Dictionary<MusicData, MenuContentElementMusic>();

    Scroll scroll;
    MusicPlayer musicPlayer;
    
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
        musicPlayer.OnPlay = (() =>
        {
            // The row whose key matches LastMusicData is selected and every other row unselected,
            // with false passed to both calls.
            foreach (var element in musicElements)
            {
                if(element.Key == musicPlayer.LastMusicData)
                    element.Value.Select(false);
                else
                    element.Value.UnSelect(false);
            }
        });
        ShortcutL1 = musicPlayer.BeforeButton;
        ShortcutR1 = musicPlayer.NextButton;

        GameObject obj = Game.NewGameObject();
        obj.name = "MusicList";
        obj.transform.SetParent(transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(400.0f / 3f * 4f / 3f, 250);

        scroll.Add(obj);

        // Columns: 1 = number, 2 = path, 3 = music file, 4 = title, 5 = kind. A line with fewer
        // than six fields throws.
        string[] lines = Script.LoadTextAndSplit("def/mediadef");
        for(int i=0; i<lines.Length; i++)
        {
            string[] data = Script.SplitCSV(lines[i]);
            int No = int.Parse(data[1]);
            string path = data[2];
            string musicName = data[3];
            string musicTitle = data[4];
            string kind = data[5];

            float x = 0;
            // Rows are stacked 50 units apart downward from the list origin.
            float y = -50 * i;

            MusicData musicData = new MusicData(musicTitle, musicName);
            musicPlayer.AddMusicData(musicData);
            MenuContentElementMusic element = ContentElementMusic(0, 0, priority, i+1, musicTitle);
            element.transform.SetParent(obj.transform);
            element.transform.localPosition = new Vector3(x,y,element.transform.localPosition.z);
            element.OnSelect = (() =>
            {
                // checkY is the row's offset from the top of the visible band; above 0 the list
                // scrolls so the row sits at the top, below -500 so it sits at the bottom, e.g.
                // row 12 (y -600) unscrolled gives -635 and a target of (0, 100).
                float checkY = scroll.ScrollObject.transform.localPosition.y + y - 35;
                if (checkY > 0)
                {
                    scroll.ScrollToPosition(new Vector2(0, -y));
                } 
                else if (checkY < -500)
                {
                    scroll.ScrollToPosition(new Vector2(0, -500-y));
                }
                    
                musicPlayer.ForcusedMusicData = musicData;
            });
            element.OnSubmit = (() =>
            {
                musicPlayer.Play(musicData);
            });
            musicElements.Add(musicData, element);
        }
        // Eleven rows fit without scrolling; each extra row adds 50 units of range, so 15 tracks
        // give 200.
        if(musicElements.Count>11)
            scroll.SetScrollBounds(0, 50*(musicElements.Count-11), 0, 0);
        else
            scroll.SetScrollBounds(0, 0, 0, 0);


        Button UpButton = Game.NewButton_ByCenterXY(0, 0, "bs01_u_off", false, priority, null, true);
        UpButton.SetPressedImage("bs01_u_on");
        UpButton.name = "UP";
        UpButton.transform.SetParent(transform);
        UpButton.transform.localPosition = new Vector3(430, 265, UpButton.transform.localPosition.z);
        UpButton.OnHold = (() =>
        {
            // Held buttons scroll 500 units per second, scaled by frame time.
            scroll.DoScroll(Vector3.up * 500 * Time.deltaTime);
        });

        Button DownButton = Game.NewButton_ByCenterXY(0, 0, "bs01_d_off", false, priority, null, true);
        DownButton.SetPressedImage("bs01_d_on");
        DownButton.name = "DOWN";
        DownButton.transform.SetParent(transform);
        DownButton.transform.localPosition = new Vector3(430, -265, DownButton.transform.localPosition.z);
        DownButton.OnHold = (() =>
        {
            scroll.DoScroll(Vector3.down * 500 * Time.deltaTime);
        });
        
        List<MenuContentElementMusic> list = new List<MenuContentElementMusic>(musicElements.Values);
        // Each row links to the next as its down neighbour and back as up; the ends do not wrap.
        for (int i = 0; i < list.Count; i++)
        {
            if (i > 0)
            {
                list[i - 1].DownElement = list[i];
                list[i].UpElement = list[i - 1];
            }
        }

        UpdateElementAlpha();
        
        firstElement = list[0];
    }

    /// <summary>
    /// Arrow keys speed up or rewind while pressed and return to normal speed on release; Z stops
    /// playback or otherwise submits the selected row; C, A and S cycle the mode and play the
    /// previous or next track. Other keys are forwarded to the selected element, returning false
    /// only when none is selected.
    /// </summary>
    public override bool Key(KeyCode keyCode, KeyInput.KeyPhase phase)
    {
        switch (keyCode)
        {
            case KeyCode.RightArrow:
                if (phase == KeyInput.KeyPhase.Press)
                    musicPlayer.Fast();
                else if (phase == KeyInput.KeyPhase.Release)
                    musicPlayer.Normal();
                return true;
            case KeyCode.LeftArrow:
                if (phase == KeyInput.KeyPhase.Press)
                    musicPlayer.Rewind();
                else if (phase == KeyInput.KeyPhase.Release)
                    musicPlayer.Normal();
                return true;
            case KeyCode.Z:
                if (musicPlayer.IsPlaying)
                    musicPlayer.Stop();
                else
                {
                    MenuContentElementMusic element = GetSelectedElementMusic();
                    if (element != null && element.OnSubmit != null)
                        element.OnSubmit();
                }
                return true;
            case KeyCode.C:
                musicPlayer.ModeNext();
                return true;
            case KeyCode.A:
                musicPlayer.PlayBefore();
                return true;
            case KeyCode.S:
                musicPlayer.PlayNext();
                return true;
            default:
                MenuContentElementBase e = GetSelectedElement();
                if (e != null)
                {
                    e.Key(keyCode, phase);
                    return true;
                }
                else
                {
                    return false;
                }
        }
    }

    public MenuContentElementMusic GetSelectedElementMusic()
    {
        foreach (var element in musicElements.Values)
        {
            if (element.IsSelect)
                return element;
        }

        return null;
    }

    float lastScrollPosY;
    private void LateUpdate()
    {
        // Compares world height with the last seen value so alpha is recomputed only on frames
        // where the list moved; the field starts at 0.
        if (scroll.ScrollObject.transform.position.y != lastScrollPosY)
        {
            lastScrollPosY = scroll.ScrollObject.transform.position.y;
            UpdateElementAlpha();
        }
    }

    void UpdateElementAlpha()
    {
        foreach (var e in musicElements.Values)
        {
            // Offset from the band top; alpha is 1 from 0 to -500 and fades linearly over 35 units
            // beyond each edge, e.g. posY 14 gives (35 - 14) / 35 = 0.6 and posY -521 gives 14 /
            // 35 = 0.4.
            float posY = scroll.ScrollObject.transform.localPosition.y + e.transform.localPosition.y - 35;
            if (posY > 35)
            {
                e.SetAlpha(0);
            }
            else if (posY > 0)
            {
                e.SetAlpha((35 - posY) / 35);
            }
            else if (posY < -535)
            {
                e.SetAlpha(0);
            }
            else if (posY < -500)
            {
                e.SetAlpha((posY + 535) / 35);
            }
            else
            {
                e.SetAlpha(1);
            }
        }
    }
}
