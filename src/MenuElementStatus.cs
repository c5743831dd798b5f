/*
 * The state of one menu element: none, focused or selected.
 */
using UnityEngine;

public enum MenuElementStatus {
	None, Focused, Selected
}
