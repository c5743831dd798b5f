/*
 * Lists particle effects; Dust is the only one defined.
 */
using UnityEngine;

public enum Particle
{
	Dust,
}
