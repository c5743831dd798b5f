/*
 * Plain data component with public x, y and priority fields and no behaviour.
 */
using UnityEngine;

/// <summary>
/// 位置と優先度を持つアニメーション用の空オブジェクト
/// </summary>
public class MyAnimationObject : MonoBehaviour
{
	public float x;
	public float y;
	public float priority;
}
