/*
 * Hides the system cursor while any non-mouse key is held and shows it again on a mouse button
 * press or any pointer movement. Movement is measured against the position saved in LateUpdate, so
 * each frame compares against the previous frame's pointer.
 */
using UnityEngine;

public class MouseCursorController : MonoBehaviour {
    void Update() {
        // Key input wins: while a key is held, mouse activity in the same frame does not bring the
        // cursor back.
        if (IsInputEnyKey()) {
            if (Cursor.visible) {
                Cursor.visible = false;
            }
        } else {
            if (IsInputMouse()) {
                if (!Cursor.visible) {
                    Cursor.visible = true;
                }
            }
        }

    }
    private void LateUpdate() {
        mousePosition_old = Input.mousePosition;
    }
    bool IsInputEnyKey() {
        foreach (KeyCode code in System.Enum.GetValues(typeof(KeyCode))) {
            // The Mouse0 to Mouse6 codes are skipped so mouse buttons never count as key input.
            if (code < KeyCode.Mouse0 || KeyCode.Mouse6 < code) {
                if (Input.GetKey(code)) {
                    return true;
                }
            }
        }
        return false;
    }
    bool IsInputMouse() {
        for (int button = (int)KeyCode.Mouse0; button <= (int)KeyCode.Mouse6; button++) {
            if (Input.GetKey((KeyCode)button)) {
                return true;
            }
        }
        Vector3 distance = Input.mousePosition - mousePosition_old;
        if (distance.magnitude > 0f) {
            return true;
        }
        return false;
    }
    Vector3 mousePosition_old = Vector2.zero;
}
