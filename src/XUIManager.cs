using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


// Control All UI elements (All UI Input call from this script in the Title Menu, Player Select, Level Select, Etc..)

public class XUIManager : MonoBehaviour
{
	[Header("               check this box **see line 160 for Disabled Buttons**")]
	[Header("           If You Created Social Methods/Set OnClick Events")]
	public bool socialIntegrationsAreReady;                

	public static XUIManager Instance;

    public GameObject OngemBuy;
    public GameObject OnWatchVideo;

    [Header("           How Often should SlowUpdate get called?")]
	public float SlowUpdateInterval;												// How often should SlowUpdate get called?

	[Space(16)]
	[Header("           These are the PlayerSelects's Gem Amt Text")]
	
	public Text gemText;																// This is the gem text in the topCorner on the PlayerSelect Buttons
	public Button playerSelectBackButton;											// Back Button on the PlayerSelect panel

    [Space(16)]
	[Header("           TitleMenu Dynamic Text (I.e. Total Rounds Played)")]
	
	public Text titleMenuHighestScoreText;												// This is the highest score text at title menu
	public Text titleMenuRoundsPlayedText;												// This is progress text at top corner of title menu

	[Space(16)]
	[Header("           TitleMenu(TM) Buttons (I.e. Settings, Play, Etc..)")]

	public Button shopTMButton;													// Shop Button
    public GameObject ShopVideoBtn;
	public Button settingsTMButton;												// Settings Button
	public Button leaderboardTMButton;											// Leaderboard Button
	public Button achievementsTMButton;											// Achievements Button
	public Button rateAppTitleTMButton;											// Store Button
	public Button playTMButton;											// Play Button
	public Button BackMainmenuButton;											// Back to Main Menu Button

    [Space(16)]
    [Header("           PreviouslyCompletedLevels(PCL) Buttons (I.e. Endless,LevelMode, Etc..)")]

    public Button pCLBackButton;                                        // Back Button on the Prev. Finished Level Scenes

    [Space(16)]
    [Header("           GameMode Menu(GMM) Buttons (I.e. Endless,LevelMode, Etc..)")]

	public Button endlessModeStartButton;										// Endless Mode Button
	public Button levelModeStartButton;											// Level Mode Button
	public Button previousLevelsButton;											// Previous Levels Button
	public Button gameModeSelectBackButton;											// Back Button

	[Space(16)]
	[Header("           GameOverPanel(GOP) Buttons And Text(I.e. Retry Level, Back, Etc...)")]
	
	public Button retryAndNextGOPButton;												// Restart/Next Level button, object name changes
	public Button rateAppGOPButton;												// Rate GooglePlay store
	public Button leaderboardGOPButton;											// Leaderboard Button
	public Button achievementsGOPButton;										// Achievements Button
	public Button backGOPButton;													// Back button to return to titlemenu
	public Text levelNumberTextGOP;												// Level Number Text
	public Text levelStatusTextGOP;												// Failed/Complete Text
	public Text gemCollectedTextGOP;												// Shows Gem Collected status in Editor
	public Image gemCollectedImageGOP;											// H/W Gem Collected image
	public Text gemsTotalAmt;														// H/W Gem Amt. collected
	public Button skipLevelButton;													// Ad Watch to Skip Level Button
	public Text highestScoreGOP;													// Highest score reset (blank) on .Start() frame

	[Space(16)]																	
	[Header("           These are the Settings Panel's Buttons and Sliders")]
	
	public Slider sFxVolumeSlider;												// Settings Panels's sfx slider
	public Slider musicVolumeSlider;												// Settings Panels's music slider
	public Button settingsPanelBackButton;											// Settings panels back button

	[Space(16)]
	[Header("           The OneMoreChance (OMC) CanvasGroup")]	
	public Button useGemsButton;													// (OMC) - Buy a additional chance with a gem 
	public Button useVideoAdWatchButton;											// (OMC) - Buy a additional chance with ad watch
	public Button closeOrNoButton;													// (OMC) - Close/Decline a chance at one more chance

	[Space(16)]
	[Header("           The Back Buttons for Lvl/Endless Game Panels CanvasGroup")]	
	public Button endlessModeLivesPanelBackButton;									// The last back button on an Endless Game Scene
	public Button levelsModeGameSceneBackButton;									// The last back button on an Level Game Scene
	
	[Space(16)]
	[Header("           CanvasGroups to FadeIn/Out")]

