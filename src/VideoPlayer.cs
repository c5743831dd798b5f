/*
 * Plays one movie at a time onto the main camera's near plane and tears it down when it ends. The
 * static PlayVideo builds a GameObject carrying this component plus a full-screen empty button
 * child, and a static playLock makes any call made while a movie runs return null. Start adds the
 * Unity video component and, after a delay, a KeyInput; a click, the cancel key or the clip
 * reaching its end all lead to End, which stops and destroys the object, runs onEnd once and
 * releases the lock.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System;

public class VideoPlayer : MonoBehaviour
{
    public GameObject target;
    public string movieName;

    Action onEnd;
    bool WaitForEnd = false;
    static bool playLock = false;

    // target キャメラ Renderモード で、 Play する
    public static GameObject PlayVideo(string movieName, Action onEnd = null)
    {
        // When locked, the caller gets null and the onEnd it passed is never called.
        if (playLock)
        {
            return null;
        }
        playLock = true;
        Debug.Log("PlayVideo" + movieName);
        GameObject target = new GameObject();
        if (target != null)
        {
            target.transform.localScale = new Vector3(1280f, 720f, 1);
            target.AddComponent<VideoPlayer>();
            target.GetComponent<VideoPlayer>().target = target;
            target.transform.position = new Vector3(0, 0, -900f);
            target.name = "VideoPlayer";
            target.GetComponent<VideoPlayer>().movieName = movieName;
            target.GetComponent<VideoPlayer>().onEnd = onEnd;
        }
        //こっちは同Scene上で
        Button empty_Button = Game.NewEmptyButton(0, 0, 1280, 720, 0);
        empty_Button.name = "Next";
        empty_Button.GetComponent<Renderer>().sortingOrder = 100;
        empty_Button.OnClicked = () => { target.GetComponent<VideoPlayer>().End(); };
        // As a child of target, the button is removed by the Destroy(target) in End.
        empty_Button.transform.parent = target.transform;

        return target;
    }


    KeyInput key;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Game.Delay(1,()=>
        {
            key = gameObject.AddComponent<KeyInput>();
            key.OnCancelKey = () => 
            {
                End();
            };
        }));

        Debug.Log("Start Mivie");
        // Unqualified VideoPlayer means this class, because a type in the enclosing namespace wins
        // over a using directive, so the Unity type is written in full throughout.
        UnityEngine.Video.VideoPlayer player = target.AddComponent<UnityEngine.Video.VideoPlayer>();
        player.renderMode = VideoRenderMode.CameraNearPlane;
        player.targetCamera = Camera.main;
        player.clip = AssetBundleManager.LoadVideoClip(movieName);
        player.loopPointReached += V_loopPointReached;
        player.Play();
    }
    static void V_loopPointReached(UnityEngine.Video.VideoPlayer source)
    {
        Debug.Log ("VideoloopPpoint");
        var self = source.gameObject.GetComponent<VideoPlayer>();
        if (self != null)
        {
            self.End();
        }
    }
    void End()
    {
        // The lock doubles as an ended flag: once cleared, later calls from the button, the cancel
        // key or the loop-point event return at once.
        if (!playLock)
        {
            return;
        }
        Debug.Log("End Mivie");
        Debug.Log("Target" + target);
        if (target != null)
        {   
            Debug.Log("MovieDestroy");         
            UnityEngine.Video.VideoPlayer player = target.GetComponent<UnityEngine.Video.VideoPlayer>();
            if(player != null)
            {
                player.Stop();
            }

            Destroy(target);
        }

        if (onEnd != null)
        {
            onEnd();
            onEnd = null;
        }
        playLock = false;
        Resources.UnloadUnusedAssets();
    }

    private void OnPreRender()
    {
    }
    private void OnPostRender()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
}
