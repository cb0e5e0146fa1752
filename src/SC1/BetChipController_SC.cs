using UnityEngine;

namespace SC1
{
    /// <summary>
    /// Holds the chip set and the selected value. betChips must be in ascending value order for the
    /// bet buttons to pick the right chip icon.
    /// </summary>
    public class BetChipController_SC : MonoBehaviour
    {
        public BetChip_SC[] betChips;

        [Space]
        public int curSelectedChip;

        public Transform chipHighlight;        //Transform of highlight chip 

        [Space]
        public bool showHighlight;      

        private GameSC gameS => GetComponentInParent<GameSC>();       //To access gameS here

        private void Awake()
        {
            // If show highlight is turned off in inspector on BetChipController
            if (!showHighlight)
            {
                chipHighlight.gameObject.SetActive(false);
            }
            else
            {
                chipHighlight.gameObject.SetActive(true);
            }
        }

        // Selects the betchip on index of the array and play music
        public void SelectChip(int index)
        {
            gameS.PlayMusic(GameUtil.Music.CHIPS);
            betChips[index].SelectChip();
        }
       // Resets all the chips in the array
        internal void ResetChips()
        {
            foreach (BetChip_SC chip in betChips)
            {
                chip.ResetChip();
            }
        }
    }

}
