/*
 * Makes a chip button select itself on click. It clears every chip through the parent game's
 * controller, stores its value as the current chip and plays the chip sound. It then marks itself
 * by moving the shared highlight or, without one, by scaling up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    [RequireComponent(typeof(Button))]
    public class BetChip_FC : MonoBehaviour
    {
        public bool isSelected;
        public int chipValue;

        /// <summary>
        /// Looked up through the parents on every access, so the chip must sit under a GameFC.
        /// </summary>
        GameFC gameS => transform.GetComponentInParent<GameFC>();


        private void Awake() {
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(SelectChip);
        }

        public void SelectChip() {
            gameS.betChipsController.ResetChips();
            gameS.betChipsController.curSelectedChip = chipValue;
            gameS.PlayMusic(GameUtil.Music.CHIPS);
            if (gameS.betChipsController.showHighlight) {
                gameS.betChipsController.chipHighlight.position = transform.position;
            } else
            {

                transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            }
            isSelected = true;
        }

        void Update() {
            if (isSelected && gameS.betChipsController.showHighlight) {
                gameS.betChipsController.chipHighlight.position = transform.position;
            }
        }
        internal void ResetChip() {
            // Needs at least one child. The scale reset undoes the 1.1 enlargement used when no
            // highlight is shown.
            LeanTween.cancel(transform.GetChild(0).gameObject);
            isSelected = false;
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
