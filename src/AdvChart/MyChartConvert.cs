/*
 * Converts chart records to and from comma-separated text. Each StrTo method splits on "," and
 * pads the array with nulls up to its field count so short lines still parse, and each ToStr
 * method writes the same field order back. Requirements are joined with "&" and icons with "|".
 * Graphic entries carry their ID as the first field, which is returned through an out parameter.
 * Line types are stored as four-character strings of 0 and 1.
 */
using UnityEngine;

namespace AdvChart {
	public class MyChartConvert {
		/*
		*
		* ChipGrid
		*
		*/

		public static ChipGrid StrToChipGrid(string str){
			string[] param = str.Split (new string[]{ "," }, System.StringSplitOptions.None);
			// Array.Resize adds null entries, so a line with three fields leaves JumpTo and
			// GridText null while IconText becomes "" below; fields past the seventh are ignored.
			if (param.Length < 7) {
				System.Array.Resize (ref param, 7);
			}
			// An empty first field splits into one empty requirement string, and Requirement
			// treats a string without exactly one "=" as passed.
			string[] requirements = param [0].Split (new string[]{ "&" }, System.StringSplitOptions.None);
			string GridGraphicID = param [1];
			string Symbol = param [2];
			int GridType = 0;
			// A missing or non-numeric type, such as null or "abc", falls back to 0.
			if (!int.TryParse (param [3], out GridType)) {
				GridType = 0;
			}
			string JumpTo = param [4];
			string GridText = param [5];
			string IconText = param [6] ?? "";

			return new ChipGrid (requirements,GridGraphicID,Symbol, GridType,JumpTo,GridText,IconText);
		}

		public static string ChipGridToStr(ChipGrid chipGrid){
			string[] param = new string[7];
			// Field 0 joins the conditions in order, e.g. C1=ON and S2=OFF become "C1=ON&S2=OFF",
			// which StrToChipGrid splits back on "&".
			param [0] = string.Join ("&", chipGrid.requirement.requirements.ToArray ());
			param [1] = chipGrid.GridGraphicID;
			param [2] = chipGrid.Symbol;
			param [3] = chipGrid.GridType.ToString ();
			param [4] = chipGrid.JumpTo;
			param [5] = chipGrid.GridText;
			param [6] = string.Join("|",chipGrid.Icons);

			return string.Join (",",param);
		}

		public static GridGraphic StrToGridGraphic(string str,out string ID){
			string[] param = str.Split (new string[]{ "," }, System.StringSplitOptions.None);
			// The ID is read before padding, so it is the raw first field even when the line has
			// no other fields.
			ID = param[0];
			if (param.Length < 3) {
				System.Array.Resize (ref param, 3);
			}
			// A width is kept only if a fourth field parses as a positive int; "0", "-5" or "abc"
			// all leave the default -1.
			if (param.Length > 3) {
				if (!string.IsNullOrEmpty (param [3])) {
					int textWidth = -1;
					if (int.TryParse (param [3], out textWidth)) {
						if (textWidth > 0) {
							return new GridGraphic (param [1], param [2], textWidth);
						}
					}
				}
			} 
			return new GridGraphic (param [1], param [2]);
		}

		/// <summary>
		/// A custom (positive) text width is written as the fourth field, as StrToGridGraphic reads it.
		/// </summary>
		public static string GridGraphicToStr(string ID, GridGraphic gridGraphic){
			// Sizing the array to three fields when the width is not positive writes
			// "ID,image,stop" with no trailing comma.
			string[] param = new string[gridGraphic.textWidth > 0 ? 4 : 3];
			param [0] = ID;
			param [1] = gridGraphic.ImageName;
			param [2] = gridGraphic.stopImageName;
			if (gridGraphic.textWidth > 0) param [3] = gridGraphic.textWidth.ToString ();
			return string.Join (",",param);
		}

		public static ChipLine StrToChipLine(string str){
			string[] param = str.Split (new string[]{ "," }, System.StringSplitOptions.None);
			if (param.Length < 4) {
				System.Array.Resize (ref param, 4);
			}
			string[] requirements = param [0].Split (new string[]{ "&" }, System.StringSplitOptions.None);
			string LineGraphicID = param [1];
			string Symbol = param [2];
			string IconText = param [3] ?? "";

			return new ChipLine (requirements,LineGraphicID,Symbol,IconText);
		}

		public static string ChipLineToStr(ChipLine chipLine){
			string[] param = new string[4];
			param [0] = string.Join ("&", chipLine.requirement.requirements.ToArray ());
			param [1] = chipLine.LineGraphicID;
			param [2] = chipLine.Symbol;
			param [3] = string.Join("|",chipLine.Icons);


			return string.Join (",",param);
		}

		public static LineGraphic StrToLineGraphic(string str,out string ID){
			string[] param = str.Split (new string[]{ "," }, System.StringSplitOptions.None);
			ID = param[0];
			// Missing fields stay null, and a null type string maps to noLine in StrToLineType.
			if (param.Length < 4) {
				System.Array.Resize (ref param, 4);
			}
			return new LineGraphic (param[1], param [2], param [3]);
		}

		public static string LineGraphicToStr(string ID, LineGraphic lineGraphic){
			string[] param = new string[4];
			param [0] = ID;
			// Values outside the sixteen cases below, such as the grid values, are written as
			// "0000" and therefore read back as noLine.
			param [1] = LineTypeToStr (lineGraphic.type);
			param [2] = lineGraphic.ImageName;
			param [3] = lineGraphic.stopImageName;
			return string.Join (",",param);
		}

		//0000 ～ 1111
		public static LineType StrToLineType(string lineType_str){
			switch(lineType_str){
			case "1000": return LineType.line1;
			case "0100": return LineType.line2;
			case "0010": return LineType.line3;
			case "0001": return LineType.line4;
			case "1100": return LineType.line12;
			case "1010": return LineType.line13;
			case "1001": return LineType.line14;
			case "0110": return LineType.line23;
			case "0101": return LineType.line24;
			case "0011": return LineType.line34;
			case "1110": return LineType.line123;
			case "1101": return LineType.line124;
			case "1011": return LineType.line134;
			case "0111": return LineType.line234;
			case "1111": return LineType.line1234;
			default: return LineType.noLine;
			}
		}

		public static string LineTypeToStr(LineType type){
			string str = "0000";
			switch(type){
			case LineType.noLine:
				str = "0000";break;
			case LineType.line1:
				str = "1000";break;
			case LineType.line2:
				str = "0100";break;
			case LineType.line3:
				str = "0010";break;
			case LineType.line4:
				str = "0001";break;
			case LineType.line12:
				str = "1100";break;
			case LineType.line13:
				str = "1010";break;
			case LineType.line14:
				str = "1001";break;
			case LineType.line23:
				str = "0110";break;
			case LineType.line24:
				str = "0101";break;
			case LineType.line34:
				str = "0011";break;
			case LineType.line123:
				str = "1110";break;
			case LineType.line124:
				str = "1101";break;
			case LineType.line134:
				str = "1011";break;
			case LineType.line234:
				str = "0111";break;
			case LineType.line1234:
				str = "1111";break;
			default: str = "0000";break;
			}
			return str;
		}
	}
}
