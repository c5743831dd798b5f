/*
 * A Unity music player that builds its own title text, seek bar and transport buttons, then plays
 * MusicData clips through an AudioSource attached to the parent scene. Create must run first,
 * because every other method uses the AudioSource and UI objects it builds. The Play overloads all
 * end in Play(MusicData, bool), which either pauses or resumes the current track or loads and
 * starts a new clip. Each frame, Update steps fast-forward and rewind, redraws the seek bar, and
 * moves to the next track when a playing clip stops on its own. PlayNext and PlayBefore choose by
 * list order, by a shuffled index order, or restart the same track, depending on the mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicPlayer : MonoBehaviour
{
    private TextMesh TitleText;

    private AudioSource player;
    /// <summary>
    /// List order drives Normal-mode next and previous. The current track is found with IndexOf, so
    /// if a track is added twice, the first copy always wins.
    /// </summary>
    private List<MusicData> MusicList = new List<MusicData>();

    private enum PlayMode
    {
        Normal,
        Repeat,
        Shuffle
    }
    /// <summary>
    /// Shuffle and Repeat share this one field, so turning one on turns the other off. It starts as
    /// Normal.
    /// </summary>
    private PlayMode mode;

    private enum PlayStatus
    {
        Normal,
        Pause,
        FastForward,
        Rewind
    }
    /// <summary>
    /// FastForward and Rewind mute the output and are stepped by UpdatePlayerTime. Any status other
    /// than Normal stops Update from auto-advancing.
    /// </summary>
    private PlayStatus status;


    /// <summary>
    /// This is the last track whose clip loaded. Next and previous are worked out from it, and
    /// replaying it pauses or resumes instead of restarting.
    /// </summary>
    private MusicData lastMusicData = null;

    /// <summary>
    /// The parameterless Play uses this only while nothing has played yet.
    /// </summary>
    public MusicData ForcusedMusicData = null;

    /// <summary>
    /// This is invoked after a new clip has started, not on resume.
    /// </summary>
    public Action OnPlay = null;

    public GameObject seek = null;
    public SpriteBase seek_pointer = null;
    private TextMesh playingTimeText = null;

    

    private TextMesh clipLengthText = null;

    public bool IsPlaying
    {
        get
        {
            return player.isPlaying;
        }
    }

    public MusicData LastMusicData
    {
        get
        {
            return lastMusicData;
        }
    }

    public Button PlayButton;
    public Button NextButton;
    public Button BeforeButton;

    public Button ShuffleButton;
    public Button RepeatButton;

    public SpriteBase ShuffleImage;
    public SpriteBase RepeatImage;

    /// <summary>
    /// The AudioSource goes on the parent scene's object, not this one. It takes the saved BGM
    /// volume and the BGM source's mixer group.
    /// </summary>
    public void Create(CustomMenuSceneBase parentScene,int priority)
    {
        TitleText = Game.CreateText(-220, 70, "", Color.white, anchor: TextAnchor.MiddleLeft, fontSize: 56, priority: priority, parent: transform);
        CreateSeek(priority);
        CreateButtons(priority);

        player = parentScene.gameObject.AddComponent<AudioSource>();
        player.volume = SaveData.Common.BgmVolume;
        player.outputAudioMixerGroup = SoundController.GetBGMSource().outputAudioMixerGroup;

    }

    private void CreateSeek(int priority)
    {
        seek = Game.NewGameObject();
        seek.transform.SetParent(transform);
        seek.transform.localScale = Vector3.one;
        seek.transform.localPosition = new Vector3(0, 5f);

        // The grey bar is the full 420-wide track. The bar above it at priority+1 is drawn only
        // inside the mask below, which shows the played part of the bar.
        SpriteBase seekInside = Game.NewSpriteSlice(0, 0, "white", priority, new Vector2(420, 9.333333f), drawMode: SpriteDrawMode.Tiled);
        seekInside.transform.SetParent(seek.transform);
        seekInside.transform.localPosition = new Vector3(0, 0, seekInside.transform.localPosition.z);
        seekInside.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);

        SpriteBase seekOutside = Game.NewSpriteSlice(0, 0, "white", priority + 1, new Vector2(420, 9.333333f), drawMode: SpriteDrawMode.Tiled);
        seekOutside.transform.SetParent(seek.transform);
        seekOutside.transform.localPosition = new Vector3(0, 0,seekOutside.transform.localPosition.z);
        seekOutside.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

        seek_pointer = Game.NewSprite(0, 0, "q01", priority+2);
        seek_pointer.transform.SetParent(seek.transform);
        // The pointer starts at -210, the left end of the 420-wide bar centred on 0.
        seek_pointer.transform.localPosition = new Vector3(-210, 0, seek_pointer.transform.localPosition.z);

        GameObject maskObj = Game.NewGameObject();
        SpriteMask mask = maskObj.AddComponent<SpriteMask>();
        Texture2D maskImage = Game.LoadImage("white");

        // The pivot (1, 0.5) puts the mask's right edge on its origin. As a child of the pointer,
        // it stretches left from the pointer across the bar.
        mask.sprite = Sprite.Create(maskImage, new Rect(0, 0, maskImage.width, maskImage.height), new Vector2(1f, 0.5f));
        mask.transform.SetParent(seek_pointer.transform);
        mask.transform.localPosition = new Vector3(0, 0, mask.transform.localPosition.z);
        mask.transform.localScale = MyResolutionSystem.Conversion(new Vector3(420f / maskImage.width, 1f, 1f));

        // The elapsed-time and clip-length labels sit under the two ends of the bar.
        playingTimeText = Game.CreateText(-210, -23.333334f, "", Color.white, anchor: TextAnchor.MiddleCenter, fontSize: 36,priority: priority, parent: seek.transform);

        playingTimeText.text = ConvertTime(0);

        clipLengthText = Game.CreateText(210, -23.333334f, "", Color.white, anchor: TextAnchor.MiddleCenter, fontSize: 36, priority: priority, parent: seek.transform);

        clipLengthText.text = ConvertTime(0);

    }

    private void CreateButtons(int priority)
    {
        GameObject buttonObj = Game.NewGameObject();
        buttonObj.transform.SetParent(transform);
        buttonObj.transform.localScale = Vector3.one;
        buttonObj.transform.localPosition = new Vector3(0, -95f);


        PlayButton = Game.NewButton_ByCenterXY(0f, 0f, "mpbt_Play_on", priority: priority);
        PlayButton.transform.SetParent(buttonObj.transform);
        PlayButton.transform.localPosition = new Vector3(0, 0, PlayButton.transform.localPosition.z);
        PlayButton.SetPressedImage("mpbt_Play_off");
        PlayButton.OnClicked = OnPlayButtonClick;

        NextButton = Game.NewButton_ByCenterXY(0f, 0f, "mpbt_faw_off", priority: priority);
        NextButton.transform.SetParent(buttonObj.transform);
        NextButton.transform.localPosition = new Vector3(98.333336f, 0, NextButton.transform.localPosition.z);

        NextButton.SetPressedImage("mpbt_faw_on");
        NextButton.OnClicked = () => { PlayNext(); };

        BeforeButton = Game.NewButton_ByCenterXY(0f, 0f, "mpbt_res_off", priority: priority);
        BeforeButton.transform.SetParent(buttonObj.transform);
        BeforeButton.transform.localPosition = new Vector3(-98.333336f, 0, BeforeButton.transform.localPosition.z);
        BeforeButton.SetPressedImage("mpbt_res_on");

        BeforeButton.OnClicked = () => { PlayBefore(); };


        ShuffleButton = Game.NewButton_ByCenterXY(0, 0, "mpbt_off", priority: priority);
        ShuffleButton.transform.SetParent(buttonObj.transform);
        ShuffleButton.transform.localPosition = new Vector3(-185f, 0, ShuffleButton.transform.localPosition.z);
        ShuffleButton.OnClicked = Shuffle;

        ShuffleImage = Game.NewSprite_ByCenterXY(0, 0, "mpbt_shuffle", priority: priority + 1);
        ShuffleImage.transform.SetParent(ShuffleButton.transform);
        ShuffleImage.transform.localPosition = new Vector3(0, 0, ShuffleImage.transform.localPosition.z);

        RepeatButton = Game.NewButton_ByCenterXY(0, 0, "mpbt_off", priority: priority);
        RepeatButton.transform.SetParent(buttonObj.transform);
        RepeatButton.transform.localPosition = new Vector3(185f, 0, RepeatButton.transform.localPosition.z);
        RepeatButton.OnClicked = Repeat;

        RepeatImage = Game.NewSprite_ByCenterXY(0, 0, "mpbt_repeat", priority+1);
        RepeatImage.transform.SetParent(RepeatButton.transform);
        RepeatImage.transform.localPosition = new Vector3(0, 0, RepeatImage.transform.localPosition.z);

    }


    /// <summary>
    /// The play position maps to x in -210..210. For example, 30 s into a 120 s clip gives a rate
    /// of 0.25, so x = -210 + 105 = -105.
    /// </summary>
    private void UpdateSeek()
    {
        if(player.clip != null)
        {
            float rate = player.time / player.clip.length;
            seek_pointer.transform.localPosition = new Vector3(-210f + 420 * rate, 0, seek_pointer.transform.localPosition.z);

            playingTimeText.text = ConvertTime(player.time);
        }
        else
        {
            seek_pointer.transform.localPosition = new Vector3(-210f, 0, seek_pointer.transform.localPosition.z);
            playingTimeText.text = ConvertTime(0);
        }
            
    }

    /// <summary>
    /// The time is rounded to whole seconds, and then the minutes are split off with no cap. For
    /// example, 125.6 becomes 126, which gives "2:06", and 3725 gives "62:05".
    /// </summary>
    private string ConvertTime(float time)
    {
        int p_min = 0;
        int p_second = Mathf.RoundToInt(time);
        while (p_second >= 60)
        {
            p_min++;
            p_second -= 60;
        }

        return p_min.ToString() + ":" + p_second.ToString("D2");
    }

    /// <summary>
    /// Duplicates are accepted.
    /// </summary>
    public void AddMusicData(MusicData musicData)
    {
        MusicList.Add(musicData);
        // A track added while shuffling joins the end of the shuffle order.
        if (mode == PlayMode.Shuffle) shuffleIndex.Add(MusicList.Count - 1);
    }

    /// <summary>
    /// After the first play, this always targets lastMusicData without force. For the current
    /// track, it therefore pauses or resumes. If both fields are null, only the BGM stop in
    /// Play(MusicData) takes effect.
    /// </summary>
    public void Play()
    {
        if(lastMusicData == null)
        {
            lastMusicData = ForcusedMusicData;
        }

        Play(lastMusicData,false);
    }


    /// <summary>
    /// Out-of-range indices are ignored, including the -1 that PlayNext and PlayBefore pass when
    /// there are no tracks.
    /// </summary>
    public void Play(int index)
    {
        if (index < 0)
            return;
        if (index < MusicList.Count)
        {
            var musicData = MusicList[index];
            Play(musicData);
        }
            
    }


    /// <summary>
    /// The global BGM is stopped first, even when musicData is null, so it never overlaps this
    /// player. Repeat mode passes force = true to restart the same track instead of toggling pause.
    /// </summary>
    public void Play(MusicData musicData,bool force = false)
    {
        if(SoundController.IsPlayingBGM())
        {
            SoundController.StopBGM();
        }

        if (musicData != null)
        {
            if(musicData == lastMusicData && force == false)
            {
                if (IsPlaying)
                {
                    Pause();
                    return;
                }

                // A time above zero means the clip was paused partway, so it resumes. At zero, the
                // track falls through and is reloaded from the start.
                if (player.time > 0)
                {
                    UnPause();
                    return;
                }
            }

            // If LoadClip returns null, nothing changes: the previous track, title and
            // lastMusicData stay as they were.
            var newclip = musicData.LoadClip();
            if(newclip != null)
            {
                player.clip = newclip;
                // The time is reset so that a clip which was played before starts from the
                // beginning.
                player.time = 0;

                player.Play();

                // StaticViewController.UnlockTrophy is called on every successful start.
                StaticViewController.UnlockTrophy(5);

                lastMusicData = musicData;

                TitleText.text = musicData.Title;

                clipLengthText.text = ConvertTime(player.clip.length);

                // This restores the volume after a seek. It comes after player.Play() because
                // UpdatePlayButtonImage reads player.isPlaying to choose the pause icon.
                SetStatus(PlayStatus.Normal);

                if(OnPlay != null)
                {
                    OnPlay();
                }
            }
        }
    }

    /// <summary>
    /// The status becomes Pause even when nothing was playing. Update then treats the drop in
    /// isPlaying as a pause, not as the end of the track.
    /// </summary>
    public void Pause()
    {
        if (player.isPlaying)
            player.Pause();

        SetStatus(PlayStatus.Pause);

    }

    public void UnPause()
    {
        if(player.clip != null)
        {
            player.UnPause();
        }

        SetStatus(PlayStatus.Normal);

    }

    /// <summary>
    /// Clearing isPlaying_old stops the next Update from seeing this stop as a finished track and
    /// calling PlayNext.
    /// </summary>
    public void Stop()
    {
        if(player.isPlaying)
        {
            player.Stop();
            isPlaying_old = false;
        }

        SetStatus(PlayStatus.Normal);
 
    }

    /// <summary>
    /// Repeated calls with the status already set leave the volume and button images as they are.
    /// </summary>
    public void Normal()
    {
        if(status != PlayStatus.Normal)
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
        if(status != PlayStatus.Rewind)
        {
            SetStatus(PlayStatus.Rewind);
        }
        
    }

    /// <summary>
    /// On every Normal or Pause change, the volume is read again from the saved setting, so a
    /// setting changed since Create takes effect.
    /// </summary>
    private void SetStatus(PlayStatus status)
    {
        this.status = status;

        switch (this.status)
        {
            case PlayStatus.Normal:
            case PlayStatus.Pause:
                player.volume = SaveData.Common.BgmVolume;
                break;

            case PlayStatus.FastForward:
            case PlayStatus.Rewind:
                player.volume = 0f;
                break;
        }

        UpdatePlayButtonImage();
    }

    /// <summary>
    /// Seeking moves 20 clip seconds per real second. For example, at 60 fps, a deltaTime of about
    /// 0.0167 moves about 0.33 s per frame. Forward seeking stops at 99.9% of the length, which
    /// keeps the position inside the clip, and rewind stops at 0.
    /// </summary>
    private void UpdatePlayerTime()
    {
        switch (status)
        {
            case PlayStatus.FastForward:

                if (player.clip != null)
                {
                    float newtime = player.time;
                    newtime += Time.deltaTime * 20f;

                    if(newtime > player.clip.length * 0.999f)
                    {
                        player.time = player.clip.length * 0.999f;
                    }
                    else
                    {
                        player.time = newtime;
                    }
                   
                }
                    

                break;


            case PlayStatus.Rewind:

                if (player.clip != null)
                {
                    float newtime = player.time;
                    newtime -= Time.deltaTime * 20f;

                    if (newtime < 0f)
                    {
                        player.time = 0f;
                    }
                    else
                    {
                        player.time = newtime;
                    }


                }

                break;
        }



    }

    /// <summary>
    /// Shuffle switches between Shuffle and Normal. Called from Repeat mode, it switches to
    /// Shuffle.
    /// </summary>
    public void Shuffle()
    {
        if (mode != PlayMode.Shuffle)
        {
            mode = PlayMode.Shuffle;
        }
        else
        {
            mode = PlayMode.Normal;
        }

        // Each time shuffling is switched on, the order is rebuilt from every index 0..Count-1.
        if (mode == PlayMode.Shuffle)
        {
            shuffleIndex.Clear();
            for (int i = 0; i < MusicList.Count; i++)
            {
                shuffleIndex.Add(i);
            }

            // Sorting by a fresh Guid per element gives a random permutation. The order is rebuilt
            // every time Shuffle is switched on; AddMusicData appends later tracks to it.
            shuffleIndex = shuffleIndex.OrderBy(a => Guid.NewGuid()).ToList();
        }

        UpdatePlayButtonImage();
    }

    /// <summary>
    /// Repeat switches between Repeat and Normal. Called from Shuffle mode, it drops shuffling.
    /// </summary>
    public void Repeat()
    {
        if (mode != PlayMode.Repeat)
        {
            mode = PlayMode.Repeat;
        }
        else
        {
            mode = PlayMode.Normal;
        }


        UpdatePlayButtonImage();
    }

    /// <summary>
    /// The modes cycle Normal → Shuffle → Repeat → Normal. Going through Shuffle() builds a fresh
    /// shuffle order on entry.
    /// </summary>
    public void ModeNext()
    {
        if(mode == PlayMode.Normal)
        {
            Shuffle();
        }
        else if(mode == PlayMode.Shuffle)
        {
            Repeat();
        }
        else if (mode == PlayMode.Repeat)
        {
            mode = PlayMode.Normal;
        }

        UpdatePlayButtonImage();
    }

    /// <summary>
    /// A falling edge, where audio played last frame but not now, counts as the track ending, but
    /// only in Normal status. Pause and seeking statuses never auto-advance. isPlaying_old is
    /// updated last so that the next frame compares against this one.
    /// </summary>
    private void Update()
    {

        if(status == PlayStatus.Normal)
        {
            if( isPlaying_old && player.isPlaying == false)
            {
                PlayNext();
            }
        }

        UpdatePlayerTime();
        UpdateSeek();
        isPlaying_old = player.isPlaying;
    }

    private bool isPlaying_old = false;
    

    /// <summary>
    /// This is a permutation of MusicList indices. No cursor is kept: the current position is found
    /// each time from lastMusicData.
    /// </summary>
    List<int> shuffleIndex = new List<int>();


    /// <summary>
    /// currentIndex is -1 when nothing has played, so Normal mode starts at index 0. For example,
    /// with 3 tracks and current index 2, the next index is 3, which wraps to 0. With an empty
    /// list, Play(0) is ignored.
    /// </summary>
    public void PlayNext()
    {
        int currentIndex = MusicList.IndexOf(lastMusicData);

        if (mode == PlayMode.Repeat)
        {
            Play(lastMusicData,true);
        }
        else if (mode == PlayMode.Shuffle)
        {
            // Given the order [2,0,1], current track 0 sits at position 1, so track 1 plays next.
            // From track 1, playback wraps to track 2. A position of -1 also leads to the first
            // entry.
            int shuffleCurrentIndex = shuffleIndex.IndexOf(currentIndex);
            int nextIndex;
            if (shuffleCurrentIndex + 1 < shuffleIndex.Count)
            {
                nextIndex = shuffleIndex[shuffleCurrentIndex + 1];
            }
            else
            {
                // An empty shuffle order (no tracks) gives -1, which Play(int) ignores.
                nextIndex = shuffleIndex.Count > 0 ? shuffleIndex[0] : -1;
            }

            Play(nextIndex);
        }
        else
        {
            int nextIndex = currentIndex + 1;
            if (nextIndex >= MusicList.Count)
            {
                nextIndex = 0;
            }
            Play(nextIndex);
        }
    }

    /// <summary>
    /// In Normal mode, index 0 wraps to the last track. So does -1 from nothing played, because -2
    /// is also below 0. In Shuffle mode, the first position or an unknown position goes to the last
    /// entry of the order.
    /// </summary>
    public void PlayBefore()
    {
        int currentIndex = MusicList.IndexOf(lastMusicData);

        if (mode == PlayMode.Repeat)
        {
            Play(lastMusicData, true);
        }
        else if (mode == PlayMode.Shuffle)
        {
            int shuffleCurrentIndex = shuffleIndex.IndexOf(currentIndex);
            int prevIndex;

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
            if (prevIndex < 0)
            {
                prevIndex = MusicList.Count - 1;
            }
            Play(prevIndex);
        }
    }

    /// <summary>
    /// While fast-forwarding or rewinding the clip still counts as playing, so a click pauses it.
    /// Otherwise, Play() resumes or starts lastMusicData.
    /// </summary>
    private void OnPlayButtonClick()
    {
        if(player.isPlaying)
        {
            Pause();
        }
        else
        {
            Play();
        }
    }


    /// <summary>
    /// The pause icon shows only while audio plays in Normal status. Paused, stopped and seeking
    /// states all show the play icon.
    /// </summary>
    private void UpdatePlayButtonImage()
    {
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

        if (mode == PlayMode.Shuffle)
        {
            ShuffleButton.SetNormalImage("mpbt_on");
        }
        else
        {
            ShuffleButton.SetNormalImage("mpbt_off");
        }

        if (mode == PlayMode.Repeat)
        {
            RepeatButton.SetNormalImage("mpbt_on");
        }
        else
        {
            RepeatButton.SetNormalImage("mpbt_off");
        }
    }

}
