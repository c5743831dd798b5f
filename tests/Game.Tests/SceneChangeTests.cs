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

	[Fact]
	public void ReturningWaitsForTheUnloadAndAReturnWithNothingToLoadFreesTheLock()
	{
		Start("TitleScene", 10);
		Game.ChangeScene("TitleSubScene");
		WaitFor(() => !Game.SceneChangeLock);
		bool goneAtEnd = false;
		Game.ReturnScene(null, 0.5f, () => { goneAtEnd = !Loaded("TitleSubScene"); });
		WaitFor(() => !Game.SceneChangeLock);
		// the end comes only once the top scene is gone
		Assert.True(goneAtEnd);
		Assert.Equal("TitleScene", ActiveScene);

		// one scene loaded and no name: nothing to load, and later changes still run
		Game.ReturnScene();
		WaitFor(() => !Game.SceneChangeLock);
		Game.ChangeScene("TitleSubScene");
		WaitFor(() => !Game.SceneChangeLock);
		Assert.Equal("TitleSubScene", ActiveScene);
	}

	[Fact]
	public void AnImmediateToastReplacesTheShownOneAndLeavesASceneChangeRunning()
	{
		Start("TitleScene", 10);
		Game.ShowToast("first");
		Game.ChangeScene("TitleSubScene");
		Game.ShowToast("second", true);
		WaitFor(() => !Game.SceneChangeLock, 300);
		Assert.Equal("TitleSubScene", ActiveScene);
		Assert.Contains("text=\"second\"", Host.Tree());
		Assert.DoesNotContain("text=\"first\"", Host.Tree());
		WaitFor(() => GameObject.Find("Toast") == null, 300);
	}

	[Fact]
	public void ASlicedSpriteWithoutASizeKeepsItsImageSizeAndAChildFollowsItsParentsFade()
	{
		Start("TitleScene", 10);
		SpriteBase sliced = Game.NewSpriteSlice(0, 0, "white");
		Assert.NotEqual(Vector2.zero, sliced.GetComponent<SpriteRenderer>().size);

		// a child with no renderer of its own takes its parent's colour
		SpriteBase parent = Game.NewSprite(0, 0, "white");
		parent.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.25f);
		GameObject child = new GameObject("child");
		child.transform.parent = parent.transform;
		SpriteBase grandchild = Game.NewSprite(0, 0, "white");
		grandchild.transform.parent = child.transform;
		child.AddComponent<FollowFade>();
		Wait(3);
		Assert.False(Logged("NullReferenceException"));
		Assert.Equal(0.25f, grandchild.GetComponent<SpriteRenderer>().color.a);
	}
}
