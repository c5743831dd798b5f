/*
 * Drives a clickable sprite that switches among normal, pressed and selected images, with a second
 * image set used while SaveData.Common.KeyAssign is on. Each slot keeps a NotKeyAssign and a
 * KeyAssign sprite, and UpdateImages copies one of them into the active PressedImage, NormalImage
 * and SelectedImage. Update calls UpdateImages whenever the saved flag differs from the value
 * cached in Start. The Set*Image methods load textures through Game.LoadImage and build sprites
 * that copy the current sprite's border, so the SpriteRenderer must already have a sprite. Select
 * and UnSelect fire the selection callbacks and swap the shown sprite.
 */
using UnityEngine;
using System;

public class Button : SpriteBase
{
    public bool Enabled = true;
    public bool Breakable = true;
    public Sprite PressedImage;
    public Sprite NormalImage;
    public Sprite SelectedImage;
    public Sprite PressedImage_NotKeyAssign;
    public Sprite NormalImage_NotKeyAssign;
    public Sprite SelectedImage_NotKeyAssign;
    public Sprite PressedImage_KeyAssign;
    public Sprite NormalImage_KeyAssign;
    public Sprite SelectedImage_KeyAssign;

    public string PressedImageName = null;
    public string NormalImageName = null;
    public string SelectedImageName = null;
    public GameObject SelectedObject = null;
    public AudioSource ButtonSound = null;
    public GameObject ActionTarget = null;
    public string ActionMethod = null;

    public Action OnPressed = null;
    public bool isPress = false;
    public bool isSelected = false;
    public Action OnHold = null;
    public Action OnReleased = null;
    public Action OnClicked = null;
    public Action OnDoubleClicked = null;
    public Action OnSelected = null;
    public Action OnUnSelected = null;

    public float OldClickTime = -1.0f;
    public int SE_Clicked = -1;
    public int SE_Selected = -1;

    public GameObject Right;
    public GameObject Left;
    public GameObject Up;
    public GameObject Down;
    public Action RightTask;
    public Action LeftTask;
    public Action UpTask;
    public Action DownTask;
    public Action CenterkeyTask;
    public GameObject Text = null;

    public Vector2 CursorInsidePos = Vector2.zero;

    /// <summary>
    /// Last seen value of SaveData.Common.KeyAssign; Update compares against it to detect a change.
    /// </summary>
    private bool isKeyAssign;

    void Start()
    {
        isKeyAssign = SaveData.Common.KeyAssign;
    }

    void Update()
    {
        // On a change, the active images are rebuilt and the renderer redrawn in the same frame,
        // so the old image set does not stay on screen.
        if (isKeyAssign != SaveData.Common.KeyAssign)
        {
            isKeyAssign = SaveData.Common.KeyAssign;
            UpdateImages();
            if (SelectedImage != null)
            {
                GetComponent<SpriteRenderer>().sprite = isSelected ? SelectedImage : NormalImage;
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = NormalImage;
            }
        }

        //Buttonの上でマウス左クリック開放されたら、通常に戻すように
        if (Input.GetMouseButtonUp(0) || KeyInput.Cancel(KeyInput.KeyPhase.Release))
        {
            if (SelectedImage != null)
            {
                GetComponent<SpriteRenderer>().sprite = isSelected ? SelectedImage : NormalImage;
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = NormalImage;
            }
        }

        // Synced to isSelected every frame, so setting isSelected directly also shows or hides the
        // object.
        if (SelectedObject != null)
        {
            SelectedObject.SetActive(isSelected);
        }
    }
    /// <summary>
    /// A null KeyAssign sprite falls back to its NotKeyAssign counterpart, so only slots that have
    /// key art change.
    /// </summary>
    private void UpdateImages()
    {
        if (isKeyAssign)
        {
            if (PressedImage_KeyAssign != null)
            {
                PressedImage = PressedImage_KeyAssign;
            }
            else
            {
                PressedImage = PressedImage_NotKeyAssign;
            }
            if (NormalImage_KeyAssign != null)
            {
                NormalImage = NormalImage_KeyAssign;
            }
            else
            {
                NormalImage = NormalImage_NotKeyAssign;
            }
            if (SelectedImage_KeyAssign != null)
            {
                SelectedImage = SelectedImage_KeyAssign;
            }
            else
            {
                SelectedImage = SelectedImage_NotKeyAssign;
            }
        }
        else
        {
            PressedImage = PressedImage_NotKeyAssign;
            NormalImage = NormalImage_NotKeyAssign;
            SelectedImage = SelectedImage_NotKeyAssign;
        }

    }

