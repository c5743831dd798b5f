/*
 * Base class for one menu panel. Subclasses build their rows through the CreateElement helpers,
 * which register each row in elements and parent it under the panel. The panel's active flag is
 * its open state: Open activates it, refreshes the rows and installs its L1/R1 shortcut buttons on
 * parentScene.key, while Close removes them and deselects every row. Each frame, Update sets the
 * rows, texts and sprites to full alpha while a row is selected (or there are no rows) and to 0.4
 * otherwise. Create must run first, so that parentScene is set before Open or Close touch
 * parentScene.key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class MenuContentBase : MonoBehaviour
{
    public CustomMenuSceneBase parentScene;
    protected MenuType contentType;
    private float alpha = 0.4f;
    /// <summary>
    /// Uses activeSelf, so a panel counts as active even when a parent object is hidden.
    /// </summary>
    public bool IsActive { get { return gameObject.activeSelf; } }
    /// <summary>
    /// True when there are no rows, so panels without selectable rows are drawn at full alpha.
    /// </summary>
    public bool IsSelect { get { return elements.Count == 0 || GetSelectedElement() != null; } }

    protected List<MenuContentElementBase> elements = new List<MenuContentElementBase>();
    /// <summary>
    /// Texts and sprites added by helpers such as CreateSeparate; UpdateAlpha fades them along with
    /// the rows.
    /// </summary>
    protected List<TextMesh> meshList = new List<TextMesh>();
    protected List<SpriteBase> spriteList = new List<SpriteBase>();

    public float Alpha { get { return alpha; } }

    /// <summary>
    /// The row focused by SelectDefault. This class never sets it, and while it is null
    /// SelectDefault does nothing.
    /// </summary>
    protected MenuContentElementBase firstElement;

    public Button ShortcutMenu;
    public Button ShortcutOption;
    public Button ShortcutL1;
    public Button ShortcutR1;
    public Button ShortcutPlus;

    public virtual void Create(CustomMenuSceneBase parentScene, int priority)
    {
        this.parentScene = parentScene;
    }

    /// <summary>
    /// Bitwise flag test: true only when every bit of menuType is set in contentType, so a panel
    /// holding several flags answers for each of them.
    /// </summary>
    public bool IsType(MenuType menuType)
    {
        return (contentType & menuType) == menuType;
    }

    public virtual void SelectDefault()
    {
        if (firstElement != null)
        {
            SelectElement(firstElement);
        }
    }

    /// <summary>
    /// Selects the target row and unselects all others, without sound. A target that is not in
    /// elements leaves every row unselected.
    /// </summary>
    public void SelectElement(MenuContentElementBase target)
    {
        foreach (var element in elements)
        {
            if (target == element)
            {
                element.Select(false);
            }
            else
            {
                element.UnSelect(false);
            }
        }
    }

    protected virtual void Update()
    {
        UpdateAlpha();
    }

    /// <summary>
    /// Rows are refreshed on each opening so they show current values. Only non-null shortcuts are
    /// installed, so a panel without them leaves the scene's existing shortcuts in place.
    /// </summary>
    public virtual void Open(MenuType menuType)
    {
        gameObject.SetActive(true);
        UpdateElements();

		if (ShortcutL1 != null)
        {
		    parentScene.key.ShortcutL1 = ShortcutL1;
		}
		if (ShortcutR1 != null)
		{
			parentScene.key.ShortcutR1 = ShortcutR1;
		}
	}

    /// <summary>
    /// A shortcut is cleared only if the scene still holds this panel's button, so closing a panel
    /// cannot remove shortcuts another panel has just installed.
    /// </summary>
    public virtual void Close()
    {
        if (parentScene.key.ShortcutL1 == ShortcutL1)
        {
            parentScene.key.ShortcutL1 = null;
        }
        if (parentScene.key.ShortcutR1 == ShortcutR1)
        {
            parentScene.key.ShortcutR1 = null;
        }

        foreach (var element in elements)
        {
            element.UnSelect(false);
        }

        gameObject.SetActive(false);
    }

    public MenuContentElementBase GetSelectedElement()
    {
        foreach (var element in elements)
        {
            if (element.IsSelect)
            {
                return element;
            }
        }

        return null;
    }

    /// <summary>
    /// Forwards the key to the selected row and reports it as handled, whatever the row does with
    /// it. With no row selected it returns false, so CustomMenuManager can move between tabs.
    /// </summary>
    public virtual bool Key(KeyCode keyCode, KeyInput.KeyPhase phase)
    {
        MenuContentElementBase element = GetSelectedElement();
        if (element != null)
        {
            element.Key(keyCode, phase);
            return true;
        }

        return false;
    }

    //セパレート生成
    protected GameObject CreateSeparate(float x, float y, int priority, string text)
    {
        // The separator's sprite and title text go into spriteList and meshList so they fade with
        // the panel. The text sits left-anchored at x = -365, two priority steps above the sprite.
        GameObject OBJ_SEPARATE = Game.NewGameObject();
        OBJ_SEPARATE.transform.SetParent(transform);
        OBJ_SEPARATE.transform.localPosition = new Vector3(x, y);

        SpriteBase SP_SEPARATE = Game.NewSprite(0, 0, "opt_w_01", priority, false, false, true);
        SP_SEPARATE.transform.SetParent(OBJ_SEPARATE.transform);
        SP_SEPARATE.transform.localPosition = new Vector3(0, 0, SP_SEPARATE.transform.localPosition.z);
        spriteList.Add(SP_SEPARATE);

        TextMesh TEXT_SEPARATE = Game.CreateText(-365, 0, text, new Color(0.1254902f, 0.1254902f, 0.1254902f), TextAnchor.MiddleLeft, 56, priority + 2, OBJ_SEPARATE.transform);
        TEXT_SEPARATE.name = "title";
        meshList.Add(TEXT_SEPARATE);

        return OBJ_SEPARATE;
    }

    //スライダー系の設定項目
    protected MenuContentElementSlider CreateElementSlider(float x, float y, int priority, string text_title, string text_popup, string text_low, string text_high, Action<float> OnValueChange)
    {
        // Uses 10 as the default split.
        return CreateElementSlider(x, y, priority, text_title, text_popup, text_low, text_high, 10, OnValueChange);
    }

    protected MenuContentElementSlider CreateElementSlider(float x, float y, int priority, string text_title, string text_popup, string text_low, string text_high, int split, Action<float> OnValueChange)
    {
        // Slider rows get the title, the popup and the selection background (CreateTypeB).
        MenuContentElementSlider element = CreateElementTypeB<MenuContentElementSlider>(x, y, priority, text_title, text_popup);
        element.CreateSlider(priority, OnValueChange, text_low, text_high, split);
        element.UnSelect(false);
        return element;
    }

    //選択項目の設定項目
    protected MenuContentElementSelect CreateElementSelectB(float x, float y, int priority, string text_title, string text_popup, string[] list, Action<int> OnValueChange)
    {
        MenuContentElementSelect element = CreateElementTypeB<MenuContentElementSelect>(x, y, priority, text_title, text_popup);
        element.CreateSelect(priority, list, OnValueChange);
        element.UnSelect(false);
        return element;
    }
    protected MenuContentElementSelect CreateElementSelectC(float x, float y, int priority, string text_title, string text_popup, string[] list, Action<int> OnValueChange)
    {
        // Same as CreateElementSelectB, but adds the change arrows (CreateTypeC) on top.
        MenuContentElementSelect element = CreateElementTypeC<MenuContentElementSelect>(x, y, priority, text_title, text_popup);
        element.CreateSelect(priority, list, OnValueChange);
        element.UnSelect(false);
        return element;
    }

    //ON OFF形式の設定項目
    protected MenuContentElementONOFF CreateElementSelect(float x, float y, int priority, string text_title, string text_popup, string text_on, string text_off, Action<bool> OnValueChange)
    {
        MenuContentElementONOFF element = CreateElementTypeC<MenuContentElementONOFF>(x, y, priority, text_title, text_popup);
        element.CreateONOFF(priority, text_on, text_off, OnValueChange);
        element.UnSelect(false);
        return element;
    }

    //SaveLoad用要素
    protected MenuContentElementSaveLoad ContentElementSaveLoad(float x, float y, int priority)
    {
        // Only the base setup runs here, so the row stays unselected from CreateElementBase.
        MenuContentElementSaveLoad element = CreateElementBase<MenuContentElementSaveLoad>(x, y);
        element.CreateElementSlot(priority);
        return element;
    }

    //Gallery用要素
    protected MenuContentElementGallery ContentElementGallery(float x, float y, int priority)
    {
        MenuContentElementGallery element = CreateElementBase<MenuContentElementGallery>(x, y);
        element.CreateElementThumb(priority);
        element.UnSelect(false);
        return element;
    }

    //音楽再生用要素
    protected MenuContentElementMusic ContentElementMusic(float x, float y, int priority, int index, string musicTitle)
    {
        MenuContentElementMusic element = CreateElementBase<MenuContentElementMusic>(x, y);
        element.CreateElementMusic(index, musicTitle, priority);
        element.UnSelect(false);
        return element;
    }

    //ボタン配置のみ
    protected MenuContentElementBase CreateElementButton(float x, float y, int priority, string text_title, string text_popup, string text_button, Action OnClick)
    {
        MenuContentElementBase element = CreateElementTypeA<MenuContentElementBase>(x, y, priority, text_title, text_popup);
        element.CreateOneButton(text_button, priority + 2, OnClick);
        element.UnSelect(false);
        return element;
    }

    /// <summary>
    /// Shared by every helper. It creates a GameObject with component T, places it at (x, y) under
    /// this panel, links it back through parentMenu, appends it to elements and unselects it, so
    /// elements keeps creation order.
    /// </summary>
    protected T CreateElementBase<T>(float x, float y) where T : MenuContentElementBase
    {
        T element = Game.NewGameObject().AddComponent<T>();
        element.transform.SetParent(transform);
        element.transform.localPosition = new Vector3(x, y);
        element.parentMenu = this;

        elements.Add(element);
        element.UnSelect(false);

        return element;
    }

    //表題とポップアップ
    protected T CreateElementTypeA<T>(float x, float y, int priority, string text_title, string text_popup) where T : MenuContentElementBase
    {
        T element = CreateElementBase<T>(x, y);
        element.CreateTypeA(text_title, text_popup, priority);
        element.UnSelect(false);
        return element;
    }

    //表題とポップアップと選択背景
    protected T CreateElementTypeB<T>(float x, float y, int priority, string text_title, string text_popup) where T : MenuContentElementBase
    {
        // Type B is type A plus a selection background two priority steps higher. Type C below
        // also adds change arrows at that same priority.
        T element = CreateElementBase<T>(x, y);
        element.CreateTypeA(text_title, text_popup, priority);
        element.CreateTypeB(priority + 2);
        element.UnSelect(false);
        return element;
    }

    //表題とポップアップと選択背景と変更矢印
    protected T CreateElementTypeC<T>(float x, float y, int priority, string text_title, string text_popup) where T : MenuContentElementBase
    {
        T element = CreateElementBase<T>(x, y);
        element.CreateTypeA(text_title, text_popup, priority);
        element.CreateTypeB(priority + 2);
        element.CreateTypeC(priority + 2);
        element.UnSelect(false);
        return element;
    }

    protected virtual void UpdateElements()
    {
        foreach (var element in elements)
        {
            element.UpdateElement();
        }
    }

    /// <summary>
    /// Runs every frame from Update. The rows update themselves first, then every registered text
    /// mesh and sprite takes the panel's alpha and keeps its RGB.
    /// </summary>
    protected virtual void UpdateAlpha()
    {
        if (IsSelect)
        {
            alpha = 1.0f;
        }
        else
        {
            alpha = 0.4f;
        }

        foreach (var element in elements)
        {
            element.UpdateAlpha();
        }

        foreach (var mesh in meshList)
        {
            Color c = mesh.color;
            c.a = Alpha;
            mesh.color = c;
        }

        foreach (var sprite in spriteList)
        {
            // Each sprite must carry a SpriteRenderer. Its colour is read, given the new alpha and
            // written back, because Color is a struct.
            Color c = sprite.GetComponent<SpriteRenderer>().color;
            c.a = Alpha;
            sprite.GetComponent<SpriteRenderer>().color = c;
        }
    }
}
