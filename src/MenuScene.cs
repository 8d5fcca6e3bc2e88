using UnityEngine;
using UnityEngine.UI;

public class MenuScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Both calls are delayed by half a second, so the title fade and the panel check run after
		// the scene has started.
		ActivateMenu(.5f);
		InvokeGamePanelCheck(.5f);

	}

	
	/// <summary>
	/// Makes sure that we don't accidently display an opaqued game panel during menu session.
	/// </summary>
	public void CheckForErroneousGamePanel()
	{
		if(XUIManager.Instance.endlessModeLivesPanelIsOpaque){
			XUIManager.Instance.FadeEndlessModeLivesPanel();
		}
		
		if(XUIManager.Instance.levelsModeBackButtonPanelIsOpaque){
			XUIManager.Instance.FadeLevelsModeGameScenePanel();	
		}
		
		if(XUIManager.Instance.gameOverCanvasIsOpaque){
			XUIManager.Instance.FadeGameOverPanel();
		}
	}

	public void InvokeGamePanelCheck(float waitTime)
	{
		// Invoke looks the method up by name; renaming CheckForErroneousGamePanel silently stops
		// this call.
		Invoke("CheckForErroneousGamePanel",waitTime);
	}




	public void ActivateMenu(float waitTime)
	{
		// Invoke looks up CallMainMenu by name; a rename silently stops the title fade.
		Invoke("CallMainMenu", waitTime);
	}

	void CallMainMenu()
	{
        XUIManager.Instance.FadeTitlePanel();
        ScreenFaderSingleton.Instance.backAtMenu = true;
	}
}
