// The exit popup (Esc): yes closes the game or quits, no hides the popup.
using UnityEngine;
using UnityEngine.UI;

namespace Aptitude {
    public class ExitPopup : MonoBehaviour {
        public Button yesButton;
        public Button noButton;

        private void Awake() {
            yesButton.onClick.AddListener(() => { gameObject.SetActive(false); UIManager.Instance.CloseGame(); });
            noButton.onClick.AddListener(() => gameObject.SetActive(false));
        }
    }
}
