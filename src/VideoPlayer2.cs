/*
 * Plays a movie on a full-screen clickable button that persists across scene loads, with audio
 * sent to the sound controller's video source and the picture fit inside the main camera's near
 * plane. PlayVideo stores the end callback and three flags on a VideoPlayer2 it attaches to that
 * button; a click or the clip reaching its end always ends playback, while Submit, Cancel and R1
 * presses end it only when their flag was set. Unlike VideoPlayer there is no lock, so several can
 * play at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System;

public class VideoPlayer2 : MonoBehaviour
{
    bool EndBySubmit=false;
    bool EndByCancel=false;
    bool EndByR1=false;
    Action OnEnd;
    // Use this for initialization
    void Start()
    {
        // Keys are wired only after Game.Delay(0.5f, …) fires, so presses before that do nothing.
        StartCoroutine(Game.Delay(0.5f, () =>
        {
            var key=gameObject.AddComponent<KeyInput >();
            key.OnSubmitKey = () => 
            {
                Submit();
            };
            key.OnR1Key= () =>
            { 
                R1();
            };
            key.OnCancelKey = () =>
            {
                Cancel();
            };
        }));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public static GameObject PlayVideo(string movieName,Action OnEnd, bool EndBySubmit , bool EndByCancel , bool EndByR1)
    {
        Debug.Log("PlayVideo("+movieName+")");
        Button empty_Button = Game.NewEmptyButton(0, 0, 1280, 720, 0);
        empty_Button.name="VideoPlayer";
        empty_Button.transform.parent=null;
        DontDestroyOnLoad(empty_Button);
        var VP2=empty_Button.gameObject.AddComponent<VideoPlayer2>();
        VP2 .OnEnd=OnEnd;
        VP2 .EndBySubmit = EndBySubmit;
        VP2 .EndByCancel = EndByCancel;
        VP2 .EndByR1 = EndByR1;
        empty_Button.OnClicked=()=>
        {
            VP2.End();
        };

        UnityEngine.Video.VideoPlayer VP = empty_Button.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
        VP.renderMode = UnityEngine.Video.VideoRenderMode.CameraNearPlane;
        VP.audioOutputMode = UnityEngine.Video.VideoAudioOutputMode.AudioSource;
        VP.SetTargetAudioSource(0, SoundController.GetVideoSource());
        VP.clip = AssetBundleManager.LoadVideoClip(movieName);
        VP.targetCamera = Camera.main;
        VP.aspectRatio = UnityEngine.Video.VideoAspectRatio.FitInside;
        VP.Play();
        VP.loopPointReached += V_loopPointReached;
        return empty_Button.gameObject;
    }

    /// <summary>
    /// Static handler that finds the VideoPlayer2 on the same button object, which holds both the
    /// Unity video component and this one.
    /// </summary>
    static void V_loopPointReached(UnityEngine.Video.VideoPlayer source)
    {
        var self = source.gameObject.GetComponent<VideoPlayer2>();
        if (self != null)
        {
            self.End();
        }
    }
    /// <summary>
    /// Runs OnEnd before destroying the whole button, which also removes the Unity video component
    /// playing on it.
    /// </summary>
    void End()
    {
        if(OnEnd!=null){
            OnEnd();
        }
        Destroy(this.gameObject);
    }
    void Submit()
    {
        if(EndBySubmit){
            End();
        }
    }
    void Cancel()
    {
        if(EndByCancel){
            End();
        }
    }
    void R1()
    {
        if(EndByR1){
            End();
        }
    }

}
