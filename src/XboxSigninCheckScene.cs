/// <summary>
/// Starts by switching straight to TitleScene, replacing every loaded scene.
/// </summary>
public class XboxSigninCheckScene: SceneBase
{
    protected override void SceneStart()
    {
        base.SceneStart();
        Game.ChangeScene("TitleScene", Game.SceneMode.Single);
    }
}
