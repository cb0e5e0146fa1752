// The login panel: user name, password and remember-me fields and the login button that sends them.
using UnityEngine;
using UnityEngine.UI;

namespace Aptitude {
    public class LoginController : MonoBehaviour {
        public InputField userNameField;
        public InputField passwordField;
        public Toggle rememberToggle;
        public Button loginButton;
        public Text statusText;

        /// <summary>
        /// The login events are subscribed in Awake, so SFSConnect.Instance must already exist when
        /// this panel wakes. This class removes neither handler.
        /// </summary>
        private void Awake() {
            loginButton.onClick.AddListener(OnLoginButtonClick);
            SFSConnect.Instance.onLoginSuccess += OnLoginSuccess;
            SFSConnect.Instance.onLoginError += OnLoginError;
        }

        /// <summary>
        /// This locks or unlocks all four login controls together.
        /// </summary>
        public void EnableInputFields(bool enable) {
            userNameField.interactable = enable;
            passwordField.interactable = enable;
            rememberToggle.interactable = enable;
            loginButton.interactable = enable;
        }

        private void OnLoginButtonClick() {
            // If the user name or the password is empty, the empty-field message is shown and no
            // request is sent.
            if(userNameField.text == "" || passwordField.text == "") {
                statusText.text = Constants.SIGNUP_EMPTY_USERNAME;
                return;
            }
            statusText.text = Constants.SIGNUP_LOGGING_IN;
            SFSConnect.Instance.SendLoginRequest(userNameField.text, passwordField.text);
        }

        /// <summary>
        /// The remember-me choice is read from the toggle only after a successful login, and then
        /// UIManager saves the user details.
        /// </summary>
        private void OnLoginSuccess() {
            statusText.text = "";
            UIManager.Instance.rememberMe = rememberToggle.isOn;
            UIManager.Instance.SaveUserDetails();
        }

        /// <summary>
        /// The status text is cleared and the server message is shown in an alert. Code "204" also
        /// switches the lobby to the update panel.
        /// </summary>
        private void OnLoginError(string message, string code) {
            statusText.text = "";
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, message);
            if(code == "204") {
                UIManager.Instance.ChangeState(LobbyState.UPDATE_PANEL);
            }
        }
    }
}
