/*
 * Builds one character from up to three child sprites (body, face and emotion icon), laid out
 * relative to the body. Fade, move, scale and rotate run as coroutines, at most one per kind. Each
 * keeps its step function, so FinishAll can jump any running change to its end value when skipping
 * or when the object becomes active again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラを利用する場合はキャラにつける
/// </summary>
public class CharacterADV:MonoBehaviour{

	public SpriteBase body;
	public SpriteBase face;
	public SpriteBase emo;

	public float Priority;

	/// <summary>
	/// 位置を指定されたか（されていなければ自動配置の対象）
	/// </summary>
	public bool fixedPos;

	public float alpha = 1;

	// 動作中の変化（種類ごとに一つ）。止められても最後の値にできるよう終了処理を持つ
	Dictionary<string, Coroutine> tweens = new Dictionary<string, Coroutine>();
	/// <summary>
	/// Kept alongside tweens under the same key; Tween and TweenRoutine add and remove entries in
	/// both together.
	/// </summary>
	Dictionary<string, Action<float>> tweenSteps = new Dictionary<string, Action<float>>();

	public bool IsShown { get { return body != null; } }

	//立ち絵（体）
	public void SetBody(string image)
	{
		body = Replace(body, image, 0);
		Layout();
	}

	//表情
	public void SetFace(string image)
	{
		face = Replace(face, image, 1);
		Layout();
	}

	//感情アイコン
	public void SetEmo(string image)
	{
		emo = Replace(emo, image, 2);
		Layout();
	}

	public void Clear()
	{
		// Finishing tweens first stops a running one from overwriting the reset values.
		FinishAll();
		SetBody("");
		SetFace("");
		SetEmo("");
		alpha = 1;
		fixedPos = false;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;
	}

	public void SetAlpha(float a)
	{
		alpha = a;
		// Includes inactive children so hidden parts also get the alpha.
		foreach (SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>(true))
		{
			Color c = r.color;
			c.a = a;
			r.color = c;
		}
	}

	public void SetScale(float s)
	{
		transform.localScale = new Vector3(s, s, 1);
	}

	public void FadeTo(float a, float time)
	{
		float from = alpha;
		// The start value is captured now, so a new fade begins from wherever the last one
		// stopped.
		Tween("fade", time, t => SetAlpha(Mathf.Lerp(from, a, t)));
	}

	public void MoveTo(float x, float y, float time)
	{
		// Marks the character as placed so ADV_SlotControll.Arrange leaves it alone; z is kept so
		// the slot's depth stays unchanged.
		fixedPos = true;
		MoveTo(new Vector3(x, y, transform.localPosition.z), time);
	}

	public void MoveTo(Vector3 to, float time)
	{
		Vector3 from = transform.localPosition;
		Tween("move", time, t => transform.localPosition = Vector3.Lerp(from, to, t));
	}

	public void ScaleTo(float s, float time)
	{
		Vector3 from = transform.localScale;
		Tween("scale", time, t => transform.localScale = Vector3.Lerp(from, new Vector3(s, s, 1), t));
	}

	public void RotateTo(float z, float time)
	{
		float from = transform.localEulerAngles.z;
		// LerpAngle takes the shorter way round; e.g. 350 to 10 turns 20 degrees through 0.
		Tween("rotate", time, t => transform.localRotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(from, z, t)));
	}

	/// <summary>
	/// 動作中の変化をすべて最後の状態にする（スキップ時、シーンに戻った時）
	/// </summary>
	public void FinishAll()
	{
		foreach (KeyValuePair<string, Coroutine> pair in tweens)
		{
			if (pair.Value != null) StopCoroutine(pair.Value);
		}
		// The values are copied before the dictionaries are cleared, because the loop below still
		// needs them.
		List<Action<float>> steps = new List<Action<float>>(tweenSteps.Values);
		tweens.Clear();
		tweenSteps.Clear();
		foreach (Action<float> step in steps)
		{
			step(1);
		}
	}

	void OnEnable()
	{
		// 非アクティブの間に止まったコルーチンの分を終わらせる
		FinishAll();
	}

	void Tween(string kind, float time, Action<float> step)
	{
		Coroutine c;
		// A new tween of the same kind replaces the old one without running its end step, and it
		// starts from the current value.
		if (tweens.TryGetValue(kind, out c) && c != null) StopCoroutine(c);
		tweens.Remove(kind);
		tweenSteps.Remove(kind);
		// Coroutines cannot start on an inactive object, so that case, like a zero time, applies
		// the end value at once.
		if (time <= 0 || !isActiveAndEnabled)
		{
			step(1);
			return;
		}
		tweenSteps[kind] = step;
		tweens[kind] = StartCoroutine(TweenRoutine(kind, time, step));
	}

	IEnumerator TweenRoutine(string kind, float time, Action<float> step)
	{
		// Steps receive t / time in [0, 1) and then a final 1; e.g. time 0.5 with 0.2 s frames
		// gives 0, 0.4, 0.8 and 1.
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			step(t / time);
			yield return null;
		}
		step(1);
		tweens.Remove(kind);
		tweenSteps.Remove(kind);
	}

	SpriteBase Replace(SpriteBase old, string image, int layer)
	{
		if (old != null)
		{
			Destroy(old.gameObject);
		}
		if (string.IsNullOrEmpty(image))
		{
			return null;
		}
		SpriteBase s = Game.NewSprite(0, 0, image, Priority + layer, true);
		s.transform.SetParent(transform, false);
		Color c = s.GetComponent<SpriteRenderer>().color;
		// New parts take the current alpha, so a faded character stays faded.
		c.a = alpha;
		s.GetComponent<SpriteRenderer>().color = c;
		return s;
	}

	// 体の足元を画面下に揃え、表情は体と同じ位置、感情アイコンは頭の上に置く
	void Layout()
	{
		float bodyY = 0, top = 0;
		if (body != null)
		{
			// Puts the body's bottom edge at the screen bottom. With a screen height of 720 and a
			// body 600 high, bodyY is −60 and the icon sits at top = 240.
			bodyY = -MyResolutionSystem.EngineResolutionY / 2f + body.Size.y / 2f;
			top = bodyY + body.Size.y / 2f;
			body.transform.localPosition = new Vector3(0, bodyY, 0);
		}
		if (face != null)
		{
			face.transform.localPosition = new Vector3(0, bodyY, -1);
		}
		if (emo != null)
		{
			emo.transform.localPosition = new Vector3(0, top, -2);
		}
	}
}
