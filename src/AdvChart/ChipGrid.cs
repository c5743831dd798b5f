/*
 * Two plain records for chart cells, built from fields that are already split: ChipGrid describes
 * a grid cell with a type, a jump target sheet and text, and ChipLine describes a connecting line.
 * Both carry a Requirement of flag conditions, a graphic ID, a symbol and an icon list.
 */
using UnityEngine;

namespace AdvChart {
	public class ChipGrid {
		public int GridType;
		public Requirement requirement = new Requirement (); //判定条件
		public string GridGraphicID = "";
		public string Symbol = "";
		public string JumpTo = "";		//ジャンプ先シート
		public string GridText = "";	//グリッドイベントのテキスト
		public string[] Icons = new string[0];

		public ChipGrid(string[] requirements, string GridGraphicID, string Symbol, int GridType, string JumpTo, string GridText , string IconText){
			this.requirement = new Requirement (requirements);
			this.GridGraphicID = GridGraphicID;
			this.Symbol = Symbol;
			this.GridType = GridType;
			this.JumpTo = JumpTo;
			this.GridText = GridText;
			// The icon text is split on "|" and empty entries are kept, so "" gives one empty icon
			// and "a||b" gives three; StrToChipGrid passes "" when the field is missing, so it
			// never passes null here.
			this.Icons = IconText.Split(new string[]{"|"},System.StringSplitOptions.None);
		}

	}

	public class ChipLine {
		public Requirement requirement = new Requirement (); //判定条件
		public string LineGraphicID = "";
		public string Symbol = "";
		public string[] Icons = new string[0];

		public ChipLine(string[] requirements, string LineGraphicID, string Symbol,string IconText){
			this.requirement = new Requirement (requirements);
			this.LineGraphicID = LineGraphicID;
			this.Symbol = Symbol;
			this.Icons = IconText.Split(new string[]{"|"},System.StringSplitOptions.None);
		}
	}
}
