using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The option scene: SYSTEM, SOUND and HELP tabs, reset, delete data, back.</summary>
public class OptionTests : GameTest
{
	// Rows of the SYSTEM tab (screen pixels of their buttons) and the dialog buttons.
	const float DeleteX = 980, DeleteY = 635, ResetX = 980, ResetY = 675;
	const float YesX = 770, NoX = 510, DialogY = 460;

	string SaveFolder { get { return Path.Combine(SaveDir, "save", "release"); } }

	/// <summary>Opens the option scene from the title menu with the arrow keys.</summary>
	void OpenFromTitle()
	{
		Start("TitleSubScene", 30);
		Key(KeyCode.RightArrow, 10);
		Key(KeyCode.DownArrow, 10);
		Key(KeyCode.Return);
		WaitFor(() => ActiveScene == "OptionScene" && !Game.SceneChangeLock);
	}

	void WaitForTitle()
	{
		WaitFor(() => ActiveScene == "TitleSubScene" && !Game.SceneChangeLock && !Loaded("OptionScene"));
	}

	[Fact]
	public void SystemAndSoundChangesAreInTheCommonSaveAfterARestart()
	{
		OpenFromTitle();
		Key(KeyCode.Return);		// the text speed row
		Key(KeyCode.RightArrow);	// fastest
		Key(KeyCode.DownArrow);
		Key(KeyCode.DownArrow);
		Key(KeyCode.Return);		// skip: all
		Assert.Equal(0f, SaveData.Common.MessageSpeed);
		Assert.True(SaveData.Common.AllSkip);

		Click(155, 205);			// SOUND tab
		Click(900, 155);			// BGM slider, first step
		Assert.Equal(0.1f, SaveData.Common.BgmVolume, 3);
		Assert.Equal(0.1f, SoundController.GetBGMSource().volume, 3);
		Key(KeyCode.DownArrow);		// SE
		Key(KeyCode.DownArrow);		// all characters
		Key(KeyCode.DownArrow);		// the character group
		Key(KeyCode.RightArrow);
		Assert.Equal(0.6f, SaveData.Common.VoiceVolumeCharacter[1], 3);

		Click(155, 135);			// SYSTEM tab
		Click(1140, 555);			// screen mode: the right arrow, 1280x720 window to 1920x1080
		Assert.Equal(1920, Screen.width);
		Assert.False(Screen.fullScreen);

		// back: leaves the row, then the scene; the title keeps its OPTION focus
		Key(KeyCode.X);
		Key(KeyCode.X);
		WaitForTitle();
		Assert.True(Logged("SaveCommon"));
		var title = Game.FindRootObject("TitleSubScene").GetComponent<TitleSubScene>();
		Assert.NotNull(title.key.target.transform.Find("sh_ti_b04_off"));

		Start("TitleSubScene", 5);
		Assert.Equal(0f, SaveData.Common.MessageSpeed);
		Assert.True(SaveData.Common.AllSkip);
		Assert.Equal(0.1f, SaveData.Common.BgmVolume, 3);
		Assert.Equal(0.6f, SaveData.Common.VoiceVolumeCharacter[1], 3);
		Assert.Equal(1920, SaveData.Common.displayWidth);
	}

	[Fact]
	public void ResetAsksFirstNoKeepsTheOptionsYesRestoresTheDefaults()
	{
		OpenFromTitle();
		Key(KeyCode.Return);
		Key(KeyCode.RightArrow);
		Click(155, 205);
		Click(900, 155);
		Click(155, 135);			// back to SYSTEM

		Click(ResetX, ResetY, 30);
		Assert.Contains("OptionScene/Dialog", Host.Tree());
		Click(NoX, DialogY, 30);
		Assert.Equal(0f, SaveData.Common.MessageSpeed);

		Click(ResetX, ResetY, 30);
		Click(YesX, DialogY, 30);
		Assert.DoesNotContain("OptionScene/Dialog", Host.Tree());
		Assert.Equal(0.2f, SaveData.Common.MessageSpeed, 3);
		Assert.Equal(0.5f, SaveData.Common.BgmVolume, 3);
		Assert.Equal(0.5f, SoundController.GetBGMSource().volume, 3);
		// the text speed row shows the default again (slider 0.8 of 100..300 from x 780)
		Assert.Contains("SYSTEM/New Game Object/q01  @(1040,155)", Host.Tree());
	}

	[Fact]
	public void DeleteDataAsksFirstThenRemovesEverySaveAndOpensTheTitle()
	{
		Directory.CreateDirectory(SaveFolder);
		File.WriteAllText(Path.Combine(SaveFolder, "save5.json"), "");
		OpenFromTitle();
		Click(DeleteX, DeleteY, 30);
		Click(NoX, DialogY, 30);
		Assert.True(File.Exists(Path.Combine(SaveFolder, "save5.json")));

		Click(DeleteX, DeleteY, 30);
		Click(YesX, DialogY);
		WaitForTitle();
		Assert.Empty(Directory.GetFiles(SaveFolder));
		Assert.Equal(0, Game.Layer);
	}

	[Fact]
	public void HelpShowsTheLicencePagesPagedWithL1AndR1()
	{
		OpenFromTitle();
		Key(KeyCode.DownArrow);
		Key(KeyCode.DownArrow);		// HELP tab
		Assert.Contains("HELP/TextMesh(Clone)  @(730,660) text=\"1/3\"", Host.Tree());
		Assert.Contains("text=\"VN Game\"", Host.Tree());
		Key(KeyCode.S);
		Assert.Contains("text=\"2/3\"", Host.Tree());
		Key(KeyCode.A);
		Key(KeyCode.A);				// wraps to the last page
		Assert.Contains("text=\"3/3\"", Host.Tree());
	}
}
