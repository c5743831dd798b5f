using UnityEngine;
namespace AdvChart{
	/// <summary>
	/// Order matters only through the string codes in MyChartConvert, which map each combination
	/// explicitly.
	/// </summary>
	public enum LineType{
		noLine ,	//線なし
		line1  ,	//1番
		line2  ,	//2番
		line3  ,	//3番
		line4  ,	//4番
		line12 ,	//1,2番
		line13 ,	//1,3番
		line14 ,	//1,4番
		line23 ,	//2,3番
		line24 ,	//2,4番
		line34 ,	//3,4番
		line123,	//1,2,3番
		line124,	//1,2,4番
		line134,	//1,3,4番
		line234,	//2,3,4番
		line1234,	//1,2,3,4番
		// 交差点（ボタンとして置く線）
		grid12, grid13, grid14, grid123, grid124, grid134, grid234, grid1234,
		line0 = noLine
	}
}
