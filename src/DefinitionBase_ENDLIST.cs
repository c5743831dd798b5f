/*
 * Shared list-screen layout settings read from DefinitionManager.DEF_UI, each with a built-in
 * default used when its key is absent. Every getter reads the file again, so values follow the
 * global flags at the moment of access.
 */
using UnityEngine;

/// <summary>
/// ギャラリー定義ファイル
/// 音楽リスト定義ファイル
/// ムービー定義ファイル
/// で利用する
/// </summary>
public abstract class DefinitionBase_ENDLIST : DefinitionBase
{
    /// <summary>
    /// Because NAME comes from the runtime type, each subclass reads its own section of this one
    /// shared file.
    /// </summary>
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }

    public string background { get { return readString("background", "bg01"); } }
    public string header { get { return readString("header", "l05"); } }
    public int back_posX { get { return readInt("back_posX", 1050); } }
    public int back_posY { get { return readInt("back_posY", 35); } }
    public int list_startX { get { return readInt("list_startX", 145); } }
    public int list_startY { get { return readInt("list_startY", 100); } }
    public int list_plusX { get { return readInt("list_plusX", 250); } }
    public int list_plusY { get { return readInt("list_plusY", 170); } }
    public int list_lengthX { get { return readInt("list_lengthX", 4); } }
    public int list_lengthY { get { return readInt("list_lengthY", 3); } }
    /// <summary>
    /// ui_page and content_frame go through readONOFF, so any present value other than "ON" turns
    /// them off, even though ui_page defaults to on.
    /// </summary>
    public bool ui_page { get { return readONOFF("ui_page", true); } }
    public int arrowL_posX { get { return readInt("arrowL_posX", 200); } }
    public int arrowL_posY { get { return readInt("arrowL_posY", 595); } }
    public int arrowR_posX { get { return readInt("arrowR_posX", 1020); } }
    public int arrowR_posY { get { return readInt("arrowR_posY", 595); } }
    public bool content_frame { get { return readONOFF("content_frame", false); } }
    /// <summary>
    /// These three have no default and return null when the key is missing.
    /// </summary>
    public string etc_visual01 { get { return readString("etc_visual01"); } }
    public string etc_visual02 { get { return readString("etc_visual02"); } }
    public string etc_visual03 { get { return readString("etc_visual03"); } }
}
