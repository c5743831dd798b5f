/*
 * Builds one gallery tile as a clickable area with stacked sprites, and shows or hides the layers
 * according to how much of its gallery entry is opened. CreateElementThumb must run first, because
 * SetGalleryDataNumber and SetSecret write to the sprites it makes. The focus frame is registered
 * under the Selected status, so the base class toggles it with selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuContentElementGallery : MenuContentElementBase
{
	private int number;
	private SpriteBase thumb;
	private SpriteBase sabun;
	private SpriteBase frame;
	private SpriteBase secret;

	public int Number { get { return number; } }

	public void CreateElementThumb(int priority)
	{
		//ボタン本体
		Button body = Game.NewEmptyButton(0, 0, 250f, 140f, priority);
		body.transform.SetParent(transform);
		body.transform.localPosition = new Vector3(0, 0, body.transform.localPosition.z);
		body.OnClicked = Submit;
		//CG
		thumb = Game.NewSpriteSlice(0, 0, "", priority, new Vector2(250f, 140f));
		thumb.transform.SetParent(transform);
		thumb.transform.localPosition = new Vector3(0, 0, thumb.transform.localPosition.z);
		//差分
		sabun = Game.NewSprite(0, 0, "c10_d", priority + 1);
		sabun.transform.SetParent(transform);
		sabun.transform.localPosition = new Vector3(110f, -55f, sabun.transform.localPosition.z);
		//枠
		frame = Game.NewSprite(0, 0, "c10_b", priority + 2);
		frame.transform.SetParent(transform);
		frame.transform.localPosition = new Vector3(0, 0, frame.transform.localPosition.z);
		//シークレット
		secret = Game.NewSprite(0, 0, "c10", priority + 2);
		secret.transform.SetParent(transform);
		secret.transform.localPosition = new Vector3(0, 0, secret.transform.localPosition.z);
		//選択中時
		SpriteBase frame_focus = Game.NewSprite(0, 0, "c10_c", priority + 3);
		frame_focus.transform.SetParent(transform);
		frame_focus.transform.localPosition = new Vector3(0, 0, frame_focus.transform.localPosition.z);
		// The list is added only when missing, so Dictionary.Add never meets a key that is already
		// held.
		if( !statusObjects.ContainsKey(MenuElementStatus.Selected) ) {
			statusObjects.Add(MenuElementStatus.Selected, new System.Collections.Generic.List<GameObject>());
		}
		statusObjects[MenuElementStatus.Selected].Add(frame_focus.gameObject);
	}

	public void SetGalleryDataNumber(int n)
	{
		number = n;
		int count = -1;
		int opened = -1;
		//回想に出さない画像の場合非表示にする
		if( GalleryDataManager.GetGalleryCount(number, out count, out opened) ) {
			gameObject.SetActive(true);
		} else {
			gameObject.SetActive(false);
			return;
		}
		GalleryData data = GalleryDataManager.GetGalleryData(number);
		thumb.SetTexture(data.thumb);
		SetSecret(opened);
	}

	/// <summary>
	/// With opened at 0 or below, only the secret cover shows. At 1, the image and frame show
	/// instead, and at 2 or more the sabun overlay is added. For example, opened = 2 turns on
	/// thumb, sabun and frame and hides secret.
	/// </summary>
	private void SetSecret(int opened)
	{
		thumb.gameObject.SetActive(1 <= opened);
		sabun.gameObject.SetActive(2 <= opened);
		frame.gameObject.SetActive(1 <= opened);
		secret.gameObject.SetActive(opened <= 0);
	}
}
