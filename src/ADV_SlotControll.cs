/*
 * Holds a fixed set of character slots under this object and lays out the shown characters that
 * have no fixed position.
 */
using UnityEngine;

/// <summary>
/// キャラとかその他を追加できるゲームオブジェクトにつける。
///　管理クラスみたいなもの
/// </summary>
public class ADV_SlotControll:MonoBehaviour 
{

	public bool AutoPosition;//キャラを重ねて表示する場合は自動表示になる

	public CharacterADV[] slots;

	/// <summary>
	/// スロット 0～9 を子として作る（名前はスロット番号。吹き出しが SLOT/n で探す）
	/// </summary>
	public void Create()
	{
		slots = new CharacterADV[SaveData.ADV_SLOT_SIZE];
		for (int i = 0; i < slots.Length; i++)
		{
			GameObject g = new GameObject(i.ToString());
			g.transform.SetParent(transform, false);
			// Slot i sits at z = −(PRIORITY_SLOT0 + i · PRIORITY_SLOT_RANGE), so higher slots draw
			// in front, and each slot's sprites take their depths from that priority.
			float priority = PriorityManager.PRIORITY_SLOT0 + i * PriorityManager.PRIORITY_SLOT_RANGE;
			g.transform.localPosition = new Vector3(0, 0, -priority);
			slots[i] = g.AddComponent<CharacterADV>();
			slots[i].Priority = priority;
		}
	}

	public CharacterADV this[int i]
	{
		// Out-of-range indices are clamped; e.g. −1 gives slot 0.
		get { return slots[Mathf.Clamp(i, 0, slots.Length - 1)]; }
	}

	/// <summary>
	/// 位置を指定されていないキャラを左から等間隔に並べる
	/// </summary>
	public void Arrange(float time = 0)
	{
		if (!AutoPosition) return;
		int count = 0;
		foreach (CharacterADV c in slots)
		{
			if (c.IsShown && !c.fixedPos) count++;
		}
		int n = 0;
		foreach (CharacterADV c in slots)
		{
			if (c.IsShown && !c.fixedPos)
			{
				n++;
				// Spreads count characters evenly; with two, they land at one third and two thirds
				// of the width.
				float x = -MyResolutionSystem.EngineResolutionX / 2f + MyResolutionSystem.EngineResolutionX * n / (count + 1f);
				c.MoveTo(new Vector3(x, 0, c.transform.localPosition.z), time);
			}
		}
	}

	public void Clear()
	{
		foreach (CharacterADV c in slots)
		{
			c.Clear();
		}
	}
}
