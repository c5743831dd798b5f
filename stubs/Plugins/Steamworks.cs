// Stand-in for Steamworks.NET (the C# wrapper for the Steam API) and its sample SteamManager
// MonoBehaviour. There is no Steam client on this machine, so SteamManager.Initialized is
// always false and every Steam call answers "not done". Only the members the game calls.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    // Whether the Steam API started. It never does here.
    public static bool Initialized
    {
        get { return false; }
    }
}

namespace Steamworks
{
    // A Steam account id; 0 means no account.
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id) { m_SteamID = id; }

        public override string ToString() { return m_SteamID.ToString(); }
    }

    public static class SteamUser
    {
        // No one is signed in to Steam: the empty id.
        public static CSteamID GetSteamID()
        {
            Debug.Log("SteamUser.GetSteamID: no Steam client, returning 0");
            return new CSteamID(0);
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            Debug.Log("SteamUserStats.RequestCurrentStats: no Steam client");
            return false;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = false;
            Debug.Log("SteamUserStats.GetAchievement(" + name + "): no Steam client");
            return false;
        }

        public static bool SetAchievement(string name)
        {
            Debug.Log("SteamUserStats.SetAchievement(" + name + "): no Steam client");
            return false;
        }

        public static bool StoreStats()
        {
            Debug.Log("SteamUserStats.StoreStats: no Steam client");
            return false;
        }
    }
}
