/*
 * Extension helpers that recolor an object together with its children's sprites and text meshes,
 * read its rendered size, and convert between screen-centred world coordinates and top-left pixel
 * coordinates using the engine resolution.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameObjectの色・位置・大きさを扱う拡張メソッド
/// </summary>
public static class GameExtention
{
	/// <summary>
	/// 自分と子のスプライト・テキストの透明度を変える
	/// </summary>
	public static void SetAlpha(this GameObject obj, float alpha)
	{
		// Inactive children are included, so parts that are hidden now keep the new alpha when
		// shown later. Only alpha changes; RGB stays.
		foreach (SpriteRenderer r in obj.GetComponentsInChildren<SpriteRenderer>(true)) {
			Color c = r.color;
			c.a = alpha;
			r.color = c;
		}
		foreach (TextMesh t in obj.GetComponentsInChildren<TextMesh>(true)) {
			Color c = t.color;
			c.a = alpha;
			t.color = c;
		}
	}

	public static Color GetColor(this GameObject obj)
	{
		// Only the object itself is checked, not its children. With neither component present, the
		// result is white.
		if (obj.GetComponent<SpriteRenderer>() != null) return obj.GetComponent<SpriteRenderer>().color;
		if (obj.GetComponent<TextMesh>() != null) return obj.GetComponent<TextMesh>().color;
		return Color.white;
	}

	public static void SetColor(this GameObject obj, Color color)
	{
		foreach (SpriteRenderer r in obj.GetComponentsInChildren<SpriteRenderer>(true)) {
			r.color = color;
		}
		foreach (TextMesh t in obj.GetComponentsInChildren<TextMesh>(true)) {
			t.color = color;
		}
	}

	// ワールド座標での幅と高さ（= 1280x720座標系のピクセル）
	public static float Width(this GameObject obj)
	{
		Renderer r = obj.GetComponent<Renderer>();
		// bounds is in world space, so scale and rotation are already applied. An object without a
		// Renderer reports 0.
		return r != null ? r.bounds.size.x : 0f;
	}

	public static float Height(this GameObject obj)
	{
		Renderer r = obj.GetComponent<Renderer>();
		return r != null ? r.bounds.size.y : 0f;
	}

	/// <summary>
	/// ワールド座標から画面左上原点のピクセル座標へ
	/// </summary>
	public static Vector2 Pos2(this GameObject obj, Vector3 worldPos)
	{
		// At 1280x720, world (0,0) maps to (640,360) and world (-640,360) maps to (0,0). The z of
		// worldPos is dropped.
		return new Vector2(worldPos.x + MyResolutionSystem.EngineResolutionX / 2f, -worldPos.y + MyResolutionSystem.EngineResolutionY / 2f);
	}

	/// <summary>
	/// 画面左上原点のピクセル座標からワールド座標へ（zはそのまま）
	/// </summary>
	public static Vector3 Pos3(this GameObject obj, float x, float y)
	{
		// This is the inverse of Pos2: pixel (640,360) at 1280x720 gives world (0,0) with the
		// object's current z.
		return new Vector3(x - MyResolutionSystem.EngineResolutionX / 2f, -y + MyResolutionSystem.EngineResolutionY / 2f, obj.transform.position.z);
	}

	public static void SetZ(this GameObject obj, float z)
	{
		Vector3 p = obj.transform.position;
		p.z = z;
		obj.transform.position = p;
	}

	public static float Z(this GameObject obj)
	{
		return obj.transform.position.z;
	}

	public static GameObject[] GetChildren(Transform parent)
	{
		List<GameObject> children = new List<GameObject>();
		// Only direct children are collected, in the transform's child order.
		foreach (Transform child in parent) {
			children.Add(child.gameObject);
		}
		return children.ToArray();
	}
}
