/*
 * Checks both gallery screens and the music player. The tests write gallery flags into the common
 * save, start a scene, drive it with keys, and read the tree, the audio log and MusicPlayer's
 * button images. Unlock resets the host before it writes, so it must run before Start, since the
 * flags reach the screens only through the saved common file. The later tests call
 * GalleryDataManager directly to check how groups count and open their files by flag, and how
 * showing an image sets the flag of the rows that match it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The CG gallery (Ihanashi_GalleryScene), its movies, the tabbed gallery (GalleryScene) and its music player.</summary>
public class GalleryTests : GameTest
{
	// def/gallerydef: group 1 = cg01a, cg01b (flags 1, 2); 2 = cg02, cg02b (3, 7); 3 = movie op (id 4, opened by 7,
	// which showing cg02b sets); 4 = cg03 (5); 5 = cg04 (6).
	// The grid is 2x2 (GALLERY in def_ui); def/mediadef lists music01..03, two seconds each.

	// Gallery flags are kept in the common save, which is read at start.
	static void Unlock(params int[] flags)
	{
		// Resets the host first, clearing earlier state, so the saved flags are exactly the ones
		// given.
		Host.Reset();
		foreach (int f in flags) SaveData.SetFlag(FlagType.Gallery, f);
		SaveData.SaveCommon();
	}

	static string Tree { get { return Host.Tree(); } }

	// the grid's first key press shows the cursor on the first entry
	static void OpenGroup(params KeyCode[] moves)
	{
		// Down only brings up the cursor on the first entry. Each further key in moves steps from
		// there, and Return opens the group under the cursor.
		Host.Key(KeyCode.DownArrow);
		foreach (KeyCode k in moves) Host.Key(k);
		Host.Run(10);
		Host.Key(KeyCode.Return);
		Host.Run(5);
	}

	[Fact]
	public void AnUnlockedGroupShowsItsImagesInTurnAndCancelCloses()
	{
		Unlock(1, 2);
		Start("Ihanashi_GalleryScene", 30);
		string tree = Tree;
		Assert.Contains("Ihanashi_GalleryScene/gallery_1/cg01_s", tree);
		Assert.Contains("Ihanashi_GalleryScene/gallery_1/c10_d", tree);		// two files opened
		Assert.Contains("Ihanashi_GalleryScene/gallery_2/c10", tree);		// locked
		Assert.DoesNotContain("gallery_2/cg02_s", tree);

		// Opens group 1, whose two files are unlocked; cg01a shows centred on the screen.
		OpenGroup();
		Assert.Contains("Ihanashi_GalleryScene/cg01a  @(640,360)", Tree);
		Key(KeyCode.Return, 30);
		Assert.Contains("Ihanashi_GalleryScene/cg01b", Tree);
		Assert.DoesNotContain("cg01a", Tree);
		Key(KeyCode.Return, 30);
		// Return on the last image closes the viewer, and the next Return starts the group again
		// from cg01a.
		Assert.DoesNotContain("cg01b", Tree);

		Key(KeyCode.Return, 30);
		Assert.Contains("Ihanashi_GalleryScene/cg01a", Tree);
		// Cancel closes the viewer from any image but keeps the gallery open.
		Key(KeyCode.X, 30);
		Assert.DoesNotContain("cg01a", Tree);
		Assert.Equal("Ihanashi_GalleryScene", ActiveScene);

		// Back, started by name: the extras menu opens
		Key(KeyCode.X, 5);
		// Cancel on the grid leaves the gallery; started by name it has no caller, so the extras
		// menu loads.
		WaitFor(() => Loaded("Ihanashi_ExtraScene") && !Game.SceneChangeLock);
		Assert.False(Loaded("Ihanashi_GalleryScene"));
	}

	[Fact]
	public void AMovieEntryPlaysToItsEndOrUntilCancel()
	{
		// Only flag 7 is set. One Down moves from group 1 to group 3, the movie, on the 2x2 grid.
		Unlock(7);
		Start("Ihanashi_GalleryScene", 30);
		GameObject scene = Game.FindRootObject("Ihanashi_GalleryScene");
		OpenGroup(KeyCode.DownArrow);
		Assert.True(Logged("PlayVideo(op)"));
		// The gallery root is deactivated while the video plays and reactivated when it ends.
		Assert.False(scene.activeSelf);
		Assert.Contains("VideoPlayer  @(640,360)", Tree);
		// the blank movie lasts one second
		Wait(50);
		Assert.False(scene.activeSelf);
		WaitFor(() => scene.activeSelf, 30);
		Wait(2);
		Assert.DoesNotContain("VideoPlayer", Tree);

		Wait(30);
		// Plays the movie again; this time Cancel stops it before the clip ends and brings the
		// gallery back at once.
		Key(KeyCode.Return, 5);
		Assert.False(scene.activeSelf);
		Wait(35);
		Key(KeyCode.X, 2);
		Assert.True(scene.activeSelf);
		Assert.Equal("Ihanashi_GalleryScene", ActiveScene);
	}

	static MusicPlayer Music { get { return Object.FindObjectOfType<MusicPlayer>(); } }
	/// <summary>
	/// The AudioSource on GalleryScene's root, which plays the music tracks.
	/// </summary>
	static AudioSource Player { get { return Game.FindRootObject("GalleryScene").GetComponent<AudioSource>(); } }

	// GalleryScene opens on the GALLERY tab; Down goes to MUSIC, Return focuses the first track
	void OpenMusic()
	{
		Start("GalleryScene", 30);
		Key(KeyCode.DownArrow, 10);
		Key(KeyCode.Return, 10);
	}

	[Fact]
	public void TheGalleryTabPagesThroughTheEntries()
	{
		Unlock(1, 6);
		Start("GalleryScene", 30);
		// With only groups 1 and 5 unlocked, every group is still listed: four cells a page, so
		// five groups make two pages.
		Assert.Contains("CONTENT/GALLERY/TextMesh(Clone)  @(780,660) text=\"1/2\"", Tree);
		var cells = Game.FindRootObject("GalleryScene").GetComponentsInChildren<MenuContentElementGallery>();
		Assert.Equal(new[] { 1, 2, 3, 4 }, System.Array.ConvertAll(cells, c => c.Number));
		// The first Return enters the grid and the second opens group 1 on cg01a.
		Key(KeyCode.Return, 10);
		Key(KeyCode.Return, 10);
		Assert.Contains("GalleryScene/cg01a", Tree);
		Key(KeyCode.Return, 30);
		Assert.DoesNotContain("cg01", Tree);

		// R1: the second page holds group 5 alone
		Key(KeyCode.S, 10);
		Assert.Contains("text=\"2/2\"", Tree);
		cells = Game.FindRootObject("GalleryScene").GetComponentsInChildren<MenuContentElementGallery>();
		Assert.Single(cells);
		// Cell numbers are group ids, so the second page's only cell is group 5.
		Assert.Equal(5, cells[0].Number);
	}

	[Fact]
	public void TheMusicTabPlaysATrackMovesToTheNextAndSwitchesTheMode()
	{
		OpenMusic();
		// The track list shows every track from mediadef, including the third.
		Assert.Contains("text=\"Track Three\"", Tree);
		Key(KeyCode.Return, 30);
		Assert.Contains("GalleryScene:music01", AudioSource.PlayLog);
		Assert.True(Player.isPlaying);
		// Playing music unlocks trophy 5; the line after it is only checked as logged.
		Assert.True(Logged("UnlockTrophy(5)"));
		Assert.True(Logged("Steam初期化まだ"));
		Assert.Contains("MusicPlayer/TextMesh(Clone)  @(350,290) text=\"Track One\"", Tree);
		// The length of music01, two seconds.
		Assert.Contains("text=\"0:02\"", Tree);
		// While a track plays, the play button shows the pause image.
		Assert.Equal("mpbt_pause_on", Music.PlayButton.NormalImageName);

		// R1 moves on to the next track.
		Key(KeyCode.S, 10);
		Assert.Equal("music02", Player.clip.name);
		Assert.Contains("text=\"Track Two\"", Tree);

		// C: normal -> shuffle -> repeat -> normal
		Key(KeyCode.C, 5);
		Assert.Equal("mpbt_on", Music.ShuffleButton.NormalImageName);
		Key(KeyCode.C, 5);
		Assert.Equal("mpbt_off", Music.ShuffleButton.NormalImageName);
		Assert.Equal("mpbt_on", Music.RepeatButton.NormalImageName);
		Key(KeyCode.C, 5);
		Assert.Equal("mpbt_off", Music.RepeatButton.NormalImageName);
	}

	[Fact]
	public void ReturnPausesZStopsAndHeldArrowsMoveThroughTheTrack()
	{
		OpenMusic();
		Key(KeyCode.Return, 20);
		Key(KeyCode.Return, 5);
		// The second Return pauses, and the time stays where it was through the wait.
		float paused = Player.time;
		Assert.False(Player.isPlaying);
		Assert.Equal("mpbt_Play_on", Music.PlayButton.NormalImageName);
		Wait(20);
		Assert.Equal(paused, Player.time);
		Key(KeyCode.Return, 5);
		Assert.True(Player.isPlaying);
		Assert.True(Player.time > paused);

		// held Right runs 20 times as fast, muted; the seek bar follows
		float before = Player.time;
		// Held Right fast-forwards: over 3 frames the time moves by 0.6 to 1 second, with the
		// volume at 0.
		Host.KeyDown(KeyCode.RightArrow);
		Wait(3);
		Assert.Equal(0f, Player.volume);
		Assert.InRange(Player.time - before, 0.6f, 1f);
		// Expected seek-pointer x: the bar spans -210 to 210 over the two-second track, so at 1 s
		// it is -210 + 420 * 1 / 2 = 0. The pointer may lag that by up to 5.
		float pointer = -210 + 420 * Player.time / 2;
		Assert.InRange(Music.seek_pointer.transform.localPosition.x, pointer - 5, pointer);
		Host.KeyUp(KeyCode.RightArrow);
		// Held Left rewinds to the start and stops there, still muted.
		Host.KeyDown(KeyCode.LeftArrow);
		Wait(10);
		Assert.InRange(Player.time, 0f, 0.02f);
		Assert.Equal(0f, Player.volume);
		Host.KeyUp(KeyCode.LeftArrow);
		Wait(5);
		// Releasing the key restores the saved BGM volume.
		Assert.Equal(SaveData.Common.BgmVolume, Player.volume);

		// Z stops playback and puts the time back to 0:00.
		Key(KeyCode.Z, 5);
		Assert.False(Player.isPlaying);
		Assert.Contains("text=\"0:00\"", Tree);
		// Z again plays the focused track
		Key(KeyCode.Z, 5);
		Assert.True(Player.isPlaying);
	}

	[Fact]
	public void AnEndedTrackMovesOnOrRepeatsByModeAndPreviousWraps()
	{
		OpenMusic();
		Key(KeyCode.Return, 5);
		// In normal mode an ended track gives way to the next one, music02.
		WaitFor(() => Player.clip.name == "music02", 150);
		Assert.True(Player.isPlaying);

		// From normal, two presses pass through shuffle to reach repeat.
		Key(KeyCode.C, 2);
		Key(KeyCode.C, 2);	// repeat
		int plays = AudioSource.PlayLog.FindAll(l => l == "GalleryScene:music02").Count;
		// In repeat mode music02 plays again when it ends: one more play is logged, and the clip
		// is still music02.
		WaitFor(() => AudioSource.PlayLog.FindAll(l => l == "GalleryScene:music02").Count > plays, 150);
		Assert.Equal("music02", Player.clip.name);

		Key(KeyCode.C, 2);	// normal
		// Back in normal mode, two L1 presses from music02 go to music01 and then wrap to music03.
		Key(KeyCode.A, 5);
		Key(KeyCode.A, 5);
		Assert.Equal("music03", Player.clip.name);
	}

	[Fact]
	public void ShuffleOnAnEmptyListDoesNothingAndTakesTracksAddedLater()
	{
		Start("GalleryScene", 30);
		CustomMenuSceneBase scene = Game.FindRootObject("GalleryScene").GetComponent<CustomMenuSceneBase>();
		// A bare player tied to the gallery scene with no track data, to check the empty list.
		MusicPlayer music = new GameObject("P").AddComponent<MusicPlayer>();
		music.Create(scene, 10);
		music.Shuffle();
		music.PlayNext();
		music.PlayBefore();
		// Shuffle, next and previous on an empty list all return without playing, and
		// LastMusicData stays null.
		Assert.Null(music.LastMusicData);
		music.AddMusicData(new MusicData("Track One", "music01"));
		// Once one track is added, next plays it.
		music.PlayNext();
		Assert.Equal("Track One", music.LastMusicData.Title);

		// MusicPlayer_old gets the same check, using previous for the added track.
		MusicPlayer_old old = new GameObject("O").AddComponent<MusicPlayer_old>();
		old.Create(scene, 10);
		old.Shuffle();
		old.PlayNext();
		old.PlayBefore();
		Assert.Null(old.LastMusicData);
		old.AddMusicData(new MusicData("Track One", "music01"));
		old.PlayBefore();
		Assert.Equal("Track One", old.LastMusicData.Title);
	}

	[Fact]
	public void GroupsTakeTheFirstRowsThumbAndOpenByTheirFlags()
	{
		Unlock(2, 7);
		Start("Ihanashi_GalleryScene", 2);
		// gallerydef has five groups. Group 6 does not exist, so its data is null and its count
		// lookup returns false.
		Assert.Equal(5, GalleryDataManager.GetGalleryMaxNumber());
		// A group takes its thumb from its first row.
		Assert.Equal("cg01_s", GalleryDataManager.GetGalleryData(1).thumb);
		Assert.Null(GalleryDataManager.GetGalleryData(6));

		int count, opened;
		// Group 1 has two files. With only flag 2 set, one of them is opened: cg01b.
		Assert.True(GalleryDataManager.GetGalleryCount(1, out count, out opened));
		Assert.Equal(2, count);
		Assert.Equal(1, opened);
		List<GalleryFileData> files = GalleryDataManager.GetOpened(1);
		Assert.Equal("cg01b", Assert.Single(files).path);
		Assert.False(GalleryDataManager.GetGalleryCount(6, out count, out opened));

		// the type: a movie where a movie bundle of that name loads
		Assert.Equal(GalleryType.Movie, Assert.Single(GalleryDataManager.GetOpened(3)).type);
		Assert.Equal(GalleryType.Image, files[0].type);
	}

	[Fact]
	public void ShowingAnImageOpensTheImageRowsOfThatPathOnly()
	{
		Start("Ihanashi_GalleryScene", 2);
		// Only image rows whose path matches are opened. cg02 sets flag 3; op is a movie row and
		// sets nothing; CG03 differs in case from cg03 and leaves flag 5 unset.
		GalleryDataManager.OpenGalleryByImage("cg02");
		GalleryDataManager.OpenGalleryByImage("op");
		GalleryDataManager.OpenGalleryByImage("CG03");
		Assert.True(SaveData.GetFlag(FlagType.Gallery, 3));
		Assert.False(SaveData.GetFlag(FlagType.Gallery, 4));
		Assert.False(SaveData.GetFlag(FlagType.Gallery, 5));
		Assert.Equal("cg02", Assert.Single(GalleryDataManager.GetOpened(2)).path);

		// an entry whose open flag differs from its id opens by its open flag
		GalleryDataManager.GetGalleryData(4).AddData(8, GalleryType.Image, "cg03b", 9);
		GalleryDataManager.OpenGalleryByImage("cg03b");
		// Showing the image sets the open flag 9, not the id 8, and GetOpened then reports the
		// row.
		Assert.True(SaveData.GetFlag(FlagType.Gallery, 9));
		Assert.False(SaveData.GetFlag(FlagType.Gallery, 8));
		Assert.Equal("cg03b", Assert.Single(GalleryDataManager.GetOpened(4)).path);
	}
}
