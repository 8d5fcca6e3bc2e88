// Runs the game from a fresh save through the example's host, as a player would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each Play owns its own temp save folder, a captured console and one GameHost. Tests run one at a
/// time because GameVariables, Data and EngineHost are shared statics.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "rings-tests", Guid.NewGuid().ToString("N"));
    public readonly StringWriter Out = new StringWriter();
    readonly TextWriter console = Console.Out;
    public GameHost Host;

    // seed sets the saved figures that this start finds on disk.
    public Play(Action seed = null, bool android = false, int randomSeed = 7)
    {
        Scenes.Register();
        Directory.CreateDirectory(SaveDir);
        // Statics are reset and the data path is pointed at SaveDir before loading, so nothing
        // from an earlier test is read. The seed runs after that load and is saved at once.
        FreshProcess();
        Application.persistentDataPath = SaveDir;
        Data.Load();
        if (seed != null)
        {
            seed();
            Data.Save();
        }
        // Output is captured only after the save is seeded. The Random seed fixes the draws of the
        // run: 7 unless a test picks another.
        Console.SetOut(Out);
        UnityEngine.Random.InitState(randomSeed);
        Host = new GameHost(SaveDir, android, Out);
    }

    // The values that a new process starts with, for what the save does not hold.
    static void FreshProcess()
    {
        GameVariables.playerLives = 3;
        GameVariables.playerHitCount = 0;
        GameVariables.usedOneMoreChance = GameVariables.chanceApproved = false;
        GameVariables.gameStartedFromLevelSelection = GameVariables.playerCollectedLevelGem = false;
        GameVariables.playersSelectedLevel = 0;
        Data.shouldWeEncryptData = false;
    }

    // The next start of the game: only what was saved remains.
    public void Restart()
    {
        FreshProcess();
        // Loads from a subfolder that holds no save, so nothing in memory is read from SaveDir
        // here. The new host is then built on SaveDir, always with android off.
        Application.persistentDataPath = Path.Combine(SaveDir, "nothing");
        Data.Load();
        Host = new GameHost(SaveDir, false, Out);
    }

    public Play Do(params string[] lines)
    {
        foreach (string line in lines) Host.Run(line);
        return this;
    }

    /// <summary>
    /// Each helper waits through the title and mode-select panels; the final four seconds cover the
    /// start curtain, after which the game is running.
    /// </summary>
    public Play StartLevelMode() { return Do("wait 1", "click playTMButton", "wait 1", "click levelModeStartButton", "wait 4"); }
    public Play StartEndless() { return Do("wait 1", "click playTMButton", "wait 1", "click endlessModeStartButton", "wait 4"); }
    public Play Shoot(string hit) { return Do("click ShootButton", "hit " + hit, "wait 1"); }

    public Play ClearAllBalls()
    {
        // Stops after at most 40 passes, so a clip that never empties ends the loop instead of
        // hanging.
        for (int i = 0; i < 40 && !SegmentDestroyer.Instance.ballsAllGone; i++) Do("click ShootButton", "hit gem", "hit match", "wait 0.5");
        return this;
    }

    public XUIManager UI { get { return XUIManager.Instance; } }
    /// <summary>
    /// Reads gameData.dat, the plain file, which is the one written while FreshProcess keeps
    /// encryption off.
    /// </summary>
    public GameData Saved() { return (GameData)Data.StringToGameDataObj(File.ReadAllText(Path.Combine(SaveDir, "gameData.dat"))); }
    /// <summary>
    /// Counts only pieces that still have a collider; destroyed pieces compare equal to null and
    /// are skipped.
    /// </summary>
    public int PiecesLeft { get { return RingAwarenessController.Instance.allSegmentGroupPieces.Count(g => g != null && g.GetComponentInChildren<Collider>() != null); } }
    public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    public void Dispose()
    {
        // The console is restored first, so output after this does not go into the captured
        // writer; then the engine is reset and the folder deleted.
        Console.SetOut(console);
        EngineHost.Reset();
        Directory.Delete(SaveDir, true);
    }
}
