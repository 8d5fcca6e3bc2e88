// The rules, branches and error paths that the jobs rest on, related cases grouped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveRules
{
    /// <summary>
    /// Writes and reads back the same figures, first as plain data and then encrypted. Clearing
    /// them between save and load shows the values come from disk, and the encrypted pass leaves
    /// gameDataE.dat.
    /// </summary>
    [Fact]
    public void PlainAndEncryptedSavesReadBackWhatWasWritten()
    {
        using Play p = new Play();
        foreach (bool encrypt in new[] { false, true })
        {
            Data.shouldWeEncryptData = encrypt;
            GameVariables.playerHighestGemScore = 9;
            GameVariables.playerLockStatusArray = new[] { 0, 1, 0 };
            Data.Save();
            GameVariables.playerHighestGemScore = 0;
            GameVariables.playerLockStatusArray = null;
            Data.Load();
            Assert.Equal(9, GameVariables.playerHighestGemScore);
            Assert.Equal(new[] { 0, 1, 0 }, GameVariables.playerLockStatusArray);
        }
        Assert.True(File.Exists(Path.Combine(p.SaveDir, "gameDataE.dat")));
    }

    [Fact]
    public void AnUnreadableSaveStartsANewGame()
    {
        using Play p = new Play(() => GameVariables.playerHighestGemScore = 4);
        // Overwrites the seeded save with text that does not parse. After restart the game starts
        // from defaults, 0 gems and sound effects at 6, and still reaches the title.
        File.WriteAllText(Path.Combine(p.SaveDir, "gameData.dat"), "not a save file");
        p.Restart();
        p.Do("wait 1");
        Assert.Equal(0, GameVariables.playerHighestGemScore);
        Assert.Equal(6, GameVariables.soundEffectsVolume);
        Assert.True(p.UI.titleMenuIsOpaque);
    }

    [Fact]
    public void OnlyTheSavedGameTypesAreRestored()
    {
        using Play p = new Play();
        using MemoryStream ms = new MemoryStream();
#pragma warning disable SYSLIB0011
        new BinaryFormatter().Serialize(ms, new List<string> { "other" });
#pragma warning restore SYSLIB0011
        object restored = Data.StringToGameDataObj(Convert.ToBase64String(ms.ToArray()));
        Assert.IsType<GameData>(restored);
        Assert.Equal(6, ((GameData)restored).pSoundEffectsVol);
    }
}

public class RingRules
{
    /// <summary>
    /// With 32 segments CheckSubListSizeInt gives 12 for a requested 3 and 4 for 20. DivideList
    /// cuts 10 items into 4, 4 and 2, the last taking the rest; DivideListRandomly keeps order and
    /// makes each group but the last 2 to 3 long.
    /// </summary>
    [Fact]
    public void GroupSizesComeFromTheSectionCountClampedToTheColours()
    {
        using Play p = new Play();
        p.StartLevelMode();
        CircleMaker maker = XGameController.Instance.circleMakers[2];
        maker.numberOfSegments = 32;
        maker.subListSegmentSize = 3;
        Assert.Equal(12, maker.CheckSubListSizeInt());
        maker.subListSegmentSize = 20;
        Assert.Equal(4, maker.CheckSubListSizeInt());
        List<int> items = Enumerable.Range(0, 10).ToList();
        Assert.Equal(new[] { 4, 4, 2 }, items.DivideList(4).Select(g => g.Count));
        List<List<int>> random = items.DivideListRandomly(2, 3);
        Assert.Equal(items, random.SelectMany(g => g));
        Assert.All(random.Take(random.Count - 1), g => Assert.InRange(g.Count, 2, 3));
    }

    /// <summary>
    /// On level 2 ring 0's 32 segments are split into consecutive groups of 8 to 12, the last
    /// excepted. The groups are coloured in colorOptions order starting from its second entry.
    /// </summary>
    [Fact]
    public void SliverRingsSplitIntoConsecutiveGroupsEachOnePieceOfItsColour()
    {
        using Play p = new Play(() => GameVariables.playersCurrentLevel = 2);
        p.StartLevelMode();
        CircleMaker maker = XGameController.Instance.circleMakers[0];
        Assert.Equal(32, maker.subGroupLists.Sum(g => g.Count));
        Assert.All(maker.subGroupLists.Take(maker.subGroupLists.Count - 1), g => Assert.InRange(g.Count, 8, 12));
        Assert.Equal(maker.colorOptions.Skip(1).Take(maker.subGroupLists.Count).Select(c => c.material.name), maker.colorApplicationOrder);
        // Each final piece has one collider named NewGroupedSegment_ and tagged with its colour.
        // Its mesh holds 24 vertices per segment, so a group of 10 segments has 240.
        for (int i = 0; i < maker.finalRingPieces.Count; i++)
        {
            Collider piece = maker.finalRingPieces[i].GetComponentInChildren<Collider>();
            Assert.Equal("NewGroupedSegment_", piece.name);
            Assert.Equal(maker.colorApplicationOrder[i], piece.tag);
            Assert.Equal(maker.subGroupLists[i].Count * 24, piece.GetComponent<MeshFilter>().mesh.vertices.Length);
        }
        // On this level the controller's list of pieces is exactly ring 0's list.
        Assert.Equal(maker.finalRingPieces, RingAwarenessController.Instance.allSegmentGroupPieces);
    }

