/*
 * Keeps a static table from background numbers to image names, looks up the SoundController object
 * once in Awake and registers itself as Game.ActiveViewController; BgNumber scans the table for
 * the image and otherwise adds it under the next number.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ADVシーンのコントローラ。MainScene の下に "ViewController" という名前で置かれる。
/// 背景番号と画像名の対応表、サウンドコントローラへの参照、カメラの描画コールバックを持つ。
/// </summary>
public class ViewController : MonoBehaviour
{
	/// <summary>
	/// 背景番号 → 画像名。ADV_BGControll.ImgBack が番号で引く
	/// </summary>
	public static Dictionary<int, string> BG_PATH = new Dictionary<int, string>();

	public SoundController sound;

	void Awake()
	{
		GameObject obj = GameObject.Find("SoundController");
		if (obj != null)
		{
			sound = obj.GetComponent<SoundController>();
		}
		Game.ActiveViewController = this;
	}

	/// <summary>
	/// 画像名の背景番号を返す。初めての画像は新しい番号で登録する
	/// </summary>
	public static int BgNumber(string image)
	{
		foreach (KeyValuePair<int, string> pair in BG_PATH)
		{
			if (pair.Value == image) return pair.Key;
		}
		// Numbers start at 1: on an empty table the first image gets 1 and the next new one 2,
		// while a known image keeps its number.
		int n = BG_PATH.Count + 1;
		BG_PATH[n] = image;
		return n;
	}

	// CameraScript から呼ばれる。描画前後の処理は今はない
	public void OnPreRender()
	{
	}

	public void OnPostRender()
	{
	}
}
