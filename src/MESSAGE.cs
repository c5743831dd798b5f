/*
 * Text placement and size for message display, read from DEF_UI. By default the first line starts
 * at (210, 456) with a 30 font, and ruby can be switched on or off and sized.
 */
using UnityEngine;

public class MESSAGE : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }

    /// <summary>
    /// ADV文字の一行目の横位置
    /// </summary>
    public int posX
    {
        get
        {
            return this.readInt("posX", 210);
        }
    }

    /// <summary>
    /// ADV文字の一行目の縦位置
    /// </summary>
    public int posY
    {
        get
        {
            return this.readInt("posY", 456);
        }
    }

    /// <summary>
    /// ADVモードでの文字表示サイズ
    /// </summary>
    public int fontSize
    {
        get
        {
            return this.readInt("fontSize", 30);
        }
    }

    /// <summary>
    /// ルビ表示文字サイズ
    /// </summary>
    public int rubySize
    {
        get
        {
            // The default of 0 is returned unchanged; no size is derived from fontSize here.
            return this.readInt("rubySize", 0);
        }
    }

    /// <summary>
    /// ルビ表示のセッティング 
    /// </summary>
    public bool ruby
    {
        get
        {
            return this.readONOFF("ruby", true);
        }
    }
}
