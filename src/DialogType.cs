/*
 * Says how many buttons a dialog shows: two, one or none.
 */
using UnityEngine;

public enum DialogType{
	TwoButtons,
	OneButton,
	NoButton,
}
