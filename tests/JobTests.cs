// One test a job of ../shared/JOBS.md, each played from the start through the example's host.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    /// <summary>
    /// Seeds a save with a best gem score of 7 and 4 rounds played, then checks that one second
    /// after start the title is shown with both figures and that the file on disk still holds 7.
    /// </summary>
    [Fact]
    public void Start_BringsUpTheCanvasLoadsTheSaveAndFadesTheTitleIn()
    {
        using Play p = new Play(() => { GameVariables.playerHighestGemScore = 7; GameVariables.totalRoundsPlayed = 4; });
        p.Do("wait 1");
        Assert.True(p.UI.titleMenuIsOpaque && ScreenFaderSingleton.Instance.backAtMenu);
        Assert.Equal("7", p.UI.titleMenuHighestScoreText.text);
        Assert.Equal("Total Rounds Played : 4", p.UI.titleMenuRoundsPlayedText.text);
        Assert.Equal(7, p.Saved().pHighestGemCount);
    }

    /// <summary>
    /// Moves both sliders in the settings panel, then checks the audio sources and a restart. The
    /// asserts tie each slider step to 0.05 of volume, so 10 gives 0.5 and 4 gives 0.2, compared to
    /// three decimal places.
    /// </summary>
    [Fact]
    public void Settings_VolumeSlidersSetTheSourcesAndAreSaved()
    {
        using Play p = new Play();
        p.Do("wait 1", "click settingsTMButton", "wait 1", "slide sFxVolumeSlider 10", "slide musicVolumeSlider 4");
        Assert.All(p.UI.sFxSources, s => Assert.Equal(0.5f, s.volume, 3));
        Assert.All(p.UI.musicSources, s => Assert.Equal(0.2f, s.volume, 3));
        // Restart keeps only what is in SaveDir, so slider positions seen after it must have been
        // read back from the save.
        p.Restart();
        p.Do("wait 1");
        Assert.Equal(10f, p.UI.sFxVolumeSlider.value);
        Assert.Equal(4f, p.UI.musicVolumeSlider.value);
    }

    /// <summary>
    /// Plays the first level with its two-ball clip, then the second level through a loss, a retry
    /// and a late centre hit.
    /// </summary>
    [Fact]
    public void LevelMode_RightColoursWinWrongColourLosesAndRetries()
    {
        using Play p = new Play();
        p.StartLevelMode();
        SegmentDestroyer clip = SegmentDestroyer.Instance;
        Assert.Equal(2, clip.balls.Count);
        Assert.Same(clip.balls[0], clip.currentBall);
        // Each matching shot removes one coloured piece and moves the clip on to the next ball, so
        // with two pieces and two balls the second match wins.
        p.Shoot("match");
        Assert.Equal(1, p.PiecesLeft);
        Assert.Same(clip.balls[1], clip.currentBall);
        p.Shoot("match").Do("wait 5");
        // The status text and button label switch between the win and next-level pair here and the
        // lose and try-again pair below. The save counts levels from 0, so pCurLevel 1 is the
        // level displayed as 2.
        Assert.Equal("胜利!", p.UI.levelStatusTextGOP.text);
        Assert.Equal("下一关", p.UI.retryAndNextGOPButton.GetComponentInChildren<Text>().text);
        Assert.Equal(1, p.Saved().pCurLevel);
        Assert.Equal(1, p.Saved().pHighLevel);

        // After a win the same button goes on to the next level, which is shown as 2.
        p.Do("click retryAndNextGOPButton", "wait 4");
        Assert.Equal("2", XGameController.Instance.levelNumberDisplay.text);
        // A shot whose colour does not match loses the level.
        p.Shoot("miss").Do("wait 5");
        Assert.Equal("失败!", p.UI.levelStatusTextGOP.text);
        Assert.Equal("再来一次", p.UI.retryAndNextGOPButton.GetComponentInChildren<Text>().text);
        // Retrying keeps the level number and rebuilds all five pieces of level 2.
        p.Do("click retryAndNextGOPButton", "wait 4");
        Assert.Equal("2", XGameController.Instance.levelNumberDisplay.text);
        Assert.Equal(5, p.PiecesLeft);
        // A ball that reaches the centre late in its flight still ends the round.
        p.Do("click ShootButton", "wait 5.5", "hit center", "wait 5");
        Assert.Equal("失败!", p.UI.levelStatusTextGOP.text);
    }

    /// <summary>
    /// Endless mode starts with the three lives set by Play and scores one per matching hit. A miss
    /// and a centre hit both cost a life: 3, then 2 after the miss, 1 after the centre, 0 after the
    /// next miss.
    /// </summary>
    [Fact]
    public void Endless_HitsScoreWrongHitsCostLivesAndNoLivesEndsTheRun()
    {
        using Play p = new Play();
        p.StartEndless();
        p.Shoot("match");
        Assert.Equal("1", XGameController.Instance.levelNumberDisplay.text);
        p.Shoot("miss");
        Assert.Equal(2, GameVariables.playerLives);
        // With two lives left the third life icon is switched off.
        Assert.False(p.UI.GetComponentInChildren<LivesIcons>().lifeThreeImg.enabled);
        p.Shoot("center").Shoot("miss");
        Assert.Equal(0, GameVariables.playerLives);
        // A miss with no lives opens the one-more-chance panel instead of ending the run. Its gem
        // button stays disabled because this fresh save holds no gems.
        p.Shoot("miss");
        Assert.True(p.UI.oneMoreChancePanelIsOpaque);
        Assert.False(p.UI.useGemsButton.enabled);
        // Declining the chance shows game over with a score and best score of 1 and writes that
        // best score; lives are back at 3 for the next run.
        p.Do("click closeOrNoButton", "wait 6");
        Assert.True(p.UI.gameOverCanvasIsOpaque);
        Assert.Equal("分数 1", p.UI.levelNumberTextGOP.text);
        Assert.Equal("最高分数 1", p.UI.highestScoreGOP.text);
        Assert.Equal(1, p.Saved().pHighestHitCount);
        Assert.Equal(3, GameVariables.playerLives);
    }

    /// <summary>
    /// Shoots until the clip is empty, within the bound ClearAllBalls keeps, and checks that a new
    /// round began.
    /// </summary>
    [Fact]
    public void Endless_ClearingAllBallsGoesOnToTheNextRoundAndCountsTheGem()
    {
        using Play p = new Play();
        p.StartEndless();
        XGameController first = XGameController.Instance;
        int balls = SegmentDestroyer.Instance.balls.Count;
        p.ClearAllBalls().Do("wait 5");
        // The controller is replaced on the next round, so NotSame shows the round changed. The
        // hit count equals the starting number of balls because every ball scored.
        Assert.NotSame(first, XGameController.Instance);
        Assert.Equal(balls, GameVariables.playerHitCount);
        // Clearing the round adds one gem to the saved best gem score, and the rounds count
        // reaches 2.
        Assert.Equal(1, p.Saved().pHighestGemCount);
        Assert.Equal(2, GameVariables.totalRoundsPlayed);
    }

    /// <summary>
    /// Starts with 3 gems. Four misses take lives from 3 to 0 and then open the chance panel, whose
    /// gem button is enabled because the price of 2 is covered.
    /// </summary>
    [Fact]
    public void OneMoreChance_TwoGemsBuyAContinueWithTheSameBall()
    {
        using Play p = new Play(() => GameVariables.playerHighestGemScore = 3);
        p.StartEndless();
        p.Shoot("miss").Shoot("miss").Shoot("miss").Shoot("miss");
        // The ball in play at the fourth miss is kept: after buying it must still be the current
        // ball and still have a parent, so play goes on with it.
        GameObject ball = SegmentDestroyer.Instance.currentBall;
        Assert.True(p.UI.useGemsButton.enabled);
        p.Do("click useGemsButton", "wait 1");
        Assert.False(p.UI.oneMoreChancePanelIsOpaque);
        Assert.True(p.UI.endlessModeLivesPanelIsOpaque);
        // Buying spends 2 of the 3 gems, leaving 1 in the save.
        Assert.Equal(1, p.Saved().pHighestGemCount);
        Assert.Same(ball, SegmentDestroyer.Instance.currentBall);
        Assert.NotNull(ball.transform.parent);
        // The chance is offered once per run, so the next miss drops lives to -1 without reopening
        // the panel.
        p.Shoot("miss");
        Assert.False(p.UI.oneMoreChancePanelIsOpaque);
        Assert.Equal(-1, GameVariables.playerLives);
    }

    /// <summary>
    /// Seed 2 fixes the random draw so the clip's first ball is not the gem's colour. The loop
    /// shoots both balls, each one through the gem and then into a matching piece.
    /// </summary>
    [Fact]
    public void Gem_OnlyABallOfItsColourCollectsIt_AndAWonLevelCountsIt()
    {
        using Play p = new Play(randomSeed: 2);
        p.StartLevelMode();
        SegmentDestroyer clip = SegmentDestroyer.Instance;
        string gemColor = clip.rGem.colliderTag;
        Assert.NotEqual(gemColor, clip.balls[0].tag); // with this start's draw the other colour comes first
        bool collected = false;
        for (int i = 0; i < 2; i++)
        {
            // collected latches true once a ball of the gem's colour is shot. So after a ball of
            // another colour the gem must still be active, and after a ball of its colour it must
            // be gone with the flag set.
            collected |= clip.currentBall.tag == gemColor;
            p.Do("click ShootButton", "hit gem");
            Assert.Equal(collected, GameVariables.playerCollectedLevelGem);
            Assert.Equal(!collected, clip.rGem.gameObject.activeSelf);
            p.Do("hit match", "wait 1");
        }
        // Winning the level starts sfxSourceFour. After the game-over delay the gem is added to
        // the save and the gem line of the game-over panel is shown.
        Assert.True(p.UI.sfxSourceFour.isPlaying);
        p.Do("wait 5");
        Assert.Equal(1, p.Saved().pHighestGemCount);
        Assert.True(p.UI.gemCollectedTextGOP.enabled && p.UI.gemCollectedImageGOP.enabled);
    }

    /// <summary>
    /// Starts with 2 gems. The shop prices slots by position at 0, 2, 4 and 6, only the first is
    /// unlocked, and the centred slot is drawn at scale 1.5.
    /// </summary>
    [Fact]
    public void Shop_PricesByPositionSwipesBuysAndDrawsTheCharacterOnTheBalls()
    {
        using Play p = new Play(() => GameVariables.playerHighestGemScore = 2);
        p.Do("wait 1", "click shopTMButton", "wait 2");
        PlayerSlot[] slots = PlayerSelector.Instance.GetComponentsInChildren<PlayerSlot>();
        Assert.Equal(new[] { 0, 2, 4, 6 }, slots.Select(s => s.playerCost));
        Assert.Equal(new[] { 0, 1, 1, 1 }, slots.Select(s => s.playerLockState));
        Assert.Equal(1.5f, slots[0].transform.localScale.x, 3);
        // A drag of 300 by 200 moves slot 0 off centre, back to scale 1, and brings another slot
        // close to 1.5.
        p.Do("drag 300 200", "wait 2");
        Assert.Equal(1f, slots[0].transform.localScale.x, 3);
        Assert.Contains(slots, s => s.transform.localScale.x > 1.4f);

        // The checks pair purchaseButton:3 with slots[2] and purchaseButton:2 with the player
        // saved as 1. The 4-gem slot, against 2 gems, shows +2 and stays locked; the 2-gem slot
        // shows -2 and is bought.
        p.Do("click purchaseButton:3");
        Assert.Equal("+2", PlayerSelector.Instance.purchaseWindowAmtText.text);
        Assert.Equal(1, slots[2].playerLockState);
        p.Do("click closePurchaseWindowButton", "click purchaseButton:2");
        Assert.Equal("-2", PlayerSelector.Instance.purchaseWindowAmtText.text);
        // After the purchase the save holds 0 gems, the bought player is selected and its lock
        // entry is cleared.
        GameData saved = p.Saved();
        Assert.Equal(0, saved.pHighestGemCount);
        Assert.Equal(1, saved.pSelectedPlayer);
        Assert.Equal(new[] { 0, 0, 1, 1 }, saved.unlockStatusArray);

        // The bought character's sprite is then the one drawn on the balls of the next level.
        p.Do("click playerSelectBackButton").StartLevelMode();
        Assert.Equal("Character1", SegmentDestroyer.Instance.currentBall.GetComponentInChildren<SpriteRenderer>().sprite.name);
    }

    /// <summary>
    /// Wins the first level from the start; with one level won, the level select holds Level1 but
    /// no Level2.
    /// </summary>
    [Fact]
    public void LevelSelect_ShowsLevelsWonSinceTheStart_PlaysOneAndComesBack()
    {
        using Play p = new Play();
        p.StartLevelMode().Shoot("match").Shoot("match").Do("wait 5", "click backGOPButton", "wait 2");
        p.Do("click playTMButton", "wait 1", "click previousLevelsButton", "wait 2");
        Assert.True(GameHost.Find("Level1") != null && GameHost.Find("Level2") == null);
        p.Do("click Level1", "wait 4");
        Assert.Equal("1", XGameController.Instance.levelNumberDisplay.text);
        // A level started from the select returns there after a win instead of showing game over,
        // and the saved current level stays at 1 rather than advancing.
        p.Shoot("match").Shoot("match").Do("wait 5");
        Assert.True(p.UI.levelSelectPanelIsOpaque && ScreenFaderSingleton.Instance.atLevelSelect);
        Assert.False(p.UI.gameOverCanvasIsOpaque);
        Assert.Equal(1, GameVariables.playersCurrentLevel);
    }

    /// <summary>
    /// Escape and the back buttons each step one panel back to the title, and leaving a game
    /// returns to the Mainmenu scene.
    /// </summary>
    [Fact]
    public void BackAndEscape_WalkThePanelsBackLeaveGamesAndQuitOnTheSecondPress()
    {
        using Play p = new Play();
        p.Do("wait 1", "click playTMButton", "wait 1", "key Escape", "wait 1");
        Assert.True(p.UI.titleMenuIsOpaque && !p.UI.gameModeSelectPanelIsOpaque);
        p.Do("click shopTMButton", "wait 1", "click playerSelectBackButton", "wait 1");
        Assert.True(p.UI.titleMenuIsOpaque && !p.UI.playerSelectPanelIsOpaque);
        p.Do("click settingsTMButton", "wait 1", "key Escape", "wait 1");
        Assert.True(p.UI.titleMenuIsOpaque && !p.UI.settingsPanelIsOpaque);

        p.StartLevelMode().Do("click levelsModeGameSceneBackButton", "wait 2");
        Assert.Equal("Mainmenu", p.Scene);
        Assert.True(p.UI.titleMenuIsOpaque && !p.UI.levelsModeBackButtonPanelIsOpaque);
        // At the title the first Escape only shows the exit message; the second asks the host to
        // quit.
        p.Do("key Escape");
        Assert.True(p.UI.backButtonMessageIsOpaque && !p.Host.QuitRequested);
        p.Do("key Escape");
        Assert.True(p.Host.QuitRequested);
    }

    /// <summary>
    /// The exit button tears the menu down and builds it again: the old fader is gone, a new one
    /// exists, and exactly one active XUIManager remains.
    /// </summary>
    [Fact]
    public void ExitButton_RebuildsTheMenuFromScratch()
    {
        using Play p = new Play();
        p.Do("wait 1");
        ScreenFaderSingleton old = ScreenFaderSingleton.Instance;
        p.Do("click BackMainmenuButton", "wait 1");
        // Compares with == because a destroyed Unity object equals null under Unity's operator
        // while the reference itself is still set.
        Assert.True(old == null);
        Assert.NotNull(ScreenFaderSingleton.Instance);
        Assert.True(p.UI.titleMenuIsOpaque);
        Assert.Single(EngineHost.Objects, o => o.activeInHierarchy && o.GetComponent<XUIManager>() != null);
    }

    /// <summary>
    /// On level 1 the rings' rotation and their direction and speed steps must all change within
    /// six seconds.
    /// </summary>
    [Fact]
    public void RingsChange_OnTheTimerAndTurnBackWhenHit()
    {
        using Play p = new Play(() => GameVariables.playersCurrentLevel = 1);
        p.StartLevelMode();
        var rings = RingAwarenessController.Instance.rotationScriptsForRings;
        Quaternion before = rings[0].transform.rotation;
        string state = string.Join(",", rings.Select(r => r.direction + ":" + r.speedStep));
        p.Do("wait 6");
        Assert.NotEqual(before, rings[0].transform.rotation);
        Assert.NotEqual(state, string.Join(",", rings.Select(r => r.direction + ":" + r.speedStep)));

        // Sends each ring's collider to CheckIfRingShouldChangeDir. Only ring 0 is set to turn
        // back on a hit, so its direction flips between 0 and 1 while ring 1's stays.
        int[] directions = rings.Select(r => r.direction).ToArray();
        foreach (GameObject ring in RingAwarenessController.Instance.rotationScriptsForRingsGameObject)
            XGameController.Instance.CheckIfRingShouldChangeDir(ring.GetComponentInChildren<Collider>());
        Assert.True(rings[0].shouldChangeDirOnHit && !rings[1].shouldChangeDirOnHit);
        Assert.Equal(1 - directions[0], rings[0].direction);
        Assert.Equal(directions[1], rings[1].direction);
    }

    /// <summary>
    /// The start curtain stays up and the game idle for the first second, and both have changed by
    /// four. After a win the fade-in curtain runs, and then the solid curtain is hidden again.
    /// </summary>
    [Fact]
    public void Curtain_RevealsTheRingsAndHidesThemAfterTheRound()
    {
        using Play p = new Play();
        p.Do("wait 1", "click playTMButton", "wait 1", "click levelModeStartButton", "wait 1");
        CurtainController curtain = XGameController.Instance.curtainControllerScript;
        Assert.True(curtain.menuAndGameCurtainFadeOut.gameObject.activeSelf && !XGameController.Instance.gameIsRunning);
        p.Do("wait 3");
        Assert.False(curtain.menuAndGameCurtainFadeOut.gameObject.activeSelf);
        Assert.True(XGameController.Instance.gameIsRunning);
        p.Shoot("match").Shoot("match").Do("wait 2.5");
        Assert.True(curtain.fadingIn);
        Assert.Contains("FadeIn", curtain.menuAndGameCurtainFadeIn.triggers);
        p.Do("wait 2");
        Assert.True(curtain.menuAndGameCurtainFadeOut.gameObject.activeSelf && !curtain.solidFullCurtainGO.activeSelf);
    }

    /// <summary>
    /// On Android the start-up ad is shown at once, time is paused at scale 0 and the title stays
    /// hidden until the ad is dismissed.
    /// </summary>
    [Fact]
    public void StartupAd_OnAPhoneShowsPausesAndOpensTheStore()
    {
        using Play p = new Play(android: true);
        p.Do("wait 1");
        StartupBootstrapAd ad = FaderReferenceSetup.Instance.bStrapper;
        Assert.True(ad.bootstrappingAdPanelChild.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(p.UI.titleMenuIsOpaque);
        // The ad object is disabled and enabled four times; the expected page is then looked up
        // from the image shown at that moment rather than assumed.
        for (int i = 0; i < 4; i++)
        {
            ad.gameObject.SetActive(false);
            ad.gameObject.SetActive(true);
        }
        string page = ad.localBootStrapAds.First(a => a.appImageSprite == ad.mainAdImage.sprite).appStorePage;
        // Clicking the ad opens its store page, sets the time scale back to 1 and destroys the ad,
        // which then compares equal to null.
        p.Do("click mainAdButton", "wait 1");
        Assert.Contains("[Application.OpenURL] " + page, p.Out.ToString());
        Assert.Equal(1f, Time.timeScale);
        Assert.True(ad == null && FaderReferenceSetup.Instance.bStrapper == null);
        Assert.True(p.UI.titleMenuIsOpaque);
    }

    /// <summary>
    /// The host writes Android calls, ad requests and opened URLs to Out, so these asserts read the
    /// captured console text.
    /// </summary>
    [Fact]
    public void Ads_GameOverAsksThePhoneForAnInterstitialAndVideoButtonsAskForVideos()
    {
        using Play p = new Play(android: true);
        p.Do("wait 1", "click adXButton").StartLevelMode().Shoot("center").Do("wait 5");
        Assert.True(p.UI.gameOverCanvasIsOpaque);
        Assert.Contains("[Android] com.unity3d.player.UnityPlayer.currentActivity.show_Inter_Ad()", p.Out.ToString());
        // The two video buttons are invoked directly, and each one logs its own request number, 4
        // and 5.
        p.UI.useVideoAdWatchButton.onClick.Invoke();
        p.UI.ShopVideoBtn.GetComponent<Button>().onClick.Invoke();
        Assert.Contains("rewarded video 4 requested", p.Out.ToString());
        Assert.Contains("rewarded video 5 requested", p.Out.ToString());
        p.Do("click rateAppGOPButton");
        Assert.Contains("[Application.OpenURL] " + p.UI.marketPlaceStoreAddress, p.Out.ToString());
    }

    [Fact]
    public void BlockRecycler_SendsABlockBackToTheSpawnPointAsARandomType()
    {
        using Play p = new Play();
        // The touch line makes Block touch BlockDestroy. The block must come back at _SpwanPoint
        // with exactly one type active, the one at currentBlockType.
        p.StartLevelMode().Do("touch Block BlockDestroy");
        BlockScript block = GameHost.Find("Block").GetComponent<BlockScript>();
        Assert.Equal(GameHost.Find("_SpwanPoint").transform.position, block.transform.position);
        Assert.Single(block.blockTypes, t => t.activeSelf);
        Assert.True(block.blockTypes[block.currentBlockType].activeSelf);
    }

    [Fact]
    public void Palette_IsAppliedToTheSegmentMaterials()
    {
        using Play p = new Play();
        p.StartLevelMode();
        MaterialColorChanger palette = GameHost.Find("MaterialColorChanger").GetComponent<MaterialColorChanger>();
        Assert.Equal(palette.originalColors, palette.segmentMaterials.Select(m => m.color));
        // Index 2 selects otherColorsTwo, and 9 leads back to originalColors.
        palette.SetCircleColorExternally(2);
        Assert.Equal(palette.otherColorsTwo, palette.segmentMaterials.Select(m => m.color));
        palette.SetCircleColorExternally(9);
        Assert.Equal(palette.originalColors, palette.segmentMaterials.Select(m => m.color));
    }

    [Fact]
    public void Billboard_BallsFaceTheCamera_AndSpaceJumpsToTheLastLevel()
    {
        using Play p = new Play();
        p.StartLevelMode();
        // Turns the camera 30 degrees about the vertical axis. After 0.1 s the ball must face the
        // same way as the camera: the dot of their forward vectors is within 0.001 of 1.
        Camera.main.transform.rotation = Quaternion.Euler(0, 30, 0);
        p.Do("wait 0.1");
        Quaternion ball = SegmentDestroyer.Instance.currentBall.transform.rotation, cam = Camera.main.transform.rotation;
        Assert.True(Mathf.Abs(Vector3.Dot(ball * Vector3.forward, cam * Vector3.forward) - 1f) < 1e-3f);
        // Space skips to the last level, saved as index 2 and displayed as 3.
        p.Do("key Space", "wait 4");
        Assert.Equal(2, p.Saved().pCurLevel);
        Assert.Equal("3", XGameController.Instance.levelNumberDisplay.text);
    }
}
