using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The persistent canvas's singleton: it survives scene loads (a later copy destroys itself),
/// loads the save when the canvas first comes up, loads the game scenes, and walks the panels
/// back on the back button or Escape (the phone's back key).
/// </summary>
public class ScreenFaderSingleton : MonoBehaviour
{
    public static ScreenFaderSingleton Instance = null;

    public bool backAtMenu;
    public bool atGameModeSelect;
    public bool atLevelSelect;
    public bool atSettingsPanel;
    public bool atPlayerSelect;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // Read before the canvas's scripts save in their Start.
            Data.Load();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReactToBackOrEscapeButtonPresses();
        }
    }

    public void FadeAndLoadLevelModeScene()
    {
        SceneManager.LoadScene("LevelMode");
    }

    public void FadeAndLoadEndlessModeScene()
    {
        SceneManager.LoadScene("EndlessMode");
    }

    public void FadeAndReloadLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ResetPlayerLivesAndHits()
    {
        GameVariables.playerLives = 3;
        GameVariables.playerHitCount = 0;
        GameVariables.usedOneMoreChance = false;
        GameVariables.chanceApproved = false;
        XUIManager.Instance.GetComponentInChildren<LivesIcons>().UpdateLivesIcons();
    }

    /// <summary>
    /// Closes the open panel and brings back the one before it; a game scene goes back to the
    /// menu; at the title the first press shows the exit message and a second, while it shows,
    /// quits.
    /// </summary>
    public void ReactToBackOrEscapeButtonPresses()
    {
        XUIManager ui = XUIManager.Instance;
        bool inMenuScene = SceneManager.GetActiveScene().name == "Mainmenu";

        if (atPlayerSelect)
        {
            atPlayerSelect = false;
            ui.playerSelect.ClosePurchaseWindow();
            ui.FadePlayerSelectPanel();
            ReturnToTitle();
        }
        else if (atSettingsPanel)
        {
            // The settings panel opens over the title, which stays up.
            atSettingsPanel = false;
            backAtMenu = true;
            ui.FadeSettingsPanel();
        }
        else if (atLevelSelect)
        {
            atLevelSelect = false;
            ui.FadeLevelSelectPanel();
            if (inMenuScene)
            {
                atGameModeSelect = true;
                ui.Invoke("FadeGameModeSelectPanel", 0.6f);
            }
            else
            {
                LeaveGameScene();
            }
        }
        else if (atGameModeSelect)
        {
            atGameModeSelect = false;
            ui.FadeGameModeSelectPanel();
            ReturnToTitle();
        }
        else if (!inMenuScene)
        {
            LeaveGameScene();
        }
        else if (backAtMenu)
        {
            if (ui.backButtonMessageIsOpaque)
                Application.Quit();
            else
                ui.FadeBackButtonPanel();
        }
    }

    void ReturnToTitle()
    {
        backAtMenu = true;
        XUIManager.Instance.Invoke("FadeTitlePanel", 0.6f);
    }

    // MenuScene clears the game, lives and level panels once the menu is up.
    void LeaveGameScene()
    {
        if (XUIManager.Instance.oneMoreChancePanelIsOpaque)
        {
            XUIManager.Instance.FadeOneMoreChancePanel();
        }
        ResetPlayerLivesAndHits();
        SceneManager.LoadScene("Mainmenu");
    }
}
