/*
 * Records naming the normal and stopped images for a grid cell or a line. A grid graphic may also
 * hold a text width, where -1 means none was given; a line graphic turns its four-digit code into
 * a LineType when it is built.
 */
using UnityEngine;

namespace AdvChart {
	public class GridGraphic {
		public string ImageName = "";
		public string stopImageName = "";
		public int textWidth = -1;

		public GridGraphic(string ImageName, string stopImageName, int textWidth = -1){
			this.ImageName = ImageName;
			this.stopImageName = stopImageName;
			this.textWidth = textWidth;
		}
	}

	public class LineGraphic {
		public LineType type;
		public string ImageName = "";
		public string stopImageName = "";

		public LineGraphic(string type,string ImageName, string stopImageName){
			this.type = MyChartConvert.StrToLineType (type);
			this.ImageName = ImageName;
			this.stopImageName = stopImageName;
		}
	}
}
