/*
 * Edits the word list's sort order, sort direction and up to six filter slots as local copies, and
 * only writes them to the word scene and the common save data when OK is pressed. Back leaves
 * without applying anything. Each filter slot opens the filter scene as an overlay, which writes
 * its choice straight into this scene's CurrentFilter. Refresh repaints every button from this
 * local state, and runs again when the overlay closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class WordOptionScene : SceneBase
{
	private Button up;
	private Button down;
	private Button sortButtonS0;
	private Button sortButtonS1;
	private Button[] filterButton;
	private GameObject[] filterText;
	
	private WordScene wordScene;
	private WordScene.SortOrder order;
	private bool IsAscent;
	
	/// <summary>
	/// null marks a slot with no button. "" means no filter, and any other value is the chosen
	/// condition word.
	/// </summary>
	public string[] CurrentFilter = new string[6];
	
	public void SetWordScene(WordScene s)
	{
		wordScene = s;
	}

	protected override void SceneStart()
	{
		StartCoroutine(WordOptionStart());
	}
	
	private IEnumerator WordOptionStart()
	{
		yield return new WaitWhile(()=>{return wordScene == null;});
		
		order = wordScene.Order;
		IsAscent = wordScene.IsAscent;
		
		// Copies each entry so that edits stay local until OK. Entries that are null stay null,
		// which hides their slot.
		for(int i = 0; i < CurrentFilter.Length; i++)
		{
			if(wordScene.CurrentFilter[i] != null)
			{
				CurrentFilter[i] = wordScene.CurrentFilter[i];
			}else
			{
				CurrentFilter[i] = null;
			}
		}
		
		List<Button> btns = new List<Button>();
		filterButton = new Button[6];
		filterText = new GameObject[6];
		
		Button back = Game.BackButton(20, 10);
		back.OnClicked = ()=>
			{Game.ReturnScene();
		};
		
		Button ok = Game.NewButton(260, 10, "b33_off", true, 30);
		ok.SetPressedImage("b33_on");
		ok.OnClicked = ()=>
		{
			wordScene.Order = order;
			wordScene.IsAscent = IsAscent;
			// Hands over this array itself, so the word scene and this scene share it afterwards.
			wordScene.CurrentFilter = CurrentFilter;
			// Stores the order as 0, 1 or 2. Any other SortOrder value leaves the saved order
			// unchanged.
			if(order == WordScene.SortOrder.S0)
			{
				SaveData.Common.order = 0;
			}else if(order == WordScene.SortOrder.S1)
			{
				SaveData.Common.order = 1;
			}else if(order == WordScene.SortOrder.S2)
			{
				SaveData.Common.order = 2;
			}
			
			SaveData.Common.IsAscent = IsAscent;
			SaveData.SaveCommon();
			
			// A single non-empty slot is enough to switch the word scene into Filter mode.
			bool isFilter = false;
			
			foreach(string val in wordScene.CurrentFilter)
			{
				if(!string.IsNullOrEmpty(val))
				{
					isFilter = true;
				}
			}
			
			if(isFilter)
			{
				wordScene.SetFilterMode(WordScene.FilterMode.Filter);
			}else
			{
				wordScene.SetFilterMode(WordScene.FilterMode.None);
			}
			
			Game.ReturnScene();
		};
		
		SpriteBase bg = Game.NewSprite(0, 0, "black", 0, false);
		bg.Scale(new Vector2(80, 45));
		bg.gameObject.SetAlpha(0.5f);
		
		Game.NewSprite(40, 130, "as_back_01", 1);
		
		Game.NewSprite(303, 160, "as_l00", 2);
		
		sortButtonS0 = Game.NewButton(90, 200, "as_b00_off", false, 2);
		sortButtonS0.OnClicked = ()=>
		{
			order = WordScene.SortOrder.S0;
			Refresh();
		};
		btns.Add(sortButtonS0);
		
		sortButtonS1 = Game.NewButton(390, 200, "as_b02_off", false, 2);
		sortButtonS1.OnClicked = ()=>
		{
			order = WordScene.SortOrder.S1;
			Refresh();
		};
		btns.Add(sortButtonS1);
		
		Game.NewSprite(990, 160, "as_l01", 2);
		
		up = Game.NewButton(1010, 200, "as_ar_u_off", false, 2);
		up.OnClicked = ()=>
		{
			IsAscent = true;
			Refresh();
		};
		btns.Add(up);
		
		down = Game.NewButton(1100, 200, "as_ar_d_off", false, 2);
		down.OnClicked = ()=>
		{
			IsAscent = false;
			Refresh();
		};
		btns.Add(down);
		
		Game.NewSprite(540, 300, "as_l02", 3);
		
		for(int i = 0; i < 6; i++)
		{
			// A per-iteration copy of i, so each click handler keeps its own slot.
			int index = i;
			if(CurrentFilter[i] != null)
			{
				// Slots form a grid of three columns. For example, slot 4 lands at x=100+360*1=460
				// and y=340+120*1=460.
				int x = 100+360*(i%3);
				int y = 340+120*(i/3);
				
				if(CurrentFilter[i].Length > 0)
				{
					filterButton[i] = Game.NewButton(x, y, "as_b04_on", false, 3);
				}else
				{
					filterButton[i] = Game.NewButton(x, y, "as_b04_off", false, 3);
				}
				
				Game.NewText(x, y, 4, wordScene.FilterList[i].name, 10,
					new Rect(x+30, y+30, 150, 10), Color.black, Game.TextAlign.Left);
				
				filterButton[i].OnClicked = ()=>
				{
					Game.ChangeScene("WordFilterScene", Game.SceneMode.Overlay);
					// Deferred until after the scene change so the new scene's object can be
					// found. The filter scene waits until this call has supplied its references.
					AddSceneChangeTask(()=>
						{
						GameObject.Find("WordFilterScene").GetComponent<WordFilterScene>().SetWordScene(wordScene, this, index);
					});
				};
				btns.Add(filterButton[i]);
			}
		}
		
		Button resetf = Game.NewButton(525, 590, "as_b03_off", false, 3);
		resetf.SetPressedImage("as_b03_on", false);
		resetf.OnClicked = ()=>
		{
			// Clears only slots that have buttons. null slots stay null, so they remain hidden.
			for(int i = 0; i < 6; i++)
			{
				if(CurrentFilter[i] != null)
				{
					CurrentFilter[i] = "";
				}
			}
			Refresh();
		};
		
		// Must run after the sort, arrow and filter buttons exist, because Refresh reads all of
		// them.
		Refresh();
		btns.Add(resetf);
		
		// Keyboard navigation follows the order buttons were added to btns.
		KeyInput.SetAutoOrder(btns.ToArray(), 1, 2);
		key.FirstTarget = btns[0].gameObject;
		key.ShortcutCancel = back;
		key.ShortcutOption = ok;
	}
	
	private void Refresh()
	{
		if(IsAscent)
		{
			up.SetImage("as_ar_u_on");
			down.SetImage("as_ar_d_gray");
		}else
		{
			up.SetImage("as_ar_u_gray");
			down.SetImage("as_ar_d_on");
		}
		
		// With S2, both sort buttons are shown grayed.
		if(order == WordScene.SortOrder.S0)
		{
			sortButtonS0.SetImage("as_b00_on");
			sortButtonS1.SetImage("as_b02_gray");
		}else if(order == WordScene.SortOrder.S1)
		{
			sortButtonS0.SetImage("as_b00_gray");
			sortButtonS1.SetImage("as_b02_on");
		}else if(order == WordScene.SortOrder.S2)
		{
			sortButtonS0.SetImage("as_b00_gray");
			sortButtonS1.SetImage("as_b02_gray");
		}
		
		for(int i = 0; i < 6; i++)
		{
			if(filterButton[i] != null)
			{
				string str = Localize.StringData.WORD_NO_FILTER;
				Color c = Color.black;
				
				// Safe to read Length here, because a button exists only for a non-null slot, and
				// every writer stores either "" or a word.
				if(CurrentFilter[i].Length > 0)
				{
					str = CurrentFilter[i];
					filterButton[i].SetImage("as_b04_on");
					c = Color.white;
				}else
				{
					filterButton[i].SetImage("as_b04_off");
				}
				filterButton[i].SetText(str, 24, c);
			}
		}
	}
	
	public override void SceneActivate()
	{
		base.SceneActivate();
		// up is null until the start coroutine has built the buttons. Otherwise this repaints the
		// slot the filter overlay just changed.
		if(up != null)
		{
			Refresh();
		}
	}
}
