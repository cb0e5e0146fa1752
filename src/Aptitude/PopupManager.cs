// Shows the alert and message popups; their OK buttons close them.
using UnityEngine;

namespace Aptitude {
    public class PopupManager : MonoBehaviour {
        public enum PopupType {
            ALERT,
            MESSAGE
        }

        public PopupPanel alertPopup;
        public PopupPanel messagePopup;

        /// <summary>
        /// Any type other than ALERT goes to the message popup.
        /// </summary>
        public void ShowPopup(PopupType popupType, string message) {
            if(popupType == PopupType.ALERT) {
                alertPopup.Show(message);
            } else {
                messagePopup.Show(message);
            }
        }

        /// <summary>
        /// Both popups are hidden at once, whichever one is showing.
        /// </summary>
        public void DisablePopups() {
            alertPopup.gameObject.SetActive(false);
            messagePopup.gameObject.SetActive(false);
        }
    }
}
