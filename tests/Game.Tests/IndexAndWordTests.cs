using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Chapter index, extra calendar, character book, bonus gallery and the glossary with its sort and filter options.</summary>
public class IndexAndWordTests : GameTest
{
	// TIPS on the title menu (tips_button_posX/Y in def_ui plus half the button)
	const float TipsX = 920, TipsY = 390;

	static void Settle() { Host.Run(5); WaitFor(() => !Game.SceneChangeLock); Host.Run(5); }

	// The flags of the sample save, written as the common save before the scene starts.
	static void SaveFlags(int[] global, int[] tips)
	{
		SaveData.Initialize();
		foreach (int f in global) SaveData.SetFlag(FlagType.Global, f, true);
		foreach (int f in tips) SaveData.SetFlag(FlagType.Tips, f, true);
		SaveData.SaveCommon();
	}

	static int Count(string line) { return Regex.Matches(Host.Tree(), "(?m)^" + Regex.Escape(line) + "  @").Count; }

	string CommonJson { get { return File.ReadAllText(Path.Combine(SaveDir, "save", "release", "common.json")); } }

	// ---- chapter index, extra calendar, character book, bonus gallery ----

	[Fact]
	public void TheMenusIndexListsTheFlaggedChaptersAndPlaysTheChosenOne()
	{
		SaveFlags(new[] { 1001 }, new int[0]);
		Start("MainScene", 120);
		Key(KeyCode.Z, 30);
		ClickOn("MainScene/MENU/INDEX");
		Settle();
		Assert.Equal("Ihanashi_IndexScene", ActiveScene);
		string tree = Host.Tree();
		Assert.Contains("Ihanashi_IndexScene/idx_c01_off  @(160,200)", tree);
		Assert.Contains("Ihanashi_IndexScene/idx_c02_off  @(160,320)", tree);
		Assert.DoesNotContain("idx_c03_off", tree);	// flag 1002 not set

		Host.Click(160, 320);
		WaitFor(() => Logged("StartMain scenario01 after"));
		Settle();
		Assert.Equal("MainScene", ActiveScene);
		Assert.False(Loaded("Ihanashi_IndexScene"));
	}

	[Fact]
	public void TheMenusIndexWithNoChapterOpensEmptyAndBackResumesTheStory()
	{
		Start("MainScene", 120);
		Key(KeyCode.Z, 30);
		ClickOn("MainScene/MENU/INDEX");
		Settle();
		Assert.Equal("Ihanashi_IndexScene", ActiveScene);
		Assert.DoesNotContain("idx_c0", Host.Tree());
		Key(KeyCode.X, 10);
		Settle();
		Assert.Equal("MainScene", ActiveScene);
		AdvanceTo("放課後はどこへ行く");
	}

	[Fact]
	public void ExtraCalendarTabsShowTheUnlockedEntriesTheirBodyAndReadTheNovel()
	{
		SaveFlags(new[] { 1001 }, new int[0]);
		Start("ExtraScene", 30);
		string tree = Host.Tree();
		Assert.Contains("ExtraScene/bs01_c01_off  @(80,120)", tree);
		Assert.Contains("ExtraScene/bs01_c02_off  @(220,120)", tree);
		Assert.DoesNotContain("bs01_c03", tree);
		Assert.Equal("bs01_c01_on", GameObject.Find("ExtraScene/bs01_c01_off").GetComponent<Button>().NormalImageName);
		Assert.Contains("text=\"library\"", tree);
		Assert.Contains("text=\"rooftop\"", tree);

		Click(220, 120, 10);	// chapter 2
		Assert.Equal("bs01_c02_on", GameObject.Find("ExtraScene/bs01_c02_off").GetComponent<Button>().NormalImageName);
		tree = Host.Tree();
		Assert.DoesNotContain("text=\"library\"", tree);
		Assert.Contains("Scroll/ch_b_off/Text(Clone)  @(90,231) text=\"episode01\"", tree);

		Click(60, 210, 10);
		Assert.Contains("text=\"おまけのエピソード。\"", Host.Tree());
		Click(960, 580, 10);	// 小説を読む
		WaitFor(() => Logged("StartMain scenario01 episode01"));
	}

