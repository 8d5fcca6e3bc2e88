/*
 * One character card in the carousel, holding its number, cost, lock state and UI references,
 * which PlayerSelector fills in. Its purchase button forwards clicks to PlayerSelector with this
 * card's number, refreshes the gem text and plays the click sound. StartScale animates the card's
 * size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerSlot : MonoBehaviour
{
    public int playerNumber;
    public int playerCost;
    public int playerLockState;
    public Image playerSlotImage;
    public Text playerSlotText;
    public Text playerCostText;
    public Image playerSlotLockImage;
    public Image gemCostImage;

    public Sprite playerSprite;
    public Sprite lockSprite;
    public Sprite unlockSprite;
    public Button purchaseButton;
   

    public void StartScale(Vector3 scale)
    {
        // Stopping running coroutines first lets a new scale request replace one that is still
        // running instead of both writing localScale.
        StopAllCoroutines();
        StartCoroutine(ScalePlayerObject(scale, .2f, 0));
    }
    IEnumerator ScalePlayerObject(Vector3 endScale, float aTime, float delay = 0)
    {
        if (delay > 0) { yield return new WaitForSeconds(delay); }

        Vector3 startScale = transform.localScale;

        // t grows by deltaTime/0.2, so the animation takes about 12 frames at 60 fps; the line
        // after the loop snaps to the exact end scale.
        for (float t = 0; t < 1; t += Time.deltaTime / aTime)
        {
            transform.localScale = Vector3.Lerp(startScale, endScale, t);
            yield return null;
        }

        transform.localScale = endScale;

    }

    void Awake()
    {
        // Listeners run in the order they are added: the purchase logic first, then the click
        // sound.
        purchaseButton.onClick.AddListener(Purchase);
        purchaseButton.onClick.AddListener(PlayUIManagerClickSound);
    }

    void Purchase()
    {
        PlayerSelector.Instance.PlayerClickedUnlockButton(playerNumber);
        XUIManager.Instance.UpdateGemText();
    }

    void PlayUIManagerClickSound()
    {
        XUIManager.Instance.PlayButtonClickedSound();
    }
}
