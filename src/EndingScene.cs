/*
 * Plays a timed ending script. OpenEndingScene queues a task that hands the file name to the
 * loaded scene and calls PlayEnding, which parses each non-blank line into an EndingScript. Every
 * frame, Update advances a clock, either by frame time or from the BGM's playback position, then
 * runs and discards every command whose time has passed, scrolls the staff roll and applies the
 * BGM fade. Commands build child objects under the EndingScene object for staff-roll text, slotted
 * images and an audio source. The R1 key and the End, ToTitle and ToEndlist commands leave the
 * scene, each first clearing run so no further commands fire.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// エンディングシーン
/// </summary>
public class EndingScene : SceneBase
{
    // スクリプトファイル名
    string scriptName = "";
    // スタッフロールのオブジェクトリスト
    List<GameObject> scrollTextList = new List<GameObject>();
    /// <summary>
    /// Container created once by Staffroll; scriptUpdate drives its local y so all staff-roll lines
    /// move together.
    /// </summary>
    GameObject parent_scroll;
    // スタッフロールのスクロール開始時間
    float startTime;
    // スタッフロールのスクロール終了時間
    float endTime;
    // スタッフロールのスクロール終了位置
    float endY;
    // スプライトのオブジェクトリスト
    Dictionary<int, GameObject> ObjectList = new Dictionary<int, GameObject>();
    /// <summary>
    /// Container for slot images, created on the first ImageOn.
    /// </summary>
    GameObject parent;
    // スクリプトの計算用
    bool run = false;
    /// <summary>
    /// Script clock in seconds, compared against each EndingScript.time.
    /// </summary>
    float time = 0;
    // 実行待ちのスクリプトリスト
    List<EndingScript> endingScripts = new List<EndingScript>();
    // スキップ時の動作
    SkipType skipType = SkipType.Return;

    // BGM
    private float VolumeBGM { get { return SaveData.Common.BgmVolume * VolumeBGM_fade; } }
    /// <summary>
    /// Created lazily by PlayBGM(int) and null until a track is requested, so VolumeUpdate and
    /// StopBGM check for null.
    /// </summary>
    AudioSource audioSource;
    /// <summary>
    /// Fade multiplier from 0 to 1, applied on top of the saved BGM volume.
    /// </summary>
    float VolumeBGM_fade = 1;

    // BGM停止設定
    float time_FadeBGM_start = 0;
    /// <summary>
    /// No fade is active unless start is below end; StopBGM resets both to 0 to end a fade.
    /// </summary>
    float time_FadeBGM_end = 0;
    /// <summary>
    /// Script time at which the current BGM began, so a synced clock equals the playback position
    /// plus this offset.
    /// </summary>
    float time_BGMstart = 0;

    // BGMシンクロ設定（Default：true
    bool syncBGM = true;

    #region static module
    /// <summary>
    /// エンディングシーンを有効にする
    /// </summary>
    /// <param name="script">再生するスクリプトのファイル名</param>
    /// <param name="mode">シーンモード</param>
    public static void OpenEndingScene(string script, Game.SceneMode mode = Game.SceneMode.Additive)
    {
        Resources.UnloadUnusedAssets();
        // The task finds the EndingScene object by name; if it is not found, the script name is
        // never set and nothing plays.
        AddSceneChangeTask(() =>
        {
            GameObject obj = GameObject.Find("EndingScene");
            if (obj != null)
            {
                EndingScene scene = obj.GetComponent<EndingScene>();
                scene.scriptName = script;
                scene.PlayEnding();
            }
        });
        Game.ChangeScene("EndingScene", mode);
    }
    #endregion

    protected override void SceneStart()
    {
        base.SceneStart();

        // R1 skips the ending according to the latest SkipType command; Disable matches no case,
        // so the key does nothing.
        key.OnR1Key = () =>
        {
            switch (skipType)
            {
                case SkipType.ToTitle:
                    ToTitle();
                    break;
                case SkipType.ToEndlist:
                    ToEndlist();
                    break;
                case SkipType.Return:
                    Return();
                    break;
            }
        };
    }

    /// <summary>
    /// 演出無しでシーン開始
    /// </summary>
    public void PlayEnding()
    {
        string text = Game.readText(scriptName);
        // A missing or empty script leaves the scene at once through End rather than waiting on an
        // empty command list.
        if (string.IsNullOrEmpty(text))
        {
            End();
            return;
        }
        // Handles Windows, Unix and old Mac line endings; blank lines left by consecutive breaks
        // are dropped below.
        string[] scripts = text.Split(new string[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.None); // 改行で分割
        foreach (string line in scripts)
        {
            if (!string.IsNullOrEmpty(line))
            {
                // Lines that fail to parse still become entries with an empty key, which RunScript
                // ignores once their time (0 when no time was read) passes.
                endingScripts.Add(new EndingScript(line));
            }
        }
        run = true;    // スクリプト解析を実行する
    }

    private void Update()
    {
        if (run)
        {
            scriptUpdate();
        }
    }

    /// <summary>
    /// 実行するスクリプトの時間更新
    /// </summary>
    void scriptUpdate()
    {
        // With sync on and music playing, the clock jumps to the playback position, so commands
        // stay aligned with the music even when frames drop; e.g. music started at script time 5
        // and now 12 s in gives time 17.
        if (syncBGM)
        {
            // BGMが再生中の場合はBGMの再生時間をシンクロ
            if (audioSource != null && audioSource.isPlaying)
            {
                time = audioSource.time + time_BGMstart;
            }
            else
            {
                // 再生中以外は通常通り回す
                time += Time.deltaTime;
            }
        }
        else
        {
            time += Time.deltaTime;
        }
        // 実行するスクリプトを探す
        List<EndingScript> scriptList = endingScripts.FindAll(s => s.time < time);
        // Iterates the copy returned by FindAll, which is what allows removing from endingScripts
        // inside the loop.
        foreach (EndingScript script in scriptList)
        {
            // 実行
            RunScript(script);
            // 実行済みのスクリプトは実行リストから除く
            endingScripts.Remove(script);
        }
        // スタッフロールのスクロール移動位置の計算
        if (parent_scroll != null && endTime > startTime)
        {
            Vector3 pos = parent_scroll.transform.localPosition;
            if (time > startTime)
            {
                // Interpolates linearly from 0 to endY between startTime and endTime; with
                // startTime 10, endTime 70 and endY 1080, time 40 puts the roll at y 540.
                pos.y = endY * (time - startTime) / (endTime - startTime);
            }
            else
            {
                // Before the roll's start it is held at its starting height.
                pos.y = 0;
            }
            parent_scroll.transform.localPosition = pos;
        }

        // Fadeが開始している && Fadeが終了していない
        if (time_FadeBGM_start < time_FadeBGM_end)
        {
            // Volume falls linearly across the window; a fade from 100 to 103 gives a multiplier
            // of 0.5 at time 101.5, and at or after the end StopBGM stops the music and clears the
            // window.
            if (time < time_FadeBGM_start)
            {
                // FadeBGM開始前の状態
                VolumeBGM_fade = 1;
            }
            else if (time < time_FadeBGM_end)
            {
                // FadeBGM中
                VolumeBGM_fade = (time_FadeBGM_end - time) / (time_FadeBGM_end - time_FadeBGM_start);
            }
            else
            {
                // FadeBGM終了
                StopBGM();
            }
        }
        // Runs every frame, so the fade and any change to the saved BGM volume reach the audio
        // source immediately.
        VolumeUpdate();
    }

    /// <summary>
    /// スクリプトを実行する
    /// </summary>
    /// <param name="script">実行するスクリプト</param>
    void RunScript(EndingScript script)
    {
        // Lines that did not parse as '#Key(...)' carry an empty key and do nothing.
        if (string.IsNullOrEmpty(script.key))
        {
            return;
        }
        // Missing or unparsable numeric arguments fall back to 0 because TryParse writes 0 on
        // failure; floats use the invariant culture, so '1.5' reads the same on every locale.
        switch (script.key)
        {
            case "Staffroll":   // #Staffroll( 開始X座標, スクリプトファイル名, スクロール終了時間, 文字フォントサイズ, 文字位置 ); - スタッフロール
                float posX = 0;
                string fileName = "";
                float endTime = 0;
                int fontSize = 18;
                Game.TextAlign textAlign = Game.TextAlign.None;
                // Needs position, file and end time; endTime is an absolute script time rather
                // than a duration, since the scroll compares it directly with startTime.
                if (script.args.Length >= 3)
                {
                    float.TryParse(script.args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out posX);
                    fileName = script.args[1];
                    float.TryParse(script.args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out endTime);
                    // The roll starts scrolling at the command's own time.
                    startTime = script.time;

                    if (script.args.Length > 3)
                    {
                        // A missing or unparsable size keeps the default of 18.
                        if (!int.TryParse(script.args[3], out fontSize))
                        {
                            fontSize = 18;
                        }
                    }

                    if (script.args.Length > 4)
                    {
                        // The value is matched against Game.TextAlign member names; anything else
                        // falls back to None, which Staffroll places like Left.
                        if (!System.Enum.TryParse<Game.TextAlign>(script.args[4], out textAlign))
                        {
                            textAlign = Game.TextAlign.None;
                        }
                    }

                    Staffroll(posX, fileName, endTime, fontSize, textAlign);
                }
                break;
            case "ImageOn":     // #ImageOn( スロット, 画像ファイル, フェード);
            case "ShowImage":   // #ShowImage( スロット, 画像ファイル, フェード);
                int slot = 0;
                string image = "";
                float fade = 0;
                // Requires slot and image; the image is placed at 0,0, and fade defaults to 0,
                // meaning it appears at once.
                if (script.args.Length > 1)
                {
                    int.TryParse(script.args[0], out slot);
                    image = script.args[1];
                    if (script.args.Length > 2)
                    {
                        float.TryParse(script.args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out fade);
                    }
                    ImageOn(slot, 0, 0, image, fade);
                }
                break;
            case "ImageOnXY":  // #ImageOnXY( スロット, X座標, Y座標, 画像ファイル, フェード);
            case "ShowImageXY":// #ShowImageXY( スロット, X座標, Y座標, 画像ファイル, フェード);
                int slot2 = 0;
                float x2 = 0;
                float y2 = 0;
                string image2 = "";
                float fade2 = 0;
                // Same as ImageOn but needs at least slot, x, y and image.
                if (script.args.Length > 3)
                {
                    int.TryParse(script.args[0], out slot2);
                    float.TryParse(script.args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x2);
                    float.TryParse(script.args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y2);
                    image2 = script.args[3];
                    if (script.args.Length > 4)
                    {
                        float.TryParse(script.args[4], NumberStyles.Float, CultureInfo.InvariantCulture, out fade2);
                    }
                    ImageOn(slot2, x2, y2, image2, fade2);
                }
                break;
            case "ImageOff":     // #ImageOff( スロット, フェード);
            case "HideImage":    // #HideImage( スロット, フェード);
                int slot3 = 0;
                float fade3 = 0;
                // Without a fade argument the image is destroyed immediately.
                if (script.args.Length > 0)
                {
                    int.TryParse(script.args[0], out slot3);
                    if (script.args.Length > 1)
                    {
                        float.TryParse(script.args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out fade3);
                    }
                    ImageOff(slot3, fade3);
                }
                break;
            case "PlayBGM":  // #PlayBGM( BGM番号 );
                int bgmNum = 0;
                // Only a parsable BGM number starts music; the command time becomes the offset for
                // the synced clock.
                if (script.args.Length > 0 && int.TryParse(script.args[0], out bgmNum))
                {
                    PlayBGM(script.time, bgmNum);
                }
                break;
            case "FadeBGM":  // #FadeBGM( フェード時間 );
                int fade_bgm = 0;
                if (script.args.Length > 0)
                {
                    // The duration goes through Game.ConvertScriptTime, while a non-numeric
                    // argument uses 3 directly; an empty argument list sets no fade.
                    if(int.TryParse(script.args[0], out fade_bgm))
                    {
                        FadeBGM(script.time, Game.ConvertScriptTime(fade_bgm));
                    }
                    else
                    {
                        FadeBGM(script.time, 3);
                    }
                }
                break;
            case "SyncBGM":  // #SyncBGM( BGM再生時間に合わせる:bool );
                bool sync = true;
                if (script.args.Length > 0)
                {
                    // Only the listed spellings count, and any other argument leaves the setting
                    // unchanged; no argument turns syncing on.
                    if (script.args[0].Equals("FALSE") || script.args[0].Equals("false") || script.args[0].Equals("F"))
                    {
                        sync = false;
                        SyncBGM(sync);
                    }
                    else if (script.args[0].Equals("TRUE") || script.args[0].Equals("true") || script.args[0].Equals("T"))
                    {
                        sync = true;
                        SyncBGM(sync);
                    }
                }
                else
                {
                    SyncBGM(sync);
                }
                break;
            case "End":     // #End();
                End();
                break;
            case "ToTitle":     // #ToTitle();
                ToTitle();
                break;
            case "ToEndlist":     // #ToEndlist();
                ToEndlist();
                break;
            case "SkipType":     // #SkipType(Disable, End, ToTitle, ToEndlist);
                // Unrecognised values leave the current skip behaviour unchanged; End and Return
                // both mean returning to the previous scene.
                if (script.args[0].Equals("Disable"))
                {
                    skipType = SkipType.Disable;
                }
                else if (script.args[0].Equals("End") || script.args[0].Equals("Return"))
                {
                    skipType = SkipType.Return;
                }
                else if (script.args[0].Equals("ToTitle"))
                {
                    skipType = SkipType.ToTitle;
                }
                else if (script.args[0].Equals("ToEndlist"))
                {
                    skipType = SkipType.ToEndlist;
                }
                break;
            case "ResourceUnload":     // #ResourceUnload();
                ResourceUnload();
                break;
        }
    }

    /// <summary>
    /// スタッフロールの開始
    /// </summary>
    /// <param name="posX">開始X座標</param>
    /// <param name="fileName">ファイル名</param>
    /// <param name="endTime">スクロール終了時間</param>
    /// <param name="fontSize">文字フォントサイズ</param>
    /// <param name="textAlign">文字位置</param>
    void Staffroll(float posX, string fileName, float endTime, int fontSize = 18, Game.TextAlign textAlign = Game.TextAlign.None)
    {
        // Starting a new roll discards the text of any previous one.
        foreach (GameObject obj in scrollTextList)
        {
            Destroy(obj);
        }
        scrollTextList = new List<GameObject>();

        // Endingオブジェクトの配下をParentにする
        if (parent_scroll == null)
        {
            Transform parent = GameObject.Find("EndingScene").transform;
            if (parent != null)
            {
                parent_scroll = new GameObject();
                parent_scroll.name = "scroll";
                parent_scroll.transform.SetParent(parent);
            }
        }
        // Each roll restarts at y 0 and the given x; scriptUpdate then moves only y.
        Vector3 pos = parent_scroll.transform.localPosition;
        pos.x = posX;
        pos.y = 0;
        parent_scroll.transform.localPosition = pos;

        // Bare names are looked up under script/, and paths containing a slash are used as given.
        if (!fileName.Contains("/"))
        {
            fileName = "script/" + fileName;
        }

        string[] scripts = Game.readText(fileName).Split(new string[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.None); // 改行で分割

        int lineNum = 0;
        foreach (string scriptLine in scripts)
        {
            string line = scriptLine;
            // Blank lines still advance lineNum below and so leave a gap, while lines starting
            // with // are skipped before lineNum++ and take no space.
            if (!string.IsNullOrEmpty(line))
            {
                // //から始まっていたら書式コメントとして扱う
                if (line.StartsWith("//")) continue;

                float x = 0;
                float y = -(360 + lineNum * fontSize * 2);
                Color color = Color.white;
                // A %r prefix is removed and turns the line red.
                if (line.StartsWith("%r"))
                {
                    line = line.Substring("%r".Length);
                    color = Color.red;
                }
                GameObject text = Game.NewText(0, 0, 100, line, fontSize, new Rect(0, 960 + lineNum * 64, 1280, 128), color, Game.TextAlign.Center);
                text.transform.SetParent(parent_scroll.transform);
                Renderer textRenderer = text.GetComponent<Renderer>();
                if (textRenderer != null)
                {
                    // Alignment shifts the line by its rendered width within the roll: Center
                    // moves it left by half the width and Right by the full width, while Left and
                    // None keep x at 0.
                    float width = textRenderer.bounds.size.x;
                    switch (textAlign)
                    {
                        case Game.TextAlign.Center: x = -width / 2; break;
                        case Game.TextAlign.Right: x = -width; break;
                        case Game.TextAlign.Left: x = 0; break;
                        default: x = 0; break;
                    }
                }
                Vector3 textPos = text.transform.localPosition;
                textPos.x = x;
                textPos.y = y;
                text.transform.localPosition = textPos;
                if (text != null)
                {
                    scrollTextList.Add(text);
                }
            }
            lineNum++;
        }
        // Sets the final scroll distance so that, with n counted lines, the last line ends 360 + 2
        // × fontSize above the origin; e.g. 10 lines at size 18 give endY 1080.
        endY = 720 + lineNum * fontSize * 2;
        // Stored last; the scroll only moves once endTime exceeds startTime.
        this.endTime = endTime;
    }

    /// <summary>
    /// 画像の表示
    /// </summary>
    /// <param name="slot">スロット</param>
    /// <param name="x">X座標</param>
    /// <param name="y">Y座標</param>
    /// <param name="image">イメージのファイル名</param>
    /// <param name="fade">フェードタイム</param>
    void ImageOn(int slot, float x, float y, string image, float fade)
    {
        // Endingオブジェクトの配下をParentにする
        if (parent == null)
        {
            Transform p = GameObject.Find("EndingScene").transform;
            if (p != null)
            {
                parent = new GameObject();
                parent.name = "SLOT";
                parent.transform.SetParent(p);
            }
        }

        if (parent != null)
        {
            // 2重で表示された場合は強制で消す
            if (ObjectList.ContainsKey(slot))
            {
                // Reusing a slot destroys its current image at once, so each slot holds at most
                // one sprite and the dictionary Add below cannot clash.
                ImageOff(slot, 0);
            }

            // 表示
            SpriteBase sprite = Game.NewSprite(x, y, image, slot, false, false);
            sprite.transform.SetParent(parent.transform);
            sprite.name = image;
            ObjectList.Add(slot, sprite.gameObject);

            // フェード
            if (fade > 0)
            {
                // For a fade the sprite starts transparent, and iTween raises alpha to 1 over fade
                // seconds.
                sprite.gameObject.SetAlpha(0);
                iTween.FadeTo(sprite.gameObject, iTween.Hash("alpha", 1, "time", fade));
            }
        }
    }

    /// <summary>
    /// 画像表示の消去
    /// </summary>
    /// <param name="slot">スロット</param>
    /// <param name="fade">フェードタイム</param>
    void ImageOff(int slot, float fade)
    {
        // Unknown slots are ignored.
        if (ObjectList.ContainsKey(slot))
        {
            if (fade > 0)
            {
                // The object is destroyed once the fade-out has had fade seconds to run, but the
                // slot is freed now, so a new ImageOn on that slot can start while the old image
                // is still fading.
                Destroy(ObjectList[slot], fade);
                iTween.FadeTo(ObjectList[slot], iTween.Hash("alpha", 0, "time", fade));
                ObjectList.Remove(slot);
            }
            else
            {
                Destroy(ObjectList[slot]);
                ObjectList.Remove(slot);
            }
        }
    }

    /// <summary>
    /// BGM再生
    /// </summary>
    /// <param name="time">スクリプト再生開始時間</param>
    /// <param name="bgmNum">BGM番号</param>
    void PlayBGM(float time, int bgmNum)
    {
        // The start offset below is recorded even if no clip loads.
        PlayBGM(bgmNum);

        // 再生開始時間を指定
        time_BGMstart = time;
    }

    /// <summary>
    /// BGM再生
    /// </summary>
    /// <param name="bgmNum">BGM番号</param>
    void PlayBGM(int bgmNum)
    {
        // Endingオブジェクトの配下をParentにする
        if (audioSource == null)
        {
            Transform parent = GameObject.Find("EndingScene").transform;
            if (parent != null)
            {
                GameObject source = new GameObject();
                audioSource = source.AddComponent<AudioSource>();
                audioSource.name = "EndingBGM";
                audioSource.transform.SetParent(parent);
            }
        }

        // AudioClipの取得
        AudioClip clip = null;
        string path = "";
        // The number is looked up as a string key; an unknown number leaves the path empty, and if
        // no clip comes back the current music keeps playing.
        if (SoundController.BGMPath.ContainsKey(bgmNum.ToString()))
        {
            path = SoundController.BGMPath[bgmNum.ToString()];
        }
        clip = AssetBundleManager.LoadClip(path);

        if (clip != null)
        {
            // StopBGM also clears any fade window and restores the multiplier to 1 before the new
            // track starts.
            StopBGM();
            audioSource.clip = clip;
            // Volume is set before Play so the track does not start at the source's previous
            // level.
            VolumeUpdate();
            audioSource.Play();
        }
    }

    /// <summary>
    /// BGM Fade設定
    /// </summary>
    /// <param name="time">スクリプト再生開始時間</param>
    /// <param name="fade">Fade[second]</param>
    void FadeBGM(float time, float fade)
    {
        // Only records the window, which scriptUpdate then applies; e.g. time 100 with fade 3
        // fades out from 100 to 103.
        time_FadeBGM_start = time;
        time_FadeBGM_end = time + fade;
    }

    /// <summary>
    /// BGM停止
    /// </summary>
    void StopBGM()
    {
        // A fade with no earlier PlayBGM has no audio source to stop.
        if (audioSource != null) audioSource.Stop();
        // Resetting start and end to 0 makes start < end false, which ends any fade in
        // scriptUpdate.
        VolumeBGM_fade = 1;
        time_FadeBGM_start = 0;
        time_FadeBGM_end = 0;
    }

    /// <summary>
    /// BGMのボリュームを変更
    /// </summary>
    void VolumeUpdate()
    {
        if (audioSource != null)
        {
            // Effective volume is the saved BGM volume times the fade multiplier, e.g. 0.8 × 0.5
            // gives 0.4.
            audioSource.volume = VolumeBGM;
        }
    }

    /// <summary>
    /// BGMシンクロ
    /// </summary>
    /// <param name="sync">BGM再生時間に合わせるか</param>
    void SyncBGM(bool sync)
    {
        // Takes effect on the next scriptUpdate; with syncing off, the clock only advances by
        // frame time.
        syncBGM = sync;
    }

    /// <summary>
    /// エンディングシーン終了
    /// </summary>
    void End()
    {
        Return();
    }

    void Return()
    {
        // Clearing run stops Update from executing further commands while the scene changes.
        run = false;
        ResourceUnload();
        // The queued task resumes the main scene by calling Operate, provided the MainScene object
        // and component exist.
        AddSceneChangeTask(() =>
        {
            GameObject main = GameObject.Find("MainScene");
            if (main != null)
            {
                MainScene mainScene = main.GetComponent<MainScene>();
                if (mainScene != null)
                {
                    mainScene.Operate();
                }
            }
        });
        Game.ReturnScene();
    }

    void ToTitle()
    {
        run = false;
        ResourceUnload();
        // Unlike Return, this changes to a single-mode scene, so all sound is stopped and common
        // save data is written; the scene change happens only in the save callback.
        SoundController.StopBGM();
        SoundController.StopVoice();
        SoundController.StopSE();
        SaveData.SaveCommon(() =>
        {
            Game.ChangeScene("TitleSubScene", Game.SceneMode.Single);
        });
    }

    void ToEndlist()
    {
        run = false;
        // Same sequence as ToTitle, ending on the endlist scene.
        ResourceUnload();
        SoundController.StopBGM();
        SoundController.StopVoice();
        SoundController.StopSE();
        SaveData.SaveCommon(() =>
        {
            Game.ChangeScene(GameInitialize.ENDLIST_SCENE_NAME, Game.SceneMode.Single);
        });
    }

    void ResourceUnload()
    {
        Debug.Log("ResourceUnload");
        Resources.UnloadUnusedAssets();
    }

    // スクリプトの構造体
    class EndingScript
    {
        public float time;
        public string key = "";
        public string[] args = new string[0];

        /// <summary>
        /// Parses lines like '12.5 #ImageOn(1,bg,0.5)' into time 12.5, key ImageOn and args '1',
        /// 'bg' and '0.5'.
        /// </summary>
        public EndingScript(string script)
        {
            // The first space, tab or comma ends the time; a separator at position 0 or a time
            // that does not parse leaves key empty.
            int sep = script.IndexOfAny(new char[] { ' ', '\t', ',' });  // 区切り文字は複数方対応
            if (sep > 0 && float.TryParse(script.Substring(0, sep), NumberStyles.Float, CultureInfo.InvariantCulture, out time))
            {
                script = script.Substring(sep + 1);
                if (script.StartsWith("#"))
                {
                    script = script.Substring(1);
                    int hStart = script.IndexOf("(");
                    int hEnd = script.IndexOf(")");
                    // The first ')' closes the argument list, and the key must be at least one
                    // character long.
                    if (hEnd > hStart && hStart > 0)
                    {
                        key = script.Substring(0, hStart);
                        string argText = script.Substring(hStart + 1, hEnd - hStart - 1);
                        // Arguments are split on commas only and not trimmed, so spaces after
                        // commas stay in the values.
                        if (argText.Length > 0)
                        {
                            //カンマ区切りで配列に格納
                            args = argText.Split(new string[] { "," }, System.StringSplitOptions.None);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Chosen by the SkipType command and read when R1 is pressed; Return is the default.
    /// </summary>
    enum SkipType
    {
        Disable,
        Return,
        ToTitle,
        ToEndlist,
    }
}
