/*
 * Parses a definition text into named sections of DefData, then serves typed reads of their
 * current values. Lines are split on any line ending, and all spaces and everything from "//" on
 * are removed. A line "@@NAME" starts a section, and later key lines go under it until the next
 * such line; lines before any "@@" line go under the empty name. The read methods return false
 * with a zero or empty value when the section or key is missing or the text does not parse.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定義ファイル
/// </summary>
public class DefFile
{
    /// <summary>
    /// key:NAME,value:Dictionary(key:各項目パラメータ名 value:パラメータ)
    /// </summary>
    private Dictionary<string, Dictionary<string, DefData>> data = null;


    public DefFile(string fileName)
    {
        data = new Dictionary<string, Dictionary<string, DefData>>();

        var strs = Game.readText(fileName).Split(new string[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.None);

        var str = "";
        //最後にNAME=指定したKEY名を出力
        var NAME = "";

        for (var i = 0; i < strs.Length; i++)
        {
            str = strs[i];

            str = str.Replace(" ", "");

            //コメント部分を削除する
            if (str.Contains("//"))
            {
                str = str.Substring(0, str.IndexOf("//"));
            }


            var KEY = "";  //上書きするキー
            var VALUE = ""; //上書きする値

            var splitWord = "=";  //=と%両方存在する場合に先に出現した値を取得する変数

            if (str.StartsWith("@@"))
            {
                //辞書型分けKEYを取得
                NAME = str.Substring("@@".Length);
            }
            //=が含まれる時
            else if (str.Contains("="))
            {
                //最初に生成された=の位置をINDEXに代入
                int i_equals = str.IndexOf("=");
                int i_persent = str.IndexOf("%");
                var i_index = 0;

                // The key ends at whichever of "%" or "=" comes first. "background%3=bg02" gives
                // key "background" and value "3=bg02", which is an override only, while
                // "background=bg01%3=bg02" gives a default plus an override.
                if (i_persent > 0 && i_persent < i_equals)
                {
                    //%が定義されている場合
                    i_index = i_persent;
                    splitWord = "%";
                }
                else
                {
                    //=だけ
                    i_index = i_equals;
                }

                KEY = str.Substring(0, i_index);
                VALUE = str.Substring(i_index + splitWord.Length);
            }

            // Lines with neither "@@" nor "=", such as blank or comment-only lines, leave KEY
            // empty and are skipped.
            if (!string.IsNullOrEmpty(KEY))
            {
                if (!data.ContainsKey(NAME))
                {
                    data.Add(NAME, new Dictionary<string, DefData>());
                }
                // A key repeated in the same section is merged through SetData rather than
                // replaced, so a default line followed by a "%" override line combine into one
                // entry.
                if (data[NAME].ContainsKey(KEY))
                {
                    data[NAME][KEY].SetData(VALUE);
                }
                else
                {
                    data[NAME].Add(KEY, new DefData(VALUE));
                }
            }
        }
    }


    public bool readString(string NAME, string key, out string value)
    {
        if (data.ContainsKey(NAME) && data[NAME].ContainsKey(key))
        {
            value = data[NAME][key].Value;

            return true;
        }
        else
        {
            value = "";
            return false;
        }
    }
    public bool readInt(string NAME, string key, out int value)
    {
        if (data.ContainsKey(NAME) && data[NAME].ContainsKey(key))
        {
            return int.TryParse(data[NAME][key].Value, out value);
        }
        else
        {
            value = 0;

            return false;
        }
    }
    public bool readFloat(string NAME, string key, out float value)
    {
        if (data.ContainsKey(NAME) && data[NAME].ContainsKey(key))
        {
            // Invariant culture makes "1.5" parse the same way whatever the system locale.
            return float.TryParse(data[NAME][key].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
        }
        else
        {
            value = 0;

            return false;
        }
    }
    public bool readBoolean(string NAME, string key, out bool value)
    {
        var b = false;
        var result = false;
        if (data.ContainsKey(NAME) && data[NAME].ContainsKey(key))
        {
            try
            {
                // Convert.ToBoolean accepts only "true" or "false", ignoring case. Any other text
                // throws FormatException, which is caught so the method returns false.
                b = System.Convert.ToBoolean(data[NAME][key].Value);
                result = true;
            }
            catch { }
        }

        value = b;

        return result;
    }
}
