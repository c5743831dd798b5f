using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラを利用する場合はキャラにつける
/// </summary>
public class CharacterADV:MonoBehaviour{
}
