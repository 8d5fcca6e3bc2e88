/*
 * Serializable save record of progress, settings and selected player. The constructor gives
 * new-game defaults, with sound effects at 6 and music at 3.
 */
using UnityEngine;

[System.Serializable]
public class GameData {
    public int pCurLevel;
    public int pTotalRoundsPlayed;
    public int pHighLevel;
    public float pSoundVol;

    public int pSoundEffectsVol;
    public int pMusicVol;
    public int pHighestGemCount;
    public int pHighestHitCount;
    public int pSelectedPlayer;

    public int[] unlockStatusArray;

    public GameData()
    {
        pCurLevel = 0;
        pHighLevel = 0;
        pHighestHitCount = 0;
        pTotalRoundsPlayed = 0;
        pSoundVol = 0;
        pSoundEffectsVol = 6;
        pMusicVol = 3;
        pHighestGemCount = 0;
        pSelectedPlayer = 0;
        // The array starts empty rather than null, so its length can be read before anything is
        // unlocked.
        unlockStatusArray = new int[0];
    }
}
