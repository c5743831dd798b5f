/*
 * Shows an agreement screen with a notice button, a version line, and agree and cancel buttons. If
 * EulaCheck reports agreement, it goes straight on to TitleSubScene. Agreeing calls EulaCheckOK
 * and then moves to TitleSubScene, while cancelling goes back to TitleScene. As shown, EulaCheck
 * returns false, so the screen is built on every start.
 */
using UnityEngine;

public class EulaScene : SceneBase
{


	public static void StartEura()
	{

		Game.ChangeScene("TitleSubScene", Game.SceneMode.Single);
	}

	protected override void SceneStart()
	{

		EulaInit();

		string EULA_VER = "";

		// Once agreed, nothing is built and the move to TitleSubScene is queued as a scene-change
		// task instead of being run inside SceneStart.
		if (EulaCheck())
		{
			SceneBase.AddSceneChangeTask(
				() =>
				{
					Game.ChangeScene("TitleSubScene", Game.SceneMode.Single);
				});
			return;
		}

		Debug.Log("EULAを表示します");

		Game.NewText(50, 50, 100, Localize.StringData.EULA_INFO_01, 24, new Rect(50, 50, 1180, 100), default(Color), Game.TextAlign.Center);
		Game.NewText(50, 300, 100, Localize.StringData.EULA_INFO_02, 24, new Rect(50, 300, 1180, 350), default(Color), Game.TextAlign.Center);
		Button notice = Game.NewButton(202, 200, "chart_box_off", false, 110);
		notice.SetPressedImage("chart_box_on");
		notice.Scale(new Vector2(1.5f, 1.5f));

		notice.OnClicked = () => {
			EulaView();
		};
		Game.NewText(202.0f, 200f, 115, Localize.StringData.EULA_TITLE, 28, new Rect(202f, 200, 876f, 120f), default(Color), Game.TextAlign.Center);
		Game.NewText(202.0f, 300f, 115, "Ver." + EULA_VER, 28, new Rect(202f, 300, 876f, 120f), default(Color), Game.TextAlign.Right);

		Button submit = Game.NewButton(900, 600, "c03_off", false, 100f, Localize.StringData.EULA_SUBMIT);

		submit.OnClicked = () =>
		{
			// The agreement is recorded before the scene changes, so a later EulaCheck can see it.
			EulaCheckOK();
			Game.ChangeScene("TitleSubScene", Game.SceneMode.Single);
		};

		submit.SetPressedImage("c03_on");

		Button cancel = Game.NewButton(600, 600, "c03_off", false, 100f, Localize.StringData.EULA_CANCEL);
		cancel.OnClicked = () =>
		{
			Game.ChangeScene("TitleScene", Game.SceneMode.Single);
		};

		cancel.SetPressedImage("c03_on");


	}

	void Update()
	{

	
	}
	public static void EulaInit()
	{

	}
	void EulaView()
	{
	}


	void EulaCheckOK()
	{

	}
	/// <summary>
	/// EULAに同意しているか.
	/// </summary>
	static bool EulaCheck()
	{
		return false;
	}

	static string EulaVer(){
		return "";
	}

}