	[Fact]
	public void ExtraCalendarOpensOnAnEntryAfterALockedOneAndNoDataGoesWithItsChapter()
	{
		// 1002 alone: chapter 1 is empty, chapter 2 holds section 2 but not section 1
		SaveFlags(new[] { 1002 }, new int[0]);
		Start("ExtraScene", 30);
		Assert.Contains("text=\"No Data\"", Host.Tree());
		Click(80, 120, 10);	// chapter 2
		Assert.DoesNotContain("No Data", Host.Tree());
		Assert.Contains("Scroll/ch_b_off/Text(Clone)  @(90,231) text=\"after\"", Host.Tree());

		// the scene's start section set before it starts, as its public fields allow
		Start("ExtraScene", 0);
		ExtraScene extra = Game.FindRootObject("ExtraScene").GetComponent<ExtraScene>();
		extra.InitialChapter = 2;
		extra.InitialSection = 2;
		Wait(30);
		Assert.False(Logged("ArgumentOutOfRangeException"));
		Assert.DoesNotContain("No Data", Host.Tree());
		Assert.Contains("text=\"放課後のつづきの話。\"", Host.Tree());
		Assert.Equal("after", extra.key.FirstTarget.GetComponentInChildren<TextMesh>().text);
	}

	[Fact]
	public void CharacterBookShowsUnlockedSlotsAndACharactersVariantsByPage()
	{
		SaveFlags(new[] { 1001 }, new int[0]);
		Start("HeroineScene", 30);
		string tree = Host.Tree();
		Assert.Contains("HeroineScene/hr_aki_s02  @(40,126)", tree);	// the highest unlocked id's thumb
		Assert.Contains("HeroineScene/hr_yuu_s01  @(280,126)", tree);
		Assert.Contains("HeroineScene/movement/000_non  @(520,126)", tree);	// locked slot
		Assert.Equal(2, Count("HeroineScene/New Game Object/p02"));	// slot 15 is on page 2

		Click(40, 126, 10);
		tree = Host.Tree();
		Assert.Contains("text=\"アキ（制服）\"", tree);	// opens on the last variant
		Assert.Contains("text=\"新学期の制服姿。\"", tree);
		Assert.Contains("hr_aki_02  @(0,100)", tree);
		Key(KeyCode.A, 10);
		tree = Host.Tree();
		Assert.Contains("text=\"アキ\"", tree);
		Assert.Contains("text=\"明るい同級生。放課後は図書室にいることが多い。\"", tree);

		Key(KeyCode.X, 10);	// closes the variants, not the scene
		Assert.DoesNotContain("text=\"アキ\"", Host.Tree());
		Key(KeyCode.S, 10);
		tree = Host.Tree();
		Assert.Contains("HeroineScene/sh_03a_l02", tree);
		Assert.Contains("HeroineScene/hr_mio_s01  @(40,126)", tree);
		Assert.DoesNotContain("hr_yuu_s01", tree);
	}

	[Fact]
	public void BonusGalleryShowsAnEntrysImagesInTurnWithTheirCaptions()
	{
		Start("BonusScene", 30);
		Assert.Equal(2, Count("BonusScene/New Game Object/p02"));	// 13 entries, 12 a page
		Assert.Contains("BonusScene/New Game Object/bn_12s", Host.Tree());

		Click(199, 210, 30);
		string tree = Host.Tree();
		Assert.Contains("BonusScene/bn_01a", tree);
		Assert.Contains("text=\"一枚目の説明\"", tree);
		Key(KeyCode.Return, 30);
		tree = Host.Tree();
		Assert.Contains("BonusScene/bn_01b", tree);
		Assert.Contains("text=\"二枚目の説明\"", tree);
		Assert.DoesNotContain("一枚目の説明", tree);
		Key(KeyCode.Return, 30);
		tree = Host.Tree();
		Assert.Contains("BonusScene/bn_01c", tree);
		Assert.DoesNotContain("の説明", tree);
		Key(KeyCode.Return, 30);
		Assert.DoesNotContain("BonusScene/bn_01", Host.Tree());

		Key(KeyCode.S, 10);
		tree = Host.Tree();
		Assert.Contains("BonusScene/New Game Object/bn_13s  @(200,210)", tree);
		Assert.DoesNotContain("bn_01s", tree);
	}

