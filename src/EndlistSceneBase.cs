/*
 * Builds a paged grid of end-list entries whose layout, images and data file come from a
 * definition that each subclass supplies. SceneStart reads the CSV into EndList, works out the
 * page count, adds the optional page arrows, and opens the page that holds LastIndex. SetPage
 * rebuilds the buttons for one page, and PageUp and PageDown wrap around and call it again.
 * Clicking an unlocked entry records its id in the static LastIndex and runs OnClick, which either
 * jumps into MainScene or plays a voice.
 */
using static Localize;
using System;
using System.Collections.Generic;
using UnityEngine;

///<summary>
///エンドリスト画面の基底処理
///</summary>
public abstract class EndlistSceneBase : SceneBase
{
	/// <summary>【抽象プロパティ】背景・定義ファイル名</summary>
	protected abstract string def { get; }

	/// <summary>【抽象プロパティ】背景・定義値保持用</summary>
	protected abstract DefinitionBase_ENDLIST DEFINITION_ENDLIST { get; }

	/// <summary>【プロパティ】背景画像名</summary>
	string background{ get{ return DEFINITION_ENDLIST.background; } }

	/// <summary>【プロパティ】ヘッダー画像名</summary>
	string header{ get{ return DEFINITION_ENDLIST.header; } }


	/// <summary>【プロパティ】X座標位置 (戻る)</summary>
	int back_posX{ get{ return DEFINITION_ENDLIST.back_posX; } }


	/// <summary>【プロパティ】Y座標位置 (戻る)</summary>
	int back_posY{ get{ return DEFINITION_ENDLIST.back_posY; } }


	/// <summary>【プロパティ】開始 X座標位置 (リスト)</summary>
	int startX{ get{ return DEFINITION_ENDLIST.list_startX; } }


	/// <summary>【プロパティ】開始 Y座標位置 (リスト)</summary>
	int startY{ get{ return DEFINITION_ENDLIST.list_startY; } }


	/// <summary>【プロパティ】X方向の数 (リスト)</summary>
	int lengthX{ get{ return DEFINITION_ENDLIST.list_lengthX; } }


	/// <summary>【プロパティ】Y方向の数 (リスト)</summary>
	int lengthY{ get{ return DEFINITION_ENDLIST.list_lengthY; } }


	/// <summary>【プロパティ】X方向の加算値 (リスト)</summary>
	int plusX{ get{ return DEFINITION_ENDLIST.list_plusX; } }


	/// <summary>【プロパティ】Y方向の加算値 (リスト)</summary>
	int plusY{ get{ return DEFINITION_ENDLIST.list_plusY; } }


	/// <summary>【プロパティ】ページ切り替えボタンを表示するか</summary>
	bool ui_page_on{ get{ return DEFINITION_ENDLIST.ui_page; } }


	/// <summary>【プロパティ】ページ ＜ X座標位置</summary>
	int arrowL_posX{ get{ return DEFINITION_ENDLIST.arrowL_posX; } }


	/// <summary>【プロパティ】ページ ＜ Y座標位置</summary>
	int arrowL_posY{ get{ return DEFINITION_ENDLIST.arrowL_posY; } }


	/// <summary>【プロパティ】ページ ＞ X座標位置</summary>
	int arrowR_posX{ get{ return DEFINITION_ENDLIST.arrowR_posX; } }


	/// <summary>【プロパティ】ページ ＞ Y座標位置</summary>
	int arrowR_posY{ get{ return DEFINITION_ENDLIST.arrowR_posY; } }


	/// <summary>【プロパティ】フレーム表示のオンオフ</summary>
	bool content_frame{ get{ return DEFINITION_ENDLIST.content_frame; } }


	/// <summary>【プロパティ】枠1のobj</summary>
	string etc_visual01{ get{ return DEFINITION_ENDLIST.etc_visual01; } }


	/// <summary>【プロパティ】枠2のobj</summary>
	string etc_visual02{ get{ return DEFINITION_ENDLIST.etc_visual02; } }


	/// <summary>【プロパティ】枠3のobj</summary>
	string etc_visual03{ get{ return DEFINITION_ENDLIST.etc_visual03; } }


	/// <summary>【抽象プロパティ】BGM番号</summary>
	protected abstract int bgmNum{ get; }

	/// <summary>【仮想プロパティ】アイテムを取った時の説明訴求・フラグ</summary>
	protected virtual int info_flag{ get{ return -1; } }

	/// <summary>【仮想プロパティ】アイテムを取った時の説明訴求・テキスト</summary>
	protected virtual string info_text{ get{ return ""; } }

