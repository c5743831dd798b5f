/*
 * Shows one on/off option as text at x 200. Submit, or a press of either left or right, flips the
 * value and reports it to the callback.
 */
using System;
using UnityEngine;

public class MenuContentElementONOFF : MenuContentElementBase
{
	private bool value;
	private string textON = "";
	private string textOFF = "";

	private TextMesh ContentText = null;

	public void SetValue(bool value)
	{
		this.value = value;
		// Before CreateONOFF runs there is no text object, so the value is stored but not shown.
		if( ContentText != null ) {
			ContentText.text = (value ? textON : textOFF);
		}
	}

	public void CreateONOFF(int priority, string text_on, string text_off, Action<bool> OnValueChange)
	{
		// Reusing the existing text on a repeat call keeps meshList free of a duplicate.
		if( ContentText == null ) {
			ContentText = Game.CreateText(200, 0, "", Color.white, TextAnchor.MiddleCenter, 56, priority + 2, transform);
			meshList.Add(ContentText);
		}
		textON = text_on;
		textOFF = text_off;

		OnSubmit = () => {
			value = !value;
			OnValueChange(value);
		};
		OnRight = (phase) => {
			if( phase == KeyInput.KeyPhase.Press ) {
				OnSubmit();
			}
		};
		OnLeft = (phase) => {
			if( phase == KeyInput.KeyPhase.Press ) {
				OnSubmit();
			}
		};
	}
}
