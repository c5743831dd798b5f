/*
 * Runs labelled sections of the effects01 script. Each check confirms that a special command both
 * changes the screen and is kept in the save slot as a string, so that a save and a load rebuild
 * the same state. Play starts the story at a label and waits for a known message. SaveAndLoad
 * writes slot 3 and reloads it the way the load screen does, and the assertions after it read the
 * rebuilt objects. AdvanceTo and Return then move the script on to the commands that clear each
 * effect.
 */
using UnityEngine;
using Xunit;

/// <summary>Story effects and special commands (script/effects01): effects, zoom and quake, speech bubbles, shogi, movie and ending.</summary>
public class StoryEffectsTests : GameTest
{
	static SaveData.SlotData Slot { get { return SaveData.Slot; } }

	void Play(string label, string text)
	{
		Start("TitleSubScene", 30);
		// Starts effects01 at the label directly; the title only brings the game up.
		MainScene.StartMain("effects01", label);
		WaitFor(() => Loaded("MainScene") && !Game.SceneChangeLock && Message.Contains(text));
		Host.Run(30);
	}

	/// <summary>Saves to slot 3 and loads it back, as the load screen does.</summary>
	void SaveAndLoad(string text)
	{
		SaveData.SaveSlot(3);
		// The load callback restarts MainScene in load mode and passes the slot's FromBadEnd.
		SaveData.LoadSlot(3, () => MainScene.StartMain("", "", true, SaveData.Slot.FromBadEnd, false));
		WaitFor(() => Logged("StartMain effects01  (load)") && Loaded("MainScene") && !Game.SceneChangeLock && Message.Contains(text));
		Host.Run(30);
	}

	static GameObject Find(string path) { return GameObject.Find("MainScene/ROOT/" + path); }

	/// <summary>
	/// Reads a float property of the material on an effect's quad, such as the blur factor.
	/// </summary>
	static float Factor(string effect, string name) { return Find("SCREEN/EFFECT/" + effect).GetComponent<SpriteRenderer>().material.GetFloat(name); }

	[Fact]
	public void EffectsTurnOnAndOffAsTheScriptSaysAndComeBackAfterALoad()
	{
		Play("effects", "エフェクトを全部かけた");
		// Each effect is kept in the slot as a string, and these strings are what the load
		// rebuilds from.
		Assert.Equal("0,2", Slot.Blur);
		Assert.Equal("-1,SEPIA", Slot.GrayScale);
		Assert.Equal("1", Slot.NegaPosi);
		Assert.Equal("-1,4", Slot.Mosaic);
		Assert.Equal("-1,ov_rain", Slot.Overlay);
		Assert.Equal("-1,op,Loop", Slot.MovieEffect);
		SaveAndLoad("エフェクトを全部かけた");
		foreach (string effect in new[] { "Blur", "GrayScale", "NegaPosi", "Mosaic", "Overlay", "MovieEffectPrefab(Clone)/Movie" })
			Assert.NotNull(Find("SCREEN/EFFECT/" + effect));
		Assert.Equal(2, Factor("Blur", "_Factor"));
		Assert.Equal(1, Factor("GrayScale", "_Sepia"));
		// The stored mosaic value 4 shows up as a box size of 32.
		Assert.Equal(32, Factor("Mosaic", "_BoxSize"));
		// the layer puts the quad just in front of that character slot, -1 in front of all
		Assert.Equal(-39, Find("SCREEN/EFFECT/Blur").transform.localPosition.z);
		Assert.Equal(-59, Find("SCREEN/EFFECT/NegaPosi").transform.localPosition.z);
		Assert.Equal(-200, Find("SCREEN/EFFECT/Mosaic").transform.localPosition.z);
		UnityEngine.Video.VideoPlayer movie = Find("SCREEN/EFFECT/MovieEffectPrefab(Clone)").GetComponent<UnityEngine.Video.VideoPlayer>();
		Assert.Equal("op", movie.clip.name);
		// The movie effect comes back playing and looping, as its Loop field asks.
		Assert.True(movie.isPlaying && movie.isLooping);

		AdvanceTo("エフェクトを消した");
		foreach (string effect in new[] { "Blur", "GrayScale", "NegaPosi", "Mosaic", "Overlay", "MovieEffectPrefab(Clone)/Movie" })
			Assert.Null(Find("SCREEN/EFFECT/" + effect));
		// Clearing an effect also empties its slot field, so a later save restores none of them.
		Assert.Equal("", Slot.Blur + Slot.GrayScale + Slot.NegaPosi + Slot.Mosaic + Slot.Overlay + Slot.MovieEffect);
	}

	[Fact]
	public void AStoryBackgroundListedInGallerydefUnlocksThatEntry()
	{
		Play("effects", "エフェクトを全部かけた");
		// Showing cg01a as a story background sets gallery flag 1 only.
		Assert.True(SaveData.GetFlag(FlagType.Gallery, 1));	// cg01a
		Assert.False(SaveData.GetFlag(FlagType.Gallery, 2));
		// the gallery lists it as opened: one of the two files of group 1
		Assert.Equal("cg01a", Assert.Single(GalleryDataManager.GetOpened(1)).path);
	}