    /// <summary>
    /// On the first level the clip's colours follow ring 0's order. On level 1 they are the colours
    /// of rings 0 and 1, compared sorted so their order is free, and each ball is tagged with its
    /// colour in clip order.
    /// </summary>
    [Fact]
    public void TheClipFollowsRingOrderInEasyModeAndMixesOtherwise()
    {
        using Play p = new Play();
        p.StartLevelMode();
        Assert.Equal(XGameController.Instance.circleMakers[0].colorApplicationOrder, SegmentDestroyer.Instance.playerColors);
        // Leaves to the menu so that the second start builds level 1 afresh.
        p.Do("click levelsModeGameSceneBackButton", "wait 2");

        GameVariables.playersCurrentLevel = 1;
        p.StartLevelMode();
        List<string> ringOrder = XGameController.Instance.circleMakers.Take(2).SelectMany(m => m.colorApplicationOrder).ToList();
        Assert.Equal(ringOrder.OrderBy(c => c), SegmentDestroyer.Instance.playerColors.OrderBy(c => c));
        Assert.Equal(SegmentDestroyer.Instance.playerColors, SegmentDestroyer.Instance.balls.Select(b => b.tag));
    }

    /// <summary>
    /// A ball that flies 6.5 seconds without a hit goes to the back of the clip. The next ball
    /// becomes current, shooting is allowed again, and the ball is reparented to the clip.
    /// </summary>
    [Fact]
    public void ABallThatHitsNothingGoesToTheBottomOfTheClip()
    {
        using Play p = new Play();
        p.StartLevelMode();
        SegmentDestroyer clip = SegmentDestroyer.Instance;
        GameObject first = clip.currentBall, second = clip.balls[1];
        p.Do("click ShootButton", "wait 6.5");
        Assert.Same(first, clip.balls.Last());
        Assert.Same(second, clip.currentBall);
        Assert.True(clip.canShoot);
        Assert.Same(clip.balls[0].transform.parent, first.transform.parent);

        // A shot ball that leaves the play area is taken back into the clip it was shot from.
        p.Do("click ShootButton");
        GameObject lost = clip.currentBall;
        // Moves the shot ball 2000 units up, far outside play, before asking the clip to recapture
        // it.
        lost.transform.position = new Vector3(0, 2000, 0);
        clip.ReCaptureCurrentBall();
        p.Do("wait 1");
        Assert.Same(clip.balls[0].transform.parent, lost.transform.parent);
        Assert.True(clip.canShoot);
    }

    /// <summary>
    /// Moves ring 0 to (30, 0, 5) 0.1 s into the start, before the rings are built, and checks that
    /// the build uses that centre.
    /// </summary>
    [Fact]
    public void ARingAwayFromTheOriginIsBuiltAndTurnedAboutItsOwnCentre()
    {
        using Play p = new Play();
        p.Do("wait 1", "click playTMButton", "wait 1", "click levelModeStartButton", "wait 0.1");
        CircleMaker maker = XGameController.Instance.circleMakers[0];
        Vector3 centre = new Vector3(30, 0, 5);
        maker.transform.position = centre;
        p.Do("wait 4");
        Vector3[] piece = maker.finalRingPieces[0].GetComponentInChildren<MeshFilter>().mesh.vertices;
        // The outer arc per segment is 2π(radius + height) / segments. With radius plus height of
        // 4 and 32 segments that is about 0.785, and the edge between vertices 8 and 9 must be
        // within 1% of it.
        float outerArc = 2f * (float)Math.PI * (maker.actualRadius + maker.circleHeight) / maker.numberOfSegments;
        Assert.InRange(Vector3.Distance(piece[8], piece[9]), outerArc * 0.99f, outerArc * 1.01f);
        // Every vertex stays within circleZDepth of the centre's z of 5, so the ring is built at
        // its own depth.
        Assert.All(piece, v => Assert.InRange(v.z, centre.z - maker.circleZDepth, centre.z + maker.circleZDepth));
        Assert.Equal(centre, maker.circleMakersPublicRing.transform.position);
    }
}

public class OutcomeRules
{
    /// <summary>
    /// Three misses take lives from 3 to 0, and a centre hit then drops them to -1 with no chance
    /// offered. Game over follows and the 5 gems are left untouched.
    /// </summary>
    [Fact]
    public void TheCentreWithNoLivesLeftEndsTheRunWithoutAChance()
    {
        using Play p = new Play(() => GameVariables.playerHighestGemScore = 5);
        p.StartEndless().Shoot("miss").Shoot("miss").Shoot("miss").Shoot("center");
        Assert.Equal(-1, GameVariables.playerLives);
        Assert.False(p.UI.oneMoreChancePanelIsOpaque);
        p.Do("wait 6");
        Assert.True(p.UI.gameOverCanvasIsOpaque);
        Assert.Equal(5, p.Saved().pHighestGemCount);
    }

