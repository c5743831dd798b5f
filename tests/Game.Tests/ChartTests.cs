using System.Linq;
using AdvChart;
using UnityEngine;
using Xunit;

/// <summary>The story chart (ChartScene) from the title's CHART, and the chart definition rules (AdvChart).</summary>
public class ChartTests : GameTest
{
	// def_chart_*: CH0000 = G0001 (scenario01), a branch to G0002 (library) / G0003 (rooftop), G0004 (after,
	// needs C1001), G0005 (chart chip to CH0001, locked while C1001 is off); CH0001 = G0101 (episode01),
	// G0102 (chart chip back), header back to CH0000 x2 y9.

	// Image names hold a "/", so the path is matched against the names up to the scene root
	static GameObject Find(string path)
	{
		GameObject root = Game.FindRootObject("ChartScene");
		if (root == null) return null;
		Transform t = root.GetComponentsInChildren<Transform>().FirstOrDefault(c => Path(c, root.transform) == path);
		return t == null ? null : t.gameObject;
	}
	static string Path(Transform t, Transform root) { return t.parent == root || t.parent == null ? t.name : Path(t.parent, root) + "/" + t.name; }
	static GameObject Chip(string id) { return Find("Scroll/" + id); }
	static string Image(string id) { return Chip(id).GetComponent<SpriteBase>().ImageName; }
	static string Text(string id) { return Chip(id).GetComponentInChildren<TextMesh>().text; }
	static float Zoom { get { return Find("Scroll").transform.localScale.x; } }
	static bool Focused(string id) { return Game.FindRootObject("ChartScene").GetComponent<ChartScene>().key.target == Chip(id); }

