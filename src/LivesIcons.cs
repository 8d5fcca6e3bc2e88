/*
 * Shows one image per remaining life by matching GameVariables.playerLives against three Image
 * fields whenever UpdateLivesIcons is called; nothing updates them automatically.
 */
using UnityEngine;
using UnityEngine.UI;

public class LivesIcons : MonoBehaviour {
    public Image lifeThreeImg, lifeTwoImg, lifeOneImg;

    /// <summary>
    /// Updates the lives icons vis-a-vis the playerLives count.
    /// </summary>
    public void UpdateLivesIcons()
    {
        if (GameVariables.playerLives == 3)
        {
            lifeThreeImg.enabled = true;
            lifeTwoImg.enabled = true;
            lifeOneImg.enabled = true;
        }
        else if (GameVariables.playerLives == 2)
        {
            lifeThreeImg.enabled = false;
            lifeTwoImg.enabled = true;
            lifeOneImg.enabled = true;
        }
        else if (GameVariables.playerLives == 1)
        {
            lifeThreeImg.enabled = false;
            lifeTwoImg.enabled = false;
            lifeOneImg.enabled = true;
        }
        else
        {
            // Any count other than 1, 2 or 3, including 0, a negative value or a value above 3,
            // hides all three images.
            lifeThreeImg.enabled = false;
            lifeTwoImg.enabled = false;
            lifeOneImg.enabled = false;
        }
    }
}
