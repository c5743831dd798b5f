/*
 * Lists unlocked extra entries by chapter, one tab per chapter that has entries. Tapping an entry
 * shows its text and a read button that starts MainScene at that entry. Load reads the CSV, keeps
 * only entries whose global flag is set, and derives pageList. page(chapter) rebuilds the
 * scrolling list for one chapter, and Show draws the detail for one entry. OpenExtraScene can
 * preset a chapter and section that ExtraStart opens once.
 */
using static Localize;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// エクストラ・メニュー画面を実装するクラス
/// </summary>
public class ExtraScene : SceneBase
{
	/// <summary>シーン開始時に選択させたい項目を指定する引数に、章・節を指定する</summary>
	/// <param name="initialChapter">開始時に選択する章</param>
	/// <param name="initialSection">開始時に選択する節</param>
	/// <param name="mode">シーンモード</param>
	public static void OpenExtraScene( int initialChapter = -1, int initialSection = -1, Game.SceneMode mode = Game.SceneMode.Additive )
	{
		// The queued task looks up the ExtraScene object and copies the requested chapter and
		// section into it. ExtraStart reads them from there.
		SceneBase.AddSceneChangeTask( () =>
		{
			var go = GameObject.Find( "ExtraScene" );
			if( go != null )
			{
				var ex = go.GetComponent<ExtraScene>();
				ex.InitialChapter = initialChapter;
				ex.InitialSection = initialSection;
			}
		} );

		Game.ChangeScene( "ExtraScene", mode );
	}

	public int InitialSection = -1;
	public int InitialChapter = -1;

	/// <summary>シーン開始処理</summary>
	protected override void SceneStart()
	{
		ExtraStart();
	}

	/// <summary>スクロールを処理するコンポーネント</summary>
	Scroll scroll;

	/// <summary>「小説を読む」ボタンのインスタンス</summary>
	Button yomu;

	/// <summary>小説本文のテキストインスタンス</summary>
	GameObject text;

	/// <summary>エクストラカレンダーでどのページを開いているか</summary>
	int pageCount;

	/// <summary>エクストラカレンダーのページ数</summary>
	int countMax;

	/// <summary>エクストラカレンダーの章見出しボタンリスト</summary>
	List<Button> labelButton = new List<Button>();

	/// <summary>エクストラカレンダーの項目群を格納するリスト</summary>
	List<ExtraDef> extraList = new List<ExtraDef>();

	/// <summary>pageで呼びされるページ（章）に格納されている項目群を格納するリスト</summary>
	List<ExtraDef> pageExtraList = new List<ExtraDef>();

	/// <summary>エクストラカレンダーの項目ボタンを格納するリスト</summary>
	/// <remarks>章見出しボタンは格納されない</remarks>
	List<Button> buttonList = new List<Button>();
	internal struct ExtraDef
	{
		internal int chapter;
		internal int section;
		internal int flag;
		internal string file;
		internal string label;
		internal string body;
	}

	/// <summary>章見出しラベル群</summary>
	string[] chapterList =
		{ "1", "2", "3", "4", "5", "6", "7", "8" };

	/// <summary>off 画像用、章見出しラベル群</summary>
	string[] titleButtonListOff =
	{
		"bs01_c01_off","bs01_c02_off","bs01_c03_off","bs01_c04_off","bs01_c05_off","bs01_c06_off","bs01_c07_off","bs01_c08_off"
	};

	/// <summary>on 画像用、章見出しラベル群</summary>
	string[] titleButtonListOn =
	{
		"bs01_c01_on","bs01_c02_on","bs01_c03_on","bs01_c04_on","bs01_c05_on","bs01_c06_on","bs01_c07_on","bs01_c08_on"
	};

	/// <summary>要素数が0でないページをリストに格納する用</summary>
	SortedDictionary<int, int> countList = new SortedDictionary<int, int>();

	/// <summary>要素数が0でないページ番号を格納するリスト</summary>
	List<int> pageList = new List<int>();

