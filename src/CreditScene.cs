/*
 * Scrolls the lines of "script/credit" upward each frame, then shows the ending license text and,
 * after four seconds of delay, stops audio, saves common data and changes to the end list scene.
 * SceneStart builds one text object per line and stores the roll height in lineLength. Update
 * moves every line by the same step it adds to scroll, and it ends the roll once scroll passes
 * lineLength + 960.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditScene : SceneBase
{
    /// <summary>
    /// Every entry of MessageBuffer is moved together, so scroll always equals the distance each
    /// line has risen.
    /// </summary>
    private Script script = new Script();
    private List<GameObject> MessageBuffer = new List<GameObject>();
    public int lineLength;
    public int messageSpeed = 4;
    public float scroll;

    // Use this for initialization
    protected override void SceneStart()
    {
        // A black button scaled up to cover the whole screen, so a tap anywhere toggles the speed
        // just like the submit key.
        var tapArea = Game.NewButton(0, 0, "black", false, 0f, null, true);
        tapArea.Scale(new Vector3(80, 45, 1));
        tapArea.OnClicked = () =>
        {
            changeScrollSpeed();
        };
        key.OnSubmitKey = () =>
        {
            changeScrollSpeed();
        };

        script.LoadFile("script/credit");
        int rowNumber = 0;
        foreach (var item in script.Data)
        {
            GameObject Message = null;
            // Lines starting with "//" are skipped and take no row, and a "%r" prefix is dropped
            // so the line draws red. Row n starts at y = 960 + n*64, so row 3 sits at 1152.
            if (!item.StartsWith("//"))
            {
                if (item.StartsWith("%r"))
                {
                    var text = item.Substring(2);
                    Message = Game.NewText(0, 960 + rowNumber*64, 22, text, 32,
                        new Rect(0, 960 + rowNumber*64, 1280, 128), Color.red);
                }
                else
                {
                    Message = Game.NewText(0, 960 + rowNumber*64, 22, item, 32,
                        new Rect(0, 960 + rowNumber*64, 1280, 128), Color.white);
                }
                if (Message != null)
                {
                    MessageBuffer.Add(Message);
                }

                rowNumber++;
            }
        }
        lineLength = rowNumber*64;
        base.SceneStart();
        key.OnR1Key = () =>
        {
            // Moving the lines and scroll by the full end distance lets the next Update find
            // scroll past lineLength + 960 and start the ending at once.
            float skipDistance = lineLength + 960;
            foreach (var item in MessageBuffer)
            {
                item.transform.Translate(new Vector3(0, skipDistance, 0));
            }
            scroll += skipDistance;
        };
    }

    private void Update()
    {
        // At speed 4 the lines rise 200 units per second; at speed 16 they rise 800.
        var y = Time.deltaTime * 50f * messageSpeed;
        foreach (var item in MessageBuffer)
        {
            item.transform.Translate(new Vector3(0, y, 0));
        }
        scroll += y;
        // Setting lineLength to Int32.MaxValue latches the ending so it runs once. The second
        // condition is what keeps later frames out.
        if (scroll> lineLength + 960&&lineLength < Int32.MaxValue)
        {
            lineLength = Int32.MaxValue;
            Game.NewText(0, 0, 22, GameInitialize.EndingLicense, 40,
                new Rect(0, 720, 1280, 720), Color.white);
            StartCoroutine(Game.Delay(4, () =>
            {
                SoundController.StopBGM();
                SoundController.StopVoice();
                SaveData.SaveCommon(() =>
                {
                    Game.ChangeScene(GameInitialize.ENDLIST_SCENE_NAME, Game.SceneMode.Single);
                });
            }));
        }
    }

    public void changeScrollSpeed()
    {
        // Toggles between speed 4 and speed 16, and any other value is left unchanged.
        switch (messageSpeed)
        {
            case 4:
                messageSpeed = 4 * 4;
                return;
            case 16:
                messageSpeed = 4;
                return;
        }
    }
}
