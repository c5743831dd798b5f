/*
 * Builds the title screen from the TITLE definition and starts the game on a click or submit.
 * SceneStart parents up to three animated key visual layers, dust particles and a fading flash
 * under one title_view object. It then adds the logo, a full-screen empty button, an optional
 * blinking start button and a license image. LateUpdate eases the layers from enlarged and offset
 * back to rest over t_max seconds. A click checks PriritecLibCheckSign.checkSign, turns keys off
 * and runs GameStart, which plays one random start voice before loading TitleSubScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleScene : SceneBase {

	GameObject title_view;

	GameObject key_visual;
	/// <summary>
	/// These wrappers are what LateUpdate moves and scales, while the sprite inside each stays
	/// centred. A null field means that layer is not configured and is left alone.
	/// </summary>
	GameObject key_visual01;
	GameObject key_visual02;
	GameObject key_visual03;
    protected override void SceneStart() {
        Debug.Log("TitleScene");
        Debug.Log("タイトル画面");

        SaveData.DefSlot(false);

        string key_visual = GameInitialize.DEFINITION.TITLE.key_visual;
        string key_visual01 = GameInitialize.DEFINITION.TITLE.key_visual01;
        string key_visual02 = GameInitialize.DEFINITION.TITLE.key_visual02;
        string key_visual03 = GameInitialize.DEFINITION.TITLE.key_visual03;
        bool dust = GameInitialize.DEFINITION.TITLE.dust;
        bool flash = GameInitialize.DEFINITION.TITLE.flash;
        string logo = GameInitialize.DEFINITION.TITLE.logo;
        int logo_posX = GameInitialize.DEFINITION.TITLE.logo_posX;
        int logo_posY = GameInitialize.DEFINITION.TITLE.logo_posY;
        int start_posX = GameInitialize.DEFINITION.TITLE.start_posX;
        int start_posY = GameInitialize.DEFINITION.TITLE.start_posY;
        string start_button_off = GameInitialize.DEFINITION.TITLE.start_button_off;
        string start_button_on = GameInitialize.DEFINITION.TITLE.start_button_on;
        string start_button_text = GameInitialize.DEFINITION.TITLE.start_button_text;
        string license = GameInitialize.DEFINITION.TITLE.license;
        int license_posX = GameInitialize.DEFINITION.TITLE.license_posX;
        int license_posY = GameInitialize.DEFINITION.TITLE.license_posY;

        // The flash, logo and license draw at this order. The full-screen button, the start button
        // and its text draw at order + 1, + 2 and + 3.
        int order = 11;

        title_view = Game.NewGameObject();
        title_view.name = "title_view";
        title_view.transform.localPosition = Vector3.zero;

        // The local strings shadow the fields of the same name, so the fields are reached through
        // this.
        if (!string.IsNullOrEmpty(key_visual)) {
            this.key_visual = Game.NewSprite_ByCenterXY(640f, 360f, key_visual).gameObject;
            this.key_visual.name = "key_visual";
            this.key_visual.transform.SetParent(title_view.transform);
        }

        if (!string.IsNullOrEmpty(key_visual01)) {
            this.key_visual01 = Game.NewGameObject();
            this.key_visual01.name = "key_visual01";
            this.key_visual01.transform.SetParent(title_view.transform);
            this.key_visual01.transform.localPosition = Vector3.zero;

            // The sprite is centred on the engine resolution, then reset to local 0,0 while
            // keeping its z. This leaves the wrapper's position as the only offset LateUpdate
            // changes.
            var kv = Game.NewSprite_ByCenterXY(MyResolutionSystem.EngineResolutionX / 2f, MyResolutionSystem.EngineResolutionY / 2f, key_visual01);
            kv.transform.SetParent(this.key_visual01.transform);
            kv.transform.localPosition = new Vector3(0, 0, kv.transform.localPosition.z);
        }

        if (!string.IsNullOrEmpty(key_visual02)) {
            this.key_visual02 = Game.NewGameObject();
            this.key_visual02.name = "key_visual02";
            this.key_visual02.transform.SetParent(title_view.transform);
            this.key_visual02.transform.localPosition = Vector3.zero;

            var kv = Game.NewSprite_ByCenterXY(MyResolutionSystem.EngineResolutionX / 2f, MyResolutionSystem.EngineResolutionY / 2f, key_visual02, 2f);
            kv.transform.SetParent(this.key_visual02.transform);
            kv.transform.localPosition = new Vector3(0, 0, kv.transform.localPosition.z);
        }

        if (!string.IsNullOrEmpty(key_visual03)) {
            this.key_visual03 = Game.NewGameObject();
            this.key_visual03.name = "key_visual03";
            this.key_visual03.transform.SetParent(title_view.transform);
            this.key_visual03.transform.localPosition = Vector3.zero;

            var kv = Game.NewSprite_ByCenterXY(MyResolutionSystem.EngineResolutionX / 2f, MyResolutionSystem.EngineResolutionY / 2f, key_visual03, 3f);
            kv.transform.SetParent(this.key_visual03.transform);
            kv.transform.localPosition = new Vector3(0, 0, kv.transform.localPosition.z);
        }

        // Animation length in seconds: a scroll speed of 100 gives 1200 / 100 = 12 s.
        t_max = 1200f / GameInitialize.DEFINITION.TITLE.key_visual_scroll_speed;

        if (dust) {
            var d = Game.CreateParticle(Particle.Dust, 1);
            d.transform.SetParent(title_view.transform);
            d.transform.localPosition = new Vector3(0f, 0f, d.transform.localPosition.z);

            var dustParticle = d.GetComponent<Particle_Dust>();
            if (dustParticle != null) {
                dustParticle.Stop();
                int dustNum = GameInitialize.DEFINITION.TITLE.dust_num;
                // Definition values are percentages: a dust_speed_min of 50 becomes 0.5.
                float spdMin = GameInitialize.DEFINITION.TITLE.dust_speed_min / 100f;
                float spdMax = GameInitialize.DEFINITION.TITLE.dust_speed_max / 100f;
                float sizMin = (GameInitialize.DEFINITION.TITLE.dust_size_min / 100f);
                float sizMax = (GameInitialize.DEFINITION.TITLE.dust_size_max / 100f);
                dustParticle.SetParticleRate(dustNum);
                dustParticle.SetParticleSpeed(spdMin, spdMax);
                dustParticle.SetParticleSize(sizMin, sizMax);
                dustParticle.Play();
            }
        }

        if (flash) {
            // The flash is a screen-sized white slice with an additive material at alpha 0.8. It
            // fades to 0 over the converted flash_fadein_time.
            var fadein = Game.ConvertScriptTime(GameInitialize.DEFINITION.TITLE.flash_fadein_time);

            var sp = Game.NewSpriteSlice(0f, 0f, "white", order, new Vector2(MyResolutionSystem.EngineResolutionX, MyResolutionSystem.EngineResolutionY), drawMode: SpriteDrawMode.Sliced);
            var r = sp.GetComponent<SpriteRenderer>();
            r.material = Resources.Load<Material>("Material/Sprites-ColorAdditive");
            var c = r.color;
            c.a = 0.8f;
            r.color = c;
            iTween.FadeTo(sp.gameObject, iTween.Hash("alpha", 0, "time", fadein));
        }

        SpriteBase viewLogo = Game.NewSprite(logo_posX, logo_posY, logo, order, false);

        // The button covers the full 1280 x 720 area, so a click anywhere starts the game. The
        // start button's handler only forwards to this one.
        var start = Game.NewEmptyButton(0, 0, 1280, 720, order + 1);
        start.OnClicked = () => {
            // If the check fails, the title scene is loaded again instead of starting. In both
            // branches the news view is turned off.
            if (PriritecLibCheckSign.checkSign()) {
                key.Enabled = false;
                StartCoroutine(GameStart());
            } else {
                Game.ChangeScene("TitleScene");
            }

            PriritecLibNewsView.NewsViewOff();
        };

        if (!string.IsNullOrEmpty(start_button_off)) {
            var r = Game.NewButton(start_posX, start_posY, start_button_off, false, order + 2);
            // Alpha ping-pongs between its current value and 0 over 1 s, so the button blinks. Its
            // text gets the same tween, so both pulse together.
            iTween.ColorTo(r.gameObject, iTween.Hash("a", 0f, "time", 1f, "loopType", "pingpong"));

            if (!string.IsNullOrEmpty(start_button_on)) {
                r.SetPressedImage(start_button_on, false);
            }
            r.OnClicked = () => {
                start.OnClicked();
            };

            if (!string.IsNullOrEmpty(start_button_text)) {
                var startText = Game.NewSprite(0f, 0, start_button_text, order + 3);
                iTween.ColorTo(startText.gameObject, iTween.Hash("a", 0f, "time", 1f, "loopType", "pingpong"));
                startText.transform.SetParent(r.transform);
                startText.transform.localPosition = new Vector3(0, 0, startText.transform.localPosition.z);
            }

            // Registered as the submit shortcut. Without a start_button_off image no shortcut is
            // set, and only the full-screen button starts the game.
            key.ShortcutSubmit = r;
        }

        if (!string.IsNullOrEmpty(license)) {
            Game.NewSprite(license_posX, license_posY, license, order, false);
        }
    }

    public override void SceneActivate() {
        base.SceneActivate();

        SoundController.StopBGM();
        Game.ClearCache();

        PriritecLibNewsView.NewsViewOn();

        SoundController.PlayBGM(GameInitialize.DEFINITION.BGM.title, 1f);
    }

    float t;
    /// <summary>
    /// This default is replaced in SceneStart by 1200 / key_visual_scroll_speed.
    /// </summary>
    float t_max = 12f;
    /// <summary>
    /// Elapsed time is mapped to a factor that falls from 1 to 0 and is then squared, so the motion
    /// eases out and stops at rest. Negative time counts as the start, and time past t_max counts
    /// as the end. Example: with t_max at 12 and 3 s elapsed, (12 - 3) / 12 = 0.75, squared 0.5625.
    /// Layer 01 is then scaled 1.1125 and raised 56.25 units.
    /// </summary>
    private void LateUpdate() {
        //キービジュアル
        float t = 1.0f;
        if (this.t < 0) {
            t = 1f;
        } else if (this.t > t_max) {
            t = 0f;
        } else {
            t = (t_max - this.t) / t_max;
        }

        t = t * t;
        if (key_visual01 != null) {
            // Layer strength grows with depth. Layer 01 zooms by up to 20% and rises by up to 100
            // units. Layers 02 and 03 zoom by up to 50% and 100% and are lowered by up to 100
            // units.
            key_visual01.transform.localScale = new Vector3(1f + 0.2f * t, 1f + 0.2f * t, 1);
            key_visual01.transform.localPosition = Vector3.up * (100 * t);
        }

        if (key_visual02 != null) {
            key_visual02.transform.localScale = new Vector3(1f + 0.5f * t, 1f + 0.5f * t, 1);
            key_visual02.transform.localPosition = Vector3.up * (-100 * t);
        }

        if (key_visual03 != null) {
            key_visual03.transform.localScale = new Vector3(1f + 1.0f * t, 1f + 1.0f * t, 1);
            key_visual03.transform.localPosition = Vector3.up * (-100 * t);
        }

        // This.t counts seconds from the first LateUpdate and keeps growing past t_max; the clamp
        // above holds the pose at rest.
        this.t += Time.deltaTime;
    }

    IEnumerator GameStart() {
        // One entry is picked at random. Random.Range with ints excludes the upper bound, so each
        // index is valid. An empty entry goes straight to the scene change with no voice.
        string[] voice_start_ALL = GameInitialize.DEFINITION.TITLE_VOICE.voice_start.Split(",");
        var voice_start = voice_start_ALL[Random.Range(0, voice_start_ALL.Length)];
        if (!string.IsNullOrEmpty(voice_start)) {
            SoundController.PlayVoice(voice_start);
            yield return null;
            // TitleSubScene is loaded only after the chosen voice stops playing.
            while (SoundController.GetIsPlayingVoice) {
                yield return null;
            }
        }

        Game.ChangeScene("TitleSubScene");
    }
}
