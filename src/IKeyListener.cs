/*
 * A handler that Unity's event system can send arrow, center, cancel and flick input to.
 */
using UnityEngine;

internal interface IKeyListener : UnityEngine.EventSystems.IEventSystemHandler {
	void OnArrowKey(KeyInput.Direction dir);
	void OnCenterKey();
	void OnCancelKey();
	void OnFlick(KeyInput.Direction dir, int fingers);
}
