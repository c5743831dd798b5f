/*
 * Places, scales and animates a sprite using top-left pixel coordinates with y pointing down,
 * converted to centred, y-up world space. setPos and setLocalPos align the sprite's top-left
 * corner using its renderer bounds. Update runs OnUpdate before stepping any frame animation.
 */
using UnityEngine;

/// <summary>
/// ゲームの描画部品。SpriteRendererと同じオブジェクトに付き、Game.NewSprite等で作られる。
/// 座標は画面左上を原点としたピクセル座標（y下向き）で扱う。
/// </summary>
public class SpriteBase : MonoBehaviour
{
	public Vector2 InitialPos;	// 左上のスクリーン座標
	public Vector2 Size;		// テクスチャのピクセルサイズ
	public string ImageName;
	public float Priority;
	public System.Action OnUpdate;

	Sprite[] animationFrames;
	int animationInterval;
	int animationCount;

	public float X { get { return transform.position.x; } }
	public float Y { get { return transform.position.y; } }

	public float Width()
	{
		return gameObject.Width();
	}

	public float Height()
	{
		return gameObject.Height();
	}

	// 左上を(x, y)に合わせたときの中心のワールド座標
	Vector3 TopLeftToCenter(float x, float y, float scaleX, float scaleY, float z)
	{
		// With no Renderer the size is zero and the point returned is the corner itself. For
		// example, on a 1280×720 screen, (0, 0) with 100×50 bounds gives (-590, 335).
		Vector3 size = GetComponent<Renderer>() != null ? GetComponent<Renderer>().bounds.size : Vector3.zero;
		return new Vector3(
			x - MyResolutionSystem.EngineResolutionX / 2f + size.x / 2f * scaleX,
			-y + MyResolutionSystem.EngineResolutionY / 2f - size.y / 2f * scaleY,
			z);
	}

	public void setPos(float x, float y, float scaleX = 1f, float scaleY = 1f)
	{
		transform.position = TopLeftToCenter(x, y, scaleX, scaleY, transform.position.z);
	}

	public void setLocalPos(float x, float y, float scaleX = 1f, float scaleY = 1f)
	{
		transform.localPosition = TopLeftToCenter(x, y, scaleX, scaleY, transform.localPosition.z);
	}

	public void setCenterPos(float x, float y, Vector2 scale)
	{
		// Here (x, y) becomes the centre directly, with no bounds offset.
		transform.position = new Vector3(x - MyResolutionSystem.EngineResolutionX / 2f, -y + MyResolutionSystem.EngineResolutionY / 2f, transform.position.z);
	}

	public void RestoreInitialPos()
	{
		setPos(InitialPos.x, InitialPos.y);
	}

	/// <summary>
	/// 作成時の大きさに対する倍率で拡大縮小する
	/// </summary>
	public void Scale(Vector3 scale)
	{
		transform.localScale = MyResolutionSystem.Deconversion(new Vector3(scale.x * Game.UNITY_SCALE, scale.y * Game.UNITY_SCALE, 1));
	}

	public void Scale(float scale)
	{
		Scale(new Vector3(scale, scale, 1));
	}

	public void SetTexture(string image)
	{
		Texture2D t = Game.LoadImage(image);
		// The sprite is pivoted at its centre with Game.UNITY_SCALE pixels per unit, and Size
		// records the texture's pixel size.
		GetComponent<SpriteRenderer>().sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), Game.UNITY_SCALE);
		Size = new Vector2(t.width, t.height);
		ImageName = image;
	}

	/// <summary>
	/// frameIntervalフレームごとに画像を切り替えるアニメーション
	/// </summary>
	public void SetAnimation(int frameInterval, string[] frames)
	{
		animationFrames = Game.NewFrameAnimation(frames);
		// Intervals below 1 become 1, which also keeps the division in Update from being by zero.
		animationInterval = Mathf.Max(1, frameInterval);
		animationCount = 0;
	}

	void Update()
	{
		if (OnUpdate != null) OnUpdate();
		if (animationFrames != null && animationFrames.Length > 0) {
			animationCount++;
			// With interval 3, counts 3 to 5 show frame 1 and counts 6 to 8 show frame 2, wrapping
			// around by the frame count.
			GetComponent<SpriteRenderer>().sprite = animationFrames[(animationCount / animationInterval) % animationFrames.Length];
		}
	}
}
