/*
 * Draws a row of page dots with a highlight sprite that slides to the current page, plus left and
 * right arrow buttons. A page change comes from clicking a dot, from SetPage, or from flicks on
 * the KeyInput handed to SetKey, which also wires the arrows to send those flicks. Every path ends
 * in Move, which clamps the page, reports it through OnChangePage and animates the highlight.
 */
using System.Collections.Generic;
using UnityEngine;

public class PageIndicator : SpriteBase {
    public static float IndicatorSpace = 50f;
    List<Button> ButtonList = new List<Button>();
    List<Button> pageButton = new List<Button>();
    GameObject tama;
    Button l1, r1;
    public int Page;
    public int PageMax;
    public bool active = true;
    public System.Action<int> OnChangePage;
    public static PageIndicator NewPageIndicator(KeyInput key,int pageMax,int pri) {
        GameObject indicatorObject = Game.NewGameObject();
        PageIndicator pageIndicator = indicatorObject.AddComponent<PageIndicator>();
        pageIndicator.PageMax = pageMax;

        // The dots are centered on x=640: with 5 pages and 50-pixel spacing, startX is 540, giving
        // dots at 540 to 740.
        float startX = 640 - ((pageMax-1) * IndicatorSpace / 2);
        for (int i = 0; i < pageMax; i++) {
            // Copying the loop counter gives each click handler its own page index instead of the
            // value the counter ends with.
            var index = i;
            Button clickPageBtn = Game.NewButton_ByCenterXY(
            startX + IndicatorSpace * i, 680,
            "p02", false,
            pri);
            clickPageBtn.OnClicked = () => {
                pageIndicator.Page = index;
                pageIndicator.Move();
            };
            pageIndicator.pageButton.Add(clickPageBtn);
            clickPageBtn.transform.parent = pageIndicator.transform;
        }
        // The highlight starts on the first dot and is drawn one priority above the dots.
        pageIndicator.tama = (Game.NewSprite_ByCenterXY(startX, 680, "p01", pri + 1, false, false, true)).gameObject;
        pageIndicator.tama.transform.parent = pageIndicator.transform;

        // The arrows sit 70 pixels beyond the outer dots on each side, which is 470 and 810 for 5
        // pages.
        pageIndicator.l1 = Game.NewButton_ByCenterXY(startX - IndicatorSpace - 20, 680, "bs01_l_off", true, pri);
        pageIndicator.l1.SetPressedImage("bs01_l_on");
        pageIndicator.l1.transform.parent = pageIndicator.transform;
        pageIndicator.r1 = Game.NewButton_ByCenterXY(startX + IndicatorSpace * pageMax + 20, 680, "bs01_r_off", true, pri);
        pageIndicator.r1.SetPressedImage("bs01_r_on");
        pageIndicator.r1.transform.parent = pageIndicator.transform;

        pageIndicator.SetKey(key);
        return pageIndicator;
    }
    public void SetPage(int page) {
        Page = page;
        Move();
    }
    public void SetKey(KeyInput key) {
        if (l1 != null) {
            l1.OnClicked = () => {
                //▶だけどKeyInput.Direction.Rightで正解
                key.OnFlick(KeyInput.Direction.Right, 1);
            };
            r1.OnClicked = () => {
                //◀だけどKeyInput.Direction.Leftで正解
                key.OnFlick(KeyInput.Direction.Left, 1);
            };
        }
        key.ShortcutL1 = l1;
        key.ShortcutR1 = r1;
        // Assigning here replaces any earlier flick handler on this KeyInput. Right steps back and
        // Left steps forward, wrapping around, so Right on page 0 goes to PageMax-1. Flicks are
        // ignored while active is false, but dot clicks do not check it.
        key.OnFlick = (dir, num) => {
            if(dir == KeyInput.Direction.Right && active) {
                Page--;
                if (Page < 0) { Page = PageMax - 1; }
                Move();
            }
            if (dir == KeyInput.Direction.Left && active) {
                Page++;
                if (Page >= PageMax) { Page = 0; }
                Move();
            }
        };
    }
    void Move() {
        // Clamping keeps values set directly in range; for example, SetPage(9) with 5 pages lands
        // on page 4.
        if (Page < 0) { Page = 0; }
        if (Page > PageMax - 1) { Page = PageMax - 1; }

        if (OnChangePage != null) {
            OnChangePage(Page);
        }

        // The highlight moves to the chosen dot's world x and y over a third of a second, keeping
        // its own z.
        float x = pageButton[Page].transform.position.x;
        float y = pageButton[Page].transform.position.y;
        float z = tama.transform.position.z;
        if (tama != null) {
            iTween.MoveTo(tama,
            new Vector3(x, y, z), 0.333333333f);
        }
    }
    void Start() {

    }

    void Update() {

    }
}
