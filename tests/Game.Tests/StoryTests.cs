/*
 * Drives the game with simulated keys and frame waits from the title into MainScene. It then
 * checks the message text, the flags and variables in the save data, label values, the save files
 * on disk, the backlog and the audio play log. Each scenario begins with StartFromTheTitle, which
 * leaves the player on the first message. The skip test plays the story twice in one test, so the
 * second pass depends on the read state recorded by the first.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The story player: messages, choices, jumps, flags, variables, read state, log, autosave.</summary>
public class StoryTests : GameTest
{
	/// <summary>
	/// Pressing left before Return selects START whichever entry had the focus, so the helper works
	/// with or without existing save slots. It returns only once MainScene is loaded and the
	/// message is non-empty.
	/// </summary>
	void StartFromTheTitle()
	{
		Start("TitleSubScene", 30);
		Key(KeyCode.LeftArrow, 10);	// START, also when a slot puts the focus on CONTINUE
		Key(KeyCode.Return);
		WaitFor(() => Loaded("MainScene") && Message != "");
	}

	[Fact]
	public void StartPlaysMessagesAChoiceAndAJump()
	{
		StartFromTheTitle();
		// The wait gives the first line time to appear in full before the exact text is compared.
		Wait(120);
		Assert.Equal("おはよう。今日から新しい学期だね。", Message);
		Assert.Contains("text=\"アキ\"", Host.Tree());
		Assert.Contains("ROOT/SCREEN/SLOT/0/ch_aki_body", Host.Tree());
		AdvanceTo("放課後はどこへ行く");
		Key(KeyCode.Return, 30);
		WaitFor(() => Main.state == MainScene.State.Select);
		Key(KeyCode.Return, 30);	// the first choice: 図書室へ行く
		AdvanceTo("図書室に行くんだって？");
		// Taking the first choice sets local flag 1 and the variable place, and the line after it
		// is reached through the #If on that flag.
		Assert.True(SaveData.GetFlag(FlagType.Local, 1));
		Assert.Equal("図書室", SaveData.GetVariable("place"));
		AdvanceTo("静かに本を読みたいんだ。");	// #If(S1=ON,library_talk)
	}

	[Fact]
	public void LabelsAreReadStateAndTheAutosaveSlot()
	{
		StartFromTheTitle();
		string release = Path.Combine(SaveDir, "save", "release");
		Assert.True(File.Exists(Path.Combine(release, "save0.json")));
		Assert.True(File.Exists(Path.Combine(release, "common.json")));
		AdvanceTo("放課後はどこへ行く");
		Key(KeyCode.Return, 30);
		WaitFor(() => Main.state == MainScene.State.Select);
		Key(KeyCode.DownArrow, 10);
		Key(KeyCode.Return, 30);	// the second choice: 屋上へ行く
		AdvanceTo("風が気持ちよさそうだから。");
		// With the second choice, local flag 1 stays off. scenario01 and rooftop both hold label
		// value 2, while the untaken library branch stays at 0.
		Assert.False(SaveData.GetFlag(FlagType.Local, 1));
		Assert.Equal(2, SaveData.GetLabel("scenario01"));
		Assert.Equal(2, SaveData.GetLabel("rooftop"));
		Assert.Equal(0, SaveData.GetLabel("library"));
		// The autosave slot must record after as its last label.
		Assert.Equal("after", SaveData.Slot.LastSaveLabel);
	}

	[Fact]
	public void SkipStopsAtTheFirstUnreadLine()
	{
		StartFromTheTitle();
		AdvanceTo("放課後はどこへ行く");
		Key(KeyCode.Return, 30);
		WaitFor(() => Main.state == MainScene.State.Select);
		Key(KeyCode.Return, 30);
		AdvanceTo("静かに本を読みたいんだ。");

		// a second reading skips what was read up to the choice; the unread branch can't be skipped
		StartFromTheTitle();
		// S turns skip on; the lines read on the first pass must go by within 60 frames to reach
		// the choice.
		Key(KeyCode.S, 2);
		WaitFor(() => Main.state == MainScene.State.Select, 60);
		Key(KeyCode.DownArrow, 10);
		Key(KeyCode.Return, 30);
		// Once the unread rooftop branch is entered, skip is already off and pressing S again
		// leaves it off. The place variable confirms the second choice was taken.
		Key(KeyCode.S, 10);
		Assert.False(Main.skip);
		Assert.Equal("屋上", SaveData.GetVariable("place"));
	}

	[Fact]
	public void TheVoicePlaysAndTheLogShowsEarlierLinesAndPlaysItAgain()
	{
		StartFromTheTitle();
		WaitFor(() => AudioSource.PlayLog.Contains("VoiceSource1:v_a001"), 60);
		AdvanceTo("放課後はどこへ行く");
		Key(KeyCode.C, 60);
		WaitFor(() => Loaded("BacklogScene") && !Game.SceneChangeLock);
		Assert.Contains("おはよう。今日から新しい学期だね。", Host.Tree());
		// Clearing the log first means the next assertion can only pass because of the click, not
		// because of the earlier playback.
		AudioSource.PlayLog.Clear();
		ClickOn("BacklogScene/Scroll/log_object/log_vo_off");	// the first line's voice
		Assert.Contains("VoiceSource1:v_a001", AudioSource.PlayLog);
		Key(KeyCode.X, 60);
		WaitFor(() => !Loaded("BacklogScene") && !Game.SceneChangeLock);
		Assert.Equal("MainScene", ActiveScene);
		// Closing the backlog must hand key input back to MainScene.
		Assert.True(Main.key.Enabled);
	}

	[Fact]
	public void ALongLineIsWrappedInTheWindowAndTheLog()
	{
		StartFromTheTitle();
		AdvanceTo("この行は長いので");
		Wait(120);
		Assert.Contains("\n", Message);
		AdvanceTo("この行は一度に表示される。");	// the log lists the lines before the current one
		Key(KeyCode.C, 60);
		WaitFor(() => Loaded("BacklogScene") && !Game.SceneChangeLock);
		TextMesh log = Object.FindObjectsOfType<TextMesh>().First(t => t.text.StartsWith("ユウ\nこの行は長いので"));
		Bounds b = log.GetComponent<Renderer>().bounds;
		// The entry begins with the speaker name, so three parts are the name plus two wrapped
		// lines. Both bounds must stay within x −640 to 640.
		Assert.Equal(3, log.text.Split('\n').Length);
		Assert.InRange(b.min.x, -640, 640);
		Assert.InRange(b.max.x, -640, 640);
	}

	[Fact]
	public void AReadingShowsAboveItsWord()
	{
		StartFromTheTitle();
		AdvanceTo("図書室に行くんだって？");
		Wait(60);
		const string ruby = "MainScene/ROOT/MESSAGE/Message/parent/message/ruby";
		Assert.Equal("ほうかご", GameObject.Find(ruby).GetComponent<TextMesh>().text);
		// 放課後 begins the second line, at x 210 and y 456 + one line
		Vector2 p = At(ruby);
		// x must lie in 211..317, within three 36-wide characters of 210. y must lie in 457..491,
		// within one 36-high line below 456.
		Assert.InRange(p.x, 211, 210 + 3 * 36 - 1);
		Assert.InRange(p.y, 457, 456 + 36 - 1);
	}

	[Fact]
	public void ReplayingFirstAndUnknownMEOrBGMNumbersThrowNothing()
	{
		Start("DownloadScene");
		SoundController.RePlayBGM();	// nothing played yet: nothing to replay
		SoundController.PlayME(99);	// not in the table
		GameInitialize.UseSoundAssetBundle = true;
		// The finally block turns the asset bundle flag back off even if PlayBGM throws.
		try { SoundController.PlayBGM(99); } finally { GameInitialize.UseSoundAssetBundle = false; }
		SoundController.PlayBGM(3);
		Wait(3);
		Assert.Contains("BGMSource:bgm03", AudioSource.PlayLog);
		// The absence of any MESource entry shows the unknown ME number played nothing.
		Assert.DoesNotContain(AudioSource.PlayLog, l => l.StartsWith("MESource"));
	}
}