    /// <summary>
    /// A saved current level of 3 wraps to 0: the first level is rebuilt with its 2 pieces, shown
    /// as 1, and the save is rewritten with 0.
    /// </summary>
    [Fact]
    public void SavedProgressPastTheLastLevelWrapsToTheFirst()
    {
        using Play p = new Play(() => GameVariables.playersCurrentLevel = 3);
        p.StartLevelMode();
        Assert.Equal(0, p.Saved().pCurLevel);
        Assert.Equal(2, p.PiecesLeft);
        Assert.Equal("1", XGameController.Instance.levelNumberDisplay.text);
    }

    /// <summary>
    /// A win on level 0 with a saved highest level of 3 raises the current level to 1 but leaves
    /// the highest at 3. Four centre hits end an endless run that scored 0, and the best score
    /// stays 5.
    /// </summary>
    [Fact]
    public void TheHighestLevelAndTheBestScoreOnlyRise()
    {
        using Play p = new Play(() => { GameVariables.playerHighestLevel = 3; GameVariables.playerHighestHitCount = 5; });
        p.StartLevelMode().Shoot("match").Shoot("match").Do("wait 5");
        Assert.Equal(1, p.Saved().pCurLevel);
        Assert.Equal(3, p.Saved().pHighLevel);
        p.Do("click backGOPButton", "wait 2").StartEndless();
        p.Shoot("center").Shoot("center").Shoot("center").Shoot("center").Do("wait 9");
        Assert.Equal("最高分数 5", p.UI.highestScoreGOP.text);
        Assert.Equal(5, p.Saved().pHighestHitCount);
    }

    [Fact]
    public void LivesIconsShowOneToThreeLivesAndNoneOtherwise()
    {
        using Play p = new Play();
        p.Do("wait 1");
        LivesIcons icons = p.UI.GetComponentInChildren<LivesIcons>();
        // Lives of 1 to 3 show that many icons; 0 and 4 show none.
        foreach (int lives in new[] { 3, 2, 1, 0, 4 })
        {
            GameVariables.playerLives = lives;
            icons.UpdateLivesIcons();
            int shown = new[] { icons.lifeOneImg, icons.lifeTwoImg, icons.lifeThreeImg }.Count(i => i.enabled);
            Assert.Equal(lives >= 1 && lives <= 3 ? lives : 0, shown);
        }
    }
}

public class MenuRules
{
    /// <summary>
    /// With a highest level of 2 the select shows Level1 and Level2, and Escape and the back button
    /// each step out one panel.
    /// </summary>
    [Fact]
    public void TheLevelSelectShowsOnlyLevelsWonAndBacksOutToTheModes()
    {
        using Play p = new Play(() => { GameVariables.playerHighestLevel = 2; GameVariables.playersCurrentLevel = 2; });
        p.Do("wait 1", "click playTMButton", "wait 1", "click previousLevelsButton", "wait 2");
        Assert.Equal(new[] { "Level1", "Level2" }, p.UI.levelSelect.allLevelIcons.Where(i => i.gameObject.activeSelf).Select(i => i.name));
        p.Do("key Escape", "wait 1");
        Assert.True(p.UI.gameModeSelectPanelIsOpaque && !p.UI.levelSelectPanelIsOpaque);
        p.Do("click gameModeSelectBackButton", "wait 1");
        Assert.True(p.UI.titleMenuIsOpaque && !p.UI.gameModeSelectPanelIsOpaque);

        p.Do("click playTMButton", "wait 1", "click previousLevelsButton", "wait 2", "click Level2", "wait 4");
        // Losing a level opened from the select and pressing pCLBackButton returns to the title in
        // the Mainmenu scene, with the select closed.
        p.Shoot("center").Do("wait 6", "click pCLBackButton", "wait 2");
        Assert.Equal("Mainmenu", p.Scene);
        Assert.True(p.UI.titleMenuIsOpaque && !p.UI.levelSelectPanelIsOpaque);
    }

    /// <summary>
    /// Off Android there is no start-up ad, time runs at 1, and the rate button opens
    /// regularURLStoreAddress. On Android the ad's X button restores time and reaches the title
    /// without opening any page.
    /// </summary>
    [Fact]
    public void OffAPhoneTheStartUpAdGoesAtOnce_OnAPhoneItsXClosesIt()
    {
        // Each Play is disposed before the next is made, since both set the same statics.
        using (Play p = new Play())
        {
            p.Do("wait 1");
            Assert.True(p.UI.bStrapper == null && FaderReferenceSetup.Instance.bStrapper == null);
            Assert.Equal(1f, Time.timeScale);
            p.Do("click rateAppTitleTMButton");
            Assert.Contains("[Application.OpenURL] " + p.UI.regularURLStoreAddress, p.Out.ToString());
        }
        using (Play p = new Play(android: true))
        {
            p.Do("wait 1", "click adXButton", "wait 1");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(p.UI.titleMenuIsOpaque);
            Assert.DoesNotContain("[Application.OpenURL]", p.Out.ToString());
        }
    }
}
