using UnityEngine;

/// <summary>
/// The menu scene's link to the persistent canvas: it brings the canvas up from
/// GameVariables.screenFaderPrefab when none exists yet (the first start, or after the exit
/// button destroyed it), and holds the start-up ad while that shows.
/// </summary>
public class FaderReferenceSetup : MonoBehaviour
{
    public static FaderReferenceSetup Instance = null;
    public StartupBootstrapAd bStrapper;

    void Awake()
    {
        Instance = this;

        if (ScreenFaderSingleton.Instance == null)
        {
            GameObject screenFader = Instantiate(GameVariables.screenFaderPrefab);
            // Off the phone the ad has already turned itself off, and none is found.
            bStrapper = screenFader.GetComponentInChildren<StartupBootstrapAd>();
        }
    }
}
