/*
 * Drives the game through its Host to check the extras menu and the screens it opens. Each test
 * starts a scene, clicks or presses keys, then reads the rendered object tree, the active scene,
 * the log or the audio play log. Settle must follow every scene change, because the next assertion
 * reads ActiveScene and the tree only after the scene-change lock has cleared. The ending-list
 * tests set global flags before they open the list. The ending-script tests open EndingScene
 * directly and wait on its timed commands frame by frame.
 */
using UnityEngine;
using Xunit;

/// <summary>The extras menu, the credits, the ending lists (endings, design works, append), the credit roll and the ending roll.</summary>
public class ExtrasTests : GameTest
{
	// title menu: ENDLIST and EXTRA; extras menu: GALLERY, CREDIT, TRUTH, DESIGN_WORKS, APPEND (EXTRA_MENU in def_ui)
	const float ExtraX = 600, ExtraY = 550, EndlistX = 600, EndlistY = 390;
	/// <summary>
	/// Centres of the five extras buttons in one row, in the order GALLERY, CREDIT, TRUTH,
	/// DESIGN_WORKS, APPEND. Index 1 is CREDIT, and 2 to 4 are the three list screens.
	/// </summary>
	static readonly float[] EntryX = { 160, 380, 600, 820, 1040 };
	const float EntryY = 360;

	/// <summary>
	/// Runs a few frames so the click or key can start the change, waits until SceneChangeLock
	/// clears, then runs two more frames so the new scene's layout is in the tree before anything
	/// reads it.
	/// </summary>
	static void Settle() { Host.Run(5); WaitFor(() => !Game.SceneChangeLock); Host.Run(2); }

	static void OpenExtras()
	{
		Host.Click(ExtraX, ExtraY);
		Settle();
		Assert.Equal("Ihanashi_ExtraScene", ActiveScene);
	}

	// The focused item of a menu shows its "on" image over its button.
	static bool FocusedAt(string scene, float x, float y) { return Host.Tree().Contains(scene + "/sh_ti_bg_off/sh_ti_bg_on  @(" + x + "," + y + ")"); }

	static void SetGlobal(params int[] flags)
	{
		// Sets each flag true in the global set; the tests call this before opening a screen, so
		// the screen sees the flags.
		foreach (int f in flags) SaveData.SetFlag(FlagType.Global, f, true);
	}

	// slot n of the 2x2 ending-list grid (ENDLIST list_lengthX/Y = 2)
	static string At(int slot) { return "  @(" + (146 + 250 * (slot % 2)) + "," + (100 + 170 * (slot / 2)) + ")"; }

	/// <summary>
	/// Text of the first TextMesh under the active scene's root; on the ending list this is the
	/// page counter, such as 1/2.
	/// </summary>
	static string PageText { get { return Game.FindRootObject(ActiveScene).GetComponentInChildren<TextMesh>().text; } }

