/*
 * Numbers the child level icons and shows only the levels the player has reached. Awake collects
 * the icons first, and Start then applies GameVariables.playerHighestLevel to them once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelIconsManager : MonoBehaviour
{
    public LevelIcons[] allLevelIcons;
    
    void Awake() {

        allLevelIcons = GetComponentsInChildren<LevelIcons>();
        

    }

    public void SetupLevelIcons()
    {
        for (var i = 0; i < allLevelIcons.Length; i++)
        {
            allLevelIcons[i].levelNum = i;
            allLevelIcons[i].levelNumTxt.text = (i + 1).ToString();
            
            // Icon indexes start at 0 and labels at 1, so with playerHighestLevel 3, icons 0 to 2
            // (labelled 1 to 3) stay active and the rest are hidden; a value of 0 hides every
            // icon.
            if (i < GameVariables.playerHighestLevel)
            {
                allLevelIcons[i].gameObject.SetActive(true);
            }
            else
            {
                allLevelIcons[i].gameObject.SetActive(false);
            }
        }

    }

    // Use this for initialization
	void Start ()
	{
	    SetupLevelIcons();
	}
}
