/*
 * Starts loading the splash scene in the background. While the sign-in error dialog is showing,
 * the submit key hides the dialog and retries the Xbox Live sign-in.
 */
using UnityEngine;
using UnityEngine.UI;


public class DownloadScene : MonoBehaviour
{
    [SerializeField]
    private GameObject SignInErrorDialog;

    // Use this for initialization
    void Start()
    {
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SplashScene");
    }

    private void Update()
    {
        if (SignInErrorDialog != null && SignInErrorDialog.activeSelf && KeyInput.Submit())
        {
            SignInButton();
        }
    }

    public void SignInButton()
    {
        SignInErrorDialog.SetActive(false);
        XboxLiveManager.instance.SignIn();
    }
}
