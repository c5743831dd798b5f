/*
 * Lists the selectable fonts, with Invalid as the zero value.
 */
using UnityEngine;

public enum Font{
	Invalid,
	Mgen1,
	KleeOne,
	Kosugi,
	KosugiMaru,
}