	static Vector2 At(GameObject g)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
		return new Vector2(p.x, Screen.height - p.y);
	}

	static bool Near(float a, float b) { return Mathf.Abs(a - b) < 1; }

	// The chips are 1x1 without art: click their exact centre.
	void ClickOn(GameObject g)
	{
		Vector2 p = At(g);
		Click(p.x, p.y);
	}

	static void WaitChart(string chip)
	{
		WaitFor(() => !Game.SceneChangeLock && Chip(chip) != null);
	}

	void OpenChart()
	{
		Click(760, 390);	// CHART
		WaitChart("G0001");
	}

	[Fact]
	public void DrawsTheVariantWhoseFlagsHoldAndLockedChipsWithTheirLockedImage()
	{
		Start("TitleSubScene", 60);
		OpenChart();
		Assert.Equal("ChartScene", ActiveScene);
		Assert.NotNull(Find("ui_chart/ch_title01"));
		Assert.Equal("？", Text("G0002"));
		Assert.Null(Chip("G0004"));
		Assert.Null(Chip("L0006"));
		Assert.Equal("ui_chart/ch_elm03", Image("G0005"));
		Assert.NotNull(Find("Scroll/ui_chart/ch_ico02_on"));	// fc1001~1, flag off
		Assert.Equal(4, Find("minimap/chips").GetComponentsInChildren<SpriteBase>().Count(s => s.ImageName == "_debug/mini_grid"));
		Assert.Null(Find("Scroll/ui_chart/ch_no01"));	// no slot in play at the title

		Key(KeyCode.X);
		WaitFor(() => !Loaded("ChartScene") && !Game.SceneChangeLock);
		SaveData.SetFlag(FlagType.Global, 1001, true);
		SaveData.SetFlag(FlagType.Local, 1, true);
		OpenChart();
		Assert.Equal("ui_chart/ch_elm04", Image("G0002"));	// S1=ON, the first row that holds
		Assert.Equal("library", Text("G0002"));
		Assert.Equal("ui_chart/ch_elm02", Image("G0003"));
		Assert.Equal("after", Text("G0004"));
		Assert.NotNull(Chip("L0006"));
		Assert.Equal("ui_chart/ch_elm08", Image("G0005"));
		Assert.NotNull(Find("Scroll/ui_chart/ch_ico03_on"));
	}

	[Fact]
	public void ChartFromTheStorysMenuMarksTheCurrentLabelWhichAlsoChoosesTheChart()
	{
		Start("MainScene", 120);
		SaveData.SetFlag(FlagType.Global, 1001, true);
		AdvanceTo("図書室に行くんだって？");	// label "after"
		Key(KeyCode.Z, 30);
		ClickOn("MainScene/MENU/CHART");
		WaitChart("G0004");
		Vector2 marker = At(Find("Scroll/ui_chart/ch_no01"));
		Vector2 chip = At(Chip("G0004"));
		Assert.True(Near(chip.x, marker.x));
		Assert.True(Near(chip.y - 70 * Zoom, marker.y));
		Assert.Contains(Find("minimap/chips").GetComponentsInChildren<SpriteRenderer>(), r => r.color.r == 1 && r.color.g == 0 && r.color.b == 0);

		Key(KeyCode.X);
		WaitFor(() => !Loaded("ChartScene") && !Game.SceneChangeLock);
		Assert.Equal("MainScene", ActiveScene);
		AdvanceTo("静かに本を読みたいんだ。");

		// The title's EPISODE plays episode01, whose position is on CH0001
		Start("TitleSubScene", 30);
		Click(760, 550);
		WaitFor(() => Loaded("MainScene") && Message != "");
		Key(KeyCode.Z, 30);
		ClickOn("MainScene/MENU/CHART");
		WaitChart("G0101");
		Assert.NotNull(Find("ui_chart/ch_title02"));
		Assert.True(Near(At(Chip("G0101")).x, At(Find("Scroll/ui_chart/ch_no01")).x));
	}

	[Fact]
	public void ZoomsWithL1R1TheWheelAndTheButtonsAndScrollsByDragAndArrows()
	{
		Start("TitleSubScene", 60);
		OpenChart();
		float fit = Zoom;
		Host.KeyDown(KeyCode.S); Wait(20); Host.KeyUp(KeyCode.S); Wait(2);	// R1
		float zoomed = Zoom;
		Assert.True(zoomed > fit);
		Host.KeyDown(KeyCode.A); Wait(20); Host.KeyUp(KeyCode.A); Wait(2);	// L1
		Assert.True(Zoom < zoomed);
		zoomed = Zoom;
		Host.Wheel(-1); Wait(2);
		Assert.True(Zoom > zoomed);

		zoomed = Zoom;
		Vector2 zoomOut = At(Find("ui_chart/ch_z02_off"));
		Host.MouseMove(zoomOut.x, zoomOut.y);
		Host.KeyDown(KeyCode.Mouse0); Wait(20); Host.KeyUp(KeyCode.Mouse0); Wait(2);
		Assert.True(Zoom < zoomed);

		// the content follows the pointer
		float y = At(Chip("G0001")).y;
		Host.MouseMove(640, 500);
		Host.KeyDown(KeyCode.Mouse0); Wait(5);
		Host.MouseMove(640, 400); Wait(2);
		Host.KeyUp(KeyCode.Mouse0); Wait(2);
		Assert.Equal(y - 100, At(Chip("G0001")).y, 1);

		// arrows: the cursor shows on the first chip, Down goes along the line to the next chip below
		Key(KeyCode.DownArrow, 10);
		Assert.True(Focused("G0001"));
		Key(KeyCode.DownArrow, 10);
		Assert.True(Focused("G0005"));
		Assert.Equal(360, At(Chip("G0005")).y, 0);	// centred
	}

	[Fact]
	public void ChartChipOpensTheOtherChartHeaderBackReturnsAndBackLeaves()
	{
		Start("TitleSubScene", 60);
		OpenChart();
		ClickOn(Chip("G0005"));	// locked, still a jump
		WaitChart("G0101");
		Assert.NotNull(Find("ui_chart/ch_title02"));
		Assert.Null(Chip("G0001"));

		ClickOn(Find("ui_chart/ch_cb_off"));	// header back → CH0000 x2 y9
		WaitChart("G0001");
		Assert.Equal(360, At(Chip("G0005")).y, 0);	// centred on x2 y9

		Key(KeyCode.X);	// Replace pushed nothing: Back goes to the title
		WaitFor(() => !Loaded("ChartScene") && !Game.SceneChangeLock);
		Assert.Equal("TitleSubScene", ActiveScene);
	}

	[Fact]
	public void StoryChipPlaysTheStoryFromItsFileAndLabel()
	{
		Start("TitleSubScene", 60);
		SaveData.SetFlag(FlagType.Global, 1001, true);
		OpenChart();
		ClickOn(Chip("G0003"));
		WaitFor(() => Loaded("MainScene") && !Game.SceneChangeLock);
		Assert.True(Logged("StartMain scenario01 rooftop"));
		Assert.False(Loaded("ChartScene"));
	}

	[Fact]
	public void LineCodesGiveTheSidesTopRightBottomLeftAndReadBack()
	{
		Assert.Equal(LineType.line13, MyChartConvert.StrToLineType("1010"));
		Assert.Equal(LineType.line124, MyChartConvert.StrToLineType("1101"));
		Assert.Equal(LineType.line0, MyChartConvert.StrToLineType("0000"));
		Assert.Equal(LineType.noLine, MyChartConvert.StrToLineType("2000"));
		Assert.Equal(LineType.noLine, MyChartConvert.StrToLineType(null));
		for (int i = 1; i < 16; i++) {
			string code = System.Convert.ToString(i, 2).PadLeft(4, '0');
			Assert.Equal(code, MyChartConvert.LineTypeToStr(MyChartConvert.StrToLineType(code)));
		}
		// junction values have no code of their own
		Assert.Equal("0000", MyChartConvert.LineTypeToStr(LineType.grid124));

		string id;
		LineGraphic lg = MyChartConvert.StrToLineGraphic("LN03,1101,img,off", out id);
		Assert.Equal("LN03", id);
		Assert.Equal(LineType.line124, lg.type);
		Assert.Equal("off", lg.stopImageName);
		Assert.Equal("LN03,1101,img,off", MyChartConvert.LineGraphicToStr(id, lg));
	}

	[Fact]
	public void GridRowsKeepTheirFieldsAndPadMissingOnes()
	{
		ChipGrid g = MyChartConvert.StrToChipGrid("C1=ON&S2=OFF,GN01,sym,2,CH0001|1|1,@j,fc1~1|ks2~3");
		Assert.Equal(new[] { "C1=ON", "S2=OFF" }, g.requirement.requirements);
		Assert.Equal(2, g.GridType);
		Assert.Equal("CH0001|1|1", g.JumpTo);
		Assert.Equal(new[] { "fc1~1", "ks2~3" }, g.Icons);
		Assert.Equal("C1=ON&S2=OFF,GN01,sym,2,CH0001|1|1,@j,fc1~1|ks2~3", MyChartConvert.ChipGridToStr(g));

		g = MyChartConvert.StrToChipGrid(",GN01,,x");
		Assert.Equal(0, g.GridType);	// not a number
		Assert.Null(g.JumpTo);
		Assert.Equal(new[] { "" }, g.Icons);

		ChipLine l = MyChartConvert.StrToChipLine("C1=ON,LN01");
		Assert.Equal("LN01", l.LineGraphicID);
		Assert.Equal(new[] { "" }, l.Icons);

		string id;
		Assert.Equal(120, MyChartConvert.StrToGridGraphic("GN03,on,off,120", out id).textWidth);
		Assert.Equal(-1, MyChartConvert.StrToGridGraphic("GN03,on,off,0", out id).textWidth);
		// a custom width is written back and reads the same
		Assert.Equal(120, MyChartConvert.StrToGridGraphic(MyChartConvert.GridGraphicToStr("GN03", new GridGraphic("on", "off", 120)), out id).textWidth);
		Assert.Equal("GN03,on,off", MyChartConvert.GridGraphicToStr("GN03", new GridGraphic("on", "off")));
		GridGraphic gg = MyChartConvert.StrToGridGraphic("GN09", out id);
		Assert.Equal("GN09", id);
		Assert.Null(gg.ImageName);
	}

	[Fact]
	public void RequirementsNeedEveryGlobalAndLocalFlagAndLockdownAnySet()
	{
		SaveData.Initialize();
		var both = new Requirement("C5=ON&S6=OFF".Split('&'));
		Assert.False(both.check());
		SaveData.SetFlag(FlagType.Global, 5, true);
		Assert.True(both.check());
		SaveData.SetFlag(FlagType.Local, 6, true);
		Assert.False(both.check());
		Assert.False(new Requirement(new[] { "C6=ON" }).check());	// C is global, S local

		// empty, unknown scopes and values hold
		Assert.True(new Requirement(new[] { "" }).check());
		Assert.True(new Requirement(new[] { "X1=ON", "C9=MAYBE", "C9" }).check());

		var sets = new System.Collections.Generic.List<Requirement> { both, new Requirement(new[] { "S6=ON" }) };
		Assert.True(MyChartFunction.checkRequirementsList_OR(sets));
		sets.RemoveAt(1);
		Assert.False(MyChartFunction.checkRequirementsList_OR(sets));
	}
}