	[Fact]
	public void ExtrasEntriesOpenTheirScreensAndBackReturnsWithTheirFocus()
	{
		Start("TitleSubScene", 30);
		OpenExtras();
		string tree = Host.Tree();
		// All five entry buttons are present, and focus starts on GALLERY, the first of them.
		for (int i = 1; i <= 5; i++) Assert.Contains("Ihanashi_ExtraScene/sh_ti_bg_off/ex_b0" + i + "_off", tree);
		Assert.True(FocusedAt("Ihanashi_ExtraScene", EntryX[0], EntryY));

		// CREDIT: the background of CREDIT.background and a back button
		Host.Click(EntryX[1], EntryY);
		Settle();
		Assert.Equal("Ihanashi_CreditScene", ActiveScene);
		Assert.Contains("Ihanashi_CreditScene/credit_bg", Host.Tree());
		// The back button at the lower left. Returning puts focus back on CREDIT instead of
		// resetting it to the first entry.
		Host.Click(60, 630);
		Settle();
		Assert.Equal("Ihanashi_ExtraScene", ActiveScene);
		Assert.True(FocusedAt("Ihanashi_ExtraScene", EntryX[1], EntryY));

		// TRUTH, DESIGN_WORKS, APPEND: the ending lists, each left by Cancel
		string[] lists = { GameInitialize.ENDLIST_SCENE_NAME, "DesignWorksScene", "AppendScene" };
		for (int i = 0; i < 3; i++)
		{
			Host.Click(EntryX[2 + i], EntryY);
			Settle();
			Assert.Equal(lists[i], ActiveScene);
			// APPEND opens on its info dialog, which Return must dismiss before X reaches the
			// list's Cancel.
			if (lists[i] == "AppendScene") Key(KeyCode.Return, 30);	// its info dialog first
			Key(KeyCode.X);
			Settle();
			Assert.Equal("Ihanashi_ExtraScene", ActiveScene);
			// The list scene is unloaded, not just left behind the menu.
			Assert.False(Loaded(lists[i]));
			Assert.True(FocusedAt("Ihanashi_ExtraScene", EntryX[2 + i], EntryY));
		}

		// GALLERY
		Host.Click(EntryX[0], EntryY);
		Settle();
		Assert.Equal(GameInitialize.GALLERY_SCENE_NAME, ActiveScene);

		// Cancel on the extras menu: the title menu with EXTRA focused
		Start("TitleSubScene", 30);
		OpenExtras();
		Key(KeyCode.X);
		Settle();
		Assert.Equal("TitleSubScene", ActiveScene);
		Assert.False(Loaded("Ihanashi_ExtraScene"));
		Assert.True(FocusedAt("TitleSubScene", ExtraX, ExtraY));
	}

	[Fact]
	public void TheEndingListShowsEachEntryByItsFlagsAndPagesWithL1R1()
	{
		Start("TitleSubScene", 30);
		// 1 unlocked; 2 unlocked and read; 3 read but locked; 4 unlocked with no read columns
		SetGlobal(1001, 1003, 1004, 1006, 1007);
		Host.Click(EndlistX, EndlistY);
		Settle();
		Assert.Equal("EndlistScene2", ActiveScene);
		string tree = Host.Tree();
		Assert.Contains("EndlistScene2/ui_endlist/el_01_off" + At(0), tree);
		Assert.Contains("EndlistScene2/ui_endlist/el_02r_off" + At(1), tree);
		Assert.Contains("EndlistScene2/ui_endlist/el_00" + At(2), tree);
		Assert.Contains("EndlistScene2/ui_endlist/el_04_off" + At(3), tree);
		// the comment row of endlistdef is no entry: 5 entries, 4 a page
		Assert.Equal("1/2", PageText);

		// S is R1. It advances the page and wraps from the last page back to 1; A (L1) wraps from
		// page 1 to the last.
		Key(KeyCode.S, 10);
		Assert.Equal("2/2", PageText);
		tree = Host.Tree();
		Assert.Contains("EndlistScene2/ui_endlist/el_00" + At(0), tree);
		// The second page holds only the fifth entry, so images from page 1 are gone from the
		// tree.
		Assert.DoesNotContain("el_01_off", tree);
		Key(KeyCode.S, 10);
		Assert.Equal("1/2", PageText);
		Key(KeyCode.A, 10);
		Assert.Equal("2/2", PageText);
	}

	[Fact]
	public void AJumpEntryPlaysTheStoryFromItsLabelAndItsEndReturnsToTheListPage()
	{
		Start("TitleSubScene", 30);
		SetGlobal(1009);
		Host.Click(EndlistX, EndlistY);
		Settle();
		Key(KeyCode.S, 10);
		// First cell of the second page, reached after one R1: the jump entry that flag 1009
		// unlocks.
		Host.Click(146, 100);
		WaitFor(() => Loaded("MainScene"));
		Settle();
		Assert.True(Logged("StartMain scenario01 episode01"));
		// Starting from the list records in the slot that the story came from the list.
		Assert.Equal(MainSceneType.FromEndList, SaveData.Slot.SceneType);
		Assert.True(SaveData.Slot.FromBadEnd);

		// Presses Return every 20 frames while MainScene is loaded, advancing the story until its
		// end brings the list back.
		WaitFor(() => { if (Loaded("MainScene")) Host.Key(KeyCode.Return); Host.Run(20); return Loaded("EndlistScene2"); }, 60);
		Settle();
		Assert.False(Loaded("MainScene"));
		// The list reopens on the page the entry was on, not on page 1.
		Assert.Equal("2/2", PageText);
	}

