using UnityEngine;

/// <summary>
/// A recycled block: RandomBlockType shows one of its types, picked at random.
/// </summary>
public class BlockScript : MonoBehaviour
{
    public GameObject[] blockTypes;
    public int currentBlockType;

    public void RandomBlockType()
    {
        currentBlockType = Random.Range(0, blockTypes.Length);
        for (int i = 0; i < blockTypes.Length; i++)
        {
            blockTypes[i].SetActive(i == currentBlockType);
        }
    }
}
