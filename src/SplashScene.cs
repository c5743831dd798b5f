/*
 * Plays the startup logos in sequence and then loads TitleScene. SceneStart starts
 * OnApplicationStart, which lays a white backdrop and splits the comma-separated logo and voice
 * lists from the definitions. It then shows each logo in turn through the two Logo overloads. A
 * submit press sets logoSkip, which every wait loop in the single-logo routine checks, so one
 * press cuts the current logo short. While a logo holds on screen, the thumbnail and BGM preload
 * flags are raised, and their step counters grow by one per logo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScene : SceneBase {
    SpriteBase logo1;
    SpriteBase logo2;
    SpriteBase bg;

    void Awake(){
        QualitySettings.vSyncCount = 0;
        QualitySettings.vSyncCount = 1;
    }

    bool skipable = true;
    bool logoSkip = false;

    protected override void SceneStart() {
        SoundController.StopBGM();
        Game.ClearCache();

        // シーンの基礎部分を初期化
        base.SceneStart();

        StartCoroutine(OnApplicationStart());
    }

    IEnumerator OnApplicationStart() {
        if (SteamManager.Initialized) {
        }

        bg = Game.NewSprite(0f, 0f, "white", 0f);
        bg.Scale(new Vector3(80f, 45f));

        var logo = GameInitialize.DEFINITION.LOGO.logo.Split(",");
        var voice = GameInitialize.DEFINITION.LOGO_VOICE.voice_logo.Split(",");

        key.OnSubmitKey = () => {
            if (skipable) {
                logoSkip = true;
            }
        };
        yield return Logo(logo, voice);
        StaticViewController.allowLoadThumb = true;
        SoundController.allowPreloadBGM = true;
        // After the sequence, both counters are set to their maximums, whatever number of logos
        // ran.
        StaticViewController.allowLoadThumb_Step = StaticViewController.allowLoadThumb_Step_Max;
        SoundController.allowPreloadBGM_Step = SoundController.allowPreloadBGM_Step_Max;

        Game.CheckCrack();

        Game.NewText(3000f, 3000f, 0, "　", 1, new Rect(3000f, 3000f, 3001f, 3001f), new Color(), Game.TextAlign.Center);
        Game.ChangeScene("TitleScene");
    }

    /// <summary>
    /// Logo i is paired with voice i. A logo past the end of the voice list plays silently, and an
    /// empty logo name is skipped. next runs once, after the last logo.
    /// </summary>
    IEnumerator Logo(string[] logoList, string[] voiceList, bool resize = false, System.Action next = null) {
        for (int i = 0; i < logoList.Length; i++) {
            string logo = logoList[i];
            string voice = null;
            if (i < voiceList.Length) {
                voice = voiceList[i];
            }
            if (!string.IsNullOrEmpty(logo)) {
                yield return Logo(logo, voice, resize);
            }
        }
        if (next != null) {
            next.Invoke();
        }
    }

    /// <summary>
    /// Timeline: a 0.5 s fade-in, then the voice starts, then a hold of at least 2 s, then a wait
    /// for the voice to end, then a 0.6 s fade-out. Each wait ends early once logoSkip is set.
    /// Example: with no skip and a 3 s voice, the logo lasts about 0.5 + 3 + 0.6 s, because the
    /// voice outlasts the 2 s hold.
    /// </summary>
    IEnumerator Logo(string name, string voice, bool resize = false, System.Action next = null) {
        logoSkip = false;
        yield return new WaitForEndOfFrame();

        var logo = Game.NewSprite(9999f, 9999f, name, 0f, false);

        if (resize) {
            float frame = 862.5f;
            float scale = frame / logo.Size.x;

            var scl = logo.transform.localScale;
            scl.x = scale * Game.UNITY_SCALE;
            scl.y = scale * Game.UNITY_SCALE;
            logo.transform.localScale = scl;
        }

        logo.transform.position = new Vector3(0, 0, -1f);
        logo.gameObject.SetAlpha(0f);
        iTween.FadeTo(logo.gameObject, 1f, 0.5f);

        float wait = 0.5f;
        while (!logoSkip && wait > 0) {
            wait -= Time.deltaTime;
            yield return null;
        }
        // Stop freezes the fade-in where it is, so a skip can leave the logo partly faded when the
        // fade-out begins.
        iTween.Stop(logo.gameObject);

        // Preloading is allowed only during the hold; both flags drop again before the fade-out.
        StaticViewController.allowLoadThumb = true;
        SoundController.allowPreloadBGM = true;

        if (!string.IsNullOrEmpty(voice)) {
            SoundController.PlayVoice(voice);
        }

        StaticViewController.allowLoadThumb_Step++;
        SoundController.allowPreloadBGM_Step++;

        wait = 2;
        while (wait > 0 && !logoSkip) {
            wait -= Time.deltaTime;
            yield return null;
        }

        // This keeps the logo up past the 2 s hold until the voice ends. StopVoice then ends a
        // voice that a skip cut short.
        while (!logoSkip && SoundController.GetIsPlayingVoice) {
            yield return null;
        }
        SoundController.StopVoice();
        StaticViewController.allowLoadThumb = false;
        SoundController.allowPreloadBGM = false;

        iTween.FadeTo(logo.gameObject, 0f, 0.5f);
        wait = 0.6f;
        while (!logoSkip && wait > 0) {
            wait -= Time.deltaTime;
            yield return null;
        }
        iTween.Stop(logo.gameObject);
        logo.gameObject.SetActive(false);

        if (next != null) {
            next.Invoke();
        }
    }

    /// <summary>
    /// Waits for a click or submit. goNext clears itself on its first call, so repeated clicks run
    /// next only once. The objects are destroyed after the 0.5 s fade.
    /// </summary>
    IEnumerator LogoWithClick(string name, System.Action next = null) {
        System.Action goNext = null;

        yield return new WaitForEndOfFrame();

        var logo = Game.NewButton(9999f, 9999f, name, false);
        logo.transform.position = new Vector3(0, 0, -1f);
        logo.gameObject.SetAlpha(0f);
        iTween.FadeTo(logo.gameObject, 1f, 0.5f);

        key.OnSubmitKey = () => {
            if (logo != null) {
                logo.OnClicked?.Invoke();
            }
        };

        SpriteBase a01 = Game.NewSprite(1380f - 207f, 1079 - 468f, "a01_1", PriorityManager.PRIORITY_TOAST_MESSAGE_END);
        a01.SetAnimation(3, new string[] { "a01_1", "a01_2", "a01_3", "a01_4" });
        iTween.FadeTo(a01.gameObject, iTween.Hash(
            "loopType", "pingpong",
            "alpha", 0f));

        goNext = () => {
            Debug.Log("Next");
            goNext = null;
            bg.gameObject.SetColor(Color.black);

            GameObject.Destroy(logo.gameObject, 0.5f);
            GameObject.Destroy(a01.gameObject, 0.5f);
            iTween.FadeTo(logo.gameObject, 0f, 0.5f);
            StartCoroutine(Game.Delay(0.5f, () => {
                next.Invoke();
            }));
        };

        logo.OnClicked = () => {
            goNext?.Invoke();
        };
    }

    /// <summary>
    /// A black cover at priority 551 stays up while common save data is loaded and then saved
    /// again. It is destroyed and callback runs only after the save finishes, but the method
    /// returns true at once.
    /// </summary>
    bool SaveCheck(System.Action callback) {
        var black = Game.NewSprite(0f, 0f, "black", 551);
        black.Scale(new Vector3(80f, 45f));

        SaveData.LoadCommon(() => {
            SaveData.SaveCommon(() => {
                GameObject.Destroy(black.gameObject);
                callback.Invoke();
            });
        });
        return true;
    }
}
