/*
 * One level-select button: a click marks the game as started from level selection, stores this
 * icon's zero-based level index and asks XUIManager to start that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelIcons : MonoBehaviour {
	public Text levelNumTxt;
	public Button levelButton;
	public int levelNum;

	public void OnClickLevelButton()
	{
		GameVariables.gameStartedFromLevelSelection = true;
		GameVariables.playersSelectedLevel = levelNum;
		XUIManager.Instance.StartFromSelectedLevel();
	}
}
