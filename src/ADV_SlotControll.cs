using UnityEngine;

/// <summary>
/// キャラとかその他を追加できるゲームオブジェクトにつける。
///　管理クラスみたいなもの
/// </summary>
public class ADV_SlotControll:MonoBehaviour 
{

	/// <summary>
	/// Set when characters overlap and should be placed automatically.
	/// </summary>
	public bool AutoPosition;//キャラを重ねて表示する場合は自動表示になる

	

}
