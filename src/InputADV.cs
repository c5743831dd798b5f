/*
 * Declares an empty InputADV class with no members.
 */
using UnityEngine;

public class InputADV
{
}