	/// <summary>【抽象プロパティ】MainScene開始時のタイプ</summary>
	protected abstract MainSceneType sceneType{ get; }

	/// <summary>開始時処理</summary>
	protected override void SceneStart()
	{
		base.SceneStart();

		// BGM and the default save slot are set up only when MainScene is not loaded underneath
		// this scene.
		if (!Game.IsSceneLoaded("MainScene"))
		{
			SaveData.DefSlot(false);

			SoundController.PlayBGM(bgmNum, 1f);
		}

		key.CreateCursor(1000);

		Game.NewSprite(0, 0, background, 0);

		CreateImage(etc_visual01, 10);
		CreateImage(etc_visual02, 10);
		CreateImage(etc_visual03, 10);

		Button backButton = Game.BackButton(back_posX, back_posY, 100);
		backButton.OnClicked = () =>
		{
			Game.ReturnScene(GameInitialize.EXTRA_SCENE_NAME);
		};

		key.ShortcutCancel = backButton;

		if (!String.IsNullOrEmpty(header))
		{
			Game.NewSprite(30, 10, header, 50);
		}

		// Column layout per line: 0 index, 1 unlock flag, 2-4 on/off/locked images, 5 read flag,
		// 6-7 read on/off images, 8 type, 9 onward params. The code indexes up to column 8
		// directly, so each line needs at least nine columns.
		var lines = Script.LoadTextAndSplit("def/" + def);
		foreach (var str in lines)
		{
			var prm = Script.SplitCSV(str);
			var endList = new EndListData();
			Int32 index, flag;

			// Lines whose index or flag is not an integer are skipped, and for a repeated index
			// only the first line is kept.
			if (
				Int32.TryParse(prm[0], out index) &&
				Int32.TryParse(prm[1], out flag) &&
				!EndList.ContainsKey(index)
			)
			{
				endList.flag = flag;
				endList.onImage = "ui_endlist/" + prm[2];
				endList.offImage = "ui_endlist/" + prm[3];
				endList.noImage = "ui_endlist/" + prm[4];

				Int32 readFlag;

				// The read-state flag and images are set only when column 5 parses as an integer.
				if (Int32.TryParse(prm[5], out readFlag))
				{
					endList.flag_read = readFlag;
					endList.onImage_read = "ui_endlist/" + prm[6];
					endList.offImage_read = "ui_endlist/" + prm[7];
				}

				string type = prm[8];

				switch (type)
				{
					case "JUMP":
						endList.type = EndListType.JUMP;
						break;
					case "VOICE":
						endList.type = EndListType.VOICE;
						break;
					case "VOICE_RANDOM":
						endList.type = EndListType.VOICE_RANDOM;
						break;
					default:
						endList.type = EndListType.NONE;
						break;
				}

				endList.param = new List<string>();

				// Every column after the type is kept in order: JUMP reads two of them, and the
				// voice types pick one of them per click.
				for (int i = 9; i < prm.Length; i++)
				{
					endList.param.Add(prm[i]);
				}

				EndList.Add(index, endList);
			}
		}

		// Ceiling division over entries per page. For example, 13 entries on a 4x3 grid gives
		// 13/12 = 1 plus 1 for the remainder, so 2 pages.
		page_max = EndList.Count / (lengthY * lengthX);

		if (EndList.Count % (lengthY * lengthX) > 0)
		{
			page_max++;
		}

		if (ui_page_on)
		{
			int depth = 20;

			// ﾍﾟｰｼﾞ切り替え用の矢印を表示する.
			{
				// 左矢印
				Button leftArrow = Game.NewButton(arrowL_posX, arrowL_posY, "bs01_l_off", false, depth);
				leftArrow.transform.SetParent(transform);
				leftArrow.SetPressedImage("bs01_l_on");
				leftArrow.OnClicked = PageDown;
				Game.keyAssignSprite(leftArrow.gameObject, "", "bs01_l_off_sub", KeyAssignType.Swap, depth + 1).SetBasePosition(-0.15f, 0.2f);
				// 右矢印
				Button rightArrow = Game.NewButton(arrowR_posX, arrowR_posY, "bs01_r_off", false, depth);
				rightArrow.transform.SetParent(transform);
				rightArrow.SetPressedImage("bs01_r_on");
				rightArrow.OnClicked = PageUp;
				Game.keyAssignSprite(rightArrow.gameObject, "", "bs01_r_off_sub", KeyAssignType.Swap, depth + 1).SetBasePosition(0.15f, 0.2f);

				key.ShortcutL1 = leftArrow;
				key.ShortcutR1 = rightArrow;

				// The page counter text is centred halfway between the two arrows.
				float posX = (leftArrow.transform.localPosition.x + rightArrow.transform.localPosition.x) / 2;
				float posY = (leftArrow.transform.localPosition.y + rightArrow.transform.localPosition.y) / 2;
				pageText = Game.CreateText(posX, posY, "1/1", Color.white, TextAnchor.MiddleCenter, 56, depth + 3, transform);
			}
		}

		page = 0;

		// The page opened is the one containing the last clicked id. With 12 slots per page,
		// LastIndex 13 gives (13-1)/12 = page 1; LastIndex 0 keeps page 0.
		if (LastIndex > 0)
		{
			page = (LastIndex - 1) / (lengthY * lengthX);
		}

		SetPage(page);

		// The info dialog appears only when a subclass supplies a non-negative flag and that
		// global flag is not yet set.
		if (info_flag >= 0)
		{
			if (!SaveData.GetFlag(FlagType.Global, info_flag))
			{
				InfoDialog();
			}
		}
	}

