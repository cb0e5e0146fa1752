// The header bar: user name, balance, close button and the password button (lobby only).
using UnityEngine;
using UnityEngine.UI;

namespace Aptitude {
    public class Header : MonoBehaviour {
        /// <summary>
        /// This nested LobbyState has only two values and is separate from Aptitude.LobbyState.
        /// Inside Header the name means this enum, and SwitchState takes it.
        /// </summary>
        public enum LobbyState {
            LOBBY,
            IN_GAME
        }

        public Text userNameText;
        public Text balanceText;
        public Button closeButton;
        public Button passwordButton;

        private void Awake() {
            closeButton.onClick.AddListener(CloseGame);
            // The password button opens the panel through UIManager.EnablePanel and holds no
            // reference to the panel itself.
            passwordButton.onClick.AddListener(() => UIManager.Instance.EnablePanel(PanelType.Password, true));
        }

        /// <summary>
        /// Only the password button depends on the state: it shows in LOBBY and hides in IN_GAME.
        /// </summary>
        public void SwitchState(LobbyState state) {
            EnablePasswordButton(state == LobbyState.LOBBY);
        }

        public void UpdateBalance(int balance) {
            balanceText.text = balance.ToString();
        }

        public void UpdateUserName(string userName) {
            userNameText.text = userName;
        }

        public void EnablePasswordButton(bool enable) {
            passwordButton.gameObject.SetActive(enable);
        }

        /// <summary>
        /// The close button and outside callers both end the game through UIManager.CloseGame.
        /// </summary>
        public void CloseGame() {
            UIManager.Instance.CloseGame();
        }
    }
}
