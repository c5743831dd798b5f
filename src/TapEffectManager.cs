/*
 * On each left mouse button press, converts the pointer position to world space through the main
 * camera and instantiates the TapEffect prefab there. The prefab is loaded from Resources on first
 * use and kept in a static field.
 */
using UnityEngine;

public class TapEffectManager : MonoBehaviour
{
    public static TapEffect TapEffectPrefab;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // 画面のタッチを感知して座標を取得
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);  
            float x = worldPoint.x;
            float y = worldPoint.y;

            // TapEffect生成
            CreateTapEffect(x, y);
        }
    }

    // TapEffect生成（プレハブからInstantiate）
    void CreateTapEffect(float x, float y)
    {
        if(TapEffectPrefab == null)
        {
            TapEffectPrefab = Resources.Load<TapEffect>("Prefab/TapEffect");
        }
        Vector3 pos = new Vector3(x,y,-PriorityManager.PRIORITY_EFFECT_TAP);  
        Instantiate(TapEffectPrefab, pos, Quaternion.identity);  
    }
}
