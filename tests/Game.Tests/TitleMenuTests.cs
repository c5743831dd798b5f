/*
 * Starts the title sub-scene and checks its menu through the KeyInput on the TitleSubScene root
 * object. The tests cover the first focus, arrow links, the quit dialog, held-arrow callbacks, tap
 * effects and the scene each entry opens. A save file written into SaveDir before Start changes
 * the first focus. One test rewrites the GalleryType entry of the ADV definitions by reflection
 * before clicking GALLERY.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The title menu: first focus, arrow links, the quit dialog.</summary>
public class TitleMenuTests : GameTest
{
	/// <summary>
	/// The KeyInput is looked up again on every access, so it always belongs to the currently
	/// loaded TitleSubScene.
	/// </summary>
	static KeyInput MenuKeys { get { return Game.FindRootObject("TitleSubScene").GetComponent<TitleSubScene>().key; } }

	// The focused entry is known by its text image (START sh_ti_b01_off, CONTINUE sh_ti_b02_off, ...).
	static bool Focused(string textImage) { return MenuKeys.target.transform.Find(textImage) != null; }

	[Fact]
	public void FocusStartsOnStartWithoutSavesAndArrowsFollowTheLinks()
	{
		Start("TitleSubScene", 30);
		Assert.True(Focused("sh_ti_b01_off"));
		Assert.Contains("BGMSource:bgm02", AudioSource.PlayLog);
		// Right from START moves to CONTINUE, and down from CONTINUE reaches the entry showing
		// sh_ti_b04_off.
		Key(KeyCode.RightArrow, 10);
		Assert.True(Focused("sh_ti_b02_off"));
		Key(KeyCode.DownArrow, 10);
		Assert.True(Focused("sh_ti_b04_off"));
	}

	[Fact]
	public void FocusStartsOnContinueWhenASlotExists()
	{
		Directory.CreateDirectory(Path.Combine(SaveDir, "save", "release"));
		// The file is left empty; only its presence differs from the previous test.
		File.WriteAllText(Path.Combine(SaveDir, "save", "release", "save5.json"), "");
		Start("TitleSubScene", 30);
		Assert.True(Focused("sh_ti_b02_off"));
	}

	[Fact]
	public void ExitAsksFirstNoStaysAndYesQuits()
	{
		Start("TitleSubScene", 30);
		// The click at (1240, 40) opens the dialog, and the menu keys stay disabled while it is
		// shown.
		Click(1240, 40, 30);
		Assert.Contains("Dialog", Host.Tree());
		Assert.False(MenuKeys.Enabled);
		Click(510, 460, 60);	// 取消
		Assert.DoesNotContain("Dialog", Host.Tree());
		Assert.True(MenuKeys.Enabled);
		Assert.False(Host.QuitRequested);

		Click(1240, 40, 30);
		Click(770, 460, 60);	// 確認
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void CancelClosesTheQuitDialogOnRelease()
	{
		Start("TitleSubScene", 30);
		Click(1240, 40, 30);
		Host.KeyDown(KeyCode.Escape);	// the Cancel button
		Wait(30);
		// The dialog stays open while Escape is held and closes only after the release.
		Assert.Contains("Dialog", Host.Tree());
		Host.KeyUp(KeyCode.Escape);
		Wait(30);
		Assert.DoesNotContain("Dialog", Host.Tree());
		Assert.False(Host.QuitRequested);
	}

	[Fact]
	public void AHeldArrowIsReportedOnceAFrame()
	{
		Start("TitleSubScene", 30);
		int holds = 0, releases = 0;
		MenuKeys.OnArrowKeyHold = d => holds++;
		MenuKeys.OnArrowKeyRelease = d => releases++;
		Host.KeyDown(KeyCode.DownArrow);
		Wait(10);	// a press, then nine frames held
		Host.KeyUp(KeyCode.DownArrow);
		Wait(5);
		// The press frame is not counted, so the nine held frames give exactly nine hold calls,
		// and the release is reported once.
		Assert.Equal(9, holds);
		Assert.Equal(1, releases);
	}

	[Fact]
	public void TapEffectsDoNotPileUp()
	{
		Start("TitleSubScene", 30);
		Click(600, 650);
		Click(700, 650);
		Click(800, 650, 10);
		// After three quick clicks and 10 frames, no TapEffect clone is left in the tree.
		Assert.DoesNotContain("TapEffect(Clone)", Host.Tree());
	}

	[Theory]
	[InlineData(280, 390, "MainScene")]	// START
	[InlineData(440, 390, "SaveLoadScene")]	// CONTINUE
	[InlineData(440, 550, "OptionScene")]	// OPTION
	[InlineData(600, 390, "EndlistScene2")]	// ENDLIST
	[InlineData(600, 550, "Ihanashi_ExtraScene")]	// EXTRA
	[InlineData(760, 390, "ChartScene")]	// CHART
	[InlineData(760, 550, "MainScene")]	// EPISODE
	[InlineData(920, 390, "WordScene")]	// TIPS
	public void EachEntryOpensItsScreen(float x, float y, string scene)
	{
		Start("TitleSubScene", 30);
		Click(x, y);
		// Waiting for SceneChangeLock to clear lets ActiveScene reflect the finished transition.
		// START and EPISODE both lead to MainScene.
		WaitFor(() => Loaded(scene) && !Game.SceneChangeLock);
		Assert.Equal(scene, ActiveScene);
	}

	[Theory]
	[InlineData("Ihanashi", "Ihanashi_GalleryScene")]
	[InlineData("", "GalleryScene")]
	public void GalleryTypePicksTheGalleryThatGalleryOpens(string type, string scene)
	{
		Start("TitleSubScene", 30);
		// The private data field of DefFile is read from DEF_ADV so that ADV_SETTING/GalleryType
		// can be set to Ihanashi or to empty. The gallery opened must follow that value.
		var data = (Dictionary<string, Dictionary<string, DefData>>)typeof(DefFile)
			.GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DefinitionManager.DEF_ADV);
		data["ADV_SETTING"]["GalleryType"] = new DefData(type);
		Click(280, 550);	// GALLERY
		WaitFor(() => Loaded(scene) && !Game.SceneChangeLock);
		Assert.Equal(scene, ActiveScene);
	}
}
