/*
 * Builds the ending list screen from the def/endlistdef rows. The first six rows with an integer
 * id and flag become good endings in a three-by-two grid of large thumbnails, and the remaining
 * rows fill a four-by-five grid of numbered icons. Each entry is unlocked only when its global
 * flag is set, and clicking an unlocked entry starts MainScene at that ending's script and label.
 * All buttons share one keyboard order, focus begins on the first bad-ending slot, and cancel maps
 * to the back button, which reopens the title sub-scene.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class EndlistScene: SceneBase
{
    /// <summary>
    /// Holds one parsed row: flag is the global flag that unlocks the entry, and script and label
    /// are where MainScene starts.
    /// </summary>
    struct EndList
    {
        public int id;
        public int flag;
        public string script;
        public string label;
        public string onImage;
        public string offImage;
        public string noImage;
    }

    Button back;

    List<EndList> goodFlagList = new List<EndList>();
    /// <summary>
    /// Indexed by position in goodFlagList, so the six entries match the limit of six good endings;
    /// the _hide images are used while the flag is unset.
    /// </summary>
    string[] goodImage_on = {
        "ui_endlist/el_ss01_on",
        "ui_endlist/el_ss02_on",
        "ui_endlist/el_ss03_on",
        "ui_endlist/el_ss04_on",
        "ui_endlist/el_ss05_on",
        "ui_endlist/el_ss06_on",
    };
    string[] goodImage_off = {
        "ui_endlist/el_ss01_off",
        "ui_endlist/el_ss02_off",
        "ui_endlist/el_ss03_off",
        "ui_endlist/el_ss04_off",
        "ui_endlist/el_ss05_off",
        "ui_endlist/el_ss06_off",
    };
    string[] goodImage_hide = {
        "ui_endlist/el_ss00_off",
        "ui_endlist/el_ss00_off",
        "ui_endlist/el_ss00_off",
        "ui_endlist/el_ss00_off",
        "ui_endlist/el_ss00_off",
        "ui_endlist/el_ss00_off",
    };

    List<EndList> badFlagList = new List<EndList>();
    /// <summary>
    /// Digit images indexed 0 to 9 for the two-digit numbers on bad-ending icons.
    /// </summary>
    string[] NumImage = {
        "ui_endlist/el_no0",
        "ui_endlist/el_no1",
        "ui_endlist/el_no2",
        "ui_endlist/el_no3",
        "ui_endlist/el_no4",
        "ui_endlist/el_no5",
        "ui_endlist/el_no6",
        "ui_endlist/el_no7",
        "ui_endlist/el_no8",
        "ui_endlist/el_no9",
    };

    protected override void SceneStart()
    {
        base.SceneStart();

        SaveData.DefSlot(false);
        SoundController.PlayBGM(GameInitialize.DEFINITION.BGM.endlist);

        // 背景
        Game.NewSprite(0, 0, "bg01");

        // もどる
        back = Game.BackButton(10, 10, 50);
        back.OnClicked = () =>
        {
            TitleSubScene.OpenTitleSubScene("ENDLIST");
        };

        //エンドリストファイル読み込み
        string[] textlist = Script.LoadTextAndSplit("def/endlistdef");
        foreach (string line in textlist)
        {
            string[] data = Script.SplitCSV(line);
            int id;
            int flag;
            // Rows whose first two fields are not integers are skipped, and row order alone
            // decides good or bad.
            if (int.TryParse(data[0], out id) && int.TryParse(data[1], out flag))
            {
                EndList ending = new EndList();
                ending.id = id;
                ending.flag = flag;
                ending.script = data[2];
                ending.label = data[3];
                // 最大数に達するまでをグッドとして、それ以降のデータはバッドとして扱う
                if (goodFlagList.Count < 6)
                {
                    goodFlagList.Add(ending);
                }
                else
                {
                    badFlagList.Add(ending);
                }
            }
        }

        // メニュータイトル文字
        {
            Game.NewSprite_ByCenterXY(640, 55, "l05", 50f);
        }

        List<Button> buttons = new List<Button>();
        // グッドリスト
        {
            List<List<Button>> goodList = new List<List<Button>>();
            int listNum = 0;
            for (int i = 0; i < 3; i++)
            {
                if (i < goodList.Count)
                {
                    goodList[i] = new List<Button>();
                }
                else
                {
                    goodList.Add(new List<Button>());
                }
                for (int j = 0; j < 2; j++)
                {
                    // リストより個数が多ければ出力しない
                    if (listNum < goodFlagList.Count)
                    {
                        var ending = goodFlagList[listNum];
                        // Columns are 250 apart from x 870 and rows 200 apart from y 200, filled
                        // left to right and then down; the third entry sits at 870, 400.
                        float posX = 870 + 250 * j;
                        float posY = 200 + 200 * i;
                        // Unlocked entries get a clickable button with a pressed image and a
                        // highlight sprite, while locked ones get only a button with the hidden
                        // image and no click handler.
                        if (SaveData.GetFlag(FlagType.Global, ending.flag))
                        {
                            Button button = Game.NewButton_ByCenterXY(posX, posY, goodImage_off[listNum], false, 20f);
                            button.SetPressedImage(goodImage_on[listNum]);
                            button.OnClicked = () =>
                            {
                                // ending is a fresh copy each loop pass, so every button captures
                                // its own ending.
                                MainScene.StartMain(ending.script, ending.label, false, true);
                            };
                            SpriteBase select = Game.NewSprite_ByCenterXY(posX, posY, goodImage_on[listNum], 21f);
                            button.SetSelectedObject(select.gameObject);
                            goodList[i].Add(button);
                        }
                        else
                        {
                            Button button = Game.NewButton_ByCenterXY(posX, posY, goodImage_hide[listNum], false, 20f);
                            goodList[i].Add(button);
                        }
                    }
                    // listNum advances even past the list end, so each grid slot keeps a fixed
                    // index.
                    listNum++;
                }
                buttons.AddRange(goodList[i]);
            }
        }

        // バッドリスト
        {
            List<List<Button>> badList = new List<List<Button>>();
            int listNum = 0;
            // Holds 20 icons, so bad rows beyond the twentieth are not shown.
            for (int i = 0; i < 4; i++)
            {
                if (i < badList.Count)
                {
                    badList[i] = new List<Button>();
                }
                else
                {
                    badList.Add(new List<Button>());
                }
                for (int j = 0; j < 5; j++)
                {
                    // リストより個数が多ければ出力しない
                    if (listNum < badFlagList.Count)
                    {
                        var ending = badFlagList[listNum];
                        // Icons are 140 apart from (110, 190); listNum 6 lands in row 1, column 1
                        // at 250, 330.
                        float posX = 110 + 140 * j;
                        float posY = 190 + 140 * i;
                        if (SaveData.GetFlag(FlagType.Global, ending.flag))
                        {
                            Button button = Game.NewButton_ByCenterXY(posX, posY, "ui_endlist/el_ic01_off", false, 40f);
                            button.SetPressedImage("ui_endlist/el_ic01_on");
                            button.OnClicked = () =>
                            {
                                MainScene.StartMain(ending.script, ending.label, false, true);
                            };
                            badList[i].Add(button);

                            SpriteBase select = Game.NewSprite_ByCenterXY(posX, posY, "ui_endlist/el_ic01_on", 41f);
                            select.SetAnimation(15, new string[]
                            {
                                "ui_endlist/el_ic01_on",
                                "ui_endlist/el_ic01_off",
                            });
                            button.SetSelectedObject(select.gameObject);
                            // Shows the 1-based position as two digits; e.g. listNum 11 gives 12,
                            // drawn as digit sprites 1 and 2 placed 16 left and right of centre
                            // and parented to the button.
                            int num10 = (listNum + 1) / 10;
                            int num1 = (listNum + 1) % 10;
                            SpriteBase num10Sprite = Game.NewSprite_ByCenterXY(posX - 16, posY, NumImage[num10], 42f);
                            num10Sprite.transform.parent = button.transform;
                            SpriteBase num1Sprite = Game.NewSprite_ByCenterXY(posX + 16, posY, NumImage[num1], 42f);
                            num1Sprite.transform.parent = button.transform;
                        }
                        else
                        {
                            Button button = Game.NewButton_ByCenterXY(posX, posY, "ui_endlist/el_ic00_off", false, 40f);
                            badList[i].Add(button);
                        }
                    }
                    listNum++;
                }
                buttons.AddRange(badList[i]);
            }

            // ボタンのキー操作順を設定する
            KeyInput.SetAutoOrder(buttons.ToArray());

            // Focus starts on the first bad slot, whether or not it is unlocked.
            if (badList.Count > 0 && badList[0].Count > 0)
            {
                key.FirstTarget = badList[0][0].gameObject;
            }

            // キャンセル時のボタン
            key.ShortcutCancel = back;
        }
    }
}
