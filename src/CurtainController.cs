/*
 * Starts the fade-out or fade-in curtain animation with a trigger, then after 1.5 s deactivates
 * that animator's object and clears its flag. When a fade-in finishes and neither fade is running,
 * ResetIt restores both renderers' colors, reactivates both animators and hides the solid curtain.
 */
using UnityEngine;

public class CurtainController : MonoBehaviour {

    public Animator menuAndGameCurtainFadeOut;
    public SpriteRenderer fadeOutRenderer;
    public Color fOutRendererResetColor;
    public Animator menuAndGameCurtainFadeIn;
    public SpriteRenderer fadeInRenderer;
    public Color fInRendererResetColor;

    public GameObject solidFullCurtainGO;

    public bool fadingOut;
    public bool fadingIn;

    public void FadeOut()
    {
        fadingOut = true;

        menuAndGameCurtainFadeOut.SetTrigger("FadeOut");
        // Invoke finds the method by name, so the string must match exactly.
        Invoke("DeactivateFadeOutGameObject", 1.5f);
    }

    public void FadeIn()
    {
        fadingIn = true;

        menuAndGameCurtainFadeIn.SetTrigger("FadeIn");
        Invoke("DeactivateFadeInGameObject", 1.5f);
    }
    public void DeactivateFadeOutGameObject()
    {
        menuAndGameCurtainFadeOut.gameObject.SetActive(false);
        fadingOut = false;
    }
    public void DeactivateFadeInGameObject()
    {
        // The solid curtain stays on unless ResetIt's condition holds.
        solidFullCurtainGO.SetActive(true);
        menuAndGameCurtainFadeIn.gameObject.SetActive(false);
        fadingIn = false;
        ResetIt();
    }
    void ResetIt()
    {
        if(fadingOut == false && fadingIn == false)
        {
            fadeOutRenderer.color = new Color(1, 1, 1, 1);
            menuAndGameCurtainFadeOut.gameObject.SetActive(true);
            fadeInRenderer.color = new Color(1, 1, 1, 0);
            menuAndGameCurtainFadeIn.gameObject.SetActive(true);
            solidFullCurtainGO.SetActive(false);
        }
    }
}
