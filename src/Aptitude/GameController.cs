/*
 * Connects the SmartFox wrapper (SFSConnect) to the UI (UIManager) on the client. Start subscribes
 * to the connection, lobby, room, logout and ping events and then begins connecting. Extension
 * responses are handled only while the AddListener subscription is active; the stop, logout,
 * leave-room, connection-lost and Disconnect paths remove it. Each server command is parsed from
 * an ISFSObject, the shared playerBalance and betPriceMap are updated, and the values go to the
 * matching UIManager update method. Lag from ping-pong either adjusts the game timer once per
 * round or aborts the game into a network-error state.
 */
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Aptitude
{
public class GameController : MonoBehaviour
{
    private static GameController instance;
    public static GameController Instance
    {
        get
        {
            // On first access it locates a GameController in the scene and caches it, returning
            // null if none exists. Unity's overloaded == treats a destroyed object as null, so a
            // destroyed instance triggers a fresh search.
            if (instance == null)
            {
                instance = FindObjectOfType<GameController>();
            }
            return instance;
        }
    }

    #region PROPERTIES
    public const string domainURL = "https://games.example/";
    public const string baseURL = "https://games.example/Admin/api/";
    /// <summary>
    /// Guards OnPingPong so that lag is applied once. This class only ever sets it to true, so
    /// later ping results are ignored until something else clears it.
    /// </summary>
    internal bool lagProcessed;

    /// <summary>
    /// Room names the lobby data allows for this user. It is rebuilt from scratch on every lobby
    /// data event.
    /// </summary>
    internal List<string> assginedGames = new List<string>();
    public string userName;
    /// <summary>
    /// Shared balance, overwritten by nearly every server response that carries a "balance" key.
    /// </summary>
    public int playerBalance;
    /// <summary>
    /// Maps each section to its prize chip value from "prize_chips". Entries are only added, never
    /// replaced or cleared here, so the first value seen for a section stays for the life of this
    /// component.
    /// </summary>
    public Dictionary<int, int> betPriceMap = new Dictionary<int, int>();
    public List<GameUtil.GameHistory> gameHistory = new List<GameUtil.GameHistory>();
    /// <summary>
    /// Taken from the "psa" flag of each "lucky" response.
    /// </summary>
    public bool playerBonus;

    #endregion

    #region BUILT-IN_METHODS
    void Start()
    {
        //SFSConnect Signals
        SFSConnect.Instance.onPingPong += OnPingPong;
        SFSConnect.Instance.onConnection += OnConnection;
        SFSConnect.Instance.onUDPInitFailure += OnUDPInitFailure;
        SFSConnect.Instance.onUDPInitSuccess += OnUDPInitSuccess;
        SFSConnect.Instance.onUserDataReceived += OnLobbyDataRecieved;
        SFSConnect.Instance.onRoomJoined += OnRoomJoined;
        SFSConnect.Instance.onConnectionLost += OnConnectionLost;
        SFSConnect.Instance.onLogout += OnLogout;
        SFSConnect.Instance.onUserLeaveRoom += OnUserLeaveRoom;

        // Keeps the client updating while the app is unfocused, so connection and ping events
        // continue to be processed.
        Application.runInBackground = true;
        // All subscriptions above are made before connecting, so that callbacks raised during
        // InitSmartFox, or the direct OnConnection call inside Reconnect, reach their handlers.
        Reconnect();
    }
    #endregion

    #region PRIVATE_METHODS

    /// <summary>
    /// Extension responses are subscribed separately from Start, so game commands are processed
    /// only between this call and RemoveListener. C# events keep duplicate handlers, so calling
    /// this twice without removing would handle each response twice.
    /// </summary>
    public void AddListener()
    {
        SFSConnect.Instance.onExtensionResponse += OnExtensionResponse;
    }

    public void RemoveListener()
    {
        SFSConnect.Instance.onExtensionResponse -= OnExtensionResponse;
    }
    /// <summary>
    /// Disables the login inputs first; the OnConnection(true) path re-enables the login UI. An
    /// already connected client skips a new handshake and reuses OnConnection(true). Both the
    /// uninitialized and the disconnected cases call InitSmartFox.
    /// </summary>
    public void Reconnect()
    {
        UIManager.Instance.loginPanel.EnableInputFields(false);

        if (SFSConnect.IsInitialized == false)
        {
            SFSConnect.Instance.InitSmartFox();
            return;
        }

        if (SFSConnect.IsConnected == true)
        {
            OnConnection(true);
            return;
        }
        SFSConnect.Instance.InitSmartFox();
    }


    /// <summary>
    /// Sends only while connected and in the IN_GAME lobby state, and does nothing otherwise. The
    /// parameter is the extension command name, while the payload's "cmd" field is always
    /// "reconnect".
    /// </summary>
    public void SendReconnectRequest(string cmd)
    {
        if(SFSConnect.IsConnected == true && UIManager.Instance.lobbyState == LobbyState.IN_GAME)
        {
            Debug.Log("GC: SendReconnectRequest : " + cmd);
            SFSObject obj = new SFSObject();
            obj.PutUtfString("cmd", "reconnect");
            SFSConnect.Instance.SendExtensionRequest(cmd, obj);
        }
    }

    #endregion

    #region RECEIVING_EVENTS_OR_RESPONSES

    /// <summary>
    /// Dispatches on the command string, and unknown commands fall through silently. Any exception,
    /// such as a missing key or an unknown user id, is caught and logged. Fields assigned before
    /// the failing line, such as playerBalance, stay updated.
    /// </summary>
    private void OnExtensionResponse(string cmd, ISFSObject dt)
    {
        try
        {
            Debug.Log("OnExtensionResponse :cmd - " + cmd);
            switch (cmd)
            {
                case "adjust_points":
                    int adjust_points = dt.GetInt("adjust_points");
                    UIManager.Instance.UpdateAdjustPointsResponse(adjust_points);
                    break;
                case "transfer_points":
                    int transfer_points = dt.GetInt("transfer_points");
                    UIManager.Instance.UpdateTransferPointsResponse(transfer_points);
                    break;
                case "init":
                    Debug.Log("OnExtensionResponse : init");
                    int id = dt.GetInt("id");
                    // Resolves the numeric id to a user name. If no user has that id, reading Name
                    // throws and the catch below logs it.
                    string userNameStr = SFSConnect.Instance.GetUserById(id).Name;
                    Debug.Log(playerBalance);
                    playerBalance = dt.GetInt("balance");
                    Debug.Log(playerBalance);
                    int inPlay = dt.GetInt("inPlay");
                    // The server sends the spin number as an int; the UI receives it as a string.
                    string spin_no = dt.GetInt("spin_no").ToString();
                    int spin_sec = dt.GetInt("sec");
                    Debug.Log(spin_sec + " game Timer init");

                    List<GameUtil.SpinHistory> spinHistory = new List<GameUtil.SpinHistory>();
                    // Each "result" entry becomes one SpinHistory made from its "lucky_no" text
                    // and "bonus" int, in server order.
                    foreach (SFSObject spinObj in (SFSArray)dt.GetSFSArray("result"))
                    {
                        GameUtil.SpinHistory spin = new GameUtil.SpinHistory(spinObj.GetText("lucky_no"), spinObj.GetInt("bonus"));
                        spinHistory.Add(spin);
                    }
                    string rules = dt.GetText("rules");
                    int single_bet_limit = dt.GetInt("single_bet_limit");
                    int double_bet_limit = dt.GetInt("double_bet_limit");
                    int triple_bet_limit = dt.GetInt("triple_bet_limit");
                    bool powerSpinMode = dt.GetBool("power_spin_mode");
                    int powerSpinValue = 0;

                    // When power spin mode is off, the value is forced to 1. For example, mode
                    // true with power_spin_value 3 gives 3, and mode false gives 1 whatever the
                    // payload holds.
                    if (powerSpinMode)
                    {
                        powerSpinValue = dt.GetInt("power_spin_value");
                    }
                    else
                    {
                        powerSpinValue = 1;
                    }

                    Debug.Log("powerSpinMode: " + powerSpinMode.ToString());
                    Debug.Log("powerSpinValue: " + powerSpinValue);

                    //Chip get from api
                    ISFSArray prizeArray = dt.GetSFSArray("prize_chips");
                    // "prize_chips" is optional: a null or empty array leaves betPriceMap
                    // unchanged.
                    if (prizeArray != null && prizeArray.Count > 0)
                    {
                        foreach (SFSObject obj in prizeArray)
                        {
                            int prize = obj.GetInt("prize");
                            int section = obj.GetInt("section");
                            // The first value seen for a section wins. With {2: 50} already
                            // stored, an incoming section 2 with prize 100 leaves 50 in place.
                            if (!betPriceMap.ContainsKey(section))
                            {
                                betPriceMap.Add(section, prize);
                            }
                        }
                    }

                    bool started = dt.GetBool("started");

                    UIManager.Instance.UpdateInitResponse(userNameStr, playerBalance, inPlay, spin_no, spin_sec, rules, single_bet_limit, double_bet_limit, triple_bet_limit, powerSpinMode, powerSpinValue, spinHistory, started);

                    break;
                // Mirrors the "init" parsing field for field but reports through
                // UpdateReconnectResponse. A change to one case's keys or parsing must be repeated
                // in the other.
                case "reconnect":
                    Debug.Log("OnExtensionResponse : init");
                    int reid = dt.GetInt("id");
                    string reuserName = SFSConnect.Instance.GetUserById(reid).Name;
                    Debug.Log(playerBalance);
                    playerBalance = dt.GetInt("balance");
                    Debug.Log(playerBalance);
                    int inPlayre = dt.GetInt("inPlay");
                    string spin_nore = dt.GetInt("spin_no").ToString();
                    int spin_secre = dt.GetInt("sec");
                    Debug.Log(spin_secre + " game Timer init");

                    ISFSArray spinHistoryArray = dt.GetSFSArray("result");

                    List<GameUtil.SpinHistory> spinHistoryre = new List<GameUtil.SpinHistory>();
                    foreach (SFSObject spinObj in (SFSArray)spinHistoryArray)
                    {
                        GameUtil.SpinHistory spin = new GameUtil.SpinHistory(spinObj.GetText("lucky_no"), spinObj.GetInt("bonus"));
                        spinHistoryre.Add(spin);
                    }
                    string rulesre = dt.GetText("rules");
                    int single_bet_limitre = dt.GetInt("single_bet_limit");
                    int double_bet_limitre = dt.GetInt("double_bet_limit");
                    int triple_bet_limitre = dt.GetInt("triple_bet_limit");
                    bool powerSpinModere = dt.GetBool("power_spin_mode");
                    int powerSpinValuere = 0;

                    if (powerSpinModere)
                    {
                        powerSpinValuere = dt.GetInt("power_spin_value");
                    }
                    else
                    {
                        powerSpinValuere = 1;
                    }

                    Debug.Log("powerSpinMode: " + powerSpinModere.ToString());
                    Debug.Log("powerSpinValue: " + powerSpinValuere);

                    //Chip get from api
                    ISFSArray prizeArrayre = dt.GetSFSArray("prize_chips");
                    if (prizeArrayre != null && prizeArrayre.Count > 0)
                    {
                        foreach (SFSObject obj in prizeArrayre)
                        {
                            int prizere = obj.GetInt("prize");
                            int sectionre = obj.GetInt("section");
                            if (!betPriceMap.ContainsKey(sectionre))
                            {
                                betPriceMap.Add(sectionre, prizere);
                            }
                        }
                    }

                    bool startedre = dt.GetBool("started");

                    UIManager.Instance.UpdateReconnectResponse(reuserName, playerBalance, inPlayre, spin_nore, spin_secre, rulesre, single_bet_limitre, double_bet_limitre, triple_bet_limitre, powerSpinModere, powerSpinValuere, spinHistoryre, startedre);

                    break;
                case "lucky":
                    int powerSpinValue1 = dt.GetInt("psv");
                    Debug.Log(powerSpinValue1 + " psv");

                    bool mode;

                    // Derives the mode flag from psv alone: psv 2 gives true, while psv 1 or 0
                    // gives false.
                    if (powerSpinValue1 > 1)
                    {
                        mode = true;
                    }
                    else
                    {
                        mode = false;
                    }

                    playerBonus = dt.GetBool("psa");

                    string luckyNumber = dt.GetText("tc");

                    bool is_payout = false;
                    int win = 0;
                    int single_win = 0;
                    int double_win = 0;
                    int triple_win = 0;
                    int andar_win = 0;
                    int bahar_win = 0;

                    GameUtil.TotalWinAmount totalWinAmount = new GameUtil.TotalWinAmount();

                    // Payout data is read only when "win" is present. Without it, is_payout stays
                    // false, the win amounts stay 0 and playerBalance keeps its previous value.
                    // The andar and bahar amounts are each optional even when "win" is present.
                    if (dt.ContainsKey("win"))
                    {
                        is_payout = true;
                        win = dt.GetInt("win");
                        single_win = dt.GetInt("single_bet_won");
                        double_win = dt.GetInt("double_bet_won");
                        triple_win = dt.GetInt("triple_bet_won");
                        totalWinAmount.singleWin = single_win;
                        totalWinAmount.doubleWin = double_win;
                        totalWinAmount.tripleWin = triple_win;
                        if (dt.ContainsKey("andhar_bet_won"))
                        {
                            andar_win = dt.GetInt("andhar_bet_won");
                            totalWinAmount.andarWin = andar_win;
                        }
                        if (dt.ContainsKey("bahar_bet_won"))
                        {
                            bahar_win = dt.GetInt("bahar_bet_won");
                            totalWinAmount.baharWin = bahar_win;
                        }
                        playerBalance = dt.GetInt("balance");
                    }

                    // The game id arrives as an int and is passed on as a string.
                    string gameId = dt.GetInt("gid").ToString();

                    ISFSArray data = dt.GetSFSArray("lucky_nos");

                    List<GameUtil.SpinHistory> lastTenSpins = new List<GameUtil.SpinHistory>();
                    // Builds the list from every "lucky_nos" entry the server sends, in order,
                    // with no limit on the count.
                    foreach (SFSObject spinObj in (SFSArray)data)
                    {
                        GameUtil.SpinHistory spin = new GameUtil.SpinHistory(spinObj.GetText("lucky_no"), spinObj.GetInt("bonus"));
                        lastTenSpins.Add(spin);
                    }
                    UIManager.Instance.UpdateLuckyResponse(luckyNumber, is_payout, win, totalWinAmount, lastTenSpins, playerBalance, gameId, mode, powerSpinValue1);
                    break;

                // The betting cases below follow one pattern: store the new balance, read the
                // amount in play and forward both to the UI. These responses use the lowercase key
                // "inplay", unlike "inPlay" in init and reconnect, and SFSObject keys are
                // case-sensitive.
                case "betting":
                    playerBalance = dt.GetInt("balance");
                    int betting_inplay = dt.GetInt("inplay");
                    UIManager.Instance.UpdateBettingResponse(dt, playerBalance, betting_inplay);
                    break;

                case "double":
                    ISFSArray double_seats = dt.GetSFSArray("seats");
                    playerBalance = dt.GetInt("balance");
                    int double_inplay = dt.GetInt("inplay");
                    UIManager.Instance.UpdateDoubleResponse(playerBalance, double_inplay, double_seats);
                    break;

                case "clear":
                    playerBalance = dt.GetInt("balance");
                    int clear_inplay = dt.GetInt("inplay");
                    UIManager.Instance.UpdateClearResponse(playerBalance, clear_inplay);
                    break;

                // Tears down in this order: clear and stop the UI game, stop this component's
                // coroutines, cancel pending invokes on SFSConnect, and drop the extension
                // listener, so no later command reaches a stopped game. Only then does the state
                // change to STOPPED.
                case "stop":
                    Debug.Log("Game Stopped");
                    UIManager.Instance.ClearGame();
                    UIManager.Instance.StopGame();
                    StopAllCoroutines();
                    SFSConnect.Instance.CancelInvoke();
                    RemoveListener();
                    UIManager.Instance.ChangeState(LobbyState.STOPPED);
                    break;

                // Shows only an alert; balance and other state are left unchanged.
                case "bet_not_saved":
                    UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.SLOW_CONNECTION_1);
                    break;

                case "reset":
                    string reset_rules = dt.GetText("rules");
                    int reset_single_bet_limit = dt.GetInt("single_bet_limit");
                    int reset_double_bet_limit = dt.GetInt("double_bet_limit");
                    int reset_triple_bet_limit = dt.GetInt("triple_bet_limit");
                    string reset_spin_no = dt.GetInt("spin_no").ToString();
                    int reset_spin_sec = dt.GetInt("sec");
                    // Only the new spin number and countdown seconds are forwarded to the UI.
                    UIManager.Instance.UpdateResetResponse(reset_spin_no, reset_spin_sec);
                    break;

                case "reBet":
                    ISFSArray re_seats = dt.GetSFSArray("seats");
                    playerBalance = dt.GetInt("balance");
                    int re_inplay = dt.GetInt("inplay");
                    UIManager.Instance.UpdateRebetResponse(re_seats, playerBalance, re_inplay);
                    break;

                case "clrsb":
                    playerBalance = dt.GetInt("balance");
                    // The seat number arrives as text, while the cleared bet amount is an int.
                    string clrseatno = dt.GetText("seatno");
                    int clrbet = dt.GetInt("bet");
                    int inplay = dt.GetInt("inplay");
                    UIManager.Instance.UpdateClrSbResponse(playerBalance, clrseatno, clrbet, inplay);
                    break;

                case "betarr":
                    ISFSArray bets = dt.GetSFSArray("bets");
                    int betarrinplay = dt.GetInt("inplay");
                    playerBalance = dt.GetInt("balance");
                    UIManager.Instance.UpdateBetArrResponse(bets, betarrinplay, playerBalance);
                    break;

                case "clrmb":
                    ISFSArray clrMbBets = dt.GetSFSArray("bets");
                    playerBalance = dt.GetInt("balance");
                    int clrmbinplay = dt.GetInt("inplay");
                    UIManager.Instance.UpdateClrMbResponse(clrMbBets, playerBalance, clrmbinplay);
                    break;

                case "randomBet":
                    ISFSArray randomBetSeats = dt.GetSFSArray("bets");
                    playerBalance = dt.GetInt("balance");
                    int random_inplay = dt.GetInt("inplay");
                    UIManager.Instance.UpdateRandomBetResponse(randomBetSeats, playerBalance, random_inplay);
                    break;

                case "bet":
                    Debug.Log("balkance: " + dt.GetInt("balance"));
                    Debug.Log("inplay: " + dt.GetInt("inplay"));
                    playerBalance = dt.GetInt("balance");
                    int bet_inplay = dt.GetInt("inplay");
                    UIManager.Instance.UpdateBetResponse(playerBalance, bet_inplay);
                    break;

                case "stop_betting":
                    // Carries no payload fields; the UI only needs the signal.
                    UIManager.Instance.UpdateStopBettingResponse();
                    break;
            }
        }
        catch (System.Exception e)
        {
            // Logs both the message and the stack trace, and does not rethrow.
            Debug.Log("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
        }
    }

    /// <summary>
    /// Maps exact, case-sensitive room names to a GameType. "AB1" maps to SELNENOR1, and any other
    /// name is ignored without switching games.
    /// </summary>
    private void OnRoomJoined(string roomName)
    {
        if (roomName.Equals("TC1"))
        {
            UIManager.Instance.SwitchGame(GameType.TC1, roomName);
        }
        else if (roomName.Equals("TC2"))
        {
            UIManager.Instance.SwitchGame(GameType.TC2, roomName);
        }
        else if (roomName.Equals("STW1"))
        {
            UIManager.Instance.SwitchGame(GameType.STW1, roomName);
        }
        else if (roomName.Equals("JJ1"))
        {
            UIManager.Instance.SwitchGame(GameType.JJ1, roomName);
        }
        else if (roomName.Equals("AB1"))
        {
            UIManager.Instance.SwitchGame(GameType.SELNENOR1, roomName);
        }
        else if (roomName.Equals("SC1"))
        {
            UIManager.Instance.SwitchGame(GameType.SC1, roomName);
        }
        else if (roomName.Equals("FC1"))
        {
            UIManager.Instance.SwitchGame(GameType.FC1, roomName);
        }
        else if (roomName.Equals("RT1"))
        {
            UIManager.Instance.SwitchGame(GameType.RT1, roomName);
        }
    }
    /// <summary>
    /// Split does not trim, so "TC1, TC2" stores " TC2", and an empty string stores one empty
    /// entry. An empty balance becomes 0, and a non-numeric balance makes int.Parse throw. This
    /// handler has no try/catch. The name is stored as received and upper-cased only for display.
    /// </summary>
    private void OnLobbyDataRecieved(string username, string balance, string rooms)
    {
        string[] roomArr = rooms.Split(',');
        assginedGames.Clear();
        foreach (string room in roomArr)
            assginedGames.Add(room);

        userName = username;
        UIManager.Instance.UpdateUserName(username.ToUpper());

        playerBalance = balance != "" ? int.Parse(balance) : 0;
        UIManager.Instance.UpdateBalance(playerBalance);
    }
    /// <summary>
    /// A successful UDP setup is the point where the lobby panel is told the lobby was joined.
    /// </summary>
    private void OnUDPInitSuccess()
    {
        UIManager.Instance.lobbyPanel.OnLobbyJoined();
    }
    /// <summary>
    /// The failure text from SFSConnect is shown as is in a message popup.
    /// </summary>
    private void OnUDPInitFailure(string message)
    {
        UIManager.Instance.ShowPopup(PopupManager.PopupType.MESSAGE, message);
    }
    public void OnPingPong(int lagValue)
    {
        // Lag matters only while the game timer is running (gameTimeR above 0), and only the first
        // ping per lagProcessed cycle is used.
        if (UIManager.Instance.gameTimeR > 0)
        {
            if (!lagProcessed)
            {
                // Converts milliseconds to seconds. For example, 1200 ms becomes 1.2 s, which is
                // not above 5, so the timer gets CeilToInt(1.2) = 2. 5000 ms gives exactly 5.0,
                // which still takes the timer branch. 5001 ms aborts the game.
                float lag = lagValue / 1000f;
                if (lag > 5)
                {
                    StopAllCoroutines();
                    UIManager.Instance.ClearGame();
                    UIManager.Instance.StopGame();
                    SFSConnect.Instance.CancelInvoke();
                    UIManager.Instance.ChangeState(LobbyState.NETWORK_ERROR);
                    Debug.Log("Lag greater than 5 secs");
                }
                else
                {
                    UIManager.Instance.UpdateGameTimer(Mathf.CeilToInt(lag), true);
                }
                // Set in both branches, so an aborted game and a timer adjustment both consume the
                // one allowed lag check.
                lagProcessed = true;
            }
        }
    }
    private void OnConnection(bool connected)
    {
        // Both branches hide the retry panel. On success, a slow-link warning may appear before
        // login is enabled. On failure, the network error panel is shown instead.
        if (connected == true)
        {
            UIManager.Instance.EnablePanel(PanelType.RetryConnection, false);
            if (SFSConnect.Instance.IsSlowInternetConnectivity)
            {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.SLOW_CONNECTION);
            }

            UIManager.Instance.EnableLoginUI(true);
        }
        else
        {
            UIManager.Instance.EnablePanel(PanelType.RetryConnection, false);
            UIManager.Instance.EnablePanel(PanelType.NetworkError, true);
        }
    }
    /// <summary>
    /// Runs the same teardown as the "stop" command, except that StopGame runs before ClearGame.
    /// </summary>
    private void OnLogout()
    {
        UIManager.Instance.StopGame();
        UIManager.Instance.ClearGame();
        StopAllCoroutines();
        SFSConnect.Instance.CancelInvoke();
        RemoveListener();
        UIManager.Instance.ChangeState(LobbyState.STOPPED);
    }
    private void OnUserLeaveRoom()
    {
        // Looks up the GameController on the object named "Main Camera" and stops that component's
        // coroutines. If no such object exists, the lookup throws, and no catch here handles it.
        GameController gameController = GameObject.Find("Main Camera").GetComponent<GameController>();
        UIManager.Instance.ClearGame();
        UIManager.Instance.StopGame();
        gameController.StopAllCoroutines();
        SFSConnect.Instance.CancelInvoke();
        RemoveListener();
        // After teardown, the front panel is shown, the state returns to LOBBY and the game scene
        // is unloaded.
        UIManager.Instance.frontPanel.SetActive(true);
        UIManager.Instance.ChangeState(LobbyState.LOBBY);
        UIManager.Instance.UnloadGameScene();
    }
    /// <summary>
    /// Tears the game down as on leaving a room. It then sets RECONNECTING, re-enables the login UI
    /// and asks SFSConnect to reconnect. The extension listener must be added again after
    /// reconnecting.
    /// </summary>
    private void OnConnectionLost(string message)
    {
        GameController gameController = GameObject.Find("Main Camera").GetComponent<GameController>();
        UIManager.Instance.ClearGame();
        UIManager.Instance.StopGame();
        gameController.StopAllCoroutines();
        SFSConnect.Instance.CancelInvoke();
        RemoveListener();
        UIManager.Instance.ChangeState(LobbyState.RECONNECTING);
        UIManager.Instance.EnableLoginUI(true);

        SFSConnect.Instance.Reconnect();
    }

    /// <summary>
    /// Removes the extension listener first, then hands shutdown to SFSConnect's OnApplicationQuit
    /// by calling it directly.
    /// </summary>
    public void Disconnect()
    {
        Debug.Log("player ------------ Disconnect");
        RemoveListener();
        SFSConnect.Instance.OnApplicationQuit();
    }
    /// <summary>
    /// The extension command name and the payload's "cmd" field are both "spawnMe".
    /// </summary>
    public void SendSpawnRequest()
    {
        SFSObject ob = new SFSObject();
        ob.PutUtfString("cmd", "spawnMe");
        SFSConnect.Instance.SendExtensionRequest("spawnMe", ob);
    }
    #endregion
}
}
