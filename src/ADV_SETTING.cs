/*
 * Exposes game-wide switches from the DEF_ADV file: six on/off feature flags read with readONOFF,
 * plus text settings naming the index and gallery formats and the scene opened at start. Index and
 * both gallery flags default on, while Endlist, Tips and Chart default off.
 */
using UnityEngine;

public class ADV_SETTING : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_ADV;
        }
    }

    public bool Index
    {
        get
        {
            // Each flag is re-read from the file on access; this object stores no value.
            return this.readONOFF("Index", true);
        }
    }

    public bool GalleryCG
    {
        get
        {
            return this.readONOFF("GalleryCG", true);
        }
    }

    public bool GalleryMedia
    {
        get
        {
            return this.readONOFF("GalleryMedia", true);
        }
    } 

    public bool Endlist
    {
        get
        {
            return this.readONOFF("Endlist", false);
        }
    } 

    public bool Tips
    {
        get
        {
            return this.readONOFF("Tips", false);
        }
    }

    public bool Chart
    {
        get
        {
            return this.readONOFF("Chart", false);
        }
    }

    /// <summary>
    /// どの形式を一覧に使用するか　空白の場合レガシー表示で実行される
    /// </summary>
	public string IndexType
    {
        get{
            return this.readString("IndexType", "");
        }
    }

    /// <summary>
    /// どの形式を一覧に使用するか　空白の場合レガシー表示で実行される
    /// </summary>
    public string GalleryType
    {
        get{
            return this.readString("GalleryType", "");
        }
    }

    /// <summary>
    /// ゲーム起動直後に開かれるシーン名
    /// </summary>
    public string StartType
    {
        get
        {
            // An absent StartType gives "Index".
            return this.readString("StartType", "Index");
        }
    }
}
