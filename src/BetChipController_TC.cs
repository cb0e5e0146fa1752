/*
 * Holds the table's bet chips, the value of the selected chip and the shared highlight marker that
 * BetChip_TC moves between chips.
 */
using UnityEngine;

public class BetChipController_TC : MonoBehaviour {


    public BetChip_TC[] betChips;

    [Space]
    public int curSelectedChip;
    public Transform chipHighlight;

    [Space]
    public bool showHighlight;


    // Use this for initialization
    void Awake() {
        // This only sets the starting visibility. Each BetChip_TC.SelectChip sets it again.
        if (!showHighlight) {
            chipHighlight.gameObject.SetActive(false);
        }
        else {
            chipHighlight.gameObject.SetActive(true);
        }
    }

    public void SelectChip(int index) {
        betChips[index].SelectChip();
    }

    internal void ResetChips() {
        foreach (BetChip_TC b in betChips) {
            b.ResetChip();
        }
    }
}