	[Fact]
	public void VoiceEntriesPlayTheirVoicesInTurnOrAtRandom()
	{
		Start("TitleSubScene", 30);
		SetGlobal(1005, 1007);
		Host.Click(EndlistX, EndlistY);
		Settle();
		// Three clicks on the same voice entry play its voices in turn, wrapping back to the first
		// after the second.
		for (int i = 0; i < 3; i++) Click(146, 270, 30);
		Assert.Equal(new[] { "VoiceSource1:v_el01", "VoiceSource1:v_el02", "VoiceSource1:v_el01" },
			AudioSource.PlayLog.FindAll(l => l.Contains("v_el")));

		AudioSource.PlayLog.Clear();
		Click(396, 270, 30);
		// The other entry plays exactly one of the two voices, picked at random, so only the count
		// is checked.
		Assert.Single(AudioSource.PlayLog.FindAll(l => l == "VoiceSource1:v_el01" || l == "VoiceSource1:v_el02"));
	}

	[Fact]
	public void TheAppendInfoDialogShowsUntilGlobalFlag57020IsSet()
	{
		Start("TitleSubScene", 30);
		OpenExtras();
		Host.Click(EntryX[4], EntryY);
		Settle();
		Assert.Contains("AppendScene/Dialog", Host.Tree());
		Assert.Contains("「Append」は", Host.Tree());
		Key(KeyCode.Return, 30);
		Assert.DoesNotContain("AppendScene/Dialog", Host.Tree());
		Key(KeyCode.X);
		Settle();

		// Once global flag 57020 is set, APPEND opens straight on the list with no dialog.
		SetGlobal(57020);
		Host.Click(EntryX[4], EntryY);
		Settle();
		Assert.Equal("AppendScene", ActiveScene);
		Assert.DoesNotContain("AppendScene/Dialog", Host.Tree());
	}

	static float LineY(string text) { return LineY("Text(Clone)", text); }

	/// <summary>
	/// Finds the first tree line under the path whose text attribute equals the text, and parses
	/// the y of its @(x,y) position. For @(640,300) it takes the part between the comma and the
	/// closing bracket, giving 300. Returns NaN when no line matches, so any comparison with the
	/// result fails.
	/// </summary>
	static float LineY(string path, string text)
	{
		foreach (string line in Host.Tree().Split('\n'))
			if (line.StartsWith(path + "  @(") && line.Contains("text=\"" + text + "\""))
			{
				string pos = line.Substring(line.IndexOf("@(") + 2);
				return float.Parse(pos.Substring(pos.IndexOf(',') + 1, pos.IndexOf(')') - pos.IndexOf(',') - 1));
			}
		return float.NaN;
	}

