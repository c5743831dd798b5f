// Stand-in for XboxLiveManager, the Xbox Live / GDK platform sign-in singleton from the game's
// Xbox port. There is no sign-in service here: SignIn only logs that it was asked.
using UnityEngine;

public class XboxLiveManager
{
    static XboxLiveManager _instance;

    // Never null: a plain object made on first use.
    public static XboxLiveManager instance
    {
        get
        {
            if (_instance == null) _instance = new XboxLiveManager();
            return _instance;
        }
    }

    public void SignIn()
    {
        Debug.Log("XboxLiveManager.SignIn (no sign-in service here)");
    }
}
