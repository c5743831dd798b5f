using UnityEngine;

/// <summary>
/// Records which screen started the main scene.
/// </summary>
public enum MainSceneType{
	Normal,			//通常
	FromEndList,	//エンドリストから
	FromDesignWorks,
	FromAppend //追加探索もーどから
}
