/*
 * Builds a modal message box at runtime. The static factory creates a faded backdrop, a text
 * label, and a sliced box that is either fixed or sized to the text. It then adds no, one or two
 * buttons and animates everything in. Clicks are ignored until a 0.3 second delay ends, when the
 * keyboard cursor and cancel key are wired through the KeyInput that Start adds. A button click
 * calls Remove, which runs OnRemove and the scene callback before the click handler invokes OnYes
 * or OnNo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Localize;

public class Dialog : SpriteBase
{
	/// <summary>
	/// The shorter overloads all end in the full NewDialog. Omitted labels default to the submit
	/// and cancel strings, and omitted size, box size and type take its defaults of 36, Normal and
	/// TwoButtons.
	/// </summary>
	public static Dialog NewDialog(string message)
	{
		return NewDialog(message, StringData.DIALOG_BUTTON_SUBMIT);
	}
	public static Dialog NewDialog(string message, string yes_text)
	{
		return NewDialog(message, yes_text, StringData.DIALOG_BUTTON_CANCEL);
	}
	public static Dialog NewDialog(string message, string yes_text, int size)
	{
		return NewDialog(message, yes_text, StringData.DIALOG_BUTTON_CANCEL, size);
	}
	public static Dialog NewDialog(string message, string yes_text, int size, BoxSize boxSize)
	{
		return NewDialog(message, yes_text, StringData.DIALOG_BUTTON_CANCEL, size, boxSize);
	}
	public static Dialog NewDialog(string message, string yes_text, int size, BoxSize boxSize, DialogType type)
	{
		return NewDialog(message, yes_text, StringData.DIALOG_BUTTON_CANCEL, size, boxSize, type);
	}
	public static Dialog NewDialog(string message, int size)
	{
		return NewDialog(message, StringData.DIALOG_BUTTON_SUBMIT, StringData.DIALOG_BUTTON_CANCEL, size);
	}
	public static Dialog NewDialog(string message, int size, BoxSize boxSize)
	{
		return NewDialog(message, StringData.DIALOG_BUTTON_SUBMIT, StringData.DIALOG_BUTTON_CANCEL, size, boxSize);
	}
	public static Dialog NewDialog(string message, int size, BoxSize boxSize, DialogType type)
	{
		return NewDialog(message, StringData.DIALOG_BUTTON_SUBMIT, StringData.DIALOG_BUTTON_CANCEL, size, boxSize, type);
	}
	public static Dialog NewDialog(string message, string yes_text, string no_text, int size = 36, BoxSize boxSize = BoxSize.Normal, DialogType type = DialogType.TwoButtons)
	{
		// The backdrop and the message pivot are parented under this object, so destroying it in
		// Remove takes them with it.
		var dia = Game.NewGameObject().AddComponent<Dialog>();
		dia.name = "Dialog";
		dia.Black = Game.NewButton(0, 0, "black", false, PriorityManager.PRIORITY_DIALOG).gameObject;
		dia.Black.GetComponent<Button>().Scale(new Vector3(80,45));
		dia.Black.SetAlpha(0.2f);
		dia.Black.transform.parent = dia.transform;

		// Text, box and buttons all hang from this pivot, so a single MoveTo and a single FadeFrom
		// animate them together.
		var message_pivot = Game.NewGameObject();
		message_pivot.transform.SetParent( dia.transform );
		message_pivot.transform.localPosition = Vector3.zero;
		message_pivot.transform.localScale = Vector3.one;

		var message_text = Game.NewText(0, 0, 1002, message, size, default(Rect), Color.white, Game.TextAlign.Center);
		message_text.transform.SetParent( message_pivot.transform );

		var box_size = new Vector2(700,340);

		var renderer = message_text.GetComponent<Renderer>();
		// Shifts the label left by half its rendered width and up by half its height minus 30. For
		// example, a 400 by 100 label lands at x -200, y 20. The bounds are read after SetParent
		// so they reflect the final transform.
		var pos = message_text.transform.localPosition;
		pos.x = -renderer.bounds.size.x/2;
		pos.y = renderer.bounds.size.y/2 - 30;
		message_text.transform.localPosition = pos;

		// Auto replaces the fixed 700 by 340 box with the text bounds plus 120 wide and 180 high.
		// For example, a 400 by 100 label gives a 520 by 280 box.
		if(boxSize == BoxSize.Auto)
		{
			box_size = renderer.bounds.size;
			box_size.x += 120;
			box_size.y += 180;
		}

		var box_image = Game.NewSpriteSlice(0, 0, "diabg_on", 1001, box_size, new Vector4(110, 110, 110, 110), SpriteDrawMode.Sliced);
		box_image.transform.SetParent( message_pivot.transform );
		box_image.name = "box";

		var box_pos = box_image.transform.localPosition;
		box_pos.x = 0;
		box_pos.y = 0;
		box_image.transform.localPosition = box_pos;

		// With two buttons, yes sits at x 130 and no at x -130, and a single button is centred.
		// Both sit 10 above the box's lower edge, for example at y -160 for a 340-high box.
		float button_x_pos = (type == DialogType.TwoButtons ? 130 : 0 );
		float button_y_pos = -box_size.y/2 + 10;

		// The click closures capture this flag, and only the delayed callbacks below set it true.
		// Clicks during the opening animation therefore do nothing, and with NoButton it never
		// becomes true.
		bool buttonEnable = false;

		if(type != DialogType.NoButton)
		{
			var yes_button = Game.NewButtonSlice(0, 0, "diabt_off", false, 1002, new Vector2(0, 0), new Vector4(40, 0, 40, 0), SpriteDrawMode.Sliced);
			yes_button.SetPressedImage("diabt_on");
			dia.YesButton = yes_button;
			yes_button.transform.parent = message_pivot.transform;
			yes_button.transform.localPosition = new Vector3(button_x_pos, button_y_pos, yes_button.transform.localPosition.z);
			// Remove runs before OnYes, so OnRemove and the scene callback fire first. Unity
			// defers Destroy to the end of the frame, so dia is still usable for the OnYes call.
			yes_button.OnClicked = delegate() {  
				if(buttonEnable)
				{
					dia.Remove();
					if(dia.OnYes != null)
						dia.OnYes();
				}
			};
			var yes_text_image = Game.NewText_Center(0, 0, 1012, yes_text, 20, Color.clear, -1);
			yes_text_image.transform.parent = yes_button.transform;
			yes_text_image.transform.localPosition = new Vector3(0, 0, yes_text_image.transform.localPosition.z);

			// These sorting orders stack the button at 103, its ring at 104 and its label at 105,
			// above the box at 102 and the backdrop at 101.
			yes_button.GetComponent<Renderer>().sortingOrder = 103;
			yes_text_image.GetComponent<Renderer>().sortingOrder = 105;

			// This is a pulsing highlight that starts at the configured alpha and ping-pongs to
			// full opacity over one second. The button uses it as its selected-state object.
			var buttonRing = Game.NewSpriteSlice(0, 0, "diabt_on", 101, Vector2.zero, new Vector4(40, 0, 40, 0), SpriteDrawMode.Sliced);
			buttonRing.gameObject.SetAlpha(GameInitialize.ButtonAnimation_iTweenAlpha);
			iTween.ColorTo(buttonRing.gameObject, iTween.Hash("a", 1f, "time", 1f, "loopType", "pingpong"));
			yes_button.SetSelectedObject(buttonRing.gameObject);
			buttonRing.transform.localPosition = Vector3.zero;
			buttonRing.GetComponent<Renderer>().sortingOrder = 104;
		}		

		// Mirrors the yes button at -button_x_pos, and its click handler calls OnNo instead of
		// OnYes.
		if( type == DialogType.TwoButtons )
		{
			var no_button = Game.NewButtonSlice(0, 0, "diabt_off", false, 1002, new Vector2(0, 0), new Vector4(40, 0, 40, 0), SpriteDrawMode.Sliced);
			no_button.SetPressedImage("diabt_on");
			dia.NoButton = no_button;
			no_button.transform.parent = message_pivot.transform;
			no_button.transform.localPosition = new Vector3(-button_x_pos, button_y_pos, no_button.transform.localPosition.z);
			no_button.OnClicked = delegate() {  
				if(buttonEnable)
				{
					dia.Remove();
					if(dia.OnNo != null)
						dia.OnNo();
				}
			};
			var no_text_image = Game.NewText_Center(0, 0, 1012, no_text, 20, Color.clear, -1);
			no_text_image.transform.parent = no_button.transform;
			no_text_image.transform.localPosition = new Vector3(0, 0, no_text_image.transform.localPosition.z);

			no_button.GetComponent<Renderer>().sortingOrder = 103;
			no_text_image.GetComponent<Renderer>().sortingOrder = 105;

			var buttonRing = Game.NewSpriteSlice(0, 0, "diabt_on", 101, Vector2.zero, new Vector4(40, 0, 40, 0), SpriteDrawMode.Sliced);

			buttonRing.gameObject.SetAlpha(GameInitialize.ButtonAnimation_iTweenAlpha);
			iTween.ColorTo(buttonRing.gameObject, iTween.Hash("a", 1f, "time", 1f, "loopType", "pingpong"));
			no_button.SetSelectedObject(buttonRing.gameObject);
			buttonRing.transform.localPosition = Vector3.zero;
			buttonRing.GetComponent<Renderer>().sortingOrder = 104;
		}

		// Lowers only the box by 60, while the pivot holding it is then moved to y 60 over 0.1 s
		// after a 0.1 s delay.
		box_image.transform.Translate(new Vector3(0, -60, 0));

		// Backdrop and contents fade in from zero alpha over 0.1 s after 0.1 s. That ends at 0.2
		// s, before the 0.3 s input delay below.
		iTween.FadeFrom( dia.Black, iTween.Hash("alpha", 0.4f, "amount", 0f, "time", 0.1f, "delay", 0.1f));
		iTween.MoveTo( message_pivot, iTween.Hash("y", 60f, "time",  0.1f, "delay",  0.1f)); 
		iTween.FadeFrom( message_pivot, iTween.Hash("alpha", 1f, "amount",  0f, "time",  0.1f, "delay",  0.1f));

		switch(type)
		{
		case DialogType.TwoButtons :
			// Registers both buttons with KeyInput's ordering. NoButton has no case here, so it
			// gets no key wiring and no input unlock.
			KeyInput.SetAutoOrder(new Button[]{dia.YesButton, dia.NoButton}, 1, 1, float.MaxValue, float.MaxValue);
			// After 0.3 s the cursor starts on the no button and the cancel key acts as a no
			// click. This relies on Start having assigned Key by then.
			dia.StartCoroutine(Game.Delay(0.3f, delegate() {
				dia.Key.FirstTarget = dia.NoButton.gameObject;
				dia.Key.SetCursor(dia.Key.FirstTarget);
				dia.Key.OnCancelKey = delegate() {
					dia.NoButton.OnClicked();
				};
				buttonEnable = true;
			}));

			break;

		case DialogType.OneButton :
			// With one button, both the cursor and the cancel key go to the yes button.
			dia.StartCoroutine(Game.Delay(0.3f, delegate() {
				dia.Key.FirstTarget = dia.YesButton.gameObject;
				dia.Key.SetCursor(dia.Key.FirstTarget);
				dia.Key.OnCancelKey = delegate() {
					dia.YesButton.OnClicked();
				};
				buttonEnable = true;
			}));
			break;
		}

		// These orders are set last, placing backdrop, box and message text at 101, 102 and 103
		// beneath the button rings and labels.
		dia.Black.GetComponent<Renderer>().sortingOrder = 101;
		box_image.GetComponent<Renderer>().sortingOrder = 102;
		message_text.GetComponent<Renderer>().sortingOrder = 103;


		return dia;
	}

	/// <summary>
	/// YesButton and NoButton stay null when the dialog type leaves them out.
	/// </summary>
	public GameObject Black;	
	public Button YesButton;
	public Button NoButton;
	public KeyInput Key;
	private SpriteBase bg;
	private Sprite toast;
	private string message { get; set; }

	private string yesTextureOn;
	private string yesTextureOff;
	private string noTextureOn;
	private string noTextureOff;

	public Action OnYes;
	public Action OnNo;
	public Action OnRemove;

	private Action OnSceneRemove;
	
	/// <summary>
	/// Destroys the KeyInput, then the dialog object, then runs both callbacks. Both Destroy calls
	/// take effect at the end of the frame.
	/// </summary>
	private void Remove()
	{
		if(Key != null)
			Destroy(Key);
		Destroy(gameObject);
		if( OnRemove != null)
			OnRemove();
		if( OnSceneRemove != null)
			OnSceneRemove();
	}

	void Start()
	{
		// Adds keyboard input on the dialog's own object and sets its layer to UI with order 103.
		Key = this.gameObject.AddComponent<KeyInput>();
		Key.SetLayer("UI", 103);
	}
	
	void Update()
	{
	}
}
