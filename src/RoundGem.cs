using UnityEngine;

/// <summary>
/// The round's gem, shown in the colour of one of the balls; a ball of that colour passing through
/// it collects it.
/// </summary>
public class RoundGem : MonoBehaviour
{
    public Material materialForColor;
    public string colliderTag;

    public void SetupGem()
    {
        gameObject.SetActive(true);
        GetComponentInChildren<Renderer>().material.color = materialForColor.color;
    }

    void OnTriggerEnter(Collider other)
    {
        // Balls are tagged with their colour's material name.
        if (other.CompareTag(colliderTag))
        {
            GameVariables.playerCollectedLevelGem = true;
            XUIManager.Instance.PlayCoinSound();
            gameObject.SetActive(false);
        }
    }
}
