/*
 * Runs one round of a ring-smashing game in either a campaign level mode or an endless mode, from
 * building the rings to showing the end-of-round menus. Start schedules StartCurrentGame, which
 * configures the CircleMaker components from a stored RoundSettings entry or from random values.
 * After a 1.5 s curtain fade it sets gameIsRunning. While the round runs, Update periodically
 * perturbs a random ring, and SlowUpdate polls SegmentDestroyer until every ball is gone. It then
 * drives a chain of delayed Invoke calls through win or loss animations, saving progress, hiding
 * the rings and opening the game over, level select or next endless stage. Progress lives in the
 * static GameVariables and is persisted with Data.Save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class XGameController : MonoBehaviour
{
  /// <summary>
  /// Singleton handle that other scripts use; the first instance to run Awake claims it.
  /// </summary>
  public static XGameController Instance = null;

  // Game Settings
  public bool gameIsRunning;
  public CircleMaker[] circleMakers;
  [Space (30)]
  public bool isEndlessMode;

  // Starting Round Settings
  [Space (30)]
  public RoundSettings[] levelSettingsArray;

  // Animator
  [Space (30)]
  [Space (30)]
  public Animator levelSuccessAnimator;
  public Animator levelFailureAnimator;
  public Animator LevelClearAnimator;
  public Animator LevelTextClearAnimator;
  public TextMesh levelNumberDisplay;

  // Curtain Control
  public GameObject curtainControllerGO;
  public CurtainController curtainControllerScript;
  public BallCollision ballColRefForGameOverBall;

  // Time stuff for gameplay
  public float timeBeforeRingChange;
  /// <summary>
  /// Seconds left until the next random ring change, counted down in Update.
  /// </summary>
  private float _timer;
  /// <summary>
  /// Period captured from timeBeforeRingChange in Awake, so later inspector edits to that field do
  /// not change the reset value.
  /// </summary>
  private float _resetTimeAmt;

  /// <summary>
  /// Latched true by SlowUpdate the first time all balls are gone, so the end-of-round chain is
  /// scheduled once; this class never clears it.
  /// </summary>
  public bool gameStatusReported;

  Service service;

  private void Awake()
  {
    // Setting up livecycle of variable
    if (Instance == null)
    {
      Instance = this;
    }
    else if (Instance != this)
    {
      Destroy(gameObject);
    }

    // Both timer fields start from the inspector value, so the first ring change comes one full
    // period after play begins.
    _timer = timeBeforeRingChange; 
    _resetTimeAmt = timeBeforeRingChange;

    // The display shows a 1-based level number in level mode (stored index 0 shows "1") and the
    // raw hit count in endless mode.
    if (!isEndlessMode)
    {
      if (!GameVariables.gameStartedFromLevelSelection) 
      {
        levelNumberDisplay.text = ToText(GameVariables.playersCurrentLevel + 1);
      }
      else
      {
        levelNumberDisplay.text = ToText(GameVariables.playersSelectedLevel + 1);
      }
    } 
    else
    {
      levelNumberDisplay.text = ToText(GameVariables.playerHitCount);
    }

    curtainControllerScript = curtainControllerGO.GetComponent<CurtainController>();

    // Running Settings
    Application.targetFrameRate = 60; 
  }

  public void IncreasePlayerHitCount()
  {
    if (isEndlessMode)
    {
      GameVariables.playerHitCount++;
      levelNumberDisplay.text = ToText(GameVariables.playerHitCount);
    }
  }

  public void CallEndlessModeGamePanelFromUIManager()
  {
    XUIManager.Instance.FadeEndlessModeLivesPanel();
  }

  /// <summary>
  /// Picks a random ring index and one of four equally likely changes; Random.Range with int bounds
  /// excludes the upper bound, so (0, 4) yields 0 to 3.
  /// </summary>
  public void AlterRingSpeedAndDir()
  {
    int tempRingRandom = UnityEngine.Random.Range(0, RingAwarenessController.Instance.rotationScriptsForRings.Count);
    int tempRandomChange = UnityEngine.Random.Range(0, 4);

    if (tempRandomChange == 0)
    {
      RingAwarenessController.Instance.rotationScriptsForRings[tempRingRandom].GraduallyChangeDir();
    }
    else if (tempRandomChange == 1)
    {
      RingAwarenessController.Instance.rotationScriptsForRings[tempRingRandom].GraduallyDecreaseSpeed();
    }
    else if (tempRandomChange == 2)
    {
      RingAwarenessController.Instance.rotationScriptsForRings[tempRingRandom].ImmediatleyChangeDirection();
    }
    else
    {
      RingAwarenessController.Instance.rotationScriptsForRings[tempRingRandom].GraduallyIncreaseSpeed();
    }

  }

  private string ToText(int numToString)
  {
    return numToString.ToString();
  }

  /// <summary>
  /// The code treats rotationScriptsForRingsGameObject and rotationScriptsForRings as parallel
  /// lists: the ring whose root object matches the hit collider's root flips direction at once, but
  /// only if that ring's shouldChangeDirOnHit is set.
  /// </summary>
  public void CheckIfRingShouldChangeDir(Collider ringSeg)
  {
    for (int i = 0; i < RingAwarenessController.Instance.rotationScriptsForRingsGameObject.Count; i++)
    {
      if (ringSeg.transform.root.gameObject == RingAwarenessController.Instance.rotationScriptsForRingsGameObject[i])
      {
        if (RingAwarenessController.Instance.rotationScriptsForRings[i].shouldChangeDirOnHit)
        {
          RingAwarenessController.Instance.rotationScriptsForRings[i].ImmediatleyChangeDirection();
        }
      }
    }
  }

  // Shows an interstitial ad and brings up the game over panel.
  void CallGameOverMenu()
  {
    // EDITOR CHECK AS unity editor always seems to break.
    if (!Service.UnityEditor)
    {
      using AndroidJavaClass unityPlayerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
      using AndroidJavaObject activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
      // Asks the current Android activity to run its "show_Inter_Ad" method through JNI; the using
      // declarations dispose both Java handles when the method returns.
      activity.Call("show_Inter_Ad");
    }
    // Only level mode offers a skip-level button.
    if (!isEndlessMode)
    {
      XUIManager.Instance.EnableSkipLevelButton();
    }
    XUIManager.Instance.FadeGameOverPanel();
  }

  IEnumerator ShowAds() 
  {
    yield return new WaitForSeconds(0.5f);
  }

  void CallLevelSelectMenu()
  {
    XUIManager.Instance.FadeLevelSelectPanel();
  }

  public void ResetRingChangeTimer()
  {
    _timer = _resetTimeAmt;
  }

  /// <summary>
  /// Counts down only while a round runs, a ball exists, and timeBeforeRingChange is non-zero; a
  /// zero period disables ring changes. With a 5 s period a ring is perturbed about every 5 s of
  /// play.
  /// </summary>
  private void Update() 
  {
    // Only change rings while a round is running and a ball is still in play.
    if (gameIsRunning && timeBeforeRingChange != 0f && SegmentDestroyer.Instance != null && SegmentDestroyer.Instance.currentBall != null)
    {
      _timer -= Time.deltaTime;
  
      if (_timer <= 0f)
      {
        AlterRingSpeedAndDir();
        ResetRingChangeTimer();
      }
    }
  }

  // method for setting up the initial start.
  private void Start() 
  {
    // Finds the Service component on the object named "Main Camera"; if that object is missing,
    // GameObject.Find returns null and this line throws.
    service = GameObject.Find("Main Camera").GetComponent<Service>();
    // Check on ball fininishing and calling end of game after stuff checks
    InvokeRepeating("SlowUpdate", 0.25f, 0.25f);

    // Fills the pool of distinct endless-mode speeds 0 to 4 consumed by GetEndlessModeSpeed.
    for (int i = 0; i < 5; i++)
    {
      _remainingNums.Add(i);
    }
    
    // Clears the gem flag so a gem from an earlier round is not counted for this one.
    GameVariables.playerCollectedLevelGem = false;

    // The 0.5 s delay before building rings gives other objects' Start methods time to run first.
    Invoke("StartCurrentGame", 0.5f);
  }

  /// <summary>
  /// Builds the level-mode rings only when RingAwarenessController has not already found circle
  /// makers. A saved level index past the end of levelSettingsArray wraps to 0 and is saved. A
  /// selected level above the current level applies nothing.
  /// </summary>
  public void GenerateAndActivateRings()
  {
    // found status is key.
    if (!RingAwarenessController.Instance.circleMakersFound)
    {
      if (!GameVariables.gameStartedFromLevelSelection)
      {
        // Current level is out of range, reset back to initial level.
        if (levelSettingsArray.Length <= GameVariables.playersCurrentLevel)
        {
          GameVariables.playersCurrentLevel = 0;
          levelNumberDisplay.text = ToText(GameVariables.playersCurrentLevel + 1);
          Data.Save();
          ApplyRoundSettings(levelSettingsArray[GameVariables.playersCurrentLevel]);
        }
        else 
        {
          ApplyRoundSettings(levelSettingsArray[GameVariables.playersCurrentLevel]);
        }
      }
      else if (GameVariables.playersSelectedLevel <= GameVariables.playersCurrentLevel)
      {
        ApplyRoundSettings(levelSettingsArray[GameVariables.playersSelectedLevel]);
      }
    }
  }

  /// <summary>
  /// Inspector data for one ring; the Range attributes limit height to 1 to 3, start direction to 0
  /// or 1 and start speed to 0 to 7.
  /// </summary>
  [System.Serializable]
  public class IndividualCircleSettings
  {
    [Space (8)]
    public string circleLabel;
    public int circleSegmentCount;
    public int circleSegmentRadius;
    [Range(1, 3)]
    public int circleSegmentHeight;
    // We have a simple flat square basic thing here too.
    [Space(8)]
    public bool isSimpleShape;
    public float ifIsSimpleShapeXAxisMulti;
    [Space(8)]
    public bool shouldChangeDirectionOnHit;
    [Space(8)]
    public int circleColorAndSectionCount;
    [Space (8)]
    public bool makeSmallSlivers;
    public int sliverMinSize;
    public int sliverMaxSize;
    [Space(8)]
    [Range(0, 1)]
    public int startSpinDirection;
    [Range(0, 7)]
    public int startSpinSpeed;
  }

  [System.Serializable]
  public class RoundSettings
  {
    public string levelName;
    public int numOfCircles;
    // Adds more color variance hopefully
    public bool easyColorOrderMode;
    [Space (5)]
    public IndividualCircleSettings[] eachCirclesSettings;
  }

  /// <summary>
  /// Copies each ring's settings onto the CircleMaker at the same index, so circleMakers must have
  /// at least as many entries as eachCirclesSettings. It ends by telling RingAwarenessController to
  /// collect the makers.
  /// </summary>
  public void ApplyRoundSettings(RoundSettings rndSettings)
  {
    // Go over each singular setting, then apply to the attributed circlemaker
    for (int i = 0; i < rndSettings.eachCirclesSettings.Length; i++)
    {
      CircleMaker tempMaker = circleMakers[i];
      tempMaker.numberOfSegments = rndSettings.eachCirclesSettings[i].circleSegmentCount;

      // Square shape stuff added.
      tempMaker.isSimpleShape = rndSettings.eachCirclesSettings[i].isSimpleShape;
      // A zero multiplier keeps whatever simpleShapeSizeMulti the maker already had.
      if (tempMaker.isSimpleShape && rndSettings.eachCirclesSettings[i].ifIsSimpleShapeXAxisMulti != 0f)
      {
        tempMaker.simpleShapeSizeMulti = rndSettings.eachCirclesSettings[i].ifIsSimpleShapeXAxisMulti;
      }      

      tempMaker.makeFullyEnclosedMesh = true;
      tempMaker.actualRadius = rndSettings.eachCirclesSettings[i].circleSegmentRadius;
      tempMaker.circleHeight = rndSettings.eachCirclesSettings[i].circleSegmentHeight;
      tempMaker.subListSegmentSize = rndSettings.eachCirclesSettings[i].circleColorAndSectionCount;

      // Slivers need at least sliverMaxSize segments: 64 segments with a maximum of 16 enables
      // them, 12 with a maximum of 16 disables them. If makeSmallSlivers is false,
      // makeSliverSegments keeps the maker's previous value.
      if (rndSettings.eachCirclesSettings[i].makeSmallSlivers)
      {
        if (tempMaker.numberOfSegments < rndSettings.eachCirclesSettings[i].sliverMaxSize)
        {
          tempMaker.makeSliverSegments = false;
        }
        else
        {
          tempMaker.makeSliverSegments = rndSettings.eachCirclesSettings[i].makeSmallSlivers;
        }
      }

      tempMaker.minimumSliverSize = rndSettings.eachCirclesSettings[i].sliverMinSize;
      tempMaker.maximumSliverSize = rndSettings.eachCirclesSettings[i].sliverMaxSize;

      tempMaker.shouldRotScriptChangeDirOnHit = rndSettings.eachCirclesSettings[i].shouldChangeDirectionOnHit;

      tempMaker.rotationScriptDir = rndSettings.eachCirclesSettings[i].startSpinDirection;
      tempMaker.rotationScriptSpeed = rndSettings.eachCirclesSettings[i].startSpinSpeed;
      tempMaker.gameObject.SetActive(true);
    }

    // Color spawn order
    RingAwarenessController.Instance.easyColorSpawnOrder = rndSettings.easyColorOrderMode;
    RingAwarenessController.Instance.FindCircleMakers(); 
  }

  List<int> _remainingNums = new List<int>();

  /// <summary>
  /// Draws a speed without replacement, so rings built in one round never share a speed. The pool
  /// holds five values from Start; once it is empty, Random.Range(0, 0) returns 0 and the list
  /// index throws ArgumentOutOfRangeException.
  /// </summary>
  public int GetEndlessModeSpeed()
  {
    // Complete randomness
    int tempRandomIndex = UnityEngine.Random.Range(0, _remainingNums.Count);
    int tempRandNum = _remainingNums[tempRandomIndex];
    _remainingNums.Remove(tempRandNum);

    return tempRandNum;
  }

  /// <summary>
  /// Builds one to three random rings for an endless stage from inner to outer CircleMaker, then
  /// picks the color spawn order with a coin flip.
  /// </summary>
  public void ApplyEndlessRoundSettings()
  {
    // Make some settings on the fly for each layer and apply it to certain circlemaker settings.

    // Decide random layers for each state (1 - 3) layers
    int tempLayerNum = UnityEngine.Random.Range(0, 3);

    int tempRandomNumberOfLayers = UnityEngine.Random.Range(1, 4);

    // tempLayerNum is 0 or 2 two times in three; those rounds get 2 or 3 rings, and the rest get 1
    // to 3.
    if (tempLayerNum == 0 || tempLayerNum == 2)
    {
      tempRandomNumberOfLayers = UnityEngine.Random.Range(2, 4);
    }
    else
    {
      tempRandomNumberOfLayers = UnityEngine.Random.Range(1, 4);
    }

    for (int i = 0; i < tempRandomNumberOfLayers; i++)
    {
      CircleMaker tempMaker = circleMakers[i];

      // random layer generation
      int tempRandomStateInt = UnityEngine.Random.Range(0, 3);

      if (tempRandomStateInt == 0)
      {
        // REGULAR CIRCLE CREATION LOGIC
        tempMaker.numberOfSegments = 64;

        // Square shape stuff added.
        tempMaker.isSimpleShape = false;

        tempMaker.makeFullyEnclosedMesh = true;
        // The radius simplifies to (i + 3) squared, so rings sit at radii 9, 16 and 25 for i = 0,
        // 1 and 2.
        tempMaker.actualRadius = 9 + (i * i + i) + 4 * i + i;
        tempMaker.circleHeight = UnityEngine.Random.Range(1, 4);

        // Half the rings get colored sections and flip direction on hit; the others get slivers of
        // 6 to 16 and keep direction. The color branch leaves makeSliverSegments as it was.
        int tempIfColorOrSliver = UnityEngine.Random.Range(0, 2);

        if (tempIfColorOrSliver == 0)
        {
          tempMaker.subListSegmentSize = UnityEngine.Random.Range(3, 8);
          tempMaker.shouldRotScriptChangeDirOnHit = true;
        }
        else
        {
          tempMaker.makeSliverSegments = true;
          tempMaker.minimumSliverSize = 6;
          tempMaker.maximumSliverSize = 16;
          tempMaker.shouldRotScriptChangeDirOnHit = false;
        }

        // inititial direction and speed
        tempMaker.rotationScriptDir = UnityEngine.Random.Range(0, 2);
        tempMaker.rotationScriptSpeed = GetEndlessModeSpeed();

        tempMaker.gameObject.SetActive(true);
      }
      else if (tempRandomStateInt == 1)
      {
        // REGULAR CIRCLE CREATION LOGIC
        tempMaker.numberOfSegments = 64;

        // Square shape stuff added.
        tempMaker.isSimpleShape = false;

        tempMaker.makeFullyEnclosedMesh = true;
        tempMaker.actualRadius = 9 + (i * i + i) + 4 * i + i;
        tempMaker.circleHeight = UnityEngine.Random.Range(1, 4);

        int tempIfColorOrSliver = UnityEngine.Random.Range(0, 2);

        if (tempIfColorOrSliver == 0)
        {
          tempMaker.subListSegmentSize = UnityEngine.Random.Range(2, 8);
          tempMaker.shouldRotScriptChangeDirOnHit = true;
        }
        else
        {
          tempMaker.makeSliverSegments = true;
          tempMaker.minimumSliverSize = 6;
          tempMaker.maximumSliverSize = 16;
          tempMaker.shouldRotScriptChangeDirOnHit = false;
        }

        // inititial direction and speed
        tempMaker.rotationScriptDir = UnityEngine.Random.Range(0, 2);
        tempMaker.rotationScriptSpeed = GetEndlessModeSpeed();

        tempMaker.gameObject.SetActive(true);
      }
      else if (tempRandomStateInt == 2)
      {
        // random segment count
        int tempSegmentCount = UnityEngine.Random.Range(2, 20);

        // REGULAR CIRCLE CREATION LOGIC AND SIMPLE SHAPE LAYERS
        tempMaker.numberOfSegments = tempSegmentCount;

        // Square shape stuff added.
        tempMaker.isSimpleShape = true;
        tempMaker.simpleShapeSizeMulti = UnityEngine.Random.Range(0.2f, 0.9f);

        tempMaker.makeFullyEnclosedMesh = true;
        tempMaker.actualRadius = 9 + (i * i + i) + 4 * i + i;
        tempMaker.circleHeight = UnityEngine.Random.Range(1, 4);

        int tempIfColorOrSliver = UnityEngine.Random.Range(0, 2);

        if (tempIfColorOrSliver == 0)
        {
          tempMaker.shouldRotScriptChangeDirOnHit = true;
        }
        else
        {
          tempMaker.shouldRotScriptChangeDirOnHit = false;
        }
        
        // The section size is 2 up to one less than the segment count; with 2 segments the range
        // is empty and Unity returns 2.
        tempMaker.subListSegmentSize = UnityEngine.Random.Range(2, tempSegmentCount);

        // inititial direction and speed
        tempMaker.rotationScriptDir = UnityEngine.Random.Range(0, 2);
        tempMaker.rotationScriptSpeed = GetEndlessModeSpeed();

        tempMaker.gameObject.SetActive(true);
      }
    }

    // Randomly decide the color spawn order
    int tempRandEasyColorsInt = UnityEngine.Random.Range(0, 2);

    if (tempRandEasyColorsInt == 0)
    {
      RingAwarenessController.Instance.easyColorSpawnOrder = true;
    }
    else
    {
      RingAwarenessController.Instance.easyColorSpawnOrder = false;
    }

    RingAwarenessController.Instance.FindCircleMakers();
  }

  /// <summary>
  /// Only a campaign level triggers the results-panel update and level advance. A level replayed
  /// from level selection just animates and ends.
  /// </summary>
  public void WonLevel()
  {
    if (!GameVariables.gameStartedFromLevelSelection)
    {
      levelSuccessAnimator.SetTrigger("SuccessClear");
      XUIManager.Instance.PlayWonLevelSound();
      // The panel text is written now with the level before advancing, while IncrementLevelVar
      // runs 1 s later: at index 4 the panel shows 5 and the index then becomes 5.
      WonGOPSettingsUpdate();
      
      Invoke("EndLevel", 1f);
      Invoke("IncrementLevelVar", 1f);
    }
    else 
    {
      levelSuccessAnimator.SetTrigger("SuccessClear");
      XUIManager.Instance.PlayWonLevelSound();
      Invoke("EndLevel", 1f);
    }
  }

  public void LostLevel()
  {
    levelFailureAnimator.SetTrigger("FailureClear");
    XUIManager.Instance.PlayLostLevelSound();
    LostGOPSettingsUpdate();
    Invoke("EndLevel", 1f);
  }

  // new method for the endless mode
  public void WonEndlessStage()
  {
    // The endless high score is saved only when this run beats it.
    if (GameVariables.playerHighestHitCount < GameVariables.playerHitCount)
    {
      GameVariables.playerHighestHitCount = GameVariables.playerHitCount;
      Data.Save();
    }
    levelSuccessAnimator.SetTrigger("SuccessClear");
    XUIManager.Instance.PlayWonLevelSound();
    // Call game ender called EndEndlessLevel();
    Invoke("EndEndlessLevel", 1f);
  }

  public void LostEndlessStage()
  {
    if (GameVariables.playerHighestHitCount < GameVariables.playerHitCount)
    {
      GameVariables.playerHighestHitCount = GameVariables.playerHitCount;
      Data.Save();
    }
    levelFailureAnimator.SetTrigger("FailureClear");
    XUIManager.Instance.PlayLostLevelSound();
    // Call the game ender called EndEndlessLevel();
    Invoke("EndEndlessLevel", 1f);
  }

  public void EndLevel()
  {
    LevelTextClearAnimator.SetTrigger("TextClear");
    // Hides the level-mode panel if it is opaque; StartCurrentGame calls the same method when the
    // panel is not opaque.
    if (XUIManager.Instance.levelsModeBackButtonPanelIsOpaque)
    {
      XUIManager.Instance.FadeLevelsModeGameScenePanel();
    }
    // Timeline from WonLevel: EndLevel at 1 s, curtain closes and menus open at 2 s.
    Invoke ("CallToGameCurtainHideRings", 1f);
  }

  public void EndEndlessLevel()
  {
    LevelTextClearAnimator.SetTrigger("TextClear");
    Invoke ("CallToGameCurtainHideRings", 1f);
  }

  /// <summary>
  /// Relative to this call, WonEndlessStage runs at 0.3 s and schedules EndEndlessLevel for 1.3 s,
  /// and the scene reload is requested at 1.4 s.
  /// </summary>
  public void ContinueToNextEndlessLevel()
  {
    Invoke ("WonEndlessStage", 0.3f);
    Invoke ("CallToScreenFaderForLevelReload", 1.4f);
  }

  public void GameOverEndlessLevel()
  {
    Invoke ("LostEndlessStage", 0.3f);
  }

  void CallToScreenFaderForLevelReload()
  {
    ScreenFaderSingleton.Instance.FadeAndReloadLevel();
  }

  public void StartCurrentGame()
  {
    // Clears results-panel text left over from a previous round before the new one starts.
    XUIManager.Instance.highestScoreGOP.text = string.Empty;
    XUIManager.Instance.levelStatusTextGOP.text = string.Empty;

    if (!isEndlessMode)
    {
      if (!XUIManager.Instance.levelsModeBackButtonPanelIsOpaque)
      {
        XUIManager.Instance.FadeLevelsModeGameScenePanel();
      }
      GameVariables.totalRoundsPlayed++;
      GenerateAndActivateRings();
      // The rings are configured first and then revealed after 1.5 s; gameIsRunning turns true
      // only at the reveal.
      Invoke ("CallToGameCurtainShowRings", 1.5f);
    } 
    else // endless mode
    {
      if (!XUIManager.Instance.endlessModeLivesPanelIsOpaque)
      {
        XUIManager.Instance.FadeEndlessModeLivesPanel();
      }

      GameVariables.totalRoundsPlayed++;
      RandomlyGenerateAndActivateRings();
      Invoke ("CallToGameCurtainShowRings", 1.5f);
    }
  }

  void RandomlyGenerateAndActivateRings()
  {
    if (!RingAwarenessController.Instance.circleMakersFound)
    {
      ApplyEndlessRoundSettings();
    }
  }

  /// <summary>
  /// Advances the saved level, adds a gem point if one was collected, and raises the highest level
  /// reached before saving.
  /// </summary>
  void IncrementLevelVar()
  {
    GameVariables.playersCurrentLevel++;
    if (GameVariables.playerCollectedLevelGem)
    {
      GameVariables.playerHighestGemScore++;
    }

    if (GameVariables.playerHighestLevel < GameVariables.playersCurrentLevel)
    {
      GameVariables.playerHighestLevel = GameVariables.playersCurrentLevel;
    }

    Data.Save();
  }

  void WonGOPSettingsUpdate()
  {
    XUIManager.Instance.levelNumberTextGOP.text = "关卡 " + ToText(GameVariables.playersCurrentLevel + 1);
    XUIManager.Instance.levelStatusTextGOP.text = "胜利!";
    XUIManager.Instance.ChangeGOPPanelButtonToNext();
    XUIManager.Instance.ChangeCollectedGemStatus();
  }

  void LostGOPSettingsUpdate()
  {
    XUIManager.Instance.levelNumberTextGOP.text = "关卡 " + ToText(GameVariables.playersCurrentLevel + 1);
    XUIManager.Instance.levelStatusTextGOP.text = "失败!";
    XUIManager.Instance.ChangeGOPPanelButtonToRetry();
    // A lost level forfeits any gem collected during it.
    GameVariables.playerCollectedLevelGem = false;
    XUIManager.Instance.ChangeCollectedGemStatus();
  }

  public void CallToGameCurtainShowRings()
  {
    curtainControllerScript.FadeOut();
    gameIsRunning = true;
  }

  /// <summary>
  /// Closes the curtain over the rings, then routes by mode: campaign goes to the game over menu,
  /// level selection returns to the level select panel, and endless goes to EndlessModeEnding.
  /// </summary>
  public void CallToGameCurtainHideRings()
  {
    curtainControllerScript.FadeIn();

    if (!isEndlessMode)
    {
      if (!GameVariables.gameStartedFromLevelSelection)
      {
        CallGameOverMenu();
      }
      else 
      {
        ScreenFaderSingleton.Instance.atLevelSelect = true;
        CallLevelSelectMenu();
      }
    } 
    else 
    {
      EndlessModeEnding();
    }
  }

  /// <summary>
  /// A playerLives value of -1 ends the endless run. Any other value continues to the next stage
  /// after 0.6 s. The gem is counted either way.
  /// </summary>
  void EndlessModeEnding()
  {
    if (GameVariables.playerLives != -1)
    {
      Invoke ("ContinueToNextEndlessLevel", 0.6f);
    }
    else 
    {
      // Shows the final score and the best score on the game over panel.
      XUIManager.Instance.levelNumberTextGOP.text = "分数 " + ToText(GameVariables.playerHitCount);
      XUIManager.Instance.highestScoreGOP.text = "最高分数 " + ToText(GameVariables.playerHighestHitCount);
      XUIManager.Instance.levelStatusTextGOP.text = string.Empty; // removes losing text.
      XUIManager.Instance.ChangeGOPPanelButtonToRetry();
      // Close the lives panel and reset the variables 
      if (XUIManager.Instance.endlessModeLivesPanelIsOpaque)
      {
        XUIManager.Instance.FadeEndlessModeLivesPanel();
      }
      // Lives and hits are reset 1 s later, after the score text above has been written.
      Invoke ("ResetLivesAndHits", 1f);
      CallGameOverMenu();
    }

    if (GameVariables.playerCollectedLevelGem)
    {
      GameVariables.playerHighestGemScore++;
      Data.Save();
    }
    XUIManager.Instance.ChangeCollectedGemStatus();
    XUIManager.Instance.UpdateGemText();
  }

  void ResetLivesAndHits()
  {
    ScreenFaderSingleton.Instance.ResetPlayerLivesAndHits();
  }

  /// <summary>
  /// Runs every 0.25 s from Start and hands off to the end-of-round chain once all balls are gone.
  /// Level mode always goes through WonLevel from here.
  /// </summary>
  void SlowUpdate()
  {
    // Should end the game out fully and bring up menu save for saving gameplay
    if (SegmentDestroyer.Instance != null)
    {   
      if (SegmentDestroyer.Instance.ballsAllGone && !gameStatusReported)
      {
        gameStatusReported = true;
        gameIsRunning = false;
        if (isEndlessMode)
        {
          Invoke ("EndlessModeEnding", 0.6f);
        }
        else
        {
          Invoke("WonLevel", 0.6f);
        }
      }
    }
  }

  void LateUpdate()
  {
    // Skip level down here -- DEBUG:
    if (Input.GetKeyDown(KeyCode.Space))
    {
      // Pressing Space sets the saved level to the last configured index and reloads, so the next
      // round starts the final level.
      GameVariables.playersCurrentLevel = levelSettingsArray.Length - 1;
      Data.Save();
      ScreenFaderSingleton.Instance.FadeAndReloadLevel();
    }
  }
}
