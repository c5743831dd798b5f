/*
 * Shows the message history as a dimmed overlay of scrollable text lines, with optional voice
 * replay. SceneStart builds the overlay, the close button and the Scroll component. ShowLog must
 * then receive the log: it lays out the lines, records each line's midpoint in LogList, wires the
 * arrow keys and builds a paged scroll bar. Arrow keys, scroll-bar buttons and scrollTo all steer
 * through the shared IndexCount and scrollY. Update keeps the cursor and the bar marker in step
 * with the scroll position, and Remove hands control back to MainScene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BacklogScene : SceneBase
{
    /// <summary>
    /// One drawn line: its text, the invisible button stretched over it that takes the cursor and
    /// the voice click, and the vertical midpoint that the keys scroll to.
    /// </summary>
    class Log {
        public GameObject TextSprite;
        public Button MessageAreaButton;
        public int PosY;
    }

    /// <summary>
    /// Gap added below each line; it also offsets the voice button before that button is
    /// re-centred.
    /// </summary>
    const int space = 30;
    Button close;
    Button black;
    MainScene main;
    List<Log> LogList = new List<Log>();

    int yMin;
    int yMax;

    /// <summary>
    /// Target scroll offset, always a line's PosY minus 360; for example, PosY 500 gives 140.
    /// </summary>
    float scrollY;
    /// <summary>
    /// Index into LogList of the line that holds the keyboard cursor.
    /// </summary>
    int IndexCount;

    Scroll scroll;
    GameObject scrollber;
    SpriteBase scrollPosObj;
    Button[] scrollButtons;
    float scrollber_posX = 1200;
    float scrollber_posY = 160;

    protected override void SceneStart()
    {
        base.SceneStart();

        key.CreateCursor();
        // Raised here and lowered in Remove, so the two must stay paired.
        Game.Layer += 1;
        UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName("BacklogScene"));

        black = Game.NewButton(0, 0, "black", false, PriorityManager.PRIORITY_BACKLOG);
        black.gameObject.SetAlpha(0.75f);

        int backX = GameInitialize.DEFINITION.BACKLOG.back_posX;
        int backY = GameInitialize.DEFINITION.BACKLOG.back_posY;

        black.Scale(new Vector3(80, 45, 1));

        close = Game.BackButton(backX, backY, 200 + 50);
        // The back button and the cancel shortcut both close through Remove.
        close.OnClicked = Remove;
        key.ShortcutCancel = close;

        scroll = gameObject.AddComponent<Scroll>();
    }

    void Update()
    {
        if (key.target != null)
        {
            key.SetCursor(key.target);
        }

        // scrollber
        updateScrollPosObj();
    }

    /// <summary>
    /// Uses the Scroll component from SceneStart and stores main, which Remove needs. An empty list
    /// returns before any key handler or scroll bar is set up.
    /// </summary>
    public void ShowLog(MainScene.BackLog[] list, MainScene main)
    {
        this.main = main;
        if (list.Length == 0) return;

        // 最初の行の位置
        int posY = 80;

        // The loop stops before the last element, so the final entry of list is not drawn.
        for (int i = 0; i < list.Length - 1; i++)
        {
            MainScene.BackLog line = list[i];
            string message = line.message.TrimEnd();

            // Blank or whitespace-only messages get no record, so LogList indices differ from list
            // indices.
            if (!string.IsNullOrEmpty(message))
            {
                int lineTop = posY;

                // ログ格納用のクラス
                Log rec = new Log();
                LogList.Add(rec);
                
                GameObject textObject = Game.NewText(300, posY, 31 + 200, message, 18, new Rect(0, 0, 0, 0), line.color);
                float textHeight = textObject.GetComponent<MeshRenderer>().bounds.size.y;

                Button area = Game.NewButtonSlice(230, posY, "white", false, 230, new Vector2(820, textHeight));
                area.name = "log_object";
                //default非アクティブにしておくことでタッチへの反応がよくない問題をきっかけで修正
                area.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                textObject.transform.SetParent(area.transform);
                rec.MessageAreaButton = area;

                //初期状態からのスクロールで埋まるのを避けるための暫定対処
                area.GetComponent<Collider2D>().enabled = false;

                rec.TextSprite = textObject;

                scroll.Add(area);
                // Example: a 40-unit line starting at posY 80 moves posY to 120 and sets PosY to
                // 100. The gap then moves posY to 150.
                int lineHeight = (int)textObject.Height();
                yMax += lineHeight;
                posY += lineHeight;
                if ("" != line.voice && null != line.voice)
                {
                    var voiceButton = Game.NewButton(230, ((posY + lineTop) / 2) - space, "log_vo_off", false, 231);
                    voiceButton.OnClicked = () =>
                    {
                        // Four or more parts use the four-argument PlayVoice; otherwise only the
                        // first two parts are passed.
                        string[] strs = line.voice.Split('|');
                        controller.sound.SoundEffect("Voice", line.voiceEffect);
                        if (strs.Length >= 4)
                        {
                            SoundController.PlayVoice(strs[0], strs[1], strs[2], strs[3], null);
                            return;
                        }
                        SoundController.PlayVoice(strs[0], strs[1], null);
                    };
                    voiceButton.SetPressedImage("log_vo_on");
                    voiceButton.transform.SetParent(area.transform);
                    // Setting local y to 0 centres the button on its line, whatever y it was
                    // created with.
                    voiceButton.transform.localPosition = new Vector3(voiceButton.transform.localPosition.x, 0, voiceButton.transform.localPosition.z);

                    // A click anywhere on the line plays the same voice.
                    area.OnClicked = voiceButton.OnClicked;
                }

                rec.PosY = (posY + lineTop) / 2;

                posY += space;
                yMax += space; //行間
            }
        }

        yMax -= 360;
        yMin -= 360;

        // Scroll input hides the cursor until an arrow key sets it again.
        key.OnScroll = (cur, delta) => {
            key.ClearCursor();
        };

        // Up and Down step one line. Right and Left jump one scroll-bar segment through scrollTo,
        // which sets IndexCount before the clamp below.
        key.OnArrowKeyPress = (d) => {
            if(d == KeyInput.Direction.Down)
            {
                IndexCount += 1;
            }
            else if(d == KeyInput.Direction.Up)
            {
                IndexCount -= 1;
            }
            else if (d == KeyInput.Direction.Right)
            {
                float percentage = (scroll.ScrollObject.transform.position.y - scroll.yMin) / (scroll.yMax - scroll.yMin);
                // Finds the segment nearest the current offset and moves one past it; for example,
                // 5 buttons at 50% give round(4*0.5)+1 = 3, so pos = 3/4 = 0.75.
                float pos = (float)(Mathf.RoundToInt((scrollButtons.Length - 1) * percentage) + 1) / (scrollButtons.Length - 1);

                scrollTo(pos);
            }
            else if (d == KeyInput.Direction.Left)
            {
                float percentage = (scroll.ScrollObject.transform.position.y - scroll.yMin) / (scroll.yMax - scroll.yMin);
                float pos = (float)(Mathf.RoundToInt((scrollButtons.Length - 1) * percentage) - 1) / (scrollButtons.Length - 1);

                scrollTo(pos);
            }

            // With an empty LogList this leaves -1, which the guards below skip.
            if(IndexCount < 0)
            {
                IndexCount = 0;
            }
            else if(IndexCount >= LogList.Count)
            {
                IndexCount = LogList.Count -1;
            }

            if(IndexCount >= 0 && IndexCount < LogList.Count)
            {
                scrollY = LogList[IndexCount].PosY - 360;
            }

            scroll.ScrollToPosition(new Vector2(0, scrollY));

            if (IndexCount >= 0 && IndexCount < LogList.Count && LogList[IndexCount].MessageAreaButton != null)
            {
                key.target = LogList[IndexCount].MessageAreaButton.gameObject;
                key.SetCursor(key.target, true);
                return;
            }
            key.ClearCursor();
        };

        // 最終行
        IndexCount = LogList.Count - 1;
        if(IndexCount >= 0 && IndexCount < LogList.Count)
        {
            scrollY = LogList[IndexCount].PosY - 360;
        }

        scroll.DoScroll(new Vector3());

        key.SetLayer("UI", 0);
        // ↓オートスクロールが効かない問題の修正
        scroll.SetAutoBounds(new Rect(400, 0, 880, 720), new Rect(0, 200, 0, 200));
        scroll.DoScroll(new Vector3(0, -scrollY, 0));

        // スクールバーの実装
        int scrollberNum = Mathf.Min(Mathf.CeilToInt((scroll.yMax - scroll.yMin + 320) / 720), 10);
        setScrollBar(scrollberNum);
        updateScrollPosObj();

        if (IndexCount >= 0 && IndexCount < LogList.Count)
        {
            if (LogList[IndexCount].MessageAreaButton != null)
            {
                key.target = LogList[IndexCount].MessageAreaButton.gameObject;
                key.SetCursor(key.target,false);
            }
        }
    }

    /// <summary>
    /// Can run again: it keeps the container and the marker but rebuilds the buttons.
    /// </summary>
    void setScrollBar(int num)
    {
        if(scrollber == null)
        {
            scrollber = Game.NewGameObject();
            scrollber.name = "scrollber";
        }

        if (scrollButtons != null)
        {
            foreach (Button b in scrollButtons)
            {
                if (b != null) Destroy(b.gameObject);
            }
            scrollButtons = null;
        }

        // Moves the column down 20 per missing button, half the 40 spacing, so its middle stays at
        // 340. Three buttons sit at 300, 340 and 380; ten span 160 to 520.
        scrollber_posY = 160 + 20 * (10 - num);

        scrollButtons = new Button[num];
        for(int i = 0; i < scrollButtons.Length; i++)
        {
            scrollButtons[i] = Game.NewButton(scrollber_posX, scrollber_posY + 40 * i, "p04", false, 230);

            // Button i scrolls to fraction i/(num-1); a single button gets no handler.
            if(scrollButtons.Length > 1)
            {
                float pos = (float)i / (scrollButtons.Length - 1);
                scrollButtons[i].OnClicked = () => { scrollTo(pos); };
            }

            scrollButtons[i].transform.SetParent(scrollber.transform);
        }

        if(scrollPosObj == null)
        {
            scrollPosObj = Game.NewSprite(scrollber_posX, scrollber_posY, "p03", 231);
            scrollPosObj.transform.SetParent(scrollber.transform);
        }
    }

    /// <summary>
    /// Maps a fraction of the log to a line index; for example, 9 lines and pos 0.75 give
    /// round(8*0.75) = 6.
    /// </summary>
    public void scrollTo(float pos)
    {
        if (LogList.Count == 0) return;

        if(pos <= 0) // 最初の行へ
        {
            IndexCount = 0;
        }
        else if(pos >= 1) // 最後の行へ
        {
            IndexCount = LogList.Count - 1;
        }
        else
        {
            IndexCount = Mathf.RoundToInt((LogList.Count - 1) * pos);
        }

        scrollY = LogList[IndexCount].PosY - 360;
        scroll.ScrollToPosition(new Vector2(0, scrollY));
    }

    void updateScrollPosObj()
    {
        if(scrollPosObj != null)
        {
            // The marker snaps to the bar button nearest the scroll fraction; for example, 3
            // buttons at 60% give round(1.2) = 1, which places it 40 units below the first.
            float percentage = (scroll.ScrollObject.transform.position.y - scroll.yMin) / (scroll.yMax - scroll.yMin);
            scrollPosObj.setPos(scrollber_posX, scrollber_posY + (40 * Mathf.RoundToInt((scrollButtons.Length - 1) * percentage)), 1, 1);
        }
    }

    /// <summary>
    /// Depends on main having been set by ShowLog.
    /// </summary>
    public void Remove()
    {
        Game.Layer -= 1;
        main.BacklogClosed();
        Game.ReturnScene("MainScene");
    }
}
