/*
 * Each chip is a button that selects itself through the chip controller on the parent GameSC.
 * Selecting resets every chip, records this chip's value as the current one, then marks it either
 * by moving the shared highlight onto it or by enlarging it. While a chip stays selected, Update
 * keeps the highlight on it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
    [RequireComponent(typeof(Button))]
    public class BetChip_SC : MonoBehaviour
    {
        public bool isSelected;

        public int chipValue;

        private GameSC gameS => GetComponentInParent<GameSC>();       //To enable access of GameSC here

        private void Awake()
        {
            // Removes earlier runtime listeners so that one click runs this handler only once.
            GetComponent<Button>().onClick.RemoveAllListeners();
            // Add event listener on BetChip Onclick event.
            GetComponent<Button>().onClick.AddListener(() => { SelectChip(); gameS.PlayMusic(GameUtil.Music.CHIPS); });
        }

        // Select the chip and enable highlight on selected chip.
        public void SelectChip()
        {
            // This reset runs first and includes this chip, so only this chip is left selected at
            // normal scale.
            gameS.betChipsController.ResetChips();
            gameS.betChipsController.curSelectedChip = chipValue;
            if (gameS.betChipsController.showHighlight)
            {
                gameS.betChipsController.chipHighlight.position = transform.position;
            }
            else
            {
                // With no highlight, the scale of 1.1 marks the selection until ResetChip sets it
                // back to 1.
                transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            }
            isSelected = true; 
        }
        private void Update()
        {
            // The highlight is moved every frame, so it follows the chip if the chip moves.
            if (isSelected && gameS.betChipsController.showHighlight)  // if chip is selcted and highlight in on 
            {
                gameS.betChipsController.chipHighlight.position = transform.position;
            }
        }
        internal void ResetChip()
        {
            // Needs at least one child, because GetChild(0) throws when there is none.
            LeanTween.cancel(transform.GetChild(0).gameObject);
            transform.localRotation = new Quaternion(0,0,0,0);
            isSelected = false;
            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