	public CanvasGroup titleMenuCanvasGroup;					// TitleMenu CanvasGroup
	public bool titleMenuIsOpaque;							// if true, TitleMenu is lerping in

	public CanvasGroup gameOverCanvasGroup;						// Gameover CanvasGroup
	public bool gameOverCanvasIsOpaque;						// if true, Gameover is lerping in

	public CanvasGroup gamePanelCanvasGroup;					// GamePanel (gamePanel has Lives & Points text)
	public bool gamePanelIsOpaque;							// if true, GamePannel is lerping in

	public CanvasGroup doubleBackButtonCanvasGroup;				// DoubleBack CanvasGroup
	public bool backButtonMessageIsOpaque; 					// if true, Android Double back button is up

	public CanvasGroup settingsCanvasGroup;						// Settings CanvasGroup
	public bool settingsPanelIsOpaque;						// if true, Settings is lerping in

	public CanvasGroup playerSelectCanvasGroup;					// PlayerSelect CanvasGroup
	public bool playerSelectPanelIsOpaque;					// if true, PlayerSelect is lerping in

	public CanvasGroup endlessModeLivesPanelCanvasGroup;		// Endless Mode Lives CanvasGroup (Adds more lives)
	public bool endlessModeLivesPanelIsOpaque;				// if true, EndlessMode Lives is lerping in

	public CanvasGroup levelsModeBackButtonCanvasGroup;			// Level Mode Back Button CanvasGroup (Restart Level & Back Button)
	public bool levelsModeBackButtonPanelIsOpaque;			// if true, LevelMode Back Button is lerping in

	public CanvasGroup gameModeSelectionCanvasGroup;
	public bool gameModeSelectPanelIsOpaque;

	public CanvasGroup levelSelectionCanvasGroup;
	public bool levelSelectPanelIsOpaque;

	public CanvasGroup oneMoreChanceCanvasGroup;
	public bool oneMoreChancePanelIsOpaque;									// if true, OneMoreChance is lerping in

	[Space(16)]
	[Header("           All of the Audio Sources used in the game")]
	
	public AudioSource[] allAudioSourceControl;								// All of the Audio Sources (Children)
	public AudioSource[] sFxSources;											// Just sound effect sources (Children)
	public AudioSource[] musicSources;											// Just music sources (Children)
	public AudioSource musicSourceOne;										// Music source for Dynamic games
	public AudioSource musicSourceTwo;										// Music source for Platform games
	public AudioSource sfxSourceOne;											// Explosions
	public AudioSource sfxSourceTwo;											// Pews 
	public AudioSource sfxSourceThree;											// Button Clicked
	public AudioSource sfxSourceFour;											// Coin Collected
	public AudioSource sfxSourceFive;											// Won level sound effect
	public AudioSource sfxSourceSix;											// Lost level sound effect
	
	[Space(16)]
	[Header("I.e. market://details?id=com.SyroTra.QuadColorJump&hl=en")]
	[Header("           Link to this apps Google Play Store Page(For 'Rate' Button)")]	
	public string marketPlaceStoreAddress;										// When player taps the 'Rate!' button this address is opened
	public string regularURLStoreAddress;											// Non-mobile store address, in case anyone plays on 'regular' pc

	private bool onAndroid;													// if this is true then the bootstrap script will not be reverted to defaults
	private bool inPlayerSelectScene;


	private int tempMusicVol;													// These hold Slider-based data values
    private int tempSfxVol;

    public StartupBootstrapAd bStrapper;

    public PlayerSelector playerSelect;//设置车
    public LevelIconsManager levelSelect;//关卡选择

    Service service;

