using UnityEngine;

/// <summary>
/// Comments list the default input for each action.
/// </summary>
public enum KeyAssign {
	Submit,	// 左クリック・Enter
	Cancel,	// 右クリック・Escape
	Option, // Xボタン
	Menu,	// Yボタン
	R1,		// Rボタン
	DoubleR1,	// Rボタン連打
	L1,		// Lボタン
}

public enum KeyAssignType {
	Left,
	Right,
	Overlap,	// 重複
	Swap,	// 入れ替え
}
