/*
 * Starts each scene root: it makes its scene active, adds a KeyInput, runs SceneStart, and calls
 * SceneActivate itself unless Game.SceneChangeLock is set. Tasks queued with AddSceneChangeTask go
 * into a static list shared by all scenes. They run one frame after the next base SceneActivate,
 * so overrides must call the base method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 各シーンのルートオブジェクトに付くシーンの基底クラス。
/// シーン名と同じ名前のルートオブジェクトに付け、Game.ChangeScene / ReturnScene から操作される。
/// </summary>
public abstract class SceneBase : MonoBehaviour
{
	public KeyInput key;
	public GameObject sceneObject;
	public ViewController controller;

	// シーン切り替え後に実行する処理
	static List<Action> sceneChangeTasks = new List<Action>();

	/// <summary>
	/// シーン切り替えが終わった後（次に開かれたシーンのSceneActivate）に実行する処理を登録する
	/// </summary>
	public static void AddSceneChangeTask(Action task)
	{
		sceneChangeTasks.Add(task);
	}

	// サブクラスがAwake/Updateを持つため、初期化はStartで行う
	void Start()
	{
		// このシーンで作るオブジェクトはこのシーンのルートの下に入る
		SceneManager.SetActiveScene(gameObject.scene);
		sceneObject = gameObject;
		key = gameObject.AddComponent<KeyInput>();
		SceneStart();
		// Game.ChangeSceneを通さずに開かれたシーン（起動直後のシーン等）は自分でアクティブにする
		if (!Game.SceneChangeLock) {
			SceneActivate();
		}
	}

	/// <summary>
	/// シーン開始時に呼ばれる
	/// </summary>
	protected virtual void SceneStart()
	{
	}

	/// <summary>
	/// シーンが開かれた時、上のシーンが閉じられて戻ってきた時に呼ばれる
	/// </summary>
	public virtual void SceneActivate()
	{
		if (sceneChangeTasks.Count == 0) return;
		// サブクラスのSceneActivateの処理の後に実行する
		List<Action> tasks = new List<Action>(sceneChangeTasks);
		sceneChangeTasks.Clear();
		StartCoroutine(Game.NextFrame(() => {
			foreach (Action task in tasks) {
				task();
			}
		}));
	}

	/// <summary>
	/// 装飾用の画像を置く（未設定なら何もしない）
	/// </summary>
	protected void CreateImage(string image, int priority)
	{
		if (string.IsNullOrEmpty(image)) return;
		Game.NewSprite(0, 0, image, priority);
	}
}
