/*
 * Holds the row of bet chips and the selection state that each chip's click handler writes. It
 * shows or hides the highlight marker once, on Awake.
 */
using UnityEngine;

namespace FC1
{
    public class BetChipController_FC : MonoBehaviour
    {
        public BetChip_FC[] betChips;
        [Space]
        public int curSelectedChip;
        public Transform chipHighlight;
        [Space]
        public bool showHighlight;

        private void Awake() {
            if (showHighlight)
                chipHighlight.gameObject.SetActive(true);
            else
                chipHighlight.gameObject.SetActive(false);
        }
        public void SelectChip(int index) {
            betChips[index].SelectChip();
        }

        internal void ResetChips() {
            foreach (BetChip_FC chip in betChips) {
                chip.ResetChip();
            }
        }
    }
}
