/*
 * Draws one row of a music list, made of a sliced background button, a highlight sprite, an index
 * and a title, and fades all four together. SetAlpha stores a ceiling alpha that Update reapplies
 * every frame. While the row is selected, the alpha pulses below that ceiling. CreateElementMusic
 * must run before the first Update, since UpdateAlpha reads all four objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuContentElementMusic : MenuContentElementBase
{
	private Button button;
	private SpriteBase selected;
	private TextMesh indexText;
	private TextMesh musicTitleText;

	/// <summary>
	/// maxAlpha is the ceiling for the pulse. time_cycle stretches the period of the pulse, and
	/// alpha_reduction sets how far it dips below the ceiling.
	/// </summary>
	private float maxAlpha = 1.0f;
	private float time_cycle = 1.5f;
	private float alpha_reduction = 0.6f;

	public void CreateElementMusic(int index, string musicTitle, int priority)
	{
		button = Game.NewButtonSlice(0, 0, "selbg_off", false, priority, new Vector2(360, 50), new Vector4(40, 0, 40, 0));
		button.transform.SetParent(transform);
		button.transform.localPosition = new Vector3(0, 0, button.transform.localPosition.z);
		button.OnClicked = Submit;
		selected = Game.NewSpriteSlice(0f, 0f, "selbg_on", priority + 1, new Vector2(360, 50), new Vector4(40, 0, 40, 0));
		selected.transform.SetParent(transform);
		selected.transform.localPosition = new Vector3(0, 0, selected.transform.localPosition.z);

		// The highlight sprite goes under both Selected and Focused, so either status shows it.
		if( !statusObjects.ContainsKey(MenuElementStatus.Selected) ) {
			statusObjects.Add(MenuElementStatus.Selected, new System.Collections.Generic.List<GameObject>());
		}
		statusObjects[MenuElementStatus.Selected].Add(selected.gameObject);

		if( !statusObjects.ContainsKey(MenuElementStatus.Focused) ) {
			statusObjects.Add(MenuElementStatus.Focused, new System.Collections.Generic.List<GameObject>());
		}
		statusObjects[MenuElementStatus.Focused].Add(selected.gameObject);


		indexText = Game.CreateText(-155, 0, index.ToString(), Color.white, TextAnchor.MiddleLeft, 56, priority + 2, transform);
		musicTitleText = Game.CreateText(-115, 0, musicTitle, Color.white, TextAnchor.MiddleLeft, 56, priority + 2, transform);
	}

	public void SetAlpha(float alpha)
	{
		this.maxAlpha = alpha;
		UpdateAlpha();
	}

	void Update()
	{
		UpdateAlpha();
	}

	void UpdateAlpha()
	{
		float alpha = maxAlpha;

		// 動きを持たせる
		if( IsSelect ) {
			// PingPong runs from 0 up to alpha_reduction and back, so alpha swings between
			// maxAlpha and 0.4 × maxAlpha. With time_cycle 1.5, one full swing down and up takes
			// 1.8 seconds.
			alpha = maxAlpha * (1 - Mathf.PingPong(Time.time / time_cycle, alpha_reduction));
		}

		// Color is a struct, so each colour is copied, has its alpha changed and is then written
		// back.
		Color buttonColor = button.GetComponent<SpriteRenderer>().color;
		buttonColor.a = alpha;
		button.GetComponent<SpriteRenderer>().color = buttonColor;

		Color selectedColor = selected.GetComponent<SpriteRenderer>().color;
		selectedColor.a = alpha;
		selected.GetComponent<SpriteRenderer>().color = selectedColor;

		Color indexColor = indexText.color;
		indexColor.a = alpha;
		indexText.color = indexColor;

		Color titleColor = musicTitleText.color;
		titleColor.a = alpha;
		musicTitleText.color = titleColor;
	}
}
