/*
 * Builds a chapter and section index from the def/indexdef definition, showing only entries whose
 * global flag is set. Load parses each line into an IndexDef and keeps the unlocked ones.
 * IndexStart then places one button for each kept entry that has a chapter and an off image,
 * looking up position and images by chapter, or by chapter and section. Clicking a button stops
 * the music and saves common data, and once saving finishes it starts the main script at the
 * entry's file and label.
 */
using System.Collections.Generic;

public class Ihanashi_IndexScene : SceneBase
{
    /// <summary>
    /// One parsed row: a global flag number, chapter and section indexes (-1 when absent or
    /// unreadable), and the script file and label to start from.
    /// </summary>
    struct IndexDef
    {
        internal int flag;
        internal int chapter;
        internal int section;
        internal string file;
        internal string label;
    }

    List<IndexDef> indexList = new List<IndexDef>();

    // Use this for initialization
    protected override void SceneStart()
    {
        IndexStart();
    }

    void IndexStart()
    {
        Load();

        int cancelBackX = GameInitialize.DEFINITION.INDEX.back_posX;
        int cancelBackY = GameInitialize.DEFINITION.INDEX.back_posY;
        Button cancelButton = Game.BackButton(cancelBackX, cancelBackY, 30);
        cancelButton.OnClicked = () => {
            Game.ReturnScene();
        };
        key.ShortcutCancel = cancelButton;

        string backgroundName = GameInitialize.DEFINITION.INDEX.background;
        Game.NewSprite(0, 0, backgroundName, 0);
       
        List<Button> indexButtons = new List<Button>();
        foreach (IndexDef indexDef in indexList) {
            // Entries with no readable chapter are loaded but get no button.
            if (indexDef.chapter >= 0) {
                int pos_x = 0;
                int pos_y = 0;
                string offPicture = "";
                string onPicture = "";
                // A section of 0 or more uses the per-section layout; otherwise the chapter-level
                // layout is used.
                if (indexDef.section >= 0) {
                    pos_x = GameInitialize.DEFINITION.INDEX.chapter_button_posX(indexDef.chapter, indexDef.section);
                    pos_y = GameInitialize.DEFINITION.INDEX.chapter_button_posY(indexDef.chapter, indexDef.section);
                    offPicture = GameInitialize.DEFINITION.INDEX.chapter_button_off(indexDef.chapter, indexDef.section);
                    onPicture = GameInitialize.DEFINITION.INDEX.chapter_button_on(indexDef.chapter, indexDef.section);
                } else {
                    pos_x = GameInitialize.DEFINITION.INDEX.chapter_button_posX(indexDef.chapter);
                    pos_y = GameInitialize.DEFINITION.INDEX.chapter_button_posY(indexDef.chapter);
                    offPicture = GameInitialize.DEFINITION.INDEX.chapter_button_off(indexDef.chapter);
                    onPicture = GameInitialize.DEFINITION.INDEX.chapter_button_on(indexDef.chapter);
                }

                // An empty off image means no button for that entry.
                if (!string.IsNullOrEmpty(offPicture)) {
                    Button indexButton = Game.NewButton(pos_x, pos_y, offPicture, false, 30, null, true);
                    // indexDef is the foreach variable, which C# copies fresh for each iteration,
                    // so each handler starts its own entry.
                    indexButton.OnClicked = () => {
                        SoundController.StopBGM();
                        SaveData.SaveCommon(delegate {
                            MainScene.StartMain(indexDef.file, indexDef.label);
                        });
                    };
                    indexButtons.Add(indexButton);

                    if (!string.IsNullOrEmpty(onPicture)) {
                        indexButton.SetPressedImage(onPicture, false);
                        // The on image also becomes the selected object, drawn at priority 31
                        // above the button's 30.
                        SpriteBase onSprite = Game.NewSprite(pos_x, pos_y, onPicture, 31);
                        indexButton.SetSelectedObject(onSprite.gameObject);
                    }
                }
            }
        }
        
        KeyInput.SetAutoOrder(indexButtons.ToArray());
        // With no unlocked entries there is no first target to set.
        if (indexButtons.Count > 0) key.FirstTarget = indexButtons[0].gameObject;
    }   

    void Load()
    {
        var data = Script.LoadTextAndSplit("def/indexdef");

        foreach (var line in data) {
            var csv = Script.SplitCSV(line);
            // Short rows are padded to seven cells, so a missing file or label cell reads as null
            // instead of going out of range.
            if (csv.Length < 7) System.Array.Resize(ref csv, 7);
            IndexDef indexDef = new IndexDef();
            if (!int.TryParse(csv[0], out indexDef.flag)) {
                indexDef.flag = -1;
            }
            if (!int.TryParse(csv[1], out indexDef.chapter)) {
                indexDef.chapter = -1;
            }
            if (!int.TryParse(csv[2], out indexDef.section)) {
                indexDef.section = -1;
            }
            indexDef.file = csv[3];
            indexDef.label = csv[4];
            if (SaveData.GetFlag(FlagType.Global, indexDef.flag)) {
                indexList.Add(indexDef);
            }
        }
    }

}
