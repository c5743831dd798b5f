using UnityEngine;
using Xunit;

/// <summary>Boot: the first scene, the logos, the title screen and its licence check.</summary>
public class BootTests : GameTest
{
	[Fact]
	public void BootShowsEachLogoWithItsVoiceThenOpensTheTitle()
	{
		Start("DownloadScene");
		WaitFor(() => Host.Tree().Contains("SplashScene/logo_company"));
		WaitFor(() => Host.Tree().Contains("SplashScene/logo_brand"));
		WaitFor(() => Loaded("TitleScene"));
		WaitFor(() => !Game.SceneChangeLock);
		Assert.Equal("TitleScene", ActiveScene);
		Assert.Contains("VoiceSource1:v_logo01", AudioSource.PlayLog);
		Assert.Contains("VoiceSource1:v_logo02", AudioSource.PlayLog);
		// the title screen is built from the TITLE settings and plays the title BGM
		string tree = Host.Tree();
		Assert.Contains("TitleScene/title_logo", tree);
		Assert.Contains("TitleScene/sh_ti_bg_off", tree);
		Assert.Contains("TitleScene/title_view/Particle_Dust", tree);
		Assert.Contains("BGMSource:bgm01", AudioSource.PlayLog);
		Assert.True(Logged("PriritecLibNewsView.NewsViewOn"));
	}

	[Fact]
	public void ReturnSkipsTheCurrentLogo()
	{
		Start("DownloadScene");
		WaitFor(() => Host.Tree().Contains("SplashScene/logo_company"));
		Wait(40);
		Key(KeyCode.Return);
		// unskipped, a logo holds for over three seconds
		WaitFor(() => Host.Tree().Contains("SplashScene/logo_brand"), 30);
	}

	[Fact]
	public void TheRefusedLicenceCheckReopensTheTitle()
	{
		Start("TitleScene", 30);
		Key(KeyCode.Return);
		WaitFor(() => !Game.SceneChangeLock);
		Assert.True(Logged("SceneHistoryCount=0"));
		// a second title screen opened over the first, nothing else
		Assert.Equal("TitleScene", ActiveScene);
		Assert.Equal(10, Game.Layer);
		Assert.False(Loaded("TitleSubScene"));
	}

	[Fact]
	public void AClickShowsTheTapEffectThere()
	{
		Start("TitleScene", 30);
		Host.Click(100, 200);
		Host.Run(3);
		Assert.Contains("TapEffect(Clone)/logo_large  @(100,200)", Host.Tree());
	}
}
