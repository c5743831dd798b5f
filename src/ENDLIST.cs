/*
 * Adds nothing to DefinitionBase_ENDLIST; every setting comes from that base class.
 */
using UnityEngine;

public class ENDLIST : DefinitionBase_ENDLIST
{
}
