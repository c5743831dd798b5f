/*
 * Plays a story script as a state machine driven by Update. RunScript executes script or macro
 * lines until one stops it; ShowMessage switches to Message until the player, auto or skip
 * advances; Wait counts a timer down; Select waits for a button. Every visible or audible change a
 * command makes is also written to SaveData.Slot, so Restore can rebuild screen and sound from a
 * loaded slot and resume at RecBlock. StartMain queues Begin to run after the scene change. Menus,
 * the backlog and other scenes pause execution through paused or menuOpen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ADVシーン（ストーリーの再生）。Resources/script/ のスクリプトを一行ずつ実行する。
/// 行の書式: 「#X(ラベル)」「#L(ラベル)」はラベル、「#命令(引数,...)」は命令、「//」はコメント、それ以外はメッセージ。
/// 階層: MainScene/ViewController, MainScene/ROOT/SCREEN/{BG,SLOT/0～9}, MainScene/ROOT/MESSAGE, MENU, FOOTER
/// </summary>
public class MainScene : SceneBase
{
	/// <summary>
	/// バックログ一件。voice は「ファイル|キャラ[|ファイル2|キャラ2]」
	/// </summary>
	public class BackLog
	{
		public string message = "";
		public string voice = "";
		public int voiceEffect = -1;
		public Color color = Color.white;
	}

	/// <summary>
	/// Run: 行を実行中 / Message: メッセージの送り待ち / Wait: 時間待ち / Select: 選択肢待ち / End: 終了
	/// </summary>
	public enum State { Run, Message, Wait, Select, End }

	const int BACKLOG_MAX = 100;
	// スキップ中にメッセージを出しておく時間
	const float SKIP_WAIT = 0.05f;

	// StartMain からの開始待ち（シーンを直接開いた時は既定のスクリプトから始める）
	static bool startPending = false;

	/// <summary>
	/// Starting at End keeps Update from running script lines until Begin sets Run.
	/// </summary>
	public State state = State.End;
	public bool auto;
	public bool skip;

	Script script = new Script();
	MacroScript macro = new MacroScript();
	bool inMacro;
	/// <summary>
	/// Index of the next line to run. Once a line is read, this already points past it, which is
	/// why saves store line - 1.
	/// </summary>
	int line;
	string label = "";
	bool begun;
	bool paused;
	bool menuOpen;
	/// <summary>
	/// Shared by two states: it counts down in Wait and counts up as time since the message
	/// appeared in Message.
	/// </summary>
	float timer;

	// 次のメッセージの名前とボイス
	string nextName = "";
	string nextVoice = "";
	int voiceEffect = -1;
	bool voiceDone = true;
	/// <summary>
	/// Incremented for every message, so a voice-finished callback from an earlier message cannot
	/// mark the current one as done.
	/// </summary>
	int messageId;
	string messageText = "";
	Color mesColor = Color.white;

	List<BackLog> backlog = new List<BackLog>();
	List<Button> selectButtons = new List<Button>();

	GameObject root;
	GameObject screen;
	ADV_BGControll bg;
	ADV_SlotControll slots;
	MessageObject messageObject;
	Message2 message;
	GameObject footer;
	GameObject menuPanel;
	List<Button> menuButtons = new List<Button>();
	Button clickArea;
	SpriteBase autoIcon;
	SpriteBase skipIcon;
	EffectManager effect;
	ZoomCamera zoom;
	Shogi shogi;
	// キャラスロットに付けたアイテム（"スロット:番号"）と文字（"スロット:text"）
	Dictionary<string, GameObject> slotObjects = new Dictionary<string, GameObject>();

	#region 開始
	/// <summary>
	/// ストーリーを開始する。load なら SaveData.Slot（読み込み済み）から再開する。
	/// fromBadEnd はエンドリスト等から開いた再生で、終わると sceneType の一覧に戻る
	/// </summary>
	public static void StartMain(string script, string label, bool load = false, bool fromBadEnd = false, MainSceneType sceneType = MainSceneType.Normal)
	{
		// Set before the scene change, so a freshly started MainScene's Update does not launch the
		// default script before the queued task calls Begin.
		startPending = true;
		AddSceneChangeTask(() =>
		{
			startPending = false;
			GameObject obj = GameObject.Find("MainScene");
			if (obj != null)
			{
				obj.GetComponent<MainScene>().Begin(script, label, load, fromBadEnd, sceneType);
			}
		});
		SoundController.StopVoice();
		// ADVシーンは履歴の一番下に置く（ゲーム中のロードでも作り直す）
		Game.ChangeScene("MainScene", Game.SceneMode.Single);
	}

	/// <summary>
	/// セーブデータのロード（MenuContentSaveLoad）。シーンの種類は読み込んだスロットのものを使う
	/// </summary>
	public static void StartMain(string script, string label, bool load, bool fromBadEnd, bool unused)
	{
		// The final bool is ignored; the scene type always comes from the slot that was loaded.
		StartMain(script, label, load, fromBadEnd, SaveData.Slot.SceneType);
	}

	protected override void SceneStart()
	{
		base.SceneStart();
		key.CreateCursor();

		GameObject vc = new GameObject("ViewController");
		vc.transform.SetParent(transform, false);
		controller = vc.AddComponent<ViewController>();

		root = Game.NewGameObject("ROOT");
		screen = NewChild("SCREEN", root);
		bg = NewChild("BG", screen).AddComponent<ADV_BGControll>();
		slots = NewChild("SLOT", screen).AddComponent<ADV_SlotControll>();
		slots.AutoPosition = true;
		slots.Create();
		zoom = screen.AddComponent<ZoomCamera>();
		effect = NewChild("EFFECT", screen).AddComponent<EffectManager>();

		CreateMessage();
		CreateFooter();
		CreateMenu();

		autoIcon = Game.NewSprite(GameInitialize.DEFINITION.AUTO_ICON.posX, GameInitialize.DEFINITION.AUTO_ICON.posY, "auto_icon", PriorityManager.PRIORITY_TOAST);
		skipIcon = Game.NewSprite(GameInitialize.DEFINITION.SKIP_ICON.posX, GameInitialize.DEFINITION.SKIP_ICON.posY, "skip_icon", PriorityManager.PRIORITY_TOAST);
		UpdateIcons();

		// 画面のどこを押しても送る
		clickArea = Game.NewEmptyButton(0, 0, MyResolutionSystem.EngineResolutionX, MyResolutionSystem.EngineResolutionY, PriorityManager.PRIORITY_BACKGROUND_BUTTON);
		clickArea.name = "ClickArea";
		clickArea.OnClicked = OnSubmit;

		key.OnSubmitKey = OnSubmit;
		key.OnCancelKey = () =>
		{
			if (menuOpen) CloseMenu(); else OpenMenu();
		};
		// The menu key shares the cancel handler, so both toggle the menu.
		key.OnMenuKey = key.OnCancelKey;
		key.OnOptionKey = ShowLog;
		key.OnL1Key = ToggleAuto;
		key.OnR1Key = ToggleSkip;
		// Only a positive wheel delta opens the log; the other direction does nothing.
		key.OnMouseWheel = (d) => { if (d > 0) ShowLog(); };

		macro.Initialize();
	}

	/// <summary>
	/// メニューの各画面、バックログ、エンディングから戻った時
	/// </summary>
	public override void SceneActivate()
	{
		base.SceneActivate();
		// Save, Load, Option and the backlog set paused before leaving, so returning here lets the
		// script continue. ApplyOption picks up any new window opacity.
		paused = false;
		ApplyOption();
	}

	GameObject NewChild(string name, GameObject parent)
	{
		GameObject g = Game.NewGameObject(name);
		g.transform.SetParent(parent.transform, false);
		return g;
	}

	void CreateMessage()
	{
		DefinitionManager def = GameInitialize.DEFINITION;
		GameObject mes = NewChild("MESSAGE", root);
		messageObject = mes.AddComponent<MessageObject>();
		messageObject.Create();
		message = mes.GetComponentInChildren<Message2>();
		messageObject.SetMessageBoxSize(def.MESSAGE_BOX.sizeX, def.MESSAGE_BOX.sizeY);
		messageObject.SetMessageBoxPosition(def.MESSAGE_BOX.posX, def.MESSAGE_BOX.posY);
		messageObject.SetNameBackSize(def.NAME_BOX.sizeX, def.NAME_BOX.sizeY);
		messageObject.SetNameBackPosition(def.NAME_BOX.posX, def.NAME_BOX.posY);
		messageObject.SetMessageFontSize(def.MESSAGE.fontSize);
		messageObject.SetMessageRubySize(def.MESSAGE.rubySize);
		messageObject.SetNameFontSize(def.NAME.fontSize);
		messageObject.SetNameRubySize(def.NAME.rubySize);
		// The footer does not exist yet at this point, so UpdateFooter inside ApplyOption returns
		// early. It runs again from CreateFooter's callers and SceneActivate.
		ApplyOption();
	}

	// オプション画面で変わる値
	void ApplyOption()
	{
		// Guards calls that arrive before CreateMessage has built the message window.
		if (messageObject == null) return;
		messageObject.SetMessageBoxAlpha(SaveData.Common.Opacity);
		messageObject.SetNameBackAlpha(SaveData.Common.Opacity);
		UpdateFooter();
	}

	void Begin(string file, string startLabel, bool load, bool fromBadEnd, MainSceneType sceneType)
	{
		begun = true;
		if (load)
		{
			file = SaveData.Slot.ScriptName;
		}
		else
		{
			// A fresh start resets the slot before recording the replay origin. A load keeps the
			// loaded slot and takes the script name from it.
			SaveData.DefSlot(true);
			SaveData.Slot.FromBadEnd = fromBadEnd;
			SaveData.Slot.SceneType = sceneType;
		}
		Debug.Log("StartMain " + file + " " + startLabel + (load ? " (load)" : ""));
		LoadScript(file);

		line = 0;
		if (load)
		{
			Restore();
			int rec;
			if (int.TryParse(SaveData.Slot.RecBlock, out rec) && rec < script.Data.Count)
			{
				line = rec;
			}
			else if (script.LabelList.ContainsKey(SaveData.Slot.LastSaveLabel))
			{
				line = script.LabelList[SaveData.Slot.LastSaveLabel];
			}
			// The current label is recomputed from the resume line, so the next EnterLabel marks
			// it as read.
			label = LabelAt(line);
		}
		else if (script.LabelList.ContainsKey(startLabel ?? ""))
		{
			line = script.LabelList[startLabel];
		}
		else if (!string.IsNullOrEmpty(startLabel))
		{
			Debug.Log("ラベルがありません: " + startLabel);
		}
		state = State.Run;
	}

	void LoadScript(string file)
	{
		script = new Script();
		script.LoadFile("script/" + file);
		SaveData.Slot.ScriptName = file;
	}

	// その行を含むラベル（前にある一番近い #X/#L）
	string LabelAt(int index)
	{
		// Scans backward from index, clamped to the last line, and returns the first label whose
		// line equals i. With labels A at 0 and B at 20, index 25 gives B. An empty script gives
		// "".
		for (int i = Mathf.Min(index, script.Data.Count - 1); i >= 0; i--)
		{
			foreach (KeyValuePair<string, int> pair in script.LabelList)
			{
				if (pair.Value == i) return pair.Key;
			}
		}
		return "";
	}
	#endregion

	#region 実行
	void Update()
	{
		if (!begun)
		{
			// シーンを直接開いた時
			if (!startPending && message != null && message.messageToast != null)
			{
				Begin(GameInitialize.DEFINITION.SCRIPT_SETTING.StartScript, GameInitialize.DEFINITION.SCRIPT_SETTING.StartLabel, false, false, MainSceneType.Normal);
			}
			return;
		}
		// Runs before the pause check, so while paused Quake sets the root back to the centre
		// instead of leaving it offset.
		Quake();
		if (paused || menuOpen || Game.SceneChangeLock || message.messageToast == null) return;

		switch (state)
		{
			case State.Run:
				RunScript();
				break;
			case State.Message:
				UpdateMessage();
				break;
			case State.Wait:
				timer -= Time.deltaTime;
				// Skipping ends a Wait immediately.
				if (timer <= 0 || skip) state = State.Run;
				break;
		}
	}

	void RunScript()
	{
		// 止まる命令かメッセージまで一度に実行する
		for (int guard = 0; guard < 1000 && state == State.Run; guard++)
		{
			string text;
			if (inMacro)
			{
				// While inside a macro, macro lines come first. When the macro runs out, continue
				// resumes script lines in the same frame.
				if (!macro.GetNext(out text))
				{
					inMacro = false;
					continue;
				}
			}
			else
			{
				if (line >= script.Data.Count)
				{
					EndStory();
					return;
				}
				text = script.Data[line++];
			}
			Execute(text.Trim());
		}
	}

	void Execute(string text)
	{
		// Blank lines and // comments do nothing. Any line not starting with # is shown as message
		// text.
		if (text.Length == 0 || text.StartsWith("//")) return;
		if (!text.StartsWith("#"))
		{
			ShowMessage(text);
			return;
		}
		// "#Bg(b01, fade, 500)" gives the name "Bg" and the trimmed args ["b01","fade","500"].
		// Because the last ')' is used, arguments may themselves contain ')'. "#End()" gives zero
		// args.
		int s = text.IndexOf('(');
		int e = text.LastIndexOf(')');
		if (s < 0 || e < s)
		{
			Debug.Log("スクリプトの書式が違います: " + text);
			return;
		}
		string argText = text.Substring(s + 1, e - s - 1);
		string[] args = argText.Length > 0 ? Script.SplitCSV(argText) : new string[0];
		for (int i = 0; i < args.Length; i++)
		{
			args[i] = args[i].Trim();
		}
		Command(text.Substring(1, s - 1), args);
	}

	/// <summary>
	/// 命令の実行。命令を足すときは case を一つ足す
	/// </summary>
	void Command(string name, string[] args)
	{
		SaveData.SlotData slot = SaveData.Slot;
		switch (name)
		{
			//ラベル
			case "X":
			case "L":
				// Both letters go through EnterLabel. Whether it autosaves depends on the script's
				// NotHiddenLabel list, not on the letter.
				EnterLabel(Arg(args, 0));
				break;
			case "Jump":
				Jump(Arg(args, 0), Arg(args, 1));
				break;
			case "Select":
				Select(args);
				break;
			case "If":
				// The first argument is split on '&' into requirements, and the jump happens only
				// when check() passes. The arguments are condition, label and optional file.
				if (new AdvChart.Requirement(Arg(args, 0).Split('&')).check()) Jump(Arg(args, 1), Arg(args, 2));
				break;
			case "IfVar":
				// The arguments are variable, operator, value, label and optional file.
				if (Compare(Arg(args, 0), Arg(args, 1), Arg(args, 2))) Jump(Arg(args, 3), Arg(args, 4));
				break;
			case "Macro":
				// Setting inMacro makes the next RunScript iteration read from the macro instead
				// of the script.
				macro.Run(Arg(args, 0));
				inMacro = true;
				break;
			case "Wait":
				timer = Game.ConvertScriptTime(ArgInt(args, 0, 0));
				// When skipping, or when the converted time is 0 or less, the state stays Run and
				// the next line runs at once.
				if (!skip && timer > 0) state = State.Wait;
				break;
			case "End":
				EndStory();
				break;

			//フラグ・変数
			case "Flag":
			case "GFlag":
			case "TipsFlag":
			case "SystemFlag":
				FlagType type = name == "Flag" ? FlagType.Local : name == "GFlag" ? FlagType.Global : name == "TipsFlag" ? FlagType.Tips : FlagType.System;
				SaveData.SetFlag(type, ArgInt(args, 0, 0), ArgOn(args, 1));
				break;
			case "Var":
				int value;
				// A numeric second argument is stored as an int, so "#Var(x, 05)" stores 5.
				// Anything else is stored as a string.
				if (int.TryParse(Arg(args, 1), out value)) SaveData.SetVariableInt(Arg(args, 0), value);
				else SaveData.SetVariableString(Arg(args, 0), Arg(args, 1));
				break;
			case "VarAdd":
				// The step defaults to 1, so "#VarAdd(cnt)" adds 1, and a non-numeric step also
				// adds 1.
				SaveData.SetVariableInt(Arg(args, 0), SaveData.GetVariableInt(Arg(args, 0)) + ArgInt(args, 1, 1));
				break;

			//メッセージ
			case "Name":
				nextName = Arg(args, 0);
				break;
			case "Voice":
				// "#Voice(a01, 1)" gives "a01|1", and four arguments append "|third|fourth". With
				// three arguments the third is dropped.
				nextVoice = Arg(args, 0) + "|" + Arg(args, 1) + (args.Length >= 4 ? "|" + args[2] + "|" + args[3] : "");
				break;
			case "MesColor":
				slot.MesColor = Arg(args, 0);
				mesColor = ParseColor(slot.MesColor);
				break;
			case "MesNowait":
				slot.MesNowait = ArgOn(args, 0);
				break;
			case "Window":
				// Stores ON or OFF, which Restore and CloseMenu use to decide whether the window
				// is shown.
				slot.MesWin = ArgOn(args, 0) ? "ON" : "OFF";
				messageObject.gameObject.SetActive(ArgOn(args, 0));
				break;
			case "HideMenu":
				slot.HideMenu = ArgOn(args, 0) ? "ON" : "OFF";
				UpdateFooter();
				break;

			//背景
			case "Bg":
				// Arguments are image, type, time (default -1), direction, fade and slideTime.
				// Skipping passes an empty type.
				Bg(Arg(args, 0), skip ? "" : Arg(args, 1), ArgInt(args, 2, -1), ArgInt(args, 3, 0), ArgInt(args, 4, 0), ArgInt(args, 5, 0));
				break;

			//サウンド
			case "Bgm":
				Bgm(Arg(args, 0));
				break;
			case "BgmStop":
				// The slot is cleared before stopping, so a save made afterwards does not bring
				// the music back. A positive argument fades out over that script time instead of
				// stopping at once.
				slot.Bgm = "";
				slot.BgmNumber = "";
				if (ArgInt(args, 0, 0) > 0) SoundController.FadeOutBGM(Game.ConvertScriptTime(ArgInt(args, 0, 0)));
				else SoundController.StopBGM();
				break;
			case "Me":
				Me(Arg(args, 0));
				break;
			case "MeStop":
				slot.Me = "";
				slot.MeNumber = "";
				if (ArgInt(args, 0, 0) > 0) SoundController.FadeOutME(Game.ConvertScriptTime(ArgInt(args, 0, 0)));
				else SoundController.StopME();
				break;
			case "Se":
				// Sound effects are not played during skip.
				if (!skip) SoundController.PlaySE(ArgInt(args, 0, -1));
				break;
			case "SoundEffect":
				if (controller.sound != null) controller.sound.SoundEffect(Arg(args, 0), ArgInt(args, 1, -1));
				// The voice effect is remembered for later backlog entries and reapplied in
				// BacklogClosed.
				if (Arg(args, 0) == "Voice") voiceEffect = ArgInt(args, 1, -1);
				break;

			//キャラ
			case "Chara":
				// The view and the slot arrays are updated at the same clamped index. Arrange
				// animates over 0.3 s unless skipping.
				slots[Slot(args)].SetBody(Arg(args, 1));
				slots[Slot(args)].SetFace(Arg(args, 2));
				slot.ImgBust[Slot(args)] = Arg(args, 1);
				slot.ImgFace[Slot(args)] = Arg(args, 2);
				slots.Arrange(skip ? 0 : 0.3f);
				break;
			case "CharaFace":
				slots[Slot(args)].SetFace(Arg(args, 1));
				slot.ImgFace[Slot(args)] = Arg(args, 1);
				break;
			case "CharaEmo":
				slots[Slot(args)].SetEmo(Arg(args, 1));
				slot.ImgEmo[Slot(args)] = Arg(args, 1);
				break;
			case "CharaAlpha":
				slots[Slot(args)].SetAlpha(ArgFloat(args, 1, 1));
				slot.ImgAlpha[Slot(args)] = Arg(args, 1);
				break;
			case "CharaFade":
				slots[Slot(args)].FadeTo(ArgFloat(args, 1, 1), ScriptTime(args, 2));
				// The slot keeps "alpha,time" and also sets ImgAlpha to the target, which is what
				// Restore applies.
				slot.FadeTo[Slot(args)] = Arg(args, 1) + "," + Arg(args, 2);
				slot.ImgAlpha[Slot(args)] = Arg(args, 1);
				break;
			case "CharaScale":
				slots[Slot(args)].ScaleTo(ArgFloat(args, 1, 1), ScriptTime(args, 2));
				slot.ImgScale[Slot(args)] = Arg(args, 1);
				break;
			case "CharaMove":
				slots[Slot(args)].MoveTo(ArgFloat(args, 1, 0), ArgFloat(args, 2, 0), ScriptTime(args, 3));
				// Stored as "x,y". Restore replays the move only when the split gives exactly two
				// parts.
				slot.MoveTo[Slot(args)] = Arg(args, 1) + "," + Arg(args, 2);
				slots.Arrange(ScriptTime(args, 3));
				break;
			case "CharaRotate":
				slots[Slot(args)].RotateTo(ArgFloat(args, 1, 0), ScriptTime(args, 2));
				slot.RotateTo[Slot(args)] = Arg(args, 1);
				break;
			case "CharaClear":
				for (int i = 0; i < SaveData.ADV_SLOT_SIZE; i++)
				{
					// An empty argument or ALL clears every slot, and a number clears only that
					// slot. Any other text parses to -1 and clears nothing.
					if (Arg(args, 0) == "" || Arg(args, 0) == "ALL" || ArgInt(args, 0, -1) == i)
					{
						slots[i].Clear();
						SaveData.ClearBustSlot(i);
						ClearSlotObjects(i);
					}
				}
				slots.Arrange(ScriptTime(args, 1));
				break;

			//エフェクト（最初の引数が OFF なら消す）
			case "Blur":
			case "GrayScale":
			case "NegaPosi":
			case "Mosaic":
			case "Overlay":
			case "MovieEffect":
				Effect(name, args);
				break;
			case "Zoom":
				// Arguments are scale percent (default 100), x, y, angle and time. Skipping makes
				// the move instant.
				Zoom(ArgInt(args, 0, 100), ArgInt(args, 1, 0), ArgInt(args, 2, 0), ArgInt(args, 3, 0), skip ? 0 : ArgInt(args, 4, 0));
				break;
			case "Quake":
				// The amplitude text is stored only when positive. Any other value stores an empty
				// string, and Quake then centres the root.
				slot.QuakeFlag = ArgInt(args, 0, 0) > 0 ? Arg(args, 0) : "";
				break;

			//文字枠・吹き出し・キャラスロットのアイテム
			case "Fukidashi":
				Fukidashi(args);
				break;
			case "SetWindowFull":
				SetWindowFull(ArgOn(args, 0));
				break;
			case "SetWindow":
				slot.SetWindow = Arg(args, 0);
				// An empty argument restores a fixed default box image but leaves SetWindow empty,
				// so Restore skips it.
				messageObject.SetMessageBoxImage(slot.SetWindow != "" ? slot.SetWindow : "x00_c00");
				break;
			case "ImgItem":
				ImgItem(Slot(args), ArgInt(args, 1, 0), Arg(args, 2));
				break;
			case "ImgText":
				ImgText(Slot(args), Arg(args, 1));
				break;

			//将棋
			case "Shogi":
				ShogiBoard(Arg(args, 0));
				break;
			case "ShogiTurn":
				// Board commands are ignored until #Shogi has created a board.
				if (shogi == null) break;
				// 棋譜にない手は盤が受けないので、セーブにも残さない
				if (Arg(args, 0) == "0" || shogi.FindTurnList(Arg(args, 0)).Count > 0) slot.ShogiTurn = Arg(args, 0);
				// During skip the move plays with time 0; otherwise the default time is 1.
				shogi.ShogiTurn(Arg(args, 0), skip ? 0 : ArgInt(args, 1, 1));
				break;
			case "ShogiSelect":
				ShogiSelect(args);
				break;
			case "ShogiZoom":
				if (shogi == null) break;
				slot.ShogiZoom = string.Join(",", args);
				shogi.ShogiZoom(ArgFloat(args, 0, 1), ArgInt(args, 1, 5), ArgInt(args, 2, 5));
				break;
			case "ShogiBlink":
				if (shogi == null) break;
				slot.ShogiBlink = string.Join(",", args);
				shogi.ShogiBlink(ArgInt(args, 0, 0), ArgInt(args, 1, 0));
				break;

			//ムービー・エンディング・クレジット（戻るまで止める）
			case "Movie":
				// Skipping drops the movie entirely. Otherwise the script waits with timer 0, and
				// once the callback clears paused, the Wait case finds timer <= 0 and returns to
				// Run.
				if (skip) break;
				paused = true;
				timer = 0;
				state = State.Wait;
				Game.PlayVideo(Arg(args, 0), () => { paused = false; });
				break;
			case "Ending":
				// エンディングから戻ると Operate で続きを実行する
				paused = true;
				timer = 0;
				state = State.Wait;
				EndingScene.OpenEndingScene("script/" + Arg(args, 0));
				break;
			case "Credit":
				// スタッフロールの後は CreditScene がエンドリストへ移る
				if (label != "") SaveData.PutLabel(label, 2, true);
				state = State.End;
				ToScene("CreditScene");
				break;

			default:
				Debug.Log("未対応の命令です: " + name);
				break;
		}
	}

	string Arg(string[] args, int i, string def = "")
	{
		return i < args.Length ? args[i] : def;
	}

	int ArgInt(string[] args, int i, int def)
	{
		int v;
		return int.TryParse(Arg(args, i), out v) ? v : def;
	}

	float ArgFloat(string[] args, int i, float def)
	{
		float v;
		return float.TryParse(Arg(args, i), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : def;
	}

	// ON/OFF（省略は ON）
	bool ArgOn(string[] args, int i)
	{
		// A missing argument means ON, and case is ignored. "on", "TRUE" and "1" are true; "OFF",
		// "0" and anything else are false.
		string s = Arg(args, i, "ON").ToUpper();
		return s == "ON" || s == "TRUE" || s == "1";
	}

	int Slot(string[] args)
	{
		// Clamped into the slot range, so "-3" gives 0, and a non-number gives 0.
		return Mathf.Clamp(ArgInt(args, 0, 0), 0, SaveData.ADV_SLOT_SIZE - 1);
	}

	// スクリプト時間の引数（スキップ中は 0）
	float ScriptTime(string[] args, int i)
	{
		return skip ? 0 : Game.ConvertScriptTime(ArgInt(args, i, 0));
	}

	bool Compare(string name, string op, string value)
	{
		// When value is not an int, the variable's string is compared instead: only "!=" tests
		// inequality, and every other operator tests equality. With numbers, an unknown operator
		// gives false.
		int a = SaveData.GetVariableInt(name), b;
		if (!int.TryParse(value, out b))
		{
			string s = SaveData.GetVariable(name);
			return op == "!=" ? s != value : s == value;
		}
		switch (op)
		{
			case "==": return a == b;
			case "!=": return a != b;
			case "<": return a < b;
			case "<=": return a <= b;
			case ">": return a > b;
			case ">=": return a >= b;
		}
		return false;
	}

	static Color ParseColor(string s)
	{
		s = (s ?? "").TrimStart('#');
		int rgb;
		// Needs exactly six hex digits after an optional '#'. "#FF8000" gives (1, 0.502, 0, 1),
		// and any other text gives white.
		if (s.Length != 6 || !int.TryParse(s, System.Globalization.NumberStyles.HexNumber, null, out rgb)) return Color.white;
		return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f, 1);
	}
	#endregion

	#region ラベル・ジャンプ・選択肢
	bool Hidden(string l)
	{
		return !script.NotHiddenLabel.Contains(l);
	}

	/// <summary>
	/// ラベルの行に来た。前のラベルは既読（2）、このラベルは読み始め（1）。#L ではオートセーブする
	/// </summary>
	void EnterLabel(string l)
	{
		// The previous label is marked read (2) before the new one is marked started (1).
		if (label != "")
		{
			SaveData.PutLabel(label, 2, true);
		}
		label = l;
		SaveData.PutLabel(l, 1, Hidden(l));
		if (!Hidden(l))
		{
			// Only labels listed in NotHiddenLabel trigger an autosave.
			AutoSave();
		}
	}

	void Jump(string l, string file = "")
	{
		// The file is compared with the "script/" prefix, so jumping within the current file does
		// not reload it.
		if (!string.IsNullOrEmpty(file) && "script/" + file != script.FileName)
		{
			LoadScript(file);
		}
		// When the label is missing, line is left unchanged.
		if (!script.LabelList.ContainsKey(l))
		{
			Debug.Log("ラベルがありません: " + l);
			return;
		}
		// Clearing inMacro means a jump made inside a macro continues in the script and drops the
		// macro's remaining lines.
		inMacro = false;
		line = script.LabelList[l];
	}

	// #Select(文1,ラベル1,文2,ラベル2,...)
	void Select(string[] args)
	{
		state = State.Select;
		// Skip is turned off so the player sees the choices.
		skip = false;
		UpdateIcons();
		// Arguments pair up as text and label, and a trailing odd argument is ignored. With three
		// choices, n=3 and the buttons sit at y 180, 260 and 340.
		int n = args.Length / 2;
		for (int i = 0; i < n; i++)
		{
			string jumpTo = args[i * 2 + 1];
			string text = Game.ReplaceVariableData(args[i * 2]);
			Button b = Game.NewButtonSlice(340, 300 - n * 40 + i * 80, "select_off", false, PriorityManager.PRIORITY_SELECT_BUTTON, new Vector2(600, 60), null, SpriteDrawMode.Sliced, text, true, 28);
			b.name = "Select" + i;
			b.SetPressedImage("select_on", false);
			b.SE_Clicked = GameInitialize.DEFINITION.SE.main_select_submit;
			b.SE_Selected = GameInitialize.DEFINITION.SE.main_select_select;
			// text and jumpTo are locals of each iteration, so each button keeps its own pair.
			b.OnClicked = () => Choose(text, jumpTo);
			selectButtons.Add(b);
		}
		if (selectButtons.Count > 0)
		{
			KeyInput.SetStraightOrder(selectButtons.ToArray(), KeyInput.Direction.Down);
			key.target = selectButtons[0].gameObject;
			key.SetCursor(key.target, false);
		}
		else
		{
			// With no valid pairs there is nothing to wait for, so execution continues.
			state = State.Run;
		}
	}

	void Choose(string text, string jumpTo)
	{
		// A second click after a choice finds the state no longer Select and is ignored. Clicks
		// are also ignored while paused or while the menu is open.
		if (state != State.Select || paused || menuOpen) return;
		Debug.Log("選択: " + text);
		foreach (Button b in selectButtons)
		{
			Destroy(b.gameObject);
		}
		selectButtons.Clear();
		key.ClearCursor();
		key.target = null;
		// The chosen text goes into the backlog with an arrow and no voice.
		AddBackLog("→" + text, "");
		Jump(jumpTo);
		state = State.Run;
	}
	#endregion

	#region メッセージ
	void ShowMessage(string text)
	{
		SaveData.SlotData slot = SaveData.Slot;
		string mes = Game.ReplaceVariableData(text);
		if (!messageObject.gameObject.activeSelf)
		{
			messageObject.gameObject.SetActive(true);
			slot.MesWin = "ON";
		}

		// セーブに残す（ロードはこの行から再開する）
		slot.RecBlock = (line - 1).ToString();
		slot.LastMes = mes;
		slot.LastMesLanguage = GameInitialize.Lang.ToString();
		slot.MesName = nextName;

		message.color = mesColor;
		// Mes returns the text actually displayed, which the backlog and AutoWait use. It shows
		// all at once when skipping or when MesNowait is set.
		messageText = messageObject.Mes(mes, skip || slot.MesNowait);
		messageObject.MesName(nextName, true);
		message.SetMessageToast(false);

		messageId++;
		int id = messageId;
		voiceDone = true;
		if (nextVoice != "" && !skip)
		{
			voiceDone = false;
			string[] v = nextVoice.Split('|');
			// id is captured per message, so only the callback for the current message sets
			// voiceDone.
			Action done = () => { if (id == messageId) voiceDone = true; };
			if (v.Length >= 4) SoundController.PlayVoice(v[0], v[1], v[2], v[3], done);
			else SoundController.PlayVoice(v[0], v[1], done);
		}

		// A named message is stored as "name" plus a newline plus the text.
		AddBackLog((nextName != "" ? nextName + "\n" : "") + messageText, nextVoice);
		// Name and voice apply to this one message only and must be set again for the next.
		nextName = "";
		nextVoice = "";
		timer = 0;
		state = State.Message;
	}

	void AddBackLog(string text, string voice)
	{
		backlog.Add(new BackLog { message = text, voice = voice, voiceEffect = voiceEffect, color = mesColor });
		// Keeps the newest BACKLOG_MAX entries by dropping the oldest.
		if (backlog.Count > BACKLOG_MAX) backlog.RemoveAt(0);
	}

	void UpdateMessage()
	{
		// While text is still printing, the scene waits, unless skip forces it to finish.
		if (!messageObject.Check())
		{
			if (!skip) return;
			messageObject.MessageSkip();
		}
		if (!message.messageToast.gameObject.activeSelf)
		{
			message.SetMessageToast(true);
		}
		timer += Time.deltaTime;
		if (skip)
		{
			// Skip stops by itself on reaching an unread label, unless AllSkip is set.
			if (!CanSkip())
			{
				skip = false;
				UpdateIcons();
			}
			else if (timer >= SKIP_WAIT)
			{
				Next();
			}
		}
		// オート: ボイスの後（PlayVoice が AutoSpeed 分待ってから知らせる）、ボイスなしは文の長さと AutoSpeed で待つ
		else if (auto && voiceDone && timer >= AutoWait())
		{
			Next();
		}
	}

	float AutoWait()
	{
		if (backlog.Count > 0 && backlog[backlog.Count - 1].voice != "") return 0;
		// A voiced entry returns 0. Otherwise, 40 characters with AutoSpeed 2 give 40*0.05 + 0.4*2
		// = 2.8 seconds.
		return messageText.Length * 0.05f + 0.4f * SaveData.Common.AutoSpeed;
	}

	void Next()
	{
		// The voice is cut on advance unless the keepVoice option is set.
		if (!SaveData.Common.keepVoice)
		{
			SoundController.StopVoice();
		}
		message.SetMessageToast(false);
		state = State.Run;
	}

	bool CanSkip()
	{
		return SaveData.Common.AllSkip || SaveData.GetLabel(label) == 2;
	}

	void OnSubmit()
	{
		if (!begun || paused || menuOpen || state == State.Select) return;
		// The first press cancels skip, then auto when AutoCancel is on, and only otherwise tries
		// to advance. It advances only when MessageSubmit returns true.
		if (skip)
		{
			skip = false;
			UpdateIcons();
			return;
		}
		if (auto && SaveData.Common.AutoCancel)
		{
			auto = false;
			UpdateIcons();
			return;
		}
		if (state == State.Message && messageObject.MessageSubmit())
		{
			Next();
		}
	}
	#endregion

	#region 背景・サウンド
	// direction（1 右 2 下 3 左 4 上から入る）と fade は、type が空のときに slideTime / fade の時間で効く
	void Bg(string image, string type, int time, int direction = 0, int fade = 0, int slideTime = 0)
	{
		SaveData.Slot.ImgBack = image;
		// The slot keeps the empty name, so Restore does not redraw a background.
		if (string.IsNullOrEmpty(image))
		{
			bg.Destroy();
			return;
		}
		bg.ImgBack(skip, type, time, ViewController.BgNumber(image), 0, 0, true, false, direction, fade, slideTime);
		GalleryDataManager.OpenGalleryByImage(image);
	}

	// 番号なら sounddef の BGM、それ以外はファイル名
	void Bgm(string bgm)
	{
		int n;
		if (int.TryParse(bgm, out n))
		{
			SaveData.Slot.BgmNumber = bgm;
			// For a number, the slot keeps both the number and its path (empty when the number is
			// unknown). Restore prefers the number.
			SaveData.Slot.Bgm = SoundController.BGMPath.ContainsKey(bgm) ? SoundController.BGMPath[bgm] : "";
			SoundController.PlayBGM(n);
		}
		else
		{
			SaveData.Slot.BgmNumber = "";
			SaveData.Slot.Bgm = bgm;
			SoundController.PlayBGM(bgm, true);
		}
	}

	// 番号なら sounddef の SE、それ以外はファイル名
	void Me(string me)
	{
		int n;
		if (int.TryParse(me, out n))
		{
			// An unknown number is ignored and leaves the slot unchanged.
			if (!SoundController.SEPath.ContainsKey(me)) return;
			SaveData.Slot.MeNumber = me;
			SaveData.Slot.Me = SoundController.SEPath[me];
			SoundController.PlayME(n);
		}
		else
		{
			SaveData.Slot.MeNumber = "";
			SaveData.Slot.Me = me;
			SoundController.PlayME(me, true);
		}
	}

	/// <summary>
	/// ロードしたスロットの状態に画面と音を戻す
	/// </summary>
	void Restore()
	{
		SaveData.SlotData slot = SaveData.Slot;
		bool oldSkip = skip;
		// Forcing skip makes every replayed command instant and silent where skip suppresses
		// sound. The old value is put back at the end.
		skip = true;
		SoundController.StopVoice();
		if (!string.IsNullOrEmpty(slot.ImgBack)) Bg(slot.ImgBack, "", -1);
		if (!string.IsNullOrEmpty(slot.BgmNumber)) Bgm(slot.BgmNumber);
		else if (!string.IsNullOrEmpty(slot.Bgm)) Bgm(slot.Bgm);
		if (!string.IsNullOrEmpty(slot.MeNumber)) Me(slot.MeNumber);
		else if (!string.IsNullOrEmpty(slot.Me)) Me(slot.Me);

		for (int i = 0; i < SaveData.ADV_SLOT_SIZE; i++)
		{
			// Slots without a body image are left empty.
			if (string.IsNullOrEmpty(slot.ImgBust[i])) continue;
			CharacterADV c = slots[i];
			c.SetBody(slot.ImgBust[i]);
			c.SetFace(slot.ImgFace[i]);
			c.SetEmo(slot.ImgEmo[i]);
			float f;
			if (float.TryParse(slot.ImgAlpha[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) c.SetAlpha(f);
			if (float.TryParse(slot.ImgScale[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) c.SetScale(f);
			if (float.TryParse(slot.RotateTo[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) c.RotateTo(f, 0);
			string[] pos = (slot.MoveTo[i] ?? "").Split(',');
			if (pos.Length == 2) c.MoveTo(ArgFloat(pos, 0, 0), ArgFloat(pos, 1, 0), 0);
		}
		slots.Arrange();

		// Items and text are replayed through the same methods the commands use, so the slot
		// arrays are rewritten with the same values.
		for (int i = 0; i < SaveData.ADV_SLOT_SIZE; i++)
		{
			for (int k = 0; k < slot.ImgItem[i].Length; k++)
			{
				if (!string.IsNullOrEmpty(slot.ImgItem[i][k])) ImgItem(i, k, slot.ImgItem[i][k]);
			}
			if (!string.IsNullOrEmpty(slot.ImgText[i])) ImgText(i, slot.ImgText[i]);
		}
		RestoreEffects();

		mesColor = ParseColor(slot.MesColor);
		messageObject.gameObject.SetActive(slot.MesWin != "OFF");
		nextName = slot.MesName ?? "";
		UpdateFooter();
		skip = oldSkip;
	}
	#endregion

	#region エフェクト・ズーム・吹き出し・将棋
	void Effect(string name, string[] args)
	{
		SaveData.SlotData slot = SaveData.Slot;
		// No arguments or OFF turns the effect off and clears the slot. Otherwise the whole
		// argument list is stored joined with commas, and RestoreEffects splits it and replays it.
		// The layer is the first argument, or -1 when it is not a number.
		bool off = args.Length == 0 || Arg(args, 0).ToUpper() == "OFF";
		string value = off ? "" : string.Join(",", args);
		int layer = ArgInt(args, 0, -1);
		switch (name)
		{
			case "Blur":
				slot.Blur = value;
				if (off) effect.BlurOFF(); else effect.BlurON(layer, ArgFloat(args, 1, 1));
				break;
			case "GrayScale":
				slot.GrayScale = value;
				if (off) effect.GrayScaleOFF(); else effect.GrayScaleON(layer, Arg(args, 1).ToUpper() == "SEPIA");
				break;
			case "NegaPosi":
				slot.NegaPosi = value;
				if (off) effect.NegaPosiOFF(); else effect.NegaPosiON(layer);
				break;
			case "Mosaic":
				slot.Mosaic = value;
				if (off) effect.MosaicOFF(); else effect.MosaicON(layer, ArgInt(args, 1, 3));
				break;
			case "Overlay":
				slot.Overlay = value;
				if (off) effect.OverlayOFF(); else effect.OverlayON(layer, Arg(args, 1));
				break;
			case "MovieEffect":
				slot.MovieEffect = value;
				MovieEffectType type;
				if (off) effect.MovieEffectOFF();
				else effect.MovieEffect(layer, Arg(args, 1), Enum.TryParse(Arg(args, 2), out type) ? type : MovieEffectType.Normal);
				break;
		}
	}

	// ロード時: エフェクト、ズーム、揺れ、文字枠、将棋
	void RestoreEffects()
	{
		SaveData.SlotData slot = SaveData.Slot;
		string[][] effects = new string[][] {
			new string[] { "Blur", slot.Blur }, new string[] { "GrayScale", slot.GrayScale }, new string[] { "NegaPosi", slot.NegaPosi },
			new string[] { "Mosaic", slot.Mosaic }, new string[] { "Overlay", slot.Overlay }, new string[] { "MovieEffect", slot.MovieEffect } };
		foreach (string[] e in effects)
		{
			if (!string.IsNullOrEmpty(e[1])) Effect(e[0], e[1].Split(','));
		}
		string[] z = (slot.ZoomCamera ?? "").Split(',');
		if (z.Length == 4) Zoom(ArgInt(z, 0, 100), ArgInt(z, 1, 0), ArgInt(z, 2, 0), ArgInt(z, 3, 0), 0);
		if (!string.IsNullOrEmpty(slot.Fukidashi)) Fukidashi(slot.Fukidashi.Split(','));
		if (slot.SetWindowFull == "ON") SetWindowFull(true);
		if (!string.IsNullOrEmpty(slot.SetWindow)) messageObject.SetMessageBoxImage(slot.SetWindow);

		// These values are read before ShogiBoard runs, because ShogiBoard clears them in the
		// slot.
		string turn = slot.ShogiTurn, blink = slot.ShogiBlink, shogiZoom = slot.ShogiZoom;
		if (!string.IsNullOrEmpty(slot.ShogiBoard)) ShogiBoard(slot.ShogiBoard);
		// The saved turn is replayed with time 0, so the board jumps straight to that position.
		if (!string.IsNullOrEmpty(turn)) Command("ShogiTurn", new string[] { turn, "0" });
		if (!string.IsNullOrEmpty(blink)) Command("ShogiBlink", blink.Split(','));
		if (!string.IsNullOrEmpty(shogiZoom)) Command("ShogiZoom", shogiZoom.Split(','));
	}

	/// <summary>
	/// 拡大率（%）、注視点、角度へ time（スクリプト時間）で動かす
	/// </summary>
	void Zoom(int scale, int x, int y, int angle, int time)
	{
		SaveData.Slot.ZoomCamera = scale + "," + x + "," + y + "," + angle;
		// The zoom moves from its current percent, centre and angle to the new values.
		zoom.Zoom(scale, x, y, angle, zoom.Percent, zoom.ZoomX, zoom.ZoomY, zoom.Angle, time);
	}

	// 画面揺れ: QuakeFlag が揺れ幅（ピクセル）
	void Quake()
	{
		int w;
		if (int.TryParse(SaveData.Slot.QuakeFlag, out w) && w > 0 && !paused)
		{
			// Random.Range with ints excludes the maximum, so w + 1 gives offsets from -w to w.
			// With w = 3, each axis moves by -3 to 3 pixels every frame.
			root.transform.localPosition = new Vector3(UnityEngine.Random.Range(-w, w + 1), UnityEngine.Random.Range(-w, w + 1), 0);
		}
		else
		{
			root.transform.localPosition = Vector3.zero;
		}
	}

	// #Fukidashi(スロット[,ずらしX,ずらしY]) / #Fukidashi(OFF)
	void Fukidashi(string[] args)
	{
		bool off = args.Length == 0 || Arg(args, 0).ToUpper() == "OFF";
		SaveData.Slot.Fukidashi = off ? "" : string.Join(",", args);
		if (!off) message.SetTargetSlot(Slot(args), ArgFloat(args, 1, 0), ArgFloat(args, 2, 0));
		message.FukidashiMode(!off);
	}

	// 全画面の文字枠（MESSAGE_BOX_FULL と MESSAGE_FULL）と通常の枠の切り替え
	void SetWindowFull(bool full)
	{
		DefinitionManager def = GameInitialize.DEFINITION;
		SaveData.Slot.SetWindowFull = full ? "ON" : "";
		if (full)
		{
			messageObject.SetMessageBoxSize(def.MESSAGE_BOX_FULL.sizeX, def.MESSAGE_BOX_FULL.sizeY);
			messageObject.SetMessageBoxPosition(def.MESSAGE_BOX_FULL.posX, def.MESSAGE_BOX_FULL.posY);
		}
		else
		{
			messageObject.SetMessageBoxSize(def.MESSAGE_BOX.sizeX, def.MESSAGE_BOX.sizeY);
			messageObject.SetMessageBoxPosition(def.MESSAGE_BOX.posX, def.MESSAGE_BOX.posY);
		}
		int x = full ? def.MESSAGE_FULL.posX : def.MESSAGE.posX;
		int y = full ? def.MESSAGE_FULL.posY : def.MESSAGE.posY;
		// Converts top-left pixel coordinates to centred local ones. At 1280x720, posX 100 and
		// posY 600 become (-540, -240).
		message.transform.localPosition = new Vector3(x - MyResolutionSystem.EngineResolutionX / 2f, MyResolutionSystem.EngineResolutionY / 2f - y, message.transform.localPosition.z);
	}

	void ImgItem(int s, int index, string image)
	{
		// Item indexes outside the slot's item array are ignored.
		if (index < 0 || index >= SaveData.Slot.ImgItem[s].Length) return;
		SaveData.Slot.ImgItem[s][index] = image;
		// Items are drawn 3 above the character's priority and text 4 above. An empty image only
		// removes the old object.
		SetSlotObject(s, s + ":" + index, string.IsNullOrEmpty(image) ? null : Game.NewSprite(0, 0, image, slots[s].Priority + 3, true).gameObject);
	}

	void ImgText(int s, string text)
	{
		SaveData.Slot.ImgText[s] = text;
		SetSlotObject(s, s + ":text", string.IsNullOrEmpty(text) ? null : Game.NewText(0, 0, (int)slots[s].Priority + 4, Game.ReplaceVariableData(text), 24, new Rect(), Color.white));
	}

	void SetSlotObject(int s, string id, GameObject obj)
	{
		GameObject old;
		// Any earlier object with the same id is destroyed first, so each id holds at most one
		// object.
		if (slotObjects.TryGetValue(id, out old) && old != null) Destroy(old);
		slotObjects.Remove(id);
		if (obj == null) return;
		obj.transform.SetParent(slots[s].transform, false);
		obj.transform.localPosition = new Vector3(0, 0, -3);
		slotObjects[id] = obj;
	}

	void ClearSlotObjects(int s)
	{
		// The keys are copied because SetSlotObject removes entries during the loop. The prefix
		// "1:" does not match "10:0", so slot 1 does not clear slot 10's items.
		foreach (string id in new List<string>(slotObjects.Keys))
		{
			if (id.StartsWith(s + ":")) SetSlotObject(s, id, null);
		}
	}

	// #Shogi(棋譜) で盤を出す、#Shogi() で消す
	void ShogiBoard(string file)
	{
		SaveData.SlotData slot = SaveData.Slot;
		slot.ShogiBoard = file;
		// A new board, or no board, resets turn, blink and zoom, so stale values are never
		// restored.
		slot.ShogiTurn = "";
		slot.ShogiBlink = "";
		slot.ShogiZoom = "";
		if (shogi != null) Destroy(shogi.gameObject);
		shogi = null;
		if (string.IsNullOrEmpty(file)) return;
		shogi = Game.NewGameObject("Shogi").AddComponent<Shogi>();
		shogi.CreateShogi();
		shogi.LoadBoard(file);
	}

	// #ShogiSelect(手, 分岐1のラベル, 分岐2のラベル, ...): 棋譜の「手_1」～「手_4」から選ぶ
	void ShogiSelect(string[] args)
	{
		if (shogi == null) return;
		state = State.Select;
		skip = false;
		UpdateIcons();
		// The callback index i selects args[i + 1], so choosing 0 jumps to the second argument.
		shogi.ShogiSelect(Arg(args, 0), key, (i) =>
		{
			Debug.Log("将棋の選択: " + i);
			Jump(Arg(args, i + 1));
			state = State.Run;
		});
	}
	#endregion

	#region セーブ・終了
	void AutoSave()
	{
		SaveData.SlotData slot = SaveData.Slot;
		// Replays opened from lists never autosave.
		if (slot.FromBadEnd || slot.SceneType != MainSceneType.Normal) return;
		// ラベルの行から再開する。名前はラベルの後の命令で付け直される
		slot.IndexLabel = label;
		// Saving line - 1 of the label line makes a load re-run EnterLabel. MesName is cleared so
		// an old name is not shown.
		slot.RecBlock = (line - 1).ToString();
		slot.MesName = "";
		SaveData.SaveSlot(SaveData.SLOT_AUTO_SAVE);
		SaveData.SaveCommon();
	}

	/// <summary>
	/// スクリプトの終わり、または #End()。一覧から開いた再生は一覧へ、ほかはタイトルへ戻る
	/// </summary>
	void EndStory()
	{
		// The guard stops a second call, such as reaching the end of the script after #End has
		// already run.
		if (state == State.End) return;
		state = State.End;
		if (label != "")
		{
			SaveData.PutLabel(label, 2, true);
		}
		string next = "TitleSubScene";
		if (SaveData.Slot.FromBadEnd)
		{
			switch (SaveData.Slot.SceneType)
			{
				case MainSceneType.FromDesignWorks: next = "DesignWorksScene"; break;
				case MainSceneType.FromAppend: next = "AppendScene"; break;
				default: next = GameInitialize.ENDLIST_SCENE_NAME; break;
			}
		}
		Debug.Log("ストーリー終了 → " + next);
		ToScene(next);
	}

	void ToScene(string next)
	{
		SoundController.StopVoice();
		SoundController.StopME();
		SoundController.StopBGM();
		// The scene changes only after the common save data has been written.
		SaveData.SaveCommon(() =>
		{
			Game.ChangeScene(next, Game.SceneMode.Single);
		});
	}

	/// <summary>
	/// ほかのシーン（エンディング等）から戻った時に、スクリプトの実行を続ける
	/// </summary>
	public void Operate()
	{
		paused = false;
		// Only a Wait set by Movie or Ending is ended early; other states are left unchanged.
		if (state == State.Wait) state = State.Run;
	}
	#endregion

	#region メニュー・オート・スキップ・バックログ
	void CreateFooter()
	{
		ADV_MENU m = GameInitialize.DEFINITION.ADV_MENU;
		footer = Game.NewGameObject("FOOTER");
		int prio = PriorityManager.PRIORITY_FOOTER_BUTTON;
		MenuButton(footer, "MENU", m.menu_button_off, m.menu_button_on, m.menu_button_text, m.menu_button_key, m.menu_button_key_type, m.menu_button_key_shiftX, m.menu_button_key_shiftY,
			m.menu_button_posX, m.menu_button_posY, m.menu_button_sizeX, m.menu_button_sizeY, prio, OpenMenu);
		MenuButton(footer, "LOG", m.log_button_off, m.log_button_on, m.log_button_text, m.log_button_key, m.log_button_key_type, m.log_button_key_shiftX, m.log_button_key_shiftY,
			m.log_button_posX, m.log_button_posY, m.log_button_sizeX, m.log_button_sizeY, prio, ShowLog);
		MenuButton(footer, "AUTO", m.auto_button_off, m.auto_button_on, m.auto_button_text, m.auto_button_key, m.auto_button_key_type, m.auto_button_key_shiftX, m.auto_button_key_shiftY,
			m.auto_button_posX, m.auto_button_posY, m.auto_button_sizeX, m.auto_button_sizeY, prio, ToggleAuto);
		MenuButton(footer, "SKIP", m.skip_button_off, m.skip_button_on, m.skip_button_text, m.skip_button_key, m.skip_button_key_type, m.skip_button_key_shiftX, m.skip_button_key_shiftY,
			m.skip_button_posX, m.skip_button_posY, m.skip_button_sizeX, m.skip_button_sizeY, prio, ToggleSkip);
	}

	Button MenuButton(GameObject parent, string name, string off, string on, string text, string keyImage, KeyAssignType type, int shiftX, int shiftY,
		int x, int y, int w, int h, int prio, Action click)
	{
		// The button gets its name as a text label only when no key-assign text image is
		// configured.
		Button b = Game.NewButtonSlice(x, y, off, false, prio, new Vector2(w, h), null, SpriteDrawMode.Sliced, string.IsNullOrEmpty(text) ? name : null);
		b.name = name;
		b.SetPressedImage(on, false);
		if (!string.IsNullOrEmpty(text))
		{
			Game.keyAssignSprite(b.gameObject, text, keyImage, type, shiftX, shiftY, prio + 1);
		}
		b.OnClicked = click;
		b.transform.SetParent(parent.transform);
		return b;
	}

	void CreateMenu()
	{
		ADV_MENU m = GameInitialize.DEFINITION.ADV_MENU;
		menuPanel = Game.NewGameObject("MENU");
		int prio = PriorityManager.PRIORITY_MENU;
		SpriteBase back = Game.NewSpriteSlice(m.menu_ui_background_posX, m.menu_ui_background_posY, m.menu_ui_background, prio,
			new Vector2(m.menu_ui_background_sizeX, m.menu_ui_background_sizeY));
		back.transform.SetParent(menuPanel.transform);

		string[] list = m.menu_ui_list.Split(',');
		for (int i = 0; i < list.Length; i++)
		{
			string action = list[i];
			// The default position for button i is start + plus * i. For example, startY 200 and
			// plusY 60 give the third button 320, and this is passed to GetButtonPosX/Y as the
			// fallback.
			int x = m.GetButtonPosX(action, m.menu_ui_button_startX + m.menu_ui_button_plusX * i);
			int y = m.GetButtonPosY(action, m.menu_ui_button_startY + m.menu_ui_button_plusY * i);
			string text = m.GetButtonText(action);
			Button b = Game.NewButtonSlice(x, y, m.GetButtonOff(action), false, prio + 1, new Vector2(180, 50), null, SpriteDrawMode.Sliced, string.IsNullOrEmpty(text) ? action : null, true, 24);
			b.name = action;
			b.SetPressedImage(m.GetButtonOn(action), false);
			if (!string.IsNullOrEmpty(text))
			{
				SpriteBase t = Game.NewSprite(x, y, text, prio + 2);
				t.transform.SetParent(b.transform);
			}
			b.OnClicked = () => MenuAction(action);
			b.transform.SetParent(menuPanel.transform);
			menuButtons.Add(b);
		}
		Button close = MenuButton(menuPanel, "CLOSE", m.menu_ui_close_off, m.menu_ui_close_on, m.menu_ui_close_text, m.menu_ui_close_key, m.menu_ui_close_key_type,
			m.menu_ui_close_key_shiftX, m.menu_ui_close_key_shiftY, m.menu_ui_close_posX, m.menu_ui_close_posY, m.menu_ui_close_sizeX, m.menu_ui_close_sizeY, prio + 1, CloseMenu);
		close.SE_Clicked = GameInitialize.DEFINITION.SE.cancel_default;
		menuButtons.Add(close);
		// CLOSE is added last, so it is the final stop in the cursor order.
		KeyInput.SetStraightOrder(menuButtons.ToArray(), KeyInput.Direction.Down);
		menuPanel.SetActive(false);
	}

	void OpenMenu()
	{
		if (!begun || paused || menuOpen || state == State.End || state == State.Select) return;
		menuOpen = true;
		ADV_MENU m = GameInitialize.DEFINITION.ADV_MENU;
		// メニューを出している間は文字枠と送りを隠す
		messageObject.gameObject.SetActive(false);
		clickArea.gameObject.SetActive(false);
		menuPanel.SetActive(true);
		UpdateFooter();
		// The panel starts at the slide offset and eases to its local origin over 0.2 s.
		menuPanel.transform.localPosition = new Vector3(m.menu_ui_slideX, -m.menu_ui_slideY, 0);
		iTween.MoveTo(menuPanel, iTween.Hash("x", 0, "y", 0, "isLocal", true, "time", 0.2f, "easeType", iTween.EaseType.easeOutCubic));
		key.target = menuButtons[0].gameObject;
		key.SetCursor(key.target, false);
	}

	void CloseMenu()
	{
		if (!menuOpen) return;
		menuOpen = false;
		menuPanel.SetActive(false);
		// The window comes back only if the script had not turned it off with #Window.
		messageObject.gameObject.SetActive(SaveData.Slot.MesWin != "OFF");
		clickArea.gameObject.SetActive(true);
		UpdateFooter();
		key.ClearCursor();
		key.target = null;
	}

	void MenuAction(string action)
	{
		if (!menuOpen || Game.SceneChangeLock) return;
		switch (action)
		{
			case "SAVE":
				CloseMenu();
				// paused stops the script while the other scene is open; SceneActivate clears it
				// on return.
				paused = true;
				SaveLoadScene.SaveLoadMode = SaveLoadScene.Mode.Save;
				Game.ChangeScene(GameInitialize.SAVELOAD_SCENE_NAME);
				break;
			case "LOAD":
				CloseMenu();
				paused = true;
				SaveLoadScene.SaveLoadMode = SaveLoadScene.Mode.Load;
				Game.ChangeScene(GameInitialize.SAVELOAD_SCENE_NAME);
				break;
			case "OPTION":
				CloseMenu();
				paused = true;
				Game.ChangeScene(GameInitialize.OPTION_SCENE_NAME);
				break;
			case "INDEX":
				CloseMenu();
				paused = true;
				Game.ChangeScene("Ihanashi_IndexScene");
				break;
			case "CHART":
				CloseMenu();
				paused = true;
				ChartScene.OpenChartScene();
				break;
			case "TITLE":
				// Input is disabled while the dialog is open. OnRemove re-enables it whether or
				// not the player confirmed.
				key.ButtonInput = false;
				key.CursorInput = false;
				Dialog dialog = Dialog.NewDialog(Localize.StringData.DIALOG_RETURN_TITLE, Localize.StringData.DIALOG_BUTTON_RETURN_TITLE);
				dialog.OnYes = () =>
				{
					state = State.End;
					ToScene("TitleSubScene");
				};
				dialog.OnRemove = () =>
				{
					key.ButtonInput = true;
					key.CursorInput = true;
				};
				break;
		}
	}

	void UpdateFooter()
	{
		if (footer == null) return;
		// The footer is hidden while the menu is open, when the script sets HideMenu, or when the
		// ButtonHide option is set.
		footer.SetActive(!menuOpen && SaveData.Slot.HideMenu != "ON" && !SaveData.Common.ButtonHide);
	}

	void ToggleAuto()
	{
		if (!begun || paused || menuOpen) return;
		auto = !auto;
		// Auto and skip exclude each other, and the timer restarts so auto waits its full time.
		if (auto) skip = false;
		timer = 0;
		UpdateIcons();
	}

	/// <summary>
	/// スキップは既読のラベルだけ（AllSkip なら未読も）
	/// </summary>
	void ToggleSkip()
	{
		if (!begun || paused || menuOpen) return;
		// Skip can always be turned off, but turning it on requires CanSkip.
		if (!skip && !CanSkip()) return;
		skip = !skip;
		if (skip) auto = false;
		UpdateIcons();
	}

	void UpdateIcons()
	{
		if (autoIcon != null) autoIcon.gameObject.SetActive(auto);
		if (skipIcon != null) skipIcon.gameObject.SetActive(skip);
	}

	/// <summary>
	/// バックログを開く（このシーンの上に重ねる）
	/// </summary>
	void ShowLog()
	{
		if (!begun || paused || menuOpen || Game.SceneChangeLock || state == State.End) return;
		paused = true;
		// The list is copied so that entries added later do not change the log being shown.
		BackLog[] list = backlog.ToArray();
		ViewController vc = controller;
		AddSceneChangeTask(() =>
		{
			GameObject obj = GameObject.Find("BacklogScene");
			if (obj != null)
			{
				BacklogScene log = obj.GetComponent<BacklogScene>();
				log.controller = vc;
				log.ShowLog(list, this);
			}
		});
		// Overlay mode keeps this scene underneath, which is why BacklogClosed can resume it in
		// place.
		Game.ChangeScene("BacklogScene", Game.SceneMode.Overlay);
	}

	public void BacklogClosed()
	{
		paused = false;
		// Stops any voice replayed from the log and reapplies the voice effect that was current
		// before the log opened.
		SoundController.StopVoice();
		if (controller.sound != null) controller.sound.SoundEffect("Voice", voiceEffect);
	}
	#endregion
}