	[Fact]
	public void ZoomAndQuakeMoveTheScreenAndComeBackAfterALoad()
	{
		Play("zoom", "拡大して揺らす");
		// The zoom is stored as 150,200,100,10: after the load the screen is scaled by 1.5, moved
		// to (-200,-100) and turned 10 degrees.
		Assert.Equal("150,200,100,10", Slot.ZoomCamera);
		Assert.Equal("8", Slot.QuakeFlag);
		SaveAndLoad("拡大して揺らす");
		Transform screen = Find("SCREEN").transform;
		Assert.Equal(new Vector3(1.5f, 1.5f, 1), screen.localScale);
		Assert.Equal(new Vector3(-200, -100, 0), screen.localPosition);
		Assert.Equal(10, screen.localEulerAngles.z, 3);
		// the quake shakes the whole screen by up to its width
		bool moved = false;
		for (int i = 0; i < 10; i++) {
			// The quake moves the root, not SCREEN, by at most 8 in x and y. At least one of the
			// 10 frames must show an offset.
			Vector3 p = Find("").transform.localPosition;
			Assert.InRange(p.x, -8, 8);
			Assert.InRange(p.y, -8, 8);
			moved |= p != Vector3.zero;
			Wait(1);
		}
		Assert.True(moved);

		Key(KeyCode.Return, 10);
		Assert.Contains("元に戻した", Message);
		Assert.True(screen.localScale.x > 1 && screen.localScale.x < 1.5f);	// zooming back over half a second
		// After the half second the zoom, the offset and the quake are all back at rest, and the
		// quake field is empty.
		Wait(40);
		Assert.Equal(Vector3.one, screen.localScale);
		Assert.Equal(Vector3.zero, screen.localPosition);
		Assert.Equal(Vector3.zero, Find("").transform.localPosition);
		Assert.Equal("", Slot.QuakeFlag);
	}

	[Fact]
	public void SpeechBubbleFullWindowAndSlotItemsFollowTheScriptAndALoad()
	{
		Play("window", "吹き出しで話す");
		SaveAndLoad("吹き出しで話す");
		// The bubble, the slot item and the name text on slot 0 all come back after the load.
		Assert.Equal("0,0,200", Slot.Fukidashi);
		Assert.NotNull(Find("MESSAGE/Message/parent/fukidashiWindow"));
		Assert.NotNull(Find("SCREEN/SLOT/0/item_book"));
		Assert.Contains("SLOT/0/Text(Clone)  @(640,360) text=\"アキ\"", Host.Tree());

		AdvanceTo("全画面の文字枠");
		Assert.Null(Find("MESSAGE/Message/parent/fukidashiWindow"));
		Assert.Equal("ON", Slot.SetWindowFull);
		Assert.Contains("MESSAGE/Message/parent/message/text  @(266,56)", Host.Tree());	// MESSAGE_FULL
		SaveAndLoad("全画面の文字枠");
		Assert.Contains("MESSAGE/Message/parent/message/text  @(266,56)", Host.Tree());
		// In full-window mode the message background shows x00_c01 instead of x00_c00.
		Assert.Equal("x00_c01", Find("MESSAGE/MessageBackGround/x00_c00").GetComponent<SpriteBase>().ImageName);

		AdvanceTo("メニューのボタンを隠した");
		Assert.Contains("MESSAGE/Message/parent/message/text  @(210,456)", Host.Tree());
		Assert.Equal("x00_c00", Find("MESSAGE/MessageBackGround/x00_c00").GetComponent<SpriteBase>().ImageName);
		// Hiding the menu buttons removes the footer.
		Assert.Null(GameObject.Find("MainScene/FOOTER"));
		Key(KeyCode.Return, 30);
		// #CharaClear takes the items and texts off the slots
		Assert.Null(Find("SCREEN/SLOT/0/item_book"));
		Assert.DoesNotContain("SLOT/0/Text(Clone)", Host.Tree());
		Assert.Equal("", Slot.ImgItem[0][0] + Slot.ImgText[0]);
	}

	/// <summary>The piece image on a square of the shogi board ("" for none).</summary>
	static string Koma(int file, int rank)
	{
		Transform board = GameObject.Find("MainScene/Shogi").transform;
		// Maps a square to its marker: file 9..1 becomes index 0..8 and rank 1..9 becomes 0..8, so
		// file 7, rank 6 is shogipos_2_5.
		Vector3 pos = board.Find("shogipos_" + (9 - file) + "_" + (rank - 1)).position;
		foreach (SpriteBase s in board.GetComponentsInChildren<SpriteBase>())
			if (s.ImageName.StartsWith("shogi/koma") && Mathf.Abs(s.transform.position.x - pos.x) < 0.01f && Mathf.Abs(s.transform.position.y - pos.y) < 0.01f) return s.ImageName;
		return "";
	}

