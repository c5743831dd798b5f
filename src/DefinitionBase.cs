/*
 * Base for definition classes that read their own section of a DefFile supplied by the subclass
 * through def. Each read falls back to a caller-given default whenever the key is missing or its
 * value does not parse.
 */
using UnityEngine;

/// <summary>
/// 定義側・定義ファイル側クラスの基本クラス
/// </summary>
public abstract class DefinitionBase
{
    /// <summary>
    /// 継承先の定義クラス名を定義ファイルのNAMEとして扱う
    /// </summary>
    private string NAME
    {
        get
        {
            // The runtime type name is used, so each concrete subclass reads the section "@@" plus
            // its own class name, not the base class's name.
            return GetType().Name;
        }
    }

    protected abstract DefFile def { get; }

    protected string readString(string key, string defaultValue = null)
    {
        string result = defaultValue;
        if (def.readString(NAME, key, out result))
        {
            return result;
        }
        else
        {
            return defaultValue;
        }
    }
    protected int readInt(string key, int defaultValue = 0)
    {
        int result = defaultValue;
        if (def.readInt(NAME, key, out result))
        {
            return result;
        }
        else
        {
            return defaultValue;
        }
    }
    protected float readFloat(string key, float defaultValue = 0)
    {
        float result = defaultValue;
        if (def.readFloat(NAME, key, out result))
        {
            return result;
        }
        else
        {
            return defaultValue;
        }
    }
    protected bool readBoolean(string key, bool defaultValue = false)
    {
        var result = defaultValue;
        if (def.readBoolean(NAME, key, out result))
        {
            return result;
        }
        else
        {
            return defaultValue;
        }
    }
    protected bool readONOFF(string key, bool defaultValue = false)
    {
        string result = null;
        if (def.readString(NAME, key, out result))
        {
            // Only the exact text "ON" gives true. A key that is present with "on", "OFF" or an
            // empty value gives false rather than the default.
            return result.Equals("ON");
        }
        return defaultValue;
    }
}
