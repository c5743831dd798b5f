/*
 * Holds one chart screen's data: the name of its image, the name of a button that leaves the
 * chart, and a grid of string cells for the map.
 */
using AdvChart;
using UnityEngine;
using System.Collections.Generic;

namespace AdvChart
{
    public class ChartMapData
    {
        public string ChartImageName = "";			//チャートに表示するイメージ画像の名称
        public string ChartBackButton = "";			//チャートから強制的に戻る場合のボタン
        public List<List<string>> ChartMap = new List<List<string>>();	//表示するマップ 二次元配列 横x列数＋むすび線 ｘ 縦x行数＋むすび線

        public ChartMapData(string ChartImageName)
        {
            this.ChartImageName = ChartImageName;
        }

        public ChartMapData(string ChartImageName, List<List<string>> ChartMap)
        {
            this.ChartImageName = ChartImageName;
            // Stores the caller's list itself, so later changes to that list also change this map.
            this.ChartMap = ChartMap;
        }
    }
}
