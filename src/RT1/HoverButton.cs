/*
 * Highlights the chip value the player picks. Clicking the button stores its chips value as the
 * current chip on the parent GameR and clears the selected flag on every button in that game's
 * selectedChip list. It then marks this button and moves the shared highlight onto it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RT1 {
    public class HoverButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        public bool selected { get; set; }
        public int chips;
        /// <summary>
        /// Looked up among the parents on every access, so a button must sit under a GameR.
        /// </summary>
        GameR gameS => GetComponentInParent<GameR>();
        void Start () {
            GetComponent<Button> ( ).onClick.AddListener ( ( ) => {
                SelectChip ( chips );
            } );
        }

        void Update () {
            // Keeps the highlight on the selected button each frame, so it follows the button if
            // that button moves.
            if (selected)
                gameS.chipHightLight.localPosition = transform.localPosition;
        }

        public void OnPointerEnter ( PointerEventData eventData ) {
        }

        public void OnPointerExit ( PointerEventData eventData ) {
            if (!selected)
                transform.localScale = new Vector3 (1, 1, 1);
        }

        void SelectChip ( int chip ) {
            gameS.curChip = chip;
            foreach(var chipButton in gameS.selectedChip){
                chipButton.GetComponent<HoverButton>().selected = false;
            }
            this.selected = true;
            gameS.SetChipHighLightPos(transform);
        }
    }
}