	/// <summary>ページ数を増やす</summary>
	private void PageUp()
	{
		// Wraps to page 0 after the last page.
		page++;

		if (page >= page_max)
		{
			page = 0;
		}

		SetPage(page);
	}

	/// <summary>ページ数を減らす</summary>
	private void PageDown()
	{
		// Wraps to the last page before page 0.
		page--;

		if (page < 0)
		{
			page = page_max - 1;
		}

		SetPage(page);
	}

	/// <summary>ページ情報を表示する</summary>
	private void SetPage(int page)
	{
		// Old buttons and cursor registration are dropped first, so each page starts empty.
		DeleteButtons();

		Button first = null;

		key.ClearCursor();

		for (int y = 0; y < lengthY; y++)
		{
			for (int x = 0; x < lengthX; x++)
			{
				// index is the slot on this page, and id is the 1-based EndList key. For example,
				// with 4 columns and 3 rows, page 1, x=2 and y=1 give index 6 and id 6+12+1 = 19.
				int index = x + y * lengthX;
				int id = index + page * (lengthY * lengthX) + 1; // 1オリジン.

				float posX = startX + plusX * x;
				float posY = startY + plusY * y;

				if (EndList.ContainsKey(id))
				{
					var data = EndList[id];

					bool unlocked = false;
					string offImage = "";
					string onImage = "";
					string noImage = "";

					// An entry is unlocked by its flag. Once its read flag is also set, the read
					// images replace the normal ones.
					if (SaveData.GetFlag(FlagType.Global, data.flag))
					{
						unlocked = true;

						if (SaveData.GetFlag(FlagType.Global, data.flag_read))
						{
							offImage = data.offImage_read;
							onImage = data.onImage_read;
						}
						else
						{
							offImage = data.offImage;
							onImage = data.onImage;
						}
					}
					else
					{
						noImage = data.noImage;
					}

					Button button;

					if (unlocked)
					{
						button = Game.NewButton(posX, posY, offImage, false, 21);
						button.SetPressedImage(onImage);

						// Each button gets its own counter, which lives only until the page is
						// rebuilt. It drives the cycling in the VOICE case.
						int ClickCount = 0;
						button.OnClicked = () =>
						{
							LastIndex = id;
							OnClick(data, ClickCount++);
						};

						// Layering: the off image at depth 20 sits under the button at 21, and the
						// on image at 22 is shown while selected. The frame, if any, goes at 23.
						Game.NewSprite(posX, posY, offImage, 20).transform.SetParent(button.transform);

						var onSprite = Game.NewSprite(posX, posY, onImage, 22);

						button.SetSelectedObject(onSprite.gameObject);

						ButtonList.Add(index, button);

						// The cursor starts on the first unlocked entry, unless the last clicked
						// entry is on this page; that entry then wins.
						if (first == null || (id == LastIndex))
						{
							first = button;
						}
					}
					else
					{
						// Locked entries stay in ButtonList but are disabled, so the auto order
						// and the arrow-key links below skip them.
						button = Game.NewButton(posX, posY, noImage, false, 21);
						button.Enabled = false;

						Game.NewSprite(posX, posY, noImage, 20).transform.SetParent(button.transform);

						ButtonList.Add(index, button);
					}

					if (content_frame)
					{
						var frameSprite = Game.NewSpriteSlice(0, 0, "c10_b", 23, new Vector2(button.Size.x, button.Size.y));
						frameSprite.transform.SetParent(button.transform);
						frameSprite.transform.localPosition = new Vector3(0, 0, frameSprite.transform.localPosition.z);
					}
				}
			}
		}

		// ソートを登録し直し.
		KeyInput.SetAutoOrder(new List<Button>(ButtonList.Values).FindAll(
			(Button button) =>
			{
				return button.Enabled;
			}
		).ToArray());

		// 十字キー設定.
		foreach (int slot in ButtonList.Keys)
		{
			if (ButtonList[slot].Enabled)
			{
				int ix = slot % lengthX;
				int iy = slot / lengthX;

				for (int x = (ix - 1); x >= 0; x--)
				{
					int prevKey = x + iy * lengthX;

					if (ButtonList.ContainsKey(prevKey))
					{
						Button button = ButtonList[prevKey];
						if (button.Enabled)
						{
							button.Right = ButtonList[slot].gameObject;
							ButtonList[slot].Left = button.gameObject;
							break;
						}
					}
				}

				for (int y = (iy - 1); y >= 0; y--)
				{
					int prevKey = ix + y * lengthX;

					if (ButtonList.ContainsKey(prevKey))
					{
						Button button = ButtonList[prevKey];
						if (button.Enabled)
						{
							button.Down = ButtonList[slot].gameObject;
							ButtonList[slot].Up = button.gameObject;
							break;
						}
					}

				}
			}
		}

		if (first != null)
		{
			key.FirstTarget = first.gameObject;

			key.SetCursor(key.FirstTarget, false, false);
		}

		// ページ表示を更新する.
		if (pageText != null)
		{
			// Shown 1-based, for example "2/3" on the second of three pages.
			pageText.text = (this.page + 1).ToString() + "/" + page_max.ToString();
		}

		// Frees images that the previous page's destroyed buttons were holding.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>クリック時処理</summary>
	private void OnClick(EndListData endListData, int ClickCount)
	{
		switch (endListData.type)
		{
			case EndListType.JUMP:
				MainScene.StartMain(endListData.param[0], endListData.param[1], false, true, sceneType);
				break;
			case EndListType.VOICE:
				// Cycles through the params in click order. For example, with two params, clicks
				// 0, 1 and 2 play params 0, 1 and 0.
				int voiceIndex = ClickCount % endListData.param.Count;
				SoundController.PlayVoice(endListData.param[voiceIndex]);
				break;
			case EndListType.VOICE_RANDOM:
				// The int overload of Range excludes the upper bound, so any param index can be
				// picked.
				int voiceRandomIndex = UnityEngine.Random.Range(0, endListData.param.Count);
				SoundController.PlayVoice(endListData.param[voiceRandomIndex]);
				break;
		}

	}

	/// <summary>ボタンを全て削除する</summary>
	private void DeleteButtons()
	{
		// The keys are copied first because removing from a Dictionary while enumerating its own
		// Keys throws.
		foreach (int slot in new List<int>(ButtonList.Keys))
		{
			// The null check also covers buttons whose objects Unity has already destroyed, since
			// those compare equal to null.
			if (ButtonList[slot] != null)
			{
				UnityEngine.Object.Destroy(ButtonList[slot].gameObject);
			}

			ButtonList.Remove(slot);
		}
	}

	/// <summary>情報訴求用ダイアログを再生する</summary>
	private void InfoDialog()
	{
		// With empty info_text nothing is shown. Otherwise key input is disabled while the dialog
		// is open and restored to its earlier state when the dialog is removed.
		if (!String.IsNullOrEmpty(info_text))
		{
			var prevKeyInput = key.Enabled;
			key.Enabled = false;

			var dialog = Dialog.NewDialog(info_text, StringData.DIALOG_BUTTON_OK, 24, BoxSize.Auto, DialogType.OneButton);
			dialog.OnYes = () => { };
			dialog.OnRemove = () =>
			{
				key.Enabled = prevKeyInput;
			};
		}
	}

	TextMesh pageText;
	int page;
	int page_max;

	/// <summary>
	/// Static, so the last clicked id outlives this scene instance and picks the starting page and
	/// cursor on the next visit.
	/// </summary>
	public static int LastIndex;

	/// <summary>
	/// Keyed by the CSV index, which is also the 1-based id that SetPage computes for each slot.
	/// </summary>
	Dictionary<int, EndListData> EndList = new Dictionary<int, EndListData>();
	/// <summary>
	/// Keyed by the slot index on the current page and cleared on every page change.
	/// </summary>
	Dictionary<int, Button> ButtonList = new Dictionary<int, Button>();

}
