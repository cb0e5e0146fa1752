// The lobby's jobs, run through the host's scene on simulated time.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aptitude;
using GameServer;
using Host;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds the lobby scene, drives it by clicking scene paths and pressing keys,
    /// advances simulated time, then checks panel visibility, alert text and lobbyState; the server
    /// fixture lives for the whole test, so accounts and password changes survive a Restart.
    /// </summary>
    public class LobbyTests : SceneTest
    {
        /// <summary>
        /// The trailing slash lets a child name such as statusText be appended directly to form a
        /// full scene path.
        /// </summary>
        const string LoginPath = "Main Camera/frontPanel/loginPanel/";

        // The program started again against the same server (which keeps passwords, not sessions).
        void Restart()
        {
            // The driver is reset before the server registers again and the scene is rebuilt, so
            // the new scene carries none of the previous run's engine state; the half-second run
            // lets its first frames, including the first connection attempt, happen before the
            // caller checks anything.
            EngineDriver.Reset();
            server.Register();
            MainScene.Build();
            EngineDriver.RunSeconds(0.5f);
        }

        /// <summary>
        /// Null means no alert is showing, which lets tests wait with Until(() =&gt; Alert !=
        /// null); while the popup is inactive, any message text left in it is ignored.
        /// </summary>
        static string Alert => UI.popupManager.alertPopup.gameObject.activeSelf ? UI.popupManager.alertPopup.messageText.text : null;

        /// <summary>
        /// Tests close each alert before the next step, so the next wait on Alert != null sees a
        /// fresh message and not the previous one.
        /// </summary>
        static void CloseAlert() => Click("Main Camera/popupManager/alertPopup/okButton");

        /// <summary>
        /// Child names are returned in sibling order, so a comparison with an array checks both
        /// which rooms are listed and their order.
        /// </summary>
        static List<string> RoomButtons() =>
            Find("Main Camera/frontPanel/lobbyPanel/roomContainer").transform.Cast<Transform>().Select(t => t.name).ToList();

        static void PressKey(KeyCode key)
        {
            // The tenth of a second after the press lets the frame that reads the key run before
            // the caller checks what it did.
            EngineDriver.PressKey(key);
            EngineDriver.RunSeconds(0.1f);
        }

        [Fact]
        public void RememberMeIsSavedAndRestoredAcrossARestart()
        {
            // The second Start rebuilds the scene, which must then read back what SaveUserDetails
            // wrote during the first.
            Start();
            UI.loginPanel.userNameField.text = "alice";
            UI.loginPanel.passwordField.text = "alice123";
            UI.rememberMe = true;
            UI.SaveUserDetails();

            Start();
            Assert.Equal("alice", UI.loginPanel.userNameField.text);
            Assert.True(UI.loginPanel.rememberToggle.isOn);

            // The password is not kept on the device.
            Assert.Equal("", UI.loginPanel.passwordField.text);
            // The saved prefs file is read as raw text, so the check fails if the password appears
            // anywhere in it, under any key.
            Assert.DoesNotContain("alice123", File.ReadAllText(Path.Combine(dataFolder, "playerprefs.json")));
        }

        [Fact]
        public void ARefusedConnectionIsRetriedThenShowsTheNetworkError()
        {
            Start();
            // Refusals are switched on before Restart so that the rebuilt scene's first connection
            // attempt fails.
            server.RefuseConnections = true;
            Restart();
            Assert.True(UI.retryConnectionPanel.activeSelf);
            Assert.False(UI.loginPanel.loginButton.interactable);
            // Allowing connections again inside the 10-second wait lets a retry succeed: the retry
            // panel hides, login is enabled again and the network error panel never appears.
            server.RefuseConnections = false;
            Until(() => !UI.retryConnectionPanel.activeSelf, 10);
            Assert.True(UI.loginPanel.loginButton.interactable);
            Assert.False(UI.networkErrorPanel.activeSelf);

            // This time refusals stay on, so the retries run out: the network error panel takes
            // the retry panel's place and login stays disabled.
            server.RefuseConnections = true;
            Restart();
            Assert.True(UI.retryConnectionPanel.activeSelf);
            Until(() => UI.networkErrorPanel.activeSelf, 10);
            Assert.False(UI.retryConnectionPanel.activeSelf);
            Assert.False(UI.loginPanel.loginButton.interactable);
        }

        [Fact]
        public void LoginErrorsReachTheListenersAndShowInThePopup()
        {
            Start();
            List<string> codes = new List<string>();
            // The listener keeps every error code in arrival order, so an empty list shows that no
            // login error was reported.
            SFSConnect.Instance.onLoginError += (message, code) => codes.Add(code);
            // alice is already logged in on another device.
            SmartFox other = new SmartFox();
            other.Connect(new ConfigData { Zone = "Zone" });
            SFSObject data = new SFSObject();
            data.PutText("game_version", "1.0");
            other.Send(new LoginRequest("alice", "alice123", "Zone", data));

            // An empty field is caught before anything is sent: the status text shows the
            // empty-username message and no code reaches the listeners.
            TypeLogin("bob", "");
            EngineDriver.RunSeconds(0.5f);
            Assert.Equal(Constants.SIGNUP_EMPTY_USERNAME, TextOf(LoginPath + "statusText"));
            Assert.Empty(codes);

            // Each case pairs the server's error code with the alert text that must appear for it.
            var cases = new (string user, string password, string code, string message)[]
            {
                ("", "", "200", "Empty username or password.."),
                ("bob", "bob12", "201", "Incorrect pasword"),
                ("dave", "dave123", "202", "Invalid Username"),
                ("alice", "alice123", "203", "User already logged In"),
            };
            foreach (var c in cases)
            {
                // The typed form would stop an empty login on the client side, so SendLoginRequest
                // is called directly to reach the server and get code 200.
                if (c.user == "")
                {
                    SFSConnect.Instance.SendLoginRequest("", "");
                }
                else
                {
                    TypeLogin(c.user, c.password);
                    // This status text is read right after typing, before the server's reply
                    // arrives.
                    Assert.Equal(Constants.SIGNUP_LOGGING_IN, TextOf(LoginPath + "statusText"));
                }
                Until(() => Alert != null, 2);
                Assert.Equal(c.message, Alert);
                // Last() is used because codes grows across cases; it holds the code from this
                // case's reply.
                Assert.Equal(c.code, codes.Last());
                Assert.Equal(LobbyState.LOGIN, UI.lobbyState);
                CloseAlert();
            }
            NoErrors();
        }

        [Fact]
        public void AnOldVersionDownloadsItsBuildAndFailsToInstallOffAndroid()
        {
            // MinVersion 1.1 makes the server treat this client as outdated, so login leads to
            // UPDATE_PANEL instead of the lobby.
            Start(new ServerSettings { MinVersion = "1.1" });
            TypeLogin("alice", "alice123");
            Until(() => UI.lobbyState == LobbyState.UPDATE_PANEL, 2);
            Assert.StartsWith("Please upgrade to the latest version", Alert);
            Assert.True(UI.updatePanel.gameObject.activeSelf);

            // The wait ends when the download reports it was saved, and the file written to
            // dataFolder must hold the build body exactly.
            Until(() => UI.updatePanel.text.text == "Saved in disk", 5);
            Assert.Equal("BUILD\n", File.ReadAllText(Path.Combine(dataFolder, "Games.apk")));
            // The install step fails because it is not running on Android and logs an error; this
            // test expects that error, so it does not end with NoErrors.
            Assert.Contains(EngineDriver.Errors, e => e.Contains("AndroidJavaClass is only available on Android"));
            // The install failed, so the app stays open.
            EngineDriver.RunSeconds(1);
            Assert.False(EngineDriver.QuitRequested);
        }

        [Fact]
        public void TheLobbyListsTheAssignedGamesAndJoinsOne()
        {
            Start();
            Login("bob", "bob123");
            // bob lists two rooms while alice lists eight further down, so the room list follows
            // the account's assigned games.
            Assert.Equal(new[] { "TC1", "STW1" }, RoomButtons());
            Assert.Equal("", UI.loginPanel.statusText.text);
            // The header shows the user name in upper case, with the balance as plain digits.
            Assert.Equal("BOB", UI.header.userNameText.text);
            Assert.Equal("1000", UI.header.balanceText.text);

            // A room bob lacks (only a hand-made request can ask for it).
            SFSConnect.Instance.JoinRoom("SC1");
            Until(() => Alert != null, 2);
            Assert.Equal(Constants.NOT_AUTHORIZED, Alert);
            Assert.Equal(LobbyState.LOBBY, UI.lobbyState);
            CloseAlert();

            Click("Main Camera/frontPanel/lobbyPanel/roomContainer/TC1");
            Until(() => UI.lobbyState == LobbyState.IN_GAME, 5);
            // The game is a prefab clone placed under gameContainer, so it is found by its
            // "(Clone)" name.
            GameTC game = Find("Main Camera/gameContainer/GameTC(Clone)").GetComponent<GameTC>();
            Assert.False(UI.frontPanel.activeSelf);
            Assert.False(UI.header.passwordButton.gameObject.activeSelf);
            // The game's balance arrives after entering, hence the wait instead of a direct check.
            Until(() => game.balanceTxt.text == "1000", 2);
            Assert.Equal("BOB", UI.header.userNameText.text);
            // The timer text stays empty until the countdown starts.
            Until(() => game.timerTxt.text != "", 2);
            NoErrors();
        }

        [Fact]
        public void LeavingAGameGoesBackToTheLobby()
        {
            Start();
            Login("alice", "alice123");
            Assert.Equal(new[] { "TC1", "TC2", "STW1", "AB1", "JJ1", "SC1", "FC1", "RT1" }, RoomButtons());
            Click("Main Camera/frontPanel/lobbyPanel/roomContainer/TC2");
            Until(() => UI.lobbyState == LobbyState.IN_GAME, 5);

            // Inside a game the header's close button leaves the game; in the lobby the same
            // button quits the app, as the Esc test shows.
            Click("Main Camera/header/closeButton");
            // The loader appears at once on the click, before the lobby is back.
            Assert.True(UI.loaderPanel.gameObject.activeSelf);
            Until(() => UI.frontPanel.activeSelf && UI.lobbyPanel.gameObject.activeSelf, 2);
            Assert.Equal(LobbyState.LOBBY, UI.lobbyState);
            Assert.True(UI.header.passwordButton.gameObject.activeSelf);
            // Three seconds later the loader must have hidden by itself.
            EngineDriver.RunSeconds(3);
            Assert.False(UI.loaderPanel.gameObject.activeSelf);

            // Esc's exit popup in a game leaves it too, and goes away.
            Click("Main Camera/frontPanel/lobbyPanel/roomContainer/TC1");
            Until(() => UI.lobbyState == LobbyState.IN_GAME, 5);
            // Esc inside a game opens the exit popup; its yes button returns to the lobby instead
            // of quitting.
            PressKey(KeyCode.Escape);
            Click("Main Camera/exitPopup/yesButton");
            Until(() => UI.frontPanel.activeSelf && UI.lobbyPanel.gameObject.activeSelf, 2);
            Assert.False(UI.exitPopup.gameObject.activeSelf);
            Assert.False(EngineDriver.QuitRequested);
            NoErrors();
        }

        [Fact]
        public void EscTogglesTheExitPopupAndItsYesOrTheHeaderCloseQuits()
        {
            Start();
            Login("bob", "bob123");
            // Each Esc toggles the popup: the first opens it and the second closes it.
            PressKey(KeyCode.Escape);
            Assert.True(UI.exitPopup.gameObject.activeSelf);
            PressKey(KeyCode.Escape);
            Assert.False(UI.exitPopup.gameObject.activeSelf);
            PressKey(KeyCode.Escape);
            // The no button closes the popup without quitting.
            Click("Main Camera/exitPopup/noButton");
            Assert.False(UI.exitPopup.gameObject.activeSelf);
            Assert.False(EngineDriver.QuitRequested);

            PressKey(KeyCode.Escape);
            // In the lobby, yes requests a quit and also disconnects from the server.
            Click("Main Camera/exitPopup/yesButton");
            Assert.True(EngineDriver.QuitRequested);
            Assert.False(SFSConnect.IsConnected);

            // The quit ended that run, so the scene is restarted before the header close button is
            // tried.
            Restart();
            Login("bob", "bob123");
            Click("Main Camera/header/closeButton");
            Assert.True(EngineDriver.QuitRequested);
            Assert.False(SFSConnect.IsConnected);
        }

        [Fact]
        public void ChangingThePasswordChecksItsFieldsAndTheNewOneLogsIn()
        {
            // The trailing slash lets field and button names be appended to form full paths.
            const string Panel = "Main Camera/passwordChangePanel/";
            Start();
            Login("bob", "bob123");
            Click("Main Camera/header/passwordButton");
            Assert.True(UI.passwordChangePanel.activeSelf);

            // The first three cases must each be refused with their own message, which keeps
            // bob123 as the password so the last case's current password is still right.
            var cases = new (string current, string fresh, string confirm, string message)[]
            {
                ("bob123", "", "", Constants.PASSWORD_CHANGED_EMPTY),
                ("bob123", "new1", "new2", Constants.PASSWORD_CHANGED_CONF_INVALID),
                ("wrong", "new1", "new1", Constants.PASSWORD_CHANGED_INVALID),
                ("bob123", "new1", "new1", Constants.PASSWORD_CHANGED_MSG),
            };
            foreach (var c in cases)
            {
                Type(Panel + "currentPasswordField", c.current);
                Type(Panel + "newPasswordField", c.fresh);
                Type(Panel + "confirmPasswordField", c.confirm);
                Click(Panel + "submitButton");
                Until(() => Alert != null, 2);
                Assert.Equal(c.message, Alert);
                CloseAlert();
            }
            // Only the successful change closes the panel.
            Assert.False(UI.passwordChangePanel.activeSelf);

            // Closing from the lobby quits; after Restart the server still holds the new password,
            // so bob123 is refused and new1 logs in.
            Click("Main Camera/header/closeButton");
            Restart();
            TypeLogin("bob", "bob123");
            Until(() => Alert != null, 2);
            Assert.Equal("Incorrect pasword", Alert);
            CloseAlert();
            Login("bob", "new1");
        }

        [Fact]
        public void ALostConnectionReconnectsAndLogsInAgain()
        {
            Start();
            Login("alice", "alice123");
            EngineDriver.RunSeconds(10);
            // The server drops alice's session with the reason idle, which the client must treat
            // as a lost connection.
            server.DropConnection("alice", "idle");
            Until(() => UI.lobbyState == LobbyState.RECONNECTING, 2);
            // While it reconnects the client shows the login panel and hides the header.
            Assert.True(UI.loginPanel.gameObject.activeInHierarchy);
            Assert.False(UI.header.gameObject.activeSelf);
            // Reconnecting must finish within 5 seconds and leave login enabled again.
            Until(() => SFSConnect.IsConnected && !UI.retryConnectionPanel.activeSelf, 5);
            Assert.True(UI.loginPanel.loginButton.interactable);
            // The reconnect took well under 8 s: it is not taken for a slow connection.
            Assert.Null(Alert);

            Login("alice", "alice123");
            // Eight buttons, the same count as alice's first login, show the room list is rebuilt
            // once she logs in again.
            Assert.Equal(8, RoomButtons().Count);
            Assert.True(UI.header.gameObject.activeSelf);
            NoErrors();
        }
    }
}
