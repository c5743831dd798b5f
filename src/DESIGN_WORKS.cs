using UnityEngine;

/// <summary>
/// All behaviour comes from DefinitionBase_ENDLIST.
/// </summary>
public class DESIGN_WORKS : DefinitionBase_ENDLIST
{
}
