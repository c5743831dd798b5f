/*
 * Keeps the game's persistent state in static fields and writes it to per-user files: one common
 * file for settings, read progress and the global flag tables, one file per save slot for the
 * scene snapshot, and one per slot for a JPEG thumbnail. Saving first flattens dictionaries and
 * jagged arrays into newline-separated strings on the serializable objects. It then serializes
 * those objects with JsonUtility and wraps the JSON in a small binary record. Loading overwrites
 * the live objects from that JSON and decodes the strings back into dictionaries. Slot saves also
 * refresh the in-memory SlotMeta array inside CommonData, which FindLatestSlot reads.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq;
using System.Runtime.CompilerServices;

public class SaveData
{
	/// <summary>
	/// Chapter key mapped to a table of int to bool; EncodeChapter flattens it into
	/// Common.ReadChapterString. Initialize clears it in place rather than replacing it.
	/// </summary>
	internal static Dictionary<string, Dictionary<int, bool>> ReadChapter = new Dictionary<string, Dictionary<int, bool>> ();
	/// <summary>
	/// Label name mapped to a read state; PutLabel never lowers a stored 2 to 1.
	/// </summary>
	internal static Dictionary<string, int> ReadLabel = new Dictionary<string, int> ();
	/// <summary>
	/// The System, Gallery, Tips, Character and Global tables go into the common file; Local flags
	/// live in Slot instead and travel with slot saves.
	/// </summary>
	internal static Dictionary<int, bool> SystemFlag = new Dictionary<int, bool> ();
	internal static Dictionary<int, bool> GalleryFlag = new Dictionary<int, bool> ();
	internal static Dictionary<int, bool> TipsFlag = new Dictionary<int, bool> ();
	internal static Dictionary<int, bool> CharacterFlag = new Dictionary<int, bool> ();
	internal static Dictionary<int, bool> GlobalFlag = new Dictionary<int, bool> ();
	/// <summary>
	/// Replaced by Initialize and overwritten in place by LoadCommon through FromJsonOverwrite.
	/// </summary>
	public static CommonData Common = new CommonData ();
	/// <summary>
	/// The scene state that SaveSlot writes; DefSlot and LoadSlot replace it with a fresh object.
	/// </summary>
	public static SlotData Slot = new SlotData ();
	/// <summary>
	/// Per-slot thumbnail data cache indexed 0..SAVE_SIZE-1; an entry stays null until
	/// GetThumbSprite or SaveThumb fills it.
	/// </summary>
	private static SlotThumbData[] slotThumbDatas = new SlotThumbData[SAVE_SIZE];
	/// <summary>
	/// Sprites built from slotThumbDatas; a null entry makes GetThumbSprite rebuild it.
	/// </summary>
	private static Sprite[] slotThumb = new Sprite[SAVE_SIZE];

	public const int SAVE_SIZE = 64;

	[Serializable]
	public class CommonData
	{
		//ゲーム設定
		//※減らすだけ可
		public volatile int SaveVersion = 1;//非同期保存防止のためvolatile
		
		public volatile bool ButtonHide;
		public volatile float MessageSpeed = 0.2f;
		public volatile float AutoSpeed = 0.5f;
		public volatile float BgmVolume = 0.5f;
		public volatile float SeVolume = 0.5f;
		public volatile int Volume_inVoice = 70;
		public volatile float VoiceVolume = 0.5f;
		/// <summary>
		/// JsonUtility does not serialize Dictionary fields, so this table reaches the file only as
		/// VoiceVolumeString, written by SaveCommon.
		/// </summary>
		public volatile Dictionary<int, float> VoiceVolumeCharacter = new Dictionary<int, float> ();
		public volatile bool LowTexture;
		public volatile bool AllSkip;
		public volatile bool SystemSound;
		public volatile float Opacity = 0.5f;
		public volatile bool TextOutline = true;
		public volatile bool RubyMode;
		public volatile bool Vibration = true;
		public volatile bool SwapKey;
		public volatile bool ShowNotice = true;
		public volatile bool AutoCancel;
		public volatile bool keepVoice = true;
		public volatile bool KeyAssign = true;
		public volatile int order;
		public volatile bool IsAscent;
		public volatile int filterMode;
        public volatile int displayWidth = 1280;
        public volatile int displayHeight = 720;
		/// <summary>
		/// These strings carry the encoded tables only between encoding and decoding;
		/// OverwriteCommon empties most of them after decoding.
		/// </summary>
		public string ReadChapterString = "";
		public string ReadLabelString = "";
		public string VoiceVolumeString = "";
		
		public string SystemFlagString = "";
		public string GalleryFlagString = "";
		public string TipsFlagString = "";
		public string CharacterFlagString = "";
		public string GlobalFlagString = "";
		/// <summary>
		/// One metadata entry per save slot, so a slot list can be shown without opening each slot
		/// file.
		/// </summary>
		public SlotMeta[] SlotMeta = new SlotMeta[SAVE_SIZE];

		/// <summary>
		/// Builds every SlotMeta entry and then applies the option defaults, so any value set by
		/// ResetOption wins over its field initializer.
		/// </summary>
		internal CommonData ()
		{
			//セーブメタをスロット数分作成しておく
			for (int i = 0; i < SAVE_SIZE; i++) {
				SlotMeta [i] = new SlotMeta ();
			}
			ResetOption();
		}

		/// <summary>
		/// オプション設定を全て初期化
		/// </summary>
		public void ResetOption()
		{
			ResetOption_System();
			ResetOption_Sound();
		}

		/// <summary>
		/// システム設定のみ初期化
		/// </summary>
		public void ResetOption_System()
		{
			MessageSpeed = 0.2f;
			AutoSpeed = 0.5f;
			// Because the constructor calls this, a new CommonData starts with Opacity 0.7, not
			// the 0.5 of the field initializer.
			Opacity = 0.7f;
			TextOutline = true;
			Vibration = true;
			ButtonHide = false;
			LowTexture = false;
			AllSkip = false;
			SystemSound = false;
			RubyMode = false;
			SwapKey = false;
			ShowNotice = true;
			AutoCancel = false;
			keepVoice = true;
			KeyAssign = true;
		}

		/// <summary>
		/// 音量設定のみ初期化
		/// </summary>
		public void ResetOption_Sound()
		{
			BgmVolume = 0.5f;
			SeVolume = 0.5f;
			Volume_inVoice = 70;
			VoiceVolume = 0.5f;
			// A new dictionary is assigned, so any reference held to the old table no longer sees
			// changes.
			VoiceVolumeCharacter = new Dictionary<int, float>();
			// Every voice number of every character gets 0.5; a number listed twice is added only
			// once.
			foreach (var charaVoiceNums in GameInitialize.AllCharaVoiceNum)
			{
				foreach (var voicenum in charaVoiceNums)
				{
					if(!VoiceVolumeCharacter.ContainsKey(voicenum))
					{
						VoiceVolumeCharacter[voicenum] = 0.5f;
					}
				}
			}
		}
	}

	[Serializable]
	public class SlotData
	{
		//メタデータ
		public int Slot;
		public string IndexLabel;//オートセーブ用
		public string Bgm;
		public string BgmNumber;
		public string Me;
		public string MeNumber;
		public string BgColor;
		public string MesColor;
		public string MesType;
		public string MesWin;
		public string MesName;
		public string ImgBack;//背景
		public string ImgBackBlur;
		public string FlagMesAuto;//自動実行関連
		public string QuakeFlag;//画面揺れのフラグ
		public string Date;//日付（廃止）

		//本体データ
		public string ScriptName = "";
		public string LastMes = "";
		public string LastMesLanguage = "";
		public string LastSaveLabel = "";
		public string DateString = "";//暫定実装
		public string RecBlock = "";
		public string ImgAll = "";
		public string ZoomCamera = "";
		public string Blur = "";
		public string GrayScale = "";
		public string NegaPosi = "";
		public string Mosaic = "";
		public string Overlay = "";
		public string MovieEffect = "";
		public string SetWindow = "";
		public string SetWindowFull = "";
		public string Fukidashi = "";
		public string HideMenu = "";

		/// <summary>
		/// Carries LocalFlag inside the JSON, since the dictionary itself is not serialized; filled
		/// by SlotJSON and emptied by OverwriteSlot.
		/// </summary>
		public string LocalFlagString;

		/// <summary>
		/// Carries the jagged ImgItem array, which JsonUtility cannot serialize, as ADV_SLOT_SIZE
		/// lines of 20 ':'-joined entries.
		/// </summary>
		public string ImgItemString;

		/// <summary>
		/// Ticks of the local save time set by SlotJSON; FindLatestSlot compares these values, so a
		/// larger value means a later save.
		/// </summary>
		public long DateLong;

		//ADV立ち絵系
		public string[] ImgBust = new string[ADV_SLOT_SIZE];
		public string[] ImgFace = new string[ADV_SLOT_SIZE];
		public string[] ImgEmo = new string[ADV_SLOT_SIZE];
		public string[] ImgAlpha = new string[ADV_SLOT_SIZE];
		public string[] ImgScale = new string[ADV_SLOT_SIZE];
		public string[] ImgAnim = new string[ADV_SLOT_SIZE];
		public string[] FadeTo = new string[ADV_SLOT_SIZE];
		public string[] MoveTo = new string[ADV_SLOT_SIZE];
		public string[] RotateTo = new string[ADV_SLOT_SIZE];
		/// <summary>
		/// ADV_SLOT_SIZE rows, each filled by the constructors with 20 empty strings; EncodeArray
		/// and ClearBustSlot rely on that shape.
		/// </summary>
		public string[][] ImgItem = new string[ADV_SLOT_SIZE][];
		public string[] ImgText = new string[ADV_SLOT_SIZE];

		public bool FromBadEnd;

		public int sceneType;

		/// <summary>
		/// Wraps the int field sceneType, which is the value written to and read from the JSON.
		/// </summary>
		public MainSceneType SceneType {
			get {
				return (MainSceneType)sceneType;
			}
			set {
				sceneType = (int)value;
			}
		}

		public bool MesNowait;

		/// <summary>
		/// Filled from LocalFlagString on load; GetFlag and SetFlag with FlagType.Local use this
		/// table.
		/// </summary>
		internal Dictionary<int, bool> LocalFlag = new Dictionary<int, bool> ();
		public string VariableStringData;
		public string VariableIntData;
		/// <summary>
		/// The Set methods keep a key in at most one of these two tables, and the string table is
		/// checked first on reads.
		/// </summary>
		public Dictionary<string, string> VariableString = new Dictionary<string, string> ();
		public Dictionary<string, int> VariableInt = new Dictionary<string, int> ();

		public string ShogiBoard = "";
		public string ShogiTurn = "";
		public string ShogiBlink = "";
		public string ShogiZoom = "";

		/// <summary>
		/// Every ImgItem row gets 20 empty strings, so EncodeArray never meets a null row.
		/// </summary>
		public SlotData ()
		{
			for (int i = 0; i < ADV_SLOT_SIZE; i++) {
				ImgItem [i] = new string[20]{ "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
			}
		}
		/// <summary>
		/// Keeps the same dictionary object passed in, not a copy, so local flags survive a slot
		/// reset made by DefSlot(true).
		/// </summary>
		public SlotData (Dictionary<int, bool> LocalFlag)
		{
			for (int i = 0; i < ADV_SLOT_SIZE; i++) {
				ImgItem [i] = new string[20]{ "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
			}
			this.LocalFlag = LocalFlag;
		}
	}

	[Serializable]
	public class SlotMeta
	{
		/// <summary>
		/// Set to true by SaveSlotMeta; a default entry has zero DateLongMeta, so FindLatestSlot
		/// never picks it.
		/// </summary>
		public bool IsActive;
		public string LastSaveLabelMeta = "";
		public string LastMesMeta = "";
		public string LastMesLanguageMeta = "";
		public string DateStringMeta = "";
		public long DateLongMeta;
	}

	[Serializable]
	public class SlotThumbData
	{
		/// <summary>
		/// Pixel size of the screenshot; GetThumbSprite passes it to the texture constructor before
		/// LoadImage.
		/// </summary>
		public int width;
		public int height;
		public string ThumbString = "";
	}

	/// <summary>
	/// Drops both caches, so the next GetThumbSprite for a slot reads its thumbnail file again.
	/// </summary>
	public static void ReleaseThumbDatas() {
		slotThumbDatas = new SlotThumbData[SAVE_SIZE];
		slotThumb = new Sprite[SAVE_SIZE];
	}

	//サムネ画像をメモリに保持しておき必要に応じてファイルから読み込む
	public static Sprite GetThumbSprite(int slot) {
		if (slotThumb [slot] == null) {
			// The file is read only when no data object exists yet; after SaveThumb the data in
			// memory is used instead of the file.
			if (slotThumbDatas [slot] == null) {
				slotThumbDatas [slot] = new SlotThumbData ();
				LoadThumb (slot);
			}
			// ThumbString stays empty when LoadThumb found no file or an empty one.
			if (slotThumbDatas [slot].ThumbString.Length > 0) {
				byte[] jpgBytes = Convert.FromBase64String(slotThumbDatas [slot].ThumbString);
				// LoadImage replaces the texture's size and contents with the decoded JPEG, so the
				// sprite rect comes from texture.width and texture.height after loading.
				Texture2D texture = new Texture2D (slotThumbDatas [slot].width, slotThumbDatas [slot].height);
				texture.LoadImage (jpgBytes);
				Sprite mySprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
				slotThumb [slot] = mySprite;
			} else {
				// Slots without a thumbnail get a blank 48x27 sprite, and it is cached like a real
				// one.
				slotThumb [slot] = Sprite.Create (new Texture2D (48, 27, TextureFormat.ARGB32, false), new Rect (0, 0, 48, 27), new Vector2 (0.5f, 0.5f));
			}
		}
		return slotThumb [slot];

	}

	private static string getSaveFolder(){

        // With Steam not initialized the result is persistentDataPath + "/save/release/";
        // otherwise the Steam ID replaces "save".
        string folder = Application.persistentDataPath + "/";

		if (SteamManager.Initialized) {
			folder += Steamworks.SteamUser.GetSteamID().m_SteamID.ToString() + "/";
		}else{
            folder += "save/";
		}
        folder += "release/";
		return folder;
	}

	/// <summary>
	/// Slot 0 holds the auto save; FindLatestSlot skips it.
	/// </summary>
	public const int SLOT_AUTO_SAVE = 0;
	/// <summary>
	/// IsActive maps this value to common.json instead of a slot file.
	/// </summary>
	public const int SLOT_SYSTEM_SAVE = -1;

	public const int ADV_SLOT_SIZE = 10;

	/// <summary>
	/// Single instance behind Instance(); Initialize replaces it.
	/// </summary>
	static SaveData shared = new SaveData ();

	public static SaveData Instance ()
	{
		return shared;
	}

	private SaveData(){
	}

	/// <summary>
	/// Resets every in-memory table and object; files on disk are untouched, and DeleteAllData
	/// calls this after removing them.
	/// </summary>
	public static void Initialize ()
	{
		Common = new CommonData();
		Slot = new SlotData ();
		SystemFlag = new Dictionary<int, bool> ();
		GalleryFlag = new Dictionary<int, bool> ();
		TipsFlag = new Dictionary<int, bool> ();
		CharacterFlag = new Dictionary<int, bool> ();
		GlobalFlag = new Dictionary<int, bool> ();
		shared = new SaveData ();

		// These two tables are cleared in place while the others are replaced, so references to
		// ReadChapter and ReadLabel stay valid.
		ReadChapter.Clear ();
        ReadLabel.Clear ();
    }

	//スロットのみ初期化
	public static void DefSlot (bool keepLocalFlag = false)
	{
		Debug.Log ("DefSlot");
		// With keepLocalFlag the new slot shares the old LocalFlag dictionary; otherwise local
		// flags start empty.
		if (keepLocalFlag) {
			Slot = new SlotData (Slot.LocalFlag);
		} else {
			Slot = new SlotData ();
		}
	}

	//文字列をシリアライズ済みストリームの形式で書き出す
	static void WriteStringRecord (Stream stream, string value)
	{
		// Layout: a 0 byte, four Int32 values (16 bytes), a 6 byte, an Int32, the length-prefixed
		// UTF-8 string without BOM, then an 11 byte. ReadStringRecord expects exactly this order.
		BinaryWriter writer = new BinaryWriter (stream, new UTF8Encoding (false));
		writer.Write ((byte)0);
		writer.Write (1);
		writer.Write (-1);
		writer.Write (1);
		writer.Write (0);
		writer.Write ((byte)6);
		writer.Write (1);
		writer.Write (value);
		writer.Write ((byte)11);
		// The writer is flushed but not closed, so the caller's FileStream stays open for the
		// caller to close.
		writer.Flush ();
	}

	//シリアライズ済みストリームの形式から文字列を読み出す
	static string ReadStringRecord (Stream stream)
	{
		BinaryReader reader = new BinaryReader (stream, new UTF8Encoding (false));
		// Any other first byte yields an empty string, which the Overwrite methods treat as
		// missing data.
		if (reader.ReadByte () != 0)
			return "";
		// Skips the four Int32 values written after the leading byte.
		reader.ReadBytes (16);
		if (reader.ReadByte () != 6)
			return "";
		// Skips the Int32 written after the 6 marker; the trailing 11 byte is never read.
		reader.ReadInt32 ();
		return reader.ReadString ();
	}

	//ゲームセーブをファイルに書き出す
	public static void SaveCommon (Action callback = null)
	{
		// KeyInput.AllLock is set for the duration of the write and cleared before the callback
		// runs.
		KeyInput.AllLock = true;
		
		Debug.Log ("SaveCommon");

		//サブデータをエンコードして文字列にしておく
		Common.ReadChapterString = EncodeChapter ();
        Common.ReadLabelString = EncodeLabel ();

		Common.SystemFlagString = EncodeFlag (SystemFlag);
		Common.GalleryFlagString = EncodeFlag (GalleryFlag);
		Common.TipsFlagString = EncodeFlag (TipsFlag);
		Common.CharacterFlagString = EncodeFlag (CharacterFlag);
		Common.GlobalFlagString = EncodeFlag (GlobalFlag);
		Common.VoiceVolumeString = EncodeFlag (Common.VoiceVolumeCharacter);


		// ToJson関数でシリアライズしてファイルに書き出す
		string json = JsonUtility.ToJson (Common);
		
		string dirName = getSaveFolder ();
		
		if (!Directory.Exists (dirName)) {
			Directory.CreateDirectory (dirName);
		}
		
		// File.Create truncates an existing common.json, so each save replaces the whole file.
		FileStream file = File.Create (dirName + "common.json");
		
		WriteStringRecord (file, json);
		file.Close ();
		KeyInput.AllLock = false;
		if(callback != null)
			callback ();
	}

	//ゲームセーブをファイルから読み込む
	public static void LoadCommon (Action callback = null)
	{
		//アクティブでない場合読み込みをスキップ
		if (!IsActive(SLOT_SYSTEM_SAVE)) {
			// With no common file, the callback still runs and Common keeps its current values.
			if(callback != null)
				callback();
			return;
		}

		Debug.Log ("LoadCommon");
		FileStream file = File.Open (getSaveFolder () + "common.json", FileMode.Open);

		// An empty file returns here without running the callback.
		if (file.Length == 0) {
			file.Close ();
			return;
		}
		string json = ReadStringRecord (file);
		file.Close ();
		OverwriteCommon (json);
		if(callback != null)
			callback ();
	}

	private static void OverwriteCommon (string json){
		Debug.Log ("OverwriteCommon file=");
		Debug.Log (json);
		// An empty string skips the overwrite, and decoding below then works on whatever strings
		// Common already holds.
		if (json.Length > 0) {
			JsonUtility.FromJsonOverwrite (json, Common);
        }

		//スロット数が合わないときの対応
		if (Common.SlotMeta.Length < SAVE_SIZE) {
			Array.Resize(ref Common.SlotMeta, SAVE_SIZE);
			for (int i = 0; i < SAVE_SIZE; i++) {
				if(Common.SlotMeta [i] == null)
					Common.SlotMeta [i] = new SlotMeta ();
			}
		}
		
		//サブデータをデコードして本来の形に
		DecodeFlag (Common.SystemFlagString, SystemFlag);
		DecodeFlag (Common.GalleryFlagString, GalleryFlag);
		DecodeFlag (Common.TipsFlagString, TipsFlag);
		DecodeFlag (Common.CharacterFlagString, CharacterFlag);
		DecodeFlag (Common.GlobalFlagString, GlobalFlag);

        DecodeChapter (Common.ReadChapterString);
        DecodeLabel (Common.ReadLabelString);
        // VoiceVolumeString is not emptied below, unlike the other encoded strings.
        DecodeFlag (Common.VoiceVolumeString, Common.VoiceVolumeCharacter);

		//使い終わったらもう要らないので消しておく
		Common.SystemFlagString = "";
		Common.GalleryFlagString = "";
		Common.TipsFlagString = "";
		Common.CharacterFlagString = "";
		Common.GlobalFlagString = "";
		Common.ReadChapterString = "";
        Common.ReadLabelString = "";
    }

	//スロットメタだけ更新（セーブ時）
	private static void SaveSlotMeta (int slot){
		Debug.Log ("SaveSlotMeta" + slot);
		// A new object is stored, so the entry never shares state with an earlier save of the same
		// slot.
		SlotMeta smeta = new SlotMeta ();
		smeta.IsActive = true;
		smeta.LastSaveLabelMeta = Slot.LastSaveLabel;
		smeta.LastMesMeta = Slot.LastMes;
		smeta.LastMesLanguageMeta = Slot.LastMesLanguage;
		smeta.DateStringMeta = Slot.DateString;
		smeta.DateLongMeta = Slot.DateLong;
		Common.SlotMeta[slot] = smeta;
	}

	//スロットセーブをファイルに書き出す
	public static void SaveSlot (int slot, Action callback = null)
	{
		Debug.Log ("SaveSlot");

		// SlotJSON also changes Slot: it stamps the save time and refreshes the encoded strings.
		string json = SlotJSON (slot);

		
		string dirName = getSaveFolder ();
		
		if (!Directory.Exists (dirName)) {
			Directory.CreateDirectory (dirName);
		}
		

		// Slot 3, for example, is written to "save3.json" in the save folder.
		FileStream file = File.Create (dirName + "save" + slot + ".json");
		
		WriteStringRecord (file, json);
		file.Close ();

		// Only the in-memory meta is updated; SaveSlot itself does not call SaveCommon, so the
		// meta reaches disk when common.json is next written.
		SaveSlotMeta (slot);
		if(callback != null)
			callback();
	}
	//スロットセーブをjson変換（thumb用）
	public static string SlotJSON (int slot = 0)
	{
		
            //セーブした日時を保存
            DateTime saveTime = SaveData.GetDateTimeNow().ToLocalTime();
        
        // GetDateTimeNow returns UTC, so ToLocalTime turns it back into local time before the
        // ticks and display string are taken.
        SaveData.Slot.DateLong = saveTime.Ticks; 
        SaveData.Slot.DateString = saveTime.ToString("yyyy/MM/dd HH:mm");

        //セーブデータ内での文字列エンコードが必要なデータの対応
        SaveData.Slot.ImgItemString = EncodeArray (SaveData.Slot.ImgItem);
		SaveData.Slot.LocalFlagString = EncodeFlag (SaveData.Slot.LocalFlag);
		SaveData.Slot.VariableStringData = EncodeVariable (SaveData.Slot.VariableString);
		SaveData.Slot.VariableIntData = EncodeVariable (SaveData.Slot.VariableInt);

		// Records which slot this snapshot belongs to inside the JSON itself.
		SaveData.Slot.Slot = slot;

		return JsonUtility.ToJson (Slot);
		
	}

	public static DateTime GetDateTimeNow() {
		// Returns UTC; callers that need local time convert it, as SlotJSON does.
		return System.DateTime.Now.ToUniversalTime();
	}

	//スロットセーブをファイルから読み込む
	public static void LoadSlot (int slot, Action callback = null, bool forceDialog = false)
	{
		Debug.Log ("LoadSlot");
		string file = getSaveFolder () + "save" + slot + ".json";
		
		// Slot is reset before the file check, so a missing or empty file leaves a fresh, empty
		// Slot and the callback is not run.
		DefSlot ();

        if (!File.Exists(file)) {
			return;
		}

		FileStream fs = File.Open (file, FileMode.Open);
		
		if (fs.Length == 0) {
			fs.Close ();
			return;
		}
		
		string json = ReadStringRecord (fs);
		fs.Close ();
		
		// The JSON overwrites the fresh Slot, so fields absent from the file keep their
		// constructor defaults.
		OverwriteSlot (slot, json);

		if (callback != null)
			callback ();
	}


	private static void OverwriteSlot (int slot, string json)
	{
		
		
		//JSONを文字列に戻して
		if (json.Length > 0) {
			JsonUtility.FromJsonOverwrite (json, Slot);
        } else {
				Debug.Log (slot + "のファイルが空か壊れているようです");
				return;	// the fresh slot from DefSlot stays: its encoded fields are null
			}
		

        //デコードの必要のある変数をデコードする
        Slot.ImgItem = DecodeArray (Slot.ImgItemString);
        // Each encoded string is cleared once decoded, so only the live tables carry the data
        // until the next SlotJSON.
        Slot.ImgItemString = "";
        DecodeFlag (Slot.LocalFlagString, Slot.LocalFlag);
        Slot.LocalFlagString = "";
        DecodeVariable (Slot.VariableStringData, Slot.VariableString);
        Slot.VariableStringData = "";
        DecodeVariable (Slot.VariableIntData, Slot.VariableInt);
        Slot.VariableIntData = "";
    }

    //立ち絵スロットをクリア
    public static void ClearBustSlot(int i)
    {
        // Index i must be 0..ADV_SLOT_SIZE-1, and the ImgItem row must hold at least 20 entries.
        Slot.ImgBust[i] = "";
        Slot.ImgFace[i] = "";
        Slot.ImgEmo[i] = "";
        Slot.ImgAlpha[i] = "";
        Slot.ImgScale[i] = "";
		Slot.ImgAnim[i] = "";
        Slot.FadeTo[i] = "";
        Slot.MoveTo[i] = "";
        Slot.RotateTo[i] = "";
        for (int k = 0; k < 20; k++)
            Slot.ImgItem[i][k] = "";
        Slot.ImgText[i] = "";

    }

    //提供しているメソッド群



    //スロットがアクティブであるか
    public static bool IsActive (int slot)
	{
		string folder = getSaveFolder ();

		string dataFile = folder + "save" + slot + ".json";
		// Slot numbers other than -1 map to "save" + slot + ".json", so the auto save slot 0 is
		// checked like any other.
		if (slot == SLOT_SYSTEM_SAVE) {
			dataFile = folder + "common.json";
		}
		return File.Exists (dataFile);
	}

	
	//セーブスロットにデータがあるか
	public static bool IsActiveAnySlot ()
	{
		// Slot 0, the auto save, also counts here.
		for (int i = 0; i < SaveData.SAVE_SIZE; i++) {
			if (SaveData.IsActive (i)) {
				return true;
			}
		}
		return false;
	}

	//サムネデータをファイルに書き出す
	public static void SaveThumb (int slot, Texture2D ScreenShot, Action callback = null)
	{
		Debug.Log ("SaveThumb");
		// Clearing the sprite makes GetThumbSprite rebuild it from the new data; the data object
		// already exists, so no file is read.
		slotThumb [slot] = null;
		if (slotThumbDatas [slot] == null) {
			slotThumbDatas [slot] = new SlotThumbData ();
		}
		slotThumbDatas [slot].width = ScreenShot.width;
		slotThumbDatas [slot].height = ScreenShot.height;
		// The screenshot is JPEG-encoded and stored as Base64 so it fits in a JSON string.
		slotThumbDatas [slot].ThumbString = Convert.ToBase64String (ScreenShot.EncodeToJPG());
		
		string json = JsonUtility.ToJson (slotThumbDatas [slot]);
		
		
		string dirName = getSaveFolder ();
		
		if (!Directory.Exists (dirName)) {
			Directory.CreateDirectory (dirName);
		}
		
		// Slot 3, for example, is written to "save3_thumb.json".
		FileStream file = File.Create (dirName + "save" + slot + "_thumb.json");
		
		WriteStringRecord (file, json);
		file.Close ();
		if(callback != null)
			callback();
	}
	
	//サムネデータをファイルから読み込む
	static void LoadThumb (int slot, Action callback = null)
	{
		Debug.Log ("LoadThumb: slot=" + slot);
		string file = getSaveFolder () + "save" + slot + "_thumb.json";

		// Without a file, the data object from GetThumbSprite keeps an empty ThumbString, which
		// yields the blank sprite.
		if (!File.Exists (file)) {
			return;
		}
		
		FileStream fs = File.Open (file, FileMode.Open);
		
		if (fs.Length == 0) {
			fs.Close ();
			return;
		}
		
		string json = ReadStringRecord (fs);
		fs.Close ();

		OverwriteThumb (slot, json);
		if(callback != null)
			callback ();
	}
	static void OverwriteThumb (int slot, string json)
	{
		//JSONを文字列に戻して
		if (!String.IsNullOrEmpty(json)) {
			// The target object must already exist; GetThumbSprite creates it before calling
			// LoadThumb.
			JsonUtility.FromJsonOverwrite (json, slotThumbDatas [slot]);
        } else {
				Debug.Log (slot + "のサムネデータが空か壊れているようです");
			}
		}



	#region 暫定でプライベート化

	//ラベルを保存用の文字列に変換する
    static string EncodeLabel()
    {
        StringBuilder sb = new StringBuilder();
        foreach (var item in ReadLabel)
        {
			// One "label:value" line per entry; a label containing ':' would split differently on
			// load.
			sb.AppendLine(item.Key + ":" + item.Value);
        }
        return sb.ToString();
    }
    //ラベルの文字列から再代入
    static void DecodeLabel(string encoded)
    {
        ReadLabel.Clear();
        // Splitting on Environment.NewLine matches AppendLine, and the empty last element from the
        // trailing newline is skipped.
        var lines = encoded.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        foreach (var line in lines)
        {
			if(line.Length > 0){
				var values = line.Split(':');
				// For example "op01:2" stores 2 under "op01".
				ReadLabel[values[0]] = int.Parse(values[1]);
			}
        }
    }

    //チャプター情報を保存用の文字列に変換する
    static string EncodeChapter()
    {
        StringBuilder sb = new StringBuilder();
        foreach (var item in ReadChapter)
        {
            string file = item.Key;
            // A chapter key goes on its own line, followed by one "number:True" or "number:False"
            // line per entry.
            sb.AppendLine(file);
            foreach (var v in item.Value)
            {
                sb.AppendLine(v.Key + ":" + v.Value);
            }
        }
        return sb.ToString();
    }
    //チャプター情報の文字列から再代入
    static void DecodeChapter(string encoded)
    {
        ReadChapter.Clear();
        var lines = encoded.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        Dictionary<int, bool> value = null;
        for (int i = 0; i < lines.Length; i++) {
            var line = lines[i];
            if (line.Length == 0)
                continue;
            var values = line.Split(':');
            // A line without ':' opens a new chapter table; for example "ch1", "3:True", "5:False"
            // gives ch1 → {3: true, 5: false}.
            if (values.Length == 1) {
                value = new Dictionary<int, bool>();
                ReadChapter[values[0]] = value;
            } else if (values.Length == 2) {
                // Number lines fill the table opened by the most recent key line; lines with more
                // than one ':' are ignored.
                value[int.Parse(values[0])] = bool.Parse(values[1]);
            }
        }
    }


    //アイテム情報を保存用の文字列から復元する
    static string[][] DecodeArray(string encoded)
    {
        List<string[]> list = new List<string[]>();
        // An empty string yields an empty array; otherwise the trailing newline adds one extra
        // row, so ten encoded rows come back as eleven, the last being a single empty string.
        if (encoded.Length > 0) {
            var lines = encoded.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            foreach (var line in lines)
            {
                // Each row is split on ':', so an item containing ':' yields more than 20 entries
                // in its row.
                list.Add(line.Split(':'));
            }
        }
        return list.ToArray();
    }

    //アイテム情報を保存用の文字列に変換する
    static string EncodeArray(string[][] arr)
    {
        int i = 0;
        int j = 0;
        StringBuilder sb = new StringBuilder();
        // Reads ADV_SLOT_SIZE rows of 20 entries, so the array must have at least that shape.
        for (i = 0; i < ADV_SLOT_SIZE; i++)
        {
            string str = "";
            for (j = 0; j < 20; j++)
            {
                if (j < 20 - 1)
                {
                    str += arr[i][j] + ":";
                    continue;
                }
                if (j == 20 - 1)
                {
                    str += arr[i][j];
                }
            }
            // Each row becomes "e0:e1:...:e19", with ':' between entries and none at the end.
            sb.AppendLine(str);
        }
        return sb.ToString();
    }
    //保存用の文字列からフラグ情報を復元
    static void DecodeFlag(string encoded, Dictionary<int, int> flagList)
    {
        //フラグの登録情報を配列に戻す
        var lines = encoded.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        flagList.Clear();
        for(int i=0;i<lines.Length;i++)
        {
            if (lines[i].Length == 0)
                continue;
                var values = lines[i].Split(',');
                // Lines have the form "key,value", for example "12,5".
                flagList[int.Parse(values[0])] = int.Parse(values[1]);
        }
    }
    //フラグ情報を保存用の文字列に変換
    static string EncodeFlag(Dictionary<int, int> flagList)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var item in flagList)
        {
            sb.AppendLine(item.Key +","+ item.Value);
        }
        return sb.ToString();
    }

    //保存用の文字列からフラグ情報を復元
    static void DecodeFlag(string encoded, Dictionary<int, bool> flagList)
    {
        //フラグの登録情報を配列に戻す
        var lines = encoded.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        flagList.Clear();
        for(int i=0;i<lines.Length;i++)
        {
            if (lines[i].Length == 0)
                continue;
                var values = lines[i].Split(',');
                // bool.ToString writes "True" or "False", and bool.Parse reads either spelling
                // back; for example "12,True".
                flagList[int.Parse(values[0])] = bool.Parse(values[1]);
        }
    }
    //フラグ情報を保存用の文字列に変換
    static string EncodeFlag(Dictionary<int, bool> flagList)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var item in flagList)
        {
            sb.AppendLine(item.Key+","+item.Value);
        }
        return sb.ToString();
    }
    //保存用の文字列からフラグ情報を復元
    static void DecodeFlag(string encoded, Dictionary<int, float> flagList)
    {
        //フラグの登録情報を配列に戻す
        var lines = encoded.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        flagList.Clear();
        for(int i=0;i<lines.Length;i++)
        {
            if (lines[i].Length == 0)
                continue;
                var values = lines[i].Split(',');
                // Written and read with the invariant culture, so a decimal comma never splits the line.
                flagList[int.Parse(values[0])] = float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture);
        }
    }
    //フラグ情報を保存用の文字列に変換
    static string EncodeFlag(Dictionary<int, float> flagList)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var item in flagList)
        {
            sb.AppendLine(item.Key+","+item.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        return sb.ToString();
    }


    //変数情報を保存用の文字列に変換
    static string EncodeVariable(Dictionary<string, string> variableList)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var item in variableList)
        {
            // Key and value are joined by the first ',', so a value may itself contain commas.
            sb.AppendLine(item.Key + "," + item.Value);
        }
        return sb.ToString();
    }
    //保存用の文字列から変数情報を復元
    static void DecodeVariable(string encoded, Dictionary<string, string> variableList)
    {
        //フラグの登録情報を配列に戻す
        var lines = encoded.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        variableList.Clear();
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length == 0)
                continue;
            // The split stops at two parts, so "name,a,b" gives key "name" and value "a,b".
            var values = lines[i].Split(new char[] { ',' }, 2);
                variableList[values[0]] = values[1];
        }
    }
    //変数情報を保存用の文字列に変換
    static string EncodeVariable(Dictionary<string, int> variableList)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var item in variableList)
        {
            sb.AppendLine(item.Key + "," + item.Value);
        }
        return sb.ToString();
    }
    //保存用の文字列から変数情報を復元
    static void DecodeVariable(string encoded, Dictionary<string, int> variableList)
    {
        //フラグの登録情報を配列に戻す
        var lines = encoded.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        variableList.Clear();
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length == 0)
                continue;
            // A full split is enough here, since an int value holds no comma.
            var values = lines[i].Split(',');
                variableList[values[0]] = int.Parse(values[1]);
        }
    }

	#endregion


	#region **** フラグ関係 ****

	public static bool GetFlag (FlagType type, int number)
	{
	
		// A flag that was never set reads as false in every table; a type with no case also
		// returns false.
		switch (type) {
		case FlagType.System:
			if (SystemFlag.ContainsKey (number)) {
				return SystemFlag [number];
			} else {
				return false;
			}
		case FlagType.Gallery:
			if (GalleryFlag.ContainsKey (number)) {
				return GalleryFlag [number];
			} else {
				return false;
			}
		case FlagType.Tips:
			if (TipsFlag.ContainsKey (number)) {
				return TipsFlag [number];
			} else {
				return false;
			}
		case FlagType.Character:
			if (CharacterFlag.ContainsKey (number)) {
				return CharacterFlag [number];
			} else {
				return false;
			}
		case FlagType.Global:
			if (GlobalFlag.ContainsKey (number)) {
				return GlobalFlag [number];
			} else {
				return false;
			}
		case FlagType.Local:
			// Local flags belong to the current Slot, so they change whenever Slot is replaced.
			if (Slot.LocalFlag.ContainsKey (number)) {
				return Slot.LocalFlag [number];
			} else {
				return false;
			}
		}
		return false;
	}

	public static void SetFlag (FlagType type, int number, bool value = true)
	{
		switch (type) {
		case FlagType.System:
			SystemFlag [number] = value;
			break;
		case FlagType.Gallery:
			GalleryFlag [number] = value;
			break;
		case FlagType.Tips:
			TipsFlag [number] = value;
			break;
		case FlagType.Character:
			CharacterFlag [number] = value;
			break;
		case FlagType.Global:
			GlobalFlag [number] = value;
			break;
		case FlagType.Local:
			// The indexer adds or overwrites, so setting a flag twice keeps the last value.
			Slot.LocalFlag [number] = value;
			break;
		}
	}
	#endregion

	#region **** 変数関係 ****


	public static string GetVariable (string key)
	{
		// String values win; an int variable is returned as its decimal text, and an unknown key
		// gives "".
		if (Slot.VariableString.ContainsKey (key)) {
			return Slot.VariableString [key];
		} else if (Slot.VariableInt.ContainsKey (key)) {
			return Slot.VariableInt [key].ToString ();
		}
		return "";
	}

	public static string GetVariableString (string key)
	{
		if (Slot.VariableString.ContainsKey (key)) {
			return Slot.VariableString [key];
		} else if (Slot.VariableInt.ContainsKey (key)) {
			return "";
		}
		return "";
	}

	public static void SetVariableString (string key, string value)
	{
		// A key already held as an int variable is left unchanged and no string entry is added;
		// only unknown keys are added.
		if (Slot.VariableString.ContainsKey (key)) {
			Slot.VariableString [key] = value;
		} else if (Slot.VariableInt.ContainsKey (key)) {
		} else {
			Slot.VariableString.Add (key, value);
		}
	}

	public static int GetVariableInt (string key)
	{
		if (Slot.VariableInt.ContainsKey (key)) {
			return Slot.VariableInt [key];
		} else if (Slot.VariableString.ContainsKey (key)) {
			return 0;
		}
		return 0;
	}

	public static void SetVariableInt (string key, int value)
	{
		// Mirrors SetVariableString: a key held as a string variable is left unchanged.
		if (Slot.VariableInt.ContainsKey (key)) {
			Slot.VariableInt [key] = value;
		} else if (Slot.VariableString.ContainsKey (key)) {
		} else {
			Slot.VariableInt.Add (key, value);
		}
	}

	public static void DeleteVariable (string key)
	{
		// Both tables are checked, so a key is removed wherever it is held.
		if (Slot.VariableString.ContainsKey (key)) {
			Slot.VariableString.Remove (key);
		}
		if (Slot.VariableInt.ContainsKey (key)) {
			Slot.VariableInt.Remove (key);
		}
	}

	#endregion

    #region **** ラベル関連 ****

    public static int GetLabel(string label)
    {
        // Null or empty labels and unknown labels all read as 0.
        if (label != null && "" != label)
        {
            if (ReadLabel.ContainsKey(label))
            {
                return ReadLabel[label];
            }
        }
        return 0;
    }

    public static void PutLabel(string label, int value, bool hidden = false)
    {
        if (label != null)
        {
			if(!hidden) {
				Slot.LastSaveLabel = label;
			}
            // A label stored as 2 is not lowered by a later value of 1; any other value overwrites
            // it, for example 2 to 0 or 1 to 2.
            if (GetLabel(label) == 2 && value == 1 )
            { 
                return;
            }
            ReadLabel[label] = value;
        }
    }

    #endregion

    #region **** シナリオモード - デコード ****

    public static bool IsSecretMode()
	{
		// Reads the system flag whose number GameInitialize.SecretScriptFlag holds.
		return GetFlag(FlagType.System, GameInitialize.SecretScriptFlag);
	}

	#endregion

	public static void DeleteAllData(Action callback) {
		string folder = getSaveFolder ();
		if (Directory.Exists (folder)) {
			// Directory.GetFiles lists only the folder's top level, so subfolders and their files
			// stay on disk.
			foreach (var file in Directory.GetFiles (folder)) {
				File.Delete (file);
			}
		}
		// Resets the in-memory state after the files are gone.
		SaveData.Initialize ();
		if (callback != null)
			callback ();
	}

	public static int FindLatestSlot() {
		// Returns -1 when no slot from 1 to SAVE_SIZE-1 has a positive DateLongMeta.
		int latestSlot = -1;
		long latestDateLong = 0;
		for(int i=0;i<SaveData.SAVE_SIZE;i++) {

			// The auto save slot never counts as the latest manual save.
			if (i == SaveData.SLOT_AUTO_SAVE)
				continue;

			// The strict comparison keeps the lower slot number when two slots share the same
			// time.
			if (SaveData.Common.SlotMeta [i].DateLongMeta > latestDateLong) {
				latestDateLong = SaveData.Common.SlotMeta [i].DateLongMeta;
				latestSlot = i;
			}
		}
		return latestSlot;
	}


}
