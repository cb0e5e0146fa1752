using UnityEngine;

public class BetChipController_SELNENOR : MonoBehaviour
{
    public BetChip_SELNENOR[] betChips;

    [Space]
    public int curSelectedChip;

    public Transform chipHighlight;

    [Space]
    public bool showHighlight;

    /// <summary>
    /// switch on highlight according to the toggle
    /// </summary>
    private void Awake()
    {
        // The highlight object is shown or hidden once at Awake; changing showHighlight later has
        // no effect on it.
        if (!showHighlight)
        {
            chipHighlight.gameObject.SetActive(false);
        }
        else
        {
            chipHighlight.gameObject.SetActive(true);
        }
    }

    //Function to select chip from index
    public void SelectChip(int index)
    {
        // Index must be within betChips, otherwise an out-of-range exception is thrown.
        betChips[index].SelectChip();
    }

    internal void ResetChips()
    {
        foreach (var chip in betChips)
        {
            chip.ResetChip();
        }
    }
}
