using System.Collections;
using UnityEngine;

public class TapEffect : MonoBehaviour
{
    /// <summary>
    /// This adds a logo_large sprite at this object's origin, then removes itself after one frame.
    /// </summary>
    IEnumerator Start()
    {
        var plate = Game.NewSprite(0, 0, "logo_large", 0, false, false, true);
        plate.transform.SetParent(transform);
        plate.transform.localPosition = Vector3.zero;
        yield return null;
        Destroy(gameObject);
    }
}
