/*
 * Extends the message display with an animated end icon and a fukidashi mode that pins the text
 * window beside a scene object. Start builds the icon from configured settings. Mes hides the icon
 * whenever new text is set, and SetMessageToast shows it either just past the last character or at
 * its default spot. In fukidashi mode, a sliced window sprite and an arrow sprite are created on
 * first use. UpdateFukidashi sizes them to the text, and UpdateFukidashiPos repositions them every
 * frame against the slot object chosen with SetTargetSlot.
 */
using UnityEngine;

public class Message2 : MessageBase
{
	protected override bool RubyActive { get { return GameInitialize.DEFINITION.MESSAGE.ruby; } }

	public SpriteBase messageToast;

	private bool posMessageEnd = false;

	private bool fukidashiActive = false;

	private SpriteRenderer fukidashiWindow = null;
	private SpriteRenderer fukidashiArrow = null;

	private int targetSLOT = 0;
	private Vector2 shift = Vector2.zero;
	private GameObject fukidashiTarget = null;

	/// <summary>
	/// Placeholder values; Start replaces them with the configured end-icon position.
	/// </summary>
	private int ToastDefaultPosX = 1055;
	private int ToastDefaultPosY = 565;

	// 初期設定では左寄せ。矢印はx中央となる。
	private const float ArrowX_default = 60f;

	/// <summary>
	/// The world position of the window's top-left corner: its centre moved by half the scaled
	/// size, left and up. For example, a 400×200 window at the origin with scale 1 gives (-200,
	/// 100). Null until the window sprite has been created.
	/// </summary>
	public Vector2? NamePosition
	{
		get
		{
			if(fukidashiWindow != null){
				return (Vector2)fukidashiWindow.transform.position
					+ new Vector2(-fukidashiWindow.size.x, fukidashiWindow.size.y) * (Vector2)fukidashiWindow.transform.localScale / 2;
			}
			return null;
		}
	}

	protected override void Start()
	{
		base.Start();

		ToastDefaultPosX = GameInitialize.DEFINITION.MESSAGE_END_ICON.posX;
		ToastDefaultPosY = GameInitialize.DEFINITION.MESSAGE_END_ICON.posY;

		// Parented to this object so the icon moves with the message, and hidden immediately after
		// creation.
		messageToast = Game.NewSprite(ToastDefaultPosX,ToastDefaultPosY,"a01_1",PriorityManager.PRIORITY_TOAST_MESSAGE_END,false,false,true);
		messageToast.transform.SetParent(this.transform);
		messageToast.SetAnimation(3,new string[]{"a01_1","a01_2","a01_3","a01_4","a01_5","a01_6","a01_7","a01_8"});
		SetMessageToast(false);

		posMessageEnd = GameInitialize.DEFINITION.MESSAGE_END_ICON.posMessageEnd;

	}

	protected override void Update()
	{
		base.Update();
		// Runs every frame so the window follows its target slot if the slot moves.
		UpdateFukidashiPos();
	}

	public override string Mes(string message, bool skip = false)
	{
		string str = base.Mes(message, skip);
		UpdateFukidashi();
		// New text always hides the icon, and it stays hidden until SetMessageToast(true) is
		// called.
		SetMessageToast(false);
		return str;
	}

	public void SetMessageToast(bool active)
	{
		messageToast.gameObject.SetActive(active);

		if(active && posMessageEnd)
		{
			// A last-character position of (0,0) is treated as unknown and falls back to the
			// default spot. Otherwise the icon sits 25 right and 15 up from that position; for
			// example, (300, -100) gives (325, -85).
			if(MesLastX != 0 || MesLastY != 0)
			{
				Vector3 toastPos = messageToast.transform.localPosition;
				toastPos.x = MesLastX + 25;
				toastPos.y = MesLastY + 15;
				messageToast.transform.localPosition = toastPos;
			}
			else
			{
				messageToast.setPos(ToastDefaultPosX,ToastDefaultPosY,1,1);
			}
		}
	}

	/// <summary>
	/// True only when the mode is on and the slot object has actually been found.
	/// </summary>
	public bool IsActive { get { return fukidashiActive && fukidashiTarget != null; } }
	public void FukidashiMode(bool active)
	{
		fukidashiActive = active;
		UpdateFukidashi();
	}

	private void UpdateFukidashi()
	{
		if(fukidashiActive == true){
			if(this.messageParent != null){
				// Puts the arrow at x 0 with its top edge on the parent's origin, one half of its
				// scaled height below it.
				Vector3 arrow = fukidashiArrow.transform.localPosition;
				arrow.x										= 0;
				arrow.y										= -fukidashiArrow.size.y * fukidashiArrow.transform.localScale.y / 2;
				fukidashiArrow.transform.localPosition		= arrow;

				// The window size in sprite units is the text box size divided by scale, plus the
				// left+right and bottom+top slice borders converted from pixels by pixelsPerUnit,
				// so the borders surround the text rather than overlap it.
				fukidashiWindow.size = new Vector2(Width, Height) / fukidashiWindow.transform.localScale
					+ new Vector2(fukidashiWindow.sprite.border.x + fukidashiWindow.sprite.border.z , fukidashiWindow.sprite.border.y + fukidashiWindow.sprite.border.w) / fukidashiWindow.sprite.pixelsPerUnit;

				UpdateFukidashiPos();
			}
		}else{
			FukidashiWindowSetActive(false);
			this.parentObject.transform.localPosition = Vector3.zero;
			if(this.messageParent != null){
				this.messageParent.transform.localPosition = Vector3.zero;
			}
		}
	}


