/*
 * Maps script labels to replacement labels read from the def/SaveLavelList table. The table loads
 * lazily on the first lookup and then stays cached in a static dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveLavelData {
    public string Label = "";
    public string SwapLabel = "";
    public SaveLavelData(string fromLabel, string toLabel) {
        Label = fromLabel;
        SwapLabel = toLabel;
    }
}

public class SaveLavelManager {
    static Dictionary<string, SaveLavelData> SwapLabel;
    static void LoadSaveLavelList() {
        if (SwapLabel == null) {
            SwapLabel = new Dictionary<string, SaveLavelData>();
            string[] lines = Script.LoadTextAndSplit("def/SaveLavelList");
            foreach (string lineBuffer in lines) {
                string[] str = Script.SplitCSV(lineBuffer);
                // Rows with fewer than two fields or an empty first field are skipped, and when a
                // first field appears twice the earliest row wins.
                if (str.Length >= 2) {
                    var fromLabel = str[0];
                    var toLabel = str[1];
                    if (!string.IsNullOrEmpty(fromLabel) && !SwapLabel.ContainsKey(fromLabel)) {
                        SwapLabel.Add(fromLabel,new SaveLavelData(fromLabel, toLabel));
                    }
                }
            }
        }
    }
    /// <summary>
    /// A label with no entry comes back unchanged. fromLabel must not be null, because
    /// Dictionary.ContainsKey throws on a null key.
    /// </summary>
    public static string GetSaveLavel(string fromLabel) {
        LoadSaveLavelList();
        string lavel = fromLabel;
        if (SwapLabel.ContainsKey(fromLabel)) {
            lavel = SwapLabel[fromLabel].SwapLabel;
        }
        return lavel;
    }
}