	// ---- glossary ----
	// notedef: id (s1, t0, t1): 1 (3, 場所, 学校), 2 (1, 場所, 学校), 3 (2, 道具, 家), 4 (4, 出来事, 学校),
	// 5 locked, 6 (6, 場所, 学校), 7 (7, 出来事, 学校), 8 (8, 道具, 学校); only 1 is read.

	static readonly int[] Words = { 1, 2, 3, 4, 6, 7, 8, 101 };

	void OpenGlossary()
	{
		SaveFlags(new int[0], Words);
		Start("TitleSubScene", 30);
		Host.Click(TipsX, TipsY);
		Settle();
		Assert.Equal("WordScene", ActiveScene);
	}

	// The ids of the listed words, top to bottom.
	static List<int> Listed()
	{
		return Regex.Matches(Host.Tree(), "(?m)^Scroll/ch_c_off/Text\\(Clone\\)  @\\(-?\\d+,(-?\\d+)\\) text=\"No\\.(\\d+)\"")
			.Cast<Match>().OrderBy(m => int.Parse(m.Groups[1].Value)).Select(m => int.Parse(m.Groups[2].Value)).ToList();
	}

	[Fact]
	public void PlayingTheStoryUnlocksItsWordsInTheGlossary()
	{
		Start("MainScene", 120);
		AdvanceTo("おしまい。");
		Key(KeyCode.Return, 30);
		WaitFor(() => Main.state == MainScene.State.Select);
		Key(KeyCode.Return, 30);	// タイトルへ戻る
		WaitFor(() => ActiveScene == "TitleSubScene" && !Game.SceneChangeLock);
		Host.Click(TipsX, TipsY);
		Settle();
		Assert.Equal(new List<int> { 7, 4 }, Listed());
		ClickOn("Scroll/ch_c_off");	// 放課後
		Assert.Contains("text=\"授業が終わったあとの時間。\"", Host.Tree());
	}

	void Option() { Key(KeyCode.C, 10); Settle(); }
	void OkOption() { Key(KeyCode.C, 10); Settle(); }

	[Fact]
	public void TipsOpensTheGlossaryAWordShowsItsTextAndImageAndTheBarScrolls()
	{
		OpenGlossary();
		Assert.Equal(new List<int> { 8, 7, 6, 4, 3, 2, 1 }, Listed());	// id order, descending by default
		Assert.Equal(6, Count("Scroll/ch_c_off/new"));
		Assert.Equal(2, Count("WordScene/scrollber/p04"));	// 7 words: two segments

		Click(50, 530, 10);	// 電話
		string tree = Host.Tree();
		Assert.Contains("WordScene/New Game Object/Text(Clone)  @(", tree);
		Assert.Contains("text=\"遠くの人と話す道具。\"", tree);
		Assert.Contains("WordScene/New Game Object/nt_phone", tree);
		Assert.Equal(5, Count("Scroll/ch_c_off/new"));
		Assert.True(SaveData.GetFlag(FlagType.Tips, 103));

		Click(476, 450, 60);	// the bar's last segment scrolls to the end
		Assert.Equal(new Vector2(476, 450), At("WordScene/scrollber/p03"));
		Assert.True(At("Scroll/ch_c_off").y < 210);

		Click(20, 10, 10);	// back saves the read flag
		Settle();
		Assert.Equal("TitleSubScene", ActiveScene);
		Assert.Contains("103,True", CommonJson);
	}

	// the sort key buttons are named after the images they were made with
	static Button SortButton(string name) { return GameObject.Find("WordOptionScene/" + name).GetComponent<Button>(); }

