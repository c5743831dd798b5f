/*
 * Holds a text script as a list of lines plus an index from label names to line numbers, filled by
 * Parce from given lines or by LoadFile from a Resources text asset. Static helpers split an asset
 * into lines and a line into comma fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class Script
{
    public List<string> Data = new List<string>();

    public Dictionary<string, int> LabelList = new Dictionary<string, int>();

    public List<string> NotHiddenLabel = new List<string>();

    public string FileName = "";

    /// <summary>
    /// Data keeps every line, blank ones included, so stored indices address it directly. For lines
    /// starting #X( or #L(, the text between the parentheses becomes the label name. A repeated
    /// name keeps its last index, and #L names also enter NotHiddenLabel once, in first-seen order.
    /// With no closing parenthesis, Substring gets a negative length and throws.
    /// </summary>
    public void Parce(List<string> lines)
    {
        Data.Clear();
        LabelList.Clear();
        NotHiddenLabel.Clear();

        for (int i = 0; i < lines.Count; i++)
        {
            string line = lines[i];
            Data.Add(line);
            int closeParen;
            if (line.StartsWith("#X("))
            {
                int openParen = line.IndexOf("(");
                closeParen = line.IndexOf(")");
                string key = line.Substring(openParen + 1, closeParen - openParen - 1);
                LabelList[key] = i;
            }
            else if (line.StartsWith("#L("))
            {
                int openParen = line.IndexOf("(");
                closeParen = line.IndexOf(")");
                string label = line.Substring(openParen + 1, closeParen - openParen - 1);
                LabelList[label] = i;
                if (!NotHiddenLabel.Contains(label))
                {
                    NotHiddenLabel.Add(label);
                }
            }
        }
    }
    /// <summary>
    /// A missing or empty asset returns early, leaving Data, the labels and FileName as they were.
    /// </summary>
    public void LoadFile(string script)
    {
        Debug.Log(script + "をロードします");
        TextAsset textAsset = Resources.Load(script, typeof(TextAsset)) as TextAsset;
        if (textAsset == null || textAsset.text.Length <= 0)
        {
            return;
        }

        // Listing \r\n before \r makes a Windows break split once; None keeps blank lines so
        // indices match the file's lines.
        List<string> list = new List<string>(textAsset.text.Split(new string[3] { "\r\n", "\n", "\r" }, System.StringSplitOptions.None));
        Parce(list);
        FileName = script;
    }

    public static string[] LoadTextAndSplit(string script)
    {
        TextAsset textAsset = Resources.Load(script, typeof(TextAsset)) as TextAsset;
        if (textAsset == null || textAsset.text.Length <= 0)
        {
            // An empty array rather than null when the asset is missing or empty.
            return new string[0];
        }
        return textAsset.text.Split(new string[3] { "\r\n", "\n", "\r" }, System.StringSplitOptions.None);
    }
    public static string[] SplitCSV(string line)
    {
        // Splits on every comma with no quoting, then turns @comma back into a literal comma:
        // "a,b@commac" gives "a" and "b,c".
        string[] fields = line.Split(',');
        for (int i = 0; i < fields.Length; i++)
        {
            fields[i] = fields[i].Replace("@comma", ",");
        }
        return fields;
    }
}