    private void Awake()											// Sometimes the AdMob API does not play well with 'CrossPlatform' Devs..
	{
         // Off Android the ad bootstrapper is disabled before any Start runs, since Awake comes
         // first.
         onAndroid = AreOnAndroidDevice ();							// So the stupid code below is needed to catch any platform issues that occur..
         if (onAndroid == false)									// If not on Android..
         {
             bStrapper.disableBootstrapper = true;					// Kill the Bootstrapper Prefab (in title menu scene) 
         }														// Running Admob Android API scripts on a PC build throws exceptions constantly...
    }																// .. this prevents that from happening on PC builds..

   
	void Start () 		
	{
        // Requires a GameObject named exactly "Main Camera" carrying a Service component; without
        // it this line throws and the rest of Start, including every button listener below, never
        // runs.
        service = GameObject.Find("Main Camera").GetComponent<Service>();

        highestScoreGOP.text = string.Empty;						// The 'highest' text is wiped to blank spaces to avoid a few reading error..

		allAudioSourceControl = GetComponentsInChildren<AudioSource>();
		// Instance is assigned in Start rather than Awake, so another script reading
		// XUIManager.Instance in its own Awake or earlier Start can still see null or a previous
		// instance.
		Instance = this;
		// SlowUpdate first runs SlowUpdateInterval seconds after Start and then repeats at that
		// interval; a zero or negative interval makes InvokeRepeating run it only once.
		InvokeRepeating ("SlowUpdate", SlowUpdateInterval, SlowUpdateInterval);

        playTMButton.onClick.AddListener(delegate { StartGameButton(); });//开始按钮
        BackMainmenuButton.onClick.AddListener(delegate { BackMainGameButton(); });//退出按钮
        
        settingsTMButton.onClick.AddListener (delegate {OnSettingsPanelButtonPress ();} );

		rateAppTitleTMButton.onClick.AddListener (delegate {RateAppInGooglePlay ();} );	

        shopTMButton.onClick.AddListener (delegate {PlayerSelectScreen ();} );

		endlessModeStartButton.onClick.AddListener (delegate {StartEndlessMode ();} );
		levelModeStartButton.onClick.AddListener (delegate {StartLevelMode ();} );
		previousLevelsButton.onClick.AddListener (delegate { ShowCompletedLevelSelect (); } );
        skipLevelButton.onClick.AddListener (delegate {UseAdToSkipLevel ();} );

        playerSelectBackButton.onClick.AddListener (delegate {UIBackButtonPressed ();} ); 
		gameModeSelectBackButton.onClick.AddListener (delegate {UIBackButtonPressed ();} ); 

        pCLBackButton.onClick.AddListener ( delegate { UIBackButtonPressed(); } );

        backGOPButton.onClick.AddListener(delegate { UIBackButtonPressed(); });

		settingsPanelBackButton.onClick.AddListener (delegate {UIBackButtonPressed ();} ); 

		endlessModeLivesPanelBackButton.onClick.AddListener (delegate {UIBackButtonPressed ();} ); 
		levelsModeGameSceneBackButton.onClick.AddListener (delegate {UIBackButtonPressed ();} ); 

		useGemsButton.onClick.AddListener (delegate {UseGemsToBuyOneMoreChance ();} );
		closeOrNoButton.onClick.AddListener (delegate {DeclineAddtionalChance ();} );
		retryAndNextGOPButton.onClick.AddListener (delegate {RestartLevel ();} );
        
        rateAppGOPButton.onClick.AddListener (delegate {RateAppInGooglePlay ();} );

        // Sliders are set from the stored volumes before anything reads them back, so
        // OnSfxValueChanged and OnMusicValueChanged below write the saved values, not the slider
        // defaults, into GameVariables.
        sFxVolumeSlider.value = GameVariables.soundEffectsVolume;					// Write values to player before Update..
		musicVolumeSlider.value = GameVariables.musicVolume;						// ..to ensure player volumes have priority.. 
		UpdateSoundEffectAudioSourceVolumes ();									// (Check for Edge cases in the future if bugs occur)
		OnSfxValueChanged ();														// Due to no Update() function in this script..
		UpdateMusicAudioSourceVolumes ();											// .. (in order to conserve CPU space..)
		OnMusicValueChanged ();														// ..the sliders need a full method before the 'while' loop
        // Persists the volumes just read back from the sliders, which can differ from the stored
        // ones if a slider range clamped them.
        Data.Save();
    }																		// ..for the Coroutine function is reached (on Start()..)


	public void ChangeGOPPanelButtonToNext()									// GameOverPanel button change 'Retry'
	{																			// ..to 'Next' when player wins
        // Only the button's label changes; the click still calls RestartLevel, which reloads
        // through ScreenFaderSingleton.
        retryAndNextGOPButton.GetComponentInChildren<Text>().text = "下一关";		
	}
        public void ChangeGOPPanelButtonToRetry()									// GameOverPanel button change 'Next'   *just incase player moved back then
        {                                                                           // ..forward to a complete level and needs to retry*
        	retryAndNextGOPButton.GetComponentInChildren<Text>().text = "再来一次";	// ..and reverts to 'Retry' on a failed scene
	}