	[Fact]
	public void SortOptionsReorderTheListOnlyOnOkAndStayInTheCommonSave()
	{
		OpenGlossary();
		Option();
		Assert.Equal("WordOptionScene", ActiveScene);
		Assert.Equal("as_b00_on", SortButton("as_b00_off").NormalImageName);	// each sort key keeps its own label
		Assert.Equal("as_b02_gray", SortButton("as_b02_off").NormalImageName);
		Click(390, 200);	// second sort key
		Assert.Equal("as_b00_gray", SortButton("as_b00_off").NormalImageName);
		Assert.Equal("as_b02_on", SortButton("as_b02_off").NormalImageName);
		Click(1010, 200);	// ascending
		OkOption();
		Assert.Equal(new List<int> { 2, 3, 1, 4, 6, 7, 8 }, Listed());
		Assert.Contains("\"order\":1,\"IsAscent\":true", CommonJson);

		Option();
		Click(90, 200);
		Click(1100, 200);
		Click(20, 10, 10);	// back drops the changes
		Settle();
		Assert.Equal("WordScene", ActiveScene);
		Assert.Equal(new List<int> { 2, 3, 1, 4, 6, 7, 8 }, Listed());

		Click(20, 10, 10);	// reopened, the saved order comes back
		Settle();
		Host.Click(TipsX, TipsY);
		Settle();
		Assert.Equal(new List<int> { 2, 3, 1, 4, 6, 7, 8 }, Listed());
	}

	[Fact]
	public void FilterSlotsCombineL1CyclesTheModesAndResetClearsThem()
	{
		OpenGlossary();
		Option();
		Click(100, 340);	// slot 分類
		Settle();
		Assert.Equal("WordFilterScene", ActiveScene);
		Assert.Contains("text=\"出来事\"", Host.Tree());
		Click(348, 180);	// 道具
		Settle();
		Assert.Contains("WordOptionScene/as_b04_off/Text(Clone)  @(72,326) text=\"道具\"", Host.Tree());
		Click(460, 340);	// slot 舞台
		Settle();
		Click(348, 180);	// 家
		Settle();
		OkOption();
		Assert.Equal(new List<int> { 3 }, Listed());	// 道具 and 家
		Assert.Contains("\"filterMode\":2", CommonJson);

		Key(KeyCode.A, 10);	// Read: the unread words
		Assert.Equal(new List<int> { 8, 7, 6, 4, 3, 2 }, Listed());
		Key(KeyCode.A, 10);	// None: all
		Assert.Equal(new List<int> { 8, 7, 6, 4, 3, 2, 1 }, Listed());
		Key(KeyCode.A, 10);	// back to the filter, as one is set
		Assert.Equal(new List<int> { 3 }, Listed());

		Option();
		Click(525, 590);	// reset
		OkOption();
		Assert.Equal(new List<int> { 8, 7, 6, 4, 3, 2, 1 }, Listed());
		Assert.Contains("\"filterMode\":0", CommonJson);
		Key(KeyCode.A, 10);	// with no filter set, None goes on to Read
		Assert.Equal(new List<int> { 8, 7, 6, 4, 3, 2 }, Listed());
	}

	[Fact]
	public void MarkAllReadAsksFirstThenClearsTheNewMarks()
	{
		OpenGlossary();
		Key(KeyCode.S, 30);
		Assert.Contains("text=\"即将设定为全部已读，可以吗？\"", Host.Tree());
		Click(510, 460, 30);	// 取消
		Assert.DoesNotContain("WordScene/Dialog", Host.Tree());
		Assert.Equal(6, Count("Scroll/ch_c_off/new"));
		Assert.False(SaveData.GetFlag(FlagType.Tips, 102));

		Key(KeyCode.S, 30);
		Click(770, 460, 30);	// 確認
		Assert.Equal(0, Count("Scroll/ch_c_off/new"));
		Assert.Contains("text=\"已全部设置为已读\"", Host.Tree());
		Assert.True(SaveData.GetFlag(FlagType.Tips, 102));
		Assert.True(SaveData.GetFlag(FlagType.Tips, 108));
	}
}
