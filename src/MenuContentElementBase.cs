/*
 * Represents one selectable row of a menu as a MonoBehaviour. The Create methods build its text,
 * sprites and buttons as children, recording them in meshList and spriteList and, for
 * status-dependent visuals, in statusObjects. Select, UnSelect, Focus and UnFocus change the
 * single elementStatus field, and UpdateStatusObject then activates only the objects registered
 * under that status. Select binds this element's buttons into the scene's key shortcut slots and
 * UnSelect releases them. Key routes key codes either to moves between linked neighbour elements
 * or to the callbacks. parentMenu must be assigned before Select, UnSelect or UpdateAlpha run,
 * since they dereference it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuContentElementBase : MonoBehaviour
{
    // 他の要素への参照
    public MenuContentBase parentMenu;

    /// <summary>
    /// Current state; starts at the enum's zero value. IsSelect and IsFocus read it, and
    /// UpdateStatusObject uses it to choose which registered objects are visible.
    /// </summary>
    MenuElementStatus elementStatus;
    /// <summary>この要素が選択状態になった時に呼ばれる関数</summary>
    public System.Action OnSelect;
    /// <summary>この要素が選択解除状態になった時に呼ばれる関数</summary>
    public System.Action OnUnSelect;
    /// <summary>この要素が決定状態になった時に呼ばれる関数</summary>
    public System.Action OnSubmit;
    /// <summary>上移動キー入力すると呼ばれる</summary>
    public System.Action<KeyInput.KeyPhase> OnUp;
    /// <summary>下移動キー入力すると呼ばれる</summary>
    public System.Action<KeyInput.KeyPhase> OnDown;
    /// <summary>右キー入力すると呼ばれる</summary>
    public System.Action<KeyInput.KeyPhase> OnRight;
    /// <summary>左キー入力すると呼ばれる</summary>
    public System.Action<KeyInput.KeyPhase> OnLeft;
    /// <summary>R1キー入力すると呼ばれる</summary>
    public System.Action OnR1;
    /// <summary>L1キー入力すると呼ばれる</summary>
    public System.Action OnL1;

    // 各方向へ移動できる要素
    public MenuContentElementBase UpElement;
    public MenuContentElementBase DownElement;
    public MenuContentElementBase RightElement;
    public MenuContentElementBase LeftElement;

    /// <summary>
    /// Buttons stored here are written into the scene's shortcut slots by Select and cleared by
    /// UnSelect; CreateTypeB, CreateTypeC and CreateOneButton fill Left, Right and Submit.
    /// </summary>
    public Button UpButton;
    public Button DownButton;
    public Button LeftButton;
    public Button RightButton;
    public Button SubmitButton;

    /// <summary>
    /// Run by UpdateElement; MenuContentSystem uses it to pull the saved setting back into the
    /// row's displayed value.
    /// </summary>
    public System.Action OnUpdate;

    /// <summary>
    /// Each status maps to the objects that should be active only while the element is in that
    /// status; objects not listed here are never toggled.
    /// </summary>
    public Dictionary<MenuElementStatus, List<GameObject>> statusObjects = new Dictionary<MenuElementStatus, List<GameObject>>();

    protected List<TextMesh> meshList = new List<TextMesh>();  // このオブジェクトが管理するテキスト情報を保持するリスト
    protected List<SpriteBase> spriteList = new List<SpriteBase>();  // この要素が管理するスプライト情報を保持するリスト

    /// <summary>
    /// Sound effect ids; any negative value suppresses that sound, because every play call is
    /// guarded by a &gt;= 0 check.
    /// </summary>
    public int SE_Submit = GameInitialize.DEFINITION.SE.submit_default;// -。*確定ボタン
    public int SE_Select = GameInitialize.DEFINITION.SE.select_default;// -。*選択
    public int SE_Cancel = GameInitialize.DEFINITION.SE.cancel_default;// -。*キャンセル


    //=====================================================================

    // 選択中か？
    public bool IsSelect { get { return elementStatus == MenuElementStatus.Selected; } }
    // フォーカス中か？
    public bool IsFocus { get { return elementStatus == MenuElementStatus.Focused; } }

    //=====================================================================

    //タイトル
    public void CreateTypeA(string text_title, string text_popup, int priority)
    {
        // メインテキスト
        TextMesh mesh_title = Game.CreateText(-20, 0, text_title, Color.white, TextAnchor.MiddleRight, 56, priority, transform);
        mesh_title.name = "title";
        meshList.Add(mesh_title);

        // 背景
        SpriteBase selectBg = Game.NewSpriteSlice(0, 0, "selbg_on", priority + 1,
        new Vector2(380 * 1.0f, 50 * 1.0f), new Vector4(40 * 1.0f, 0 * 1.0f, 40 * 1.0f, 0 * 1.0f), SpriteDrawMode.Sliced, false);
        // Parent first so that localPosition is relative to this element; the background sits at x
        // 200, to the right of the right-anchored title, which ends at x -20.
        selectBg.transform.SetParent(transform);
        selectBg.transform.localPosition = new Vector3(200.0f, 0.0f, selectBg.transform.localPosition.z);
        // Loops the background's alpha back and forth once per second toward
        // GameInitialize.ButtonAnimation_iTweenAlpha.
        iTween.ColorTo(selectBg.gameObject, iTween.Hash("a", GameInitialize.ButtonAnimation_iTweenAlpha, "time", 1.0f, "loopType", "pingpong"));

        // The list is created on first use so that a second Create call appends to the same
        // Selected entry instead of failing on a duplicate key.
        if (!statusObjects.ContainsKey(MenuElementStatus.Selected)) statusObjects.Add(MenuElementStatus.Selected, new List<GameObject>());
        statusObjects[MenuElementStatus.Selected].Add(selectBg.gameObject);
        spriteList.Add(selectBg);

        // 説明ポップアップ
        if (!string.IsNullOrEmpty(text_popup))
        {
            // サブテキストの作成
            TextMesh mesh_query = Game.CreateText(0f, 0, text_popup, new Color(32f / 255, 32f / 255, 32f / 255, 1.0f), TextAnchor.MiddleCenter, 28, priority + 6, transform);
            meshList.Add(mesh_query);

            // The popup back is sized from the rendered text width plus 40, so that it always
            // wraps the text whatever its length.
            float width = mesh_query.gameObject.GetComponent<MeshRenderer>().bounds.size.x;
            SpriteBase popupBack = Game.NewSpriteSlice(0, 0, "notice_back_01", priority + 5,
            new Vector2(width + 40, 40 * 1.0f), new Vector4(20 * 1.0f, 20 * 1.0f, 20 * 1.0f, 20 * 1.0f), SpriteDrawMode.Sliced, false);
            popupBack.transform.SetParent(transform);
            popupBack.transform.localPosition = new Vector3(200.0f, 30.0f, popupBack.transform.localPosition.z);

            // The text is moved under the popup back, so deactivating the back through
            // statusObjects also hides the text.
            mesh_query.transform.SetParent(popupBack.transform);
            mesh_query.transform.localPosition = new Vector3(0.0f, 0, mesh_query.transform.localPosition.z);

            // The Selected key is guaranteed to exist here because it was added above.
            statusObjects[MenuElementStatus.Selected].Add(popupBack.gameObject);
            spriteList.Add(popupBack);
        }
    }

    public void CreateTypeB(int priority)
    {
        // 両矢印ボタン
        Button yazirushi_l = Game.NewButton(0, 0, "oparw_l_off", false, priority);
        yazirushi_l.transform.SetParent(transform);
        yazirushi_l.transform.localPosition = new Vector3(40, 0, yazirushi_l.transform.localPosition.z);
        yazirushi_l.SetPressedImage("oparw_l_on");
        // A press first makes this the selected element in the parent menu. The click is then
        // routed through KeyLeft with the Press phase, so it moves to LeftElement if one is set
        // and then fires OnLeft, exactly like the left key.
        yazirushi_l.OnPressed = SelectThis;
        yazirushi_l.OnClicked = () => { KeyLeft(KeyInput.KeyPhase.Press); };
        spriteList.Add(yazirushi_l);

        Button yazirushi_r = Game.NewButton(0, 0, "oparw_r_off", false, priority);
        yazirushi_r.transform.SetParent(transform);
        yazirushi_r.transform.localPosition = new Vector3(360, 0, yazirushi_r.transform.localPosition.z);
        yazirushi_r.SetPressedImage("oparw_r_on");
        yazirushi_r.OnPressed = SelectThis;
        yazirushi_r.OnClicked = () => { KeyRight(KeyInput.KeyPhase.Press); };
        spriteList.Add(yazirushi_r);

        // Recording the arrows lets Select bind them as the left and right shortcuts.
        LeftButton = yazirushi_l;
        RightButton = yazirushi_r;
    }

    public void CreateTypeC(int priority)
    {
        // 決定ボタン
        Button box_s = Game.NewEmptyButton(0f, 0, 280 * 1.0f, 40 * 1.0f, priority);
        box_s.transform.SetParent(transform);
        box_s.transform.localPosition = new Vector3(200.0f, 0.0f, box_s.transform.localPosition.z);
        box_s.OnPressed = SelectThis;
        box_s.OnClicked = Submit;
        spriteList.Add(box_s);

        SubmitButton = box_s;
    }

    /// <summary>
    /// OnClick serves both as the button's click handler and as OnSubmit, so the Return key runs it
    /// too. Because SubmitButton is set, Submit plays no SE_Submit for this element.
    /// </summary>
    public void CreateOneButton(string text_button, int priority, System.Action OnClick)
    {
        // ボタン点灯状態のスプライト作成
        Button button = Game.NewButton(0f, 0f, "selbt_off", false, priority);  // スプライトの生成（通常時と点灯時）
        button.transform.SetParent(transform);
        button.transform.localPosition = new Vector3(200.0f, 0.0f, button.transform.localPosition.z);
        button.SetPressedImage("selbt_on");
        button.OnPressed = SelectThis;
        button.OnClicked = OnClick;
        SubmitButton = button;
        spriteList.Add(button);

        TextMesh mesh_t = Game.CreateText(0, 0, text_button, Color.white, TextAnchor.MiddleCenter, 56, priority + 1, button.transform);
        meshList.Add(mesh_t);

        OnSubmit = OnClick;
    }

    //=====================================================================

    public void Select(bool playSelectSound = true)
    {
        // The status must be set before UpdateStatusObject, which reads it.
        elementStatus = MenuElementStatus.Selected;

        // ショートカット設定
        if (UpButton != null) parentMenu.parentScene.key.ShortcutUp = UpButton;
        if (DownButton != null) parentMenu.parentScene.key.ShortcutDown = DownButton;
        if (LeftButton != null) parentMenu.parentScene.key.ShortcutLeft = LeftButton;
        if (RightButton != null) parentMenu.parentScene.key.ShortcutRight = RightButton;
        if (SubmitButton != null) parentMenu.parentScene.key.ShortcutSubmit = SubmitButton;
        parentMenu.parentScene.key.ShortcutCancel = null;

        UpdateStatusObject();

        // OnSelect通知
        if (OnSelect != null) OnSelect();
        if (playSelectSound && SE_Select >= 0)
        {
            SoundController.PlaySE(SE_Select);
        }
    }

    public void UnSelect(bool playCancelSound = false)
    {
        // キャンセルSE
        if (elementStatus != MenuElementStatus.None)
        {
            if (playCancelSound && SE_Cancel >= 0)
            {
                SoundController.PlaySE(SE_Cancel);
            }
        }
        elementStatus = MenuElementStatus.None;

        // ショートカット解除
        if (UpButton != null && parentMenu.parentScene.key.ShortcutUp != null && parentMenu.parentScene.key.ShortcutUp == UpButton)
        {
            if (parentMenu.parentScene.key.ShortcutUp.NormalImage != null)
                parentMenu.parentScene.key.ShortcutUp.GetComponent<SpriteRenderer>().sprite = parentMenu.parentScene.key.ShortcutUp.NormalImage;
            parentMenu.parentScene.key.ShortcutUp = null;
        }
        if (DownButton != null && parentMenu.parentScene.key.ShortcutDown != null && parentMenu.parentScene.key.ShortcutDown == DownButton)
        {
            if (parentMenu.parentScene.key.ShortcutDown.NormalImage != null)
                parentMenu.parentScene.key.ShortcutDown.GetComponent<SpriteRenderer>().sprite = parentMenu.parentScene.key.ShortcutDown.NormalImage;
            parentMenu.parentScene.key.ShortcutDown = null;
        }
        if (LeftButton != null && parentMenu.parentScene.key.ShortcutLeft != null && parentMenu.parentScene.key.ShortcutLeft == LeftButton)
        {
            if (parentMenu.parentScene.key.ShortcutLeft.NormalImage != null)
                parentMenu.parentScene.key.ShortcutLeft.GetComponent<SpriteRenderer>().sprite = parentMenu.parentScene.key.ShortcutLeft.NormalImage;
            parentMenu.parentScene.key.ShortcutLeft = null;
        }
        if (RightButton != null && parentMenu.parentScene.key.ShortcutRight != null && parentMenu.parentScene.key.ShortcutRight == RightButton)
        {
            if (parentMenu.parentScene.key.ShortcutRight.NormalImage != null)
                parentMenu.parentScene.key.ShortcutRight.GetComponent<SpriteRenderer>().sprite = parentMenu.parentScene.key.ShortcutRight.NormalImage;
            parentMenu.parentScene.key.ShortcutRight = null;
        }
        if (SubmitButton != null && parentMenu.parentScene.key.ShortcutSubmit != null && parentMenu.parentScene.key.ShortcutSubmit == SubmitButton)
        {
            if (parentMenu.parentScene.key.ShortcutSubmit.NormalImage != null)
                parentMenu.parentScene.key.ShortcutSubmit.GetComponent<SpriteRenderer>().sprite = parentMenu.parentScene.key.ShortcutSubmit.NormalImage;
            parentMenu.parentScene.key.ShortcutSubmit = null;
        }
        // Once the parent menu reports no selected element, the scene's BackButton becomes the
        // cancel shortcut again.
        if (parentMenu.GetSelectedElement() == null && parentMenu.parentScene.BackButton != null)
        {
            parentMenu.parentScene.key.ShortcutCancel = parentMenu.parentScene.BackButton;
        }

        UpdateStatusObject();

        // OnUnSelect通知
        if (OnUnSelect != null) OnUnSelect();
    }

    void UpdateStatusObject()
    {
        // Duplicates are filtered so that an object listed under several statuses is toggled once
        // per pass. All hides run before all shows, so an object registered under both the current
        // status and another one ends up active. For example, if the popup is listed under
        // Selected only and the status is Focused, the popup is hidden.
        List<GameObject> shows = new List<GameObject>();
        List<GameObject> hides = new List<GameObject>();
        foreach (MenuElementStatus status in statusObjects.Keys)
        {
            foreach (GameObject go in statusObjects[status])
            {
                if (status == elementStatus)
                {
                    if (!shows.Contains(go)) shows.Add(go);
                }
                else
                {
                    if (!hides.Contains(go)) hides.Add(go);
                }
            }
        }
        foreach (GameObject go in hides) go.SetActive(false);
        foreach (GameObject go in shows) go.SetActive(true);
    }

    public void Focus()
    {
        // Focus never downgrades a selected element; it only refreshes the visuals.
        if (elementStatus != MenuElementStatus.Selected)
        {
            elementStatus = MenuElementStatus.Focused;
        }

        UpdateStatusObject();
    }

    public void UnFocus()
    {
        // Only a focused element returns to None, so UnFocus leaves a selection intact.
        if (elementStatus == MenuElementStatus.Focused)
        {
            elementStatus = MenuElementStatus.None;
        }

        UpdateStatusObject();
    }

    //=====================================================================

    public void Key(KeyCode keyCode, KeyInput.KeyPhase phase)
    {
        switch (keyCode)
        {
            case KeyCode.UpArrow: KeyUp(phase); break;
            case KeyCode.DownArrow: KeyDown(phase); break;
            case KeyCode.LeftArrow: KeyLeft(phase); break;
            case KeyCode.RightArrow: KeyRight(phase); break;
            case KeyCode.Return: Submit(); break;
            case KeyCode.Escape: UnSelect(true); break;
            case KeyCode.S: KeyR1(); break;
            case KeyCode.A: KeyL1(); break;
        }
    }

    //=====================================================================
    protected void SelectThis()
    {
        // Without a parent menu, a press does nothing.
        if (parentMenu != null)
        {
            parentMenu.SelectElement(this);
        }
    }

    protected void Submit()
    {
        // Submit selects first, then runs OnSubmit, and plays the submit sound only for elements
        // without a SubmitButton.
        SelectThis();

        if (OnSubmit != null) OnSubmit();

        if (SubmitButton == null)
        {
            // 決定SE
            if (SE_Submit >= 0)
            {
                SoundController.PlaySE_OneShot(SE_Submit);
            }
        }
    }

    void KeyUp(KeyInput.KeyPhase phase)
    {
        // Only the Press phase moves the selection, but every phase is forwarded to OnUp. The
        // current element is unselected first and the neighbour selected second, so the shortcut
        // slots end up holding the neighbour's buttons.
        if (phase == KeyInput.KeyPhase.Press)
        {
            if (UpElement != null)
            {
                UnSelect();
                UpElement.Select();
            }
        }

        if (OnUp != null) OnUp(phase);
    }

    void KeyDown(KeyInput.KeyPhase phase)
    {
        // Same pattern as KeyUp, using DownElement and OnDown.
        if (phase == KeyInput.KeyPhase.Press)
        {
            if (DownElement != null)
            {
                UnSelect();
                DownElement.Select();
            }
        }

        if (OnDown != null) OnDown(phase);
    }

    void KeyLeft(KeyInput.KeyPhase phase)
    {
        // Same pattern as KeyUp, using LeftElement and OnLeft.
        if (phase == KeyInput.KeyPhase.Press)
        {
            if (LeftElement != null)
            {
                UnSelect();
                LeftElement.Select();
            }
        }

        if (OnLeft != null) OnLeft(phase);
    }

    void KeyRight(KeyInput.KeyPhase phase)
    {
        // Same pattern as KeyUp, using RightElement and OnRight.
        if (phase == KeyInput.KeyPhase.Press)
        {
            if (RightElement != null)
            {
                UnSelect();
                RightElement.Select();
            }
        }

        if (OnRight != null) OnRight(phase);
    }

    void KeyR1()
    {
        if (OnR1 != null) OnR1();
    }

    void KeyL1()
    {
        if (OnL1 != null) OnL1();
    }
    public void UpdateElement()
    {
        if (OnUpdate != null) OnUpdate();
    }

    public void UpdateAlpha()
    {
        // Only the alpha channel is replaced with parentMenu.Alpha; each text and sprite keeps its
        // own RGB.
        foreach (var mesh in meshList)
        {
            Color temp = mesh.color;
            temp.a = parentMenu.Alpha;
            mesh.color = temp;
        }
        foreach (var sprite in spriteList)
        {
            Color temp = sprite.GetComponent<SpriteRenderer>().color;
            temp.a = parentMenu.Alpha;
            sprite.GetComponent<SpriteRenderer>().color = temp;
        }
    }
}
