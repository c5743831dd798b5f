/*
 * Creates and places the game's sprites, buttons, text meshes and toasts, loads textures through
 * two shared caches, and runs scene changes as a stack of additively loaded scenes. Every object
 * it builds is parented under the active scene's root object, which is found because it has the
 * same name as the scene. Sorting order comes from the shared Layer counter, which goes up by 10
 * for each stacked scene and comes back down on return. Static methods cannot start coroutines, so
 * timing goes through the Mono behaviour, which must be assigned before any timed call.
 * ChangeScene and ReturnScene share SceneChangeLock so that only one transition runs at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Rendering;

public sealed class Game : MonoBehaviour
{
	/// <summary>
	/// Root objects of the scenes that lie under the current one. ChangeScene pushes one in
	/// Additive, Overlay and Smooth modes, ReturnScene pops one for each return, and a Single
	/// change clears the stack.
	/// </summary>
	private static Stack<GameObject> sceneHistory = new Stack<GameObject>();

	/// <summary>
	/// Messages that arrived while a toast was on screen. They are shown one by one after the
	/// current toast is destroyed.
	/// </summary>
	private static Queue<string> ToastQueue = new Queue<string>();
	/// <summary>
	/// The toast step that is running now. ShowToast stops it when a toast is shown immediately.
	/// </summary>
	private static Coroutine ToastCoroutine;
	/// <summary>
	/// Sorting order given to new renderers. It rises by 10 for each stacked scene, so after two
	/// additive changes new sprites get 20 and draw over the hidden scenes' objects.
	/// </summary>
	public static int Layer = 0;
	public const int LayerUI = 100;
	public const int LayerBG = -1;
	/// <summary>
	/// Textures taller than 256 pixels go here. Each entry is charged width*height*4, so a 1024x512
	/// image adds 2097152.
	/// </summary>
	public static LRUCache<string, Texture2D> cache = new LRUCache<string, Texture2D>(939524096);
	/// <summary>
	/// Textures 256 pixels tall or less go here, with the same width*height*4 charge as the main
	/// cache.
	/// </summary>
	public static LRUCache<string, Texture2D> longCache = new LRUCache<string, Texture2D>(134217728);
	/// <summary>
	/// Held from the start of ChangeScene or ReturnScene until its coroutines finish. While it is
	/// set, any further change or return request is dropped.
	/// </summary>
	public static bool SceneChangeLock = false;

	/// <summary>
	/// Asset bundles by name, filled by OpenBundle so each name is loaded from disk only once.
	/// </summary>
	public static Dictionary<string, AssetBundle> bundleList = new Dictionary<string, AssetBundle>();
	/// <summary>
	/// Pixels per world unit for every sprite created here. Text and sprite transforms are scaled
	/// by this factor to map one pixel onto one unit.
	/// </summary>
	public const float UNITY_SCALE = 100.0f;

	private static string lastText = "";
	public static bool requestFlag = false;
	/// <summary>
	/// Host used to start every coroutine in this class. It must be set before ShowToast,
	/// ChangeScene or ReturnScene is called.
	/// </summary>
	public static MonoBehaviour Mono;
	public static ViewController ActiveViewController;

	/// <summary>
	/// Loaded from Resources on first use by the sprite and button builders, then reused.
	/// </summary>
	public static Object SpritePrefab;
	public static Object ButtonPrefab;

	/// <summary>
	/// Single replaces every scene and clears the history. Additive hides the old root after
	/// loading. Overlay keeps the old scene visible but turns off its key input. Replace unloads
	/// the current scene without pushing it. Smooth hides the old root only after the new scene has
	/// been activated.
	/// </summary>
	public enum SceneMode {
		Single,
		Additive,
		Overlay,
		Replace,
		Smooth
	}

	/// <summary>
	/// None places the text's upper-left corner at x,y with no centring inside the rect.
	/// </summary>
	public enum TextAlign {
		Center,
		Left,
		Right,
		None
	}

    void Start()
    {
    }

    void Update()
    {
    }

	/// <summary>
	/// Calls next on the coroutine's first step with no null check, unlike CloseWaitDialog.
	/// </summary>
	public static IEnumerator ShowWaitDialog(System.Action next) {
		next();
		yield break;
	}

	public static IEnumerator CloseWaitDialog(System.Action next) {
		if(next != null) {
			next();
		}
		yield break;
	}

	/// <summary>
	/// Waits two frames before the timed wait begins, so even a wait of 0 runs the action two
	/// frames or more after the start.
	/// </summary>
	public static IEnumerator Delay(float wait, System.Action action) {
        yield return null;
        yield return null;
		yield return new WaitForSeconds(wait);
		action();
	}

	/// <summary>
	/// Runs the action at once and then every wait seconds with no end. The caller must stop the
	/// coroutine.
	/// </summary>
	public static IEnumerator Interval(float wait, System.Action action) {
		action();
		while(true) {
			yield return new WaitForSeconds(wait);
			action();
		}
	}

	/// <summary>
	/// Calls the action time+1 times: once at once, then once after each interval. For example,
	/// time=3 gives 4 calls spread over 3 intervals.
	/// </summary>
	public static IEnumerator Repeat(float interval, int time, System.Action action) {
		action();
		for(int i = 0; i < time; i++) {
			yield return new WaitForSeconds(interval);
			action();
		}
		yield break;
	}

	public static IEnumerator NextFrame(System.Action action) {
		yield return null;
		action();
	}

	public static IEnumerator WaitWhile(System.Func<bool> predicate, System.Action action) {
		yield return new WaitWhile(predicate);
		action();
	}

	public static IEnumerator EndFrame(System.Action action) {
		yield return new WaitForEndOfFrame();
		action();
	}

	/// <summary>
	/// Moves the target to z=-10000 while the screenshot camera is on, then copies the render
	/// texture named in GameInitialize into a new Texture2D. The position and camera state are
	/// restored afterwards.
	/// </summary>
	public static IEnumerator TakeScreenshot(GameObject target, string name = null, System.Action<Texture2D> callback = null) {
		Vector3 pos = target.transform.position;
		target.transform.position = new Vector3(pos.x, pos.y, -10000.0f);

		StaticViewController svc = GameObject.Find("StaticViewController").GetComponent<StaticViewController>();
		GameObject cam = StaticViewController.ScreenShotCamera;
		cam.gameObject.SetActive(true);
		// Waiting for the end of the frame lets the camera render into the texture before its
		// pixels are read.
		yield return new WaitForEndOfFrame();

		RenderTexture renderTexture = Resources.Load(GameInitialize.ScreenShotTexturePrefabName) as RenderTexture;
		Texture2D captureTexture = new Texture2D(renderTexture.width, renderTexture.height);
		RenderTexture.active = renderTexture;
		// ReadPixels reads from RenderTexture.active, so the assignment above must come first.
		captureTexture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
		captureTexture.Apply();

		if(callback != null) {
			callback(captureTexture);		
		}
        // The capture is destroyed as soon as the callback returns, so the callback must copy
        // whatever it needs before returning.
        Destroy(captureTexture);
		renderTexture = null;
		target.transform.position = pos;
		cam.gameObject.SetActive(false);
		yield break;
	}

	public static byte[] ReadAllBytes(string path) {
		return File.ReadAllBytes(path);
	}

	/// <summary>
	/// Every caller in this class that uses LoadImage reads textures from asset bundles, not from
	/// StreamingAssets.
	/// </summary>
	public static Texture2D LoadImage(string image, bool addCache = true) {
		return LoadBundleImage(image, addCache);
	}

	/// <summary>
	/// Reads a PNG or JPG from StreamingAssets, using the caches first. If no candidate file
	/// exists, it returns a 1x1 clear texture.
	/// </summary>
	public static Texture2D LoadStreamImage(string image, bool addCache = true) {
		Texture2D t = null;
        byte[] b;

        List<string> extentionAndRootList = new List<string>();
        string root = "";

        // Candidates are tried in this order: ui_v_pc/name.png and .jpg, then ui/name for a bare
        // name or the name itself for a path that contains '/'. The first file that exists wins.
        extentionAndRootList.Add(Application.streamingAssetsPath + root + "/" + "ui_v_pc" + "/" + image + ".png");
        extentionAndRootList.Add(Application.streamingAssetsPath + root + "/" + "ui_v_pc" + "/" + image + ".jpg");

        if ( !image.Contains("/")) {
            extentionAndRootList.Add(Application.streamingAssetsPath + root + "/" + "ui" + "/" + image + ".png");
            extentionAndRootList.Add(Application.streamingAssetsPath + root + "/" + "ui" + "/" + image + ".jpg");
        } else {
            extentionAndRootList.Add(Application.streamingAssetsPath + root + "/" + image + ".png");
            extentionAndRootList.Add(Application.streamingAssetsPath + root + "/" + image + ".jpg");
        }
        
        // The main cache is checked before longCache. A hit skips the file read.
        if (image != null && cache.get(image)) {
			t = cache.get(image);
		} else if (image != null && longCache.get(image)) {
			t = longCache.get(image);
		} else {
            string tPath = "";
            for( int i = 0; i < extentionAndRootList.Count; i++ ) {
                if( File.Exists(extentionAndRootList[i])) {
                    tPath = extentionAndRootList[i];
                    break;
                }
            }

            if ( !string.IsNullOrEmpty(tPath)) {
				t = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                b = ReadAllBytes(tPath);
				// LoadImage here resizes the 2x2 placeholder to the image's real size. Passing
				// true marks the texture as no longer readable.
				ImageConversion.LoadImage(t, b, true);
				t.filterMode = FilterMode.Point;
				t.wrapMode = TextureWrapMode.Clamp;
			}
			else {
				//エラー時のテクスチャ代わり
				t = new Texture2D(1, 1, TextureFormat.RGBA32, false);
				t.SetPixel(0, 0, Color.clear);
				t.Apply();
			}
		}
		// A texture goes into at most one cache, chosen by height. For example, 512x128 goes to
		// longCache with a charge of 262144, and nothing is added if either cache already holds
		// the key.
		if (t != null && (image != null) && addCache) {
			if (!longCache.get(image) && !cache.get(image)) {
				if (t.height <= 256) {
					longCache.add(image, t, t.width * t.height * 4);
				} else {
					cache.add(image, t, t.width * t.height * 4);
				}
			}
		}
		return t;
	}

	

	/// <summary>
	/// Tries ui_v_pc/name, then ui/name (or the name itself when it contains '/'), through
	/// AssetBundleManager. If both fail, it returns a 1x1 clear texture.
	/// </summary>
	public static Texture2D LoadBundleImage(string image, bool addCache = true) {
		Texture2D t = null;

		List<string> rootList = new List<string>();
		string root = "";

		rootList.Add(root + "ui_v_pc" + "/" + image);
		if (!image.Contains("/")) {
			rootList.Add(root + "ui" + "/" + image);
		}else {
			rootList.Add(root + image);
		}

		// The first candidate that gives a non-null texture stops the search.
		for (int i = 0; i < rootList.Count; i++) {
			t = AssetBundleManager.LoadTexture2D(rootList[i]);
			if(t != null) {
				break;
			}
		}
			
		//エラー時のテクスチャ代わり
		if (t == null) {
			t = new Texture2D(1, 1, TextureFormat.RGBA32, false);
			t.SetPixel(0, 0, Color.clear);
			t.Apply();
		}

		if (t != null && (image != null) && addCache) {
			if (!longCache.get(image) && !cache.get(image)) {
				if (t.height <= 256) {
					longCache.add(image, t, t.width * t.height * 4);
				}
				else {
					cache.add(image, t, t.width * t.height * 4);
				}
			}
		}
		return t;
	}


	/// <summary>
	/// Looks in both caches and then in Resources. It returns a 1x1 clear texture when nothing is
	/// found.
	/// </summary>
	public static Texture2D LoadResourceImage(string image, bool addCache = true) {
		Texture2D t = null;

		if (image != null && cache.get(image)) {
			t = cache.get(image);
		}
		else if (image != null && longCache.get(image)) {
			t = longCache.get(image);
		}
		else {
			t = Resources.Load<Texture2D>(image);
		}

		//エラー時のテクスチャ代わり
		if (t == null) {
			t = new Texture2D(1, 1);
			t.SetPixel(0, 0, Color.clear);
			t.Apply();
		}

		// Unlike the other loaders, this adds to a cache without first checking whether the key is
		// already present.
		if (t != null && (image != null) && addCache) {
			if (t.height <= 256) {
				longCache.add(image, t, t.width * t.height * 4);
			} else {
				cache.add(image, t, t.width * t.height * 4);
			}
		}
		return t;
	}
		
	/// <summary>
	/// Reuses an already opened bundle. Otherwise it loads StreamingAssets/AssetBundles/name and
	/// stores whatever LoadFromFile returned under that name.
	/// </summary>
	public static AssetBundle OpenBundle(string bundleName) {

		AssetBundle bundle = null;
		if (bundleList.ContainsKey(bundleName) ) {
			bundle = bundleList[bundleName];
		} else {
			bundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/AssetBundles/" + bundleName);
			bundleList.Add(bundleName, bundle);
		}
		return bundle;
	}

	/// <summary>
	/// x and y are screen pixels, with the origin at the top-left and y pointing down. Priority
	/// becomes -z, so a higher priority is nearer the camera.
	/// </summary>
	public static SpriteBase NewSprite(
		float x,
		float y,
		string image,
		float priority = 0.0f,
		bool centerPos = false,
		bool isButtonPrefab = false,
		bool addCache = true
	) {
		return NewSprite(
			LoadImage(image, addCache), 
			x, 
			y, 
			image, 
			priority, 
			new Vector2(0.0f, 0.0f),
			new Vector4(0.0f, 0.0f, 0.0f, 0.0f),
			SpriteDrawMode.Simple,
			centerPos,
			isButtonPrefab,
			addCache
		);
	}
	/// <summary>
	/// Size and border are only used when drawMode is not Simple. A null size leaves the renderer's
	/// size alone.
	/// </summary>
	public static SpriteBase NewSpriteSlice(
		float x,
		float y,
		string image,
		float priority = 0.0f,
		Vector2? size = null,
		Vector4? border = null,
		SpriteDrawMode drawMode = SpriteDrawMode.Sliced,
		bool centerPos = false,
		bool isButtonPrefab = false,
		bool addCache = true
	) {
		return NewSprite(
			LoadImage(image, addCache),
			x,
			y,
			image,
			priority,
			size,
			border,
			drawMode,
			centerPos,
			isButtonPrefab,
			addCache
		);
	}
	/// <summary>
	/// Treats x,y as the image's centre by subtracting half the texture's size, converted by
	/// Deconversion, before the top-left placement.
	/// </summary>
	public static SpriteBase NewSprite_ByCenterXY(
		float x,
		float y,
		string image,
		float priority = 0.0f,
		bool centerPos = false,
		bool isButtonPrefab = false,
		bool addCache = true
	) {
		Texture2D t = LoadImage(image, addCache);
		x = x - MyResolutionSystem.Deconversion(t.width / 2.0f);
		y = y - MyResolutionSystem.Deconversion(t.height / 2.0f);

		return NewSprite(
			t,
			x,
			y,
			image,
			priority,
			new Vector2(0.0f, 0.0f),
			new Vector4(0.0f, 0.0f, 0.0f, 0.0f),
			SpriteDrawMode.Simple,
			centerPos,
			isButtonPrefab,
			addCache
		);
	}
	public static SpriteBase NewSpriteSlice_ByCenterXY(
		float x,
		float y,
		string image,
		float priority = 0.0f,
		Vector2? size = null,
		Vector4? border = null,
		SpriteDrawMode drawMode = SpriteDrawMode.Sliced,
		bool centerPos = false,
		bool isButtonPrefab = false,
		bool addCache = true
	) {
		Texture2D t = LoadImage(image, addCache);
		x = x - MyResolutionSystem.Deconversion(t.width / 2.0f);
		y = y - MyResolutionSystem.Deconversion(t.height / 2.0f);

		return NewSprite(
			t,
			x,
			y,
			image,
			priority,
			size,
			border,
			drawMode,
			centerPos,
			isButtonPrefab,
			addCache
		);
	}

	/// <summary>
	/// Shared builder for every sprite and button. It loads the prefabs lazily, wraps the texture
	/// in a centred sprite at UNITY_SCALE pixels per unit, places and parents the object, then
	/// fills in SpriteBase.
	/// </summary>
	private static SpriteBase NewSprite(
		Texture2D t,
		float x,
		float y,
		string image,
		float priority = 0.0f,
		Vector2? size = null,
		Vector4? border = null,
		SpriteDrawMode drawMode = SpriteDrawMode.Simple,
		bool centerPos = false,
		bool isButtonPrefab = false,
		bool addCache = true
	) {
		Vector4 borderValue = border ?? Vector4.zero;
		Vector2 sizeValue = size ?? Vector2.zero;
		if(Game.SpritePrefab == null) {
			Game.SpritePrefab = Resources.Load("Prefab/Sprite");
		}
		if(Game.ButtonPrefab == null) {
			Game.ButtonPrefab = Resources.Load("Prefab/Button");
		}
		var g = (GameObject)Instantiate(isButtonPrefab ? Game.ButtonPrefab : Game.SpritePrefab, new Vector3(0, 0), Quaternion.identity);
		// FullRect mesh with the converted border, so sliced and tiled modes can stretch the
		// edges.
		Sprite s = Sprite.Create(t, new Rect(0.0f, 0.0f, t.width, t.height), new Vector2(0.5f, 0.5f), UNITY_SCALE, 0, SpriteMeshType.FullRect, MyResolutionSystem.Conversion(borderValue));
		g.GetComponent<SpriteRenderer>().sprite = s;
		g.GetComponent<SpriteRenderer>().sortingOrder = Game.Layer;

		if (drawMode != SpriteDrawMode.Simple) {
			g.GetComponent<SpriteRenderer>().drawMode = drawMode;
			if (sizeValue != Vector2.zero) {
				// The requested size is given in pixels, so it is divided by pixelsPerUnit to give
				// world units.
				g.GetComponent<SpriteRenderer>().size = MyResolutionSystem.Conversion(sizeValue) / s.pixelsPerUnit;
			}
		}
		// Without centerPos, screen coordinates become centred world coordinates with y pointing
		// up. Half the renderer's size is added so that x,y marks the sprite's top-left corner.
		g.transform.position = centerPos
			? new Vector3(x, y, -priority)
			: new Vector3(
				x - MyResolutionSystem.EngineResolutionX / 2f + MyResolutionSystem.Deconversion(g.GetComponent<SpriteRenderer>().size.x * 50.0f),
				-y + MyResolutionSystem.EngineResolutionY / 2f - MyResolutionSystem.Deconversion(g.GetComponent<SpriteRenderer>().size.y * 50.0f),
				-priority
			);
		// Setting the parent keeps the world position just computed. The active scene must have a
		// root object named after the scene.
		g.transform.parent = FindRootObject(SceneManager.GetActiveScene()).transform;
		g.transform.localScale = MyResolutionSystem.Deconversion(new Vector3(UNITY_SCALE, UNITY_SCALE, 1));
		g.name = image;

		SpriteBase sb = g.GetComponent<SpriteBase>();
		sb.InitialPos = new Vector2(x, y);
		sb.Size = new Vector2(t.width, t.height);
		sb.ImageName = image;
		sb.Priority = priority;

		t = null;

		return sb;
	}
		
	/// <summary>
	/// Cuts one cell out of a splitX by splitY sheet. Cells are numbered from the top-left, row by
	/// row.
	/// </summary>
	public static SpriteBase NewSplitSprite(float x, float y, string image, float priority = 0.0f, int splitX = 1, int splitY = 1, int index = 0) {
		if (Game.SpritePrefab == null) {
			Game.SpritePrefab = Resources.Load("Prefab/Sprite");
		}
		var g = (GameObject)Instantiate(Game.SpritePrefab, new Vector3(0, 0), Quaternion.identity);
		Texture2D t = LoadImage(image, true);
		var indexX = index % splitX;
		// index/splitX is an integer division. Rows are flipped because texture rows start at the
		// bottom. For example, with splitX=4, splitY=2 and index=5: column 1, row 2-1-1=0, which
		// is the lower row, the second one down on screen.
		var indexY = (splitY - Mathf.Floor(index / splitX) - 1);

		Sprite s = Sprite.Create(t, new Rect(t.width / splitX * indexX, t.height / splitY * indexY, t.width / splitX, t.height / splitY), new Vector2(0.5f, 0.5f), UNITY_SCALE);
		g.GetComponent<SpriteRenderer>().sprite = s;
		g.GetComponent<SpriteRenderer>().sortingOrder = Game.Layer;
		g.transform.localScale = MyResolutionSystem.Deconversion(new Vector3(UNITY_SCALE, UNITY_SCALE, 1));
		// Uses a fixed 640/360 half-screen offset plus half a cell, so x,y marks the cell's
		// top-left corner.
		g.transform.position = new Vector3(x - 640 + t.width / splitX / 2, -y + 360 - t.height / splitY / 2, -priority);
		g.transform.parent = FindRootObject(SceneManager.GetActiveScene()).transform;
		g.name = image;

		SpriteBase script = g.GetComponent<SpriteBase>();
		script.InitialPos = new Vector2(x, y);
		script.Size = new Vector2(t.width / splitX, t.height / splitY);
		script.ImageName = image;
		script.Priority = priority;

		t = null;
		return script;
	}

	/// <summary>
	/// The key hint sits one priority above the button so it draws in front. The cancel sound
	/// replaces the default click sound.
	/// </summary>
	public static Button BackButton(float x, float y, int priority = 0){
		Button button = NewButton( x, y, "diabt_off", true, priority);
		button.SetPressedImage ("diabt_on", true);
		keyAssignSprite(button.gameObject,"b01_off","b01_off_sub", KeyAssignType.Left, priority+1);
        button.SE_Clicked = GameInitialize.DEFINITION.SE.cancel_default;
        return button;
	}

	public static KeyAssignScript keyAssignSprite(GameObject targetObject,string image, string image_key, KeyAssignType assignType = KeyAssignType.Left, int priority = 0){
		return keyAssignSprite(targetObject, image, image_key, assignType, 0.0f, 0.0f, priority);
	}

	/// <summary>
	/// Under the target it builds a base sprite and a "keyAssign" object holding a gamepad variant
	/// and a keyboard variant of image_key. KeyAssignScript then switches between the two variants.
	/// </summary>
	public static KeyAssignScript keyAssignSprite(GameObject targetObject,string image, string image_key, KeyAssignType assignType, float shiftX, float shiftY, int priority){
		if (targetObject != null) {
			KeyAssignScript keyAssignScript = targetObject.AddComponent<KeyAssignScript>();
			keyAssignScript.assignType = assignType;
			var baseSprite = Game.NewSprite(0, 0, image, priority, false, false, true);
			baseSprite.transform.SetParent(keyAssignScript.transform);
			baseSprite.transform.localPosition = new Vector3(0.0f, 0.0f, baseSprite.transform.localPosition.z);
			keyAssignScript.targetSprite = baseSprite;

			var keyAssignParent = Game.NewGameObject("keyAssign");
			keyAssignParent.transform.SetParent(keyAssignScript.transform);
			keyAssignParent.transform.localPosition = new Vector3(0.0f, 0.0f, keyAssignParent.transform.localPosition.z);

			// The gamepad name is image_key unchanged. The keyboard name comes from
			// GetSpriteName_Keyboard.
			var padSpriteName = GetSpriteName_GamePad(image_key);
			var padBaseSprite = Game.NewSprite(0, 0, padSpriteName, priority + 1, false, false, true);
            padBaseSprite.transform.SetParent(keyAssignParent.transform);
            padBaseSprite.transform.localPosition = new Vector3(0.0f, 0.0f, padBaseSprite.transform.localPosition.z);

			var keyboardSpriteName = GetSpriteName_Keyboard(image_key);
			var keyboardSprite = Game.NewSprite(0, 0, keyboardSpriteName, priority + 1, false, false, true);
            keyboardSprite.transform.SetParent(keyAssignParent.transform);
            keyboardSprite.transform.localPosition = new Vector3(0.0f, 0.0f, keyboardSprite.transform.localPosition.z);

			keyAssignScript.SetKeyAssignSprite(keyAssignParent, padBaseSprite, keyboardSprite);
            // Dividing by lossyScale turns the pixel shift into the pad sprite's local units. Y is
            // negated because screen y points down.
            keyAssignScript.shift = new Vector3(shiftX / padBaseSprite.transform.lossyScale.x, -shiftY / padBaseSprite.transform.lossyScale.y, 0.0f);
            keyAssignScript.KeyAssignUpdate();
            return keyAssignScript;
		}
		return null;
	}

	static string GetSpriteName_GamePad(string str) {
		return str ;
	}

	/// <summary>
	/// The listed names get "2" appended for their keyboard art, so "b01_off_sub" becomes
	/// "b01_off_sub2". Any other name is returned unchanged.
	/// </summary>
	static string GetSpriteName_Keyboard(string str) {
		switch (str) {
			case "b01_off_sub":
			case "bs01_l_off_sub":
			case "bs01_r_off_sub":
			case "gmm_auto_sub":
			case "gmm_log_sub":
			case "gmm_skip_sub":
			case "gpm_menu_sub":
				str = str + "2";
				break;
		}
		return str;
	}

    /// <summary>
    /// Only this builder and NewButton_ByCenterXY apply SetPressedSound. The Slice builders keep
    /// the default click sound.
    /// </summary>
    public static Button NewButton(
		float x,
		float y,
		string image,
		bool setKeyAssign = false,
		float priority = 0.0f,
		string text = null,
		bool addCache = true,
		int pt = 32,
		Color c = new Color(),
		bool enableAutoPressedSound = false,
		int sePressedOverride_seNumber = -1
	) {
		return SetPressedSound(NewButton(
			LoadImage(image, addCache), 
			x, 
			y, 
			image, 
			setKeyAssign, 
			priority, 
			new Vector2(0.0f, 0.0f),
			new Vector4(0.0f, 0.0f, 0.0f, 0.0f),
			SpriteDrawMode.Simple,
			text,
			addCache,
			pt,
			c
		), enableAutoPressedSound, sePressedOverride_seNumber);
	}
	public static Button NewButtonSlice(
		float x,
		float y,
		string image,
		bool setKeyAssign,
		float priority = 0.0f,
		Vector2? size = null,
		Vector4? border = null,
		SpriteDrawMode drawMode = SpriteDrawMode.Sliced,
		string text = null,
		bool addCache = true,
		int pt = 32,
		Color c = new Color()
	) {
		return NewButton(
			LoadImage(image, addCache),
			x,
			y,
			image,
			setKeyAssign,
			priority,
			size,
			border,
			drawMode,
			text,
			addCache,
			pt,
			c
		);
	}
	public static Button NewButton_ByCenterXY(
		float x,
		float y,
		string image,
		bool setKeyAssign = false,
		float priority = 0.0f,
		string text = null,
		bool addCache = true,
		int pt = 32,
		Color c = new Color(),
		bool enableAutoPressedSound = false,
		int sePressedOverride_seNumber = -1
	) {
		Texture2D t = LoadImage(image, addCache);
		// t.width/2 is an integer division here, while the sprite versions divide by 2.0f. A
		// 101-pixel-wide texture shifts by 50 here and by 50.5 there.
		x = x - MyResolutionSystem.Deconversion(t.width / 2);
		y = y - MyResolutionSystem.Deconversion(t.height / 2);
		return SetPressedSound(NewButton(
			t,
			x,
			y,
			image,
			setKeyAssign,
			priority,
			new Vector2(0.0f, 0.0f),
			new Vector4(0.0f, 0.0f, 0.0f, 0.0f),
			SpriteDrawMode.Simple,
			text,
			addCache,
			pt,
			c
		), enableAutoPressedSound, sePressedOverride_seNumber);
	}

	// 押した時に鳴らすSEを差し替える
	static Button SetPressedSound(Button button, bool enableAutoPressedSound, int seNumber) {
		// The override needs both the flag and a number of 0 or more. The default of -1 keeps the
		// submit sound set in NewButton.
		if (enableAutoPressedSound && seNumber >= 0) {
			button.SE_Clicked = seNumber;
		}
		return button;
	}
	public static Button NewButtonSlice_ByCenterXY(
		float x,
		float y,
		string image,
		bool setKeyAssign,
		float priority = 0.0f,
		Vector2? size = null,
		Vector4? border = null,
		SpriteDrawMode drawMode = SpriteDrawMode.Sliced,
		string text = null,
		bool addCache = true,
		int pt = 32,
		Color c = new Color()
	) {
		Texture2D t = LoadImage(image, addCache);
		x = x - MyResolutionSystem.Deconversion(t.width / 2);
		y = y - MyResolutionSystem.Deconversion(t.height / 2);
		return NewButton(
			t,
			x,
			y,
			image,
			setKeyAssign,
			priority,
			size,
			border,
			drawMode,
			text,
			addCache,
			pt,
			c
		);
	}
	private static Button NewButton(
		Texture2D t,
		float x,
		float y,
		string image,
		bool setKeyAssign,
		float priority = 0.0f,
		Vector2? size = null,
		Vector4? border = null,
		SpriteDrawMode drawMode = SpriteDrawMode.Simple,
		string text = null,
		bool addCache = true,
		int pt = 32,
		Color c = new Color()
	) {
		// Built on the Button prefab, always without centerPos, so x,y is the top-left corner.
		GameObject g = NewSprite(t, x, y, image, priority, size, border, drawMode, false, true, addCache).gameObject;

		Button button = g.GetComponent<Button>();
        button.InitialPos = new Vector2(x, y);
		button.NormalImage = g.GetComponent<SpriteRenderer>().sprite;
		button.NormalImageName = image;
		button.NormalImage_NotKeyAssign= g.GetComponent<SpriteRenderer>().sprite;
		if (setKeyAssign) {
			button.SetNormalImage_Key(image);
		}
		g.name = image;

		// The world bounds are divided by the object's scale so that the collider, which is sized
		// in local units, matches the visible sprite.
		button.GetComponent<BoxCollider2D>().size = button.gameObject.GetComponent<Renderer>().bounds.size /  button.gameObject.transform.localScale.x;
		if (text != null) {
			Bounds bound = g.GetComponent<Renderer>().bounds;
			// The label is centred in a rect the size of the button, 10 priority steps in front of
			// it.
			GameObject textobj = NewText(x, y, (int)priority + 10, text, pt, new Rect(x, y, bound.size.x, bound.size.y), c, TextAlign.Center);

			textobj.transform.parent = button.transform;
			button.Text = textobj;
		}

        // Default sounds are set last, so callers such as BackButton and SetPressedSound must set
        // theirs after this returns.
        button.SE_Selected = GameInitialize.DEFINITION.SE.select_default;
        button.SE_Clicked = GameInitialize.DEFINITION.SE.submit_default;


        return button;
	}

	/// <summary>
	/// Invisible clickable area of w by h pixels, built from the "empty" image. Its name is
	/// "Button" followed by the priority.
	/// </summary>
	public static Button NewEmptyButton(float x, float y, float w, float h, float priority = 0.0f){
		Button button = NewButton(x, y, "empty", false, priority);
        // Moves by half the size so that x,y becomes the area's top-left corner.
        button.gameObject.transform.Translate(w/2, -h/2, 0);
		// The object is scaled up only for as long as it takes to read the renderer's bounds into
		// the collider. The scale is then reset to 1.
		button.transform.localScale = new Vector3(w*UNITY_SCALE, h*UNITY_SCALE, 1);
		button.GetComponent<BoxCollider2D>().size = button.gameObject.GetComponent<Renderer>().bounds.size;
		button.transform.localScale = new Vector3(1, 1, 1);
        button.name = "Button" + priority.ToString();
        return button;
	}

	public static MyAnimationObject NewAnimationObject(float x, float y, float priority) {
		GameObject g = Game.NewGameObject();
		MyAnimationObject anim = g.AddComponent<MyAnimationObject>();
		anim.x = x;
		anim.y = y;
		anim.priority = priority;
		return anim;
	}

	/// <summary>
	/// Mirrors NewText's prefab choice: 64 when the large text prefab is used, 16 for the small
	/// one.
	/// </summary>
	public static int GetMeshSize(int fontsize) {
		if (fontsize >= 20 || Screen.width > 1024) {
			return 64;
		}
		return 16;
	}

	public static GameObject NewText(
		float x,
		float y,
		int priority,
		string str,
		int fontsize,
		Rect inRect,
		Color color = new Color(),
		Game.TextAlign align = Game.TextAlign.Center
	) {
		return NewText(
			FontManager.GetSystemFontResource(),
			x,
			y,
			priority,
			str,
			fontsize,
			inRect,
			color,
			align
		);
	}

	/// <summary>
	/// Lays text out inside inRect according to align. Unless the colour is black, it adds a black
	/// drop shadow and, when a TextBase is present, an outline that can be switched on and off.
	/// </summary>
	public static GameObject NewText(
		FontResource fontResource,
		float x,
		float y,
		int priority,
		string str,
		int fontsize,
		Rect inRect,
		Color color = new Color(),
		Game.TextAlign align = Game.TextAlign.Center
	) {
		lastText = str;
		// "@n" in a string marks a line break.
		str = str.Replace("@n", "\n");
		// The default Color() is all zeros, which is treated as "not given" and turned into opaque
		// white.
		if (color == new Color()) {
			color = new Color(1, 1, 1, 1);
		}
		GameObject g;
		if (fontsize >= 20 || Screen.width > 1024) {
			g = Instantiate(fontResource.TextPrefab, new Vector3(0, 0), Quaternion.identity);
		} else {
			g = Instantiate(fontResource.SmallTextPrefab, new Vector3(0, 0), Quaternion.identity);
		}
		TextMesh tm = g.GetComponent<TextMesh>();
		tm.text = str;
		tm.anchor = TextAnchor.UpperLeft;
		tm.color = color;
		// At 4K the glyph mesh is denser and characters are drawn at two-thirds the scale. For
		// size 32, characterSize is 0.04 at 4K and 0.06 otherwise.
		if ( GameInitialize.InitialResolution == MyResolutionSystem.MyResolution.res4K ) {
			tm.fontSize = 96;
			tm.characterSize = fontsize * 0.010f * 0.25f * 0.5f;
		} else {
			tm.fontSize = 64;
			tm.characterSize = fontsize * 0.010f * 0.25f * 0.75f;
		}
		
		tm.GetComponent<Renderer>().sortingOrder = Game.Layer;
		if (color != Color.black) {
			TextBase textBase = g.GetComponent<TextBase>();
			// All eight copies are made before any is parented under tm, so no copy carries
			// earlier shadows as children.
			TextMesh bk = Instantiate(tm);
			TextMesh bk2 = Instantiate(tm);
			TextMesh bk3 = Instantiate(tm);
			TextMesh bk4 = Instantiate(tm);
			TextMesh bk5 = Instantiate(tm);
			TextMesh bk6 = Instantiate(tm);
			TextMesh bk7 = Instantiate(tm);
			TextMesh bk8 = Instantiate(tm);
			float offset = 0.010f;

			bk.transform.parent = tm.transform;
			bk.color = Color.black;
			bk.transform.Translate(offset, -offset, 5.0f);

			// The other seven copies form an outline in all eight directions under one object,
			// which SaveData.Common.TextOutline switches on or off.
			if (textBase != null) {
				textBase.outline = new GameObject();
				textBase.outline.transform.SetParent(textBase.transform);
                textBase.outline.transform.localPosition = Vector3.zero;
                textBase.outline.transform.localScale = Vector3.one;
                bk2.transform.parent = textBase.outline.transform;
                bk2.color = Color.black;
                bk2.transform.Translate(offset, offset, 5.0f);

                bk3.transform.parent = textBase.outline.transform;
                bk3.color = Color.black;
                bk3.transform.Translate(-offset, offset, 5.0f);

                bk4.transform.parent = textBase.outline.transform;
                bk4.color = Color.black;
                bk4.transform.Translate(-offset, -offset, 5.0f);

                bk5.transform.parent = textBase.outline.transform;
                bk5.color = Color.black;
                bk5.transform.Translate(offset, 0.0f, 5.0f);

                bk6.transform.parent = textBase.outline.transform;
                bk6.color = Color.black;
                bk6.transform.Translate(-offset, 0.0f, 5.0f);

                bk7.transform.parent = textBase.outline.transform;
                bk7.color = Color.black;
                bk7.transform.Translate(0.0f, offset, 5.0f);

                bk8.transform.parent = textBase.outline.transform;
                bk8.color = Color.black;
                bk8.transform.Translate(0.0f, -offset, 5.0f);
                textBase.outline.SetActive(SaveData.Common.TextOutline);
			}
		}

		// The bounds are measured before the UNITY_SCALE scaling below, which is why they are
		// multiplied by UNITY_SCALE to give pixels.
		Vector3 tmSize = g.GetComponent<Renderer>().bounds.size;
		if (align == Game.TextAlign.Left) {
			g.transform.position = new Vector3(x - 640, -y + 360 - (inRect.height - tmSize.y * UNITY_SCALE) / 2, -priority);
		}
		if (align == Game.TextAlign.Center) {
			// For example, with inRect 1280 wide and text 300 pixels wide, x becomes x-640+490, so
			// the text is centred horizontally. Vertically it is always centred in inRect.height.
			g.transform.position = new Vector3(x - 640 + (inRect.width - tmSize.x * UNITY_SCALE) / 2, -y + 360 - (inRect.height - tmSize.y * UNITY_SCALE) / 2, -priority);
		}
		if (align == Game.TextAlign.Right) {
			g.transform.position = new Vector3(x - 640 + (inRect.width - tmSize.x * UNITY_SCALE), -y + 360 - (inRect.height - tmSize.y * UNITY_SCALE) / 2, -priority);
		}
		if(align == Game.TextAlign.None) {
			g.transform.position = new Vector3(x - 640, -y + 360, -priority);
		}

		g.transform.localScale = new Vector3(UNITY_SCALE, UNITY_SCALE, 1);
		return g;
	}

	public static GameObject NewText_Center(float x, float y, int priority, string str, float fontsize, Color color = new Color(), int maxwidth = -1) {
		return NewText_Center(FontManager.GetSystemFontResource(), x, y, priority, str, fontsize, color, maxwidth);
	}
	/// <summary>
	/// Places the text's centre at x,y. When maxwidth is positive, the text is shrunk to fit that
	/// width.
	/// </summary>
	public static GameObject NewText_Center(FontResource fontResource, float x, float y, int priority, string str, float fontsize, Color color = new Color(), int maxwidth = -1) {
		lastText = str;
		str = str.Replace("@n", "\n");
		if (color == new Color()) {
			color = new Color(1, 1, 1, 1);
		}
		GameObject g;
		if (fontsize >= 20 || Screen.width > 1024) {
			g = Instantiate(fontResource.TextPrefab, new Vector3(0, 0), Quaternion.identity);
		} else {
			g = Instantiate(fontResource.SmallTextPrefab, new Vector3(0, 0), Quaternion.identity);
		}
		TextMesh tm = g.GetComponent<TextMesh>();
		tm.text = str;
		tm.anchor = TextAnchor.MiddleCenter;
		tm.color = color;
		tm.characterSize = fontsize * 0.010f * 0.25f * 0.75f;
		if (maxwidth > 0) {
			Vector3 tmSize = g.GetComponent<Renderer>().bounds.size;
			if (tmSize.x * UNITY_SCALE > maxwidth) {
				// The font size is scaled by maxwidth over the measured width. For example, size
				// 32 and 500 pixels with maxwidth 400 give size 25.6 and characterSize 0.048.
				fontsize = fontsize * maxwidth / (tmSize.x * UNITY_SCALE);
				tm.characterSize = fontsize * 0.010f * 0.25f * 0.75f;
			}
		}

		tm.GetComponent<Renderer>().sortingOrder = Game.Layer;
		if (color != Color.black) {
			TextMesh bk = Instantiate(tm);
			bk.transform.parent = tm.transform;
			bk.color = Color.black;
			bk.transform.Translate(0.010f, -0.010f, 5.0f);
		}
		g.transform.position = new Vector3(x - 640, -y + 360, -priority);
		g.transform.localScale = new Vector3(UNITY_SCALE, UNITY_SCALE, 1);
		return g;
	}

	public static TextMesh CreateText(
		float localPosX, 
		float localPosY, 
		string text,
		Color color, 
		TextAnchor anchor, 
		int fontSize, 
		int priority,
		Transform parent
	) {
		return CreateText(
			FontManager.GetSystemFontResource(),
			localPosX,
			localPosY,
			text,
			color,
			anchor,
			fontSize,
			priority,
			parent
		);
	}
	/// <summary>
	/// Attaches a text mesh to the parent at local coordinates. The z value of -priority is set
	/// before parenting and then kept as the local z.
	/// </summary>
	public static TextMesh CreateText(
		FontResource fontResource,
		float localPosX,
		float localPosY,
		string text,
		Color color,
		TextAnchor anchor,
		int fontSize,
		int priority,
		Transform parent
	) {
		TextMesh textMesh = Instantiate(fontResource.TextMeshPrefab, new Vector3(0, 0, -priority), Quaternion.identity);
		textMesh.transform.SetParent(parent);
		textMesh.transform.localPosition = new Vector3(localPosX, localPosY, textMesh.transform.localPosition.z);
		textMesh.anchor = anchor;
		textMesh.characterSize = 4;
		textMesh.fontSize = fontSize;
		textMesh.color = color;
		textMesh.text = text;
		textMesh.gameObject.GetComponent<MeshRenderer>().sortingOrder = Game.Layer;
		return textMesh;
	}

	/// <summary>
	/// Only Dust maps to a prefab. Any other value returns null without creating anything.
	/// </summary>
	public static GameObject CreateParticle(Particle particle, int priority){
		GameObject ret = null;
		string prefabName = "";

		switch (particle) {
		case Particle.Dust:
			prefabName = "Particle_Dust";
			break;
		default:
			break;
		}

		if (!string.IsNullOrEmpty(prefabName)) {
			ret = Instantiate(Resources.Load<GameObject>("Prefab/" + prefabName), new Vector3(0, 0, -priority), Quaternion.identity);
			ret.transform.parent = FindRootObject(SceneManager.GetActiveScene()).transform;
			ret.transform.localScale = Vector3.one;
		}
		return ret;
	}

    public static GameObject NewGameObject(string name){
		GameObject obj = NewGameObject();
		obj.name = name;
		return obj;
	}

	/// <summary>
	/// Creates an empty object under the active scene's root so that it is unloaded with that
	/// scene.
	/// </summary>
	public static GameObject NewGameObject() {
		GameObject g = new GameObject();
		g.transform.parent = FindRootObject(SceneManager.GetActiveScene()).transform;
		return g;
	}

	/// <summary>
	/// Only one toast exists at a time, found by the name "Toast". New messages wait in ToastQueue
	/// and are shown 0.5 seconds after the previous toast is destroyed. Immediately drops the queue
	/// and stops the shown toast's timer.
	/// </summary>
	public static void ShowToast(string str, bool Immediately = false) {
		Debug.Log("Toast" + ToastQueue.Count);
		GameObject toast = GameObject.Find("Toast");
		if (toast != null) {
			if (Immediately) {
				ToastQueue.Clear();
				Mono.StopCoroutine(ToastCoroutine);
				Destroy(toast);
			} else {
				ToastQueue.Enqueue(str);
				return;
			}
		}
		GameObject g = new GameObject();
		g.name = "Toast";
		SpriteBase sprite = NewSprite(0, -72, "black", 0, false, false, true);
		sprite.GetComponent<Renderer>().sortingOrder = Game.LayerUI;
		sprite.Scale(new Vector3(80, 4.5f, 1));
        sprite.gameObject.SetAlpha(0.6f);
		sprite.gameObject.transform.parent = g.transform;
		// The toast is kept across scene loads, so a scene change does not cut it short.
		DontDestroyOnLoad(g);

		GameObject text = NewText(0, -72, 1, str, 32, new Rect(0, 0, 1280, 72), Color.white, Game.TextAlign.Center);
		text.gameObject.transform.parent = g.transform;
		text.GetComponent<Renderer>().sortingOrder = Game.LayerUI;

		iTween.MoveTo(g, new Vector3(0, -72, 0), 0.3f);
		// Steps: slide in over 0.3s, hold for 2.0s, slide out over 0.3s, destroy, then show the
		// next queued message after 0.5s. Each Delay also waits two frames.
		ToastCoroutine = Mono.StartCoroutine(Delay(0.3f, () => {
			ToastCoroutine = Mono.StartCoroutine(Delay(2.0f, () => {
				iTween.MoveTo(g, new Vector3(0, 72, 0), 0.3f);
				ToastCoroutine = Mono.StartCoroutine(Delay(0.3f, () => {
					Destroy(g);
					if (ToastQueue.Count > 0) {
						Mono.StartCoroutine(Delay(0.5f, () => {
							ShowToast(ToastQueue.Dequeue());
						}));
					}
				}));
			}));
		}));
	}

	/// <summary>
	/// Builds one centred sprite for each image name, in the order given, for frame animation.
	/// </summary>
	public static Sprite[] NewFrameAnimation(string[] anim) {
		Sprite[] spr = new Sprite[anim.Length];
		for (int i = 0; i < anim.Length; i++) {
			Texture2D t = LoadImage(anim[i]);
			Sprite s = Sprite.Create(t, new Rect(0.0f, 0.0f, t.width, t.height), new Vector2(0.5f, 0.5f), UNITY_SCALE);
			spr[i] = s;
		}
		return spr;
	}

	//次のシーンへ切り替え
	//fadeTime: 切り替え開始時からfadeアニメが終わるまでの時間
	public static void ChangeScene(string name) {
		ChangeScene(name, 0.5f, Game.SceneMode.Additive);
	}
	public static void ChangeScene(string name, Game.SceneMode mode) {
		ChangeScene(name, 0.5f, mode);
	}
	public static void ChangeScene(string name, float fadeTime) {
		ChangeScene(name, fadeTime, Game.SceneMode.Additive);
	}
	/// <summary>
	/// The lock is taken before anything else and released at the end of ChangeSceneNext.
	/// </summary>
	public static void ChangeScene(string name, float fadeTime, Game.SceneMode mode) {
		if (SceneChangeLock) {
			Debug.Log("SceneChangeLock");
			return;
		}

		SoundController.StopSE();

		SceneChangeLock = true;
		if (StaticViewController.Loading != null) {
			StaticViewController.Loading.gameObject.SetAlpha(1.0f);
			iTween.FadeTo(StaticViewController.Loading.gameObject, iTween.Hash("loopType", "pingpong", "alpha", 0.2f, "time", 1));
			StaticViewController.Loading.gameObject.SetActive(true);
		}
		bool overlay = (mode == Game.SceneMode.Overlay);
		bool smooth = (mode == Game.SceneMode.Smooth);
		// Overlay and Smooth never fade and force fadeTime to 0, so the wait before loading and
		// the fade back in are both instant.
		if (!overlay && !smooth && fadeTime > 0) {
			iTween.FadeTo(GameObject.Find("FadeSprite"), iTween.Hash("alpha", 1, "time", fadeTime));
		} else {
			fadeTime = 0.0f;
		}

		Debug.Log("SceneHistoryCount=" + sceneHistory.Count);

		UnityAction OnEnd = null;
		// Unloading unused assets starts before the delayed load, while the fade-out plays.
		Resources.UnloadUnusedAssets();
		Mono.StartCoroutine(Delay(overlay ? 0.01f : fadeTime, () => {
			AsyncOperation ope;

			// The old root is hidden only after the new scene has finished loading, plus one short
			// delay, so it stays on screen until then.
			if (mode == Game.SceneMode.Additive) {
				GameObject g = FindRootObject(SceneManager.GetActiveScene());
				sceneHistory.Push(g);
				Layer += 10;
				ope = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
				SceneBase scene = g.GetComponent<SceneBase>();
				Mono.StartCoroutine(Game.WaitWhile(() => {
					return !ope.isDone;
				}, () => {
					Game.Mono.StartCoroutine(Game.Delay(0.01f, () => {
						scene.gameObject.SetActive(false);
					}));
				}));
			}
			else if (mode == Game.SceneMode.Replace) {
				FindRootObject(SceneManager.GetActiveScene()).GetComponent<SceneBase>().key.Enabled = false;
				SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
				ope = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
			} 
			else if (mode == Game.SceneMode.Overlay) {
				// The old scene stays visible and active, and only its key input is turned off, so
				// it shows beneath the new one.
				GameObject g = FindRootObject(SceneManager.GetActiveScene());
				sceneHistory.Push(g);
				g.GetComponent<SceneBase>().key.Enabled = false;
				Layer += 10;
				ope = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
			}
			else if(mode == Game.SceneMode.Smooth) {
				GameObject g = FindRootObject(SceneManager.GetActiveScene());
				sceneHistory.Push(g);
				Layer += 10;
				ope = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
				SceneBase scene = g.GetComponent<SceneBase>();
				// Hidden in ChangeSceneNext after the new scene's SceneActivate, so nothing blank
				// appears between the two scenes.
				OnEnd = () => {
					scene.gameObject.SetActive(false);
				};
			}
			else {
				// A Single load discards every stacked scene, so the history and Layer start again
				// from zero.
				sceneHistory.Clear();
				Layer = 0;
				ope = SceneManager.LoadSceneAsync(name, LoadSceneMode.Single);
			}

			Mono.StartCoroutine(ChangeSceneNext(ope, fadeTime, overlay, OnEnd));
		}));
	}

	/// <summary>
	/// Polls the load each frame, hides the loading indicator, activates whatever scene is active
	/// at that point, fades back in, and runs OnEnd. The lock is released only after the fade time
	/// has passed.
	/// </summary>
	static IEnumerator ChangeSceneNext(AsyncOperation ope, float fadeTime, bool overlay, UnityAction OnEnd = null) {
		while(!ope.isDone) {
			yield return null;
		}

		if (StaticViewController.Loading != null) {
			iTween.Stop(StaticViewController.Loading.gameObject);
			StaticViewController.Loading.gameObject.SetActive(false);
		}

		FindRootObject(SceneManager.GetActiveScene()).GetComponent<SceneBase>().SceneActivate();
		if(!overlay) {
			iTween.FadeTo(GameObject.Find("FadeSprite"), iTween.Hash("alpha", 0, "time", fadeTime));
		}
		if(OnEnd != null) {
			OnEnd.Invoke();
		}
		yield return null;
		if (!overlay) {
			yield return new WaitForSeconds(fadeTime);
		}
		SceneChangeLock = false;
	}

	/// <summary>
	/// Each ReturnScene overload fills in fadeTime 0.5, immediate false and no OnEnd unless the
	/// caller gives them.
	/// </summary>
	public static void ReturnScene() {
		ReturnScene(null, 0.5f, false);
	}
	public static void ReturnScene(string name) {
		ReturnScene(name, 0.5f, false);
	}
	public static void ReturnScene(string name, bool immediate) {
		ReturnScene(name, 0.5f, immediate);
	}
	public static void ReturnScene(string name, float fadeTime) {
		ReturnScene(name, fadeTime, false);
	}
	public static void ReturnScene(string name, float fadeTime, UnityAction OnEnd) {
		ReturnScene(name, fadeTime, false, OnEnd);
	}
	public static void ReturnScene(string name, float fadeTime, bool immediate) {
		ReturnScene(name, fadeTime, immediate, null);
	}
	/// <summary>
	/// Returns to the previous scene on the history stack. The fade-in is started in the same
	/// callback as the unload, so it overlaps the unload. With a single scene loaded it falls back
	/// to loading name in Single mode; if name is null or empty in that case, nothing is loaded and
	/// SceneChangeLock is released.
	/// </summary>
	public static void ReturnScene(string name, float fadeTime, bool immediate, UnityAction OnEnd) {
		if (SceneChangeLock) {
			return;
		}
		SceneChangeLock = true;
		GameObject fade = GameObject.Find("FadeSprite");

		if (!immediate && fadeTime > 0) {
			iTween.FadeTo(fade, iTween.Hash("alpha", 1, "time", fadeTime));
		}

		Game.Mono.StartCoroutine(Delay(immediate ? 0.01f : fadeTime, () => {
			if (!immediate && fadeTime > 0) {
				iTween.FadeTo(fade, iTween.Hash("alpha", 0, "time", fadeTime));
			}
			// More than one loaded scene means there is a stacked scene to go back to.
			if (SceneManager.sceneCount > 1) {
				Layer -= 10;
				GameObject g = sceneHistory.Pop();
				Debug.Log("Pop" + g.name);
				g.SetActive(true);

				SceneBase scene = g.GetComponent<SceneBase>();
				scene.key.Enabled = true;
				// The scene being unloaded is the active one, taken before SetActiveScene moves
				// the active scene to the revealed scene.
				Scene unloadScene = SceneManager.GetActiveScene();
				AsyncOperation op = SceneManager.UnloadSceneAsync(unloadScene);
				Game.Mono.StartCoroutine(Game.WaitWhile(() => {
					return !op.isDone;
				}, () => {
					// Once the unload finishes, the revealed root's scene becomes active again.
					// Objects created after this are parented there.
					SceneManager.SetActiveScene(FindBelongScene(g));
					scene.SceneActivate();
					if(OnEnd != null){
						OnEnd.Invoke();
					}
					SceneChangeLock = false;
				}));

			} else if(!string.IsNullOrEmpty(name)) {
				Layer = 0;
				AsyncOperation ope = SceneManager.LoadSceneAsync(name, LoadSceneMode.Single);
				Mono.StartCoroutine(ChangeSceneNext(ope, fadeTime, false, OnEnd));
			} else {
				SceneChangeLock = false;
			}
		}));
	}

	/// <summary>
	/// Climbs to the top-most ancestor, then searches the root objects of every loaded scene for
	/// it. It returns the active scene when none matches.
	/// </summary>
	public static Scene FindBelongScene(GameObject obj) {
		GameObject g = obj;
		while (g.transform.parent != null) {
			g = g.transform.parent.gameObject;
		}
		for (int i = 0; i < SceneManager.sceneCount; i++) {
			Scene scene = SceneManager.GetSceneAt(i);
			GameObject[] roots = scene.GetRootGameObjects();
			foreach (GameObject gg in roots) {
				if (gg == g) return scene;
			}
		}
		return SceneManager.GetActiveScene();
	}

	/// <summary>
	/// Returns the root object whose name equals the scene name, or null. Callers such as
	/// NewGameObject read its transform at once, so every scene used here needs such a root.
	/// </summary>
	public static GameObject FindRootObject(Scene scene) {
		string name = scene.name;
		GameObject[] roots = scene.GetRootGameObjects();
		if (roots != null) {
			foreach (GameObject g in roots) {
				if (g.name == name) return g;
			}
		}
		Debug.Log("FindRootObject失敗");
		return null;
	}
	/// <summary>
	/// Returns null when no scene of that name is loaded.
	/// </summary>
	public static GameObject FindRootObject(string sceneName) {
		if (SceneManager.GetSceneByName(sceneName).IsValid()) {
			return FindRootObject(SceneManager.GetSceneByName(sceneName));
		}
		return null;
	}

	public static void UnlockTrophy(int id) {
		StaticViewController.UnlockTrophy(id);
	}

	public static void ClearCache() {
		cache.RemoveAll();
		longCache.RemoveAll();
		FontManager.ClearCache();
	}

	public static void Vibrate() {
	}

	/// <summary>
	/// While shown, the indicator fades back and forth between alpha 1 and 0.2 over one second.
	/// Hiding it stops that tween.
	/// </summary>
	public static void ShowLoading(bool show){
		if (StaticViewController.Loading != null) {
			if (show) {
				StaticViewController.Loading.gameObject.SetAlpha(1.0f);
				iTween.FadeTo(StaticViewController.Loading.gameObject, iTween.Hash("loopType", "pingpong", "alpha", 0.2f, "time", 1));
			} else {
				iTween.Stop(StaticViewController.Loading.gameObject);
			}
			StaticViewController.Loading.gameObject.SetActive(show);
		}
	}

	static IEnumerator PS4Light() {
		yield return null;
	}

	/// <summary>
	/// Removes a single leading character that matches the class 、, | or 。.
	/// </summary>
	public static string Kinsoku(string str){
		str = Regex.Replace(str, "^[、|。]", string.Empty);
		return str;
	}

	public static void ReviewDialog() {

	}

	public static void CheckCrack() {
	}

    public static GameObject PlayVideo(string movieName, System.Action OnEnd = null, bool EndBySubmit = false, bool EndByCancel = true, bool EndByR1 = false) {
		return VideoPlayer2.PlayVideo(movieName, OnEnd, EndBySubmit, EndByCancel, EndByR1);
    }
    

	/// <summary>
	/// Returns an empty string when no TextAsset of that name exists.
	/// </summary>
	public static string readText(string fileName) {
		string text = "" ;
		TextAsset Asset =  Resources.Load<TextAsset>(fileName);
		if( Asset != null ) {
			text = Asset.text;
		}
		return text;
	}
	/// <summary>
	/// Script times are tenths of a second under "ds", and under any unknown setting, and
	/// milliseconds under "ms". For example, 15 becomes 1.5s or 0.015s.
	/// </summary>
	public static float ConvertScriptTime(int scriptTime) {
		switch (GameInitialize.DEFINITION.SCRIPT_SETTING.TimeSpecification) {
			case "ds":
				return 0.1f * scriptTime;
			case "ms":
				return 0.001f * scriptTime;
		}
		return 0.1f * scriptTime;
	}


    /// <summary>
    /// Replaces every $var[name] with the saved value. For example, "HP $var[hp]!" with hp set to
    /// 10 becomes "HP 10!". Because it loops until no "$var[" remains, a value that itself contains
    /// one is expanded again.
    /// </summary>
    public static string ReplaceVariableData( string org ){
        string ret = org;
        while( ret.Contains("$var[") ){ 

            int startIndex = ret.IndexOf("$var[");
            int endIndex = ret.IndexOf("]",startIndex);

            string varName = ret.Substring(startIndex + "$var[".Length, endIndex - startIndex - "$var[".Length );
            ret = ret.Substring(0, startIndex) + SaveData.GetVariable(varName) + ret.Substring(endIndex + "]".Length ) ;
        }

        return ret;
    }

	/// <summary>
	/// 指定したシーンがロード済みかどうかを返す
	/// </summary>
	public static bool IsSceneLoaded(string sceneName) {
		int sceneCount = SceneManager.sceneCount;
		for(int i=0; i< sceneCount; ++i) {
			Scene s = SceneManager.GetSceneAt(i);
			// A scene that is still loading does not count as loaded.
			if(s.name == sceneName && s.isLoaded) return true;
		}
		return false;
	}
}
