/*
 * Base class for a menu spread over several pages, which adds left and right arrow buttons and an
 * "n/max" label. A subclass sets the page count through SetPageMax. SetPage clamps the page index,
 * updates the label, calls UpdateElements and then asks Unity to unload unused assets. The arrows
 * step through the pages with wraparound and are bound to the L1 and R1 shortcuts.
 */
using UnityEngine;
using UnityEngine.UI;

abstract class MenuContentPage : MenuContentBase
{
	private int page;
	private int page_max;

	protected Button leftButton;
	protected Button rightButton;
	TextMesh pageText;

	protected int Page { get { return page; } }

	public override void Create(CustomMenuSceneBase parentScene, int priority)
	{
		base.Create(parentScene, priority);
		leftButton = Game.NewButton(0, 0, "bs01_l_off", false, priority);
		leftButton.transform.SetParent(transform);
		leftButton.transform.localPosition = new Vector3(-460f, -265f, leftButton.transform.localPosition.z);
		leftButton.SetPressedImage("bs01_l_on", false);
		leftButton.OnClicked = PageDown;
		var keyAssign = Game.keyAssignSprite(leftButton.gameObject, "", "bs01_l_off_sub", KeyAssignType.Swap, priority + 1);
		keyAssign.SetBasePosition(-0.15f, 0.2f);
		rightButton = Game.NewButton(0, 0, "bs01_r_off", false, priority);
		rightButton.transform.SetParent(transform);
		rightButton.transform.localPosition = new Vector3(460f, -265f, leftButton.transform.localPosition.z);
		rightButton.SetPressedImage("bs01_r_on", false);
		rightButton.OnClicked = PageUp;
		keyAssign = Game.keyAssignSprite(rightButton.gameObject, "", "bs01_r_off_sub", KeyAssignType.Swap, priority + 1);
		keyAssign.SetBasePosition(0.15f, 0.2f);
		ShortcutL1 = leftButton;
		ShortcutR1 = rightButton;
		pageText = Game.CreateText(0, -265f, "1/1", Color.white, TextAnchor.MiddleCenter, 56, priority + 3, transform);
	}

	public override void Open(MenuType menuType)
	{
		base.Open(menuType);
	}

	public override void Close()
	{
		base.Close();
	}

	/// <summary>
	/// Stepping past the last page wraps to the first, and PageDown wraps from the first page to
	/// the last. For example, with page_max 3, page 2 goes to 0 here.
	/// </summary>
	protected virtual void PageUp()
	{
		page++;
		if( page >= page_max ) { page = 0; }
		SetPage(page);
	}

	protected virtual void PageDown()
	{
		page--;
		if( page < 0 ) { page = page_max - 1; }
		SetPage(page);
	}

	protected virtual void SetPage(int page)
	{
		this.page = page;
		// The index is clamped into the valid range before the label is built. For example, with
		// page_max 3, a request for page 5 shows index 2 as "3/3".
		if( this.page >= page_max ) { this.page = page_max - 1; }
		else if( this.page < 0 ) { this.page = 0; }
		pageText.text = (this.page + 1) + "/" + page_max;
		UpdateElements();
		//画像をアンロード
		Resources.UnloadUnusedAssets();
	}

	protected void SetPageMax(int page_max)
	{
		this.page_max = page_max;
		// The current page is applied again, so it is clamped to the new count and the label shows
		// the new total.
		SetPage(page);
	}

	public void SetPosArrowL(float posX, float posY)
	{
		leftButton.transform.localPosition = new Vector3(posX, posY, leftButton.transform.localPosition.z);
		UpdatePosPageText();
	}
	public void SetPosArrowR(float posX, float posY)
	{
		rightButton.transform.localPosition = new Vector3(posX, posY, rightButton.transform.localPosition.z);
		UpdatePosPageText();
	}

	private void UpdatePosPageText()
	{
		// The label is placed midway between the two arrows, so moving either arrow recentres it.
		pageText.transform.localPosition = new Vector3(
			(leftButton.transform.localPosition.x + rightButton.transform.localPosition.x) / 2f,
			(leftButton.transform.localPosition.y + rightButton.transform.localPosition.y) / 2f,
			pageText.transform.localPosition.z);
	}
}