    /// <summary>
    /// Reloads only when str differs from the last loaded name. Null clears PressedImage, and an
    /// empty string loads nothing. Either way, NormalImage is reset to whatever the renderer shows
    /// now, which is why SetImage sets the normal image first.
    /// </summary>
    public void SetPressedImage(string str,bool setKeyAssign = false)
    {
        if (str != "" && str != null && str != PressedImageName)
        {
            Texture2D tex = Game.LoadImage(str);
            PressedImage_NotKeyAssign = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), Game.UNITY_SCALE, 0, SpriteMeshType.Tight, GetComponent<SpriteRenderer>().sprite.border);
            PressedImage = PressedImage_NotKeyAssign;
            PressedImageName = str;
            if (setKeyAssign)
            {
                SetPressedImage_Key(str);
            }
        }//nullだったら、画像をnullにしちゃう
        if (str == null)
        {
            PressedImage = null;
        }
        NormalImage = GetComponent<SpriteRenderer>().sprite;
    }
    public void SetPressedImage_Key(string str)
    {
        if (str != "" && str != null)
        {
            str = getKeyPath(str);

            Texture2D tex = Game.LoadImage(str);
            // A texture of 1 pixel or less on either side is ignored, leaving the previous
            // key-assign sprite in place.
            if (tex.height > 1 && tex.width > 1)
            {
                PressedImage_KeyAssign = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), Game.UNITY_SCALE, 0, SpriteMeshType.Tight, GetComponent<SpriteRenderer>().sprite.border);
                // The active slot changes only while key assign is on; otherwise the new sprite
                // waits for UpdateImages.
                if (SaveData.Common.KeyAssign)
                {
                    PressedImage = PressedImage_KeyAssign;
                }
            }
        }
    }

    /// <summary>
    /// Unlike the pressed and selected setters, null leaves NormalImage unchanged. The renderer is
    /// set to NormalImage at the end even when nothing was loaded.
    /// </summary>
    public void SetNormalImage(string str,bool setKeyAssign = false)
    {

        if (str != "" && str != null && str != NormalImageName)
        {
            Texture2D tex = Game.LoadImage(str);
            NormalImage_NotKeyAssign = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), Game.UNITY_SCALE, 0, SpriteMeshType.Tight, GetComponent<SpriteRenderer>().sprite.border);
            NormalImage = NormalImage_NotKeyAssign;
            NormalImageName = str;
            if (setKeyAssign)
            {
                SetNormalImage_Key(str);
            }
        }
        GetComponent<SpriteRenderer>().sprite = NormalImage;
    }
    public void SetNormalImage_Key(string str)
    {
        if (str != "" && str != null)
        {
            str = getKeyPath(str);

            Texture2D tex = Game.LoadImage(str);
            if (tex.height > 1 && tex.width > 1)
            {
                NormalImage_KeyAssign = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), Game.UNITY_SCALE, 0, SpriteMeshType.Tight, GetComponent<SpriteRenderer>().sprite.border);
                if (SaveData.Common.KeyAssign)
                {
                    NormalImage = NormalImage_KeyAssign;
                }
            }
        }
        GetComponent<SpriteRenderer>().sprite = NormalImage;
    }

    /// <summary>
    /// Follows SetPressedImage's rules: a repeated name skips loading and null clears
    /// SelectedImage. setKeyAssign has no default here.
    /// </summary>
    public void SetSelectedImage(string str,bool setKeyAssign)
    {
        if (str != "" && str != null && str != SelectedImageName)
        {
            Texture2D tex = Game.LoadImage(str);
            SelectedImage_NotKeyAssign = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), Game.UNITY_SCALE, 0, SpriteMeshType.Tight, GetComponent<SpriteRenderer>().sprite.border);
            SelectedImage = SelectedImage_NotKeyAssign;
            SelectedImageName = str;
            if (setKeyAssign)
            {
                SetSelectedImage_Key(str);
            }
        }
        if (str == null)
        {
            SelectedImage = null;
        }
        // While selected, the shown sprite is the selected one, not the normal one.
        if (!isSelected) NormalImage = GetComponent<SpriteRenderer>().sprite;
    }
    public void SetSelectedImage_Key(string str)
    {
        if (str != "" && str != null)
        {
            str = getKeyPath(str);

            Texture2D tex = Game.LoadImage(str);
            if (tex.height > 1 && tex.width > 1)
            {
                SelectedImage_KeyAssign = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), Game.UNITY_SCALE, 0, SpriteMeshType.Tight, GetComponent<SpriteRenderer>().sprite.border);
                if (SaveData.Common.KeyAssign)
                {
                    SelectedImage = SelectedImage_KeyAssign;
                }
            }
        }
    }

    /// <summary>
    /// Maps a base image name to its file under "ui/key/". When GameInitialize.isSubmitkeySwap is
    /// set, four names get alternates: "b01_on" becomes "ui/key/b01a_on", while without the swap it
    /// is "ui/key/b01_on". Unlisted names pass through unchanged.
    /// </summary>
    private string getKeyPath(string str)
    {
        if (GameInitialize.isSubmitkeySwap)
        {
            switch (str)
            {
                case "b01_off":
                    str = "b01a_off";
                    break;
                case "b01_on":
                    str = "b01a_on";
                    break;
                case "c03b_off":
                    str = "c03b2_off";
                    break;
                case "c03b_on":
                    str = "c03b2_on";
                    break;
            }
        }
        return "ui/key/" + str;
    }

    /// <summary>
    /// Destroys any previous selected object, then parents obj to this button and matches its
    /// active state to isSelected; obj must not be null.
    /// </summary>
    public void SetSelectedObject(GameObject obj)
    {
        if (SelectedObject != null)
        {
            Destroy(SelectedObject);
        }
        SelectedObject = obj;
        SelectedObject.transform.SetParent(this.transform);
        SelectedObject.SetActive(isSelected);
    }

    /// <summary>
    /// Normal is set first so the renderer shows it when SetPressedImage records the renderer's
    /// sprite as NormalImage.
    /// </summary>
    public void SetImage(string normal, string pressed = null, bool setKeyAssign = false)
    {
        SetNormalImage(normal, setKeyAssign);
        SetPressedImage(pressed, setKeyAssign);
    }

    /// <summary>
    /// Replaces any earlier text object with a centered one at InitialPos. Its rect takes the
    /// renderer's bounds size, and Priority + 1 is passed to Game.NewText. Null text leaves the
    /// current text as it is.
    /// </summary>
    public void SetText(string text, int pt, Color c = new Color())
    {
        if (text != null)
        {
            if (Text != null)
            {
                Destroy(Text);
            }
            Bounds bounds = GetComponent<Renderer>().bounds;
            GameObject obj = Game.NewText(InitialPos.x, InitialPos.y, (int)Priority + 1, text, pt, new Rect(InitialPos.x, InitialPos.y, bounds.size.x, bounds.size.y), c, Game.TextAlign.Center);
            obj.transform.parent = this.transform;
            Text = obj;
        }
    }

    /// <summary>
    /// Unity calls this when the pointer leaves the collider; it drops any pressed look and clears
    /// isPress.
    /// </summary>
    void OnMouseExit()
    {
        if (SelectedImage != null)
        {
            GetComponent<SpriteRenderer>().sprite = isSelected ? SelectedImage : NormalImage;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = NormalImage;
        }
        isPress = false;
    }

    /// <summary>
    /// OnSelected runs before isSelected is set, so the callback still sees the old state. The
    /// sound plays only when playSound is true and SE_Selected is not negative.
    /// </summary>
    public void Select(bool playSound = true)
    {
        if (OnSelected != null)
        {
            OnSelected();
        }
        if (playSound && SE_Selected >= 0)
        {
            SoundController.PlaySE(SE_Selected);
        }
        isSelected = true;
        if (SelectedImage != null)
        {
            GetComponent<SpriteRenderer>().sprite = SelectedImage;
        }
    }

    public void UnSelect()
    {
        if (OnUnSelected != null)
        {
            OnUnSelected();
        }
        isSelected = false;
        // Without a SelectedImage the sprite was never swapped on Select, so there is nothing to
        // restore.
        if (SelectedImage != null)
        {
            GetComponent<SpriteRenderer>().sprite = NormalImage;
        }
    }
}
