/*
 * Runs the client side of a ten-seat wheel betting round in Unity. It builds the seat buttons,
 * keeps a local stake book, drives the countdown and the spin, and shows server replies in the UI.
 * ChangeState is the hub: each state switches buttons, the blocker, messages and sounds on or off.
 * Server callbacks (init, reset, stop-betting, lucky) move the round through COUNTDOWN,
 * STOP_BETTING, SPINNING and SHOWING_RESULT. Bets live only in seatBetDict, with inPlay and the
 * shared GameController balance adjusted on each action, and are sent as one "bet" request when
 * betting stops. StartCountdown ticks gameTime down once a second, and WaitForGameOver holds the
 * lucky result until that time reaches zero.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

/// <summary>
/// RequireComponent makes Unity add AudioManager_STW to the same object, which the audioManager
/// property looks up on every access.
/// </summary>
[RequireComponent(typeof(AudioManager_STW))]
public class GameSTW : MonoBehaviour, GameUtil.GameCentre
{
    /// <summary>
    /// Current round phase. ChangeState sets it before running a state's setup, so calls made
    /// inside that setup already see the new value; StopGame sets it directly with no UI side
    /// effects.
    /// </summary>
    GameUtil.GameState gameState;

    [Header("Wheel Components")]
    public WheelController_STW wheelController;
    
    [Header("Button Components")]
    public GameObject singleBetPrefab;
    [Space]
    public Transform singleBtnContainer;
    [Space]
    [Header("Buttons")]
    public Button clearBtn;
    public Button repeatBtn;
    public Button removeBtn;
    public Button doubleBtn;
    public Button evenBtn;
    public Button oddBtn;
    public Button exitBtn;
    [Space]
    public Button infoBtn;
    [Space]
    public Sprite btnEnableSprite;
    public Sprite btnDiableSprite;

    [Space]
    [Header("Bet Chips")]
    public BetChipController_STW betChipsController;

    [Space]
    [Header("Timer Components")]
    [Range(0f, 180.0f)]
    public float gameTime;
    public int gameTimeLimit;
    public string gameName;
    public string gameID;
    [Space]
    public Color normalTimeColor;
    public Color lastChanceTimeColor;
    public Color noBetTimeColor;
    [Space]
    public Text timerTxt;
    public Image timerBG;

    [Space]
    public Text inplayTxt;
    public Text winTxt;
    public Text balanceTxt;
    public Text roomIDTxt;
    [Space]
    [Header("StatusMsg")]
    public Text statusMsgTxt;
    public GameObject instructionPanel;
    [Space]
    public ScoreCard_STW scoreCard;
    [Space]
    public GameObject buttonBlocker;

    [Space]
    [Header("Info Components")]
    public Transform infoLayer;
    public Windialog_STW winDialog;
    public InfoPanel_STW infoPanel;

    /// <summary>
    /// Running total of chips staked this round on this client. Each bet action moves the same
    /// amount between it and balance, SendClearRequest moves all of it back, and
    /// UpdateResetResponse zeroes it without a refund.
    /// </summary>
    int inPlay = 0;

    /// <summary>
    /// Set by OnRemoveBtnClick and cleared again on entering COUNTDOWN or STOP_BETTING.
    /// </summary>
    public bool removeMode;
    /// <summary>
    /// Stored on the GameController singleton rather than on this component, so the flag is shared
    /// with anything else that reads GameController.Instance.
    /// </summary>
    public bool playerBonus { get { return GameController.Instance.playerBonus; } set { GameController.Instance.playerBonus = value; } }
    public bool bonusSpin = false;
    /// <summary>
    /// Passed to the wheel together with bonusSpin when the spin starts. The init and reconnect
    /// replies set it to 1 when bonus mode is off.
    /// </summary>
    public int bonusValue = 0;

    /// <summary>
    /// Result of the latest lucky draw, stored before the spin and read by SHOWING_RESULT after the
    /// wheel stops. winNumer holds the name of the winning seat button under singleBtnContainer.
    /// </summary>
    GameUtil.TotalWinAmount winTotal;
    int totalWinAmount = 0;
    string winNumer = "";
    /// <summary>
    /// Per-seat stake cap taken from the init or reconnect reply. Checks apply it only to seat keys
    /// one character long, which covers the seats "0" to "9".
    /// </summary>
    int singleBetLimit;

    /// <summary>
    /// Spin history keyed by position in the server's list, with 0 for the first entry. It is
    /// rebuilt from scratch on every reply that carries history.
    /// </summary>
    Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();
    /// <summary>
    /// Local stake book mapping seat name to total chips on that seat this round. SendAllBetRequest
    /// sends it as-is when betting stops.
    /// </summary>
    public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
    /// <summary>
    /// Snapshot of seatBetDict taken at round reset; the repeat button replays it.
    /// </summary>
    public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
    [Space]
    readonly object lock_ = new object();

    /// <summary>
    /// Handle to the running WaitForGameOver, so a newer lucky reply can stop it before starting
    /// its own.
    /// </summary>
    IEnumerator waitForGame;

    public AudioManager_STW audioManager
    {
        // Fetched with GetComponent on each access rather than cached.
        get { return GetComponent<AudioManager_STW>(); }
    }

    public int gameTimeR
    {
        // Truncates toward zero, so 12.9 seconds reads as 12.
        get { return (int)gameTime; }
        set { gameTime = value; }
    }
    /// <summary>
    /// Handle to the running StartCountdown coroutine, kept so reconnect and reset can stop it
    /// before starting a fresh one.
    /// </summary>
    IEnumerator countdownTimerCo;

    public string gameNameR
    {
        get { return gameName; }
    }
    public int balance
    {
        get
        {
            // Every assignment through this property changes the GameController's shared balance
            // at once, before any label is redrawn.
            return GameController.Instance.playerBalance;
        }
        set
        {
            GameController.Instance.playerBalance = value;
        }
    }

    /// <summary>
    /// States without a case here, such as STOP_COUNTDOWN, change only the stored value.
    /// </summary>
    void ChangeState(GameUtil.GameState newState)
    {
        gameState = newState;
        switch (newState)
        {
            case GameUtil.GameState.INITIATED:
                {
                    audioManager.StopWheelSpin();
                    betButtons.Clear();
                    instructionPanel.SetActive(false);
                    infoPanel.EnablePanel(false);
                    // AddListener appends, so every entry into INITIATED registers one more
                    // handler per button. Each handler plays its click sound, which PlayMusic
                    // skips while the state is still INITIATED.
                    clearBtn.onClick.AddListener(() => { PlayMusic(GameUtil.Music.UNDO); OnClearBtnClick(); });
                    doubleBtn.onClick.AddListener(() => { PlayMusic(GameUtil.Music.BUTTON); OnDoubleBtnClick(); });
                    repeatBtn.onClick.AddListener(() => { PlayMusic(GameUtil.Music.BUTTON); OnRepeatBtnClick(); });
                    removeBtn.onClick.AddListener(() => { PlayMusic(GameUtil.Music.UNDO); OnRemoveBtnClick(); });
                    evenBtn.onClick.AddListener(() => { PlayMusic(GameUtil.Music.BUTTON); OnEvenBtnClick(); });
                    oddBtn.onClick.AddListener(() => { PlayMusic(GameUtil.Music.BUTTON); OnOddBtnClick(); });
                    infoBtn.onClick.AddListener(() => { PlayMusic(GameUtil.Music.BUTTON); OnInfoBtnClick(); });
                    exitBtn.onClick.AddListener(() => { PlayMusic(GameUtil.Music.BUTTON); OnExitBtnClick(); });

                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    EnableGameButtons(GameUtil.ButtonType.EVEN, false);
                    EnableGameButtons(GameUtil.ButtonType.ODD, false);
                    EnableGameButtons(GameUtil.ButtonType.REMOVE, false);

                    // The seat buttons are rebuilt after the static betButtons list was emptied
                    // above.
                    wheelController.Reset();
                    InitButtonPanels();
                    EnableBlocker(true);
                    scoreCard.Reset();

                    betChipsController.ResetChips();
                    betChipsController.SelectChip(0);
                    UpdateInPlayChips(0);
                    UpdateWinChips(0);
                    EnableWinLabel(false);
                    winDialog.DisablePanel();

                    UpdateBalance(balance);
                    UpdateStatusMsg("");
                }
                break;

            case GameUtil.GameState.COUNTDOWN:
                {
                    PlayMusic(GameUtil.Music.PLACE_BETS);
                    // Runs with the state already set to COUNTDOWN. It refunds any inPlay to
                    // balance, empties seatBetDict, and sets clear, double and repeat from
                    // previousBetDict.
                    SendClearRequest();
                    EnableGameButtons(GameUtil.ButtonType.EVEN, true);
                    EnableGameButtons(GameUtil.ButtonType.ODD, true);
                    infoPanel.EnablePanel(false);
                    ResetBetButtons();
                    removeMode = false;
                    EnableBlocker(false);
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                    UpdateStatusMsg(Constants_STW.PLACE_YOUR_CHIPS);
                }
                break;

            case GameUtil.GameState.STOP_BETTING:
                {
                    // Betting closes here. The blocker covers the seats and every bet action
                    // button is disabled; only the timer keeps running.
                    PlayMusic(GameUtil.Music.NO_MORE_BET);
                    infoPanel.EnablePanel(false);
                    EnableBlocker(true);
                    removeMode = false;
                    EnableGameButtons(GameUtil.ButtonType.INFO, false);
                    EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                    EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                    EnableGameButtons(GameUtil.ButtonType.EVEN, false);
                    EnableGameButtons(GameUtil.ButtonType.ODD, false);
                    EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                    EnableGameButtons(GameUtil.ButtonType.REMOVE, false);
                    UpdateStatusMsg(Constants_STW.NO_MORE_PLAY);
                }
                break;

            case GameUtil.GameState.SPINNING:
                {
                    audioManager.StartWheelSpin();
                    wheelController.highlight.ResetResult();
                }
                break;

            case GameUtil.GameState.SHOWING_RESULT:
                {
                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);
                    // Transform.Find searches the container's children by name, so winNumer must
                    // match one of the names "0" to "9" given in InitSingleButtons. Otherwise Find
                    // returns null and reading .gameObject throws.
                    GameObject winningSeat = singleBtnContainer.transform.Find(winNumer).gameObject;
                    if (winTotal.singleWin > 0)
                    {
                        string seat = winningSeat.GetComponent<Button_STW>().seat;
                    }

                    // The win message, sound and dialog appear only when the stored amount is
                    // positive; the info button is re-enabled either way.
                    if (totalWinAmount > 0)
                    {
                        UpdateStatusMsg(Constants_STW.YOU_WIN);
                        PlayMusic(GameUtil.Music.WIN);
                        winDialog.SetWinData(totalWinAmount, winTotal);
                    }
                    EnableGameButtons(GameUtil.ButtonType.INFO, true);
                }
                break;

            case GameUtil.GameState.WAITING_TO_END_TIME:
                {
                    break;
                }
        }
    }
    void EnableBlocker(bool enable)
    {
        buttonBlocker.SetActive(enable);
    }

    /// <summary>
    /// Entry point: records the game id and resets everything through INITIATED. The round itself
    /// starts when the init reply arrives.
    /// </summary>
    public void InitGame(string gID)
    {
        gameID = gID;
        ChangeState(GameUtil.GameState.INITIATED);
    }

    void InitButtonPanels()
    {
        InitSingleButtons();
    }

    void InitSingleButtons()
    {
        // Destroy is deferred to the end of the frame, so childCount and the indexes stay stable
        // while this loop removes the old buttons.
        for (int j = 0; j < singleBtnContainer.childCount; j++)
        {
            Destroy(singleBtnContainer.GetChild(j).gameObject);
        }
        // Builds seats 0 to 9. Even indexes are marked red and odd ones not, and each button's
        // name and seat both hold the index as text, which is how GameObject.Find and the even/odd
        // bets address them.
        for (int j = 0; j < 10; j++)

        {
            GameObject singleBtn = Instantiate(singleBetPrefab, singleBtnContainer);
            if (j % 2 == 0)
            {
                singleBtn.GetComponent<Button_STW>().redBtn = true;
            }
            else
            {
                singleBtn.GetComponent<Button_STW>().redBtn = false;
            }
            singleBtn.name = j.ToString();
            singleBtn.GetComponent<Button_STW>().seat = j.ToString();
            singleBtn.GetComponent<Button_STW>().Reset();
            singleBtn.GetComponent<Button_STW>().InitButton();
        }
    }

    public GameObject GetSeatBySeatNo(string seatNo)
    {
        // Scene-wide search by name; returns the first active object called seatNo, or null.
        return GameObject.Find(seatNo);
    }

    public void OnError(Exception e)
    {
        // Only a limit breach gets its own message; any other exception is reported as not enough
        // points.
        if (e is GameUtil.MaxLimitReachedException)
        {
            UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_STW.MAX_LIMIT_REACHED);
            return;
        }
        UpdateStatusMsg(Constants_STW.NOT_ENOUGH_POINTS);
        UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,Constants_STW.NOT_ENOUGH_POINTS);
    }

    public void SwitchDoubleBtn(bool enable)
    {
        // Double and repeat share one place in the layout, and exactly one of them is active.
        if (enable)
        {
            doubleBtn.gameObject.SetActive(true);
            repeatBtn.gameObject.SetActive(false);
        }
        else
        {
            doubleBtn.gameObject.SetActive(false);
            repeatBtn.gameObject.SetActive(true);
        }
    }
    public void EnableGameButtons(GameUtil.ButtonType buttonType, bool enable)
    {
        switch (buttonType)
        {
            case GameUtil.ButtonType.CLEAR:
                clearBtn.interactable = enable;
                clearBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                break;
            case GameUtil.ButtonType.REPEAT:
                repeatBtn.interactable = enable;
                repeatBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                break;
            case GameUtil.ButtonType.REMOVE:
                removeBtn.interactable = enable;
                removeBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                break;
            case GameUtil.ButtonType.DOUBLE:
                doubleBtn.interactable = enable;
                doubleBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                break;
            case GameUtil.ButtonType.EVEN:
                evenBtn.interactable = enable;
                evenBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                break;
            case GameUtil.ButtonType.ODD:
                oddBtn.interactable = enable;
                oddBtn.image.sprite = enable ? btnEnableSprite : btnDiableSprite;
                break;
            // Info changes only its interactability and keeps its own sprite. TRIPLE has no button
            // here and is ignored.
            case GameUtil.ButtonType.INFO:
                infoBtn.interactable = enable;
                break;
            case GameUtil.ButtonType.TRIPLE:
                break;
        }
    }

    void OnClearBtnClick()
    {
        SendClearRequest();
    }

    void OnDoubleBtnClick()
    {
        SendDoubleRequest(OnError);

    }

    void OnRepeatBtnClick()
    {
        SendRebetRequest(OnError);
    }

    void OnRemoveBtnClick()
    {
        // Enters remove mode and hides the chip highlight, so no chip appears selected.
        removeMode = true;
        EnableGameButtons(GameUtil.ButtonType.REMOVE, false);
        betChipsController.chipHighlight.gameObject.SetActive(false);
    }

    void OnEvenBtnClick()
    {
        // Even and odd both go through SendBetArrayRequest, which uses only bType and onError from
        // these arguments.
        SendBetArrayRequest(1, true, 1, GameUtil.ButtonType.EVEN, OnError);
    }

    void OnOddBtnClick()
    {
        SendBetArrayRequest(1, true, 1, GameUtil.ButtonType.ODD, OnError);
    }

    void OnInfoBtnClick()
    {
        infoPanel.EnablePanel(true);
    }

    void OnExitBtnClick()
    {
        UIManager.Instance.CloseGame();
    }

    void UpdateInPlayChips(int data)
    {
        inplayTxt.text = data.ToString();
    }

    void UpdateWinChips(int data)
    {
        winTxt.text = data.ToString();
    }
    void EnableWinLabel(bool enable)
    {
        winTxt.enabled = enable;
    }
    void UpdateBalance(int data)
    {
        // Unity's implicit null check skips a label that is missing or destroyed.
        if (balanceTxt)
        {
            balanceTxt.text = data.ToString();
        }
    }
    public void UpdateRoomID(string roomid)
    {
        // Inserts "SW" at the midpoint, with the first half rounded down: "1234" becomes "12SW34",
        // "abc" becomes "aSWbc", and the single character "7" becomes "7SW".
        if (roomid.Length >= 2)
        {
            int middle = roomid.Length / 2;
            string begining = roomid.Substring(0, middle);
            string end = roomid.Substring(middle, roomid.Length - middle);
            roomid = begining + "SW" + end;
        }
        else
        {
            roomid = roomid + "SW";
        }
        roomIDTxt.text = roomid;
    }
    public void UpdateStatusMsg(string msg)
    {
        // An empty message is ignored, so passing "" leaves the previous text and panel unchanged.
        if (msg != "")
        {
            statusMsgTxt.text = msg;
            ShowInstructionPanel();
        }
    }

    void ShowInstructionPanel()
    {
        instructionPanel.SetActive(true);
        // Each call schedules its own hide by method name. A second message shown within three
        // seconds is therefore hidden when the first call's timer fires.
        Invoke("HideInstructionPanel", 3f);
    }

    void HideInstructionPanel()
    {
        instructionPanel.SetActive(false);
    }
    /// <summary>
    /// Started by UpdateLuckyResponse. Polls once per frame until the countdown reaches zero, so
    /// the result waits for the round's time to run out. Then it fills or blanks the win label,
    /// records the winning seat name and starts the spin.
    /// </summary>
    IEnumerator WaitForGameOver(string lucky, int winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, int balance)
    {
        while (gameTime > 0)
        {
            yield return null;
        }
        if (hasWin)
        {
            UpdateWinChips(winAmount);
        }
        else
        {
            winTxt.text = "";
        }
        winNumer = lucky;
        StartLuckyDraw(lucky, winAmount, totalWin);
    }
    /// <summary>
    /// Stores the result for SHOWING_RESULT, enters SPINNING and then starts the wheel.
    /// SpinComplete moves the round on to SHOWING_RESULT.
    /// </summary>
    void StartLuckyDraw(string winNum, int winAmount, GameUtil.TotalWinAmount totalW)
    {
        winTotal = totalW;
        totalWinAmount = winAmount;
        ChangeState(GameUtil.GameState.SPINNING);
        wheelController.StartSpin(winNum, bonusSpin, bonusValue);
    }

    internal void SpinComplete()
    {
        ChangeState(GameUtil.GameState.SHOWING_RESULT);
    }

    public void PlayMusic(GameUtil.Music music)
    {
        // Sounds are muted during INITIATED, which covers the setup calls and any click made
        // before the init reply arrives.
        if (gameState != GameUtil.GameState.INITIATED)
            audioManager.PlayMusic(music);
    }

    public void UpdateAdjustPointResponse(int data)
    {
        // A deduction larger than the free balance but covered by chips in play clears the stakes
        // first to refund them, then deducts; only during COUNTDOWN can they be cleared. Otherwise
        // the balance is left alone, though the message still reports the deduction.
        if(balance>=data){
            balance = balance - data;
        }
        else if(balance<data && (balance+ inPlay) >=data && gameState == GameUtil.GameState.COUNTDOWN)
        {
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
            SendClearRequest();
            balance = balance - data;
        }
        UpdateBalance(balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
    }

    public void UpdateTransferPointResponse(int data)
    {
        // Adds the amount in any state, with no check.
        balance = balance + data;
        UpdateBalance(balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been added to your balance.");
    }

    /// <summary>
    /// Init reply. The balance parameter hides the property, so UpdateBalance shows the server's
    /// value while the stored GameController balance is not changed here. With 5 or fewer seconds
    /// left the client joins straight into STOP_BETTING, otherwise into COUNTDOWN. The countdown
    /// starts only after that state change, because its loop checks the state before the first
    /// tick.
    /// </summary>
    public void UpdateInitResponse(int balance, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted)
    {
        singleBetLimit = singleBetL;
        gameTime = gTime;
        int count = 0;
        spinHistoryDict.Clear();
        foreach (GameUtil.SpinHistory h in spinHistory)
        {
            string luckyNum = h.luckyNo;
            spinHistoryDict.Add(count, h);
            // The first history entry sets where the wheel rests before the next spin.
            if (count == 0)
            {
                wheelController.SetWinPos(luckyNum);
            }
            count++;
        }
        scoreCard.ShowSpinHistory(spinHistoryDict);
        if (gameTime <= 5)
        {
            ChangeState(GameUtil.GameState.STOP_BETTING);
        }
        else
        {
            ChangeState(GameUtil.GameState.COUNTDOWN);
        }
        UpdateBalance(balance);
        UpdateRoomID(roomID);
        UpdateTimer(gameTime, GameUtil.TimeFormat.MIN_SEC);
        UpdateInPlayChips(inplay);
        bonusSpin = powerSpinM;
        // With bonus mode off the multiplier is forced to 1; otherwise the server's value is used.
        bonusValue = bonusSpin ? powerSpinV : 1;

        UpdateBalance(balance);
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    /// <summary>
    /// Reconnect reply. It works like the init reply, except that any running countdown is stopped
    /// first so only one coroutine decrements gameTime.
    /// </summary>
    public void UpdateReconnectResponse(int balance, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted)
    {
        singleBetLimit = singleBetL;
        gameTime = gTime;
        int count = 0;
        spinHistoryDict.Clear();
        foreach (GameUtil.SpinHistory h in spinHistory)
        {
            string luckyNum = h.luckyNo;
            spinHistoryDict.Add(count, h);
            if (count == 0)
            {
                wheelController.SetWinPos(luckyNum);
            }
            count++;
        }
        scoreCard.ShowSpinHistory(spinHistoryDict);
        if (gameTime <= 5)
        {
            ChangeState(GameUtil.GameState.STOP_BETTING);
        }
        else
        {
            ChangeState(GameUtil.GameState.COUNTDOWN);
        }
        UpdateBalance(balance);
        UpdateRoomID(roomID);
        UpdateTimer(gameTime, GameUtil.TimeFormat.MIN_SEC);
        UpdateInPlayChips(inplay);
        bonusSpin = powerSpinM;
        bonusValue = bonusSpin ? powerSpinV : 1;

        UpdateBalance(balance);
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {
        bonusSpin = powerSpinM;
        bonusValue = powerSpinV;
        UpdateSpinHistory(spinHistory);
        // Only one waiter runs at a time; a repeated lucky reply replaces the previous waiter with
        // its new data.
        if (waitForGame != null)
        {
            StopCoroutine(waitForGame);
        }
        waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue, hasWin, bal);
        StartCoroutine(waitForGame);
    }

    public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
    {
    }

    public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
    {
    }

    /// <summary>
    /// Shows the server's balance and in-play total, then ClearGame wipes history, stakes and the
    /// chip selection.
    /// </summary>
    public void UpdateClearResponse(int bal, int betInplay)
    {
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
        ClearGame();
    }

    public void UpdateStopResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateBonusResponse(bool powerMode, int powerValue)
    {
        bonusSpin = powerMode;
        bonusValue = powerValue;
    }

    public void UpdateResetResponse(string roomID, int gTime)
    {
        // Round reset from the server. It saves the finished round's stakes for repeat, zeroes
        // inPlay, and restarts the countdown with the new time.
        wheelController.ShowBonusOnReset();
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        countdownTimerCo = StartCountdown();

        UpdateBalance(balance);
        // inPlay is zeroed before the COUNTDOWN change, so the SendClearRequest run by that state
        // refunds none of the finished round's stakes to balance.
        inPlay = 0;
        //store the last bets placed in a variable
        if (seatBetDict.Count > 0)
        {
            EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
            // The old snapshot is replaced only when there were bets; a round with no bets keeps
            // the earlier snapshot for repeat.
            previousBetDict.Clear();
            foreach (KeyValuePair<string, int> pair in seatBetDict)
            {
                previousBetDict.Add(pair.Key, pair.Value);
            }
        }
        ResetBetButtons();
        UpdateRoomID(roomID);
        gameTime = gTime;
        UpdateTimer(gameTime, GameUtil.TimeFormat.MIN_SEC);
        GameController.Instance.lagProcessed = false;
        ChangeState(GameUtil.GameState.COUNTDOWN);
        seatBetDict.Clear();
        UpdateInPlayChips(inPlay);
        StopCoroutine(countdownTimerCo);
        // Started after the state change because StartCountdown checks the state at once and would
        // end immediately in any state other than COUNTDOWN or STOP_BETTING.
        StartCoroutine(countdownTimerCo);
    }

    public void UpdateHistoryResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateBetSavedResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateClaimTicketResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateAutoClaimResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateClaimTodayTicketResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateDeleteResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
    {
        if (seatsChipsArr != null && seatsChipsArr.Count > 0)
        {
            // Each entry replaces the seat's stake with the server's value. Remove followed by Add
            // avoids a duplicate-key exception.
            foreach (SFSObject obj in seatsChipsArr)
            {
                string seat = obj.GetText("seat");
                int rebet = obj.GetInt("bet");
                UpdateChipsOnSeat(seat, rebet);
                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, rebet);
            }
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
    {
    }

    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
    {

        if (bets != null && bets.Count > 0)
        {
            foreach (SFSObject obj in bets)
            {
                int chips = obj.GetInt("bet");
                string seat = obj.GetText("seat");
                UpdateChipsOnSeat(seat, chips);
                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chips);
            }
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
        if (undobets != null && undobets.Count > 0)
        {
            foreach (SFSObject obj in undobets)
            {
                int chips = obj.GetInt("bet");
                string seat = obj.GetText("seat");
                UpdateChipsOnSeat(seat, chips);
                seatBetDict.Remove(seat);
                // A seat left at zero is dropped from the book rather than stored as 0.
                if (chips > 0)
                {
                    seatBetDict.Add(seat, chips);
                }
            }
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
        if (seatBetDict.Count <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
    {
        if (randomBets != null && randomBets.Count > 0)
        {
            foreach (SFSObject obj in randomBets)
            {
                int chips = obj.GetInt("bet");
                string seat = obj.GetText("seat");
                UpdateChipsOnSeat(seat, chips);
                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chips);
            }
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    public void UpdatePaySlipResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateBetResponse(int bal, int betInplay)
    {
        // If the server holds nothing in play, the local board is cleared too. SendClearRequest
        // acts only during COUNTDOWN.
        if (betInplay <= 0)
        {
            SendClearRequest();
        }
    }

    public void UpdateBetNotSavedResponse()
    {
    }

    public void UpdateStopBettingResponse()
    {
        // Locks the board first, then sends the whole local stake book to the server.
        ChangeState(GameUtil.GameState.STOP_BETTING);
        SendAllBetRequest();
    }

    public IEnumerator StartCountdown()
    {
        // Loops while time remains and the round is in COUNTDOWN or STOP_BETTING. Each pass waits
        // one second, then subtracts one. At zero it sets STOP_COUNTDOWN, which has no setup in
        // ChangeState and ends the loop. The move from COUNTDOWN to STOP_BETTING comes from the
        // server's stop-betting reply.
        while ((gameTime > 0) && ((gameState == GameUtil.GameState.COUNTDOWN) || (gameState == GameUtil.GameState.STOP_BETTING)))
        {

            yield return new WaitForSeconds(1f);
            UpdateGameTimer(1, false);
            if (gameTime <= 0)
            {
                ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
            }
        }
    }
    

    public void UpdateGameTimer(int seconds, bool hide)
    {
        lock (lock_)
        {
            // Clamped so a large step leaves 0 instead of a negative time. With hide set, the
            // label is not redrawn.
            gameTime = gameTime - seconds;
            if (gameTime < 0)
            {
                gameTime = 0f;
            }
            if (!hide)
            {
                UpdateTimer(gameTime, GameUtil.TimeFormat.MIN_SEC);
            }
        }
    }

    void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
    {
        switch (timeFormat)
        {

            case GameUtil.TimeFormat.SEC:
                {
                    timerTxt.text = secs.ToString("00");
                } break;
            case GameUtil.TimeFormat.MIN_SEC:
                {
                    // For 75 seconds: minutes = 1 and seconds = 15, shown as "01:15".
                    float minutes = Mathf.Floor(secs / 60);
                    float seconds = secs - (minutes * 60);
                    timerTxt.text = minutes.ToString("00") + ":" + seconds.ToString("00");
                } break;
        }

        // Colour bands: over 15 seconds is normal, over 5 up to 15 is last chance, and 5 or less
        // is no bet.
        if (secs <= 15f && secs > 5f)
        {
            timerTxt.color = lastChanceTimeColor;
        }
        else if (secs <= 5f)
        {
            timerTxt.color = noBetTimeColor;
        }
        else if (secs > 15f)
        {
            timerTxt.color = normalTimeColor;
        }
        // The fill grows as time runs out on a 90-second scale: 90 seconds gives 0, 45 gives 0.5
        // and 0 gives 1.
        timerBG.fillAmount = 1f - (secs / 90f);
    }

    public void SendAllBetRequest()
    {
        // Each seat becomes a {seat, bet} object in the "bets" array, sent as the "bet" extension
        // request.
        ISFSArray arr = new SFSArray();
        foreach (KeyValuePair<string, int> pair in seatBetDict)
        {
            ISFSObject data = new SFSObject();
            data.PutText("seat", pair.Key);
            data.PutInt("bet", pair.Value);
            arr.AddSFSObject(data);
        }
        ISFSObject obj = new SFSObject();
        obj.PutSFSArray("bets", arr);
        obj.PutUtfString("cmd", "bet");
        SFSConnect.Instance.SendExtensionRequest("bet", obj);
    }

    void UpdateChipsOnSeat(string seatNo, int chip)
    {
        EnableWinLabel(false);
        // Scene-wide lookup by name. If no active object has that name, Find returns null and
        // GetComponent throws.
        GameObject seat = GameObject.Find(seatNo);
        if (seat.GetComponent<Button_STW>())
        {
            seat.GetComponent<Button_STW>().ValueUpdates(chip, false);
        }
    }
    /// <summary>
    /// Adds the selected chip to a seat during COUNTDOWN. Validation runs before any change, so a
    /// rejected bet leaves balance, inPlay and the book untouched and goes to onError.
    /// </summary>
    public void SendBetRequest(string seat, Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                int currentBet = betChipsController.curSelectedChip;
                ValidateSingleBet(currentBet, seat);

                inPlay += currentBet;
                balance -= currentBet;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                int currentValue = 0;
                if (seatBetDict.ContainsKey(seat))
                {
                    currentValue = seatBetDict[seat];
                }
                currentValue = currentValue + currentBet;
                seatBetDict[seat] = currentValue;
                UpdateChipsOnSeat(seat, currentValue);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }
    /// <summary>
    /// Sets a seat to exactly currentBet during COUNTDOWN. Any old stake is refunded to balance and
    /// taken out of inPlay before the new amount is charged, so the totals move by the difference.
    /// </summary>
    public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                ValidateSingleBet(currentBet, seat);

                if (seatBetDict.ContainsKey(seat))
                {
                    inPlay -= seatBetDict[seat];
                    balance += seatBetDict[seat];
                }
                inPlay += currentBet;
                balance -= currentBet;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                seatBetDict[seat] = currentBet;
                UpdateChipsOnSeat(seat, currentBet);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
    {
        if ((gameState == GameUtil.GameState.COUNTDOWN))
        {
            // Old random seats are wiped and their stakes refunded only when a new array is supplied.
            if (betArray.Count > 0)
            {
                foreach (string seat in prevBetSeatList)
                {
                    seatBetDict.Remove(seat);
                    UpdateChipsOnSeat(seat, 0);
                }
                balance = balance + prevRandBets;
                inPlay = inPlay - prevRandBets;
            }
            SFSObject obj = new SFSObject();
            obj.PutSFSArray("bets", betArray);
            obj.PutInt("section", section);
            obj.PutInt("tab_index", tripleBetTabIndex);
            obj.PutUtfString("cmd", "randomBet");

            // Only accepted entries are charged back. Entries over the single limit are skipped and
            // reported afterwards.
            int totBetSum = 0;
            bool betExceeds = false;

            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject data in betArray)
                {
                    bool MaxBetExceed = false;
                    int chips = data.GetInt("bet");
                    string seat = data.GetText("seat");

                    // Only single-character seats are capped. An over-limit entry is left off the
                    // board and out of the charged total.
                    int seatLength = seat.Length;
                    if (seatLength == 1 && chips > singleBetLimit)
                    {
                        MaxBetExceed = true;
                    }

                    if (!MaxBetExceed)
                    {
                        seatBetDict[seat] = chips;
                        UpdateChipsOnSeat(seat, chips);
                        totBetSum += chips;
                    }
                    else
                    {
                        betExceeds = MaxBetExceed;
                    }
                }
            }
            balance -= totBetSum;
            inPlay += totBetSum;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (betExceeds)
            {
                UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
            }
        }
    }

    /// <summary>
    /// ValidateDoubleBet throws when not even the first seat can be covered, and onError then
    /// reports it.
    /// </summary>
    public void SendDoubleRequest(Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {

                ValidateDoubleBet();
                int chipsRequired = 0;
                List<string> newSeatList = new List<string>();

                // Seats qualify in the book's enumeration order while the running total of current
                // stakes stays within balance. With stakes 10, 20 and 50 and a balance of 40, the
                // totals 10 and 30 qualify and 80 does not. Two seats double, 30 is charged, and
                // the not-enough message follows because 80 exceeds 40.
                foreach (KeyValuePair<string, int> pair in seatBetDict)
                {
                    chipsRequired = chipsRequired + pair.Value;
                    if (chipsRequired <= balance)
                    {
                        newSeatList.Add(pair.Key);
                    }
                }
                Debug.Log("chipsRequired after: " + chipsRequired);
                int totBetSum = 0;
                bool betExceeds = false;
                foreach (string seat in newSeatList)
                {
                    bool MaxBetExceed = false;

                    int currentVal = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        currentVal = seatBetDict[seat];
                    }
                    int doubleBetValue = currentVal * 2;
                    int seatLength = seat.Length;
                    if (seatLength == 1 && doubleBetValue > singleBetLimit)
                    {
                        MaxBetExceed = true;
                    }


                    // Doubling charges the seat's current stake once more, so totBetSum adds
                    // currentVal, not the doubled value.
                    if (!MaxBetExceed)
                    {
                        UpdateChipsOnSeat(seat, doubleBetValue);
                        seatBetDict[seat] = doubleBetValue;
                        totBetSum += currentVal;
                    }
                    else
                    {
                        betExceeds = MaxBetExceed;
                    }
                }

                Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                // Compared against the balance before this action's deduction.
                if (chipsRequired > balance)
                {
                    UpdateStatusMsg(Constants_STW.NOT_ENOUGH_POINTS);
                }
                if (betExceeds)
                {
                    UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
                }
                balance -= totBetSum;
                inPlay = inPlay + totBetSum;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }

    }

    public void SendRebetRequest(Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                ValidateRebet();
                int chipsInPlay = 0;
                int chipsReq = 0;
                List<string> keyText = new List<string>();
                // Keys are copied to a list first, so the dictionary is not changed while it is
                // being enumerated.
                foreach (KeyValuePair<string, int> pair in seatBetDict)
                {
                    chipsInPlay = chipsInPlay + pair.Value;
                    keyText.Add(pair.Key);
                }
                foreach (string seat in keyText)
                {
                    seatBetDict[seat] = 0;
                    UpdateChipsOnSeat(seat, 0);
                }
                // All current stakes are refunded and the book emptied, then previousBetDict is
                // replayed and charged. ValidateRebet has already checked that the replay fits in
                // balance plus this refund.
                balance += chipsInPlay;
                inPlay -= chipsInPlay;
                seatBetDict.Clear();
                foreach (KeyValuePair<string, int> pair in previousBetDict)
                {
                    int chip = pair.Value;
                    string seat = pair.Key;
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict[seat] = chip;
                    chipsReq += chip;
                }
                balance -= chipsReq;
                inPlay += chipsReq;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                // Repeat is then off until a round reset with bets or a clear with a saved
                // snapshot enables it again.
                EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    public void SendBetArrayRequest(int section, bool row, int tab, GameUtil.ButtonType bType, Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                int totChips = 0;
                int currentBet = betChipsController.curSelectedChip;
                string seatKey = null;
                // Validation runs before the loop, so a rejection changes nothing.
                ValidateOEBet(bType);
                // Walks seats 0 to 9 and stakes the selected chip on each odd or each even seat,
                // five in all, adding to any existing stake. Only the new chips are charged, so a
                // chip of 10 gives totChips = 50.
                for (int i = 0; i < 10; i++)
                {
                    seatKey = null;
                    if (bType == GameUtil.ButtonType.ODD)
                    {
                        if (i % 2 != 0)
                        {
                            seatKey = i.ToString();
                            currentBet = betChipsController.curSelectedChip;
                            if (seatBetDict.ContainsKey(seatKey))
                            {
                                currentBet += seatBetDict[seatKey];
                            }
                            UpdateChipsOnSeat(seatKey, currentBet);
                            seatBetDict[seatKey] = currentBet;
                            totChips = totChips + betChipsController.curSelectedChip;
                        }
                    }
                    else if (bType == GameUtil.ButtonType.EVEN)
                    {
                        if (i % 2 == 0)
                        {
                            seatKey = i.ToString();
                            currentBet = betChipsController.curSelectedChip;
                            if (seatBetDict.ContainsKey(seatKey))
                            {
                                currentBet += seatBetDict[seatKey];
                            }
                            UpdateChipsOnSeat(seatKey, currentBet);
                            seatBetDict[seatKey] = currentBet;
                            totChips += betChipsController.curSelectedChip;
                        }
                    }
                }
                balance -= totChips;
                inPlay += totChips;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// The new chip alone must fit in balance. For single-character seats, the seat total after the
    /// bet must not exceed singleBetLimit: with a limit of 100, 80 on seat "4" and a 25 chip, 105
    /// &gt; 100 throws MaxLimitReachedException.
    /// </summary>
    void ValidateSingleBet(int bet, string seat)
    {
        int chips = bet;
        if (chips > balance)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
        if (seatBetDict.ContainsKey(seat))
        {
            chips += seatBetDict[seat];
        }

        int seatLength = seat.Length;
        if (seatLength == 1 && chips > singleBetLimit)
        {
            throw new GameUtil.MaxLimitReachedException();
        }
    }

    /// <summary>
    /// Uses the same running-total walk as SendDoubleRequest and throws only when no seat fits,
    /// which includes an empty book.
    /// </summary>
    public void ValidateDoubleBet()
    {
        int chipsRequired = 0;
        List<string> newSeatList = new List<string>();

        foreach (KeyValuePair<string, int> pair in seatBetDict)
        {
            chipsRequired = chipsRequired + pair.Value;
            if (chipsRequired <= balance)
            {
                newSeatList.Add(pair.Key);
            }
        }
        if (newSeatList.Count <= 0)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }

    }

    /// <summary>
    /// Current stakes count toward what is available because rebet refunds them first. A balance of
    /// 20, 30 in play and a saved total of 45 pass, since 45 ≤ 50.
    /// </summary>
    public void ValidateRebet()
    {
        int chipsInPlay = 0;
        foreach (KeyValuePair<string, int> pair in seatBetDict)
        {
            chipsInPlay = chipsInPlay + pair.Value;
        }
        int chipsReq = 0;
        foreach (KeyValuePair<string, int> pair in previousBetDict)
        {
            chipsReq = chipsReq + pair.Value;
        }
        if (chipsReq > balance + chipsInPlay)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Needs five chips' worth of balance, one per seat of the chosen parity, then runs the
    /// single-seat checks on each of those seats. The first failure is logged and rethrown to the
    /// caller.
    /// </summary>
    void ValidateOEBet(GameUtil.ButtonType bType)
    {
        if ((betChipsController.curSelectedChip * 5) > balance)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }

        List<string> seatList = new List<string>();
        seatList.Clear();
        for (int i = 0; i < 10; i++)
        {
            string seatKey = null;
            if (bType == GameUtil.ButtonType.ODD && i % 2 != 0)
            {
                seatKey = i.ToString();
                seatList.Add(seatKey);
            }
            else if (bType == GameUtil.ButtonType.EVEN && i % 2 == 0)
            {
                seatKey = i.ToString();
                seatList.Add(seatKey);
            }
        }

        foreach (string seat in seatList)
        {
            int currentBet = betChipsController.curSelectedChip;
            try
            {
                ValidateSingleBet(currentBet, seat);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                throw;
            }

        }
    }

    /// <summary>
    /// Acts only during COUNTDOWN: refunds every chip in play and empties the book and the seat
    /// displays. When a snapshot exists, repeat is enabled and shown in place of double; otherwise
    /// double is shown.
    /// </summary>
    public void SendClearRequest()
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            balance += inPlay;
            inPlay = 0;
            UpdateInPlayChips(inPlay);
            UpdateBalance(balance);
            seatBetDict.Clear();
            foreach (Button_STW betButton in betButtons)
            {
                betButton.Clear();
            }
            EnableGameButtons(GameUtil.ButtonType.EVEN, true);
            EnableGameButtons(GameUtil.ButtonType.ODD, true);
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            EnableGameButtons(GameUtil.ButtonType.REPEAT, previousBetDict.Count > 0 ? true : false);
            SwitchDoubleBtn(previousBetDict.Count > 0 ? false : true);
        }
    }

    /// <summary>
    /// Refunds lastBet without a state check. When lastBet is positive the seat must already be in
    /// seatBetDict, since reading a missing key throws KeyNotFoundException.
    /// </summary>
    public void SendClearSingleBetRequest(int lastBet, string seat)
    {
        balance += lastBet;
        inPlay -= lastBet;
        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);
        if (lastBet > 0)
        {
            int lastChip = seatBetDict[seat];
            lastChip -= lastBet;
            seatBetDict[seat] = lastChip;
            OnUndo(seat, lastChip);
        }
    }

    void OnUndo(string seat, int netChips)
    {
        GameObject seatObj = GameObject.Find(seat);
        if (seatObj.GetComponent<Button_STW>())
        {
            seatObj.GetComponent<Button_STW>().OnUndo(netChips);
        }
    }

    /// <summary>
    /// Subtracts each undone amount from its seat and refunds the sum. Every seat in betArray must
    /// already be in seatBetDict, and seats that reach zero stay in the book with 0.
    /// </summary>
    public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
    {
        int netChipsForThisSeat;
        int chips = 0;
        if (betArray != null && betArray.Count > 0)
        {
            foreach (KeyValuePair<string, int> pair in betArray)
            {
                int undoneChips = pair.Value;
                string seat = pair.Key;
                chips += undoneChips;
                netChipsForThisSeat = seatBetDict[seat];
                netChipsForThisSeat = netChipsForThisSeat - undoneChips;
                seatBetDict[seat] = netChipsForThisSeat;
                OnUndo(seat, netChipsForThisSeat);
            }
        }
        balance += chips;
        inPlay -= chips;
        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);
        if (seatBetDict.Count <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }
    }

    /// <summary>
    /// Rebuilds history keyed by list position without redrawing the score card; SHOWING_RESULT
    /// draws it later.
    /// </summary>
    void UpdateSpinHistory(List<GameUtil.SpinHistory> spinHistory)
    {
        spinHistoryDict.Clear();
        int count = 0;
        foreach (GameUtil.SpinHistory h in spinHistory)
        {
            spinHistoryDict.Add(count, h);
            count++;
        }
    }

    public void StopGame()
    {
        // Sets the state directly and skips ChangeState's setup. StartCountdown's loop ends at its
        // next check.
        gameState = GameUtil.GameState.STOP_COUNTDOWN;
    }

    public void ClearGame()
    {
        ClearSpinHistory();
        seatBetDict.Clear();
        ResetBetButtons();
        betChipsController.ResetChips();
        betChipsController.SelectChip(0);
    }

    public void ClearSpinHistory()
    {
        scoreCard.Reset();
        spinHistoryDict.Clear();
    }

    /// <summary>
    /// Clears every button's display and sums the stakes recorded for their seats; with nothing
    /// staked, clear and double are disabled. The book itself is not changed.
    /// </summary>
    public void ResetBetButtons()
    {
        int amount = 0;
        foreach (Button_STW betButton in betButtons)
        {
            betButton.Clear();
            if (seatBetDict.ContainsKey(betButton.seat))
            {
                amount = amount + seatBetDict[betButton.seat];
            }
        }
        if (amount <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }
        EnableGameButtons(GameUtil.ButtonType.INFO, true);
    }

    [Space]
    internal static List<Button_STW> betButtons = new List<Button_STW>();
}