	/// <summary>シーン開始処理</summary>
	private void ExtraStart()
	{

		scroll = gameObject.AddComponent<Scroll>();

		Button back = Game.BackButton(20, 10, 30);
		back.OnClicked = () =>
		{
			Game.ReturnScene();
		};

		Load();
		Game.NewSprite(440, 10, "l18", 30, false);

		// 章見出しボタン（項目のある章だけ、pageList の順）
		for (int i = 0; i < pageList.Count; i++)
		{
			// l is a 0-based chapter index, used both for the tab images and as the argument to
			// page.
			int l = pageList[i];
			Button tab = Game.NewButton(80 + 140 * i, 120, titleButtonListOff[l], false, 30);
			tab.OnClicked = () => { page(l); };
			labelButton.Add(tab);
		}


		countMax = chapterList.Length;

		Game.NewSprite(0, 0, "bg01", 0);
		Game.NewSprite(80, 190, "ch_back", 1);
		// スクロール境界（上側グラデ）
		Game.NewSprite(0, 0, "opt_back_shade03", 20);

		// スクロール境界（下側グラデ）
		Game.NewSprite(0, 690, "opt_back_shade02", 20);

		key.ShortcutCancel = back;
		key.OnArrowKeyPress = (KeyInput.Direction dir) =>
		{
			if (key.target)
			{
				scroll.CenterToObject(key.target.GetComponent<SpriteBase>());
				key.SetCursor(key.target, true, false);
			}
		};

		pageCount = 0;
		// Starts on chapter index 0 (chapter 1), whether or not that chapter has unlocked entries.
		page(pageCount);

		// Both values are 1-based and must both be set. The button is the entry's place among the
		// chapter's unlocked entries; a locked entry selects none. They are reset afterwards so they
		// apply only once.
		if (InitialChapter != -1 && InitialSection != -1)
		{
			page(InitialChapter - 1);
			var extra = Find(InitialChapter, InitialSection);
			Show(extra);
			int index = pageExtraList.IndexOf(extra);
			if (index >= 0)
			{
				scroll.CenterToObject(buttonList[index]);
				key.FirstTarget = buttonList[index].gameObject;
			}
			InitialChapter = InitialSection = -1;
		}
	}

	/// <summary>ページ遷移時に呼ばれ、指定したページの項目群を生成する</summary>
	private void page(int chapter)
	{
		foreach (var v in buttonList)
		{
			GameObject.Destroy(v.gameObject);
		}

		buttonList.Clear();

		if (yomu != null)
		{
			GameObject.Destroy(yomu.gameObject);
			yomu = null;
		}

		if (text != null)
		{
			GameObject.Destroy(text);
			text = null;
		}

		List<ExtraDef> plist = new List<ExtraDef>();

		foreach (var item in extraList)
		{
			// chapter is 0-based, so page(0) matches entries whose CSV chapter is 1.
			if (Int32.Parse(chapterList[chapter]) == item.chapter)
			{
				plist.Add(item);
			}
		}

		// Entries are ordered by section, so button i and pageExtraList[i] refer to the same
		// entry.
		plist.Sort((ExtraDef a, ExtraDef b) =>
		{
			return a.section - b.section;
		});

		pageExtraList.Clear();
		pageExtraList.AddRange(plist);

		scroll.Clear(false);

		// A chapter with no unlocked entries shows "No Data" (held in text, so the next page
		// removes it) and leaves no cursor target.
		if (pageExtraList.Count == 0)
		{
			key.ClearCursor();
			key.FirstTarget = null;

			text = Game.NewText(80, 160, 100, "No Data", 40, new Rect(80, 160, 1120, 530), default(Color),
				Game.TextAlign.Center);
			return;
		}

		for (int i = 0; i < plist.Count; i++)
		{
			ExtraDef extra = plist[i];
			// Rows are 80 units apart from y 210, so entry 3 sits at y 450.
			Button button = Game.NewButton(60, 210 + i * 80, "ch_b_off", false, 15);
			button.SetPressedImage("ch_b_on");
			button.OnClicked = () =>
			{
				Show(extra);
			};
			scroll.Add(button);
			buttonList.Add(button);

			var labelText = Game.NewText(90, 210 + i * 80, 16, extra.label, 32,
				new Rect(90, 210 + i * 80, 524, 80), default(Color), Game.TextAlign.Left);
			labelText.transform.parent = (button.transform);
		}

		KeyInput.SetAutoOrder(buttonList.ToArray());

		if (buttonList.Count > 0)
		{
			key.FirstTarget = buttonList[0].gameObject;
			key.target = null;
		}

		scroll.SetAutoBounds(new Rect(86, 200, 584, 480));

		// Records the chapter's position in pageList, or -1 if the chapter has no tab.
		pageCount = pageList.FindIndex((c) => c == chapter);

		// labelButton and pageList are filled together in ExtraStart, so index i refers to the
		// same chapter in both.
		for (int i = 0; i < labelButton.Count; i++)
		{
			int l = pageList[i];
			if (l == chapter)
			{
				labelButton[i].SetImage(titleButtonListOn[l], titleButtonListOn[l]);
			}
			else
			{
				labelButton[i].SetImage(titleButtonListOff[l], titleButtonListOff[l]);
			}
		}

		key.ClearCursor();
	}

