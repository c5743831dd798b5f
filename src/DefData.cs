/*
 * Holds one definition value as a default plus overrides keyed by global flag number, and picks
 * the one that applies each time Value is read. SetData splits text such as "bg01%3=bg02" on "%":
 * a bare first part becomes the default, and each "number=value" part becomes an override, merged
 * into any overrides already held.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// flag条件が付いた定義ファイルのデータを保持し、現在の値を取得する
/// </summary>
public class DefData
{
    public DefData(string s)
    {
        SetData(s);
    }

    /// <summary>
    /// flagによる条件がないときに使われる値
    /// </summary>
    private string defaultValue = "";

    /// <summary>
    /// defaultValueを上書きする値
    /// key:flag番号
    /// </summary>
    private Dictionary<int, string> overwriteValues = new Dictionary<int, string>();


    /// <summary>
    /// 現在有効な値
    /// </summary>
    public string Value
    {
        get
        {
            var value = defaultValue;

            // Value is worked out again on every read, so a flag set later changes the result
            // without reparsing. The first key in dictionary enumeration order whose flag is set
            // wins, and if none is set the default is returned.
            foreach (var flagNumber in overwriteValues.Keys)
            {
                if (SaveData.GetFlag(FlagType.Global, flagNumber) == true)
                {
                    value = overwriteValues[flagNumber];
                    break;
                }
            }

            return value;
        }
    }


    /// <summary>
    /// データを上書き
    /// </summary>
    public void SetData(string s)
    {
        var strValues = s.Split(new string[] { "%" }, System.StringSplitOptions.None);

        for (var i = 0; i < strValues.Length; i++)
        {
            var strValue = strValues[i];

            strValue = strValue.Replace(" ", "");

            if (strValue.Contains("="))
            {
                var key = strValue.Substring(0, strValue.IndexOf("="));
                var v = strValue.Substring(strValue.IndexOf("=") + "=".Length);

                var intKey = -1;
                // Parts whose key is not an integer, such as "x=bg02", are dropped. A repeated
                // flag number keeps the last value given.
                if (int.TryParse(key, out intKey))
                {
                    if (overwriteValues.ContainsKey(intKey))
                    {
                        overwriteValues[intKey] = v;
                    }
                    else
                    {
                        overwriteValues.Add(intKey, v);
                    }
                }
            }
            else
            {
                // Only a bare first part replaces the default, so "3=bg02" on its own adds an
                // override and leaves any earlier default unchanged.
                if (i == 0)
                {
                    defaultValue = strValue;
                }
            }
        }
    }
}
