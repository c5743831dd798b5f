using UnityEngine;

/// <summary>
/// タブボタン管理オブジェクト
/// </summary>
public class MenuTubButtonManager : MonoBehaviour
{
}