	public void ChangeCollectedGemStatus()										// This shows whether gems were collected or not
	{
		// Both the gem text and image follow this one flag.
		if (GameVariables.playerCollectedLevelGem == true) 
		{																		   // The first part checs if scenario is Level Mode
			gemCollectedTextGOP.enabled = true;
			gemCollectedImageGOP.enabled = true;
		}
		else			// ..the else covers both Endless mode and Loser result in Level mode
		{
			gemCollectedTextGOP.enabled = false;
			gemCollectedImageGOP.enabled = false;
		}
	}

    public void UpdateGemText()
    {
		string tempGemText = GameVariables.playerHighestGemScore.ToString ();
        gemText.text = "x" + tempGemText;
        titleMenuHighestScoreText.text = tempGemText;
        gemsTotalAmt.text = "收集宝石总数 : " + tempGemText;
    }

    public void UpdateRoundsPlayedText()
    {
        titleMenuRoundsPlayedText.text = "Total Rounds Played : " + GameVariables.totalRoundsPlayed.ToString();
    }

	void SlowUpdate()															// This is a must have as sliders need to constantly
	{																		// .. listen for input..*no Update() in this script
		// Sliders are only polled while the settings panel is flagged open; changes made while it
		// is fading out after the flag flips are not picked up here.
		if (settingsPanelIsOpaque == true)										// .. will drop your frame rate if code is 'on tick' or 'per frame' *
		{
			OnMusicValueChanged ();
			OnSfxValueChanged ();
		}																	
	}

	public void OnSfxValueChanged()												// Slider call method, asks this script to get the data
	{																			// .. to tie player volume for Sfx
		// The cast drops any fraction, so a slider without whole numbers set stores 7 for 7.9.
		tempSfxVol = (int) sFxVolumeSlider.value;
        GameVariables.soundEffectsVolume = tempSfxVol;
		UpdateSoundEffectAudioSourceVolumes();									// This calls the Audio Source control below and gives
	}																			// .. new settings to apply to Audio Sources assigned

	public void OnMusicValueChanged()										// This does the same thing as the code above..
	{																		// .. except for the music sliders..
		tempMusicVol = (int) musicVolumeSlider.value;
        GameVariables.musicVolume = tempMusicVol;
		UpdateMusicAudioSourceVolumes();
	}

	public void WriteSoundVolumeChangesToDisk()
	{
        Data.Save();
	}
    

	public void UpdateSoundEffectAudioSourceVolumes()							// This in my case sets the max volume to .5f on all sound sources
	{
		for (int i=0; i < sFxSources.Length; i++)
		{
			// The stored volume is an integer step scaled by 0.05, so a value of 10 gives an
			// AudioSource volume of 0.5 and 20 gives 1.0; AudioSource clamps anything above 1.
			sFxSources[i].volume = GameVariables.soundEffectsVolume * .05f;
		}
	}

	public void UpdateMusicAudioSourceVolumes()									// Same as code above..
	{
		for (int i=0; i < musicSources.Length; i++)
		{
			// Same scaling as the effects volume: musicVolume 10 becomes 0.5.
			musicSources[i].volume = GameVariables.musicVolume * .05f;
		}
	}


	public bool AreOnAndroidDevice()											// Because Prefabs protect objects from being manually deleted (From Unity)..
	{																		// .. the bootstrapper has to be turned of if devs launch on PC/etc.. (or else will throw git errors..)
		if (Application.platform == RuntimePlatform.Android)					// .. whats throws errors is code mainly from the AdMob API..
		{																	// .. as this is a multiplatform game (PC, iOS, Android...)
		return true;
		}
		else
		return false;
	}

	//------------------------------------------------------------------------------------------------- <=> CanvasGroup Control Start

	public void FadeTitlePanel()
	{
		// Every Fade method toggles: it flips its flag and fades the opposite way, so calling one
		// twice undoes it and the flag must match the panel's real state in the scene at start.
		if (titleMenuIsOpaque == true)
		{
			titleMenuIsOpaque = false;
			StartCoroutine (GenericCanvasGroupFadeOut (titleMenuCanvasGroup, 0f, .75f));
		}
		else
		{
			titleMenuIsOpaque = true;
			StartCoroutine (GenericCanvasGroupFadeIn (titleMenuCanvasGroup, 1f, .75f));
		}

	}

