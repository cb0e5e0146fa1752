/*
 * Switches the lobby UI between login, lobby, error, update and in-game views, and loads and hosts
 * one game at a time. Switching a game is a chain of calls: SwitchGame starts WaitForSceneLoad,
 * which asks AssetBundleLoader for the game's bundle and scene. The loader's onDownloadSuccess
 * event, hooked in Awake, then calls OnDownloadSuccess, which attaches the loaded game object and
 * binds it as iGame. After that, server responses reach the game through the Update*Response
 * forwarders. Login details are kept as JSON in PlayerPrefs under the application identifier, and
 * only the user name and the remember-me flag carry real values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Runtime.InteropServices;
using GameUtil;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Util;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities;
using SFSLitJson;
using Sfs2X.Entities.Data;

namespace Aptitude {
    public class UIManager : MonoBehaviour {
        /// <summary>
        /// Cache for Instance; it is filled on the first lookup, not in Awake.
        /// </summary>
        private static UIManager instance;
        [SpaceAttribute]
        [Header("Front Panel")]
        public GameObject frontPanel;
        public LoginController loginPanel;
        public LobbyController lobbyPanel;
        public LoaderPanel loaderPanel;
        public BulletinController bulletinBoard;
        public GameObject passwordChangePanel;
        [SpaceAttribute]
        public ExitPopup exitPopup;
        public GameObject bulletinBoardPanel;
        public Header header;
        public PopupManager popupManager;
        public GameObject retryConnectionPanel;
        public GameObject networkErrorPanel;
        public UpdatePanel updatePanel;

        /// <summary>
        /// These are Win32 calls through P/Invoke, so they only resolve where user32.dll exists,
        /// which means Windows builds.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        static extern IntPtr GetActiveWindow();

        /// <summary>
        /// Finds the first UIManager in the loaded scenes and caches it. The property stays null,
        /// and searches again on each call, while no UIManager exists.
        /// </summary>
        public static UIManager Instance {
            get {
                if(instance == null) {
                    instance = GameObject.FindObjectOfType<UIManager>();
                }
                return instance;
            }
        }
        /// <summary>
        /// The active game's GameCentre component, set by AssignInterface. It is null between
        /// SwitchGame and the end of loading, and null when the loaded object lacks the expected
        /// component.
        /// </summary>
        private GameCentre iGame;
        /// <summary>
        /// Kept from SwitchGame so that OnDownloadSuccess, which only receives the object, can pass
        /// the ID to InitGame.
        /// </summary>
        private string currentGameID;

        /// <summary>
        /// Reports 0 while no game is bound, so callers need no null check.
        /// </summary>
        internal int gameTimeR {
            get {
                int gameTime = 0;
                if(iGame != null) {
                    gameTime = iGame.gameTimeR;
                }
                return gameTime;
            }
        }

        /// <summary>
        /// Set by WaitForSceneLoad before the download starts; AssignInterface reads it later to
        /// choose which component to fetch.
        /// </summary>
        public GameType gameType;
        /// <summary>
        /// Root object of the loaded game; it is reparented under gameContainer while it runs.
        /// </summary>
        GameObject gameInstance;

        /// <summary>
        /// Loaded from PlayerPrefs by LoadUserDetails and written back by SaveUserDetails.
        /// </summary>
        public bool rememberMe;

        public LobbyState lobbyState;

        public InputType inputType;
        public GameObject gameContainer;

        /// <summary>
        /// Records the state and then shows or hides the panels it needs. EnablePanel treats Login
        /// and Lobby as a pair: turning one off turns the other on. Within a case, the last Login
        /// or Lobby call decides which of the two stays visible.
        /// </summary>
        internal void ChangeState(LobbyState state) {
            lobbyState = state;
            switch(state) {
                case LobbyState.LOGIN:
                    // Runs before the login panel is shown, so the fields already hold the saved
                    // name and toggle when it appears.
                    LoadUserDetails();
                    EnablePanel(PanelType.Login, true);
                    EnablePanel(PanelType.Loader, false);
                    EnablePanel(PanelType.RetryConnection, false);
                    EnablePanel(PanelType.NetworkError, false);
                    EnableHeader(false);
                    popupManager.DisablePopups();
                    break;
                // Disabling Login here already activates the lobby panel; the explicit Lobby call
                // also turns frontPanel on.
                case LobbyState.LOBBY:
                    EnablePanel(PanelType.Login, false);
                    EnableHeader(true);
                    header.SwitchState(Header.LobbyState.LOBBY);
                    EnablePanel(PanelType.Lobby, true);
                    ShowBulletin(true);
                    break;
                case LobbyState.NETWORK_ERROR:
                    EnableHeader(false);
                    EnablePanel(PanelType.Login, true);
                    EnablePanel(PanelType.Loader, false);
                    EnablePanel(PanelType.RetryConnection, false);
                    EnablePanel(PanelType.NetworkError, true);
                    ShowPopup(PopupManager.PopupType.ALERT, Constants.UNABLE_TO_CONNECT_SERVER);
                    break;
                case LobbyState.UPDATE_PANEL:
                    EnablePanel(PanelType.Update, true);
                    updatePanel.Upgrade();
                    break;
                // Disabling Login activates the lobby panel, but hiding frontPanel keeps the lobby
                // out of view behind the game.
                case LobbyState.IN_GAME:
                    EnablePanel(PanelType.Loader, false);
                    EnablePanel(PanelType.Login, false);
                    EnablePanel(PanelType.Loader, false);

                    frontPanel.SetActive(false);
                    header.SwitchState(Header.LobbyState.IN_GAME);
                    bulletinBoard.Enable(false);
                    break;
                // Tears down any running game scene, so the game cannot keep drawing behind the
                // login view after the connection stops.
                case LobbyState.STOPPED:
                    EnableHeader(false);
                    EnablePanel(PanelType.Login, true);
                    EnablePanel(PanelType.Lobby, false);
                    EnablePanel(PanelType.RetryConnection, true);
                    ShowPopup(PopupManager.PopupType.ALERT, Constants.UNABLE_TO_CONNECT_SERVER);
                    UnloadGameScene();
                    break;
                // Reconnecting, sign-up and loading share one view: login plus the retry panel,
                // with the header hidden.
                case LobbyState.RECONNECTING:
                case LobbyState.SIGN_UP:
                case LobbyState.LOADING:
                    EnableHeader(false);
                    EnablePanel(PanelType.Login, true);
                    EnablePanel(PanelType.Lobby, false);
                    frontPanel.SetActive(true);
                    EnablePanel(PanelType.RetryConnection, true);
                    break;
            }
        }

        /// <summary>
        /// Does nothing when no game was ever attached. Scene lookup uses the game object's own
        /// name, so the scene must share that name.
        /// </summary>
        public void UnloadGameScene() {
            if(gameInstance == null) {
                return;
            }
            Scene scn = SceneManager.GetSceneByName(gameInstance.name);
            if(scn.isLoaded) {
                GameObject[] objs = scn.GetRootGameObjects();

                // Moving gameInstance under a canvas of that scene puts it back into the scene, so
                // the unload below removes it along with the scene. If there are several canvases,
                // it ends up under the last one.
                foreach(GameObject rootObject in objs) {
                    Canvas objCanvas = rootObject.GetComponent<Canvas>();
                    if(objCanvas != null) {
                        gameInstance.transform.SetParent(objCanvas.transform);
                    }
                }

                SceneManager.UnloadSceneAsync(scn);
            }
        }

        /// <summary>
        /// Inside a game, this returns to the lobby and tells the server to close the game.
        /// Anywhere else, it logs out, detaches the game listeners and quits the application.
        /// </summary>
        public void CloseGame() {
            popupManager.DisablePopups();
            if(lobbyState == LobbyState.IN_GAME) {
                StartCoroutine(ClosingLoader());
                // Only the field is set here, not ChangeState, so no panels are switched. The
                // closing loader covers the screen for about 2.5 seconds.
                lobbyState = LobbyState.LOBBY;
                SFSObject dt = new SFSObject();
                dt.PutUtfString("cmd", "close_game");
                SFSConnect.Instance.SendExtensionRequest("close_game", dt);
            } else {
                SFSConnect.Instance.SendLogoutRequest();
                ClearGame();
                GameController.Instance.RemoveListener();
                SFSConnect.Instance.OnApplicationQuit();
                Application.Quit();
            }
        }

        /// <summary>
        /// Shows a timed progress animation of 0.5 s + 1 s + 1 s, with random fills rising from
        /// about 0.25–0.45 to 0.75–0.95. It reflects no real loading work.
        /// </summary>
        private IEnumerator ClosingLoader() {
            EnablePanel(PanelType.Loader, true);
            loaderPanel.SetProgress(UnityEngine.Random.Range(0.25f, 0.45f));
            yield return new WaitForSeconds(0.5f);
            loaderPanel.SetProgress(UnityEngine.Random.Range(0.45f, 0.75f));
            yield return new WaitForSeconds(1f);
            loaderPanel.SetLoadingTxt("LOADING...");
            loaderPanel.SetProgress(UnityEngine.Random.Range(0.75f, 0.95f));
            yield return new WaitForSeconds(1f);
            EnablePanel(PanelType.Loader, false);
        }

        /// <summary>
        /// Hides login and lobby and shows the loader. The Lobby call comes last, so the login
        /// panel ends active under the loader.
        /// </summary>
        public void SwitchGame(GameType gameType, string gameID) {
            EnablePanel(PanelType.Login, false);
            EnablePanel(PanelType.Lobby, false);
            EnablePanel(PanelType.Loader, true);
            currentGameID = gameID;
            // The previous game object is destroyed before the new one loads, so only one game
            // exists at a time.
            if(gameInstance != null) {
                UnityEngine.Object.Destroy(gameInstance);
            }
            // With iGame null, the null-checked forwarders drop server responses until the new
            // game is bound.
            iGame = null;
            loaderPanel.SetProgress(UnityEngine.Random.Range(0.17f, 0.3f));
            StartCoroutine(WaitForSceneLoad(gameType));
        }
        /// <summary>
        /// Maps the game type to its asset bundle and scene name. It then fills the loader in four
        /// 0.25 s steps, about 1 s in all, and waits for the download coroutine to finish.
        /// </summary>
        IEnumerator WaitForSceneLoad(GameType gameType) {
            string sceneName = "";
            string assetBundleName = "";
            switch(gameType) {
                // Both TC variants load the same bundle and scene; AssignInterface also gives them
                // the same component.
                case GameType.TC1:
                case GameType.TC2:
                    assetBundleName = "tc1";
                    sceneName = "GameTC";
                    break;
                case GameType.STW1:
                    assetBundleName = "stw1";
                    sceneName = "GameSTW";
                    break;
                case GameType.JJ1:
                    assetBundleName = "jj1";
                    sceneName = "GameJJ";
                    break;
                case GameType.SELNENOR1:
                    assetBundleName = "selnenor1";
                    sceneName = "GameSELNENOR";
                    break;
                case GameType.SC1:
                    assetBundleName = "sc1";
                    sceneName = "GameSC";
                    break;
                case GameType.FC1:
                    assetBundleName = "fc1";
                    sceneName = "GameFC";
                    break;
                case GameType.RT1:
                    assetBundleName = "rt1";
                    sceneName = "GameRT";
                    break;
            }
            this.gameType = gameType;
            yield return new WaitForSeconds(0.25f);
            loaderPanel.SetProgress(UnityEngine.Random.Range(0.3f, 0.55f));
            yield return new WaitForSeconds(0.25f);
            loaderPanel.SetProgress(UnityEngine.Random.Range(0.55f, 0.8f));
            yield return new WaitForSeconds(0.25f);
            loaderPanel.SetProgress(UnityEngine.Random.Range(0.8f, 1f));
            yield return new WaitForSeconds(0.25f);
            // Success does not come back here. AssetBundleLoader raises onDownloadSuccess, which
            // runs OnDownloadSuccess.
            yield return StartCoroutine(AssetBundleLoader.Instance.DownloadAsset(assetBundleName, sceneName, false));
        }

        /// <summary>
        /// If a scene named Game90 is loaded, the first child of each of its root canvases replaces
        /// the object that was passed in; when there are several, the last one wins. The chosen
        /// object is then fitted to gameContainer and bound. Only after that are the game, its
        /// listeners and the spawn request started.
        /// </summary>
        public void OnDownloadSuccess(GameObject gameObj) {
            Debug.Log("OnDownloadSuccess: " + gameObj);
            Scene scn = SceneManager.GetSceneByName("Game90");
            if(scn.isLoaded) {
                GameObject[] objs = scn.GetRootGameObjects();

                foreach(GameObject rootObject in objs) {
                    if(rootObject.GetComponent<Canvas>() != null) {
                        if(rootObject.transform.childCount > 0) {
                            Debug.Log("obj: " + rootObject.transform.GetChild(0).gameObject.name);
                            gameObj = rootObject.transform.GetChild(0).gameObject;
                        }
                    }
                }
            }
            // Reparenting moves the object into gameContainer's scene, which is why
            // UnloadGameScene has to move it back before unloading.
            gameInstance = gameObj;
            gameInstance.transform.SetParent(gameContainer.transform);
            // Zero offsets stretch the RectTransform to fill the container, given stretch anchors,
            // and the scale is reset to 1. The offsets are set a second time after the position
            // change.
            gameInstance.transform.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            gameInstance.transform.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            gameInstance.transform.GetComponent<RectTransform>().transform.position = new Vector3(0, 0, 0);
            gameInstance.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            gameInstance.transform.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            gameInstance.transform.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            // Must run before InitGame, because InitGame calls through iGame.
            AssignInterface();
            InitGame(currentGameID);
            gameInstance.SetActive(true);
            // Placed first among the container's children, so later siblings render above it.
            gameInstance.transform.SetAsFirstSibling();
            EnablePanel(PanelType.Loader, false);
            frontPanel.SetActive(false);
            // The game is active and bound before listeners are added and the spawn request is
            // sent, so responses find a ready iGame.
            ChangeState(LobbyState.IN_GAME);
            GameController.Instance.AddListener();
            GameController.Instance.SendSpawnRequest();
        }

        /// <summary>
        /// Leaves iGame null for game types without a case here, which turns the null-checked
        /// forwarders into no-ops.
        /// </summary>
        private void AssignInterface() {
            switch(gameType) {
                case GameType.TC1:
                case GameType.TC2:
                    iGame = gameInstance.GetComponent<GameTC>();
                    break;
                case GameType.STW1:
                    iGame = gameInstance.GetComponent<GameSTW>();
                    break;
                case GameType.JJ1:
                    iGame = gameInstance.GetComponent<GameJJ>();
                    break;
                case GameType.SELNENOR1:
                    iGame = gameInstance.GetComponent<GameSELNENOR>();
                    break;
                case GameType.SC1:
                    iGame = gameInstance.GetComponent<SC1.GameSC>();
                    break;
                case GameType.FC1:
                    iGame = gameInstance.GetComponent<FC1.GameFC>();
                    break;
                case GameType.RT1:
                    iGame = gameInstance.GetComponent<RT1.GameR>();
                    break;
            }
        }

        /// <summary>
        /// Skipped when AssignInterface found no matching component.
        /// </summary>
        private void InitGame(string cGameID) {
            if(iGame != null) {
                iGame.InitGame(cGameID);
            }
        }

        internal void UpdateBalance(int balance) {
            header.UpdateBalance(balance);
        }

        internal void UpdateUserName(string userName) {
            header.UpdateUserName(userName);
        }

        private void ShowBulletin(bool enable) {
            bulletinBoard.Enable(enable);
        }

        internal void EnableLoginUI(bool enable) {
            loginPanel.EnableInputFields(enable);
        }

        /// <summary>
        /// The download handler is subscribed before the first state change, so a download
        /// finishing later still reaches OnDownloadSuccess.
        /// </summary>
        private void Awake() {
            AssetBundleLoader.Instance.onDownloadSuccess += OnDownloadSuccess;
            ChangeState(LobbyState.LOGIN);
        }

        /// <summary>
        /// Each Escape release toggles the exit popup, so a second press closes it.
        /// </summary>
        private void Update() {
            if(Input.GetKeyUp(KeyCode.Escape)) {
                exitPopup.gameObject.SetActive(!exitPopup.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Minimizes the window that is active for this thread, using the Win32 show-window command
        /// 2.
        /// </summary>
        public void OnMinimizeButtonClick() {
            ShowWindow(GetActiveWindow(), 2);
        }

        public void EnableHeader(bool enable) {
            header.gameObject.SetActive(enable);
        }

        /// <summary>
        /// Login and Lobby are exclusive toggles, and enabling either one also turns frontPanel on;
        /// disabling them never turns it off. The other panel types are independent switches.
        /// </summary>
        public void EnablePanel(PanelType panelType, bool enable) {
            switch(panelType) {
                case PanelType.Lobby:
                    lobbyPanel.gameObject.SetActive(enable);
                    loginPanel.gameObject.SetActive(!enable);
                    if(enable) {
                        frontPanel.SetActive(true);
                    }
                    break;
                case PanelType.Login:
                    lobbyPanel.gameObject.SetActive(!enable);
                    loginPanel.gameObject.SetActive(enable);
                    if(enable) {
                        frontPanel.SetActive(true);
                    }
                    break;
                case PanelType.Loader:
                    loaderPanel.gameObject.SetActive(enable);
                    break;
                case PanelType.RetryConnection:
                    retryConnectionPanel.SetActive(enable);
                    break;
                case PanelType.NetworkError:
                    networkErrorPanel.SetActive(enable);
                    break;
                case PanelType.Update:
                    updatePanel.EnablePanel(enable);
                    break;
                case PanelType.Bulletin:
                    bulletinBoard.Enable(enable);
                    break;
                case PanelType.Password:
                    passwordChangePanel.SetActive(enable);
                    break;
                case PanelType.EXIT:
                    exitPopup.gameObject.SetActive(enable);
                    break;
            }
        }
        
        public object HeaderState {
            get;
            private set;
        }

        /// <summary>
        /// This and the other forwarders hand server data to the bound game. Those that check iGame
        /// drop the call while no game is bound.
        /// </summary>
        internal void UpdateGameTimer(int seconds, bool hideTimer) {
            if(iGame != null) {
                iGame.UpdateGameTimer(seconds, hideTimer);
            }
        }

        internal void ClearGame() {
            if(iGame != null) {
                iGame.ClearGame();
            }
        }

        public void StopGame() {
            if(iGame != null) {
                iGame.StopGame();
            }
        }

        internal void ShowPopup(PopupManager.PopupType pType, string msg) {
            popupManager.ShowPopup(pType, msg);
        }

        internal void UpdateTransferPointsResponse(int transferP) {
            iGame.UpdateTransferPointResponse(transferP);
        }

        internal void UpdateAdjustPointsResponse(int transferP) {
            iGame.UpdateAdjustPointResponse(transferP);
        }
        /// <summary>
        /// The header is updated before the game, with the name upper-cased. A zero or negative
        /// balance disables the header's password button.
        /// </summary>
        internal void UpdateInitResponse(string uName, int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted) {
            UpdateBalance(balance);
            UpdateUserName(uName.ToUpper());
            if(balance <= 0) {
                header.EnablePasswordButton(false);
            }
            iGame.UpdateInitResponse(balance, inplay, roomID, gameTime, rules, singleBetLimit, doubleBetLimit, tripleBetLimit, powerSpinMode, powerSpinValue, spinHistory, gameStarted);
        }

        /// <summary>
        /// Same header handling as UpdateInitResponse, but the data is passed to the game's
        /// reconnect handler.
        /// </summary>
        internal void UpdateReconnectResponse(string uName, int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted) {
            UpdateBalance(balance);
            UpdateUserName(uName.ToUpper());
            if(balance <= 0) {
                header.EnablePasswordButton(false);
            }
            iGame.UpdateReconnectResponse(balance, inplay, roomID, gameTime, rules, singleBetLimit, doubleBetLimit, tripleBetLimit, powerSpinMode, powerSpinValue, spinHistory, gameStarted);
        }

        internal void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, TotalWinAmount TWA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV) {
            iGame.UpdateLuckyResponse(luckyNumber, hasWin, winAmount, TWA, spinHistory, bal, gID, powerSpinM, powerSpinV);
        }

        public void UpdateCheckNetworkResponse(string cmd, SFSObject obj) {
            iGame.UpdateCheckNetworkResponse(cmd, obj);
        }

        public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay) {
            iGame.UpdateBettingResponse(dt, bal, betInplay);
        }

        internal void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr) {
            iGame.UpdateDoubleResponse(bal, betInplay, seatsChipsDoubeArr);
        }

        public void UpdateClearResponse(int bal, int betInplay) {
            iGame.UpdateClearResponse(bal, betInplay);
        }

        public void UpdateStopResponse(string cmd, SFSObject obj) {
            iGame.UpdateStopResponse(cmd, obj);
        }

        public void UpdateBonusResponse(bool powerMode, int powerValue) {
            iGame.UpdateBonusResponse(powerMode, powerValue);
        }

        public void UpdateResetResponse(string roomID, int gameTime) {
            iGame.UpdateResetResponse(roomID, gameTime);
        }

        public void UpdateHistoryResponse(string cmd, SFSObject obj) {
        }

        public void UpdateBetSavedResponse(string cmd, SFSObject obj) {
            if(iGame != null) {
                iGame.UpdateBetSavedResponse(cmd, obj);
            }
        }

        public void UpdateClaimTicketResponse(string cmd, SFSObject obj) {
            if(iGame != null) {
                iGame.UpdateClaimTicketResponse(cmd, obj);
            }
        }

        public void UpdateAutoClaimResponse(string cmd, SFSObject obj) {
            if(iGame != null) {
                iGame.UpdateAutoClaimResponse(cmd, obj);
            }
        }

        internal void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay) {
        }

        public void UpdateClaimTodayTicketResponse(string cmd, SFSObject obj) {
            if(iGame != null) {
                iGame.UpdateClaimTodayTicketResponse(cmd, obj);
            }
        }

        public void UpdateNotClaimedResponse(string cmd, SFSObject obj) {
            if(iGame != null) {
                iGame.UpdateNotClaimedResponse(cmd, obj);
            }
        }

        public void UpdateDeleteResponse(string cmd, SFSObject obj) {
            if(iGame != null) {
                iGame.UpdateDeleteResponse(cmd, obj);
            }
        }

        public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay) {
        }

        public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay) {
        }

        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal) {
        }

        public void UpdateRandomBetResponse(ISFSArray betsArray, int bal, int betInplay) {
        }

        public void UpdatePaySlipResponse(string cmd, SFSObject obj) {
        }

        public void UpdateBetResponse(int bal, int betInplay) {
            if(iGame != null) {
                iGame.UpdateBetResponse(bal, betInplay);
            }
        }

        public void UpdateBetNotSavedResponse() {
            if(iGame != null) {
                iGame.UpdateBetNotSavedResponse();
            }
        }

        public void UpdateStopBettingResponse() {
            if(iGame != null) {
                iGame.UpdateStopBettingResponse();
            }
        }

        /// <summary>
        /// Saves real values only when a non-empty record already exists: the name from the field
        /// and the current rememberMe. Otherwise it writes a blank record. LoadUserDetails, called
        /// on the first LOGIN state, creates that record, so later saves take the first branch.
        /// </summary>
        public void SaveUserDetails() {
            string readString = PlayerPrefs.GetString(Application.identifier);
            JsonData readObj;
            if(readString != "") {
                readObj = JsonMapper.ToObject(readString);
                string newUName = loginPanel.userNameField.text;
                // The password is not kept on the device: it is saved empty and typed at each login.
                string newPass = "";
                bool newToggle = rememberMe;
                // The object is serialized to JSON text, and that text is what ends up in
                // PlayerPrefs.
                JsonData savedData = new JsonData(JsonMapper.ToJson(new UserLoginDetails(newUName, newPass, newToggle)));
                Debug.Log("Saving Data");
                PlayerPrefs.SetString(Application.identifier, savedData.ToString());
            } else {
                JsonData savedData = new JsonData(JsonMapper.ToJson(new UserLoginDetails("", "", false)));
                PlayerPrefs.SetString(Application.identifier, savedData.ToString());
            }
        }

        /// <summary>
        /// Fills the login fields from the stored record only when rememberMe is set; otherwise it
        /// clears them. A missing or empty record is replaced with a blank one, and the fields are
        /// left as they are.
        /// </summary>
        public void LoadUserDetails() {
            Debug.Log("loading user data");
            if(PlayerPrefs.HasKey(Application.identifier)) {
                string readString = PlayerPrefs.GetString(Application.identifier);
                if(readString != "") {

                    JsonData readObj = JsonMapper.ToObject(readString);

                    // These keys must match the field names that UserLoginDetails serializes to.
                    string savedUName = (string)readObj["userName"];
                    string savedPass = (string)readObj["passWord"];
                    rememberMe = (bool)readObj["rememberMe"];

                    if(rememberMe) {
                        
                        loginPanel.userNameField.text = savedUName;
                        loginPanel.passwordField.text = savedPass;
                        loginPanel.rememberToggle.isOn = true;
                    } else {
                        loginPanel.userNameField.text = "";
                        loginPanel.passwordField.text = "";
                        loginPanel.rememberToggle.isOn = false;
                    }
                } else {
                    JsonData savedData = new JsonData(JsonMapper.ToJson(new UserLoginDetails("", "", false)));
                    PlayerPrefs.SetString(Application.identifier, savedData.ToString());
                }
            } else {

                JsonData savedData = new JsonData(JsonMapper.ToJson(new UserLoginDetails("", "", false)));
                PlayerPrefs.SetString(Application.identifier, savedData.ToString());
            }
            Debug.Log("loading user data endded");
        }
    }
}
