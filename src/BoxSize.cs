/*
 * Chooses between a normal box size and an automatic one.
 */
using UnityEngine;

public enum BoxSize{
	Normal,
	Auto
}
