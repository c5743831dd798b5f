/*
 * Shows the credits screen: a full-screen background named in the CREDIT definition block, and a
 * back button, also bound to the cancel shortcut, that returns to Ihanashi_ExtraScene.
 */
using UnityEngine;

public class Ihanashi_CreditScene : SceneBase
{
    protected override void SceneStart()
    {
        base.SceneStart();

        // 戻るボタン
        int back_posX = GameInitialize.DEFINITION.CREDIT.back_posX;
        int back_posY = GameInitialize.DEFINITION.CREDIT.back_posY;
        Button back = Game.BackButton(back_posX, back_posY, 30);
        back.OnClicked = delegate()
        {
            Game.ReturnScene("Ihanashi_ExtraScene");
        };
        key.ShortcutCancel = back;

        // 背景
        string back_bg = GameInitialize.DEFINITION.CREDIT.background;
        Game.NewSprite(0, 0, back_bg, 0);
    }
}
