using UnityEngine;
using Xunit;

/// <summary>The rules every screen rests on: definition files and scene changes.</summary>
public class SceneChangeTests : GameTest
{
	[Fact]
	public void DefinitionFilesReadSectionsCommentsSpacesAndFlagOverrides()
	{
		Start("TitleScene");
		// "title = 1      // タイトル画面": spaces go, the comment is cut
		Assert.Equal(1, GameInitialize.DEFINITION.BGM.title);
		Assert.Equal("logo_company,logo_brand", GameInitialize.DEFINITION.LOGO.logo);
		// readONOFF: "ON" is true; an absent key gives its default
		Assert.True(GameInitialize.DEFINITION.ADV_SETTING.Chart);
		Assert.True(GameInitialize.DEFINITION.ADV_SETTING.GalleryCG);
		Assert.False(new DefFile("def/none").readString("TITLE", "logo", out string none));

		// "default%flag=value": the first override whose global flag is on wins
		var data = new DefData("bg01%12=bg02%13=bg03");
		data.SetData("%12=bg04");
		data.SetData("x%zz=bad");
		Assert.Equal("x", data.Value);
		SaveData.SetFlag(FlagType.Global, 13, true);
		Assert.Equal("bg03", data.Value);
		SaveData.SetFlag(FlagType.Global, 12, true);
		Assert.Equal("bg04", data.Value);
	}

	static GameObject Root(string scene) { return Game.FindRootObject(scene); }

	[Fact]
	public void AdditiveHidesTheOldSceneAndReturnBringsItBack()
	{
		Start("TitleScene", 10);
		Game.ChangeScene("TitleSubScene");
		WaitFor(() => !Game.SceneChangeLock);
		Assert.Equal("TitleSubScene", ActiveScene);
		Assert.Equal(10, Game.Layer);
		Assert.False(Root("TitleScene").activeSelf);

		Game.ReturnScene();
		WaitFor(() => !Game.SceneChangeLock);
		Assert.Equal("TitleScene", ActiveScene);
		Assert.Equal(0, Game.Layer);
		Assert.True(Root("TitleScene").activeSelf);
		Assert.False(Loaded("TitleSubScene"));
	}

	[Fact]
	public void OverlayKeepsTheOldSceneShownWithItsKeysOff()
	{
		Start("TitleScene", 10);
		Game.ChangeScene("TitleSubScene", Game.SceneMode.Overlay);
		WaitFor(() => !Game.SceneChangeLock);
		Assert.True(Root("TitleScene").activeSelf);
		Assert.False(Root("TitleScene").GetComponent<SceneBase>().key.Enabled);
		Assert.Equal(10, Game.Layer);
		// a change asked for while one runs is dropped
		Game.ChangeScene("TitleScene");
		Game.ChangeScene("TitleSubScene");
		WaitFor(() => !Game.SceneChangeLock);
		Assert.Equal(20, Game.Layer);
		Assert.True(Logged("SceneChangeLock"));
	}

	[Fact]
	public void ReplaceSwapsTheTopSceneAndSingleClearsTheHistory()
	{
		Start("TitleScene", 10);
		Game.ChangeScene("TitleSubScene");
		WaitFor(() => !Game.SceneChangeLock);
		Game.ChangeScene("TitleScene", Game.SceneMode.Replace);
		WaitFor(() => !Game.SceneChangeLock);
		Assert.False(Loaded("TitleSubScene"));
		Assert.Equal(10, Game.Layer);

		Game.ChangeScene("TitleSubScene", Game.SceneMode.Single);
		WaitFor(() => !Game.SceneChangeLock);
		Assert.Equal(0, Game.Layer);
		Assert.False(Loaded("TitleScene"));
		// with one scene left, returning loads the named scene instead
		Game.ReturnScene("TitleScene");
		WaitFor(() => !Game.SceneChangeLock);
		Assert.Equal("TitleScene", ActiveScene);
	}
}
