/*
 * Plays the story from the title, opens SaveLoadScene from the in-game menu or from CONTINUE, and
 * checks both the screen and the files SaveData writes to the release save folder. Saving and
 * loading each go through a confirmation dialog whose OK button is at (770,460). WaitScene,
 * SaveToSlot3 and LoadSlot wait on the scene-change lock or on the confirmation text before
 * anything is asserted. The remaining tests call SaveData directly to check a slot record's bytes
 * and that a damaged one reads as empty. They also check that deleting all data clears every slot,
 * and that decimals survive a comma-decimal culture.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Save and load: SaveLoadScene from the in-game menu and the title, and SaveData's files.</summary>
public class SaveLoadTests : GameTest
{
	// Slots on a page: left column x=470, right x=990; rows y=165, 295, 425, 555 (slot 0 top left, slot 3 bottom left).
	const float SlotX = 470, Slot0Y = 165, Slot1Y = 295, Slot3Y = 555;
	const string FirstLine = "おはよう。今日から新しい学期だね。";
	const string SecondLine = "ねえ、放課後はどこへ行く？";

	/// <summary>
	/// Every save file of a run lives here: saveN.json, saveN_thumb.json and common.json.
	/// </summary>
	string Folder { get { return Path.Combine(SaveDir, "save", "release"); } }
	string SaveFile(string name) { return Path.Combine(Folder, name); }

	static bool Shown(string text) { return Host.Tree().Contains("text=\"" + text + "\""); }
	static bool HasDialog { get { return Host.Tree().Contains("SaveLoadScene/Dialog"); } }

	static void WaitScene(string scene)
	{
		// Waits until the scene is loaded and the lock has cleared, then runs 10 more frames for
		// its layout.
		WaitFor(() => Loaded(scene) && !Game.SceneChangeLock);
		Host.Run(10);
	}

	void StartStory()
	{
		Start("TitleSubScene", 60);
		Key(KeyCode.Return);
		// Return on the title starts a new story, and the wait ends once the first line is shown.
		WaitFor(() => Shown(FirstLine));
	}

	// The in-game menu: Z opens it; SAVE and LOAD are its first two buttons.
	void OpenFromMenu(float buttonY)
	{
		Key(KeyCode.Z, 30);
		// The y picks the button in the menu's right column: 245 is SAVE and 305 is LOAD.
		Click(1170, buttonY);
		WaitScene("SaveLoadScene");
	}

	void SaveToSlot3()
	{
		OpenFromMenu(245);
		Click(SlotX, Slot3Y, 30);
		Click(770, 460);	// 確認
		// The confirmation text appears once the save is done.
		WaitFor(() => Shown("已保存"));
	}

	void LoadSlot(float x, float y)
	{
		Click(x, y, 30);
		Assert.True(HasDialog);
		Click(770, 460);
		// Loading replaces the save screen with MainScene; this waits until that swap is complete.
		WaitFor(() => Loaded("MainScene") && !Loaded("SaveLoadScene") && !Game.SceneChangeLock);
		Host.Run(30);
	}

	[Fact]
	public void SaveWritesSlot3WithItsThumbAndShowsDateAndLabelNoSavesNothing()
	{
		StartStory();
		OpenFromMenu(245);
		Assert.Contains("TAB_BUTTON/SAVE", Host.Tree());
		Assert.Contains("SaveLoadScene/SceneObject/Header/l01", Host.Tree());

		Click(SlotX, Slot3Y, 30);
		Assert.True(HasDialog);
		Click(510, 460, 30);	// 取消
		Assert.False(HasDialog);
		// Cancelling the dialog writes nothing.
		Assert.False(File.Exists(SaveFile("save3.json")));

		Click(SlotX, Slot3Y, 30);
		Click(770, 460);
		WaitFor(() => Shown("已保存"));
		Assert.True(File.Exists(SaveFile("save3.json")));
		// Saving a slot also rewrites common.json and writes the thumbnail to a separate file.
		Assert.True(File.Exists(SaveFile("common.json")));
		// the thumbnail is a real JPG, base64 in the record
		Assert.Contains("\"ThumbString\":\"/9j/", File.ReadAllText(SaveFile("save3_thumb.json")));
		// slot 3 shows the save date and the label from SaveLavelList
		string tree = Host.Tree();
		// The date line is matched by its pattern, yyyy/MM/dd HH:mm, because its value depends on
		// the clock.
		Assert.Matches(new Regex(@"@\(430,520\) text=""\d{4}/\d\d/\d\d \d\d:\d\d"""), tree);
		Assert.Contains("@(430,545) text=\"第一話　新学期\"", tree);
		// Input is unlocked again after the save finishes.
		Assert.False(KeyInput.AllLock);
	}

	[Fact]
	public void L1R1AndThePageButtonsTurnThePagesAndWrap()
	{
		Start("TitleSubScene", 60);
		Click(440, 390);	// CONTINUE
		WaitScene("SaveLoadScene");
		// There are eight pages of slots. R1 and the right page button go forward, the left button
		// and L1 go back, and L1 on page 1 wraps to page 8.
		Assert.True(Shown("1/8"));
		Key(KeyCode.S, 10);
		Assert.True(Shown("2/8"));
		Click(1190, 660, 10);
		Assert.True(Shown("3/8"));
		Click(270, 660, 10);
		Assert.True(Shown("2/8"));
		Key(KeyCode.A, 10);
		Key(KeyCode.A, 10);
		Assert.True(Shown("8/8"));
	}

	[Fact]
	public void ContinueFromTheTitleOffersLoadOnlyAndResumesTheSavedLine()
	{
		StartStory();
		SaveToSlot3();
		// a new run of the game
		Start("TitleSubScene", 60);
		Click(440, 390);
		WaitScene("SaveLoadScene");
		string tree = Host.Tree();
		Assert.Contains("TAB_BUTTON/LOAD", tree);
		// From the title the screen opens on LOAD, with no SAVE tab.
		Assert.DoesNotContain("TAB_BUTTON/SAVE", tree);
		Assert.Contains("SaveLoadScene/SceneObject/Header/l02", tree);

		LoadSlot(SlotX, Slot3Y);
		tree = Host.Tree();
		Assert.Contains("已读取", tree);
		Assert.Contains("text=\"" + FirstLine + "\"", tree);
		Assert.Contains("MESSAGE/Name/parent/message/text  @(15,375) text=\"アキ\"", tree);
		Assert.Contains("SCREEN/BG/bg_room", tree);
		Assert.Contains("SCREEN/SLOT/0/ch_aki_face01", tree);
		Assert.Contains("BGMSource:bgm03", AudioSource.PlayLog);
		// the story goes on from there
		Key(KeyCode.Return, 5);
		WaitFor(() => Shown(SecondLine));
	}

	[Fact]
	public void LoadFromTheGameMenuGoesBackToTheSavedLineAndSkipsEmptySlots()
	{
		StartStory();
		SaveToSlot3();
		// The back button returns to the story, which then moves one line past the saved one.
		Click(60, 630);	// back to the story
		WaitScene("MainScene");
		Key(KeyCode.Return, 5);
		WaitFor(() => Shown(SecondLine));
		Assert.Contains("SLOT/0/ch_aki_face02", Host.Tree());

		OpenFromMenu(305);
		Assert.Contains("SaveLoadScene/SceneObject/Header/l02", Host.Tree());
		Click(SlotX, Slot1Y, 30);
		// An empty slot opens no dialog in LOAD mode.
		Assert.False(HasDialog);
		LoadSlot(SlotX, Slot3Y);
		string tree = Host.Tree();
		Assert.Contains("text=\"" + FirstLine + "\"", tree);
		Assert.Contains("SLOT/0/ch_aki_face01", tree);
		Assert.DoesNotContain("ch_aki_face02", tree);
	}

	[Fact]
	public void TheAutosaveInSlot0LoadsButTakesNoSave()
	{
		StartStory();
		// Starting the story writes the autosave to slot 0.
		Assert.True(File.Exists(SaveFile("save0.json")));
		OpenFromMenu(245);
		Assert.Contains("@(430,155) text=\"第一話　新学期\"", Host.Tree());
		long written = File.GetLastWriteTimeUtc(SaveFile("save0.json")).Ticks;
		Click(SlotX, Slot0Y, 30);
		// Slot 0 refuses a save: no dialog opens, and its file is left untouched.
		Assert.False(HasDialog);
		Assert.Equal(written, File.GetLastWriteTimeUtc(SaveFile("save0.json")).Ticks);

		Click(155, 205, 30);	// LOAD tab
		LoadSlot(SlotX, Slot0Y);
		// A load logs StartMain with the script name and a (load) marker.
		Assert.True(Logged("StartMain scenario01  (load)"));
		WaitFor(() => Shown(FirstLine));
	}

	[Fact]
	public void ASlotRecordReadsBackAndABadHeaderReadsAsEmpty()
	{
		Start("TitleSubScene");
		SaveData.Slot.ScriptName = "scenario01";
		SaveData.Slot.LastMes = FirstLine;
		SaveData.SetFlag(FlagType.Local, 7);
		SaveData.SetVariableString("place", "屋上");
		// Writes slot 5 with a script name, a last line, a local flag and a string variable.
		SaveData.SaveSlot(5);
		byte[] bytes = File.ReadAllBytes(SaveFile("save5.json"));
		// Checks three fixed bytes of the record: the first is 0, the one at index 17 is 6 and the
		// last is 11. The test later alters the first byte.
		Assert.Equal(0, bytes[0]);
		Assert.Equal(6, bytes[17]);
		Assert.Equal(11, bytes[bytes.Length - 1]);
		Assert.True(SaveData.Common.SlotMeta[5].IsActive);

		// Resets the slot to its defaults, so the values checked after loading can only come from
		// the file.
		SaveData.DefSlot();
		bool loaded = false;
		SaveData.LoadSlot(5, () => loaded = true);
		Assert.True(loaded);
		Assert.Equal("scenario01", SaveData.Slot.ScriptName);
		Assert.Equal(FirstLine, SaveData.Slot.LastMes);
		Assert.True(SaveData.GetFlag(FlagType.Local, 7));
		Assert.Equal("屋上", SaveData.GetVariableString("place"));

		// With the first byte changed, the load logs a message and leaves an empty slot, with an
		// empty script name and variables.
		bytes[0] = 1;
		File.WriteAllBytes(SaveFile("save5.json"), bytes);
		SaveData.LoadSlot(5);
		Assert.True(Logged("5のファイルが空か壊れているようです"));
		Assert.Equal("", SaveData.Slot.ScriptName);
		Assert.Equal("", SaveData.GetVariableString("place"));

		// common.json: a bad record type leaves the settings as they are
		SaveData.Common.AutoSpeed = 0.9f;
		SaveData.SaveCommon();
		bytes = File.ReadAllBytes(SaveFile("common.json"));
		// Changes the byte at index 17 of common.json. Loading it then keeps the 0.1 set in memory
		// instead of the saved 0.9.
		bytes[17] = 5;
		File.WriteAllBytes(SaveFile("common.json"), bytes);
		SaveData.Common.AutoSpeed = 0.1f;
		SaveData.LoadCommon();
		Assert.Equal(0.1f, SaveData.Common.AutoSpeed);
	}

	[Fact]
	public void DeletingAllDataEmptiesEverySlot()
	{
		Start("TitleSubScene");
		SaveData.SaveSlot(3);
		SaveData.SaveThumb(3, new Texture2D(16, 9));
		SaveData.SaveCommon();
		// Slot 3 is the only saved slot, so it is the latest.
		Assert.Equal(3, SaveData.FindLatestSlot());
		bool done = false;
		// The callback has run by the time DeleteAllData returns.
		SaveData.DeleteAllData(() => done = true);
		Assert.True(done);
		Assert.Empty(Directory.GetFiles(Folder));
		Assert.False(SaveData.IsActiveAnySlot());
		Assert.False(SaveData.IsActive(SaveData.SLOT_SYSTEM_SAVE));
		Assert.False(SaveData.Common.SlotMeta[3].IsActive);
		// FindLatestSlot gives -1 when no slot is active.
		Assert.Equal(-1, SaveData.FindLatestSlot());
	}

	[Fact]
	public void UnderADecimalCommaLocaleDefinitionDecimalsAndVoiceVolumesReadBackTheSame()
	{
		Start("TitleSubScene");
		// A unique def file name so runs cannot collide; the finally block deletes the file.
		string def = "def/decimals" + System.Guid.NewGuid().ToString("N"), file = Path.Combine("Assets", "Resources", def + ".txt");
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		try {
			File.WriteAllText(file, "@@TEST\nvalue=1.5\n");
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			Assert.Equal(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

			// The def reader still parses 1.5 under the culture's comma separator.
			Assert.True(new DefFile(def).readFloat("TEST", "value", out float value));
			Assert.Equal(1.5f, value);

			SaveData.Common.VoiceVolumeCharacter[1] = 0.75f;
			SaveData.SaveCommon();
			SaveData.Common.VoiceVolumeCharacter[1] = 0.5f;
			// The voice volume written under the same culture reads back as exactly 0.75.
			SaveData.LoadCommon();
			Assert.Equal(0.75f, SaveData.Common.VoiceVolumeCharacter[1]);
		} finally {
			System.Globalization.CultureInfo.CurrentCulture = culture;
			File.Delete(file);
		}
	}
}
