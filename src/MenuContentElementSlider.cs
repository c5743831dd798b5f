/*
 * Draws a horizontal slider for a value from 0 to 1 across local x 100 to 300, with a low caption
 * and a high caption at its ends. The value moves in steps of 1/split. It changes either by
 * clicking one of split + 1 hit areas or by the left and right keys, and each such change goes to
 * the callback. SetValue only moves the pointer and does not call the callback.
 */
using System;
using UnityEngine;

public class MenuContentElementSlider : MenuContentElementBase
{
	private float value;
	private SpriteBase bar;
	private SpriteBase pointer;

	public float Value { get { return value; } }

	public void SetValue(float value)
	{
		this.value = value;
		if( pointer != null ) {
			// Value 0 puts the pointer at x 100, 0.5 puts it at 200, and 1 puts it at 300, which
			// matches the bar centred at 200.
			pointer.transform.localPosition = new Vector3(100f + value * 200f, pointer.transform.localPosition.y, pointer.transform.localPosition.z);
		}
	}

	public void CreateSlider(int priority, Action<float> OnValueChange, string text_low, string text_high, int split)
	{
		if( bar == null ) {
			bar = Game.NewSprite(0, 0, "opt_bar_01", priority + 2);
			bar.transform.SetParent(transform);
			bar.transform.localPosition = new Vector3(200, 0, bar.transform.localPosition.z);
			spriteList.Add(bar);
		}

		float maxSize = 42f;
		TextMesh helpLow = Game.CreateText(72.5f, 1.0f, text_low, Color.white, TextAnchor.MiddleCenter, 56, priority + 2, transform);
		Bounds bounds = helpLow.GetComponent<Renderer>().bounds;
		float lowSize = bounds.size.x;
		// A caption wider than 42 units is scaled down evenly. For example, a width of 84 gives a
		// scale of 0.5.
		if( lowSize > maxSize ) {
			float scale = maxSize / lowSize;
			helpLow.transform.localScale = new Vector3(scale, scale, 1);
		}

		TextMesh helpHigh = Game.CreateText(327.5f, 1.0f, text_high, Color.white, TextAnchor.MiddleCenter, 56, priority + 2, transform);
		bounds = helpHigh.GetComponent<Renderer>().bounds;
		float highSize = bounds.size.x;
		if( highSize > maxSize ) {
			float scale = maxSize / highSize;
			helpHigh.transform.localScale = new Vector3(scale, scale, 1);
		}
		meshList.Add(helpLow);
		meshList.Add(helpHigh);

		if( pointer == null ) {
			pointer = Game.NewSprite(0, 0, "q01", priority + 3);
			pointer.transform.SetParent(transform);
			pointer.transform.localPosition = new Vector3(200, 0, pointer.transform.localPosition.z);
			spriteList.Add(pointer);
		}

		// Each of the split + 1 buttons is 200/split wide and centred on one step. With split 4,
		// they are 50 wide at x 100, 150, 200, 250 and 300.
		float slice = 200f / split;
		for( int i = 0; i <= split; i++ ) {
			float stepValue = 1f * i / split;
			float posX = 100f + stepValue * 200f;
			float posY = 0;
			Button button = Game.NewEmptyButton(0, 0, slice, 40, priority + 2);
			button.transform.SetParent(transform);
			button.transform.localPosition = new Vector3(posX, posY, button.transform.localPosition.z);
			button.OnPressed = () => {
				SelectThis();
				// Each button captures its own stepValue, so clicking sets the exact step.
				value = stepValue;
				OnValueChange(value);
				if( GameInitialize.DEFINITION.SE.submit_default >= 0 ) {
					SoundController.PlaySE_OneShot(GameInitialize.DEFINITION.SE.submit_default);
				}
			};
		}
		OnRight = (phase) => {
			if( phase == KeyInput.KeyPhase.Press ) {
				// Rounding first snaps a value lying between steps to the nearest step. For
				// example, with split 4, a value of 0.6 rounds to step 2 and then moves to 0.75.
				int step = Mathf.RoundToInt(value * split);
				value = 1f * (step + 1) / split;
				if( value > 1 ) { value = 1; }
				OnValueChange(value);
			}
		};
		OnLeft = (phase) => {
			if( phase == KeyInput.KeyPhase.Press ) {
				int step = Mathf.RoundToInt(value * split);
				value = 1f * (step - 1) / split;
				if( value < 0 ) { value = 0; }
				OnValueChange(value);
			}
		};
	}
}
