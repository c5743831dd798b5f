/*
 * Shows one entry from a string list at x 200 and steps through the list with the left and right
 * keys. At the ends it wraps around when loop is set, and stops otherwise. invert swaps the two
 * directions, and submit acts as a right press. Each press reports the new index to the callback.
 */
using System;
using UnityEngine;

public class MenuContentElementSelect : MenuContentElementBase
{
	private string[] ValueList = new string[0];
	private int value;
	public bool loop = true;
	public bool invert;

	private TextMesh ContentText = null;

	public void SetValue(int value)
	{
		this.value = value;
		if( ContentText != null ) {
			// An index at or past the end of the list shows empty text instead of throwing.
			if( value < ValueList.Length ) {
				ContentText.text = ValueList[value];
			} else {
				ContentText.text = "";
			}
		}
	}

	public void CreateSelect(int priority, string[] list, Action<int> OnValueChange)
	{
		if( ContentText == null ) {
			ContentText = Game.CreateText(200, 0, "", Color.white, TextAnchor.MiddleCenter, 56, priority + 2, transform);
			meshList.Add(ContentText);
		}
		ValueList = list;

		OnRight = (phase) => {
			if( phase == KeyInput.KeyPhase.Press ) {
				if( !invert ) {
					ValuePlus();
				} else {
					ValueMinus();
				}
				OnValueChange(value);
			}
		};
		OnLeft = (phase) => {
			if( phase == KeyInput.KeyPhase.Press ) {
				if( !invert ) {
					ValueMinus();
				} else {
					ValuePlus();
				}
				OnValueChange(value);
			}
		};
		OnSubmit = () => {
			OnRight(KeyInput.KeyPhase.Press);
		};
	}

	void ValuePlus()
	{
		value++;
		// For example, with three entries, value 2 moves to 0 when loop is set and stays at 2
		// otherwise.
		if( value >= ValueList.Length ) {
			if( loop ) {
				value = 0;
			} else {
				value = ValueList.Length - 1;
			}
		}
	}
	void ValueMinus()
	{
		value--;
		if( value < 0 ) {
			if( loop ) {
				value = ValueList.Length - 1;
			} else {
				value = 0;
			}
		}
	}
}
