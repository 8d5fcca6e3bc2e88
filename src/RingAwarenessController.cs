using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game scene's record of its rings: their rotation scripts, ring objects and colour group
/// pieces. Once the rings are built it hands the ball clip one colour per group.
/// </summary>
public class RingAwarenessController : MonoBehaviour
{
    public static RingAwarenessController Instance = null;

    public List<RotateObject> rotationScriptsForRings = new List<RotateObject>();
    public List<GameObject> rotationScriptsForRingsGameObject = new List<GameObject>();
    public List<GameObject> allSegmentGroupPieces = new List<GameObject>();

    public bool circleMakersFound;
    public bool easyColorSpawnOrder;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);
    }

    /// <summary>
    /// Gathers the rings that the active CircleMakers just built. With easyColorSpawnOrder the
    /// balls come ring by ring in group order; otherwise all colours are mixed.
    /// </summary>
    public void FindCircleMakers()
    {
        List<List<string>> colorsPerRing = new List<List<string>>();
        foreach (CircleMaker maker in XGameController.Instance.circleMakers)
        {
            if (maker.gameObject.activeInHierarchy)
            {
                allSegmentGroupPieces.AddRange(maker.finalRingPieces);
                colorsPerRing.Add(maker.colorApplicationOrder);
            }
        }
        circleMakersFound = true;

        if (easyColorSpawnOrder)
        {
            SegmentDestroyer.Instance.AddColorsToList(colorsPerRing);
        }
        else
        {
            List<string> mixedColors = new List<string>();
            foreach (List<string> ringColors in colorsPerRing)
                mixedColors.AddRange(ringColors);

            while (mixedColors.Count > 0)
            {
                int pick = Random.Range(0, mixedColors.Count);
                SegmentDestroyer.Instance.AddColorsToList(mixedColors[pick]);
                mixedColors.RemoveAt(pick);
            }
        }

        SegmentDestroyer.Instance.DoneAddingColors();
    }

    public void KillAllRotations()
    {
        foreach (RotateObject rotation in rotationScriptsForRings)
        {
            rotation.StopAllCoroutines();
            rotation.enabled = false;
        }
    }
}