	private void UpdateFukidashiPos()
	{
		if(fukidashiActive == true)
		{
			if(fukidashiTarget == null)
			{
				// Looked up by path with the slot number and cached until SetTargetSlot clears it.
				// While it is not found, the lookup repeats every frame.
				fukidashiTarget = GameObject.Find("MainScene/ROOT/SCREEN/SLOT/" + targetSLOT);
			}

			if (fukidashiTarget != null)
			{
				FukidashiWindowSetActive(true);

				// Moves the whole parent to the target's world position plus the shift, keeping
				// its own z.
				Vector3 point = parentObject.transform.position;
				point.x = fukidashiTarget.transform.position.x + shift.x;
				point.y = fukidashiTarget.transform.position.y + shift.y;
				parentObject.transform.position = point;

				// Widthの方が小さい場合を想定し、
				// 矢印の位置をy軸中央に揃えるための調整量
				float arrow_x_shift = ArrowX_default;
				// The default 60 is capped at half the width so the arrow stays over narrow text.
				// For example, Width 100 gives 50.
				if (arrow_x_shift * 2 > Width)
				{
					arrow_x_shift = Width / 2;
				}

				//　640を超える場合は左にシフト
				if (this.transform.localPosition.x + parentObject.transform.localPosition.x + Width - arrow_x_shift + 40 > 640f)
				{
					arrow_x_shift = this.transform.localPosition.x + parentObject.transform.localPosition.x + Width + 40
						- 640f;
				}
				//　640を超える場合は右にシフト
				else if (this.transform.localPosition.x + parentObject.transform.localPosition.x - arrow_x_shift - 40 < -640f)
				{
					arrow_x_shift = this.transform.localPosition.x + parentObject.transform.localPosition.x - 40
						+ 640f;
				}

				// Places the text's left edge arrow_x_shift left of the arrow. Vertically, the
				// text sits a half arrow height below the arrow centre, lowered by the window's
				// bottom border after MyResolutionSystem.Deconversion, then raised 15.
				Vector3 fuki = messageParent.transform.localPosition;
				fuki.x = fukidashiArrow.transform.localPosition.x - arrow_x_shift;
				fuki.y = fukidashiArrow.transform.localPosition.y
					- fukidashiArrow.size.y * fukidashiArrow.transform.localScale.y / 2
					- MyResolutionSystem.Deconversion(fukidashiWindow.sprite.border.y)
					+ 15;
				messageParent.transform.localPosition = fuki;

				// The text parent is the top-left corner, so the window centre is half a width
				// right and half a height down from it.
				Vector3 window = fukidashiWindow.transform.localPosition;
				window.x = messageParent.transform.localPosition.x + Width / 2;
				window.y = messageParent.transform.localPosition.y - Height / 2;
				fukidashiWindow.transform.localPosition = window;
			}
			else
			{
				// Without a target, the window is hidden and the offsets reset, exactly as when
				// the mode is off.
				FukidashiWindowSetActive(false);
				this.parentObject.transform.localPosition = Vector3.zero;
				if (this.messageParent != null)
				{
					this.messageParent.transform.localPosition = Vector3.zero;
				}
			}
		}
		else
		{
			FukidashiWindowSetActive(false);
			this.parentObject.transform.localPosition = Vector3.zero;
			if(this.messageParent != null){
				this.messageParent.transform.localPosition = Vector3.zero;
			}
		}
	}

	private void FukidashiWindowSetActive(bool active)
	{
		if(fukidashiWindow == null){
			// Both sprites are created on the first call, even one that hides them. They are
			// parented under parentObject so they travel with the moved text.
			fukidashiWindow = Game.NewSpriteSlice(0, 0, "sh_ti_bg_off", 491,new Vector2(0,0),new Vector4(40,40,40,40),SpriteDrawMode.Sliced).GetComponent<SpriteRenderer>();
			fukidashiWindow.name = "fukidashiWindow";
			fukidashiWindow.transform.SetParent(this.parentObject.transform);
		}
		if(fukidashiArrow == null){
			fukidashiArrow = Game.NewSpriteSlice(0, 0, "white", 492,new Vector2(8,64),new Vector4(2,2,2,2),SpriteDrawMode.Sliced).GetComponent<SpriteRenderer>();
			fukidashiArrow.name = "fukidashiArrow";
			fukidashiArrow.transform.SetParent(this.parentObject.transform);
		}
		fukidashiWindow.gameObject.SetActive(active);
		fukidashiArrow.gameObject.SetActive(active);
	}

	public void SetTargetSlot(int slot, float shiftX = 0, float shiftY = 0)
	{
		// Clearing the cached object makes the next UpdateFukidashiPos look up the new slot.
		targetSLOT = slot;
		fukidashiTarget = null;
		shift = new Vector2(shiftX, shiftY);
	}
}
