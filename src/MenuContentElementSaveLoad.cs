/*
 * Builds one row of the save or load list and fills it from the stored data of a slot.
 * CreateElementSlot makes the frame, a pulsing selected frame, the thumbnail, four text lines and
 * the icon. SetSlot must come after it and may be called again, rewriting every text each time.
 * Slot 0 uses a fixed image instead of a stored thumbnail, and an inactive slot shows only "NO
 * DATA".
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuContentElementSaveLoad : MenuContentElementBase
{
	private int slot;

	private SpriteRenderer thumb;
	private TextMesh dateText;
	private TextMesh labelText;
	private TextMesh messageText1;
	private TextMesh messageText2;

	private SpriteRenderer icon;
	// The auto-save thumbnail, made once and reused by every SetSlot of slot 0.
	private Sprite autoThumb;

	public int Slot { get { return slot; } }

	public void CreateElementSlot(int priority)
	{
		Button frame = Game.NewButtonSlice(0, 0, "c05_off", false, priority, new Vector2(520, 130), new Vector4(50, 50, 50, 50));
		frame.transform.SetParent(transform);
		frame.transform.localPosition = new Vector3(0, 0, frame.transform.localPosition.z);
		frame.OnClicked = Submit;
		var selectedFrame = Game.NewSpriteSlice(0f, 0f, "c05_on", priority + 1, new Vector2(520, 130), new Vector4(50, 50, 50, 50));
		selectedFrame.transform.SetParent(transform);
		selectedFrame.transform.localPosition = new Vector3(0, 0, selectedFrame.transform.localPosition.z);
		// iTween moves this frame's alpha to ButtonAnimation_iTweenAlpha and back, one second each
		// way, looping in ping-pong.
		global::iTween.ColorTo(selectedFrame.gameObject, global::iTween.Hash("a", GameInitialize.ButtonAnimation_iTweenAlpha, "time", 1f, "loopType", "pingpong"));

		if( !statusObjects.ContainsKey(MenuElementStatus.Selected) ) {
			statusObjects.Add(MenuElementStatus.Selected, new System.Collections.Generic.List<GameObject>());
		}
		statusObjects[MenuElementStatus.Selected].Add(selectedFrame.gameObject);


		// A size of 177.67 by 100 keeps a 16:9 ratio at a height of 100.
		thumb = Game.NewSpriteSlice(0f, 0f, "", priority + 2, new Vector2(177.66667f, 100f)).GetComponent<SpriteRenderer>();
		thumb.transform.SetParent(transform);
		thumb.transform.localPosition = new Vector3(-145, 0, thumb.transform.localPosition.z);

		dateText = Game.CreateText(-40, 35, "DATE", Color.white, TextAnchor.MiddleLeft, 56, priority + 2, transform);
		labelText = Game.CreateText(-40, 10, "LABEL", Color.white, TextAnchor.MiddleLeft, 42, priority + 2, transform);
		messageText1 = Game.CreateText(-40, -5, "MESSAGE1", Color.white, TextAnchor.UpperLeft, 42, priority + 2, transform);
		messageText2 = Game.CreateText(-40, -22.5f, "MESSAGE2", Color.white, TextAnchor.UpperLeft, 42, priority + 2, transform);


		icon = Game.NewSprite(0, 0, "scr_save_ico", priority + 2).GetComponent<SpriteRenderer>();
		icon.transform.SetParent(transform);
		icon.transform.localPosition = new Vector3(225, 35, thumb.transform.localPosition.z);
	}

	public void SetSlot(int slot, MenuType mode)
	{
		this.slot = slot;
		if( SaveData.IsActive(this.slot) ) {
			//Thumb
			if( slot == 0 ) {
				Texture2D tex = Game.LoadImage("save_auto", true);
				// Sprite.Create takes the full texture rectangle, a centred pivot and
				// Game.UNITY_SCALE as pixels per unit.
				if( autoThumb == null ) autoThumb = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), Game.UNITY_SCALE);
				thumb.sprite = autoThumb;
			} else {
				thumb.sprite = SaveData.GetThumbSprite(this.slot);
			}
			thumb.gameObject.SetActive(true);

			// Only active slots reach this point, so the metadata is read from the common table by
			// slot index.
			SaveData.SlotMeta meta = SaveData.Common.SlotMeta[this.slot];
			string date = meta.DateStringMeta;
			string label = SaveLavelManager.GetSaveLavel(meta.LastSaveLabelMeta);
			string message = Localize.ScriptMes(meta.LastMesMeta, meta.LastMesLanguageMeta);
			// The bracketed pattern is a single character class. It strips every whitespace
			// character, and also each '*' and '|', from the message.
			message = System.Text.RegularExpressions.Regex.Replace(message, @"[\s*|\n*|\r*]", string.Empty);
			string msg_1 = "";
			string msg_2 = "";
			// The message is split into two lines of up to 15 characters, and anything past 30
			// characters is dropped. For example, 40 characters give characters 0–14 and 15–29, 20
			// characters give lines of 15 and 5, and 10 characters stay on the first line.
			if( message.Length > 30 ) {
				msg_1 = message.Substring(0, 15);
				msg_2 = message.Substring(15, 15);
			} else if( message.Length > 15 ) {
				msg_1 = message.Substring(0, 15);
				msg_2 = message.Substring(15);
			} else {
				msg_1 = message;
			}
			dateText.text = date;
			labelText.text = label;
			messageText1.text = msg_1;
			messageText2.text = msg_2;

			Texture2D iconTex = null;
			// Any mode other than SAVE or LOAD leaves iconTex null, which hides the icon below.
			switch( mode ) {
				case MenuType.SAVE:
					iconTex = Game.LoadImage("scr_save_ico", true);
					break;
				case MenuType.LOAD:
					iconTex = Game.LoadImage("scr_load_ico", true);
					break;
			}
			if( iconTex != null ) {
				// A new sprite only when the icon's image changes.
				if( icon.sprite == null || icon.sprite.texture != iconTex ) icon.sprite = Sprite.Create(iconTex, new Rect(0f, 0f, iconTex.width, iconTex.height), new Vector2(0.5f, 0.5f), Game.UNITY_SCALE);
				icon.gameObject.SetActive(true);
			} else {
				icon.gameObject.SetActive(false);
			}

		} else {
			// Every text is cleared and the thumbnail and icon are hidden, so nothing from a slot
			// shown earlier remains.
			thumb.gameObject.SetActive(false);
			dateText.text = "NO DATA";
			labelText.text = "";
			messageText1.text = "";
			messageText2.text = "";
			icon.gameObject.SetActive(false);
		}
	}
}
