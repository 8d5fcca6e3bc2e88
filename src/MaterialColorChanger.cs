/*
 * Recolours a fixed set of segment materials from one of three colour palettes, chosen by three
 * flags. Awake applies whichever palette the inspector flags select, and SetCircleColorExternally
 * sets exactly one flag and then reapplies the colours at runtime.
 */
using UnityEngine;

public class MaterialColorChanger : MonoBehaviour
{
    public bool useOriginalColors;
    public bool useOtherColors;
    public bool useOtherColorsTwo;

    public Color[] originalColors;
    public Color[] otherColors;
    public Color[] otherColorsTwo;

    public Material[] segmentMaterials;

    // Use this for initialization
    
    void Awake() {

       

        ChangeSegmentColors();
    }


    /// <summary>
    /// Sets the circle color externally.
    /// </summary>
    /// <param name="color">Color.</param>
    public void SetCircleColorExternally(int color)
    {
        // Codes 0, 1 and 2 pick the original, other and second other palette; any other code falls
        // back to the original palette.
        if (color == 0)
        {
            useOriginalColors = true;
            useOtherColors = false;
            useOtherColorsTwo = false;
        }
        else if (color == 1)
        {
            useOriginalColors = false;
            useOtherColors = true;
            useOtherColorsTwo = false;
        }
        else if (color == 2)
        {
            useOriginalColors = false;
            useOtherColors = false;
            useOtherColorsTwo = true;
        }
        else
        {
            useOriginalColors = true;
            useOtherColors = false;
            useOtherColorsTwo = false;
        }
        ChangeSegmentColors();
    }

    /// <summary>
    /// Changes the color of the segment. Used internally for class operation only.
    /// </summary>
    void ChangeSegmentColors()
    {
        // Each palette is copied index by index onto segmentMaterials, so segmentMaterials needs
        // at least as many entries as the palette. The flag checks are independent: if several are
        // set in the inspector, each palette is applied in turn and later ones overwrite earlier
        // ones where they overlap.
        if (useOriginalColors && originalColors != null )
        {
            for (var i = 0; i < originalColors.Length; i++)
            {
                // The colour is set on the Material references themselves, so every renderer
                // sharing one of these materials changes too.
                segmentMaterials[i].color = originalColors[i];
            }
        }

        if (useOtherColors && otherColors != null)
        {
            for (var j = 0; j < otherColors.Length; j++)
            {
                segmentMaterials[j].color = otherColors[j];
            }
        }

        if (useOtherColorsTwo && otherColorsTwo != null)
        {
            for (var k = 0; k < otherColorsTwo.Length; k++)
            {
                segmentMaterials[k].color = otherColorsTwo[k];
            }
        }
    }
}