	public void FadeGameOverPanel()
	{
		if (gameOverCanvasIsOpaque == true)
		{
			gameOverCanvasIsOpaque = false;
			StartCoroutine (GenericCanvasGroupFadeOut (gameOverCanvasGroup, 0f, .25f));
		}
		else
		{
			gameOverCanvasIsOpaque = true;
			StartCoroutine (GenericCanvasGroupFadeIn (gameOverCanvasGroup, 1f, .25f));
		}
	}
		
	public void FadeBackButtonPanel() // This is called by the androidBackButton Script
	{
		// With these values the message fades in over 0.5 s, stays 2.5 s, and fades out over 0.5
		// s.
		StartCoroutine (FadeBackButtonPanelInAndOut (1f, 0f, .5f, 2.5f));
	}

	public void FadeSettingsPanel()
	{
		if (settingsPanelIsOpaque == true)
		{
			settingsPanelIsOpaque = false;
			StartCoroutine (GenericCanvasGroupFadeOut (settingsCanvasGroup, 0f, .75f));
		}
		else
		{
			settingsPanelIsOpaque = true;
			StartCoroutine (GenericCanvasGroupFadeIn (settingsCanvasGroup, 1f, .75f));
		}
	}

	public void FadePlayerSelectPanel()
	{
		if (playerSelectPanelIsOpaque == true)
		{
			playerSelectPanelIsOpaque = false;
			StartCoroutine (GenericCanvasGroupFadeOut (playerSelectCanvasGroup, 0f, .75f));
		}
		else
		{
			playerSelectPanelIsOpaque = true;
			StartCoroutine (GenericCanvasGroupFadeIn (playerSelectCanvasGroup, 1f, .75f));
		}
	}

	public void FadeGameModeSelectPanel()
	{
		if (gameModeSelectPanelIsOpaque == true)
		{
			gameModeSelectPanelIsOpaque = false;
			StartCoroutine (GenericCanvasGroupFadeOut (gameModeSelectionCanvasGroup, 0f, .75f));
		}
		else
		{
			gameModeSelectPanelIsOpaque = true;
			StartCoroutine (GenericCanvasGroupFadeIn (gameModeSelectionCanvasGroup, 1f, .75f));
		}
	}

	public void FadeEndlessModeLivesPanel()				// This doubles as a function not only fading panel in.. it hides it too when called..
	{													// (this is called in OneMoreChanceGroup function)
		if (endlessModeLivesPanelIsOpaque == true)
		{
			endlessModeLivesPanelIsOpaque = false;
			StartCoroutine (GenericCanvasGroupFadeOut (endlessModeLivesPanelCanvasGroup, 0f, .75f));
		}
		else
		{
			endlessModeLivesPanelIsOpaque = true;
			StartCoroutine (GenericCanvasGroupFadeIn (endlessModeLivesPanelCanvasGroup, 1f, .75f));
		}
	}

	public void FadeLevelsModeGameScenePanel()
	{
		if (levelsModeBackButtonPanelIsOpaque == true)
		{
			levelsModeBackButtonPanelIsOpaque = false;
			StartCoroutine (GenericCanvasGroupFadeOut (levelsModeBackButtonCanvasGroup, 0f, .75f));
		}
		else
		{
			levelsModeBackButtonPanelIsOpaque = true;
			StartCoroutine (GenericCanvasGroupFadeIn (levelsModeBackButtonCanvasGroup, 1f, .75f));
		}
	}    

	public void FadeLevelSelectPanel()
	{
		if (levelSelectPanelIsOpaque == true)
		{
			levelSelectPanelIsOpaque = false;
			StartCoroutine (GenericCanvasGroupFadeOut (levelSelectionCanvasGroup, 0f, .75f));
		}
		else
		{
			levelSelectPanelIsOpaque = true;
			// The canvas persists, so levels won since the start appear only if the grid is
			// refreshed as it opens.
			UpdateLevelSelectGrid ();
			StartCoroutine (GenericCanvasGroupFadeIn (levelSelectionCanvasGroup, 1f, .75f));
		}
	}

	public void FadeOneMoreChancePanel()
	{
		if (oneMoreChancePanelIsOpaque == true)
		{
			oneMoreChancePanelIsOpaque = false;
			StartCoroutine (GenericCanvasGroupFadeOut (oneMoreChanceCanvasGroup, 0f, .75f));
		}
		else
		{
			oneMoreChancePanelIsOpaque = true;
			StartCoroutine (GenericCanvasGroupFadeIn (oneMoreChanceCanvasGroup, 1f, .75f));
		}
	}
    //------------------------------------------------------------------------------------------------- <=> CanvasGroup Control End


