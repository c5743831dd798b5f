/*
 * Shows the speaker name all at once and follows Message2's NamePosition while that message is
 * active, returning to the position taken in Start otherwise. Mes also turns the
 * MessageBackGround/x07 object under the parent on or off, depending on whether any text resulted.
 */
using UnityEngine;

/// <summary>
/// 名前欄の文字。名前は一度に表示し、名前があるときだけ名前枠（MessageObject の x07）を出す。
/// 吹き出し表示中は吹き出しの左上に付いていく。
/// </summary>
public class MessageName : MessageBase
{
	protected override bool RubyActive { get { return GameInitialize.DEFINITION.NAME.ruby; } }
	protected override int PosX { get { return GameInitialize.DEFINITION.NAME.posX; } }
	protected override int PosY { get { return GameInitialize.DEFINITION.NAME.posY; } }
	protected override int DefaultFontSize { get { return GameInitialize.DEFINITION.NAME.fontSize; } }
	protected override float WrapWidth { get { return MyResolutionSystem.EngineResolutionX; } }

	private Message2 message;
	private Vector3 basePos;

	public void SetMessageScript(Message2 message)
	{
		this.message = message;
	}

	protected override void Start()
	{
		base.Start();
		basePos = transform.localPosition;
	}

	protected override void Update()
	{
		base.Update();
		if (message != null && message.IsActive && message.NamePosition.HasValue)
		{
			Vector2 p = message.NamePosition.Value;
			// Sets the world position to NamePosition raised by one and a half font sizes, keeping
			// the current z.
			transform.position = new Vector3(p.x, p.y + fontSize * 1.5f, transform.position.z);
		}
		else if (basePos != Vector3.zero)
		{
			// basePos stays zero until Start runs, so no restore happens before then.
			transform.localPosition = basePos;
		}
	}

	public override string Mes(string message, bool skip = false)
	{
		string str = base.Mes(message, true);
		if (transform.parent != null)
		{
			Transform box = transform.parent.Find("MessageBackGround/x07");
			if (box != null) box.gameObject.SetActive(!string.IsNullOrEmpty(str));
		}
		return str;
	}
}
