/*
 * Plays background music, sound effects, ME, two voice channels, system sounds and video audio
 * through one persistent object, whose static methods find and cache the scene instance. Awake
 * fills number-to-path tables from a CSV text resource and creates one child AudioSource per
 * channel, each routed to a mixer group. It also starts a gated background preload of the music
 * clips. Most static Play methods load a clip from a bundle or through AssetBundleManager and only
 * queue it in a next* field. LateUpdate then fades the running clip down over a few frames and
 * swaps in the queued one, while FixedUpdate runs the timed BGM and ME fades. VolumeUpdate
 * recomputes each source's volume as a product of saved settings, fade and switch multipliers, and
 * a ducking factor applied while a voice is playing or queued.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
// マルチボイスは２つまで、BGMは１つ、音楽再生が可能

public class SoundController : MonoBehaviour {

	bool IsPlayingVoice
	{
		get {return IsPlayingVoice1 || IsPlayingVoice2;}
	}
	bool IsPlayingVoice1
	{
		// Parsed as (source playing) OR (clip queued), so a voice still waiting in nextVoice1 for
		// LateUpdate already counts as playing.
		get {return VoicePlayer1 != null && VoicePlayer1.isPlaying || nextVoice1 != null;}
	}
	bool IsPlayingVoice2
	{
		get {return VoicePlayer2 != null && VoicePlayer2.isPlaying || nextVoice2 != null;}
	}
	AudioSource Player;//BGMプレイヤー
	AudioSource SePlayer;//SEプレイヤー
	AudioSource MePlayer;//MEプレイヤー
	AudioSource VoicePlayer1;//Voiceプレイヤー1
	AudioSource VoicePlayer2;//Voiceプレイヤー2
	AudioSource SystemSePlayer;//システムSEプレイヤー
	AudioSource VideoSoundPlayer;//VideoSoundプレイヤー
	AudioClip nextBGM = null;//次に流す曲
	AudioClip nextSE = null;//次に流すSE
	AudioClip nextME = null;//次に流すME
	AudioClip nextVoice1 = null;//次に流すボイス1
	AudioClip nextVoice2 = null;//次に流すボイス2
	bool stopBGM = false;//現在の曲を停止するか
	bool stopME = false;//現在のMEを停止するか
	AudioClip currentPlayBgm;//再生中のBGM
	AudioClip currentPlayMe;//再生中のME
	int currentPlayBgmNum = 0;//BGM演奏で再生したファイル番号
	int currentPlayMeNum = 0;//ME演奏で再生したファイル番号
	/// <summary>
	/// Keyed by column 3 of each sounddef line, with the value "sound/" plus column 2; the
	/// dictionaries are static, so they outlive the component.
	/// </summary>
	public static readonly Dictionary<string, string> BGMPath = new Dictionary<string, string>();
	public static readonly Dictionary<string, string> SEPath = new Dictionary<string, string>();
	/// <summary>
	/// Assigned in the inspector; Awake and Start index entries 0, 1, 2 and 4, so the list needs at
	/// least five groups.
	/// </summary>
	public List<AudioMixerGroup> MixerGroup;
	float bgmFadeMaxTime;//BGMフェード時間
	float bgmFadeCountTime;//BGMフェード経過時間
	float meFadeMaxTime;//MEフェード時間
	float meFadeCountTime;//MEフェード経過時間
	bool fadeoutBGM;//trueならフェードアウト、falseならフェードイン
	bool fadeoutME;//trueならフェードアウト、falseならフェードイン
	/// <summary>
	/// Per-channel crossfade multipliers that LateUpdate lowers by 0.35 a frame before swapping
	/// clips and resets to 1 on the swap.
	/// </summary>
	private float SwitchBGM_volume = 1f;
	private float SwitchSE_volume = 1f;
	private float SwitchME_volume = 1f;
	private float SwitchVoice1_volume = 1f;
	private float SwitchVoice2_volume = 1f;
	/// <summary>
	/// Character numbers parsed in PlayVoice; the voice volume properties use them to look up a
	/// per-character volume, and -1 means none was parsed.
	/// </summary>
	static int charaNum1 = -1;
	static int charaNum2 = -1;
	/// <summary>
	/// Cached instance used by every static method; it is set by Find and stays null until a static
	/// call has run Find.
	/// </summary>
	static SoundController sound = null;

	void Awake()
	{
		Debug.Log("Sound生成");
		// Each line is split as CSV; column 0 selects the table, and BGM or SE rows need at least
		// four columns. Dictionary.Add throws if a key appears twice.
		foreach(var line in Resources.Load<TextAsset>("def/sounddef").text.Split(new[] {"\r\n", "\n", "\r"},System.StringSplitOptions.None))
		{
			var def = Script.SplitCSV(line);
			if(def.Length == 0)
				continue;
			if(def[0] == "BGM")
				BGMPath.Add(def[3], "sound/" + def[2]);
			else if(def[0] == "SE")
				SEPath.Add(def[3], "sound/" + def[2]);
		}

		// Runs across frames and loads nothing until allowPreloadBGM is set.
		StartCoroutine(PreloadBGM());

		// Each call makes a child GameObject holding one AudioSource routed to the given mixer
		// group; SoundEffect later finds these children by the names given here.
		var InitSound = new System.Func<string, int, AudioSource>((name, group) =>
		{
			GameObject s = new GameObject();
			s.transform.parent = this.transform;
			s.name = name;
			s.AddComponent<AudioSource>();
			AudioSource audio = s.GetComponent<AudioSource>();
			audio.outputAudioMixerGroup = MixerGroup[group];
			return audio;
		});
		Player = InitSound("BGMSource", 0);
		// BGM and ME loop by default; the filename overloads of PlayBGM and PlayME override this
		// per call.
		Player.loop = true;
		SePlayer = InitSound("SESource", 1);
		MePlayer = InitSound("MESource", 1);
		MePlayer.loop = true;
		VoicePlayer1 = InitSound("VoiceSource1", 2);
		VoicePlayer2 = InitSound("VoiceSource2", 2);
		SystemSePlayer = InitSound("SystemSESource", 1);
		VideoSoundPlayer = InitSound("VideoSoundSource", 4);
		// The controller and its child sources survive scene loads, so the static tables and
		// cached instance stay valid across scenes.
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		// Pushes the configured attenuation into the mixers' exposed parameters; each mixer must
		// expose a parameter under these names.
		MixerGroup[0].audioMixer.SetFloat("BGM", attenuation_bgm);
		MixerGroup[1].audioMixer.SetFloat("SE", attenuation_se);
		MixerGroup[2].audioMixer.SetFloat("VOICE", attenuation_voice);
		MixerGroup[4].audioMixer.SetFloat("MOVIE", attenuation_movie);

		// Clears the cache, so LateUpdate stays idle until a static call runs Find again.
		sound = null;
	}

	IEnumerator PreloadBGM()
	{
		int count = 0;
		foreach(var key in BGMPath.Keys)
		{
			// Integer division caps how many clips may load at the current step. For example, with
			// 10 BGM entries, step 1 and max 2 the cap is 5, and step 2 allows all 10. The
			// coroutine waits a frame at a time until the flag and cap allow the next load.
			while(!allowPreloadBGM || count >= allowPreloadBGM_Step * BGMPath.Count / allowPreloadBGM_Step_Max)
				yield return null;

			// One clip is loaded per frame, which spreads the loading cost.
			AssetBundleManager.LoadClip(BGMPath[key], true);
			count++;

			yield return null;
		}
	}

	void LateUpdate()
	{
		if(sound == null)
			return;

		// Starting from 1 the multiplier goes 0.65, then 0.30; on the third frame 0.30 is not
		// above 0.35, so the swap, or the drop to zero, happens then.
		float delta = 0.35f;//1フレームごとのボリューム減少量

		//BGMのフェード（停止と再生を含む）
		if(stopBGM)
		{
			// Stopping only fades SwitchBGM_volume to zero while the clip keeps running; a later
			// PlayBGM clears stopBGM, and the switch branch restarts at full volume.
			if(sound.Player.isPlaying) {
				if(SwitchBGM_volume > delta)
				{
					SwitchBGM_volume -= delta;
				}
				else
				{
					SwitchBGM_volume = 0f;
				}
			}
		}
		else if(nextBGM != null)//BGM切り替え
		{
			if(sound.Player.isPlaying && SwitchBGM_volume > delta)
			{
				SwitchBGM_volume -= delta;
			}
			else
			{
				// The swap also runs at once when nothing is playing, so a first BGM starts with
				// no fade frames.
				sound.Player.Stop();
				SwitchBGM_volume = 1f;
				sound.Player.clip = nextBGM;
				sound.Player.Play();
				nextBGM = null;
			}
		}
		//SEのフェード（再生のみ）
		if(nextSE != null)//SE切り替え
		{
			// Same fade-then-swap as BGM, but SE has no stop flag; StopSE stops the source
			// directly.
			if(sound.SePlayer.isPlaying && SwitchSE_volume > delta)
			{
				SwitchSE_volume -= delta;
			}
			else
			{
				sound.SePlayer.Stop();
				SwitchSE_volume = 1f;
				sound.SePlayer.clip = nextSE;
				sound.SePlayer.Play();
				nextSE = null;
			}
		}
		//MEのフェード（停止と再生を含む）
		if(stopME)
		{
			if(sound.MePlayer.isPlaying) {
				if(SwitchME_volume > delta)
				{
					SwitchME_volume -= delta;
				}
				else
				{
					SwitchME_volume = 0f;
				}
			}
		}
		else if(nextME != null)//ME切り替え
		{
			if(sound.MePlayer.isPlaying && SwitchME_volume > delta)
			{
				SwitchME_volume -= delta;
			}
			else
			{
				sound.MePlayer.Stop();
				SwitchME_volume = 1f;
				sound.MePlayer.clip = nextME;
				sound.MePlayer.Play();
				nextME = null;
			}
		}
		//Voice1のフェード（再生のみ）
		if(nextVoice1 != null)//Voice切り替え
		{
			if(sound.VoicePlayer1.isPlaying && SwitchVoice1_volume > delta)
			{
				SwitchVoice1_volume -= delta;
			}
			else
			{
				sound.VoicePlayer1.Stop();
				SwitchVoice1_volume = 1f;
				sound.VoicePlayer1.clip = nextVoice1;
				sound.VoicePlayer1.Play();
				nextVoice1 = null;
			}
		}
		//Voice2のフェード（再生のみ）
		if(nextVoice2 != null)//Voice切り替え
		{
			if(sound.VoicePlayer2.isPlaying && SwitchVoice2_volume > delta)
			{
				SwitchVoice2_volume -= delta;
			}
			else
			{
				sound.VoicePlayer2.Stop();
				SwitchVoice2_volume = 1f;
				sound.VoicePlayer2.clip = nextVoice2;
				sound.VoicePlayer2.Play();
				nextVoice2 = null;
			}
		}

		// Runs every frame so the switch multipliers and voice ducking reach the sources even when
		// no setter was called.
		VolumeUpdate();
	}

	//一定の間隔で実行
	void FixedUpdate()
	{
		//再生パート
		if(bgmFadeMaxTime > 0)//フェードがあるならば処理する
		{
			// Linear fade over bgmFadeMaxTime seconds. For example, with time 2 a fade-out gives 1
			// - 0.5/2 = 0.75 after 0.5 s.
			bgmFadeCountTime += Time.fixedDeltaTime;

			if(fadeoutBGM)
				bgmFade = 1f - (1f * bgmFadeCountTime / bgmFadeMaxTime);
			else
				bgmFade = 1f * bgmFadeCountTime / bgmFadeMaxTime;

			// On the last step the fade-out value drops below zero; SetVolumeBGM ignores negative
			// values, and the snap below then sets exactly 0.
			SetVolumeBGM(bgmFade);

			// Once elapsed time passes the length, both counters reset to 0, which turns this
			// block off until FadeIn/FadeOut sets a new length.
			if(bgmFadeMaxTime < bgmFadeCountTime)
			{
				bgmFadeCountTime = 0.0f;
				bgmFadeMaxTime = 0.0f;

				if(fadeoutBGM)
					SetVolumeBGM(0f);
				else
					SetVolumeBGM(1f);
			}
		}

		if(meFadeMaxTime > 0)//フェードがあるならば処理する
		{
			meFadeCountTime += Time.fixedDeltaTime;

			if(fadeoutME)
				meFade = 1f - (1f * meFadeCountTime / meFadeMaxTime);
			else
				meFade = 1f * meFadeCountTime / meFadeMaxTime;

			SetVolumeME(meFade);

			if(meFadeMaxTime < meFadeCountTime)
			{
				meFadeCountTime = 0.0f;
				meFadeMaxTime = 0.0f;

				if(fadeoutME)
					SetVolumeME(0f);
				else
					SetVolumeME(1f);
			}
		}
	}

	//サウンドエフェクト
	public void SoundEffect(string name, int effectGroup)
	{
		if(name == "BGM")
		{
			// Finds the child by its hierarchy path, so this only works while the controller
			// object is named SoundController. A negative group restores the channel's default
			// group from Awake.
			var source = GameObject.Find("SoundController/BGMSource").GetComponent<AudioSource>();
			if(effectGroup < 0)
				source.outputAudioMixerGroup = MixerGroup[0];
			else
				source.outputAudioMixerGroup = MixerGroup[effectGroup];
		}
		else if(name == "SE")
		{
			var source = GameObject.Find("SoundController/SESource").GetComponent<AudioSource>();
			if(effectGroup < 0)
				source.outputAudioMixerGroup = MixerGroup[1];
			else
				source.outputAudioMixerGroup = MixerGroup[effectGroup];
		}
		else if(name == "ME")
		{
			var source = GameObject.Find("SoundController/MESource").GetComponent<AudioSource>();
			if(effectGroup < 0)
				source.outputAudioMixerGroup = MixerGroup[1];
			else
				source.outputAudioMixerGroup = MixerGroup[effectGroup];
		}
		else if(name == "Voice")
		{
			// Voice routing changes both voice sources together.
			var source = GameObject.Find("SoundController/VoiceSource1").GetComponent<AudioSource>();
			if(effectGroup < 0)
				source.outputAudioMixerGroup = MixerGroup[2];
			else
				source.outputAudioMixerGroup = MixerGroup[effectGroup];
			var source2 = GameObject.Find("SoundController/VoiceSource2").GetComponent<AudioSource>();
			if(effectGroup < 0)
				source2.outputAudioMixerGroup = MixerGroup[2];
			else
				source2.outputAudioMixerGroup = MixerGroup[effectGroup];
		}
	}

	///////////////////////////////////
	//BGM処理
	///////////////////////////////////

	//BGM番号から再生：currentVolumeは音量の初値：currentBgmVolumeを上書き
	public static void PlayBGM(int bgmNum, float currentVolume = 1f)
	{
		if(!Find()) return;

		// Cancels any running timed fade, so a fade-out in progress does not continue on the new
		// clip.
		sound.bgmFadeCountTime = 0;
		sound.bgmFadeMaxTime = 0f;
		// An unknown number leaves BGM empty, and no clip is loaded.
		string BGM = "";
		if(BGMPath.ContainsKey(bgmNum.ToString()))
		{
			BGM = BGMPath[bgmNum.ToString()];
		}

		if(GameInitialize.UseSoundAssetBundle)
		{
			AssetBundle bdl = Game.OpenBundle("sound.unity3d");
			// In bundle mode the asset name is the second '/'-separated segment of the stored
			// path, i.e. the part after "sound/".
			sound.currentPlayBgm = BGM.Length == 0 ? null : bdl.LoadAsset<AudioClip>(BGM.Split('/')[1]);
		}
		else
			sound.currentPlayBgm = AssetBundleManager.LoadClip(BGM, true);

		if(sound.Player != null)
		{
			sound.Player.loop = true;
			// Stored as the per-track multiplier in PlayerVolume, apart from the fade value that
			// SetVolumeBGM(1f) resets here.
			sound.currentBgmVolume = currentVolume;
			SetVolumeBGM(1f);
			//同一のものを「連続して」再生とフェード中はmusicstart処理を実施
			if(bgmNum != sound.currentPlayBgmNum || !sound.Player.isPlaying || sound.stopBGM || sound.fadeoutBGM)
			{
				sound.currentPlayBgmNum = bgmNum;
				sound.stopBGM = false;//BGMのフラグを戻す
				sound.nextBGM = sound.currentPlayBgm;
			}
		}
	}

	//ファイル名から再生
	public static void PlayBGM(string fileName, bool loop = false)
	{
		if(!Find()) return;

		sound.bgmFadeCountTime = 0;
		sound.bgmFadeMaxTime = 0f;

		if(GameInitialize.UseSoundAssetBundle)
		{
			AssetBundle bdl = Game.OpenBundle("sound.unity3d");
			sound.currentPlayBgm = bdl.LoadAsset<AudioClip>(fileName);
		}
		else
			sound.currentPlayBgm = AssetBundleManager.LoadClip("sound/" + fileName, true);

		if(sound.currentPlayBgm == null)
			Debug.Log("ファイルがありません" + fileName);

		if(sound.Player != null && sound.currentPlayBgm != null)
		{
			sound.Player.loop = loop;

			SetVolumeBGM(1f);

			// -1 marks a track started by file name, so RePlayBGM does nothing afterwards.
			sound.currentPlayBgmNum = -1;
			sound.stopBGM = false;//BGMのフラグを戻す
			// Always queued, even if the same file is already playing, so it restarts after the
			// switch fade.
			sound.nextBGM = sound.currentPlayBgm;
		}
	}

	//BGM再演奏
	public static void RePlayBGM()
	{
		if(!Find()) return;
		// Replays by number through PlayBGM, which may skip the restart if that track is still
		// running.
		if(sound.currentPlayBgmNum >= 0)
		{
			PlayBGM(sound.currentPlayBgmNum);
		}
	}

	//BGM停止
	public static void StopBGM()
	{
		if(!Find()) return;
		sound.stopBGM = true;
	}

	//BGMフェードアウト
	/// <summary>
	/// BGMをフェードアウトします。
	/// </summary>
	/// <param name="time">Time.</param>
	public static void FadeOutBGM(float time)
	{
		if(!Find()) return;

		// A fade is only armed while the source plays; otherwise the fade volume resets to full,
		// so the next track is not left silent.
		if(IsPlayingBGM())
		{
			//フェードアウト処理
			sound.fadeoutBGM = true;
			sound.bgmFadeMaxTime = time;
			sound.bgmFadeCountTime = 0f;
		} else
			SetVolumeBGM(1f);
	}

	//BGMフェードイン
	public static void FadeInBGM(float time)
	{
		if(!Find()) return;

		if(IsPlayingBGM())
		{
			//フェードイン処理
			sound.fadeoutBGM = false;
			sound.bgmFadeMaxTime = time;
			sound.bgmFadeCountTime = 0f;
			// Starts from silence at once; FixedUpdate then raises the volume linearly to 1 over
			// time seconds.
			SetVolumeBGM(0f);
		} else
			SetVolumeBGM(1f);
	}

	//BGM演奏中かを返します
	public static bool IsPlayingBGM()
	{
		if(!Find()) return false;
		return sound.Player.isPlaying;
	}


	///////////////////////////////////
	//SE処理
	///////////////////////////////////

	//SE
	/// <summary>
	/// SEを再生する
	/// </summary>
	/// <param name="seNum">SE番号</param>
	/// <param name="oneshot">ボリューム変更変更も、SE切り替えも無視する場合にはtrue</param>
	public static void PlaySE(int seNum, bool oneshot = false)//SE
	{
		// Negative numbers return before Find, so they never touch the controller.
		if(seNum < 0) {
			return;
		}
		if(!Find()) return;

		if(sound.SePlayer != null)
		{
			AudioClip se = null;

			if(!SEPath.ContainsKey(seNum.ToString())) return;

			if(GameInitialize.UseSoundAssetBundle)
			{
				AssetBundle bdl = Game.OpenBundle("sound.unity3d");
				se = bdl.LoadAsset<AudioClip>(SEPath[seNum.ToString()].Split('/')[1]);
			}
			else
				se = AssetBundleManager.LoadClip(SEPath[seNum.ToString()], false);

			if(se == null)
				return;

			// Refreshes volumes first so a one-shot plays at the current settings and ducking.
			sound.VolumeUpdate();

			if(oneshot)
			{
				// PlayOneShot layers the clip over whatever SePlayer is playing and skips the
				// queue and switch fade, and nextSE is left unchanged.
				sound.SePlayer.PlayOneShot(se);
				return;
			}

			sound.nextSE = se;
		}
	}

	/// <summary>
	/// SEを1発だけ再生
	/// </summary>
	/// <param name="seNum">Number.</param>
	public static void PlaySE_OneShot(int seNum)
	{
		PlaySE(seNum, true);
	}

	///////////////////////////////////
	//ME処理
	///////////////////////////////////

	//ME処理
	public static void PlayME(int meNum, float currentVolume = 1f)
	{
		if(!Find()) return;
		if(!SEPath.ContainsKey(meNum.ToString())) return;

		sound.meFadeCountTime = 0;
		sound.meFadeMaxTime = 0f;

		if(GameInitialize.UseSoundAssetBundle)
		{
			AssetBundle bdl = Game.OpenBundle("sound.unity3d");
			// ME numbers are looked up in the SE table.
			sound.currentPlayMe = bdl.LoadAsset<AudioClip>(SEPath[meNum.ToString()].Split('/')[1]);
		}
		else
			sound.currentPlayMe = AssetBundleManager.LoadClip(SEPath[meNum.ToString()], true);

		if(sound.MePlayer != null)
		{
			sound.MePlayer.loop = true;
			sound.currentMeVolume = currentVolume;
			SetVolumeME(1f);
			//同一のものを「連続して」再生とフェード中はmusicstart処理を実施
			if(meNum != sound.currentPlayMeNum || !sound.MePlayer.isPlaying || sound.stopME)
			{
				sound.currentPlayMeNum = meNum;
				sound.stopME = false;//Meのフラグを戻す
				sound.nextME = sound.currentPlayMe;
			}
		}
	}

	//ME再生
	public static void PlayME(string fileName, bool loop = false)
	{
		if(!Find()) return;

		sound.meFadeCountTime = 0;
		sound.meFadeMaxTime = 0f;

		if(GameInitialize.UseSoundAssetBundle)
		{
			AssetBundle bdl = Game.OpenBundle("sound.unity3d");
			sound.currentPlayMe = bdl.LoadAsset<AudioClip>(fileName);
		}
		else
			sound.currentPlayMe = AssetBundleManager.LoadClip("sound/" + fileName, true);

		if(sound.currentPlayMe == null)
			Debug.Log("ファイルがありません" + fileName);

		if(sound.MePlayer != null && sound.currentPlayMe != null)
		{
			sound.MePlayer.loop = loop;

			SetVolumeME(1f);
			// The clip is also queued, so LateUpdate still runs its switch on the next frames.
			sound.MePlayer.clip = sound.currentPlayMe;
			sound.stopME = false;//MEのフラグを戻す
			sound.nextME = sound.currentPlayMe;
		}
	}


	//ME停止
	public static void StopME()
	{
		if(!Find()) return;
		sound.stopME = true;
	}

	//MEフェードアウト
	public static void FadeOutME(float time)
	{
		if(!Find()) return;

		if(IsPlayingME())
		{
			//フェードアウト処理
			sound.fadeoutME = true;
			sound.meFadeMaxTime = time;
			sound.meFadeCountTime = 0f;
		} else
			SetVolumeME(1f);
	}

	//MEフェードイン
	public static void FadeInME(float time)
	{
		if(!Find()) return;

		if(IsPlayingME())
		{
			//フェードイン処理
			sound.fadeoutME = false;
			sound.meFadeMaxTime = time;
			sound.meFadeCountTime = 0f;
			SetVolumeME(0f);
		} else
			SetVolumeME(1f);
	}

	//ME演奏中かを返します
	public static bool IsPlayingME()
	{
		if(!Find()) return false;
		return sound.MePlayer.isPlaying;
	}

	///////////////////////////////////
	//Voice処理
	///////////////////////////////////

	public static void PlayVoice(string fileName, System.Action callback = null)
	{
		PlayVoice(fileName, "", "", "", callback);
	}

	public static void PlayVoice(string fileName1, string chara1, System.Action callback = null)
	{
		PlayVoice(fileName1, chara1, "", "", callback);
	}

	public static void PlayVoice(string fileName1, string chara1, string fileName2, string chara2, System.Action callback = null)
	{
		charaNum1 = -1;
		charaNum2 = -1;
		if(GameInitialize.AllCharaVoiceNum.Length > 0)
		{
			// A non-numeric or empty character string gives -1, and VoicePlayer1Volume then falls
			// back to the global voice volume.
			charaNum1 = int.TryParse(chara1, out charaNum1)? charaNum1 : -1;
			charaNum2 = int.TryParse(chara2, out charaNum2)? charaNum2 : -1;

			SaveData.SetFlag(FlagType.Character, charaNum1, true);
			SaveData.SetFlag(FlagType.Character, charaNum2, true);
		}

		if(!Find()) return;

		if(sound.VoicePlayer1 != null)
		{
			AudioClip voiceClip1 = null, voiceClip2 = null;

			if(GameInitialize.UseSoundAssetBundle)
			{
				// In bundle mode the first two characters of the file name pick the bundle. For
				// example, "ab001" loads from "voiceab.unity3d". Names shorter than two characters
				// leave that clip null.
				if(fileName1 != null && fileName1.Length >= 2)
				{
					var nameHeader1 = fileName1.Substring(0, 2);
					var bdl1 = Game.OpenBundle("voice" + nameHeader1 + ".unity3d");
					voiceClip1 = bdl1.LoadAsset(fileName1) as AudioClip;
				}

				if(fileName2 != null && fileName2.Length >= 2)
				{
					var nameHeader2 = fileName2.Substring(0, 2);
					var bdl2 = Game.OpenBundle("voice" + nameHeader2 + ".unity3d");
					voiceClip2 = bdl2.LoadAsset(fileName2) as AudioClip;
				}
			}
			else
			{
				voiceClip1 = AssetBundleManager.LoadClip("voice/" + fileName1, false);
				voiceClip2 = AssetBundleManager.LoadClip("voice/" + fileName2, false);
			}

			// With nothing to play the callback runs at once, so callers waiting on it are not
			// left hanging.
			if(voiceClip1 == null && voiceClip2 == null)
			{
				if(callback != null)
					callback();
				return ;
			}

			sound.VolumeUpdate();

			// Clears queued voices and stops both sources before queueing, so one voice from an
			// earlier call cannot play with the new pair.
			StopVoice();
			var duration = 0f;
			if(voiceClip1 != null)
			{
				duration = Mathf.Max(duration, voiceClip1.length);
				sound.nextVoice1 = voiceClip1;
			}
			if(voiceClip2 != null)
			{
				duration = Mathf.Max(duration, voiceClip2.length);
				sound.nextVoice2 = voiceClip2;
			}
			if(callback != null)
			{
				StopVoiceAutoCoroutine();
				// Waits for the longer clip plus 0.4 × AutoSpeed seconds. For example, clips of
				// 3.2 s and 2.5 s with AutoSpeed 5 give 3.2 + 2.0 = 5.2 s. The earlier pending
				// callback is stopped first, so only the newest one fires. The timer starts here,
				// before LateUpdate has started the clips.
				VoiceAutoCoroutine = Game.Delay(duration + 0.1f * SaveData.Common.AutoSpeed * 4, callback);//オート用待機時間
				Game.Mono.StartCoroutine(VoiceAutoCoroutine);
			}
		}
	}

	/// <summary>
	/// Holds the most recent auto-advance delay started by PlayVoice so it can be stopped.
	/// </summary>
	static IEnumerator VoiceAutoCoroutine = null;

	public static void StopVoiceAutoCoroutine()
	{
		if(VoiceAutoCoroutine != null)
			Game.Mono.StopCoroutine(VoiceAutoCoroutine);
	}

	//ボイス停止
	public static void StopVoice()
	{
		if(!Find()) return;
		if(sound.nextVoice1 != null)
		{
			sound.nextVoice1 = null;
		}
		if(sound.nextVoice2 != null)
		{
			sound.nextVoice2 = null;
		}
		if(sound.VoicePlayer1 != null)
		{
			sound.VoicePlayer1.Stop();
		}
		if(sound.VoicePlayer2 != null)
		{
			sound.VoicePlayer2.Stop();
		}
	}

	//SE停止
	public static void StopSE()
	{
		if(!Find()) return;
		if(sound.nextSE != null)
		{
			sound.nextSE = null;
		}
		if(sound.SePlayer != null)
		{
			sound.SePlayer.Stop();
		}
	}

	//再生中か
	public static bool GetIsPlayingVoice
	{
		// Queued clips count as playing, as in IsPlayingVoice1/2.
		get {
			if(!Find()) return false;
			return sound.IsPlayingVoice;
		}
	}

	/// <summary>
	/// The final BGM volume is MasterVolumeBGM (from saved settings) × bgmVolume (fade value) ×
	/// currentBgmVolume (per-track value from PlayBGM); setters and PlayBGM overwrite these public
	/// fields.
	/// </summary>
	public float MasterVolumeBGM = 1f;
	public float bgmVolume = 1f;
	public float currentBgmVolume = 1f;

	public float MasterVolumeME = 1f;
	public float meVolume = 1f;
	public float currentMeVolume = 1f;

	private float bgmFade = 1f;
	private float meFade = 1f;

	/// <summary>
	/// A negative value leaves bgmVolume untouched but still reloads the master volume from saved
	/// settings and reapplies all volumes.
	/// </summary>
	public static void SetVolumeBGM(float value)
	{
		if(!Find()) return;
		if(value >= 0)
			sound.bgmVolume = value;

		sound.MasterVolumeBGM = SaveData.Common.BgmVolume;
		sound.VolumeUpdate();
	}
	public static void SetVolumeME(float value)
	{
		if(!Find()) return;
		if(value >= 0)
			sound.meVolume = value;

		// The ME master volume is taken from the SE setting, not the BGM one.
		sound.MasterVolumeME = SaveData.Common.SeVolume;
		sound.VolumeUpdate();
	}

	/// <summary>
	/// Searches the scene by name once and reuses the cached component until Start clears it.
	/// </summary>
	private static bool Find()
	{
		if(sound != null)
			return true;
		sound = GameObject.Find("SoundController").GetComponent<SoundController>();
		return sound != null;
	}
	/// <summary>
	/// BGM再生用のAudioSourceを返す
	/// </summary>
	/// <returns>BGM再生用Audio</returns>
	public static AudioSource GetBGMSource()
	{
		if(!Find())
			return null;
		return sound.Player;
	}

	/// <summary>
	/// ME再生用のAudioSourceを返す
	/// </summary>
	/// <returns>ME再生用Audio</returns>
	public static AudioSource GetMESource()
	{
		if(!Find())
			return null;
		return sound.MePlayer;
	}

	/// <summary>
	/// VIDEOSound再生用のAudioSourceを返す
	/// </summary>
	/// <returns>VIDEO用Audio</returns>
	public static AudioSource GetVideoSource()
	{
		if(!Find())
			return null;
		return sound.VideoSoundPlayer;
	}

	/// <summary>
	/// Does not call Find, so it returns false until another static call has cached the instance.
	/// </summary>
	public static bool isUse(string soundName)
	{
		if(sound != null){
			if(sound.Player != null && sound.Player.clip != null){
				string clipName = sound.Player.clip.name;
				// Only the part after the last '/' is compared, case-insensitively; for example
				// "sound/Bgm01" matches a clip named "BGM01". The active clip of each source and
				// the queued SE and voice clips are checked in turn.
				soundName = soundName.Substring(soundName.LastIndexOf("/") + 1);
				string lowerClipName = clipName.ToLower();
				soundName = soundName.ToLower();
				if(lowerClipName.Equals(soundName)){
					return true;
				}
			}
			if(sound.SePlayer != null && sound.SePlayer.clip != null){
				string clipName = sound.SePlayer.clip.name;
				soundName = soundName.Substring(soundName.LastIndexOf("/") + 1);
				string lowerClipName = clipName.ToLower();
				soundName = soundName.ToLower();
				if(lowerClipName.Equals(soundName)){
					return true;
				}
			}
			if(sound.MePlayer != null && sound.MePlayer.clip != null){
				string clipName = sound.MePlayer.clip.name;
				soundName = soundName.Substring(soundName.LastIndexOf("/") + 1);
				string lowerClipName = clipName.ToLower();
				soundName = soundName.ToLower();
				if(lowerClipName.Equals(soundName)){
					return true;
				}
			}
			if(sound.VoicePlayer1 != null && sound.VoicePlayer1.clip != null){
				string clipName = sound.VoicePlayer1.clip.name;
				soundName = soundName.Substring(soundName.LastIndexOf("/") + 1);
				string lowerClipName = clipName.ToLower();
				soundName = soundName.ToLower();
				if(lowerClipName.Equals(soundName)){
					return true;
				}
			}
			if(sound.VoicePlayer2 != null && sound.VoicePlayer2.clip != null){
				string clipName = sound.VoicePlayer2.clip.name;
				soundName = soundName.Substring(soundName.LastIndexOf("/") + 1);
				string lowerClipName = clipName.ToLower();
				soundName = soundName.ToLower();
				if(lowerClipName.Equals(soundName)){
					return true;
				}
			}
			if(sound.SystemSePlayer != null && sound.SystemSePlayer.clip != null){
				string clipName = sound.SystemSePlayer.clip.name;
				soundName = soundName.Substring(soundName.LastIndexOf("/") + 1);
				string lowerClipName = clipName.ToLower();
				soundName = soundName.ToLower();
				if(lowerClipName.Equals(soundName)){
					return true;
				}
			}
			if(sound.VideoSoundPlayer != null && sound.VideoSoundPlayer.clip != null){
				string clipName = sound.VideoSoundPlayer.clip.name;
				soundName = soundName.Substring(soundName.LastIndexOf("/") + 1);
				string lowerClipName = clipName.ToLower();
				soundName = soundName.ToLower();
				if(lowerClipName.Equals(soundName)){
					return true;
				}
			}
			if(sound.nextSE != null){
				string clipName = sound.nextSE.name;
				soundName = soundName.Substring(soundName.LastIndexOf("/") + 1);
				string lowerClipName = clipName.ToLower();
				soundName = soundName.ToLower();
				if(lowerClipName.Equals(soundName)){
					return true;
				}
			}
			if(sound.nextVoice1 != null){
				string clipName = sound.nextVoice1.name;
				soundName = soundName.Substring(soundName.LastIndexOf("/") + 1);
				string lowerClipName = clipName.ToLower();
				soundName = soundName.ToLower();
				if(lowerClipName.Equals(soundName)){
					return true;
				}
			}
			if(sound.nextVoice2 != null){
				string clipName = sound.nextVoice2.name;
				soundName = soundName.Substring(soundName.LastIndexOf("/") + 1);
				string lowerClipName = clipName.ToLower();
				soundName = soundName.ToLower();
				if(lowerClipName.Equals(soundName)){
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Sets every source from the computed properties below; it is called each LateUpdate and by
	/// the volume setters and Play methods.
	/// </summary>
	void VolumeUpdate()
	{
		if(Player != null)
			Player.volume = PlayerVolume;
		if(SePlayer != null)
			SePlayer.volume = SePlayerVolume;
		if(MePlayer != null)
			MePlayer.volume = MePlayerVolume;
		if(VoicePlayer1 != null)
			VoicePlayer1.volume = VoicePlayer1Volume;
		if(VoicePlayer2 != null)
			VoicePlayer2.volume = VoicePlayer2Volume;
		if(SystemSePlayer != null)
			SystemSePlayer.volume = SystemSePlayerVolume;
		if(VideoSoundPlayer != null)
			VideoSoundPlayer.volume = VideoSoundPlayerVolume;

	}

	/// <summary>
	/// The saved value is a percentage, so 50 becomes a factor of 0.5.
	/// </summary>
	float Volume_inVoice_BGM{get {return SaveData.Common.Volume_inVoice * 0.01f;}}
	float Volume_inVoice_SE{get {return SaveData.Common.Volume_inVoice * 0.01f;}}

	float PlayerVolume
	{
		get {
			return bgmVolume * MasterVolumeBGM * currentBgmVolume
				* (IsPlayingVoice && VoicePlayer1Volume > 0? Volume_inVoice_BGM: 1) * SwitchBGM_volume;
		}
	}
	float SePlayerVolume
	{
		get {
			// SE has no fade or per-call factor: the saved SE volume, ducking and the switch
			// multiplier only.
			return SaveData.Common.SeVolume
				* (IsPlayingVoice && VoicePlayer1Volume > 0? Volume_inVoice_SE: 1) * SwitchSE_volume;
		}
	}
	float MePlayerVolume
	{
		get {return meVolume * MasterVolumeME * currentMeVolume
				* (IsPlayingVoice && VoicePlayer1Volume > 0? Volume_inVoice_SE: 1) * SwitchME_volume;}
	}
	float VoicePlayer1Volume
	{
		get {
			// A per-character entry in the saved settings overrides the global voice volume for
			// the speaker parsed in PlayVoice.
			if(SaveData.Common.VoiceVolumeCharacter.ContainsKey(charaNum1))
			{
				return SaveData.Common.VoiceVolumeCharacter[charaNum1] * SwitchVoice1_volume;
			}
			else
			{
				return SaveData.Common.VoiceVolume * SwitchVoice1_volume;
			}
		}
	}
	float VoicePlayer2Volume
	{
		get {
			if(SaveData.Common.VoiceVolumeCharacter.ContainsKey(charaNum2))
			{
				return SaveData.Common.VoiceVolumeCharacter[charaNum2] * SwitchVoice2_volume;
			}
			else
			{
				return SaveData.Common.VoiceVolume * SwitchVoice2_volume;
			}
		}
	}
	float SystemSePlayerVolume
	{
		// System SE and video audio follow the saved SE and BGM settings only, with no fades,
		// switching or ducking.
		get {return SaveData.Common.SeVolume;}
	}
	float VideoSoundPlayerVolume
	{
		get {return SaveData.Common.BgmVolume;}
	}

	/// <summary>
	/// Read from the game definition and applied to the mixers once in Start.
	/// </summary>
	float attenuation_bgm{get { return GameInitialize.DEFINITION.AUDIO_MIXER.attenuation_bgm;}}
	float attenuation_se{get { return GameInitialize.DEFINITION.AUDIO_MIXER.attenuation_se;}}
	float attenuation_voice{get { return GameInitialize.DEFINITION.AUDIO_MIXER.attenuation_voice;}}
	float attenuation_movie{get { return GameInitialize.DEFINITION.AUDIO_MIXER.attenuation_movie;}}

	/// <summary>
	/// Gate and step for PreloadBGM; raising allowPreloadBGM_Step toward allowPreloadBGM_Step_Max
	/// lets a larger share of the BGM table load.
	/// </summary>
	public static bool allowPreloadBGM = false;
	public static int allowPreloadBGM_Step = 0;//bgmの先読み段階
	public static int allowPreloadBGM_Step_Max = 2;//bgmの先読み段階の最大値
}
