// One popup of PopupManager: a message text and an OK button that closes it.
using UnityEngine;
using UnityEngine.UI;

namespace Aptitude {
    public class PopupPanel : MonoBehaviour {
        public Text messageText;
        public Button okButton;

        private void Awake() {
            okButton.onClick.AddListener(() => gameObject.SetActive(false));
        }

        public void Show(string message) {
            messageText.text = message;
            gameObject.SetActive(true);
        }
    }
}