	[Fact]
	public void TheCreditRollSpeedsUpOnAClickJumpsOnR1ShowsTheLicenceAndOpensTheEndingList()
	{
		// Starts the credit roll directly, with no caller scene to return to.
		Start("CreditScene", 2);
		float y0 = LineY("STAFF");
		// The next line is laid out 64 units further down than STAFF.
		Assert.Equal(y0, LineY("シナリオ") - 64);
		Wait(30);
		float normal = y0 - LineY("STAFF");
		Host.Click(0, 0);
		Host.Run(3);
		float y1 = LineY("STAFF");
		Wait(30);
		// After a click, the roll covers more than 3.5 times the distance it covered in the same
		// 30 frames at normal speed.
		Assert.True(y1 - LineY("STAFF") > normal * 3.5f);

		// R1 jumps to the end: the last line has scrolled past the top (y below 0) and the licence
		// text shows, but the ending list does not load until the roll's own time runs out.
		Key(KeyCode.S, 5);
		Assert.True(LineY("THANK YOU FOR PLAYING") < 0);
		Assert.Contains(GameInitialize.EndingLicense, Host.Tree());
		Assert.False(Loaded("EndlistScene2"));
		WaitFor(() => Loaded("EndlistScene2"), 400);
		Settle();
		// the list alone: its Back leads to the extras menu, not back to the roll
		Assert.False(Loaded("CreditScene"));
		// Cancel on a list opened from the roll goes to the extras menu.
		Key(KeyCode.X);
		Settle();
		Assert.Equal("Ihanashi_ExtraScene", ActiveScene);
	}

	[Fact]
	public void AnEndingScriptRunsItsTimedCommandsAndEndReturnsToTheCaller()
	{
		Start("TitleSubScene", 30);
		// Opens the ending with script/ending01 over the title, which is the caller it returns to.
		EndingScene.OpenEndingScene("script/ending01");
		Settle();
		Assert.Equal("EndingScene", ActiveScene);
		// lines split by a tab, a comma and a space all run
		Assert.Contains("EndingBGM:bgm04", AudioSource.PlayLog);
		WaitFor(() => Host.Tree().Contains("EndingScene/scroll/Text(Clone)"), 60);
		Assert.Contains("EndingScene/SLOT/ed_bg01", Host.Tree());
		float y0 = LineY("EndingScene/scroll/Text(Clone)", "STAFF");
		WaitFor(() => Host.Tree().Contains("EndingScene/SLOT/ed_cg01"), 60);
		Assert.True(LineY("EndingScene/scroll/Text(Clone)", "STAFF") < y0);
		WaitFor(() => !Host.Tree().Contains("ed_cg01"), 120);
		// FadeBGM(10) at 2.5 s: the volume falls over 1 s, then the BGM stops
		AudioSource bgm = GameObject.Find("EndingScene/EndingBGM").GetComponent<AudioSource>();
		// The volume drops below the saved BGM volume while the clip still plays; playback stops
		// only after the fade.
		WaitFor(() => bgm.volume < SaveData.Common.BgmVolume, 60);
		Assert.True(bgm.isPlaying);
		WaitFor(() => !bgm.isPlaying, 70);
		Assert.Contains("EndingScene/SLOT/ed_bg01", Host.Tree());
		WaitFor(() => !Host.Tree().Contains("ed_bg01"), 80);
		WaitFor(() => !Loaded("EndingScene"), 120);
		Settle();
		Assert.Equal("TitleSubScene", ActiveScene);
	}

	[Fact]
	public void AnEndingScriptKeepsItsTimesUnderADecimalCommaLocale()
	{
		// Keeps the current culture so the finally block can restore it even when an assertion
		// fails, leaving later tests on the default culture.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		try {
			// A culture whose decimal separator is a comma. If the script's times were parsed with
			// it, 0.5 would read as 5 and the roll would not appear within the wait.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			Start("TitleSubScene", 30);
			EndingScene.OpenEndingScene("script/ending01");
			Settle();
			// the roll's cue at 0.5 s, not 5 s
			WaitFor(() => Host.Tree().Contains("EndingScene/scroll/Text(Clone)"), 60);
		} finally {
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void R1SkipsTheEndingAsItsSkipTypeSays()
	{
		Start("TitleSubScene", 30);
		EndingScene.OpenEndingScene("script/ending01");
		Settle();
		Wait(30);
		// R1 during the ending skips it; for ending01 this goes on to the ending list instead of
		// back to the title.
		Key(KeyCode.S);
		WaitFor(() => Loaded("EndlistScene2"));
		Settle();
		Assert.False(Loaded("EndingScene"));
		Assert.False(Loaded("TitleSubScene"));
	}
}
