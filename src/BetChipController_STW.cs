/*
 * Holds the chip buttons and the shared highlight marker; each BetChip_STW clears every chip
 * through ResetChips before marking itself selected and writing its value into curSelectedChip.
 */
using UnityEngine;

public class BetChipController_STW : MonoBehaviour
{
    public BetChip_STW[] betChips;
    [Space]
    public int curSelectedChip;

    public Transform chipHighlight;
    [Space]
    public bool showHighlight;

    private void Awake()
    {
        if (!showHighlight)
        {
            chipHighlight.gameObject.SetActive(false);
        }
        else
        {
            chipHighlight.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// index must fall within betChips.
    /// </summary>
    public void SelectChip(int index)
    {
        betChips[index].SelectChip();
    }

    internal void ResetChips()
    {
        foreach (var betChip in betChips)
        {
            betChip.ResetChip();
        }
    }
}
