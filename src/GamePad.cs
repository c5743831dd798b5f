/*
 * Numbers each gamepad input from 1 to 24, with None as 0, grouped as d-pad, both sticks, face
 * buttons, triggers, stick presses, then Start and Select.
 */
using UnityEngine;

public enum GamePad
{
	None    = 0,

	// 十字キー
	UP      = 1,
	DOWN    = 2,
	LEFT    = 3,
	RIGHT   = 4,

	// 左スティック
	LS_UP   = 5,
	LS_DOWN = 6,
	LS_LEFT = 7,
	LS_RIGHT= 8,

	// 右スティック
	RS_UP   = 9,
	RS_DOWN = 10,
	RS_LEFT = 11,
	RS_RIGHT= 12,

	// ABXY
	A       = 13,
	B       = 14,
	X       = 15,
	Y       = 16,

	// LRトリガー
	L1      = 17,
	R1      = 18,
	L2      = 19,
	R2      = 20,

	// スティック押した時
	L3      = 21,
	R3      = 22,

	// Start/Selectボタン
	Start  = 23,
	Select = 24,
}
