/*
 * Lays out a guide object beside, over or in place of a target sprite according to assignType, and
 * shows either its gamepad or its keyboard sprite to match the current input device. Nothing
 * happens until SetKeyAssignSprite supplies the parent, because every path checks it for null.
 * Update re-runs KeyAssignUpdate when the parent's active state disagrees with
 * SaveData.Common.KeyAssign or the device has changed. SetTexture and SetBasePosition re-run it
 * after changing what it measures.
 */
using UnityEngine;

public class KeyAssignScript : MonoBehaviour {
	public Vector2 basePosition = Vector2.zero;
	public Vector3 shift = Vector3.zero;
	private GameObject keyAssignParent;
	private SpriteBase keyAssignSprite_GamePad;
	private SpriteBase keyAssignSprite_Keyboard;
	public SpriteBase targetSprite;
	public KeyAssignType assignType;

	private bool IsGamepad { get { return CheckGamePadInput.IsInputGamePad; } }
	/// <summary>
	/// Starts false, so the first frame with gamepad input also triggers a layout pass.
	/// </summary>
	private bool wasGamepad;

	private void Update() {
		// 表示状態が設定と食い違っていれば同期する。
		if (this.keyAssignParent != null && (this.keyAssignParent.activeSelf != SaveData.Common.KeyAssign || this.wasGamepad != this.IsGamepad)) {
			// The layout is recomputed only when the active state differs from the setting or the
			// device changed, since the guide's width depends on it. That avoids repositioning on
			// every frame.
			this.wasGamepad = this.IsGamepad;
			this.KeyAssignUpdate();
		}

		// The device sprites are toggled every frame, whether or not a layout pass ran.
		if (this.keyAssignSprite_GamePad != null) this.keyAssignSprite_GamePad.gameObject.SetActive(this.IsGamepad);
		if (this.keyAssignSprite_Keyboard != null) this.keyAssignSprite_Keyboard.gameObject.SetActive(!this.IsGamepad);
	}

	public void KeyAssignUpdate() {
		if (this.keyAssignParent != null) {
			// キーアサイン画面のソフト的な設定と画面の状態の同期
			this.keyAssignParent.SetActive(SaveData.Common.KeyAssign);

			if (this.assignType == KeyAssignType.Swap && this.targetSprite != null) {
				// In Swap mode the target is hidden while the guide is shown, and the other way
				// round, so only one of them occupies the base position.
				this.targetSprite.gameObject.SetActive(!this.keyAssignParent.activeSelf);
			}

			// アクティブの場合
			if (this.keyAssignParent.activeSelf) {
				// Falls back to the gamepad sprite when no keyboard sprite was given; this
				// sprite's width sets the target's offset below.
				SpriteRenderer guideRenderer = (this.IsGamepad || this.keyAssignSprite_Keyboard == null ? this.keyAssignSprite_GamePad : this.keyAssignSprite_Keyboard).GetComponent<SpriteRenderer>();

				if (this.targetSprite != null && this.targetSprite.gameObject.activeSelf) {
					switch (this.assignType) {
					case KeyAssignType.Left:
						// 画面左へ
						this.keyAssignParent.transform.localPosition = new Vector3(this.basePosition.x - this.targetSprite.GetComponent<SpriteRenderer>().sprite.bounds.size.x / 2f, this.basePosition.y, this.keyAssignParent.transform.localPosition.z) + this.shift;
						this.targetSprite.transform.localPosition = new Vector3(this.basePosition.x + guideRenderer.sprite.bounds.size.x / 2f, this.basePosition.y, this.targetSprite.transform.localPosition.z);
						break;
					case KeyAssignType.Right:
						// 画面右へ
						this.keyAssignParent.transform.localPosition = new Vector3(this.basePosition.x + this.targetSprite.GetComponent<SpriteRenderer>().sprite.bounds.size.x / 2f, this.basePosition.y, this.keyAssignParent.transform.localPosition.z) + this.shift;
						// Mirror of Left: the guide moves right by half the target width, and the
						// target moves left by half the guide width.
						this.targetSprite.transform.localPosition = new Vector3(this.basePosition.x - guideRenderer.sprite.bounds.size.x / 2f, this.basePosition.y, this.targetSprite.transform.localPosition.z);
						break;
					case KeyAssignType.Overlap:
						// 重ねて表示
						this.keyAssignParent.transform.localPosition = new Vector3(this.basePosition.x, this.basePosition.y, this.keyAssignParent.transform.localPosition.z) + this.shift;
						this.targetSprite.transform.localPosition = new Vector3(this.basePosition.x, this.basePosition.y, this.targetSprite.transform.localPosition.z);
						break;
					case KeyAssignType.Swap:
						// 交代で表示
						this.keyAssignParent.transform.localPosition = new Vector3(this.basePosition.x, this.basePosition.y, this.keyAssignParent.transform.localPosition.z) + this.shift;
						this.targetSprite.transform.localPosition = new Vector3(this.basePosition.x, this.basePosition.y, this.targetSprite.transform.localPosition.z);
						break;
					}
				} else {
					// There is no visible target to offset from, so the guide alone goes to
					// basePosition plus shift.
					this.keyAssignParent.transform.localPosition = new Vector3(this.basePosition.x, this.basePosition.y, this.keyAssignParent.transform.localPosition.z) + this.shift;
				}

            }
            else
            {
				// 非アクティブの場合
				if (this.targetSprite != null && this.targetSprite.gameObject.activeSelf) {
					// With the guide hidden, the target returns to basePosition, which undoes any
					// side offset.
					this.targetSprite.transform.localPosition = new Vector3(this.basePosition.x, this.basePosition.y, this.targetSprite.transform.localPosition.z);
				}
			}
		}
	}

	public void SetTexture(string tex) {
		// Requires targetSprite to be set; the layout is redone because the new texture can change
		// the target's width.
		this.targetSprite.SetTexture(tex);
		this.KeyAssignUpdate();
	}

	public void SetKeyAssignSprite(GameObject parent, SpriteBase sprite_gamepad, SpriteBase sprite_keyboard) {
		this.keyAssignParent = parent;
		this.keyAssignSprite_GamePad = sprite_gamepad;
		this.keyAssignSprite_Keyboard = sprite_keyboard;
	}

	public void SetBasePosition(float x, float y) {
		// Stored after conversion, then applied at once.
		this.basePosition = MyResolutionSystem.Conversion(new Vector2(x, y));
		this.KeyAssignUpdate();
	}
}
