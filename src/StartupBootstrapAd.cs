using UnityEngine;
using UnityEngine.UI;

//Serializable class to stock information about your promoted apps.
[System.Serializable]
public class OurLocalGameAdAssets
{
    public string appTitle;
    public Sprite appImageSprite;
    public string appStorePage;
}

public class StartupBootstrapAd : MonoBehaviour
{
    public bool disableBootstrapper = false;

    

    //An array to add all the promotion apps you want to promote directly from the inspector.
    [Space(10)]
    public OurLocalGameAdAssets[] localBootStrapAds;

    private bool adIsReady = false;
    private bool adIsBeingShown = false;

    [Space(10)]
    public GameObject bootstrappingAdPanel;
    public GameObject bootstrappingAdPanelChild;

    public Image mainAdImage;
   int numOfAppsToShow;

    public Button mainAdButton;
    public Button adXButton;

    private int currentAdIndex;
    private int dictIndexForURLs = 0;


    public void OnEnable()
    {
        // When disabled, game time must be turned back on here, as the ad path pauses it.
        if (disableBootstrapper == true)
        {
            //Our Booststrapping class disables our Time.timeScale
            //Since we no longer use our Bootstrapper in this specific game,
            //we force the timeScale to 1
            //and proceed to destroy the Bootstrapper Panel
            Time.timeScale = 1;
            bootstrappingAdPanel.SetActive(false);

            //A simple Booststrapper destroyer
            DestroyComponent();
            FaderReferenceSetup.Instance.bStrapper = null;
        }
        else
        {
            mainAdButton.onClick.RemoveListener(GoToStorePage);
            mainAdButton.onClick.AddListener(GoToStorePage);
            adXButton.onClick.RemoveListener(CloseAd);
            adXButton.onClick.AddListener(CloseAd);

            StartBootStrapAd();
        }
    }

    public void StartBootStrapAd()
    {
        // This counts the entries one by one, ending equal to localBootStrapAds.Length.
        dictIndexForURLs = 0;
        for (int i = 0; i < localBootStrapAds.Length; i++)
        {
            dictIndexForURLs++;
        }
        ShowRandomLocalAssets();
    }

    public void ShowRandomLocalAssets()
    {
        if (dictIndexForURLs != 0)
        {
            // The game is paused while the ad is up; every exit path puts timeScale back to 1.
            Time.timeScale = 0;
            // The upper bound is exclusive for integers, so the index is always valid when the
            // array is non-empty.
            currentAdIndex = UnityEngine.Random.Range(0, dictIndexForURLs);

            mainAdImage.sprite = localBootStrapAds[currentAdIndex].appImageSprite;
            adIsReady = true;
        }
        else
        {
            Time.timeScale = 1;
            DestroyComponent();
            FaderReferenceSetup.Instance.bStrapper = null;
            adIsReady = false;
        }
    }

    public void DestroyComponent()
    {
        Destroy(bootstrappingAdPanel);
    }

    public void Update()
    {
        // The panel is shown once, on the first frame after the ad is ready.
        if (adIsReady && !adIsBeingShown)
        {
            bootstrappingAdPanelChild.SetActive(true);
            adIsBeingShown = true;
        }
    }
    public void GoToStorePage()
    {
        Time.timeScale = 1;
        // Opens the chosen app's store URL before the panel is torn down; the index set when the
        // ad was shown picks the app.
        Application.OpenURL(localBootStrapAds[currentAdIndex].appStorePage);
        bootstrappingAdPanel.SetActive(false);

        //A simple Booststrapper destroyer
        DestroyComponent();
        FaderReferenceSetup.Instance.bStrapper = null;
    }

    public void CloseAd()
    {
        Time.timeScale = 1;
        bootstrappingAdPanel.SetActive(false);

        //A simple Booststrapper destroyer
        DestroyComponent();
        FaderReferenceSetup.Instance.bStrapper = null;
    }

   

}
