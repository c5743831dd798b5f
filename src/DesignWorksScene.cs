/*
 * Supplies the design works variant's settings to EndlistSceneBase: the "designworksdef" key, the
 * DESIGN_WORKS definition block, its BGM number and the FromDesignWorks scene type, with no info
 * flag or info text override.
 */
using UnityEngine;

public class DesignWorksScene : EndlistSceneBase
{
    protected override string def { get { return "designworksdef"; } }

    protected override DefinitionBase_ENDLIST DEFINITION_ENDLIST {
        get{
            return GameInitialize.DEFINITION.DESIGN_WORKS;
        }
    }

    protected override int bgmNum {
        get{
            return GameInitialize.DEFINITION.BGM.design_works;
        }
    }
    protected override MainSceneType sceneType{
        get{
            return MainSceneType.FromDesignWorks;
        }
    }

}
