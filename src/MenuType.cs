/*
 * Menu kinds as single bits, so SAVE|LOAD combines to 24.
 */
using UnityEngine;

public enum MenuType {
	NONE = 0,
	SYSTEM = 1 << 0,
	SOUND = 1 << 1,
	HELP = 1 << 2,
	SAVE = 1 << 3,
	LOAD = 1 << 4,
	GALLERY = 1 << 5,
	MUSIC = 1 << 6,
	SLIDESHOW = 1 << 7,
}
