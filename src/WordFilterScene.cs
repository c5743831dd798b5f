/*
 * Shows the list of condition words for one filter slot as an overlay and writes the chosen word
 * back into the option scene's CurrentFilter entry for that slot. The opening scene calls
 * SetWordScene after the scene change, so the build coroutine first waits for those references.
 * Choosing "no filter" stores an empty string, and picking a word stores that word; either choice
 * then closes the overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class WordFilterScene : SceneBase
{
	private Scroll scroll;
	
	private WordScene wordScene;
	private WordOptionScene wordOptionScene;
	/// <summary>
	/// Filter slot to edit. It indexes both FilterList and the option scene's CurrentFilter.
	/// </summary>
	private int index;
	public void SetWordScene(WordScene w, WordOptionScene wo, int filterIndex)
	{
		wordScene = w;
		wordOptionScene = wo;
		index = filterIndex;
	}

	private IEnumerator WordFitlerStart()
	{
		// The references arrive through SetWordScene after the scene has started, so no buttons
		// are built until both are set.
		yield return new WaitWhile(()=>{return wordScene == null;});
		yield return new WaitWhile(()=>{return wordOptionScene == null;});
		
		scroll = gameObject.AddComponent<Scroll>();
		
		Button back = Game.BackButton(20, 10);
		back.OnClicked = ()=>
			{Game.ReturnScene();
		};
		
		SpriteBase bg = Game.NewSprite(0, 0, "black", 0, false);
		bg.Scale(new Vector2(80, 45));
		bg.gameObject.SetAlpha(0.5f);
		
		Game.NewSprite(295, 0, "as_back_02", 1);
		
		List<Button> btns = new List<Button>();
		
		// The no-filter button always exists, so btns[0] below is never missing.
		Button btn = Game.NewButton(348, 20, "ch_b_off", false, 2, Localize.StringData.WORD_NO_FILTER, true);
		btn.OnClicked = ()=>
		{
			wordOptionScene.CurrentFilter[index] = "";
			Game.ReturnScene();
		};
		scroll.Add(btn);
		btns.Add(btn);
		
		WordScene.Filter filter = wordScene.FilterList[index];
		
		int shown = 0;
		for(int i = 0; i < filter.condition.Count; i++)
		{
			// The word is copied into a local on each pass, so each click handler keeps its own
			// word.
			string word = filter.condition[i];
			// Words whose ConditionList value is 0 get no button and are not counted in shown.
			if(wordScene.ConditionList[word] != 0)
			{
				// The no-filter button sits at y=20, so listed words start at y=100 (shown=0) and
				// step down by 80, for example y=260 for the third shown word.
				btn = Game.NewButton(348, 20+80*shown+80, "ch_b_off", false, 2, word, true);
				btn.OnClicked = ()=>
				{
					wordOptionScene.CurrentFilter[index] = word;
					Game.ReturnScene();
				};
				scroll.Add(btn);
				btns.Add(btn);
				shown++;
			}
		}
		
		scroll.SetAutoBounds(new Rect(295, 0, 676, 680));
		
		key.ShortcutCancel = back;
		KeyInput.SetAutoOrder(btns.ToArray(), 1, 1);
		key.FirstTarget = btns[0].gameObject;
		// Scrolls the list so the newly selected button stays in view.
		key.OnArrowKeyPress = (KeyInput.Direction dir)=>
		{
			scroll.CenterToObject(key.target.GetComponent<SpriteBase>());
			key.SetCursor(key.target, true);
		};
	}
	
	protected override void SceneStart()
	{
		StartCoroutine(WordFitlerStart());
	}

	private void Update()
	{
		
	}
}
