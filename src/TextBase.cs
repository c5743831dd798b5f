using UnityEngine;

/// <summary>
/// テキストプレハブに付く部品。縁取り用の影テキストをまとめるオブジェクトを持つ。
/// </summary>
public class TextBase : MonoBehaviour
{
	public GameObject outline;
}
