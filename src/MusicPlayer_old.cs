/*
 * Self-contained music player with its own AudioSource and playlist. It draws a title, a seek bar
 * with time labels, and play, previous, next, shuffle and repeat buttons. Create builds the
 * display and adds the AudioSource, and it must run before Update, which reads that source each
 * frame. Every play request ends in Play(MusicData, force): it stops the game's BGM, then loads
 * the clip and restarts from zero, or toggles pause when the same track is asked for again. Each
 * frame, Update moves to the next track when one finishes in normal status, applies fast-forward
 * or rewind, and moves the seek pointer. The status and the mutually exclusive repeat and shuffle
 * flags drive the volume and the button images.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// 音楽プレイヤー本体
/// </summary>
public class MusicPlayer_old : MonoBehaviour
{

    private TextMesh TitleText;

    //BGM再生プレイヤー
    private AudioSource player;
    //リピートモードのオンオフ
    private bool modeRepeat;
    //シャッフルモードのオンオフ
    private bool modeShuffle;

    //現在のプレイヤーのステータス
    private PlayStatus status;
    //最後に再生した音楽データ
    private MusicData lastMusicData;
    public MusicData LastMusicData { get { return lastMusicData; } }

    //再生を開始したら呼び出す
    public System.Action OnPlay;

    //シークバー
    public GameObject seek;
    //シークバーポインタ
    public SpriteBase seek_pointer;
    //再生中の時刻
    private TextMesh playingTimeText;
    //再生クリップの全体の長さ
    private TextMesh clipLengthText;


    public Button PlayButton;
    public Button NextButton;
    public Button BeforeButton;
    public Button ShuffleButton;
    public Button RepeatButton;

    public SpriteBase ShuffleImage;
    public SpriteBase RepeatImage;

    /// <summary>
    /// Holds player.isPlaying as of the previous frame. Update compares it with the current value
    /// to catch the frame in which a track stops.
    /// </summary>
    private bool isPlaying_old = false;

    /// <summary>
    /// 音楽プレイヤー生成
    /// </summary>
    public void Create(CustomMenuSceneBase parentScene, int priority)
    {
        TitleText = Game.CreateText(-220, 70, "", Color.white, TextAnchor.MiddleLeft, 56, priority, transform);

        CreateSeek(priority);

        CreateButtons(priority);

        // The source is added to the parent scene's object rather than this one, given the saved
        // BGM volume, and sent to the BGM source's mixer group.
        player = parentScene.gameObject.AddComponent<AudioSource>();
        player.volume = SaveData.Common.BgmVolume;
        player.outputAudioMixerGroup = SoundController.GetBGMSource().outputAudioMixerGroup;
    }


    /// <summary>
    /// シークバー生成
    /// </summary>
    private void CreateSeek(int priority)
    {
        seek = Game.NewGameObject();
        seek.transform.SetParent(transform);
        seek.transform.localScale = Vector3.one;
        seek.transform.localPosition = new Vector3(0, 5);

        //シークバー背景
        var seekBg = Game.NewSpriteSlice(0, 0, "white", priority, new Vector2(420, 9.333333f), null, SpriteDrawMode.Sliced);

        seekBg.transform.SetParent(seek.transform);
        seekBg.transform.localPosition = new Vector3(0, 0, seekBg.transform.localPosition.z);
        seekBg.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);

        // A full-width white bar that shows only where the mask overlaps it, which turns it into a
        // fill running up to the pointer.
        var seekBar = Game.NewSpriteSlice(0, 0, "white", priority + 1, new Vector2(420, 9.333333f), null, SpriteDrawMode.Sliced);

        seekBar.transform.SetParent(seek.transform);
        seekBar.transform.localPosition = new Vector3(0, 0, seekBar.transform.localPosition.z);
        seekBar.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

        seek_pointer = Game.NewSprite(0, 0, "q01", priority + 2);
        seek_pointer.transform.SetParent(seek.transform);
        seek_pointer.transform.localPosition = new Vector3(-420 * 0.5f, 0, seek_pointer.transform.localPosition.z);
        //seekBarに重なる範囲にmaskをつける
        var mask = Game.NewGameObject().AddComponent<SpriteMask>();

        var tex = Game.LoadImage("white", true);
        // The pivot at (1, 0.5) puts the mask's right edge on its position. Parented to the
        // pointer, it reaches leftward, so the white bar shows from its left end up to the
        // pointer.
        mask.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(1f, 0.5f));

        mask.transform.SetParent(seek_pointer.transform);
        mask.transform.localPosition = new Vector3(0, 0, mask.transform.localPosition.z);
        mask.transform.localScale = MyResolutionSystem.Conversion(new Vector3(420f / tex.width, 1, 1));



        // The time labels sit under the two ends of the 420-wide bar, at x = -210 and x = 210,
        // with y = -7 / 0.3, about -23.3.
        playingTimeText = Game.CreateText(-420 * 0.5f, -7 / 0.3f, "", Color.white, TextAnchor.MiddleCenter, 36, priority, seek.transform);
        playingTimeText.text = ConvertTime(0);

        clipLengthText = Game.CreateText(420 * 0.5f, -7 / 0.3f, "", Color.white, TextAnchor.MiddleCenter, 36, priority, seek.transform);
        clipLengthText.text = ConvertTime(0);
    }

    /// <summary>
    /// 再生・再生リスト移動ボタン生成
    /// </summary>
    private void CreateButtons(int priority)
    {
        var buttonObj = Game.NewGameObject();
        buttonObj.transform.SetParent(transform);

        buttonObj.transform.localScale = Vector3.one;
        buttonObj.transform.localPosition = new Vector3(0, -95);

        PlayButton = Game.NewButton_ByCenterXY(0, 0, "mpbt_Play_on", priority: priority, enableAutoPressedSound: true, sePressedOverride_seNumber: 32);
        PlayButton.transform.SetParent(buttonObj.transform);
        PlayButton.transform.localPosition = new Vector3(0, 0, PlayButton.transform.localPosition.z);
        PlayButton.SetPressedImage("mpbt_Play_off");
        PlayButton.OnClicked = OnPlayButtonClick;

        NextButton = Game.NewButton_ByCenterXY(0, 0, "mpbt_faw_off", priority: priority, enableAutoPressedSound: true, sePressedOverride_seNumber: 32);
        NextButton.transform.SetParent(buttonObj.transform);
        // Button offsets are divided by 0.3 and halved: 59 / 0.3 * 0.5 is about 98.3 for next and
        // previous, and 111 / 0.3 * 0.5 is 185 for shuffle and repeat.
        NextButton.transform.localPosition = new Vector3(59f / 0.3f * 0.5f, 0, NextButton.transform.localPosition.z);
        NextButton.SetPressedImage("mpbt_faw_on");
        NextButton.OnClicked = () =>
        {
            PlayNext();
        };

        BeforeButton = Game.NewButton_ByCenterXY(0, 0, "mpbt_res_off", priority: priority, enableAutoPressedSound: true, sePressedOverride_seNumber: 32);
        BeforeButton.transform.SetParent(buttonObj.transform);
        BeforeButton.transform.localPosition = new Vector3(-59f / 0.3f * 0.5f, 0, BeforeButton.transform.localPosition.z);
        BeforeButton.SetPressedImage("mpbt_res_on");
        BeforeButton.OnClicked = () =>
        {
            PlayBefore();
        };

        ShuffleButton = Game.NewButton_ByCenterXY(0, 0, "mpbt_off", priority: priority, enableAutoPressedSound: true, sePressedOverride_seNumber: 32);
        ShuffleButton.transform.SetParent(buttonObj.transform);
        ShuffleButton.transform.localPosition = new Vector3(-111f / 0.3f * 0.5f, 0, ShuffleButton.transform.localPosition.z);
        ShuffleButton.OnClicked = Shuffle;

        // The shuffle and repeat icons sit on their buttons. UpdatePlayButtonImage swaps each
        // button's base image between mpbt_on and mpbt_off to show the mode.
        ShuffleImage = Game.NewSprite_ByCenterXY(0, 0, "mpbt_shuffle", priority + 1);
        ShuffleImage.transform.SetParent(ShuffleButton.transform);
        ShuffleImage.transform.localPosition = new Vector3(0, 0, ShuffleImage.transform.localPosition.z);

        RepeatButton = Game.NewButton_ByCenterXY(0, 0, "mpbt_off", priority: priority, enableAutoPressedSound: true, sePressedOverride_seNumber: 32);
        RepeatButton.transform.SetParent(buttonObj.transform);
        RepeatButton.transform.localPosition = new Vector3(111f / 0.3f * 0.5f, 0, RepeatButton.transform.localPosition.z);
        RepeatButton.OnClicked = Repeat;

        RepeatImage = Game.NewSprite_ByCenterXY(0, 0, "mpbt_repeat", priority + 1);
        RepeatImage.transform.SetParent(RepeatButton.transform);
        RepeatImage.transform.localPosition = new Vector3(0, 0, RepeatImage.transform.localPosition.z);
    }

    private void UpdateSeek()
    {
        if (player.clip != null)
        {
            // The pointer moves linearly from -210 to 210 with the played fraction. At 30 seconds
            // into a 120-second clip, rate is 0.25 and x = -210 + 105 = -105.
            var rate = player.time / player.clip.length;
            seek_pointer.transform.localPosition = new Vector3(-(420 * 0.5f) + 420 * rate, 0, seek_pointer.transform.localPosition.z);

            playingTimeText.text = ConvertTime(player.time);
        }
        else
        {
            //シーク情報なし
            seek_pointer.transform.localPosition = new Vector3(-(420 * 0.5f), 0, seek_pointer.transform.localPosition.z);
            playingTimeText.text = ConvertTime(0);
        }
    }

    /// <summary>
    /// x:xx形式に変換
    /// </summary>
    private string ConvertTime(float time)
    {
        int minute = 0;

        // Time is rounded to whole seconds and minutes are counted by repeated subtraction.
        // Seconds are padded to two digits and minutes are not: 125.6 becomes 126, then 2:06, and
        // 600 becomes 10:00.
        int sec = Mathf.RoundToInt(time);
        while (sec >= 60)
        {
            minute += 1;
            sec -= 60;
        }

        return minute + ":" + sec.ToString("D2");
    }


    /// <summary>
    /// 再生リストに追加
    /// </summary>
    public void AddMusicData(MusicData musicData)
    {
        // The same MusicData may be added twice. PlayNext and PlayBefore find the current track
        // with IndexOf, which returns the first copy.
        MusicList.Add(musicData);
        // A track added while shuffling joins the end of the shuffle order.
        if (modeShuffle) shuffleIndex.Add(MusicList.Count - 1);
    }

    /// <summary>
    /// 再生
    /// </summary>
    public void Play()
    {
        // Replaying the last track takes the same-track branch of Play(MusicData, force), so this
        // toggles pause. Before any track has played, it only stops the game's BGM.
        Play(lastMusicData);
    }

    /// <summary>
    /// 指定したナンバーの曲を再生
    /// </summary>
    public void Play(int index)
    {
        // Negative and out-of-range indices are ignored. PlayNext and PlayBefore rely on this when
        // the playlist or shuffle order is empty.
        if (index < 0)
        {
            return;
        }

        if (index < MusicList.Count)
        {
            var musicData = MusicList[index];
            Play(musicData);
        }
    }

    /// <summary>
    /// 指定した音楽データを再生。再生済みの場合はポーズ・再開
    /// </summary>
    public void Play(MusicData musicData, bool force = false)
    {
        // The game's BGM is stopped on every call, even when musicData is null or its clip fails
        // to load.
        if (SoundController.IsPlayingBGM())
        {
            SoundController.StopBGM();
        }

        if (musicData != null)
        {
            // Asking again for the current track without force toggles pause instead of
            // restarting. Repeat mode passes force so the track restarts from zero.
            if (musicData == lastMusicData && !force)
            {
                if (player.isPlaying)
                {
                    Pause();
                }
                else
                {
                    UnPause();
                }
            }
            else
            {
                var clip = musicData.LoadClip();
                // When LoadClip returns null, the previous clip, track and status stay as they
                // were.
                if (clip != null)
                {
                    player.clip = clip;
                    player.time = 0;
                    player.Play();

                    lastMusicData = musicData;
                    TitleText.text = musicData.Title;


                    clipLengthText.text = ConvertTime(player.clip.length);

                    // SetStatus comes after player.Play so the button refresh sees the source
                    // playing and shows the pause image. It also ends any fast-forward or rewind
                    // and restores the volume.
                    SetStatus(PlayStatus.Normal);

                    if (OnPlay != null)
                    {
                        OnPlay();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 再生を一時停止
    /// </summary>
    public void Pause()
    {
        if (player.isPlaying)
        {
            player.Pause();
        }

        // Status becomes Pause even if nothing was playing, which keeps Update from treating the
        // stop as the end of a track.
        SetStatus(PlayStatus.Pause);
    }

    /// <summary>
    /// 一時停止から再生を再開
    /// </summary>
    public void UnPause()
    {
        if (player.clip != null)
        {
            player.UnPause();
        }

        SetStatus(PlayStatus.Normal);
    }

    public void Normal()
    {
        // Normal, Fast and Rewind call SetStatus only on a change, so repeated calls do not reset
        // the volume or redraw the buttons.
        if (status != PlayStatus.Normal)
        {
            SetStatus(PlayStatus.Normal);
        }
    }

    public void Fast()
    {
        if (status != PlayStatus.FastForward)
        {
            SetStatus(PlayStatus.FastForward);
        }
    }

    public void Rewind()
    {
        if (status != PlayStatus.Rewind)
        {
            SetStatus(PlayStatus.Rewind);
        }
    }

    private void SetStatus(PlayStatus status)
    {
        this.status = status;

        switch (this.status)
        {
            case PlayStatus.Normal:
                player.volume = SaveData.Common.BgmVolume;
                break;
            case PlayStatus.Pause:
                player.volume = SaveData.Common.BgmVolume;
                break;
            // Fast-forward and rewind mute the source while they move its time, and Normal and
            // Pause restore the saved BGM volume.
            case PlayStatus.FastForward:
                player.volume = 0;
                break;
            case PlayStatus.Rewind:
                player.volume = 0;
                break;
        }

        UpdatePlayButtonImage();
    }
    private void UpdatePlayerTime()
    {
        switch (status)
        {
            case PlayStatus.FastForward:
                if (player.clip != null)
                {
                    var newTime = player.time;
                    // Adds 20 seconds of clip time per real second and stops at 99.9% of the
                    // length. At length 100 and time 99.5, a 0.05-second frame gives 100.5, which
                    // is clamped to 99.9, so the clip does not reach its end during fast-forward.
                    newTime += Time.deltaTime * 20;

                    if (newTime > player.clip.length * 0.999f)
                    {
                        player.time = player.clip.length * 0.999f;
                    }
                    else
                    {
                        player.time = newTime;
                    }
                }
                break;
            case PlayStatus.Rewind:
                if (player.clip != null)
                {
                    var newTime = player.time;
                    newTime -= Time.deltaTime * 20;

                    // Rewind stops at zero, so a negative time is never written to the source.
                    if (newTime < 0)
                    {
                        player.time = 0;
                    }
                    else
                    {
                        player.time = newTime;
                    }
                }
                break;
        }
    }


    /// <summary>
    /// シャッフルモードのときに使用
    /// </summary>
    private List<int> shuffleIndex = new List<int>();

    /// <summary>
    /// ランダムシャッフルモードに切り替え
    /// </summary>
    public void Shuffle()
    {
        modeShuffle = !modeShuffle;

        if (modeShuffle)
        {
            // Shuffle and repeat exclude each other: turning one on turns the other off. Turning
            // shuffle off keeps the old order until shuffle is turned on again.
            modeRepeat = false;

            // The order is rebuilt when shuffle is turned on; AddMusicData appends tracks added
            // later.
            shuffleIndex = new List<int>();

            for (var i = 0; i < MusicList.Count; i++)
            {
                shuffleIndex.Add(i);
            }

            // Sorting by a fresh Guid for each element gives a random permutation of 0 to Count -
            // 1; with three tracks it might be [2, 0, 1].
            shuffleIndex = shuffleIndex.OrderBy(index => System.Guid.NewGuid()).ToList();
        }


        UpdatePlayButtonImage();
    }

    /// <summary>
    /// リピートモード切替
    /// </summary>
    public void Repeat()
    {
        modeRepeat = !modeRepeat;

        if (modeRepeat)
        {
            modeShuffle = false;
        }

        UpdatePlayButtonImage();
    }

    /// <summary>
    /// 再生リスト
    /// </summary>
    private List<MusicData> MusicList = new List<MusicData>();

    void Update()
    {
        //再生が終了したとき、次の曲を再生する
        if (status == PlayStatus.Normal)
        {
            // Only Normal status counts a stop as the end of a track. Pausing also makes isPlaying
            // false, and fast-forward is held short of the end.
            if (isPlaying_old && !player.isPlaying)
            {
                //再生が終わったことが判定されたとき

                PlayNext();
            }
        }

        //NORMALのとき以外は再生時間を操作する。
        UpdatePlayerTime();

        UpdateSeek();
        // Recorded after every other step so the next frame compares against this frame's final
        // state.
        isPlaying_old = player.isPlaying;
    }


    /// <summary>
    /// 次の音楽を再生
    /// </summary>
    public void PlayNext()
    {
        // currentIndex is -1 before any track has played, or when the last track is not in the
        // list.
        var currentIndex = MusicList.IndexOf(lastMusicData);


        if (modeRepeat)
        {
            // Repeat restarts the last track from zero through force. With no track played yet,
            // Play does nothing.
            Play(lastMusicData, true);
        }
        else if (modeShuffle)
        {
            // A track missing from the shuffle order gives position -1, so playback starts at the
            // order's first entry. With order [2, 0, 1] and current track 0, position 1 leads to
            // track 1.
            var shuffleCurrentIndex = shuffleIndex.IndexOf(currentIndex);
            int nextIndex;

            if (shuffleCurrentIndex + 1 < shuffleIndex.Count)
            {
                nextIndex = shuffleIndex[shuffleCurrentIndex + 1];
            }
            else
            {
                // At the end of the shuffle order, playback wraps to its start. An empty order
                // gives -1, which Play(int) ignores.
                nextIndex = shuffleIndex.Count > 0 ? shuffleIndex[0] : -1;
            }

            Play(nextIndex);
        }
        else
        {
            // Sequential mode wraps from the last track to the first. With nothing played yet, -1
            // + 1 starts at track 0.
            var nextIndex = currentIndex + 1;

            if (nextIndex >= MusicList.Count)
            {
                nextIndex = 0;
            }

            Play(nextIndex);
        }
    }
    /// <summary>
    /// 前の音楽を再生
    /// </summary>
    public void PlayBefore()
    {
        var currentIndex = MusicList.IndexOf(lastMusicData);

        if (modeRepeat)
        {
            Play(lastMusicData, true);
        }
        else if (modeShuffle)
        {
            var shuffleCurrentIndex = shuffleIndex.IndexOf(currentIndex);
            int prevIndex;

            // At the first position, or when the current track is missing from the order, playback
            // goes to the order's last entry.
            if (shuffleCurrentIndex - 1 < 0)
            {
                prevIndex = shuffleIndex.Count > 0 ? shuffleIndex[shuffleIndex.Count - 1] : -1;
            }
            else
            {
                prevIndex = shuffleIndex[shuffleCurrentIndex - 1];
            }

            Play(prevIndex);
        }
        else
        {
            var prevIndex = currentIndex - 1;

            // Sequential previous wraps to the last track. With nothing played yet, -1 - 1 is
            // below zero, so it also starts at the last track. An empty list gives -1, which
            // Play(int) ignores.
            if (prevIndex < 0)
            {
                prevIndex = MusicList.Count - 1;
            }

            Play(prevIndex);
        }
    }

    /// <summary>
    /// 再生ボタンが押されたとき
    /// </summary>
    private void OnPlayButtonClick()
    {
        if (player.isPlaying)
        {
            Pause();
        }
        else
        {
            // When stopped, this calls Play(), whose same-track branch unpauses the last track.
            // Before any track has played, it starts nothing.
            Play();
        }
    }

    /// <summary>
    /// 画像を更新
    /// </summary>
    private void UpdatePlayButtonImage()
    {
        // The pause image shows only while the source plays in Normal status, so fast-forward and
        // rewind show the play image.
        if (player.isPlaying && status == PlayStatus.Normal)
        {
            PlayButton.SetNormalImage("mpbt_pause_on");
            PlayButton.SetPressedImage("mpbt_pause_off");
        }
        else
        {
            PlayButton.SetNormalImage("mpbt_Play_on");
            PlayButton.SetPressedImage("mpbt_Play_off");
        }

        if (modeShuffle)
        {
            ShuffleButton.SetNormalImage("mpbt_on");
        }
        else
        {
            ShuffleButton.SetNormalImage("mpbt_off");
        }

        if (modeRepeat)
        {
            RepeatButton.SetNormalImage("mpbt_on");
        }
        else
        {
            RepeatButton.SetNormalImage("mpbt_off");
        }
    }


    private enum PlayStatus
    {
        Normal,  //通常
        Pause,   //一時停止中
        FastForward,  //早送り中
        Rewind,  //巻き戻し中
    }
}