    //------------------------------------------------------------------------------------------------- <=> StoreFunction Start
    public void RateAppInGooglePlay()											// Sends player to Google Play Store Page
	{
		if (onAndroid == true)
			Application.OpenURL (marketPlaceStoreAddress);
		else
			Application.OpenURL (regularURLStoreAddress);
	}
	//------------------------------------------------------------------------------------------------- <=> StoreFunction End



	//------------------------------------------------------------------------------------------------- <=> SceneManagement Start
	public void BackMainGameButton()
	{
        // LoadScene completes on the next frame, so the two Destroy calls below still run in this
        // frame before the new scene loads.
        SceneManager.LoadScene("Mainmenu");
        // <= WARNING // After following scene is loaded, Destroys these objects below =>  WARNING => \\
		Destroy (ScreenFaderSingleton.Instance.gameObject);
		Destroy (gameObject);
    }

	IEnumerator GenericCanvasGroupFadeIn(CanvasGroup cGroup, float aValue, float aTime)
	{							// This method allows this scrip to call any of these properties in a center place
		// Interaction is enabled before the fade starts, so the panel accepts taps while still
		// mostly transparent.
		cGroup.interactable = true;				// This is the switch that allows CanvasGroup objects to be interacted with / turn on 
		cGroup.blocksRaycasts = true;			// .. ability to block collisions (think barrier)

		UpdateGemText ();
		UpdateRoundsPlayedText ();

        float alpha = cGroup.alpha;				// This is the current alpha
		// t advances by deltaTime / aTime each frame, so with aTime 0.75 at 60 fps the fade takes
		// about 45 frames; aTime of zero makes the step infinite and the loop ends after one
		// frame.
		for (float t = 0f; t < 1f; t += Time.deltaTime / aTime)
		{
			cGroup.alpha = Mathf.Lerp(alpha, aValue, t);
			yield return null;  
		}
		// The end alpha is forced to 1 regardless of aValue, so passing a target below 1 still
		// finishes fully opaque.
		cGroup.alpha = 1f;
	}																

	/// <summary>
	/// Two fades on the same CanvasGroup can overlap, since nothing stops an earlier coroutine;
	/// each one keeps lerping from the alpha it captured at its start.
	/// </summary>
	IEnumerator GenericCanvasGroupFadeOut(CanvasGroup cGroup, float aValue, float aTime)
	{					// Same as above except for this is for fading out objects..
		// Input is cut off at the start of the fade out, so a fading panel can no longer be
		// clicked.
		cGroup.interactable = false;			// Turns off ability to interact with the GUI & panel below
		cGroup.blocksRaycasts = false;			// .. removing this = removes ability to collide with the objects below

		UpdateGemText ();
		UpdateRoundsPlayedText ();

        float alpha = cGroup.alpha;             // This is the current alpha
        for (float t = 0f; t < 1f; t += Time.deltaTime / aTime)
		{
			cGroup.alpha = Mathf.Lerp(alpha, aValue, t);
			yield return null;
		}
		// Likewise forced to 0 regardless of aValue.
		cGroup.alpha = 0f;							// this determines ow see-through the object is at this point

	}    


	IEnumerator FadeBackButtonPanelInAndOut(float aValueIn, float aValueOut, float aTime, float waitTime)
	{
		UpdateGemText ();
		UpdateRoundsPlayedText ();

        // Set before fading in and cleared only after the full in, wait and out sequence, so for
        // about aTime twice plus waitTime seconds the flag reads true.
        backButtonMessageIsOpaque = true;
		float alpha = doubleBackButtonCanvasGroup.alpha;
		for (float t = 0f; t < 1f; t += Time.deltaTime / aTime)
		{
			doubleBackButtonCanvasGroup.alpha = Mathf.Lerp(alpha, aValueIn, t);
			yield return null;
		}
		doubleBackButtonCanvasGroup.alpha = aValueIn; //this is setting the object to full alpha(1)..
		yield return new WaitForSeconds (waitTime);		//.. and then the WaitTime in the argument.. 
														//.. allows for app to leave the...
		float alphaVar2 = doubleBackButtonCanvasGroup.alpha;
		for (float t = 0f; t < 1f; t += Time.deltaTime / aTime)
		{				// the panel fade back out on time and not interrupted by...
			doubleBackButtonCanvasGroup.alpha = Mathf.Lerp(alphaVar2, aValueOut, t);
			yield return null;					// .. the final Coroutine that turns alpha to 0
		}
		doubleBackButtonCanvasGroup.alpha = aValueOut; // done fading out
		backButtonMessageIsOpaque = false;			// this bool is accessed via the androidBackButton Script
	}

