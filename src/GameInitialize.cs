/*
 * Holds game-wide settings and builds the objects that persist across scenes, in two startup
 * stages. Before the first scene loads, it creates the Game component, an orthographic main
 * camera, and a SoundController whose mixer groups are filled while it is inactive. After the
 * scene loads, it creates the view controller, which needs Camera.main from the first stage, plus
 * the axis reader, the tap effect manager and one more component. Scenes read DEFINITION and the
 * scene-name constants from here.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

/// <summary>
/// ゲーム全体の設定値と起動処理。
/// 起動時に最初のシーンが持っていた常駐オブジェクト（Game.Mono, StaticViewController, SoundController, カメラ等）を作る。
/// </summary>
public static class GameInitialize
{
	/// <summary>
	/// Built once when the class is first used and shared by every scene through
	/// GameInitialize.DEFINITION.
	/// </summary>
	public static DefinitionManager DEFINITION = new DefinitionManager();

	// 素材の解像度とADVエンジンの座標系の解像度
	public static MyResolutionSystem.MyResolution InitialResolution = MyResolutionSystem.MyResolution.resHD;
	public static MyResolutionSystem.MyResolution ADVEngineResolution = MyResolutionSystem.MyResolution.resHD;

	public static bool UseSoundAssetBundle = false;
	public static bool isSubmitkeySwap = false;
	public static float ButtonAnimation_iTweenAlpha = 0.5f;
	public static Language Lang = Language.JP;

	// キャラクター別ボイス音量のグループ（キャラ番号の組）と表示名
	public static int[][] AllCharaVoiceNum = new int[][] { new int[] { 1 } };
	public static string[] AllCharaVoiceName = new string[] { "アキ" };

	// システムフラグ番号
	public static int HorrorFlag = 1;
	public static int SecretScriptFlag = 2;

	// シーン名
	public const string SAVELOAD_SCENE_NAME = "SaveLoadScene";
	public const string OPTION_SCENE_NAME = "OptionScene";
	// ADV_SETTING.GalleryType：空白は GalleryScene（タブとミュージック）、Ihanashi は Ihanashi_GalleryScene
	public static string GALLERY_SCENE_NAME { get { return DEFINITION.ADV_SETTING.GalleryType == "Ihanashi" ? "Ihanashi_GalleryScene" : "GalleryScene"; } }
	public const string ENDLIST_SCENE_NAME = "EndlistScene2";
	public const string EXTRA_SCENE_NAME = "Ihanashi_ExtraScene";

	// Resources内のスクリーンショット用プレハブ
	public const string ScreenShotCameraPrefabName = "Prefab/ScreenShotCamera";
	public const string ScreenShotTexturePrefabName = "Prefab/ScreenShotTexture";

	public const string EndingLicense = "(C) VN Game Project";

	/// <summary>
	/// 最初のシーンが読まれる前に常駐オブジェクトを作る。
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void Initialize()
	{
		// Game.Mono is only set here, so any code that uses it must run after this BeforeSceneLoad
		// step.
		GameObject game = new GameObject("Game");
		Game.Mono = game.AddComponent<Game>();
		Object.DontDestroyOnLoad(game);

		GameObject camera = new GameObject("Main Camera");
		// The MainCamera tag is what lets Camera.main find this object in
		// InitializeAfterSceneLoad.
		camera.tag = "MainCamera";
		Camera cam = camera.AddComponent<Camera>();
		cam.orthographic = true;
		// Half the engine height as orthographic size makes one world unit one engine pixel. For
		// example, a height of 720 gives a size of 360, matching the coordinate maths in
		// GameExtention.
		cam.orthographicSize = MyResolutionSystem.EngineResolutionY / 2f;
		camera.transform.position = new Vector3(0, 0, -5000);
		Object.DontDestroyOnLoad(camera);

		// SoundControllerはAwakeでミキサーグループを使うので、非アクティブで作って設定してから起こす
		AudioMixer mixer = new AudioMixer("AudioMixer");
		GameObject sound = new GameObject("SoundController");
		sound.SetActive(false);
		SoundController controller = sound.AddComponent<SoundController>();
		controller.MixerGroup = new List<AudioMixerGroup>();
		// Five groups are added in this fixed order before activation, so SoundController's Awake
		// sees a complete list.
		foreach (string group in new string[] { "BGM", "SE", "VOICE", "SYSTEM", "MOVIE" }) {
			controller.MixerGroup.Add(new AudioMixerGroup(mixer, group));
		}
		sound.SetActive(true);
	}

	/// <summary>
	/// 最初のシーンが読まれた後に作るもの。スプライトを作るためシーンのルートが要る。
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
	static void InitializeAfterSceneLoad()
	{
		GameObject staticView = new GameObject("StaticViewController");
		StaticViewController svc = staticView.AddComponent<StaticViewController>();
		// This depends on the tagged camera created in Initialize. The BeforeSceneLoad stage
		// always runs first, so Camera.main is set here.
		svc.MainCamera = Camera.main.gameObject;
		Object.DontDestroyOnLoad(staticView);

		GameObject axis = new GameObject("MyAxisUpdate");
		axis.AddComponent<MyAxisUpdate>();

		GameObject tap = new GameObject("TapEffectManager");
		tap.AddComponent<TapEffectManager>();
		Object.DontDestroyOnLoad(tap);

		// ストアのDRMチェック（最初のシーンに置かれていたもの）
		new GameObject("DmmDrm").AddComponent<DmmDrm>();
	}
}
