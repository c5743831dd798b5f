/*
 * Keeps one full-screen sprite per image effect (blur, grayscale, negative, mosaic and overlay)
 * plus a movie effect, all children of this object. Create builds them once and leaves the sprites
 * inactive. Each ON method activates its sprite, moves it to the depth chosen by layer and sets
 * its material value; each OFF method only deactivates it, so the next ON reuses the same object.
 * The ON and OFF methods need Create, which Start runs, to have finished first.
 */
using UnityEngine;

/// <summary>
/// レイヤーを利用しない
/// </summary>
public class EffectManager : MonoBehaviour
{
    private SpriteRenderer Blur;
    private SpriteRenderer GrayScale;
    private SpriteRenderer NegaPosi;
    private SpriteRenderer Mosaic;
    private SpriteRenderer Overlay;

    private MovieEffect movieEffect;

    void Start()
    {
        Create();
    }

    void Create()
    {
        // Each null check makes Create build only what is missing, so calling it again adds
        // nothing.
        if (Blur == null)
        {
            // A white sprite sliced to the engine resolution covers the screen, and the loaded
            // material produces the actual effect.
            var spr = Game.NewSpriteSlice(0, 0, "white", PriorityManager.PRIORITY_EFFECT, new Vector2(MyResolutionSystem.EngineResolutionX, MyResolutionSystem.EngineResolutionY));
            Blur = spr.GetComponent<SpriteRenderer>();
            Blur.transform.SetParent(transform);
            Blur.material = Resources.Load<Material>("Material/Blur");
            Blur.name = "Blur";
            Blur.gameObject.SetActive(false);
        }

        if (GrayScale == null)
        {
            var spr = Game.NewSpriteSlice(0, 0, "white", PriorityManager.PRIORITY_EFFECT, new Vector2(MyResolutionSystem.EngineResolutionX, MyResolutionSystem.EngineResolutionY));
            GrayScale = spr.GetComponent<SpriteRenderer>();
            GrayScale.transform.SetParent(transform);
            GrayScale.material = Resources.Load<Material>("Material/GrayScale");
            GrayScale.name = "GrayScale";
            GrayScale.gameObject.SetActive(false);
        }

        if (NegaPosi == null)
        {
            var spr = Game.NewSpriteSlice(0, 0, "white", PriorityManager.PRIORITY_EFFECT, new Vector2(MyResolutionSystem.EngineResolutionX, MyResolutionSystem.EngineResolutionY));
            NegaPosi = spr.GetComponent<SpriteRenderer>();
            NegaPosi.transform.SetParent(transform);
            NegaPosi.material = Resources.Load<Material>("Material/NegaPosi");
            NegaPosi.name = "NegaPosi";
            NegaPosi.gameObject.SetActive(false);
        }

        if (Mosaic == null)
        {
            var spr = Game.NewSpriteSlice(0, 0, "white", PriorityManager.PRIORITY_EFFECT, new Vector2(MyResolutionSystem.EngineResolutionX, MyResolutionSystem.EngineResolutionY));
            Mosaic = spr.GetComponent<SpriteRenderer>();
            Mosaic.transform.SetParent(transform);
            Mosaic.material = Resources.Load<Material>("Material/Mosaic");
            Mosaic.name = "Mosaic";
            Mosaic.gameObject.SetActive(false);
        }

        if (Overlay == null)
        {
            var spr = Game.NewSpriteSlice(0, 0, "white", PriorityManager.PRIORITY_EFFECT, new Vector2(MyResolutionSystem.EngineResolutionX, MyResolutionSystem.EngineResolutionY));
            Overlay = spr.GetComponent<SpriteRenderer>();
            Overlay.transform.SetParent(transform);
            Overlay.material = Resources.Load<Material>("Material/Overlay");
            Overlay.name = "Overlay";
            Overlay.gameObject.SetActive(false);
        }

        if (movieEffect == null)
        {
            // The MovieEffect component on the prefab copy handles playback; this class only
            // parents it and forwards calls.
            movieEffect = (Instantiate(Resources.Load("Prefab/MovieEffectPrefab")) as GameObject).GetComponent<MovieEffect>();
            movieEffect.transform.SetParent(transform);
        }
    }

