/*
 * Builds the game's scene-persistent presentation objects and handles display settings from one
 * MonoBehaviour. Awake initializes definitions, the platform cursor and common save data, then
 * builds a hidden screenshot camera, a loading sprite, a black full-screen fade sprite and a
 * HideBox of four black border sprites, all kept across scene loads through DontDestroyOnLoad and
 * static references. A coroutine then loads save-slot thumbnails, paced by public static gate
 * fields. Update tracks full-screen toggles to restore the window size, FixedUpdate fits the main
 * camera to the safe area, and static helpers rebuild the persistent objects and unlock Steam
 * achievements.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.UI;

public class StaticViewController : MonoBehaviour
{
    public const string kEmptySlotIconFileName = "SaveIconEmpty.png";
    public const string kSlotIconFileName = "SaveIcon.png";

    static bool IsFirst=true;
    /// <summary>
    /// Public static gate read only by LoadThumb; with allowLoadThumb_Step it decides how many save
    /// slots may load thumbnails, and being static it can be raised from any script.
    /// </summary>
    static public bool allowLoadThumb = false;
    static public int allowLoadThumb_Step = 0;
	/// <summary>
	/// Divisor in the LoadThumb gate, so it must stay above zero; a larger value splits the slots
	/// into more, smaller batches per step.
	/// </summary>
	static public int allowLoadThumb_Step_Max = 2;

    /// <summary>
    /// Static so the one persistent screenshot camera survives scene loads and CreateObjects can
    /// tell whether it already exists.
    /// </summary>
    public static GameObject ScreenShotCamera;
    public GameObject MainCamera;

    public static SpriteBase Loading;

    /// <summary>
    /// Last full-screen state seen by Update; starting at false means a game launched in full
    /// screen records its size on the first frame.
    /// </summary>
    private bool FullScreen=false;

    void Awake()
    {
        //初期化
        GameInitialize.DEFINITION.Initialize();
        InitializePlatform();
        SaveData.LoadCommon();
        // CreateObjects reads GameInitialize.DEFINITION, so the Initialize call above must stay
        // ahead of it.
        CreateObjects();

        StartCoroutine(LoadThumb());
        IsFirst = false;
    }

    void InitializePlatform()
    {
        gameObject.AddComponent<MouseCursorController>();
    }

    IEnumerator LoadThumb()
    {
        // Walks slots 0 to SAVE_SIZE-1 in order, yielding a frame before and after each load so at
        // most one thumbnail is fetched per frame.
        for (int slot = 0; slot < SaveData.SAVE_SIZE; ++slot)
        {
            // 他のスクリプトの処理を優先。
            yield return null;
            // Integer gate: a slot loads only below step*SAVE_SIZE/max. With max 2, step 1 releases slots
            // 0 to 31 and step 2 all 64; step 0 or allowLoadThumb false holds the loop.
            while(!allowLoadThumb || slot >= allowLoadThumb_Step*SaveData.SAVE_SIZE/allowLoadThumb_Step_Max){
                yield return null;
            }
            SaveData.GetThumbSprite(slot);
            // 他のスクリプトの処理を優先。
            yield return null;
        }
    }

    /// <summary>
    /// Tears down the persistent objects, including ones found by name, then builds them again;
    /// CreateObjects adds a HideBox on every call, so the old one is destroyed first or two would
    /// remain.
    /// </summary>
    public static void ReCreateObjects()
    {
        //解除
        if (ScreenShotCamera != null)
        {
            Destroy(ScreenShotCamera);
            ScreenShotCamera = null;
        }
        if (Loading != null)
        {
            Destroy(Loading.gameObject);
            Loading = null;
        }

        var FadeSprite = GameObject.Find("FadeSprite");

        if (FadeSprite != null)
        {
            Destroy(FadeSprite);
        }

        var HideBox = GameObject.Find("HideBox");

        if (HideBox != null)
        {
            Destroy(HideBox);
        }

        //登録
        CreateObjects();
    }

    /// <summary>
    /// The camera and loading sprite are created only when their static fields are null, the fade
    /// sprite only when no object of that name is found, and the HideBox on every call.
    /// </summary>
    public static void CreateObjects()
    {
        // screen shot の為のキャメラを作らえる
        if (ScreenShotCamera == null)
        {
            ScreenShotCamera = Instantiate(Resources.Load(GameInitialize.ScreenShotCameraPrefabName)) as GameObject;
            ScreenShotCamera.name = "ScreenShotCamera";
            DontDestroyOnLoad(ScreenShotCamera);
            // Created inactive, so it renders nothing until something enables it.
            ScreenShotCamera.gameObject.SetActive(false);
        }
        if (Loading == null)
        {
            Loading = Game.NewSprite(1140, 592, "loading", 0, false, false);
            // Shares Game.LayerUI with the fade sprite; its z of -1001 is one less than the
            // fade layer's -1000.
            Loading.GetComponent<SpriteRenderer>().sortingOrder = Game.LayerUI;
            Loading.gameObject.SetZ(-1001f);
            // Detached to the scene root before DontDestroyOnLoad, which in Unity only keeps root
            // objects.
            Loading.transform.parent = null;
            Loading.gameObject.SetActive(false);
            DontDestroyOnLoad(Loading.gameObject);
        }

        // Runs even when the sprite already existed, so a rebuild picks up the current
        // LOADING_ICON position.
        Loading.setPos(GameInitialize.DEFINITION.LOADING_ICON.posX, GameInitialize.DEFINITION.LOADING_ICON.posY, 1f);

        // フェード画面用の黒い画像を作る
        var FadeSprite = GameObject.Find("FadeSprite");

        if (FadeSprite == null)
        {
            var fade = Game.NewSprite(0, 0, "white", 0, false);
            fade.transform.localScale = new Vector3(8000f, 4500f, 1);
            fade.transform.position = new Vector3(0, 0, -1000);
            fade.transform.parent = null;
            fade.name = "FadeSprite";
            fade.GetComponent<SpriteRenderer>().sortingOrder = Game.LayerUI;
            fade.GetComponent<SpriteRenderer>().color = Color.black;
            // A zero-time fade to alpha 0 makes the black sprite fully transparent from the start,
            // so the scene shows until something raises its alpha.
            iTween.FadeTo(fade.gameObject, iTween.Hash(
                "alpha", 0f,
                "time", 0
            ));
            DontDestroyOnLoad(fade.gameObject);
        }

        // 裏画面を隠すためのね
        GameObject HideBox = new GameObject();
        HideBox.transform.parent = null;
        // Places the border container at z -1000, the same depth as the fade sprite.
        HideBox.transform.localPosition = -Vector3.forward*1000f;
        HideBox .name = "HideBox" ;
        var AB=HideBox .gameObject.AddComponent<AutoHideBox>();
        DontDestroyOnLoad(HideBox);

        // Offsets taken in order by the loop below: index 0 feeds sb_left, 1 sb_right, 2 sb_top
        // and 3 sb_bottom.
        Vector2[] Pos = {new Vector2(-1280, 0),new Vector2(1280, 0),new Vector2(0, -720),new Vector2(0, 720)};

        for(int i=0;i<4;i++){
            var SB=Game.NewSprite(Pos[i].x, Pos[i].y, "black", 0, false, false);
            if(i==0){
                AB.sb_left=SB;
            }else if(i==1){
                AB.sb_right=SB;
            }else if(i==2){
                AB.sb_top=SB;
            }else if(i==3){
                AB.sb_bottom=SB;
            }
            SB.Scale (new Vector3(80f, 45f));
            // UI sorting layer at order 5000 draws the borders over anything on that layer with a
            // lower order.
            SB.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
            SB.GetComponent<SpriteRenderer>().sortingOrder = 5000;
            SB.transform.parent = HideBox .transform;
            
            // Setting transform.parent keeps the world position, so the local z is reset to 0 to
            // lay each border on the HideBox plane at z -1000.
            var tmpPos = SB.transform.localPosition;
            tmpPos.z = 0;
            SB.transform.localPosition = tmpPos;
        }
    }

    // Update is called once per frame
    void Update()
    {        
        // A toggle is noticed on the frame after it takes effect, by comparing against the last
        // stored state.
        if (FullScreen != Screen.fullScreen)
        {
            //フルスクリーンにする直前にウィンドウサイズを保存
            if (Screen.fullScreen == true)
            {
                SaveData.Common.displayWidth = Screen.width;
                SaveData.Common.displayHeight = Screen.height;
            }
            else
            {//ウィンドウに戻すときはさっき保存した値で復元
                Screen.SetResolution(SaveData.Common.displayWidth, SaveData.Common.displayHeight, Screen.fullScreen);             
            }
            FullScreen = Screen.fullScreen;
        }
    }

    /// <summary>
    /// Runs on the fixed-timestep tick and recomputes the orthographic size and camera offset from
    /// scratch each time.
    /// </summary>
    void FixedUpdate()
    {
        //　カメラを理想の画面比に入るように小さくする
        float idealScreenRate = MyResolutionSystem.EngineResolutionX / MyResolutionSystem.EngineResolutionY;
        //アプリケーションで使用可能なサイズ
        Rect safeArea = Screen.safeArea;
        float screenRate = 1f * safeArea.width / safeArea.height;

        float idealScreenHeightHalf = MyResolutionSystem.EngineResolutionY / 2f;

        // Screens narrower than the ideal ratio keep the full width visible by growing the half
        // height; e.g. an ideal 16/9 ≈ 1.778 on a 1.5 safe area multiplies it by about 1.185.
        // Wider screens keep the base half height.
        if (screenRate < idealScreenRate)
        {
            idealScreenHeightHalf = (MyResolutionSystem.EngineResolutionY / 2f) * (idealScreenRate / screenRate);
        }

        // Share of the screen height the safe area covers; e.g. 0.9 divides the size by 0.9 and
        // moves the camera down by (1 - 0.9) × EngineResolutionY / 2, truncated to a whole unit by
        // the int cast.
        float ADRate = safeArea.height / Screen.height;

        idealScreenHeightHalf /= ADRate;
        double cameraYPos = (1d - ADRate) * MyResolutionSystem.EngineResolutionY / 2d;
        
        Camera.main.orthographicSize = idealScreenHeightHalf;
        Camera.main.transform.localPosition = new Vector2(0, (int)-cameraYPos);
    }

    // トロフィーを開放する
    public static void UnlockTrophy(int id)
    {
        Debug.Log("UnlockTrophy(" + id + ")");
        // Steam上の実績を解除 ここから
        if (SteamManager.Initialized)
        {
            //一度、自分の達成状況リストを更新する
            if (Steamworks.SteamUserStats.RequestCurrentStats())
            {
                //戻り値で、達成状態を受け取る
                bool m_bAchieved = false;
                // This first block only reads whether the achievement is already unlocked, for
                // logging; the set below runs either way.
                Steamworks.SteamUserStats.GetAchievement(id.ToString(),out m_bAchieved);

                if (m_bAchieved == true)
                {
                    Debug.Log("実績解除OK" + id);
                    // すでに解除すみ
                }
                else
                {
                    Debug.Log("実績解除まだ" + id);
                }
            }
            
            //今回、達成した実績を変更する
            if (Steamworks.SteamUserStats.RequestCurrentStats())
            {
                // The achievement name is id as decimal text, e.g. 7 becomes "7"; StoreStats runs
                // only when SetAchievement reports success.
                if (Steamworks.SteamUserStats.SetAchievement(id.ToString()))
                {
                    //実績を変更したら、必ずStoreStatsを呼ぶ
                    Steamworks.SteamUserStats.StoreStats();
                }
            }
        }
        else
        {
            Debug.Log("Steam初期化まだ");
        }
        //　Steam上の実績を解除　ここまで
    }

    /// <summary>
    /// Unity sends this message when the device reports low memory; the game's cache is cleared,
    /// unused assets are unloaded and a full garbage collection is forced, in that order.
    /// </summary>
    void OnLowMemory()
    {
        Game.ClearCache();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        UnityEngine.Debug.Log("低メモリ！！！！低メモリ！！！！低メモリ！！！！低メモリ！！！！");
    }

    public static void Review()
    {
    }
}
