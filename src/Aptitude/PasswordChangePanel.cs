// The password change panel (on UIManager.passwordChangePanel): checks the fields and sends the change to the server.
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

namespace Aptitude {
    public class PasswordChangePanel : MonoBehaviour {
        public InputField currentPasswordField;
        public InputField newPasswordField;
        public InputField confirmPasswordField;
        public Button submitButton;
        public Button closeButton;

        private void Awake() {
            submitButton.onClick.AddListener(OnSubmitButtonClick);
            // Close only hides the panel, and the fields keep whatever was typed.
            closeButton.onClick.AddListener(() => gameObject.SetActive(false));
        }

        /// <summary>
        /// The checks run in order: first any empty field, then a new password that does not match
        /// its confirmation. Each failure shows an alert and stops before anything is sent.
        /// </summary>
        private void OnSubmitButtonClick() {
            if(currentPasswordField.text == "" || newPasswordField.text == "" || confirmPasswordField.text == "") {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.PASSWORD_CHANGED_EMPTY);
                return;
            }
            if(newPasswordField.text != confirmPasswordField.text) {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.PASSWORD_CHANGED_CONF_INVALID);
                return;
            }
            // The request carries only the old and new passwords, as text under "old_password" and
            // "new_password". The confirmation stays local, and this method neither handles a
            // reply nor clears the fields.
            SFSObject obj = new SFSObject();
            obj.PutText("old_password", currentPasswordField.text);
            obj.PutText("new_password", newPasswordField.text);
            SFSConnect.Instance.SendExtensionRequest("change_password", obj);
        }
    }
}