	public void RestartLevel()
	{
		FadeGameOverPanel ();
		ScreenFaderSingleton.Instance.FadeAndReloadLevel ();
	}

	public void StartLevelMode()
	{
		// Cleared so the level scene starts from the first level rather than a picked one;
		// StartFromSelectedLevel leaves it untouched.
		GameVariables.gameStartedFromLevelSelection = false;					// this is the math for beginning the first level of Level Mode
		FadeGameModeSelectPanel ();
		ScreenFaderSingleton.Instance.atGameModeSelect = false;
		ScreenFaderSingleton.Instance.FadeAndLoadLevelModeScene ();
	}

	public void StartFromSelectedLevel()
	{
		// Input is cut here right away; FadeLevelSelectPanel does the same only if the panel's
		// flag is currently true.
		levelSelectionCanvasGroup.interactable = false;
		levelSelectionCanvasGroup.blocksRaycasts = false;
		FadeLevelSelectPanel ();
		ScreenFaderSingleton.Instance.atLevelSelect = false;
		ScreenFaderSingleton.Instance.FadeAndLoadLevelModeScene ();
	}

    public void StartEndlessMode()
	{
		GameVariables.gameStartedFromLevelSelection = false;					// this is the math for beginning the first level of Endless
		FadeGameModeSelectPanel ();
		// This sets the fader flag after starting the load, which is the reverse of the order used
		// in StartLevelMode.
		ScreenFaderSingleton.Instance.FadeAndLoadEndlessModeScene ();
		ScreenFaderSingleton.Instance.atGameModeSelect = false;
	}

	public void ShowCompletedLevelSelect()
	{
		FadeGameModeSelectPanel ();
		// The delay of 0.6 s lets the mode panel's 0.75 s fade mostly finish before the next panel
		// starts fading in.
		Invoke ("FadeLevelSelectPanel", 0.6f);

		// These ScreenFaderSingleton flags record which panel is showing, which the back button
		// handling relies on.
		ScreenFaderSingleton.Instance.atLevelSelect = true;
		ScreenFaderSingleton.Instance.atGameModeSelect = false;
	}

	public void StartGameButton()
	{
        FadeTitlePanel();
		Invoke ("FadeGameModeSelectPanel", 0.6f);
		ScreenFaderSingleton.Instance.backAtMenu = false;							// used in droid back button script
		ScreenFaderSingleton.Instance.atGameModeSelect = true;						// used in back button script
	}

	public void UIBackButtonPressed()												// calls the back button in the scene fader script
	{																			// (if scene fader has to exist it will stand alone as authority
		ScreenFaderSingleton.Instance.ReactToBackOrEscapeButtonPresses ();		// ..over back button control..)
	}

    public void OnSettingsPanelButtonPress()
    {
        FadeSettingsPanel();
		ScreenFaderSingleton.Instance.atSettingsPanel = true;
		ScreenFaderSingleton.Instance.backAtMenu = false;
    }

	//------------------------------------------------------------------------------------------------- <=> SceneManagement End


	//------------------------------------------------------------------------------------------------- <=> Audio Control Start
	public void PlayButtonClickedSound()
	{
		sfxSourceThree.Play ();
	}													

	public void PlayCoinSound()
	{
		sfxSourceFour.Play ();
	}

	public void PlayExplosionSound() 
	{
		sfxSourceOne.Play ();
	}

	public void PlayShootSound()
	{
		sfxSourceTwo.Play ();
	}

	public void PlayWonLevelSound()
	{
		sfxSourceFive.Play ();
	}

	public void PlayLostLevelSound()
	{
		sfxSourceSix.Play ();
	}
	// ------------------------------------------------ => Audio Control End <=