	[Fact]
	public void TheShogiBoardShowsTheKifuPlaysItsMovesAndLetsThePlayerChooseOne()
	{
		Play("shogi", "将棋盤。二手目まで進めた。");
		// Board, turn, blink square and zoom are joined with slashes so one comparison checks all
		// four slot fields.
		Assert.Equal("kifu01/2/3,4/1.5,3,4", Slot.ShogiBoard + "/" + Slot.ShogiTurn + "/" + Slot.ShogiBlink + "/" + Slot.ShogiZoom);
		SaveAndLoad("将棋盤。二手目まで進めた。");
		// ▲7六歩 △3四歩 from the start position
		Assert.Equal("shogi/koma_fu", Koma(7, 6));
		Assert.Equal("", Koma(7, 7));
		Assert.Equal("shogi/koma_fu_r", Koma(3, 4));
		Assert.Equal("shogi/koma_hi", Koma(2, 8));
		Assert.Equal(1.5f, GameObject.Find("MainScene/Shogi").transform.localScale.x);
		string tree = Host.Tree();
		Assert.Contains("MainScene/Shogi/shogi/waku_base", tree);	// the blink on 3四
		Assert.Contains("MainScene/ShogiMask/New Game Object/te_2", tree);

		Key(KeyCode.Return, 30);
		// The next line makes the script wait for a choice of move.
		Assert.Equal(MainScene.State.Select, Main.state);
		Assert.Null(GameObject.Find("MainScene/Shogi/shogi/waku_base"));
		Assert.Contains("shogisel_off/Text(Clone)  @(317,526) text=\"▲2六歩\"", Host.Tree());
		Assert.Contains("shogisel_off/Text(Clone)  @(587,526) text=\"▲6六歩\"", Host.Tree());
		// a click shows where the move goes, Submit on the focused move plays it
		Click(630, 540, 30);
		Assert.Equal(MainScene.State.Select, Main.state);
		Assert.Contains("MainScene/shogi/waku_select  @(570,260)", Host.Tree());	// 6六
		Key(KeyCode.Return, 90);
		Assert.Contains("▲6六歩と指した。", Message);
		// After the chosen move the slot's turn field reads 3_2.
		Assert.Equal("3_2", Slot.ShogiTurn);
		Assert.Equal("shogi/koma_fu", Koma(6, 6));
		Assert.Equal("", Koma(6, 7));
		Assert.Equal("shogi/koma_fu", Koma(7, 6));
		Assert.Contains("MainScene/ShogiMask/New Game Object/te_3", Host.Tree());
		Assert.DoesNotContain("shogisel_off", Host.Tree());

		Key(KeyCode.Return, 30);	// #Shogi() takes the board away
		Assert.Null(GameObject.Find("MainScene/Shogi"));
		Assert.Null(GameObject.Find("MainScene/ShogiMask"));
		Assert.Equal("", Slot.ShogiBoard + Slot.ShogiTurn);
	}

	[Fact]
	public void AMovieEndsByCancelThenTheEndingRollsAndReturnsToTheStory()
	{
		Start("TitleSubScene", 30);
		MainScene.StartMain("effects01", "movie");
		WaitFor(() => GameObject.Find("VideoPlayer") != null);
		Wait(36);	// Cancel is taken half a second in; the clip lasts a second
		Key(KeyCode.X, 3);
		Assert.Null(GameObject.Find("VideoPlayer"));
		WaitFor(() => Message.Contains("ムービーを見た。"), 60);
		// The menu is not shown while the movie's message is up.
		Assert.Null(GameObject.Find("MainScene/MENU"));

		Key(KeyCode.Return);
		WaitFor(() => Loaded("EndingScene") && !Game.SceneChangeLock);
		// MainScene stays in the Wait state while the ending plays over it, and resumes when the
		// ending closes.
		Assert.Equal(MainScene.State.Wait, Main.state);
		WaitFor(() => !Loaded("EndingScene") && Message.Contains("エンディングから戻った。"), 600);
		Assert.Equal("MainScene", ActiveScene);

		Key(KeyCode.Return);	// #Credit()
		WaitFor(() => Loaded("CreditScene"));
		Assert.Equal(2, SaveData.GetLabel("movie"));
	}

	[Fact]
	public void TheSingleMoviePlayerPlaysItsClipAndEndsWhenTheClipEnds()
	{
		Start("TitleSubScene", 30);
		bool ended = false;
		GameObject video = VideoPlayer.PlayVideo("op", () => ended = true);
		Assert.Null(VideoPlayer.PlayVideo("op"));	// one at a time
		Wait(2);
		Assert.Equal("op", video.GetComponent<UnityEngine.Video.VideoPlayer>().clip.name);
		WaitFor(() => ended, 120);	// the clip lasts a second
		Wait(2);
		// Once the clip ends, the callback runs and the player object is gone, after which a new
		// video can start.
		Assert.Null(GameObject.Find("VideoPlayer"));
		Assert.NotNull(VideoPlayer.PlayVideo("op"));
	}
}
