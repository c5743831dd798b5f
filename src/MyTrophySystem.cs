/*
 * Forwards each trophy ID to the game's unlock call at most once per run, keeping the IDs already
 * sent in a static list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyTrophySystem {
    static List<int> unlocked = new List<int>();
    static void UnlockTrophy(int ID) {
        if (!unlocked.Contains(ID)) {
            unlocked.Add(ID);
            Game.UnlockTrophy(ID);
        }
    }
    public static void checkTrophy() {
    }
}
