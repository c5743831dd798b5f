/*
 * Builds and drives the message window: a text component, a name component given a reference to
 * it, a sliced box sprite, a hidden name plate and an animated toast sprite. Create must run
 * before any other method, because every setter and query uses the objects it makes. The box and
 * the name plate hang under a shared background object, while the toast sprite is not parented
 * here. Position and size setters take engine-resolution pixels measured from the top-left corner
 * and convert them to centered local coordinates. Text, submit and skip calls pass straight
 * through to the message and name components.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageObject : MonoBehaviour {
    private Message2 message;
    private MessageName messageName;
    private GameObject MessageBackGround = null;
    private SpriteBase messageBox = null;
    private SpriteBase nameBack = null;
    private SpriteBase messageToast = null;
    private Vector3 messagePos = new Vector3();
    private Vector3 messageFullPos = new Vector3();
    /// <summary>
    /// The background holder is made only on the first call, but each call builds new text and name
    /// objects and new sprites.
    /// </summary>
    public void Create() {
        if (MessageBackGround == null) {
            MessageBackGround = Game.NewGameObject();
            MessageBackGround.name = "MessageBackGround";
            MessageBackGround.transform.SetParent(transform);
        }

        message = new GameObject("Message").AddComponent<Message2>();
        message.Priority = PriorityManager.PRIORITY_MESSAGE;
        message.transform.SetParent(transform);
        messageName = new GameObject("Name").AddComponent<MessageName>();
        messageName.Priority = PriorityManager.PRIORITY_NAME;
        messageName.SetMessageScript(message);
        messageName.transform.SetParent(transform);

        //x00_c00
        messageBox = Game.NewSpriteSlice(0, 0, "x00_c00", PriorityManager.PRIORITY_MESSAGE_BOX, new Vector2(48, 48), new Vector4(16, 0, 16, 0), SpriteDrawMode.Tiled, false, false, true);
        messageBox.transform.SetParent(MessageBackGround.transform);

        //x07
        nameBack = Game.NewSpriteSlice(0, 0, "x07", PriorityManager.PRIORITY_NAME_BOX, new Vector2(48, 48), new Vector4(70, 0, 150, 0), SpriteDrawMode.Tiled, false, false, true);
        nameBack.gameObject.SetActive(false);
        nameBack.transform.SetParent(MessageBackGround.transform);

        //a01_x
        messageToast = Game.NewSprite(1173, 611, "a01_1", PriorityManager.PRIORITY_TOAST_MESSAGE_END, false, false, true);
        messageToast.SetAnimation(3, new string[] { "a01_1", "a01_2", "a01_3", "a01_4", "a01_5", "a01_6", "a01_7", "a01_8" });
        messageToast.gameObject.SetActive(false);
    }
    public void SetMessagePosition(Vector3 pos) {
        messagePos = pos;
    }
    public void SetMessageFullPosition(Vector3 pos) {
        messageFullPos = pos;
    }
    public void SetMessageFontSize(int size) {
        message.fontSize = size;
    }
    public void SetMessageRubySize(int size) {
        message.rubySize = size;
    }
    /// <summary>
    /// x and y name the box's top-left corner in engine pixels, with y growing downward.
    /// </summary>
    public void SetMessageBoxPosition(int x, int y) {
        Debug.Log("x=" + x + ",y=" + y);
        Vector3 setPos = messageBox.transform.localPosition;
        // The code moves the origin to the center, flips y and shifts by half the sprite size;
        // with pixelsPerUnit 100, size times 50 is half the size in pixels. Example in HD with a
        // 1280x200 box: size is (12.8, 2), x=0 gives 0-640+640=0 and y=520 gives
        // -520+360-100=-260.
        setPos.x = x - MyResolutionSystem.EngineResolutionX / 2f + MyResolutionSystem.Deconversion(messageBox.GetComponent<SpriteRenderer>().size.x * 50);
        setPos.y = -y + MyResolutionSystem.EngineResolutionY / 2f - MyResolutionSystem.Deconversion(messageBox.GetComponent<SpriteRenderer>().size.y * 50);
        messageBox.transform.localPosition = setPos;
    }
    /// <summary>
    /// The current top-left corner is read back by inverting SetMessageBoxPosition and rounded to
    /// whole pixels. The box is then resized and that corner applied again, so the box grows right
    /// and down from a fixed corner.
    /// </summary>
    public void SetMessageBoxSize(int sizeX, int sizeY) {
        SpriteRenderer rend = messageBox.GetComponent<SpriteRenderer>();
        int oldXPosi = Mathf.RoundToInt(messageBox.transform.localPosition.x + MyResolutionSystem.EngineResolutionX / 2 - MyResolutionSystem.Deconversion(rend.size.x * 50));
        int oldYPosi = Mathf.RoundToInt(-messageBox.transform.localPosition.y + MyResolutionSystem.EngineResolutionY / 2 - MyResolutionSystem.Deconversion(rend.size.y * 50));
        // The requested size is converted from engine to initial-resolution pixels, then to units
        // by dividing by pixelsPerUnit.
        rend.size = MyResolutionSystem.Conversion(new Vector2(sizeX, sizeY)) / rend.sprite.pixelsPerUnit;
        SetMessageBoxPosition(oldXPosi, oldYPosi);
    }
    public void SetMessageBoxAlpha(float alpha) {
        if (messageBox != null) {
            messageBox.gameObject.SetAlpha(alpha);
        }
    }
    public void SetMessageBoxImage(string image) {
        messageBox.SetTexture(image);
    }
    public void SetMessageToastPosition(int x, int y) {
        messageToast.setPos(x, y, 1, 1);
    }
    public void SetNamePosition(Vector3 pos) {
        messageName.gameObject.transform.localPosition = pos;
    }
    public void SetNameFontSize(int size) {
        messageName.fontSize = size;
    }
    public void SetNameRubySize(int size) {
        messageName.rubySize = size;
    }
    public void SetNameBackPosition(int x, int y) {
        Vector3 setPos = nameBack.transform.localPosition;
        setPos.x = x - MyResolutionSystem.EngineResolutionX / 2f + MyResolutionSystem.Deconversion(nameBack.GetComponent<SpriteRenderer>().size.x * 50);
        setPos.y = -y + MyResolutionSystem.EngineResolutionY / 2f - MyResolutionSystem.Deconversion(nameBack.GetComponent<SpriteRenderer>().size.y * 50);
        nameBack.transform.localPosition = setPos;
    }
    /// <summary>
    /// This is the same corner-preserving resize as SetMessageBoxSize, applied to the name plate.
    /// </summary>
    public void SetNameBackSize(int sizeX, int sizeY) {
        SpriteRenderer rend = nameBack.GetComponent<SpriteRenderer>();
        int oldXPosi = Mathf.RoundToInt(nameBack.transform.localPosition.x + MyResolutionSystem.EngineResolutionX / 2 - MyResolutionSystem.Deconversion(rend.size.x * 50));
        int oldYPosi = Mathf.RoundToInt(-nameBack.transform.localPosition.y + MyResolutionSystem.EngineResolutionY / 2 - MyResolutionSystem.Deconversion(rend.size.y * 50));

        rend.size = MyResolutionSystem.Conversion(new Vector2(sizeX, sizeY)) / rend.sprite.pixelsPerUnit;
        SetNameBackPosition(oldXPosi, oldYPosi);
    }
    public void SetNameBackAlpha(float alpha) {
        if (nameBack != null) {
            nameBack.gameObject.SetAlpha(alpha);
        }
    }
    /// <summary>
    /// Check, submit and skip calls delegate to the message component, except MesNameSkip, which
    /// goes to the name component.
    /// </summary>
    public bool Check() {
        return message.Check();
    }
    public bool MessageSubmit() {
        return message.Submit();
    }
    public bool IsSkipping() {
        return message.IsSkipping();
    }
    public bool MessageSkip() {
        return message.Skip();
    }
    public bool MesNameSkip() {
        return messageName.Skip();
    }
    /// <summary>
    /// The toast shows only when it is requested and the message component is active and enabled;
    /// any other case hides it, and SetActive runs only when the state actually changes.
    /// </summary>
    public void ActiveMessageToast(bool active) {
        if (active && message.isActiveAndEnabled) {
            //下矢印のスプライト
            if (messageToast.isActiveAndEnabled == false) {
                messageToast.gameObject.SetActive(true);
            }
        } else {
            //下矢印のスプライト
            if (messageToast.isActiveAndEnabled) {
                messageToast.gameObject.SetActive(false);
            }
        }
    }
    public string Mes(string s, bool skip = false) {
        return message.Mes(s, skip);
    }
    public string MesName(string s, bool skip = false) {
        return messageName.Mes(s, skip);
    }

}
