/*
 * Shows the unlocked note or dictionary entries as a scrollable list of buttons, with a detail
 * panel for the entry that was picked. OpenWordScene loads the scene additively and queues a task
 * that sets Data. The WordStart coroutine waits for Data, then builds the UI and calls Load, which
 * parses the definition text into list, FilterList and ConditionList and makes one button per
 * entry. Sort then orders list and sets each entry's show flag, and Page lays out the visible
 * buttons, the dot scroll bar and key navigation. ShowText draws the detail panel and marks the
 * entry read. SceneActivate repeats Sort and Page on returning from the option overlay.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class WordScene : SceneBase
{
    private Scroll scroll;

    private GameObject rightText;
    private GameObject scrollber;
    private SpriteBase scrollPosObj;
    private Button[] scrollButtons;
    private SpriteBase noData;
    /// <summary>
    /// X stays fixed; setScrollBar recomputes Y from the dot count.
    /// </summary>
    private float scrollber_posX = 475f;
    private float scrollber_posY = 250f;

    /// <summary>
    /// Sort turns this into a +1 or -1 multiplier on its comparison.
    /// </summary>
    public bool IsAscent;
    /// <summary>
    /// Picks which of s0, s1 or s2 Sort compares.
    /// </summary>
    public enum SortOrder { S0, S1, S2 }
    public enum WordData { None, Note, Dictionary };
    public WordData Data = WordData.None;
    public enum FilterMode { None, Read, Filter };
    public FilterMode Mode = FilterMode.Filter;
    /// <summary>
    /// Indexed by the w column of FILTER rows.
    /// </summary>
    public Filter[] FilterList = new Filter[6];
    /// <summary>
    /// Per slot, null means no FILTER row defined it, "" means it is defined with no value chosen,
    /// and any other value must equal the entry's tag chosen by that filter's t.
    /// </summary>
    public string[] CurrentFilter = new string[6];
    /// <summary>
    /// Maps each condition string from the T sections to how many loaded entries carry it, filled
    /// by ConditionCheck; condition strings must be unique across all T sections, because Add
    /// throws on a repeated key.
    /// </summary>
    public SortedDictionary<string, int> ConditionList = new SortedDictionary<string, int>();
    /// <summary>
    /// s0 of the entry to preselect, or -1 for none; in Read mode Sort also keeps this entry
    /// visible.
    /// </summary>
    public int InitialId = -1;
    /// <summary>
    /// Set by Sort when any tag filter value is chosen; with an empty list Sort leaves it as it
    /// was.
    /// </summary>
    private bool filterActivated = false;
    public SortOrder Order;

    /// <summary>
    /// Holds only entries whose unlock flag is set. Elements are structs, so changes to show or
    /// isNew must be written back by index.
    /// </summary>
    private List<Word> list = new List<Word>();

    /// <summary>
    /// Keyed by s0 and built once in Load; Page only shows or hides these buttons.
    /// </summary>
    private Dictionary<int, WordButton> buttonList = new Dictionary<int, WordButton>();
    /// <summary>
    /// Maps a list index to its button for visible entries only; Page rebuilds it in list order and
    /// reads Values back as the on-screen order.
    /// </summary>
    private Dictionary<int, Button> activeList = new Dictionary<int, Button>();

    private Button filterButton;

    public struct Word
    {
        /// <summary>
        /// Tips flag that unlocks the entry; Load skips entries without it.
        /// </summary>
        public int flag;
        /// <summary>
        /// Tips flag for "read", set when the entry is shown.
        /// </summary>
        public int kidokuFlag;
        /// <summary>
        /// s0 is the number shown as "No." and the key used in buttonList and Find; s1 and s2 are
        /// other sort keys.
        /// </summary>
        public int s0, s1, s2;
        public string image;
        public string name;
        public string body;
        /// <summary>
        /// Tag columns; a Filter's t picks which one it compares.
        /// </summary>
        public string t0, t1, t2, t3, t4, t5;
        /// <summary>
        /// Computed by Sort and read by Page.
        /// </summary>
        internal bool show;
        /// <summary>
        /// Set in Load for unread entries and not cleared afterwards, so in Read mode an entry read
        /// during this visit stays listed.
        /// </summary>
        internal bool isNew;
    }

    /// <summary>
    /// Links a list button to its "new" badge so that ShowText and AllRead can remove the badge.
    /// </summary>
    internal class WordButton
    {
        internal int id;
        internal SpriteBase newSprite;
        internal Button button;
    }

    /// <summary>
    /// A default Filter has t 0 and a null condition list, so code must check condition before
    /// trusting t.
    /// </summary>
    public struct Filter
    {
        /// <summary>
        /// Slot in FilterList and CurrentFilter.
        /// </summary>
        public int w;
        /// <summary>
        /// Index into t0..t5, and the n of the "T&lt;n&gt;" section that supplies condition.
        /// </summary>
        public int t;
        public string name;
        public List<string> condition;
    }

    /// <summary>
    /// The queued task finds the object named "WordScene" and sets InitialId and Data; WordStart
    /// does nothing until Data is set.
    /// </summary>
    public static void OpenWordScene(WordScene.WordData d, int id = -1)
    {
        SceneBase.AddSceneChangeTask(delegate
        {
            GameObject obj = GameObject.Find("WordScene");
            if (obj != null)
            {
                WordScene scene = obj.GetComponent<WordScene>();
                scene.InitialId = id;
                scene.Data = d;
            }
        });
        Game.ChangeScene("WordScene", Game.SceneMode.Additive);
    }

    private IEnumerator WordStart()
    {
        // Blocks the whole setup until OpenWordScene's task has set Data.
        yield return new WaitWhile(delegate { return Data == WordData.None; });
        // Resets every slot to null so only slots defined by FILTER rows become "" in Load.
        for (int i = 0; i < 6; i++)
        {
            this.CurrentFilter[i] = null;
        }
        scroll = this.gameObject.AddComponent<Scroll>();

        // *** BG & UI ***
        var back = Game.BackButton(20, 10, 30);
        // Common save data is written before the scene returns.
        back.OnClicked = delegate { SaveData.SaveCommon(() => Game.ReturnScene()); };
        // The header sprite depends on whether notes or the dictionary is shown.
        Game.NewSprite(440, 10, Data == WordData.Note ? "sh_l03b" : "sh_l03c", 30);
        Game.NewSprite(0, 0, "bg01");
        Game.NewSprite(90f, 190f, "ch_back", 1);
        Game.NewSprite(0, 0, "opt_back_shade03", 20);
        Game.NewSprite(0, 690, "opt_back_shade02", 20);

        // *** Left Buttons ***
        filterButton = Game.NewButton(70, 110, "b30a_off", enableAutoPressedSound: true, sePressedOverride_seNumber: (int)SoundTable.Decide);
        filterButton.SetPressedImage("b30a_on");
        // Cycles Filter -> Read -> None -> Filter if a tag filter is chosen, otherwise -> Read;
        // the list is then re-sorted and laid out again.
        filterButton.OnClicked = () =>
        {
            if (Mode == FilterMode.None)
            {
                if (filterActivated)
                    SetFilterMode(FilterMode.Filter);
                else
                    SetFilterMode(FilterMode.Read);
            }
            else if (Mode == FilterMode.Filter)
                SetFilterMode(FilterMode.Read);
            else if (Mode == FilterMode.Read)
                SetFilterMode(FilterMode.None);
            Sort();
            Page();
        };
        var filter = Game.NewButton(750f, 110, "b31_off", enableAutoPressedSound: true, sePressedOverride_seNumber: (int)SoundTable.Decide);
        filter.SetPressedImage("b31_on");
        // Scrolling is disabled while the option overlay is open; SceneActivate enables it again
        // and rebuilds the list with any new filter values.
        filter.OnClicked = () =>
        {
            scroll.Enabled = false;
            Game.ChangeScene("WordOptionScene", Game.SceneMode.Overlay);
            SceneBase.AddSceneChangeTask(delegate
            {
                GameObject.Find("WordOptionScene").GetComponent<WordOptionScene>().SetWordScene(this);
            });
        };
        var readall = Game.NewButton(980f, 110, "b32_off", enableAutoPressedSound: true, sePressedOverride_seNumber: (int)SoundTable.Decide);
        readall.SetPressedImage("b32_on");
        // AllRead asks for confirmation before marking anything.
        readall.OnClicked = () => AllRead();

        // *** Data Load ***
        this.Load();

        // *** Sort and Filter ***
        Order = SaveData.Common.order == 1 ? SortOrder.S1 : SortOrder.S0;
        IsAscent = SaveData.Common.IsAscent;
        // Only a saved 1 restores Read, so a saved Filter mode (2) starts as None; SetFilterMode
        // writes the mode back.
        SetFilterMode(SaveData.Common.filterMode == 1 ? FilterMode.Read : FilterMode.None);

        this.Sort();

        // *** Page ***
        Page();

        // Preselection works only if the entry with that s0 is visible after Sort and Page, since
        // activeList holds only shown entries.
        if (InitialId >= 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if ((list[i].s0 == InitialId) && activeList.ContainsKey(i))
                {
                    this.ShowText(InitialId);
                    scroll.CenterToObject(activeList[i]);
                    key.SetCursor(activeList[i].gameObject, false);
                }
            }
        }

        key.ShortcutCancel = back;
        key.ShortcutL1 = filterButton;
        key.ShortcutR1 = readall;
        key.ShortcutOption = filter;
        yield break;
    }

    protected override void SceneStart()
    {
        StartCoroutine(WordStart());
    }

    public override void SceneActivate()
    {
        base.SceneActivate();
        // A null scroll means WordStart has not finished setting up, so there is nothing to
        // rebuild yet.
        if (scroll != null)
        {
            this.Sort();
            Page();
            // -1 normally matches no entry, so this removes the detail panel and turns every
            // button highlight off.
            this.ShowText(-1);
            scroll.Enabled = true;
        }
    }

    private void Page()
    {
        // *** Main Page ***

        var y = 0;
        // Every relayout begins from a hidden, empty state; only buttons of entries with show set
        // become active again, stacked 80 apart from y 210.
        scroll.Clear(true);
        activeList.Clear();

        foreach(var w in buttonList.Values) // old active buttons hide
        {
            w.button.gameObject.SetActive(false);
        }

        for (int i = 0; i < this.list.Count; i++)
        {
            if (this.list[i].show)
            {
                WordButton w = null;
                if(buttonList.TryGetValue(this.list[i].s0, out w)) // get objects
                {
                    w.button.gameObject.SetActive(true);
                    w.button.setPos(50, 210 + 80 * y);
                    activeList.Add(i, w.button);
                    scroll.Add(w.button);
                    y++;
                }
            }
        }

        if(noData != null)
        {
            Destroy(noData.gameObject);
            noData = null;
        }

        // One dot per 6 visible entries plus one, capped at 10; for example 14 entries give 3 dots
        // and 70 give 10.
        setScrollBar( Mathf.Min((activeList.Count / 6 + 1), 10));

        // With nothing visible, key focus is cleared, a placeholder sprite is shown and the detail
        // panel and scroll bar are hidden.
        if(activeList.Count == 0)
        {
            key.ClearCursor();
            key.FirstTarget = null;
            noData = Game.NewSprite_ByCenterXY(640, 360, "ui/bg03", 25);
            if(rightText != null)
            {
                Destroy(rightText.gameObject);
            }
            rightText = null;

            if ( scrollber != null)
            {
                scrollber.gameObject.SetActive(false);
            }

            return;
        }
        else
        {
            if (scrollber != null)
            {
                scrollber.gameObject.SetActive(true);
            }
        }

        var buttons = new List<Button>(activeList.Values);
        KeyInput.SetStraightOrder(buttons.ToArray(), KeyInput.Direction.Down);
        // Gives scroll the area in which the list can move.
        scroll.SetAutoBounds(new Rect(86, 200, 584, 500), new Rect(0, 0, 0, 30));
        key.ClearCursor();
        key.FirstTarget = buttons[0].gameObject;
        // Keeps the focused button centred when it is moved with the arrow keys.
        key.OnArrowKeyPress = delegate (KeyInput.Direction dir)
        {
            scroll.CenterToObject(key.target.GetComponent<SpriteBase>());
            key.SetCursor(key.target, true);
        };

        key.OnScroll = delegate (Vector2 a, Vector2 b)
        {
            key.ClearCursor();
        };

        // *** Text ***
        if (rightText != null)
        {
            UnityEngine.Object.Destroy(rightText.gameObject);
        }
        rightText = null;

        // *** Scroll Button ***

        int count = 0;

        // Left and right jump by the number of entries per dot gap; for example 30 buttons with 6
        // dots gives 30 / 5 = 6, so button 2 goes right to 8 and left to 0 (clamped), and with 1
        // dot the step becomes 1.
        if (scrollButtons.Length > 1)
        {
            count = buttons.Count / (scrollButtons.Length - 1);
        }
        if (count < 1)
        {
            count = 1;
        }

        for (int i = 0; i < buttons.Count; i++)
        {
            var rightIndex = Mathf.Min(i + count, buttons.Count - 1);
            var leftIndex = Mathf.Max(i - count, 0);


            if (rightIndex != i)
            {
                buttons[i].Right = buttons[rightIndex].gameObject;
            }

            if (leftIndex != i)
            {
                buttons[i].Left = buttons[leftIndex].gameObject;
            }
        }


    }

    /// <summary>
    /// Only dots wired in setScrollBar call this, which needs at least 2 dots and so at least 6
    /// visible entries; buttons is therefore never empty here.
    /// </summary>
    public void scrollTo(float pos)
    {
        if(pos < 0f)
        {
            pos = 0f;
        }
        if (pos > 1f)
        {
            pos = 1f;
        }

        // Linear position between the scroll limits; pos 0.5 gives the midpoint of yMin and yMax.
        var fypos = scroll.yMin * (1f- pos) + scroll.yMax * pos;
        scroll.ScrollToPosition(new Vector2(scroll.xMin, fypos));
        key.ClearCursor();

        var buttons = new List<Button>(activeList.Values);

        // The ends give focus exactly to the first or last button.
        if(pos == 0)
        {
            key.FirstTarget = buttons[0].gameObject;

            return;
        }
        else if(pos == 1)
        {
            key.FirstTarget = buttons[buttons.Count - 1].gameObject;
            return;
        }
        else
        {
            // Works out which button is near the view from the scroll offset; for example an
            // offset of 400 gives (400 + 250) / 80 = 8.125, so button 8, clamped to the valid
            // range.
            int offsetNum = Mathf.FloorToInt((fypos - scroll.yMin + 250f) / (80f)); // high of item is 80

            if (offsetNum < 0)
            {
                offsetNum = 0;
            }
            if(offsetNum >= buttons.Count)
            {
                offsetNum = buttons.Count - 1;
            }

            key.FirstTarget = buttons[offsetNum].gameObject;
        }

    }

    private void setScrollBar(int num)
    {
        // The container is made once and kept; only its dots are rebuilt.
        if(scrollber == null)
        {
            scrollber = Game.NewGameObject();
            scrollber.name = "scrollber";
        }

        if(scrollButtons != null)
        {
            foreach (var b in scrollButtons)
            {
                if (b != null)
                {
                    Destroy(b.gameObject);
                }
            }
            scrollButtons = null;
        }

        // Moves the bar down 20 (half a 40 spacing) for each missing dot, so its middle stays at
        // 430 for any count; 10 dots start at 250 and 3 dots at 390.
        scrollber_posY = 250 + 20 * (10 - num);

        scrollButtons = new Button[num];

        for (int i = 0; i < scrollButtons.Length; i++)
        {
            scrollButtons[i] = Game.NewButton(scrollber_posX, scrollber_posY + 40 * i , "p04", false);

            // Dot i scrolls to i / (n - 1); with 3 dots that is 0, 0.5 and 1. pos is declared
            // inside the loop, so each delegate keeps its own value.
            if(scrollButtons.Length > 1)
            {
                var pos = (float)i / (scrollButtons.Length - 1);
                scrollButtons[i].OnClicked = delegate
                {
                    scrollTo(pos);
                };
            }

            scrollButtons[i].transform.SetParent(scrollber.transform);
            }



        // The position marker is made once and moved by updateScrollPosObj.
        if (scrollPosObj == null)
        {
            scrollPosObj = Game.NewSprite(scrollber_posX, scrollber_posY, "p03", 31 );
            scrollPosObj.transform.SetParent(scrollber.transform);
        }

        updateScrollPosObj();
    }

    private void updateScrollPosObj()
    {
        if(scrollPosObj != null)
        {
            if(scrollButtons != null && scrollButtons.Length > 0)
            {
                scrollPosObj.gameObject.SetActive(true);
                // Fraction of the way from yMin to yMax, rounded to the nearest dot; for example 5
                // dots and 0.6 give round(4 * 0.6) = 2.
                var posrate = (scroll.ScrollObject.transform.position.y - scroll.yMin) / (scroll.yMax - scroll.yMin);

                var last = scrollButtons.Length - 1;
                var pos = Mathf.RoundToInt(last * posrate);

                scrollPosObj.setPos(scrollber_posX, scrollber_posY + 40 * pos);
            }
            else
            {
                scrollPosObj.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Linear search by s0; returns default(Word) when nothing matches, which callers detect with
    /// Equals(default).
    /// </summary>
    private Word Find(int i)
    {
        foreach (var w in list)
        {
            if (w.s0 == i) return w;
        }
        return default;
    }

    private void ShowText(int index)
    {
        var word = Find(index);

        // *** Text ***
        if (rightText != null)
        {
            Destroy(rightText);
            rightText = null;
        }

        foreach (var w in buttonList.Values)
        {
            // The default check stops an unmatched lookup, whose s0 is 0, from lighting up the
            // button of an entry numbered 0.
            if (w.id == word.s0 && !word.Equals(default(Word)))
            {
                // Opening an entry also removes its "new" badge for good.
                w.button.SetImage("ch_c_on", "ch_c_on");
                if (w.newSprite != null)
                {
                    GameObject.Destroy(w.newSprite.gameObject);
                    w.newSprite = null;
                }
            }
            else
            {
                w.button.SetImage("ch_c_off", "ch_c_off");
            }
        }

        if (word.Equals(default(Word))) return;

        rightText = Game.NewGameObject();
        // Title, number and the t1 and t0 tags share rightText as parent, so destroying it clears
        // the whole panel.
        Game.NewText(540, 235, 32, word.name, fontsize: 32, inRect: new Rect(0, 0, 640, 48), color: new Color(255f / 255f, 63f / 255f, 127f / 255f), align: Game.TextAlign.Center).transform.parent = rightText.transform;
        Game.NewText(540, 235, 32, "No." + word.s0.ToString(), fontsize: 24, inRect: new Rect(0, 0, 640, 48), color: new Color(255f / 255f, 63f / 255f, 127f / 255f)).transform.parent = rightText.transform;
        Game.NewText(540, 283, 32, word.t1 + "  " + word.t0, fontsize: 24, inRect: new Rect(0, 0, 640, 36), color: new Color(168f / 255f, 168f / 255f, 168f / 255f), align: Game.TextAlign.Right).transform.parent = rightText.transform;

        Game.NewText(540, 379, 32, word.body, fontsize: 32, inRect: new Rect(0, 0, 640, 264), color: new Color(255f / 255f, 255f / 255f, 255f / 255f)).transform.parent = rightText.transform;

        // The image is optional; it is placed by subtracting its own width and height from
        // 1180,595, so it lines up the same way whatever its size.
        if (word.image != null)
        {
            var img = Game.NewSprite(-1000f, -1000f, word.image, 31);
            img.setPos(1180f - img.Width(), 595f - img.Height());
            img.transform.parent = rightText.transform;
        }

        // Marks the entry read in the save flags; its isNew in list is not changed here.
        SaveData.SetFlag(FlagType.Tips, word.kidokuFlag, true);
    }

    private void Load()
    {
        // Lines starting with "@@" name the section that the following rows belong to.
        var lines = Script.LoadTextAndSplit((Data == WordData.Dictionary) ? "def/dicsdef" : "def/notedef");
        string category = "";
        foreach (var item in lines)
        {
            if (item.StartsWith("@@"))
            {
                category = item.Substring(2);
                continue;
            }

            // DATA rows need at least 14 columns; the two flags use Parse and throw on bad text,
            // while s0 to s2 fall back to 0 when they cannot be parsed.
            if (category == "DATA")
            {
                Word data = default;
                var columns = Script.SplitCSV(item);
                data.flag = Int32.Parse(columns[0]);
                data.kidokuFlag = Int32.Parse(columns[1]);
                Int32.TryParse(columns[2], out data.s0);
                Int32.TryParse(columns[3], out data.s1);
                Int32.TryParse(columns[4], out data.s2);
                data.image = columns[5];
                data.name = columns[6];
                data.body = columns[7];
                data.t0 = columns[8];
                data.t1 = columns[9];
                data.t2 = columns[10];
                data.t3 = columns[11];
                data.t4 = columns[12];
                data.t5 = columns[13];

                if (SaveData.GetFlag(FlagType.Tips, data.flag))
                    list.Add(data);
            }

            // FILTER rows give w and t after a one-character prefix; rows that are empty or do not
            // parse are skipped.
            if (category == "FILTER")
            {
                Filter filter = default;
                var columns = Script.SplitCSV(item);
                if (columns[0].Length < 1 || columns[1].Length < 1) continue;
                if (!Int32.TryParse(columns[0].Substring(1), out filter.w)) continue;
                if (!Int32.TryParse(columns[1].Substring(1), out filter.t)) continue;
                filter.name = columns[2];
                filter.condition = new List<string>();
                // Setting "" marks the slot as defined with no value chosen yet.
                FilterList[filter.w] = filter;
                CurrentFilter[filter.w] = "";
            }

            // A "T<n>" section adds each row's second column as a choice to every defined filter
            // whose t is n. The foreach works on struct copies, but condition is a shared List, so
            // the additions persist; the null check keeps undefined slots from matching T0.
            if (category.StartsWith("T"))
            {
                int tname = int.Parse(category.Substring(1));
                foreach (var k in FilterList)
                {
                    if (k.t == tname && k.condition != null)
                    {
                        var columns = Script.SplitCSV(item);
                        k.condition.Add(columns[1]);
                        ConditionList.Add(columns[1], 0);
                    }
                }
            }
        }

        // Every button is created at the same spot; Page sets the real positions.
        for (int i = 0; i < list.Count; i++)
        {
            var x = 60;
            var y = 210;
            // left list
            var button = Game.NewButton(x, y, "ch_c_off", false, 11f);
            // The number is zero-padded to three digits, so 7 shows as "No.007".
            Game.NewText(x + 24, y + 20, 12, fontsize: 14, str: "No." + list[i].s0.ToString("D3"), inRect: new Rect(x, y, 70, 40)).transform.parent = button.transform;
            Game.NewText(x + 94, y + 10, 12, fontsize: 20, str: list[i].name, inRect: new Rect(x, y, 304, 40)).transform.parent = button.transform;
            Game.NewText(x + 94, y + 44, 12, fontsize: 12, str: "[" + list[i].t0 + "]", inRect: new Rect(x, y, 259, 18), align: Game.TextAlign.Right).transform.parent = button.transform;
            Game.NewText(x + 96, y + 44, 12, fontsize: 12, str: list[i].t1, inRect: new Rect(x, y, 120, 18)).transform.parent = button.transform;

            var w = new WordButton();
            w.button = button;
            var l = list[i];
            // Unread entries get a "new" badge and isNew, written back into list because Word is a
            // struct.
            if (!SaveData.GetFlag(FlagType.Tips, list[i].kidokuFlag))
            {
                var newSprite = Game.NewSprite(x + 354, y + 10, "new", 13);
                newSprite.transform.parent = button.transform;
                w.newSprite = newSprite;
                l.isNew = true;
                list[i] = l;
            }

            // index is captured per iteration, so each button opens its own entry.
            var index = list[i].s0;
            w.id = index;

            button.OnClicked = delegate { ShowText(index); };
            // Add throws if two unlocked entries share an s0.
            buttonList.Add(list[i].s0, w);
        }

        ConditionCheck();

    }

    private void Sort()
    {
        // The comparer returns mul*a - mul*b; with IsAscent false, a = 3 and b = 5 give -3 + 5 =
        // 2, so a sorts after b (descending). List.Sort is not stable, so equal keys may come out
        // in any order.
        int mul = (IsAscent ? 1 : -1);

        // sort List
        if (Order == SortOrder.S0)
        {

            list.Sort((Word a, Word b) => { return mul * a.s0 - mul * b.s0; });
        }
        if (Order == SortOrder.S1)
        {

            list.Sort((Word a, Word b) => { return mul * a.s1 - mul * b.s1; });
        }
        if (Order == SortOrder.S2)
        {
            list.Sort((Word a, Word b) => { return mul * a.s2 - mul * b.s2; });
        }

        // Each entry starts visible, and any chosen tag filter that does not equal the entry's
        // t-th tag hides it.
        for (int i = 0; i < list.Count; i++)
        {
            var w = list[i];
            w.show = true;
            // filter
            string[] filter = { w.t0, w.t1, w.t2, w.t3, w.t4, w.t5 };
            filterActivated = false;
            for (int j = 0; j < 6; j++)
            {
                if (CurrentFilter[j] != null && CurrentFilter[j] != "")
                {
                    var k = FilterList[j].t;
                    if (CurrentFilter[j] != filter[k])
                    {
                        w.show = false;
                    }
                    filterActivated = true;
                }
            }

            // None shows every entry whatever the tag filters say. Read ignores the tag filters
            // and shows only unread entries plus the preselected one. Filter keeps the tag result.
            if (Mode == FilterMode.None)
            {
                w.show = true;
            }
            else
            {
                if (Mode == FilterMode.Read)
                {
                    if (w.isNew)
                        w.show = true;
                    else if (w.s0 == InitialId)
                        w.show = true;
                    else
                        w.show = false;
                }
            }

            list[i] = w;
        }
    }

    /// <summary>
    /// filterButton must already exist. The saved codes are None 0, Read 1 and Filter 2, and each
    /// change is saved at once.
    /// </summary>
    public void SetFilterMode(FilterMode mode)
    {
        Mode = mode;
        if (Mode == FilterMode.None)
        {
            filterButton.SetImage("b30a_off", "b30a_on");
            SaveData.Common.filterMode = 0;
        }
        else if (Mode == FilterMode.Filter)
        {
            filterButton.SetImage("b30b_off", "b30b_on");
            SaveData.Common.filterMode = 2;
        }
        else if (Mode == FilterMode.Read)
        {
            filterButton.SetImage("b30c_off", "b30c_on");
            SaveData.Common.filterMode = 1;
        }
        SaveData.SaveCommon();
    }

    private void ConditionCheck()
    {
        // Counts only loaded entries; a tag repeated in two columns of one entry counts twice.
        foreach (var w in list)
        {
            if (ConditionList.ContainsKey(w.t0)) ConditionList[w.t0]++;
            if (ConditionList.ContainsKey(w.t1)) ConditionList[w.t1]++;
            if (ConditionList.ContainsKey(w.t2)) ConditionList[w.t2]++;
            if (ConditionList.ContainsKey(w.t3)) ConditionList[w.t3]++;
            if (ConditionList.ContainsKey(w.t4)) ConditionList[w.t4]++;
            if (ConditionList.ContainsKey(w.t5)) ConditionList[w.t5]++;
        }
    }

    private void AllRead()
    {

        // Key input stays off while the dialog is open and is turned back on in OnRemove.
        key.Enabled = false;
        var dialog = Dialog.NewDialog(Localize.StringData.DIALOG_WORD_ALREADY_READ);
        dialog.OnYes = delegate
        {
            // Sets the read flag of every listed entry whose unlock flag is set and removes all
            // badges; isNew stays set, so Read mode keeps listing them until the scene is loaded
            // again.
            foreach (var word in list)
            {
                if (SaveData.GetFlag(FlagType.Tips, word.flag))
                    SaveData.SetFlag(FlagType.Tips, word.kidokuFlag, true);
            }
            Game.ShowToast(Localize.StringData.TOAST_WORD_ALREADY_READ);
            foreach (var w in buttonList.Values)
            {
                if (w.newSprite != null)
                {
                    GameObject.Destroy(w.newSprite.gameObject);
                    w.newSprite = null;
                }
            }
        };
        dialog.OnRemove = delegate
        {
            key.Enabled = true;
        };
    }

    /// <summary>
    /// Keeps the scroll marker in step with the list every frame, including drag scrolling.
    /// </summary>
    void Update()
    {
        updateScrollPosObj();
    }
}