    public void BlurON(int layer, float factor)
    {
        
        Blur.gameObject.SetActive(true);
        var pos = Blur.transform.localPosition;
        // A negative layer puts the effect at PRIORITY_EFFECT depth. Otherwise it goes one unit
        // before the depth where slot layer + 1 begins; e.g. layer 0 gives z = −(PRIORITY_SLOT0 +
        // PRIORITY_SLOT_RANGE − 1).
        if (layer < 0)
        {
            pos.z = -PriorityManager.PRIORITY_EFFECT;
        }
        else
        {
            pos.z = -(PriorityManager.PRIORITY_SLOT0 + (layer + 1) * PriorityManager.PRIORITY_SLOT_RANGE - 1);
        }
        
        Blur.transform.localPosition = pos;
        // _Factor is passed straight to the Blur material.
        Blur.material.SetFloat("_Factor", factor);
    }

    public void BlurOFF()
    {
        
        // Only deactivates; the depth and material values stay until the next ON call overwrites
        // them.
        Blur.gameObject.SetActive(false);
    }

    public void GrayScaleON(int layer, bool sepia)
    {
        
        GrayScale.gameObject.SetActive(true);
        var pos = GrayScale.transform.localPosition;

        if (layer < 0)
        {
            pos.z = -PriorityManager.PRIORITY_EFFECT;
        }
        else
        {
            pos.z = -(PriorityManager.PRIORITY_SLOT0 + (layer + 1) * PriorityManager.PRIORITY_SLOT_RANGE - 1);
        }
        

        GrayScale.transform.localPosition = pos;
        // The sepia flag reaches the shader as 1 or 0.
        GrayScale.material.SetFloat("_Sepia", sepia ? 1 : 0);
    }

    public void GrayScaleOFF()
    {
        GrayScale.gameObject.SetActive(false);
    }

    public void NegaPosiON(int layer)
    {
        NegaPosi.gameObject.SetActive(true);
        var pos = NegaPosi.transform.localPosition;

        if (layer < 0)
        {
            pos.z = -PriorityManager.PRIORITY_EFFECT;
        }
        else
        {
            pos.z = -(PriorityManager.PRIORITY_SLOT0 + (layer + 1) * PriorityManager.PRIORITY_SLOT_RANGE - 1);
        }
       

        NegaPosi.transform.localPosition = pos;
    }

    public void NegaPosiOFF()
    {
        NegaPosi.gameObject.SetActive(false);
    }

    public void MosaicON(int layer, int level)
    {
        
        Mosaic.gameObject.SetActive(true);
        var pos = Mosaic.transform.localPosition;

        if (layer < 0)
        {
            pos.z = -PriorityManager.PRIORITY_EFFECT;
        }
        else
        {
            pos.z = -(PriorityManager.PRIORITY_SLOT0 + (layer + 1) * PriorityManager.PRIORITY_SLOT_RANGE - 1);
        }
       

        Mosaic.transform.localPosition = pos;
        // Levels 1 to 5 double the box size from 4 to 64; any other level uses 16, the same as
        // level 3.
        float size = 16;
        switch (level)
        {
            case 1: size = 4; break;
            case 2: size = 8; break;
            case 3: size = 16; break;
            case 4: size = 32; break;
            case 5: size = 64; break;
        }
        Mosaic.material.SetFloat("_BoxSize", size);
    }

    public void MosaicOFF()
    {
        Mosaic.gameObject.SetActive(false);
    }

    public void OverlayON(int layer, string image)
    {
        Overlay.gameObject.SetActive(true);
        var pos = Overlay.transform.localPosition;
        if (layer < 0)
        {
            pos.z = -PriorityManager.PRIORITY_EFFECT;
        }
        else
        {
            pos.z = -(PriorityManager.PRIORITY_SLOT0 + (layer + 1) * PriorityManager.PRIORITY_SLOT_RANGE - 1);
        }
       
        Overlay.transform.localPosition = pos;
        // The image is loaded on each call and wrapped in a new Sprite covering the whole texture
        // with a centred pivot.
        var tex = Game.LoadImage(image,true);
        var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        // The previous Sprite object is destroyed before replacement, so repeated calls do not
        // pile up sprites; its texture is not destroyed here.
        Destroy(Overlay.sprite);
        Overlay.sprite = sprite;
    }

    public void OverlayOFF()
    {
        Overlay.gameObject.SetActive(false);
    }

    public void MovieEffect(int layer, string movieName, MovieEffectType type)
    {
        // The type is set before PlayMovie, so playback starts in the requested mode.
        movieEffect.SetType(type);
        movieEffect.PlayMovie(layer, movieName);
    }

    public void MovieEffectOFF()
    {
        // Stops playback through the same MovieEffect instance that Create made.
        movieEffect.StopMovie();
    }

}
