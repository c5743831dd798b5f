/*
 * Sets up an empty menu content and tags it as the slideshow type.
 */
using UnityEngine;

class MenuContentSlideShow : MenuContentBase
{
    public override void Create(CustomMenuSceneBase parentScene, int priority)
    {
        base.Create(parentScene, priority);
        contentType = MenuType.SLIDESHOW;

    }
}
