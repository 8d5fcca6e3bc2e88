using UnityEngine;

// THE PURPOSE OF THIS CLASS IS TO HOLD ALL GLOABL VARIABLES - YOU MAY USE THESE LIKE ANY TYPE OF GLOBAL VARIABLE USE THESE//
// USE THIS CLASS TO WORK COORDINATE THE DATA.CS SCRIPT WHICH HELPS KEEP ALL PLAYER INFO SAFE AND SAVED//
// THE PURPOSE OF THIS SCRIPT IS TO WORK IN COOBERATION WITH DATA.CS SCRIPT//
// ALL YOUR GLOBALS CAN BE ACCESSED ANYWHERE BY SIMPLY USING CLASSNAME.GLOBALVARIABLENAME//
public static class GameVariables
{
    // EXAMPLE ADD GLOBALS HERE //
    // Level indexes
    public static int playersCurrentLevel;
    /// <summary>
    /// Zero-based level index, set from LevelIcons.levelNum.
    /// </summary>
    public static int playersSelectedLevel;
    public static int playerHighestLevel;
    /// <summary>
    /// LivesIcons shows icons only for values 1 to 3; any other value hides all three.
    /// </summary>
    public static int playerLives = 3;
    public static bool usedOneMoreChance;
    public static bool chanceApproved;
    public static bool gameStartedFromLevelSelection;
    //Hit counts
    public static int playerHitCount;
    public static int playerHighestHitCount;

    public static int totalRoundsPlayed;
    // play prefs
    public static float soundVolume = 0.2f;
    public static int soundEffectsVolume;
    public static int musicVolume;
    
    /// <summary>
    /// One entry per character in slot order: 0 means unlocked, 1 means locked. It is null until
    /// loaded or rebuilt by PlayerSelector.Init.
    /// </summary>
    public static int[] playerLockStatusArray;
    
    public static bool playerCollectedLevelGem;
    public static int playerDistanceVar;
    public static int playerHighestGemScore;
    public static int playerGemScore;

    public static int selectedPlayer;

    /// <summary>
    /// Runs when GameVariables is first accessed. It is null if no prefab exists at that Resources
    /// path.
    /// </summary>
    public static GameObject screenFaderPrefab = Resources.Load("Prefabs/FaderCanvas(DontDestroyOnLoad)") as GameObject;

     
}
