/*
 * Defines the Chip record that ChartScene fills for every cell, and draws a minimap of the
 * laid-out chart with a viewport window. showMiniMap finds the occupied cell range, scales the
 * minimap cells to fit a 100 by 400 box, lays a grid of translucent buttons that scroll the chart
 * proportionally, and draws one small tinted sprite per occupied cell, with a blinking red overlay
 * at the current position. Update then moves a translucent window every frame to show where the
 * chart is scrolled within the bounds that setScrollStatus set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using AdvChart;

public partial class ChartScene
{
    /// <summary>
    /// One per chart cell, blank by default until CreateGrid or CreateLine replaces it. A blank
    /// chip has no button, type line0 and white colour, so route tracing stops at it and the
    /// minimap treats it as empty.
    /// </summary>
    private class Chip
    {
        public bool isGrid;                     // グリッドならtrue
        /// <summary>
        /// line0 means the cell has no usable connector. Route tracing stops at it and the minimap
        /// skips it.
        /// </summary>
        public LineType type = LineType.line0;  // ラインのタイプ
        public Button btn = null;               // ボタン
        public bool isLockdown;                 // ロックされていているならtrue
        /// <summary>
        /// Set by showChartMap when the current-position marker is placed on this grid cell, and
        /// read by the minimap for its red overlay.
        /// </summary>
        public bool isNowPos;                   // 今いる位置ならtrue

        /// <summary>
        /// Minimap tint only; CreateGrid sets it from the node's image name.
        /// </summary>
        public Color color = Color.white;

        /// <summary>
        /// Slot i holds the chip reached by leaving in direction code i+1 (Down, Left, Up, Right).
        /// It is filled only for chips with a button, and getGoToObj_route reads it.
        /// </summary>
        public Chip[] ToChip = new Chip[4];     // 上下左右に存在するラインの処理（ボタンの左右上下にどのチップが存在するか）
    }

    private const float MinimapChipSize = 8;    // ミニマップ上のチップのサイズ

    /// <summary>
    /// These parents are created once per scene instance and reused on later calls to showMiniMap.
    /// </summary>
    private GameObject minimapParent = null;
    private GameObject minimapButtons = null;
    private GameObject minimapChips = null;
    private GameObject minimapObjects = null;

    /// <summary>
    /// base_posX is recomputed by showMiniMap from the chart width, while base_posY stays at 110.
    /// </summary>
    private float base_posX = 1160;
    private float base_posY = 110;

    /// <summary>
    /// Target box for the minimap cells; chipscale makes the chart fit the tighter of these two
    /// sizes.
    /// </summary>
    private float minimapSizeX = 100;
    private float minimapSizeY = 400;

    /// <summary>
    /// Occupied range: min is the first used column or row, and max is one past the last, so the
    /// span is max - min. showMiniMap sets them, and updateMinimapWindow reads them every frame.
    /// </summary>
    private int ListChips_minX, ListChips_maxX, ListChips_minY, ListChips_maxY;
    private SpriteBase minimap_window = null;

    private float chipscale = 0.5f;


    private void showMiniMap(List<List<Chip>> ListChips)
    {

        // minX starts at 100 and shrinks to the leftmost occupied column, while maxX grows to one
        // past the rightmost.
        ListChips_minX = 100;
        ListChips_maxX = 0;
        ListChips_minY = 0;
        ListChips_maxY = 0;

        for (int y = 0; y < ListChips.Count; y++)
        {
            bool isSet = false;
            for (int x = 0; x < ListChips[y].Count; x++)
            {
                // A cell counts as occupied if it is a grid or a line with a type other than
                // line0.
                if (ListChips[y][x].isGrid || ListChips[y][x].type != LineType.line0)
                {
                    isSet = true;
                    if (ListChips_minX > x)
                    {
                        ListChips_minX = x;
                    }
                    if (ListChips_maxX < x + 1)
                    {
                        ListChips_maxX = x + 1;
                    }
                }
            }

            // minY moves past leading empty rows only until the first occupied row is found, and
            // maxY ends one past the last occupied row. With rows 0 and 1 empty and rows 2 to 5
            // used, minY is 2 and maxY is 6.
            if (isSet) //データあり
            {
                ListChips_maxY = y + 1;
            }
            else
            {
                if (ListChips_maxY == 0)
                {
                    ListChips_minY = y + 1;
                }
            }
        }

        if (minimapParent == null)
        {
            minimapParent = Game.NewGameObject();
            minimapParent.name = "minimap";
        }
        //*--------* ボタン用親設定 *--------*//
        if (minimapButtons == null)
        {
            minimapButtons = Game.NewGameObject();
            minimapButtons.name = "buttons";
            minimapButtons.transform.SetParent(minimapParent.transform);
        }
        //*--------* 画像用親設定 *--------*//
        if (minimapChips == null)
        {
            minimapChips = Game.NewGameObject();
            minimapChips.name = "chips";
            minimapChips.transform.SetParent(minimapParent.transform);
        }

        // Fits whichever dimension is tighter relative to the 100 by 400 box. For 10 columns and
        // 20 rows, 10*400 = 4000 is not less than 20*100 = 2000, so the width decides and
        // chipscale = 100/(10*8) = 1.25, which the clamp below lowers to 1.
        if ((ListChips_maxX - ListChips_minX) * minimapSizeY < (ListChips_maxY - ListChips_minY) * minimapSizeX)
        {
            chipscale = (minimapSizeY / ((ListChips_maxY - ListChips_minY) * MinimapChipSize));
        }
        else
        {
            chipscale = (minimapSizeX / ((ListChips_maxX - ListChips_minX) * MinimapChipSize));
        }

        if (chipscale > 1)
        {
            chipscale = 1;
        }

        // base_posX shifts right by half the scaled width, so 10 columns at chipscale 1 give 1160
        // + 4*10 = 1200.
        base_posX = 1160 + chipscale * MinimapChipSize / 2 * (ListChips_maxX - ListChips_minX);

        // window_width and window_height are used as the x and y origin of the grid of click
        // buttons below.
        float window_width = base_posX - chipscale * MinimapChipSize * (ListChips_maxX + 1 - ListChips_minX * 2);
        float window_height = base_posY + chipscale * MinimapChipSize * (ListChips_minY - 1);

        // The drawn area adds one cell of margin on each side, hence the +2.
        float minimap_width = (ListChips_maxX - ListChips_minX + 2) * chipscale * MinimapChipSize;
        float minimap_height = (ListChips_maxY - ListChips_minY + 2) * chipscale * MinimapChipSize;

        // About one click button per 8 units, with at least a 3 by 3 grid.
        int x_num = Mathf.FloorToInt(minimap_width / 8);
        int y_num = Mathf.FloorToInt(minimap_height / 8);

        //余りの処理
        if (x_num < 3)
        {
            x_num = 3;
        }
        if (y_num < 3)
        {
            y_num = 3;
        }

        float x_adjust = minimap_width / x_num;
        float y_adjust = minimap_height / y_num;

        for (int y = 0; y < y_num; y++)
        {
            for (int x = 0; x < x_num; x++)
            {
                Button b = Game.NewButton(window_width + x_adjust * x, window_height + y_adjust * y, "black", false, 300);
                b.name = "chip_" + y.ToString() + "_" + x.ToString();
                GameExtention.SetAlpha(b.gameObject, 0.75f);
                b.gameObject.transform.SetParent(minimapButtons.transform);
                // Each button is stretched by x_adjust/16 and y_adjust/16 so the grid fills
                // minimap_width by minimap_height.
                b.Scale(new Vector2(x_adjust / 16, y_adjust / 16));

                float jump_x = 0.5f;
                float jump_y = 0.5f;

                // The fraction runs 0 at the first button, 1 at the last and is linear between
                // them, so x_num = 5 gives 0, 0.25, 0.5, 0.75 and 1. On click, x is passed as 1 -
                // fraction.
                if (x == 0)
                {
                    jump_x = 0;
                }
                else if (x == x_num - 1)
                {
                    jump_x = 1;
                }
                else
                {
                    if (x_num - 1 > 0)
                    {
                        jump_x = ((float)x / (x_num - 1));
                    }
                }

                if (y == 0)
                {
                    jump_y = 0;
                }
                else if (y == y_num - 1)
                {
                    jump_y = 1;
                }
                else
                {
                    if (y_num - 1 > 0)
                    {
                        jump_y = ((float)y / (y_num - 1));
                    }
                }

                // jump_x and jump_y are declared inside the loop, so each handler captures the
                // values of its own button.
                b.OnClicked = () =>
                {
                    OnClickMinimap(1 - jump_x, jump_y);
                };
            }
        }

        //ミニマップチップ作成
        for (int y = ListChips_minY - 1; y < ListChips_maxY + 1; y++)
        {
            // The loops cover one cell beyond the occupied range on each side. Cells outside
            // ListChips draw nothing, and in-range line0 cells are skipped.
            for (int x = ListChips_minX - 1; x < ListChips_maxX + 1; x++)
            {
                string typeName = "_debug/mini_nothing";
                Color chipColor = Color.white;
                bool isNowPos = false;

                if (y >= 0 && y < ListChips.Count)
                {
                    if (x >= 0 && x < ListChips[y].Count)
                    {
                        chipColor = ListChips[y][x].color;

                        isNowPos = ListChips[y][x].isNowPos;
                        if (ListChips[y][x].isGrid)
                        {
                            typeName = "_debug/mini_grid";
                        }
                        else
                        {
                            if (ListChips[y][x].type == LineType.line0)
                            {
                                continue;
                            }
                            else if (ListChips[y][x].type == LineType.line1234)
                            {
                                // For four-way lines, the sprite name is built from the occupancy
                                // of four neighbours, in the order of the variables here. left
                                // checks row y-1, right checks column x+1, up checks row y+1 and
                                // down checks column x-1. Occupied neighbours at x+1 and y+1 only
                                // give "_debug/line0110".
                                string left = "0";
                                string up = "0";
                                string down = "0";
                                string right = "0";

                                if (y - 1 >= 0)
                                {
                                    if (x < ListChips[y - 1].Count)
                                    {
                                        if (ListChips[y - 1][x].isGrid || ListChips[y - 1][x].type != LineType.line0)
                                        {
                                            left = "1";
                                        }
                                    }
                                }

                                if (x + 1 < ListChips[y].Count)
                                {
                                    if (ListChips[y][x + 1].isGrid || ListChips[y][x + 1].type != LineType.line0)
                                    {
                                        right = "1";
                                    }
                                }

                                if (y + 1 < ListChips.Count)
                                {
                                    if (x < ListChips[y + 1].Count)
                                    {
                                        if (ListChips[y + 1][x].isGrid || ListChips[y + 1][x].type != LineType.line0)
                                        {
                                            up = "1";
                                        }
                                    }
                                }

                                if (x - 1 >= 0)
                                {
                                    if (ListChips[y][x - 1].isGrid || ListChips[y][x - 1].type != LineType.line0)
                                    {
                                        down = "1";
                                    }
                                }

                                typeName = "_debug/line" + left + right + up + down;

                            }
                            else
                            {
                                // Other line types use the string that
                                // MyChartConvert.LineTypeToStr gives for them.
                                typeName = "_debug/line" + AdvChart.MyChartConvert.LineTypeToStr(ListChips[y][x].type);
                            }
                        }

                        // x = base_posX + chipscale*8*(x - (maxX - minX)) and y = base_posY +
                        // chipscale*8*y. With chipscale 1, minX 2, maxX 12 and base_posX 1200,
                        // column 2 is at 1136 and column 11 at 1208.
                        var chipSprite = Game.NewSprite(base_posX - chipscale * MinimapChipSize * (ListChips_maxX - ListChips_minX - x), base_posY + chipscale * MinimapChipSize * y, typeName, 301);
                        GameExtention.SetColor(chipSprite.gameObject, chipColor);
                        GameExtention.SetAlpha(chipSprite.gameObject, 0.75f);
                        chipSprite.gameObject.transform.SetParent(minimapChips.transform);
                        chipSprite.Scale(chipscale);

                        if (isNowPos)
                        {
                            var nowPosSprite = Game.NewSprite(base_posX - chipscale * MinimapChipSize * (ListChips_maxX - ListChips_minX - x), base_posY + chipscale * MinimapChipSize * y, "_debug/mini_grid", 302);
                            GameExtention.SetColor(nowPosSprite.gameObject, Color.red);
                            GameExtention.SetAlpha(nowPosSprite.gameObject, 0.75f);
                            nowPosSprite.gameObject.transform.SetParent(minimapChips.transform);
                            nowPosSprite.Scale(chipscale);

                            // The overlay fades to alpha 0 over 0.8 seconds and back, looping in
                            // ping-pong.
                            iTween.ColorTo(nowPosSprite.gameObject, iTween.Hash("a", 0f, "time", 0.8f, "loopType", "pingpong"));
                        }
                    }
                }
            }
        }
    }

    //ミニマップ、ウィンドウの移動処理
    public void OnClickMinimap(float x, float y)
    {
        // Clamps both inputs to 0..1, then interpolates between the scroll bounds scaled by the
        // scroll object's x scale. With xMin -480, xMax 0, scale 0.8 and x 0.25, jump_x =
        // -480*0.8*0.75 = -288.
        if (x < 0) { x = 0; }
        if (x > 1) { x = 1; }
        if (y < 0) { y = 0; }
        if (y > 1) { y = 1; }

        float objScale = scroll.ScrollObject.transform.localScale.x;

        float jump_x = scroll.xMin * objScale * (1 - x) + scroll.xMax * objScale * x;
        float jump_y = scroll.yMin * objScale * (1 - y) + scroll.yMax * objScale * y;

        scroll.ScrollToPosition(new Vector2(jump_x, jump_y));
    }


    /// <summary>
    /// Called by Update every frame. It does nothing until the scroll exists and showMiniMap has
    /// created minimapParent. The window is created on the first call and only moved and rescaled
    /// afterwards.
    /// </summary>
    public void updateMinimapWindow()
    {
        if (scroll != null && minimapParent != null)
        {
            float objScale = scroll.ScrollObject.transform.localScale.x;
            //BGの実際のサイズ
            float width = base_posX - chipscale * MinimapChipSize * (ListChips_maxX - ListChips_minX * 2);
            float height = base_posY + chipscale * MinimapChipSize * ListChips_minY;

            float now_width = (ListChips_maxX - ListChips_minX) * chipscale * MinimapChipSize;
            float now_height = (ListChips_maxY - ListChips_minY) * chipscale * MinimapChipSize;

            // The scroll position becomes a 0..1 fraction of the scaled bounds, so a position of
            // -240 between -480 and 0 at scale 1 gives 0.5. x is placed using 1 minus this
            // fraction, and y using the fraction itself.
            float now_posX = (scroll.ScrollObject.transform.position.x - scroll.xMin * objScale) / (scroll.xMax * objScale - scroll.xMin * objScale);
            float now_posY = (scroll.ScrollObject.transform.position.y - scroll.yMin * objScale) / (scroll.yMax * objScale - scroll.yMin * objScale);

            float posX = width + now_width * (1 - now_posX);
            float posY = height + now_height * now_posY;

            //1280*720の1/8　比率：16:9
            Vector2 scale = new Vector2(160 * chipscale, 90 * chipscale) / objScale / 20;

            // The window is 160 by 90 times chipscale, divided by the zoom and by 20, so zooming
            // in shrinks it. At chipscale 1 and zoom 1 the scale is (8, 4.5).
            if (minimap_window == null)
            {
                minimap_window = Game.NewSprite_ByCenterXY(posX, posY, "white", 303);
                minimap_window.name = "window";
                GameExtention.SetAlpha(minimap_window.gameObject, 0.4f);
                minimap_window.gameObject.transform.SetParent(minimapParent.transform);
                minimap_window.Scale(scale);
            }
            else
            {
                minimap_window.setCenterPos(posX, posY, scale);
                minimap_window.Scale(scale);
            }
        }
    }

    /// <summary>
    /// Unity calls this once per frame, which keeps the minimap window following scrolling and
    /// zooming.
    /// </summary>
    private void Update()
    {
        updateMinimapWindow();
    }
}
