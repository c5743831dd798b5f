using UnityEngine;
using DG.Tweening;

/// <summary>
/// Focus and selection are separate states.
/// </summary>
public enum MenuElementStatus {
	None, Focused, Selected
}
