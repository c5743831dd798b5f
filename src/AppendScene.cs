/*
 * Supplies the append variant's settings to the shared EndlistSceneBase: the "appenddef"
 * definition key, the APPEND definition block, its BGM number and the FromAppend scene type, plus
 * an info flag number paired with the localized append info dialog text.
 */
using UnityEngine;

public class AppendScene : EndlistSceneBase
{
    protected override string def { get { return "appenddef"; } }
    protected override DefinitionBase_ENDLIST DEFINITION_ENDLIST {
        get{
            return GameInitialize.DEFINITION.APPEND;
        }
    }
    protected override int bgmNum {
        get{
            return GameInitialize.DEFINITION.BGM.append;
        }
    }
    protected override MainSceneType sceneType{
        get{
            return MainSceneType.FromAppend;
        }
    }

    protected override int info_flag {
        get{
            return 57020;
        }
    }
    
    protected override string info_text {
        get{
            return Localize.StringData.DIALOG_APPEND_INFO;
        }
    }
}
