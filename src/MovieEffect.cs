/*
 * Plays a video clip onto a mesh, keeps the mesh hidden until the player has produced playback
 * time, and then shows it only while playing. PlayMovie stops any current clip, sets the mesh
 * depth from a layer number, loads the clip and marks it unloaded. LateUpdate then updates
 * visibility and scales the mesh to fit the clip inside the engine resolution. SetType chooses the
 * material and looping, and disabling or re-enabling the object pauses and resumes playback.
 */
using UnityEngine;
using UnityEngine.Video;

public class MovieEffect : MonoBehaviour
{
    [SerializeField]
    UnityEngine.Video.VideoPlayer videoPlayer;
    [SerializeField]
    MeshRenderer renderTarget;

    // Use this for initialization
    void Awake()
    {
        // Routes audio track 0 of the video into the sound controller's video source.
        videoPlayer.SetTargetAudioSource(0, SoundController.GetVideoSource());
    }

    // Update is called once per frame
    void LateUpdate()
    {
        CheckPlaying();
        UpdateSize();
    }

    /// <summary>
    /// Starts true, so the mesh simply follows isPlaying until PlayMovie or OnEnable clears it.
    /// </summary>
    private bool movieLoaded = true;

    /// <summary>
    /// After a new Play, the mesh stays hidden until isPlaying is true and time has passed 0. From
    /// then on it is shown exactly while the player is playing.
    /// </summary>
    void CheckPlaying()
    {
        bool drawMovie = false;
        if (movieLoaded == false)
        {
            if (videoPlayer.isPlaying == true)
            {
                if (videoPlayer.time > 0.0)
                {
                    movieLoaded = true;
                    drawMovie = true;
                }
                else
                {
                    drawMovie = false;
                }
            }
            else
            {
                drawMovie = false;
            }
        }
        else
        {
            drawMovie = videoPlayer.isPlaying;
        }

        renderTarget.gameObject.SetActive(drawMovie);
    }

    //ムービーサイズを親のラスタライズ解像度に合わせて調整
    void UpdateSize()
    {
        UpdateSize_Clip();
    }

    /// <summary>
    /// Fits the clip inside the engine resolution, keeping its aspect ratio, by cross-multiplying.
    /// For example, a 2000x800 clip on 1280x720 gives 2000*720 = 1,440,000, which exceeds 800*1280
    /// = 1,024,000, so the width is 1280 and the height is 800*1280/2000 = 512. The mesh scale is
    /// set to these sizes.
    /// </summary>
    void UpdateSize_Clip()
    {
        if (videoPlayer.clip != null)
        {
            float w;
            float h;
            if (videoPlayer.clip.width * MyResolutionSystem.EngineResolutionY > videoPlayer.clip.height * MyResolutionSystem.EngineResolutionX)
            {
                w = MyResolutionSystem.EngineResolutionX;
                h = videoPlayer.clip.height * MyResolutionSystem.EngineResolutionX / videoPlayer.clip.width;
            }
            else
            {
                h = MyResolutionSystem.EngineResolutionY;
                w = videoPlayer.clip.width * MyResolutionSystem.EngineResolutionY / videoPlayer.clip.height;
            }

            renderTarget.transform.localScale = new Vector3(w, h, 1.0f);
        }
    }

    void UpdateSize_Texture()
    {
        if (videoPlayer.texture != null)
        {
            float w;
            float h;
            if (videoPlayer.texture.width * MyResolutionSystem.EngineResolutionY > videoPlayer.texture.height * MyResolutionSystem.EngineResolutionX)
            {
                w = MyResolutionSystem.EngineResolutionX;
                h = videoPlayer.texture.height * MyResolutionSystem.EngineResolutionX / videoPlayer.texture.width;
            }
            else
            {
                h = MyResolutionSystem.EngineResolutionY;
                w = videoPlayer.texture.width * MyResolutionSystem.EngineResolutionY / videoPlayer.texture.height;
            }

            renderTarget.transform.localScale = new Vector3(w, h, 1.0f);
        }
    }

    public void SetType(MovieEffectType type)
    {
        // Renderer.materials returns a copy of the array, so slot 0 is replaced in the copy and
        // the array is assigned back. A type not listed keeps the current material and turns
        // looping off.
        Material[] mats = renderTarget.materials;

        bool loop = false;
        switch (type)
        {
            case MovieEffectType.Normal:
                Debug.Log("Normal");
                mats[0] = Resources.Load<Material>("Material/MovieEffect");
                break;
            case MovieEffectType.Loop:
                Debug.Log("Loop");
                mats[0] = Resources.Load<Material>("Material/MovieEffect");
                loop = true;
                break;

            case MovieEffectType.Overlay:
                Debug.Log("Overlay");
                mats[0] = Resources.Load<Material>("Material/Overlay");
                break;
            case MovieEffectType.OverlayLoop:
                Debug.Log("OverlayLoop");
                mats[0] = Resources.Load<Material>("Material/Overlay");
                loop = true;
                break;
        }

        renderTarget.materials = mats;

        videoPlayer.isLooping = loop;
    }

    public void PlayMovie(int layer, string movieName)
    {
        StopMovie();

        Vector3 pos = renderTarget.transform.localPosition;
        // A negative layer uses the effect priority; otherwise z = -layer*20 - 39, so layer 2
        // gives -79.
        if (layer < 0)
        {
            pos.z = -PriorityManager.PRIORITY_EFFECT;
        }
        else
        {
            pos.z = -layer * 20 - 39;
        }
        renderTarget.transform.localPosition = pos;

        videoPlayer.clip = AssetBundleManager.LoadVideoClip(movieName);
        movieLoaded = false;
        videoPlayer.Play();
    }

    public void StopMovie()
    {
        if (videoPlayer.clip != null)
        {
            videoPlayer.clip = null;
        }
        videoPlayer.Stop();
    }

    bool suspend;
    /// <summary>
    /// Pausing rather than stopping keeps the playback position. CheckPlaying runs at once, so the
    /// mesh hides while paused.
    /// </summary>
    void OnDisable()
    {
        if (videoPlayer.isPlaying)
        {
            suspend = true;
            videoPlayer.Pause();
            CheckPlaying();
        }
    }

    void OnEnable()
    {
        if (suspend)
        {
            suspend = false;
            // Cleared so the mesh stays hidden until resumed playback reports time again.
            movieLoaded = false;
            videoPlayer.Play();
        }
    }
}
