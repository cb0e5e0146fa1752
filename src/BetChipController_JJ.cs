/*
 * Holds the bet chips and the shared highlight. A chip click resets every chip through ResetChips
 * before the clicked chip stores its chipValue, not its index, in curSelectedChip. Awake shows the
 * highlight only when showHighlight is set.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class BetChipController_JJ : MonoBehaviour
{
    public BetChip_JJ[] betChips;

    [Space]
    public int curSelectedChip;

    public Transform chipHighlight;

    [Space]
    public bool showHighlight;


    void Awake()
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

    public void SelectChip(int index)
    {
        betChips[index].SelectChip();
    }

    internal void ResetChips()
    {
        foreach (BetChip_JJ chip in betChips)
        {
            chip.ResetChip();
        }
    }
}
