/*
 * Tracks whether the latest input came from a gamepad: pad buttons 0–7 or axis input set the flag,
 * any other key press clears it, and otherwise it keeps its value.
 */
using UnityEngine;

/// <summary>
/// 最後の入力がゲームパッドからかどうかを判定する
/// </summary>
public static class CheckGamePadInput
{
	static bool isInputGamePad = false;

	public static bool IsInputGamePad {
		get {
			bool padButton = false;
			for (KeyCode k = KeyCode.Joystick1Button0; k <= KeyCode.Joystick1Button7; k++) {
				if (Input.GetKeyDown(k)) padButton = true;
			}
			if (padButton || MyAxisUpdate.IsAxisInput) {
				isInputGamePad = true;
			} else if (Input.anyKeyDown) {
				isInputGamePad = false;
			}
			return isInputGamePad;
		}
	}
}
