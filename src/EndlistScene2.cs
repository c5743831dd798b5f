/*
 * Supplies the shared endlist screen base with this variant's settings: the endlistdef definition
 * name, the ENDLIST definition, the endlist BGM number and the FromEndList scene type.
 */
using UnityEngine;

/// <summary>
/// エンドリストシーン［新］
/// </summary>
public class EndlistScene2 : EndlistSceneBase
{
    protected override string def { get { return "endlistdef"; } }
    protected override DefinitionBase_ENDLIST DEFINITION_ENDLIST { get { return GameInitialize.DEFINITION.ENDLIST; } }
    protected override int bgmNum { get { return GameInitialize.DEFINITION.BGM.endlist; } }
    protected override MainSceneType sceneType { get { return MainSceneType.FromEndList; } }
}
