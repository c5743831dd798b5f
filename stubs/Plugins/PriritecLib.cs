// Stand-in for PriritecLib, the game maker's (Priritec) external library: a licence/signature
// check and a news overlay view. The licence check always refuses: nothing here can pass it
// (there is no key, setting or environment variable that changes the answer). The news view
// calls only log what they were asked.
using UnityEngine;

public static class PriritecLibCheckSign
{
    // The licence check. Always false.
    public static bool checkSign()
    {
        Debug.Log("PriritecLibCheckSign.checkSign: licence check refused (stand-in, no licence can pass it)");
        return false;
    }
}

public static class PriritecLibNewsView
{
    public static void NewsViewOn()
    {
        Debug.Log("PriritecLibNewsView.NewsViewOn");
    }

    public static void NewsViewOff()
    {
        Debug.Log("PriritecLibNewsView.NewsViewOff");
    }
}
