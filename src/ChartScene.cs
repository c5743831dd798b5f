/*
 * Builds a chart screen from text definition resources and lets the player move a cursor across
 * it, scroll, zoom and jump to scenes or other charts. readFiles parses seven resource files into
 * the ID-keyed dictionaries below, and showChartMap uses them to lay one chart out as a grid of
 * Chip cells inside a Scroll2 container, making each cell through CreateGrid (a clickable node) or
 * CreateLine (a connector sprite or junction button). After layout it traces connector lines into
 * each button chip's ToChip neighbours, turns those routes into the buttons' Up/Down/Left/Right
 * cursor links, then sets scroll bounds, draws the minimap and picks an initial zoom.
 * OpenChartScene queues readFiles and then showChartMap to run after the scene change, and
 * showChartMap relies on the scroll object and zoom buttons that SceneStart creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Text.RegularExpressions;
using AdvChart;

/// <summary>
/// チャートシーン
/// </summary>
public partial class ChartScene : SceneBase
{
    //ゲームオブジェクト
    private Scroll2 scroll = null;              //スクロール
    /// <summary>
    /// Each chart cell is an 80 by 80 square in scroll space, and cell (column c, row l) is centred
    /// at (c*80+40, l*80+40), so column 3 of row 1 lands at (280, 120); setScrollStatus and the
    /// fit-to-screen zoom also pad by these sizes.
    /// </summary>
    public const float ChipWidth = 80;          //チップのサイズ横
    public const float ChipHeight = 80;         //チップのサイズ縦
    /// <summary>
    /// Horizontal step between icons placed by showIcon, so the third drawn icon sits 72 units
    /// right of the first.
    /// </summary>
    public const float IconSpace = 36;          //アイコンの表示間隔

    //パラメータ
    private const string FileName_DefChartMap = "def_chart_map";                //パス：チャート定義
    /// <summary>
    /// readFiles loads each of these names from Resources under "def/" as a TextAsset and splits
    /// its text on CRLF, LF or CR line endings.
    /// </summary>
    private const string FileName_DefChartGrid = "def_chart_grid";              //パス：チャートグリッドチップ定義
    private const string FileName_DefChartGridGraphic = "def_chart_grid_name";  //パス：チャートチップグラフィック定義
    private const string FileName_DefChartLine = "def_chart_line";              //パス：チャートラインチップ定義
    private const string FileName_DefChartLineGraphic = "def_chart_line_name";  //パス：チャートチップグラフィック定義
    private const string FileName_DefChartPosition = "def_chart_position";      //パス：チャートポジション定義
    private const string FileName_DefChartLockDown = "def_chart_lockdown";      //パス：チャートロック定義

    //ズームボタン
    private Button ZoomInButton;
    /// <summary>
    /// showChartMap hides both zoom buttons when no chart can be resolved.
    /// </summary>
    private Button ZoomOutButton;

    //定義データ
    private Dictionary<string, ChartMapData> ChartMapList = new Dictionary<string, ChartMapData>();     //定義リスト：チャートマップ定義【Key:TypeID

    /// <summary>
    /// Each grid ID maps to its variants in file order, and showChartMap builds the first whose
    /// requirement passes, so the order in the file sets the priority.
    /// </summary>
    private Dictionary<string, List<ChipGrid>> GridList = new Dictionary<string, List<ChipGrid>>();     //定義リスト：グリッドチップ定義【Key:GridID】
    /// <summary>
    /// When a graphic ID appears on more than one row, only its first row is kept.
    /// </summary>
    private Dictionary<string, GridGraphic> GridGraphicList = new Dictionary<string, GridGraphic>();    //定義リスト：グリッドチップグラフィック定義【Key:GraphicID】

    /// <summary>
    /// Same layout as GridList, but for IDs whose block header starts with "L"; showChartMap only
    /// looks here when the cell ID is not a grid ID.
    /// </summary>
    private Dictionary<string, List<ChipLine>> LineList = new Dictionary<string, List<ChipLine>>();     //定義リスト：ラインチップ定義【Key:LineID】
    private Dictionary<string, LineGraphic> LineGraphicList = new Dictionary<string, LineGraphic>();    //定義リスト：ラインチップグラフィック定義【Key:GraphicID】

    private Dictionary<string, Dictionary<string, string>> ChartPositionList = new Dictionary<string, Dictionary<string, string>>();       //定義リスト：チャートポジション【Key:TypeID Key:ChartID】

    /// <summary>
    /// A chip ID collects the Requirement of every block it is listed under, and CreateGrid and
    /// CreateLine lock the chip when MyChartFunction.checkRequirementsList_OR returns true for that
    /// list.
    /// </summary>
    private Dictionary<string, List<Requirement>> LockdownList = new Dictionary<string, List<Requirement>>(); //定義リスト：ロック定義【Key:ChipID】

    //ズームボタンの画像
    private string ZoomIn_fName_on = "ui_chart/ch_z01_on";
    private string ZoomIn_fName_off = "ui_chart/ch_z01_off";
    private string ZoomOut_fName_on = "ui_chart/ch_z02_on";
    private string ZoomOut_fName_off = "ui_chart/ch_z02_off";

    //ページを飛ぶボタンの画像
    private string chartBack_fName_on = "ui_chart/ch_cb_on";
    private string chartBack_fName_off = "ui_chart/ch_cb_off";

    /// <summary>
    /// Queues a task that finds the ChartScene object, reloads the definitions and builds the
    /// requested chart, and then starts the scene change. An empty ChartID or -1 coordinates let
    /// showChartMap fall back to the position stored for the current save label. Chip clicks and
    /// the chart-back button call this with Replace mode to move to another chart.
    /// </summary>
    public static void OpenChartScene(string ChartID = "", int JumpX = -1, int JumpY = -1, Game.SceneMode sceneMode = Game.SceneMode.Additive)
    {
        //イベントへ追加
        AddSceneChangeTask(
            () => {

                Game.ShowLoading(true);

                // The scene's root object is looked up by name, so it has to be called ChartScene
                // for the queued work to run.
                GameObject obj = GameObject.Find("ChartScene");

                if (obj != null)
                {
                    var c = obj.GetComponent<ChartScene>();

                    // 【チャートファイル読み込み】
                    c.readFiles();
                    // チャート画面へ戻る
                    c.showChartMap(ChartID, JumpX, JumpY);

                    Game.ShowLoading(false);
                }
            }
        );

        //シーン切り替え
        Game.ChangeScene("ChartScene", sceneMode);
    }

    /// <summary>
    /// シーン開始時の初期化
    /// </summary>
    protected override void SceneStart()
    {
        base.SceneStart();

        //新規作成
        key.CreateCursor(1000);

        // Every chip, icon and marker built by showChartMap is added to this Scroll2, so it has to
        // exist before the queued showChartMap runs.
        scroll = gameObject.AddComponent<Scroll2>();

        //戻るボタンの配置
        int Home_x = GameInitialize.DEFINITION.CHART.back_posX;
        int Home_y = GameInitialize.DEFINITION.CHART.back_posY;

        // The back button's position comes from the chart definition, and the same button is bound
        // to the cancel shortcut below.
        Button button = Game.BackButton(Home_x, Home_y, 500);
        button.OnClicked = () =>
        {
            //直前のシーンへ戻る
            Game.ReturnScene();
        };

        string bg = GameInitialize.DEFINITION.CHART.background;
        Game.NewSprite(0, 0, bg);

        // The two zoom buttons sit at fixed screen centres (1220, 570) and (1220, 660); while
        // held, they pass +2 (in) or -2 (out) to Zoom.
        ZoomInButton = Game.NewButton_ByCenterXY(1320 - 100, 510 + 60, ZoomIn_fName_off, true, 500, null, true);
        ZoomInButton.OnHold = () =>
        {
            Zoom(2.0f);
        };
        ZoomInButton.SetPressedImage(ZoomIn_fName_on);
        // Badge sprites attached to the zoom buttons, offset slightly to the right and left; the
        // R1 and L1 shortcuts below press these same buttons.
        Game.keyAssignSprite(ZoomInButton.gameObject, "", "bs01_r_off_sub").SetBasePosition(0.15f, 0.2f);

        ZoomOutButton = Game.NewButton_ByCenterXY(1320 - 100, 600 + 60, ZoomOut_fName_off, true, 500, null, true);
        ZoomOutButton.OnHold = () =>
        {
            Zoom(-2.0f);
        };
        ZoomOutButton.SetPressedImage(ZoomOut_fName_on);
        Game.keyAssignSprite(ZoomOutButton.gameObject, "", "bs01_l_off_sub").SetBasePosition(-0.15f, 0.2f);

        //スクロール時のカーソルを消す
        key.OnScroll = (Vector2 point, Vector2 dif) =>
        {
            // Dragging first clears the cursor and then scrolls by the drag delta negated on both
            // axes.
            key.ClearCursor();

            scroll.DoScroll(new Vector3(-dif.x, -dif.y));
        };

        //カーソルが移動したときに、下に表示したUIを追従させる場合
        key.OnArrowKeyPress = (KeyInput.Direction dir) =>
        {
            // After an arrow key moves key.target, the view recentres on it, so keyboard or pad
            // navigation can reach chips that are off screen.
            if (key.target == null) { return; }

            scroll.CenterToObject(key.target.GetComponent<SpriteBase>());

            key.SetCursor(key.target, true, true);
        };

        //マウスホイールスクロールときの倍率
        key.OnMouseWheel = (value) =>
        {
            // The wheel value is scaled by -4, so a value of 0.5 gives Zoom(-2), the same step as
            // one ZoomOut call.
            Zoom(-value * 4.0f);
        };

        //キャンセルボタン：戻るボタン
        key.ShortcutCancel = button;
        //L1シフトボタン:ズームアウト
        key.ShortcutL1 = ZoomOutButton;
        //R1シフトボタン:ズームイン
        key.ShortcutR1 = ZoomInButton;
    }

    /// <summary>
    /// チャートファイル読み込み
    /// </summary>
    private void readFiles()
    {
        var file_texts = new string[1];

        /***** ★Start　デフォルトグリッドリスト処理 *****/
        //デフォルトのグリッド
        file_texts = (Resources.Load("def/" + FileName_DefChartGrid) as TextAsset).text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

        string lineData = "";
        string gridID = "";
        // In the grid file, a line starting with "@@" opens a block whose ID follows the marker,
        // and later non-empty lines up to the next header each become one ChipGrid variant. For
        // example, "@@G01" followed by two rows gives GridList["G01"] with two variants. Blank
        // lines are skipped.
        for (int i = 0; i < file_texts.Length; i++)
        {
            lineData = file_texts[i];
            if (!string.IsNullOrEmpty(lineData))
            {
                if (lineData.StartsWith("@@"))
                {
                    // Substring(2) drops the "@@" marker, so "@@G01" gives "G01".
                    gridID = lineData.Substring(2);
                    if (!gridID.StartsWith("G"))
                    {
                        gridID = "";
                    }
                    else
                    {
                        // A header that repeats an ID, or one not starting with "G", blanks
                        // gridID, so the rows of that block are ignored and the first block for an
                        // ID is the one kept.
                        if (GridList.ContainsKey(gridID))
                        {
                            gridID = "";
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(gridID))
                    {
                        // The list is created on the block's first row, so a header with no rows
                        // leaves no entry for that ID.
                        if (!GridList.ContainsKey(gridID))
                        {
                            GridList.Add(gridID, new List<ChipGrid>());
                        }
                        GridList[gridID].Add(MyChartConvert.StrToChipGrid(lineData));
                    }
                }
            }
        }
        /***** ●End　デフォルトグリッドリスト処理 *****/

        /***** ★Start　デフォルトグリッドグラフィックリスト処理 *****/
        file_texts = (Resources.Load("def/" + FileName_DefChartGridGraphic) as TextAsset).text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

        lineData = "";
        string graphicID = "";
        for (int i = 0; i < file_texts.Length; i++)
        {
            lineData = file_texts[i];
            graphicID = "";
            if (!string.IsNullOrEmpty(lineData))
            {
                // Each non-empty row describes one graphic. StrToGridGraphic returns the ID
                // through its out parameter, and the row is dropped when that ID is empty or the
                // graphic is null.
                GridGraphic g = MyChartConvert.StrToGridGraphic(lineData, out graphicID);
                if (!string.IsNullOrEmpty(graphicID) && g != null)
                {
                    if (GridGraphicList.ContainsKey(graphicID))
                    {
                        graphicID = "";
                    }
                    else
                    {
                        GridGraphicList.Add(graphicID, g);
                    }
                }
            }
        }
        /***** ●End　デフォルトグリッドグラフィックリスト処理 *****/


        /***** ★Start　デフォルトラインリスト処理 *****/
        file_texts = (Resources.Load("def/" + FileName_DefChartLine) as TextAsset).text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

        lineData = "";
        string lineID = "";
        // Same block format as the grid file, but headers must start with "L" and rows become
        // ChipLine variants.
        for (int i = 0; i < file_texts.Length; i++)
        {
            lineData = file_texts[i];
            if (!string.IsNullOrEmpty(lineData))
            {
                if (lineData.StartsWith("@@"))
                {
                    lineID = lineData.Substring(2);
                    if (!lineID.StartsWith("L"))
                    {
                        lineID = "";
                    }
                    else
                    {
                        // As with grids, a repeated "L" header blanks lineID, so only the first
                        // block for each line ID is kept.
                        if (LineList.ContainsKey(lineID))
                        {
                            lineID = "";
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(lineID))
                    {
                        if (!LineList.ContainsKey(lineID))
                        {
                            LineList.Add(lineID, new List<ChipLine>());
                        }
                        LineList[lineID].Add(MyChartConvert.StrToChipLine(lineData));
                    }
                }
            }
        }
        /***** ●End　デフォルトラインリスト処理 *****/

        /***** ★Start　デフォルトライングラフィックリスト処理 *****/
        file_texts = (Resources.Load("def/" + FileName_DefChartLineGraphic) as TextAsset).text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

        lineData = "";
        graphicID = "";
        for (int i = 0; i < file_texts.Length; i++)
        {
            lineData = file_texts[i];
            graphicID = "";
            if (!string.IsNullOrEmpty(lineData))
            {
                // Same row-per-graphic format as the grid graphics; a row with an empty ID or a
                // null result is dropped, and the first row for an ID is the one kept.
                LineGraphic lg = MyChartConvert.StrToLineGraphic(lineData, out graphicID);
                if (!string.IsNullOrEmpty(graphicID) && lg != null)
                {
                    if (LineGraphicList.ContainsKey(graphicID))
                    {
                        graphicID = "";
                    }
                    else
                    {
                        LineGraphicList.Add(graphicID, lg);
                    }
                }
            }
        }
        /***** ●End　デフォルトライングラフィックリスト処理 *****/

        /***** ★Start　チャートリスト処理 *****/
        file_texts = (Resources.Load("def/" + FileName_DefChartMap) as TextAsset).text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

        lineData = "";
        string mapID = "";
        for (int i = 0; i < file_texts.Length; i++)
        {
            lineData = file_texts[i];
            // Blank lines are not skipped here. Inside a chart block, an empty line still becomes
            // an empty row, so later rows keep their line position as the row index l in
            // showChartMap.
            if (lineData.StartsWith("@@"))
            {
                // The header is "@@ID,arg,back". The ID must start with "C", the second field goes
                // to the ChartMapData constructor (an empty string when missing), and an optional
                // third field is stored as ChartBackButton, which showChartMap parses as
                // "chartID|x|y".
                string[] ss = lineData.Substring(2).Split(new string[] { "," }, StringSplitOptions.None);
                mapID = ss[0];

                if (string.IsNullOrEmpty(mapID))
                {
                    mapID = "";
                }
                else
                {
                    if (!mapID.StartsWith("C"))
                    {
                        mapID = "";
                    }
                    else
                    {
                        // A repeated chart ID blanks mapID, so the rows of the second block are
                        // dropped and the first definition is kept.
                        if (ChartMapList.ContainsKey(mapID))
                        {
                            mapID = "";
                        }
                        else
                        {
                            if (ss.Length >= 2)
                            {
                                ChartMapList.Add(mapID, new ChartMapData(ss[1])); //----> データ入力
                            }
                            else
                            {
                                ChartMapList.Add(mapID, new ChartMapData(""));
                            }

                            //戻るボタン用ボタン
                            if (ss.Length >= 3)
                            {
                                ChartMapList[mapID].ChartBackButton = ss[2];
                            }

                        }
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(mapID))
                {
                    if (ChartMapList.ContainsKey(mapID))
                    {
                        if (!(string.IsNullOrEmpty(lineData)))
                        {
                            // Each comma-separated cell is a chip ID at that column, so the row
                            // "G01,,L02" puts G01 in column 0, an empty cell in column 1 and L02
                            // in column 2.
                            string[] ss = lineData.Split(new String[] { ",", }, StringSplitOptions.None);
                            ChartMapList[mapID].ChartMap.Add(new List<string>(ss));
                        }
                        else //空白！
                        {
                            ChartMapList[mapID].ChartMap.Add(new List<string>());
                        }
                    }
                }
            }
        }
        /***** ●End　チャートリスト処理 *****/

        /***** ★Start　チャートポジションリスト処理 *****/
        file_texts = (Resources.Load("def/" + FileName_DefChartPosition) as TextAsset).text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

        lineData = "";
        List<string> chartIDList = new List<string>();
        for (int i = 0; i < file_texts.Length; i++)
        {
            lineData = file_texts[i];
            if (!string.IsNullOrEmpty(lineData))
            {
                string[] ss = lineData.Split(new String[] { ",", }, StringSplitOptions.None);

                // The "@@POS" row is a header whose columns name chart IDs. Its own column 0 holds
                // the marker and is never read, because body rows pair their cells with header
                // columns starting at index 1. A later @@POS row replaces the header for the rows
                // that follow it.
                if (lineData.StartsWith("@@POS"))
                {
                    //IDの取得
                    chartIDList = new List<string>(ss);
                }
                else
                {
                    // Column 0 of a body row is the type ID matched against the save label. A type
                    // ID seen before is skipped entirely, cells past the header's width are
                    // ignored, and a row with no usable cells adds nothing.
                    string typeID = ss[0];
                    if (!string.IsNullOrEmpty(typeID))
                    {
                        if (!ChartPositionList.ContainsKey(typeID))
                        {
                            var positions = new Dictionary<string, string>();
                            for (int j = 1; j < ss.Length; j++)
                            {
                                if (j < chartIDList.Count)
                                {
                                    // Header chart IDs have to be distinct, because Dictionary.Add
                                    // throws ArgumentException on a repeated key.
                                    positions.Add(chartIDList[j], ss[j]);
                                }
                            }

                            if (positions.Count > 0)
                            {
                                ChartPositionList.Add(typeID, positions);
                            }
                        }
                    }
                }
            }
        }
        /***** ●End　チャートポジションリスト処理 *****/

        /***** ★Start　ロック条件リスト処理 *****/
        file_texts = (Resources.Load("def/" + FileName_DefChartLockDown) as TextAsset).text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

        //ロック条件リスト処理
        lineData = "";
        Requirement req = null;
        for (int i = 0; i < file_texts.Length; i++)
        {
            lineData = file_texts[i];
            if (!string.IsNullOrEmpty(lineData))
            {
                // A "@@" header lists conditions separated by "&", which together build one
                // Requirement. Every chip ID listed on the lines that follow shares that same
                // Requirement object until the next header.
                if (lineData.StartsWith("@@"))
                {
                    req = new Requirement(lineData.Substring(2).Split(new string[] { "&" }, StringSplitOptions.None));
                }
                else
                {
                    // Rows are ignored before the first header, and also after a header whose
                    // Requirement ends up with no entries.
                    if (req != null && req.requirements.Count > 0)
                    {
                        var chipID = lineData;
                        if (!LockdownList.ContainsKey(chipID))
                        {
                            LockdownList.Add(chipID, new List<Requirement>());
                        }
                        // A chip listed under several headers gets several requirements. Unlike
                        // the other lists, an existing key here is appended to rather than
                        // skipped, so each readFiles call adds its requirements again.
                        LockdownList[chipID].Add(req);
                    }
                }
            }
        }
        /***** ●End　ロック条件リスト処理 *****/
    }

    /// <summary>
    /// チャート画面を表示する
    /// </summary>
    /// <param name="JumpChartID">特定のチャートへ飛びたいとき(空白なら最新のチャート)</param>
    /// <param name="JumpGridX">ジャンプ先のX</param>
    /// <param name="JumpGridY">ジャンプ先のY</param>
    private void showChartMap(string JumpChartID = "", int JumpGridX = -1, int JumpGridY = -1)
    {
        // An unknown chart ID is handled as if none was given, so coordinates meant for it are
        // discarded as well.
        if (!string.IsNullOrEmpty(JumpChartID) && !ChartMapList.ContainsKey(JumpChartID))
        {
            JumpChartID = "";
            JumpGridX = -1;
            JumpGridY = -1;
        }

        // With no chart requested, the position row for the current save label decides which chart
        // to show. Each entry with at least two "|" parts overwrites JumpChartID, so the last
        // entry enumerated wins. Its coordinates are taken only when both parse; otherwise the
        // coordinates from before are kept (-1, or those of an earlier entry).
        if (string.IsNullOrEmpty(JumpChartID))
        {
            string nowStage = SaveData.Slot.LastSaveLabel;
            if (ChartPositionList.ContainsKey(nowStage))
            {
                foreach (KeyValuePair<string, string> kvp in ChartPositionList[nowStage])
                {
                    string[] values = kvp.Value.Split(new string[] { "|" }, StringSplitOptions.None);
                    if (values.Length >= 2)
                    {
                        JumpChartID = kvp.Key;

                        int posX;
                        int posY;
                        if (int.TryParse(values[0], out posX) && int.TryParse(values[1], out posY))
                        {
                            // Stored positions are 1-based, so "3|2" becomes column 2, row 1.
                            posX = posX - 1;
                            posY = posY - 1;

                            JumpGridX = posX;
                            JumpGridY = posY;
                        }
                    }
                }
            }
        }

        // 空白なら大きくBGを表示する
        if (string.IsNullOrEmpty(JumpChartID))
        {
            // No chart could be resolved, so a background fills the screen and the zoom buttons
            // are hidden. No chips, minimap or scroll bounds are set up.
            Game.NewSprite_ByCenterXY(640, 360, "ui/bg02", 1.0f);
            ZoomInButton.gameObject.SetActive(false);
            ZoomOutButton.gameObject.SetActive(false);
            return;
        }

        // A chart ID picked from the position list may be missing from ChartMapList. In that case
        // nothing more is built and the zoom buttons stay visible.
        if (ChartMapList.ContainsKey(JumpChartID))
        {
            var thisChartMap = ChartMapList[JumpChartID];

            // ListChips mirrors chartLayers cell for cell, with ListChips[l][c] as row l and
            // column c. Every cell gets a Chip, even an empty one, so the neighbour and minimap
            // code can index any in-range cell directly. Rows can have different lengths.
            List<List<Chip>> ListChips = new List<List<Chip>>();    //レイヤー、セル情報
            List<List<string>> chartLayers = thisChartMap.ChartMap;     //レイヤー、セルデータ

            //ヘッダー
            Game.NewSprite_ByCenterXY(960, 50, thisChartMap.ChartImageName, 310);

            // ChartBackButton has the form "chartID|x|y" with 1-based coordinates, and it adds a
            // header button bound to the menu shortcut that reopens the scene at that cell in
            // Replace mode. No button is made if there are fewer than three parts, the chart is
            // unknown, or either number fails to parse.
            if (!string.IsNullOrEmpty(thisChartMap.ChartBackButton))
            {
                string[] values = thisChartMap.ChartBackButton.Split(new string[] { "|" }, StringSplitOptions.None);
                if (values.Length >= 3)
                {
                    string toChartID = values[0];
                    int toX = -1;
                    int toY = -1;

                    if (ChartMapList.ContainsKey(toChartID))
                    {
                        if (int.TryParse(values[1], out toX) && int.TryParse(values[2], out toY))
                        {
                            toX = toX - 1;
                            toY = toY - 1;

                            Button b = Game.NewButton_ByCenterXY(1160, 55, chartBack_fName_off, true, 500, null, true);
                            b.SetNormalImage_Key(chartBack_fName_off);
                            b.SetPressedImage(chartBack_fName_on);
                            b.OnClicked = () =>
                            {
                                OpenChartScene(toChartID, toX, toY, Game.SceneMode.Replace);
                            };
                            key.ShortcutMenu = b;
                        }
                    }
                }
            }

            // 枠の作成：
            for (var l = 0; l < chartLayers.Count; l++)
            {
                //左端格納用リスト
                ListChips.Add(new List<Chip>());

                for (var c = 0; c < chartLayers[l].Count; c++) //VerticalLayout
                {
                    //Chip用のデータ作成
                    ListChips[l].Add(new Chip());

                    string chipID = chartLayers[l][c];

                    //空欄ならなにもしない
                    if (!string.IsNullOrEmpty(chipID))
                    {
                        // Grid IDs are checked before line IDs. Within the matching list, the
                        // first variant whose requirement.check() passes is built and the rest are
                        // ignored; if none pass, the cell keeps its blank Chip.
                        if (GridList.ContainsKey(chipID))
                        {
                            foreach (ChipGrid chipData in GridList[chipID])
                            {
                                if (chipData.requirement.check())
                                {
                                    ListChips[l][c] = CreateGrid(c, l, chipID, chipData);
                                    break;
                                }
                            }
                        }
                        else if (LineList.ContainsKey(chipID))
                        {
                            foreach (ChipLine chipData in LineList[chipID])
                            {
                                if (chipData.requirement.check())
                                {
                                    ListChips[l][c] = CreateLine(c, l, chipID, chipData);

                                    break;
                                }
                            }

                        }
                    }
                }
            }

            //現在地を取得
            string nowStage = SaveData.Slot.LastSaveLabel;

            // The current position comes from the save label's entry for this chart. Each axis
            // falls back to -1 on its own when it does not parse, and because -1 never equals a
            // cell index, no marker is placed in that case.
            int NowPos_X = -1;
            int NowPos_Y = -1;

            if (ChartPositionList.ContainsKey(nowStage))
            {
                if (ChartPositionList[nowStage].ContainsKey(JumpChartID))
                {
                    //現在地発見
                    string[] values = ChartPositionList[nowStage][JumpChartID].Split(new string[] { "|" }, StringSplitOptions.None);
                    if (values.Length >= 2)
                    {
                        if (int.TryParse(values[0], out NowPos_X))
                        {
                            NowPos_X = NowPos_X - 1;
                        }
                        else NowPos_X = -1;

                        if (int.TryParse(values[1], out NowPos_Y))
                        {
                            NowPos_Y = NowPos_Y - 1;
                        }
                        else NowPos_Y = -1;
                    }
                }
            }


            //現在地背景処理
            {
                // This pass runs over cells that have a button. It chooses the cursor's starting
                // target, places the current-position marker, and fills ToChip for every direction
                // so the link pass below can follow routes.
                for (var l = 0; l < ListChips.Count; l++)
                {
                    for (var c = 0; c < ListChips[l].Count; c++)
                    {
                        if (ListChips[l][c].btn != null)
                        {
                            // The first button in row-major order is only a default. A button at
                            // the jump cell overrides it, and a FirstTarget that is already set is
                            // kept.
                            if (key.FirstTarget == null)
                            {
                                key.FirstTarget = ListChips[l][c].btn.gameObject;
                            }

                            if (JumpGridX == c && JumpGridY == l)
                            {
                                key.FirstTarget = ListChips[l][c].btn.gameObject;
                            }

                            if (ListChips[l][c].isGrid && NowPos_X == c && NowPos_Y == l)
                            {
                                // The marker sits 70 units below the chip centre on y, so cell (2,
                                // 1) puts it at (200, 50). isNowPos lets the minimap highlight the
                                // same cell.
                                var marker = Game.NewSprite_ByCenterXY(NowPos_X * ChipWidth + ChipWidth / 2, NowPos_Y * ChipHeight + ChipHeight / 2 - 70, "ui_chart/ch_no01", 290);
                                marker.SetAnimation(3, new string[] { "ui_chart/ch_no01", "ui_chart/ch_no02", "ui_chart/ch_no03", "ui_chart/ch_no04", "ui_chart/ch_no05", "ui_chart/ch_no06", "ui_chart/ch_no07", "ui_chart/ch_no08" });
                                scroll.Add(marker);
								ListChips[l][c].isNowPos = true;
                            }

                            // ToChip[i] stores the chip reached by leaving in direction code i+1.
                            // Codes 1 to 4 step row+1, column-1, row-1 and column+1, and the link
                            // pass assigns them to Down, Left, Up and Right. Only empty slots are
                            // traced.
                            for (int i = 0; i < 4; i++)
                            {
                                if (ListChips[l][c].ToChip[i] == null)
                                {
                                    ListChips[l][c].ToChip[i] = getGoToChip_route(ListChips, c, l, i + 1);
                                }
                            }
                        }
                    }
                }
            }

            //リンク処理
            {
                // For each direction, the target is tried in turn as the route traced along lines,
                // then a straight scan of up to 8 cells, then the route in the paired direction.
                // The result becomes the button's link for that direction. If all three give null,
                // the link is left unset by this pass.
                for (var l = 0; l < ListChips.Count; l++)
                {
                    for (var c = 0; c < ListChips[l].Count; c++)
                    {
                        if (ListChips[l][c].btn != null)
                        {
                            //ここからスタートのとき
                            for (int i = 1; i <= 4; i++)
                            {
                                GameObject target = null;

                                if (target == null)
                                {
                                    target = getGoToObj_route(ListChips, c, l, i);
                                }

                                if (target == null)
                                {
                                    target = getGoToObj_way(ListChips, c, l, i);
                                }

                                // The fallback pairs codes 1 with 4 and 2 with 3. For example,
                                // Down uses the route leaving to the right when nothing lies
                                // below.
                                if (target == null)
                                {
                                    if (i == 1)
                                    {
                                        target = getGoToObj_route(ListChips, c, l, 4);
                                    }
                                    else if (i == 2)
                                    {
                                        target = getGoToObj_route(ListChips, c, l, 3);
                                    }
                                    else if (i == 3)
                                    {
                                        target = getGoToObj_route(ListChips, c, l, 2);
                                    }
                                    else if (i == 4)
                                    {
                                        target = getGoToObj_route(ListChips, c, l, 1);
                                    }
                                }

                                if (target != null)
                                {
                                    if (i == 1)
                                    {
                                        ListChips[l][c].btn.Down = target;
                                    }
                                    else if (i == 2)
                                    {
                                        ListChips[l][c].btn.Left = target;
                                    }
                                    else if (i == 3)
                                    {
                                        ListChips[l][c].btn.Up = target;
                                    }
                                    else if (i == 4)
                                    {
                                        ListChips[l][c].btn.Right = target;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // setScrollStatus measures every renderer already under the scroll object, so it has
            // to run after all chips and markers exist; it also centres the view on the
            // FirstTarget chosen above.
            setScrollStatus();      //チャート画面のスクロール設定
            showMiniMap(ListChips);

            //チャート全体が画面に収まるようにズーム
            float displayWidth = 1280;
            float displayHeight = 720;
            Vector2 scrollPos = scroll.ScrollObject.transform.position;
            // Chart size is twice the larger distance from the scroll object's position to either
            // bound, plus two cells of margin. For example, a reach of 600 units either side gives
            // a width of 600*2+160 = 1360 and a ratio of 1280/1360, about 0.94.
            float chartWidth = Mathf.Max(Mathf.Abs(scroll.xMax - scrollPos.x), Mathf.Abs(scroll.xMin - scrollPos.x)) * 2 + ChipWidth * 2;
            float chartHeight = Mathf.Max(Mathf.Abs(scroll.yMax - scrollPos.y), Mathf.Abs(scroll.yMin - scrollPos.y)) * 2 + ChipHeight * 2;
            // The zoom never exceeds 1, so small charts are not enlarged, and it is raised to 0.6
            // when fitting would need less.
            float zoom = Mathf.Min(displayWidth / chartWidth, displayHeight / chartHeight, 1f);
            if (zoom < 0.6f)
            {
                zoom = 0.6f;
            }
            scroll.ZoomTo(zoom);
        }
    }

    //Y軸から飛ぶことのできるチップを返す
    private Chip getGoToChip_route(List<List<Chip>> ListChips, int fromX, int fromY, int from) //どこから来たか(中心から下1、左2、上3、右4)
    {
        // Steps one cell from the button at (fromX, fromY) in direction code `from`, then follows
        // line chips. Each line type links two sides and turns the travel direction: entering a
        // line13 while travelling with code 1 keeps code 1, and entering a line12 switches to code
        // 4 and moves column+1. It returns the first chip with a button, which can be a grid or a
        // grid-type junction. It returns null at an unlinked line type, an out-of-range cell, or
        // on coming back to the start.
        Chip ret = null;

        int nowX = fromX;
        int nowY = fromY;
        if (from == 1) //下 to 上
        {
            nowY = nowY + 1;
        }
        else if (from == 2) //左 to 右
        {
            nowX = nowX - 1;
        }
        else if (from == 3) //上 to 下
        {
            nowY = nowY - 1;
        }
        else if (from == 4) //右 to 左
        {
            nowX = nowX + 1;
        }

        bool end = false;
        while (!end) //ToChip発見するか、線が消えるまで
        {
            //Y
            if (nowY >= 0 && nowY < ListChips.Count)
            {
                //X
                if (nowX >= 0 && nowX < ListChips[nowY].Count)
                {
                    //スタート地点なら無限ループを防ぐためにぬける
                    if (nowY == fromY && nowX == fromX)
                    {
                        // Coming back to the start cell ends with null, which stops a closed loop
                        // of lines from being walked forever.
                        end = true;
                        break;
                    }

                    var data = ListChips[nowY][nowX];

                    // Any chip with a button ends the walk, including grid-prefixed line
                    // junctions, so routes stop at junctions as well as at grids.
                    if (data.btn != null)
                    {
                        ret = data;
                        end = true;
                    }
                    else
                    {
                        // Each branch depends on the side the walk entered from. A line type that
                        // does not include that side, including line0 in blank cells, ends the
                        // walk with null.
                        if (from == 1)
                        {
                            if (data.type == LineType.line12)
                            {
                                from = 4;
                                nowX = nowX + 1;
                            }
                            else if (data.type == LineType.line13)
                            {
                                from = 1;
                                nowY = nowY + 1;
                            }
                            else if (data.type == LineType.line14)
                            {
                                from = 2;
                                nowX = nowX - 1;
                            }
                            else
                            {
                                end = true;
                            }
                        }
                        else if (from == 2)
                        {
                            if (data.type == LineType.line12)
                            {
                                from = 3;
                                nowY = nowY - 1;
                            }
                            else if (data.type == LineType.line23)
                            {
                                from = 1;
                                nowY = nowY + 1;
                            }
                            else if (data.type == LineType.line24)
                            {
                                from = 2;
                                nowX = nowX - 1;
                            }
                            else
                            {
                                end = true;
                            }
                        }
                        else if (from == 3)
                        {
                            if (data.type == LineType.line13)
                            {
                                from = 3;
                                nowY = nowY - 1;
                            }
                            else if (data.type == LineType.line23)
                            {
                                from = 4;
                                nowX = nowX + 1;
                            }
                            else if (data.type == LineType.line34)
                            {
                                from = 2;
                                nowX = nowX - 1;
                            }
                            else
                            {
                                end = true;
                            }
                        }
                        else if (from == 4)
                        {
                            if (data.type == LineType.line14)
                            {
                                from = 3;
                                nowY = nowY - 1;
                            }
                            else if (data.type == LineType.line24)
                            {
                                from = 4;
                                nowX = nowX + 1;
                            }
                            else if (data.type == LineType.line34)
                            {
                                from = 1;
                                nowY = nowY + 1;
                            }
                            else
                            {
                                end = true;
                            }
                        }
                        else
                        {
                            end = true;
                        }
                    }
                }
                else
                {
                    end = true;
                }
            }
            else
            {
                end = true;
            }
        }

        return ret;
    }

    //Y軸から行くことのできるオブジェクトを取得する
    private GameObject getGoToObj_route(List<List<Chip>> ListChips, int fromX, int fromY, int from) //どこから来たか(中心から下1、左2、上3、右4)
    {
        // Turns a traced route into a cursor target. It starts from ToChip[from-1] of the button
        // at (fromX, fromY), and a grid there is returned directly. At a junction, it counts
        // neighbours other than the chip it came from: with two or more, the junction's own button
        // is returned; with none, the junction's button is returned; with exactly one, the walk
        // moves on to that neighbour. If the single onward neighbour is the start chip, the
        // start's own button is returned.
        GameObject ret = null;
        if (fromY >= 0 && fromY < ListChips.Count)
        {
            if (fromX >= 0 && fromX < ListChips[fromY].Count)
            {
                var nowChip = ListChips[fromY][fromX];
                var nextChip = nowChip.ToChip[from - 1];
                Chip fromChip = null;
                bool end = false;
                while (!end) //行き先が決まるまで
                {
                    if (nextChip != null)
                    {
                        // ToChip entries are only ever chips that have a button, so reading btn
                        // here and on a junction below cannot hit a null button.
                        if (nextChip.isGrid)
                        {
                            ret = nextChip.btn.gameObject;
                            end = true;
                            continue;
                        }
                        else
                        {
                            // isBranch turns true on the first onward neighbour found, so a second
                            // one counts as a fork and stops the walk at this junction.
                            bool isBranch = false;      //来た方向以外の行き先が見つかっているならtrue

                            if (nextChip.ToChip[0] != null)
                            {
                                if (nextChip.ToChip[0] != nowChip)
                                {
                                    if (isBranch) //分岐
                                    {
                                        ret = nextChip.btn.gameObject;
                                        end = true;
                                        break;
                                    }
                                    isBranch = true;
                                    fromChip = nextChip.ToChip[0];
                                }
                            }

                            if (nextChip.ToChip[1] != null)
                            {
                                if (nextChip.ToChip[1] != nowChip)
                                {
                                    if (isBranch) //分岐
                                    {
                                        ret = nextChip.btn.gameObject;
                                        end = true;
                                        break;
                                    }
                                    isBranch = true;
                                    fromChip = nextChip.ToChip[1];
                                }
                            }

                            if (nextChip.ToChip[2] != null)
                            {
                                if (nextChip.ToChip[2] != nowChip)
                                {
                                    if (isBranch) //分岐
                                    {
                                        ret = nextChip.btn.gameObject;
                                        end = true;
                                        break;
                                    }
                                    isBranch = true;
                                    fromChip = nextChip.ToChip[2];
                                }
                            }

                            if (nextChip.ToChip[3] != null)
                            {
                                if (nextChip.ToChip[3] != nowChip)
                                {
                                    if (isBranch) //分岐
                                    {
                                        ret = nextChip.btn.gameObject;
                                        end = true;
                                        break;
                                    }
                                    isBranch = true;
                                    fromChip = nextChip.ToChip[3];
                                }
                            }

                            if (fromChip != null)
                            {
                                // Only the start chip is compared here, not earlier junctions on
                                // the walk. The walk goes on only through junctions that have
                                // exactly one onward neighbour.
                                if (fromChip != ListChips[fromY][fromX])
                                {
                                    nowChip = nextChip;
                                    nextChip = fromChip;
                                    fromChip = null;

                                    continue;
                                }
                                else
                                {
                                    ret = ListChips[fromY][fromX].btn.gameObject;
                                    end = true;
                                }
                            }
                            else
                            {
                                ret = nextChip.btn.gameObject;
                                end = true;
                            }
                        }
                    }
                    else
                    {
                        end = true;
                    }
                    // Reached whenever no continue ran, so apart from walking through single-exit
                    // junctions, one pass decides the result.
                    break;
                }
            }
        }
        return ret;
    }

    //Y軸から行くことのできるオブジェクトを取得する
    private GameObject getGoToObj_way(List<List<Chip>> ListChips, int fromX, int fromY, int from) //どこから来たか(中心から下1、左2、上3、右4)
    {
        // Straight-line fallback. It steps up to 8 cells in direction code `from` and returns the
        // first button found, skipping out-of-range and buttonless cells without stopping. For
        // example, code 4 from column 2 checks columns 3 to 10 of the same row.
        GameObject ret = null;

        int nowX = fromX;
        int nowY = fromY;

        //8マス先まで判定したら終わる
        for (int i = 0; i < 8; i++)
        {
            if (from == 1)
            {
                nowY = nowY + 1;
            }
            else if (from == 2)
            {
                nowX = nowX - 1;
            }
            else if (from == 3)
            {
                nowY = nowY - 1;
            }
            else if (from == 4)
            {
                nowX = nowX + 1;
            }

            if (nowY >= 0 && nowY < ListChips.Count)
            {
                if (nowX >= 0 && nowX < ListChips[nowY].Count)
                {
                    var nextChip = ListChips[nowY][nowX];
                    if (nextChip.btn != null)
                    {
                        ret = nextChip.btn.gameObject;
                        break;
                    }
                }
            }
        }

        return ret;

    }

    /// <summary>
    /// Builds one clickable node at cell (GridX, GridY) and returns its Chip with isGrid set.
    /// GridType 1 expects JumpTo as "chapter|label" and starts the main scene there. GridType 2
    /// expects "chartID|x|y" with 1-based coordinates and reopens the chart. Any other type, or too
    /// few parts, leaves the button without a click handler.
    /// </summary>
    private Chip CreateGrid(int GridX, int GridY, string gridID, ChipGrid chipGrid)
    {
        //座標（左上座標ではない）
        Vector2 center = new Vector2(GridX * ChipWidth + ChipWidth / 2, GridY * ChipHeight + ChipHeight / 2);

        // The lock state only changes which image is used and is recorded on the Chip; a locked
        // node keeps its click handler.
        bool isLockdown = false;

        if (LockdownList.ContainsKey(gridID))
        {
            if (MyChartFunction.checkRequirementsList_OR(LockdownList[gridID])) //ロック条件を満たしているならロック
            {
                isLockdown = true;
            }
        }

        string graphic_ImageName = "";
        int textWidth = -1;

        // With an unknown graphic ID, the button is made with an empty image name and textWidth
        // stays -1.
        if (GridGraphicList.ContainsKey(chipGrid.GridGraphicID))
        {
            GridGraphic graphic = GridGraphicList[chipGrid.GridGraphicID];

            if (isLockdown)
            {
                graphic_ImageName = graphic.stopImageName;
            }
            else
            {
                graphic_ImageName = graphic.ImageName;
            }

            textWidth = graphic.textWidth;
        }

        //グラフィックの作成
        var gridButton = Game.NewButton_ByCenterXY(center.x, center.y, graphic_ImageName, false, 200);
        gridButton.name = gridID;
        scroll.Add(gridButton);

        //シンボルの作成
        string glyph = chipGrid.Symbol;
        if (!string.IsNullOrEmpty(glyph))
        {
            var obj = Game.NewSprite_ByCenterXY(center.x, center.y, glyph, 210);
            scroll.Add(obj);
            // The symbol, and the text below, are reparented under the button after being added to
            // the scroll, so they are placed together with it.
            obj.transform.SetParent(gridButton.transform);
        }

        //移動の作成
        int gridType = chipGrid.GridType;
        string JumpTo = "";
        if (gridType == 1)
        {
            var chapters = chipGrid.JumpTo.Split(new string[] { "|" }, StringSplitOptions.None);
            // chapters[0] and the label are captured by the handler, so a click starts the main
            // scene with the values parsed here.
            if (chapters.Length >= 2)
            {
                JumpTo = chapters[1];


                gridButton.OnClicked = () =>
                {
                    MainScene.StartMain(chapters[0], JumpTo);
                };
            }
        }
        else if (gridType == 2)
        {
            var args = chipGrid.JumpTo.Split(new string[] { "|" }, StringSplitOptions.None);
            if (args.Length >= 3)
            {
                var toChartID = args[0];
                int toX = -1;
                int toY = -1;

                // An unparsable coordinate becomes -1, which no cell index matches, so
                // showChartMap then opens the target chart without a jump cell on that axis.
                if (int.TryParse(args[1], out toX))
                {
                    toX = toX - 1;
                }
                else
                {
                    toX = -1;
                }

                if (int.TryParse(args[2], out toY))
                {
                    toY = toY - 1;
                }
                else
                {
                    toY = -1;
                }

                if (ChartMapList.ContainsKey(toChartID))
                {

                    //ジャンプ先設定
                    gridButton.OnClicked = () =>
                    {
                        OpenChartScene(toChartID, toX, toY, Game.SceneMode.Replace);
                    };
                }
                else
                {
                    // When the target chart is unknown, the button gets a handler that does
                    // nothing.
                    gridButton.OnClicked = () =>
                    {
                    };
                }
            }
        }

        //グリッドテキストを生成
        string gridTextData = "";
        // Matches a label that begins with a month/day date followed by a weekday in full-width
        // brackets. "4/12（月）Arrival" yields "Arrival", and a label without that prefix is used
        // whole. JumpTo is empty unless GridType 1 parsed a label.
        string reg_G = "^(?<date>[0-9]{1,2}/[0-9]{1,2}（[日月火水木金土]{1}）)(?<text>.*)$";
        var m_G = Regex.Match(JumpTo, reg_G);
        if (m_G.Success)
        {
            gridTextData = m_G.Result("${text}");
        }
        else
        {
            gridTextData = JumpTo;
        }


        // "@jnd" has to be replaced before "@j", because "@j" is its prefix; in the other order
        // "@jnd" would become the label followed by "nd".
        var gridText = chipGrid.GridText.Replace("@jnd", gridTextData).Replace("@j", JumpTo);


        //グリッドのテキストの作成
        if (!string.IsNullOrEmpty(gridText))
        {
            // The text is black, size 20, at priority 220, and wraps to the graphic's textWidth,
            // which is -1 when the graphic is unknown.
            var g = Game.NewText_Center(center.x, center.y, 220, gridText, 20, Color.black, textWidth);
            scroll.Add(g);
            g.transform.SetParent(gridButton.transform);
        }

        //アイコンの作成
        showIcon(center.x, center.y + 44, chipGrid.Icons, 230, true);

        //情報を返す
        var ret = new Chip();
        ret.isGrid = true;
        ret.btn = gridButton;

        ret.isLockdown = isLockdown;

        // The colour is only read by showMiniMap to tint this cell's minimap sprite. Image names
        // other than these three keep the default white.
        if (graphic_ImageName.Equals("ui_chart/ch_elm04") || graphic_ImageName.Equals("ui_chart/ch_elm05"))
        {
            ret.color = Color.green;
        }
        else if (graphic_ImageName.Equals("ui_chart/ch_elm02"))
        {
            ret.color = Color.cyan;
        }
        else if (graphic_ImageName.Equals("ui_chart/ch_elm08"))
        {
            ret.color = new Color(1f, 0.49803922f, 0.65882355f);
        }

        return ret;
    }

    /// <summary>
    /// Builds a connector cell. Plain line types become sprites and grid-prefixed types become
    /// buttons, so the cursor and route tracing can stop on those junctions. The symbol and icons
    /// are drawn even when the graphic is unknown.
    /// </summary>
    private Chip CreateLine(int lineX, int lineY, string lineID, ChipLine lineData)
    {
        Vector2 center = new Vector2(lineX * ChipWidth + ChipWidth / 2, lineY * ChipHeight + ChipHeight / 2);

        bool isLockdown = false;
        if (LockdownList.ContainsKey(lineID))
        {
            if (MyChartFunction.checkRequirementsList_OR(LockdownList[lineID])) //ロック条件を満たしているならロック
            {
                isLockdown = true;
            }
        }

        var ret = new Chip();
        // With an unknown graphic ID, nothing is drawn and type stays line0. Route tracing then
        // stops at this cell and the minimap skips it.
        if (LineGraphicList.ContainsKey(lineData.LineGraphicID))
        {
            LineGraphic graphic = LineGraphicList[lineData.LineGraphicID];
            string graphic_ImageName = "";

            if (isLockdown)
            {
                graphic_ImageName = graphic.stopImageName;
            }
            else
            {
                graphic_ImageName = graphic.ImageName;
            }

            // ret.type is what getGoToChip_route reads to turn along lines and what the minimap
            // uses to choose its sprite. A type matching no case leaves the cell as line0.
            switch (graphic.type)
            {
                case LineType.line0:
                case LineType.line1:
                case LineType.line12:
                case LineType.line13:
                case LineType.line14:
                case LineType.line23:
                case LineType.line24:
                case LineType.line34:
                case LineType.line123:
                case LineType.line124:
                case LineType.line134:
                case LineType.line234:
                case LineType.line1234: //どれも同じ
                    var obj = Game.NewSprite_ByCenterXY(center.x, center.y, graphic_ImageName, 100);
                    obj.name = lineID;
                    scroll.Add(obj);
                    ret.type = graphic.type;
                    break;

                // Grid-prefixed types also set ret.btn, so ToChip tracing returns them and they
                // receive cursor links like grid nodes.
                case LineType.grid12:
                case LineType.grid13:
                case LineType.grid14:
                case LineType.grid123:
                case LineType.grid124:
                case LineType.grid134:
                case LineType.grid234:
                case LineType.grid1234: //どれも同じ
                    var objb = Game.NewButton_ByCenterXY(center.x, center.y, graphic_ImageName, false, 100);
                    objb.name = lineID;
                    scroll.Add(objb);
                    ret.type = graphic.type;
                    ret.btn = objb;

                    break;
            }
        }

        //シンボルの作成
        string glyph = lineData.Symbol;
        if (!string.IsNullOrEmpty(glyph))
        {
            var obj = Game.NewSprite_ByCenterXY(center.x, center.y, glyph, 110);
            scroll.Add(obj);
        }

        //アイコンの作成
        showIcon(center.x + 44, center.y, lineData.Icons, 120);

        ret.isLockdown = isLockdown;

        return ret;
    }

    /// <summary>
    /// Draws flag icons from codes such as "fc12~3": a type prefix (f, fa, fb, k or r), a scope (c
    /// for Global, s for Local), the flag number before "~" and a display number after it. The
    /// flag's value picks the image, and k and r draw nothing while their flag is false. Each drawn
    /// icon gets a two-digit overlay and moves the next one IconSpace to the right. Codes that are
    /// malformed or not drawn take no slot.
    /// </summary>
    private void showIcon(float x, float y, string[] Icons, int priority, bool ByCenterPos = false)
    {
        List<SpriteBase> BaseObj = new List<SpriteBase>();

        int iconCount = 0;
        foreach (string icon_text in Icons)
        {
            float posX = x + IconSpace * iconCount;
            float posY = y;
            string iconType = "";
            FlagType flagType = FlagType.Global;
            int flagNum = -1;
            int showNum = -1;

            // All spaces are removed first, so "f c 12 ~ 3" parses the same as "fc12~3".
            string rem = icon_text.Replace(" ", "");

            // "fa" and "fb" are tested before the bare "f" prefix, so they are not taken as type
            // "f" with a scope of "a" or "b".
            if (rem.StartsWith("f"))
            {
                if (rem.StartsWith("fa"))
                {
                    iconType = "fa";
                    rem = rem.Substring(2);
                }
                else if (rem.StartsWith("fb"))
                {
                    iconType = "fb";
                    rem = rem.Substring(2);
                }
                else
                {
                    iconType = "f";
                    rem = rem.Substring(1);
                }
            }
            else if (rem.StartsWith("k"))
            {
                iconType = "k";
                rem = rem.Substring(1);
            }
            else if (rem.StartsWith("r"))
            {
                iconType = "r";
                rem = rem.Substring(1);
            }
            else
            {
                continue;
            }

            if (!string.IsNullOrEmpty(rem))
            {
                if (rem.StartsWith("c"))
                {
                    flagType = FlagType.Global;
                    rem = rem.Substring(1);
                }
                else if (rem.StartsWith("s"))
                {
                    flagType = FlagType.Local;
                    rem = rem.Substring(1);
                }
                else
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(rem))
                {
                    // fNum and showNum are [0-9]*, so an empty side makes int.TryParse fail and
                    // the code is skipped. Characters after the digits go to tmp, are stored in
                    // rem, and are not used afterwards.
                    string reg = "^(?<fNum>[0-9]*)~(?<showNum>[0-9]*)(?<tmp>.*)$";
                    var m = Regex.Match(rem, reg);

                    if (m.Success && int.TryParse(m.Result("${fNum}"), out flagNum) && int.TryParse(m.Result("${showNum}"), out showNum))
                    {
                        rem = m.Result("${tmp}");

                        //現在のフラグの情報を取得
                        var checkValue = SaveData.GetFlag(flagType, flagNum);

                        string iconImage = "";

                        if (iconType.Equals("f"))
                        {
                            if (checkValue)
                            {
                                iconImage = "ui_chart/ch_ico03_on";
                            }
                            else
                            {
                                iconImage = "ui_chart/ch_ico02_on";
                            }
                        }
                        else if (iconType.Equals("fa"))
                        {
                            if (checkValue)
                            {
                                iconImage = "ui_chart/ch_ico02_off";
                            }
                            else
                            {
                                iconImage = "ui_chart/ch_ico02_on";
                            }
                        }
                        else if (iconType.Equals("fb"))
                        {
                            if (checkValue)
                            {
                                iconImage = "ui_chart/ch_ico03_on";
                            }
                            else
                            {
                                iconImage = "ui_chart/ch_ico03_off";
                            }
                        }
                        else if (iconType.Equals("k"))
                        {
                            if (checkValue)
                            {
                                iconImage = "ui_chart/ch_ico01_on";
                            }
                        }
                        else if (iconType.Equals("r"))
                        {
                            if (checkValue)
                            {
                                iconImage = "ui_chart/ch_ico04_on";
                            }
                        }

                        //2ケタに変更
                        string num_2 = "ui_chart/ch_ico_no" + (showNum / 10).ToString(); //10で割った商

                        // The two overlays show showNum's tens and units, so 42 gives
                        // "ui_chart/ch_ico_no4" and "ui_chart/ch_ico_no2".
                        string num_1 = "ui_chart/ch_ico_no" + (showNum % 10).ToString(); //10で割った余り

                        // iconCount only advances here, so a k or r icon whose flag is false
                        // leaves no gap.
                        if (!string.IsNullOrEmpty(iconImage))
                        {
                            var c = Game.NewSprite_ByCenterXY(posX, posY, iconImage, priority);

                            scroll.Add(c);

                            // The digit sprites sit 5 units either side of the icon and 8 units
                            // lower on y, drawn 10 priority levels above it.
                            var n2 = Game.NewSprite_ByCenterXY(posX - 5, posY - 8, num_2, priority + 10);
                            scroll.Add(n2);

                            var n1 = Game.NewSprite_ByCenterXY(posX + 5, posY - 8, num_1, priority + 10);
                            scroll.Add(n1);
                            iconCount++;

                            if (ByCenterPos)
                            {
                                BaseObj.Add(c);
                                BaseObj.Add(n2);
                                BaseObj.Add(n1);
                            }
                        }
                    }
                }
            }
        }
        // With ByCenterPos, the row of icons is shifted left by half its span so it centres on x.
        // Three icons give adjustX = -(2*36)/2 = -36. The offset is applied to each sprite's
        // InitialPos.
        if (iconCount > 0 && ByCenterPos)
        {
            float adjustX = -(iconCount - 1) * IconSpace / 2;

            foreach (var v in BaseObj)
            {
                v.setPos(v.InitialPos.x + adjustX, v.InitialPos.y);
            }
        }
    }

    /// <summary>
    /// Derives scroll limits from the bounding box of every renderer under the scroll object, each
    /// counted as a chip-sized square around the centre of its bounds. It then resets scrolling to
    /// zero and centres on key.FirstTarget. Does nothing while ScrollObject is null.
    /// </summary>
    private void setScrollStatus()
    {
        if (scroll.ScrollObject != null)
        {
            float displaySizeX = 1280;
            float displaySizeY = 720;

            float minX = 1280 / 2f;
            float maxX = 1280 / 2f;
            float minY = 720 / 2f;
            float maxY = 720 / 2f;

            //初期化
            float scrollMin_X = 0;
            float scrollMax_X = 0;
            float scrollMin_Y = 0;
            float scrollMax_Y = 0;

            GameObject shapeObj = scroll.ScrollObject;

            // 図形が収まっている矩形領域の左下、右上を格納する変数.
            var shapesMinX = float.MaxValue;
            var shapesMaxX = float.MinValue;
            var shapesMinY = float.MaxValue;
            var shapesMaxY = float.MinValue;

            float min_x;
            float max_x;
            float min_y;
            float max_y;

            // Passing true includes inactive children, so hidden sprites under the scroll object
            // still widen the bounds.
            var ListRender = shapeObj.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer renderer in ListRender)
            {
                if (renderer != null)
                {
                    // Only each renderer's centre is used, padded by half a chip on every side.
                    // Icons and text near a chip edge can therefore push the bounds by their own
                    // offset plus 40 units.
                    float child_center_x = (renderer.bounds.min.x + renderer.bounds.max.x) / 2;
                    float child_center_y = (renderer.bounds.min.y + renderer.bounds.max.y) / 2;

                    if (shapesMinX > child_center_x - ChipWidth / 2) { shapesMinX = child_center_x - ChipWidth / 2; }
                    if (shapesMaxX < child_center_x + ChipWidth / 2) { shapesMaxX = child_center_x + ChipWidth / 2; }
                    if (shapesMinY > child_center_y - ChipHeight / 2) { shapesMinY = child_center_y - ChipHeight / 2; }
                    if (shapesMaxY < child_center_y + ChipHeight / 2) { shapesMaxY = child_center_y + ChipHeight / 2; }
                }
            }

            min_x = shapesMinX;
            max_x = shapesMaxX;
            min_y = shapesMinY;
            max_y = shapesMaxY;

            // With minX through maxY all at half the display size, these reduce to scrollMin =
            // -max and scrollMax = -min on each axis. Chip squares spanning x 0 to 480 give an x
            // range of -480 to 0.
            scrollMin_Y = displaySizeY / 2 - max_y - minY;
            scrollMax_Y = -displaySizeY / 2 - min_y + maxY;
            scrollMin_X = displaySizeX / 2 - max_x - minX;
            scrollMax_X = -displaySizeX / 2 - min_x + maxX;

            // The limits are passed with the y pair first and then the x pair, in the order
            // SetScrollBounds takes them here.
            scroll.SetScrollBounds(new Rect(0, 0, 1280, 720), scrollMin_Y, scrollMax_Y, scrollMin_X, scrollMax_X);

            // The position is reset before centring, so the result does not depend on where the
            // previous chart was scrolled.
            scroll.scrollX = 0.0f;
            scroll.scrollY = 0.0f;
            scroll.DoScroll(new Vector3(0, 0, 0));

            if (key.FirstTarget != null)
            {
                scroll.CenterToObject(key.FirstTarget.GetComponent<SpriteBase>());
            }
        }
    }

    //【Zoom処理】
    private void Zoom(float ZoomSpeed)
    {
        // Ignored until SceneStart has created the scroll. ZoomIn passes positive values and
        // ZoomOut and the wheel pass negative ones.
        if (scroll != null)
        {
            scroll.ZoomBySpeed(ZoomSpeed);
        }
    }
}
