/*
 * Holds draw-priority constants for ordering layers. The background at 10 is rearmost, and the
 * values rise toward dialogs and the restore footer button.
 */
using UnityEngine;

public class PriorityManager {
    //背景画像は10(奥)
    public const int PRIORITY_BG = 10;
    public const int PRIORITY_SLOT0 = 20;
    public const int PRIORITY_SLOT_RANGE = 20;
    public const int PRIORITY_EFFECT = 200;
    public const int PRIORITY_MENU = 210;
    public const int PRIORITY_BACKLOG = 220;
    public const int PRIORITY_BACKGROUND_BUTTON = 500;
    
    /// <summary>
    /// Some layers share a value: the message box and name box at 490, the two end toasts at 550,
    /// and the select button and notice at 560. These numbers alone do not order layers that share
    /// a value.
    /// </summary>
    public const int PRIORITY_TOAST = 521;
    public const int PRIORITY_MESSAGE_BOX = 490;
    public const int PRIORITY_MESSAGE = 530;
    public const int PRIORITY_NAME_BOX = 490;
    public const int PRIORITY_NAME = 531;

    public const int PRIORITY_SELECT_BACKGROUND = 535;
    //フッタのボタン540~555
    public const int PRIORITY_FOOTER_BUTTON = 540;
    public const int PRIORITY_TOAST_AUTOSAVE = 550;
    public const int PRIORITY_TOAST_MESSAGE_END = 550;
    public const int PRIORITY_SELECT_BUTTON = 560;
    public const int PRIORITY_NOTICE = 560;
    public const int PRIORITY_UNHIDE_BUTTON = 600;
    public const int PRIORITY_EFFECT_TAP = 800;
    public const int PRIORITY_DIALOG = 1000;

    public const int PRIORITY_RESTORE_FOOTER_BUTTON = 1001;
}
