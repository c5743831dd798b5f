/*
 * Reads the index screen's background, back position and per-chapter button settings from DEF_UI.
 * Chapter keys are built from numbers. The two-argument overloads look for a chapter-and-section
 * key first, then fall back to the chapter-only overload.
 */
using UnityEngine;

public class INDEX : DefinitionBase
{
    protected override DefFile def
    {
        get
        {
            return DefinitionManager.DEF_UI;
        }
    }

    public string background
    {
        get
        {
            return this.readString("background", "");
        }
    }

    public int back_posX
    {
        get
        {
            return this.readInt("back_posX", 1050);
        }
    }


    public int back_posY
    {
        get
        {
            return this.readInt("back_posY", 35);
        }
    }

    public string chapter_button_off(int chapter)
    {
        // No default is passed, so a missing chapter key returns the one-argument readString
        // fallback, which in turn becomes the sectioned overload's default.
        return this.readString("chapter_" + chapter + "_button_off");
    }

    public string chapter_button_off(int chapter, int section)
    {
        // For chapter 2, section 3 this reads "chapter_2_3_button_off" and, if that is missing,
        // "chapter_2_button_off". The fallback lookup runs on every call because it is an
        // argument.
        return this.readString("chapter_" + chapter + "_" + section + "_button_off", chapter_button_off(chapter));
    }

    public string chapter_button_on(int chapter)
    {
        return this.readString("chapter_" + chapter + "_button_on");
    }

    public string chapter_button_on(int chapter, int section)
    {
        // Same section-then-chapter chain for the on image.
        return this.readString("chapter_" + chapter + "_" + section + "_button_on", chapter_button_on(chapter));
    }

    public int chapter_button_posX(int chapter)
    {
        // Chapter-only positions default to 0, which also becomes the final default for sectioned
        // positions; chapter 1, section 2 with no keys gives 0.
        return this.readInt("chapter_" + chapter + "_button_posX", 0);
    }

    public int chapter_button_posX(int chapter, int section)
    {
        // Reads "chapter_N_S_button_posX" first, then the chapter value.
        return this.readInt("chapter_" + chapter + "_" + section + "_button_posX", chapter_button_posX(chapter));
    }

    public int chapter_button_posY(int chapter)
    {
        return this.readInt("chapter_" + chapter + "_button_posY", 0);
    }

    public int chapter_button_posY(int chapter, int section)
    {
        return this.readInt("chapter_" + chapter + "_" + section + "_button_posY", chapter_button_posY(chapter));
    }
}