	/// <summary>毎フレーム処理</summary>
	void Update()
	{
	}

	/// <summary>章・節に一致する項目を探す</summary>
	private ExtraDef Find(int chapter, int section)
	{
		foreach (var item in extraList)
		{
			if (item.section == section && item.chapter == chapter)
			{
				return item;
			}
		}

		// A missing entry comes back as a default struct with chapter 0 and section 0, which Show
		// ignores.
		return new ExtraDef();
	}

	/// <summary>エクストラカレンダーの項目ボタンを引数にフルスクリーンのスチル＋テキストを表示する</summary>
	private void Show(ExtraDef extra)
	{
		// Chapter 0 with section 0 means no entry, so nothing is drawn.
		if (extra.chapter == 0 && extra.section == 0) return;

		if (yomu != null)
		{
			GameObject.Destroy(yomu.gameObject);
		}

		if (text != null)
		{
			GameObject.Destroy(text);
		}

		yomu = Game.NewButton(
			960, 580f, "c03b_off",
			true, 50f);

		text = Game.NewText(
			740f, 210f, 49, extra.body, 32,
			new Rect(740f, 210f, 300f, 400f),
			default(Color), Game.TextAlign.Center);

		yomu.OnClicked = () =>
		{
			// The BGM stops, and MainScene starts at the entry's file and label only after the
			// common save finishes.
			SoundController.StopBGM();
			SaveData.SaveCommon(
				() =>
				{
					MainScene.StartMain(extra.file, extra.label);
				});
		};
		yomu.SetPressedImage("c03b_on", true);

		int selectIndex = -1;

		for (int i = 0; i < pageExtraList.Count; i++)
		{
			// The match is on chapter and section, which picks the list button to highlight. It
			// stays -1 when the entry is not on the current page.
			if (
				pageExtraList[i].chapter + "_" + pageExtraList[i].section ==
				extra.chapter + "_" + extra.section
			)
			{
				selectIndex = i;
				break;
			}
		}

		for (int i = 0; i < buttonList.Count; i++)
		{
			Button button = buttonList[i];
			if (i == selectIndex)
			{
				button.SetImage("ch_b_on", "ch_b_on");
			}
			else
			{
				button.SetImage("ch_b_off", "ch_b_off");
			}
		}

		key.ShortcutMenu = yomu;


	}

	/// <summary>外部ファイル「extradef.csv」を読みこむ</summary>
	private void Load()
	{
		string[] values = Script.LoadTextAndSplit("def/extradef");

		for (int i = 0; i < values.Length; i++)
		{
			Debug.Log(values[i]);
			string[] vals = Script.SplitCSV(values[i]);
			ExtraDef extra = new ExtraDef();

			// A column that fails to parse leaves the field at 0. With chapter 0, the entry is
			// never listed by page.
			Int32.TryParse(vals[0], out extra.flag);
			Int32.TryParse(vals[1], out extra.chapter);
			Int32.TryParse(vals[2], out extra.section);
			extra.file = vals[3];
			extra.label = vals[4];
			extra.body = vals[5];

			// Locked entries are dropped here, so counts, tabs and lists cover unlocked entries
			// only.
			if (SaveData.GetFlag(FlagType.Global, extra.flag))
			{
				extraList.Add(extra);

				if (!countList.ContainsKey(extra.chapter))
				{
					countList[extra.chapter] = 0;
				}

				countList[extra.chapter]++;
			}
		}

		pageList.Clear();

		// SortedDictionary keys come out in ascending order. For example, unlocked chapters 3 and
		// 1 give pageList [0, 2].
		foreach (int chapter in countList.Keys)
		{
			pageList.Add(chapter - 1);
		}
	}
}