	public void PlayerSelectScreen()
	{
        // VideoAppear 1 shows the video option; any other value hides it.
        if (GlobalValue.VideoAppear == 1)
        {
            ShopVideoBtn.SetActive(true);
        }
        else
        {
            ShopVideoBtn.SetActive(false);
        }
        FadeTitlePanel ();
		ScreenFaderSingleton.Instance.backAtMenu = false;
		ScreenFaderSingleton.Instance.atPlayerSelect = true;
		Invoke ("FadePlayerSelectPanel", 0.6f);
    }

	public void UpdateLevelSelectGrid()
	{
		// levelSelect may be left unassigned in scenes without a level grid.
		if (levelSelect != null)
		{
			levelSelect.SetupLevelIcons ();
		}
	}
	// ------------------------------------------------ => Scene Information End <=


	// -------------------------- => Android Rewardd Videos Start <=-------------------------------


	public void OpenOneMoreChanceWindow()											// This adds an 'Advertisement chance'
	{
        if (GlobalValue.VideoAppear == 1)
        {
            OngemBuy.SetActive(false);
            OnWatchVideo.SetActive(true);
        }
        else
        {
            OngemBuy.SetActive(true);
            OnWatchVideo.SetActive(false);
        }
		// A second chance costs 2 gems; UseGemsToBuyOneMoreChance subtracts the same 2, so the two
		// numbers must change together.
		int gemCost = 2;
		if (GameVariables.playerHighestGemScore >= gemCost) 
		{ 
			// Setting enabled stops the Button component from reacting, but its listener stays
			// attached.
			useGemsButton.enabled = true;
		} 
		else 
		{ 
			useGemsButton.enabled = false;
		}
	
		// Both panels are toggled, so each must be in the opposite state beforehand for this to
		// show the chance panel and hide the lives panel.
		FadeEndlessModeLivesPanel ();												// ordering here is iffy, but this is called in the endless mode script inside a IEnumerator,
		FadeOneMoreChancePanel ();													// so it must be disabled twice (once for the IEnumerator Yield call below, and once here for main call)
	}																				


	public void DeclineAddtionalChance()											// OneMoreChance button 1 (left)
	{
        GameVariables.chanceApproved = false;											// Boolean used in the MechanicsScript.DestroyBlock calls
        // The continuation is triggered before the panel fades, so play resumes while the panel is
        // still fading out.
        XGameController.Instance.ballColRefForGameOverBall.ContinueAfterOneMoreChance ();		// Player ball with a yield on .Destroy is unfrozen and colliders are enabled
		FadeOneMoreChancePanel ();														// This fades the OneMoreChance Panel away
		// The chance panel was just toggled, so the lives panel is only toggled back if that left
		// the chance panel flagged open.
		if (Instance.oneMoreChancePanelIsOpaque == true)
		{
			FadeEndlessModeLivesPanel ();
		}
	}

	public void UseGemsToBuyOneMoreChance()											// OneMoreChance button 2 (middle)
	{
		// The gems are spent and saved right away, before the ball carries on.
		GameVariables.playerHighestGemScore -= 2; Data.Save ();
		UpdateGemText ();														// This refreshes the gem text in the top corner
		GameVariables.usedOneMoreChance = true;											// Endless mode (script) then checks this var after Droid.Destroy(player) is called
		GameVariables.chanceApproved = true;											// Boolean used in the MechanicsScript.DestroyBlock calls
		XGameController.Instance.ballColRefForGameOverBall.ContinueAfterOneMoreChance ();		// Player ball with a yield on .Destroy is unfrozen and colliders are enabled
		FadeOneMoreChancePanel ();														// This fades the OneMoreChance Panel away
		FadeEndlessModeLivesPanel ();
	}

	public void watchVideoBtn()
	{
        // The arguments 5 and 4 choose what Service plays; their meaning is defined in Service.
        service.CallVideo(5);//播放视频
    }

    public void UseAdToBuyOneMoreChance()
    {
        service.CallVideo(4);
    }															// OneMoreChance button 4 (right)

	public void RemoveAds()
	{
	}

	public void Rate()
	{

	}

	public void ShareFacebook()
    {
		
    }

	
	public void UseAdToSkipLevel()									// This function is attached to button in GameOver Panel
	{
		// Skipping a level goes through the same path as the back button.
		ScreenFaderSingleton.Instance.ReactToBackOrEscapeButtonPresses ();
	}

	public void DisableSkipLevelButton()
	{
		skipLevelButton.interactable = false;
	}

	public void EnableSkipLevelButton()
	{
		skipLevelButton.interactable = true;
	}


}
