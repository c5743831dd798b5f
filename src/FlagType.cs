/*
 * Names the separate flag groups; chart requirements read Global and Local.
 */
using UnityEngine;

public enum FlagType{
	System,
	Gallery,
	Tips,
	Character,
	Global,
	Local
}
