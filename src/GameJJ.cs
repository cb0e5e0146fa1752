/*
 * Runs the client side of a timed wheel betting round in Unity. ChangeState moves the screen
 * between INITIATED, COUNTDOWN, STOP_BETTING, SPINNING and SHOWING_RESULT, resetting panels,
 * buttons and messages on each entry. Server responses set the timer, bet limits and spin history
 * and start the countdown coroutine. A lucky-number response waits until that timer reaches zero,
 * then spins the wheel, and SpinComplete shows the result. During COUNTDOWN, bets are kept locally
 * in seatBetDict, keyed by scene object name, with most bet methods taking chips from balance and
 * adding them to inPlay. The dictionary is sent to the server when betting stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Aptitude;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The audioManager property below calls GetComponent on every access, so the AudioManager_JJ this
/// attribute requires must stay on the same GameObject.
/// </summary>
[RequireComponent(typeof(AudioManager_JJ))]
public class GameJJ : MonoBehaviour , GameUtil.GameCentre
{
    /// <summary>
    /// Current phase. It is set by ChangeState and StopGame. Every Send* bet method, and
    /// SendClearRequest, does nothing unless this is COUNTDOWN, and PlayMusic stays silent while it
    /// is INITIATED.
    /// </summary>
    private GameUtil.GameState gameState;

    [Header("Wheel Components")]
    public GameObject wheelPanel;
    public WheelController_JJ wheelController;

    [Header("Button Components")]
    public Button_JJ[] betButton;
    public Transform[] wheelBetButton;

    /// <summary>
    /// rowButton[i] is linked to wheelRowButton[i] by index in InitSingleButtons. The same index
    /// pairing applies to columnButton and wheelColumnButton.
    /// </summary>
    public GroupBtn_JJ[] rowButton;
    public Transform[] wheelRowButton;
    [Space]
    public GroupBtn_JJ[] columnButton;
    public Transform[] wheelColumnButton;

    [Space]
    public GameObject chipVPrefab;
    [Space]
    public Transform betBtnContainer;
    [Space]
    public Sprite normalSprite;
    public Sprite betSprite;
    public Sprite   winSprite;
    public Sprite    betGlowSprite;

    [Space]
    [Header("Buttons")]
    public Button clearBtn;
    public Button repeatBtn;
    public Button doubleBtn;
    public Button infoBtn;
    public Button removeBtn;
    [Space]
    [Header("Bet Chips")]
    public BetChipController_JJ betChipsController;
    [Space]
    [Header("Timer Components")]
    [Range(0, 180)]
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
    public Image timerBg;
    [Space]
    public Text inplayTxt;
    public Text inplayWTxt;
    [Space]
    public Text winLabelTxt;
    public Text winTxt;
    public Text winWTxt;
    [Space]
    public Text balanceTxt;
    public Text balanceWTxt;
    public Text roomIDTxt;

    [Space]
    [Header("StatusMsg")]
    public Text statusMsgTxt;
    [Space]
    public ScoreCard_JJ scoreCard;
    [Space]
    public GameObject buttonBlocker;

    [Space]
    [Header("Info Components")]
    public Transform infoLayer;
    public Windialog_JJ winDialog;
    public InfoPanel_JJ infoPanel;

   [Space]
    readonly object lock_ = new object();

    /// <summary>
    /// Keyed by position in the server's history list, starting at 0. On init and reconnect, the
    /// entry at index 0 positions the wheel.
    /// </summary>
    Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();
    /// <summary>
    /// Seat name to total chips staked on that seat this round. Each key is also passed to
    /// GameObject.Find, so it must match a scene object's name. Undo paths can leave a seat here
    /// with value 0.
    /// </summary>
    public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
    /// <summary>
    /// Copy of the last round's seatBetDict, taken in UpdateResetResponse. It is read by
    /// ValidateRebet and SendRebetRequest.
    /// </summary>
    public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
    /// <summary>
    /// Group button name to chip amount. SendAllBetRequest turns each entry into one group bet that
    /// lists the seats connected to that button.
    /// </summary>
    public Dictionary<string, int> groupBetDict = new Dictionary<string, int>();
    public Dictionary<string, int> previousGroupBet = new Dictionary<string, int>();
    /// <summary>
    /// Chips staked locally this round, moved opposite to balance by the bet, undo and clear
    /// methods. SendClearRequest and UpdateResetResponse reset it to 0.
    /// </summary>
    private int inPlay;
    /// <summary>
    /// Set true by the Remove button. It goes back to false on entering INITIATED, COUNTDOWN or
    /// STOP_BETTING.
    /// </summary>
    public bool removeMode;
    /// <summary>
    /// Stored on GameController.Instance rather than on this component.
    /// </summary>
    public bool playerBonus { get { return GameController.Instance.playerBonus; } set { GameController.Instance.playerBonus = value; } }

    /// <summary>
    /// These two values are passed to wheelController.StartSpin. Init and reconnect set bonusValue
    /// to 1 when bonusSpin is off. The lucky and bonus responses store the server value as given.
    /// </summary>
    public bool bonusSpin;
    public int bonusValue;
    /// <summary>
    /// winTotal, totalWinAmount and winNumer are stored before the spin starts and are read when
    /// SHOWING_RESULT is entered after the spin completes.
    /// </summary>
    GameUtil.TotalWinAmount winTotal;
    int totalWinAmount;
    string winNumer;
    /// <summary>
    /// Per-seat caps chosen by seat name length: 1 character uses singleBetLimit, 2 uses
    /// doubleBetLimit and 3 uses tripleBetLimit. Random and double bets check these, while
    /// ValidateSingleBet uses a fixed 10000 instead.
    /// </summary>
    int singleBetLimit, doubleBetLimit, tripleBetLimit;

    [Space]
    internal static List<Button_JJ> betButtons= new List<Button_JJ>();
    public static List<GroupBtn_JJ> grpBetButtons = new List<GroupBtn_JJ>();
    public AudioManager_JJ audioManager
    {
        get
        {
            return GetComponent<AudioManager_JJ>();
        }
    }

    /// <summary>
    /// The getter truncates, so 4.7 seconds reads as 4.
    /// </summary>
    public int gameTimeR
    {
        get { return (int)gameTime; }
        set { gameTime = value; }
    }

    public string gameNameR
    {
        get
        {
            return gameName;
        }
    }

    /// <summary>
    /// Reads and writes GameController.Instance.playerBalance, so each `balance -= x` here changes
    /// the shared value. The on-screen text changes only when UpdateBalance is called.
    /// </summary>
    public int balance
    {
        get
        {
            return GameController.Instance.playerBalance;
        }
        set
        {
            GameController.Instance.playerBalance = value;
        }
    }

    /// <summary>
    /// Handles to running coroutines, kept so a newer server response can stop the previous one
    /// before starting another.
    /// </summary>
    IEnumerator waitForGame;
    IEnumerator countdownTimerCo;
    /// <summary>
    /// Central state switch. The new state is stored before the switch, so methods called inside
    /// see it. For example, SendClearRequest in the COUNTDOWN case only acts because gameState
    /// already equals COUNTDOWN.
    /// </summary>
    void ChangeState(GameUtil.GameState newState)
    {
        gameState = newState;
        switch (newState)
        {

            case GameUtil.GameState.INITIATED:
                audioManager.StopWheelSpin();
                infoPanel.EnablePanel(false);
                OpenWheelPanel(false);
                removeMode = false;
                betButtons.Clear();
                grpBetButtons.Clear();
                // Sounds inside these handlers play at click time, when the state has moved past
                // INITIATED, so PlayMusic does not mute them.
                clearBtn.onClick.AddListener(() => {
                    OnClearBtnClick();
                    PlayMusic(GameUtil.Music.UNDO);
                });
                doubleBtn.onClick.AddListener(() =>
                {
                    OnDoubleBtnClick();
                    PlayMusic(GameUtil.Music.BUTTON);
                });

                repeatBtn.onClick.AddListener(() =>
                {
                    OnRepeatBtnClick();
                    PlayMusic((GameUtil.Music.BUTTON));
                });
                infoBtn.onClick.AddListener(() =>
                {
                    OnInfoBtnClick();
                    PlayMusic(GameUtil.Music.BUTTON);
                });

                removeBtn.onClick.AddListener(() =>
                {
                    OnRemoveBtnClick();
                    PlayMusic(GameUtil.Music.BUTTON);
                });
                
                EnableGameButtons(GameUtil.ButtonType.INFO, false);
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                EnableGameButtons(GameUtil.ButtonType.REMOVE, false);
                // These steps put the wheel, scorecard, chip selector, in-play and win displays
                // and the balance text back to their starting values, with the blocker covering
                // the table until betting opens.
                wheelController.Reset();
                InitButtonPanels();
                EnableBlocker(true);
                scoreCard.Reset();
                betChipsController.ResetChips();
                // Selects the first chip in the chip controller.
                betChipsController.SelectChip(0);
                UpdateInPlayChips(0);
                UpdateWinChips(0);
                EnableWinLabel(false);
                winDialog.DisablePanel();
                UpdateBalance(balance);
                UpdateStatusMsg("");

                break;
            case GameUtil.GameState.COUNTDOWN:
                PlayMusic(GameUtil.Music.PLACE_BETS);
                OpenWheelPanel(false);
                // Refunds any chips still in play to balance and empties seatBetDict before the
                // new betting window opens.
                SendClearRequest();

                infoPanel.EnablePanel(false);
                ResetBetButtons();
                removeMode = false;
                EnableBlocker(false);
                EnableGameButtons(GameUtil.ButtonType.INFO, true);
                UpdateStatusMsg(Constants_JJ.PLACE_YOUR_CHIPS);
                
                break;

            case GameUtil.GameState.STOP_BETTING:
                PlayMusic(GameUtil.Music.NO_MORE_BET);
                infoPanel.EnablePanel(false);
                EnableBlocker(true);
                // Passes true to ClearPlay on every seat and group button once betting closes.
                DisablePlay(true);
                removeMode = false;
                // Puts the win labels back to black before the spin.
                SwitchSpritePlayWin(false);
                EnableGameButtons(GameUtil.ButtonType.INFO,false);
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                UpdateStatusMsg(Constants_JJ.NO_MORE_PLAY);
                break;

            case GameUtil.GameState.SPINNING:

               // Slides the wheel panel in, starts the spin sound and clears the previous
               // highlight. StartLuckyDraw then starts the spin itself.
               OpenWheelPanel(true);
               audioManager.StartWheelSpin();
               wheelController.highlight.ResetResult();
                break;

            case GameUtil.GameState.SHOWING_RESULT:
                EnableWinLabel(true);
                scoreCard.ShowSpinHistory(spinHistoryDict);
                // The winning button is looked up by the lucky number plus "W"; for example, lucky
                // number "7" finds the object named "7W". Its second child must carry an Image and
                // a BtnSpriteChange_JJ.
                GameObject winButton = GameObject.Find(winNumer + "W");
                winButton.transform.GetChild(1).GetComponent<Image>().sprite = winSprite;
                winButton.transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().PlayAnimation();
                // With no win, the status line keeps the no-more-play message set when betting
                // stopped.
                if (totalWinAmount > 0)
                {
                    UpdateStatusMsg(Constants_JJ.YOU_WIN);
                    SwitchSpritePlayWin(true);
                    PlayMusic(GameUtil.Music.WIN);
                    winDialog.SetWinData(totalWinAmount, winTotal);
                }
                EnableGameButtons(GameUtil.ButtonType.INFO, true);
                break;
            // Only records the state; no UI changes.
            case GameUtil.GameState.WAITING_TO_END_TIME:

                break;
        }
    }

    /// <summary>
    /// Activating the blocker stops input reaching the table buttons underneath it.
    /// </summary>
    void EnableBlocker(bool v)
    {
        buttonBlocker.SetActive(v);
    }

    /// <summary>
    /// Entry point. It records the game id and resets the whole screen through the INITIATED state.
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

    /// <summary>
    /// Creates the chip markers. Wheel buttons get a 60x60 marker, and table buttons get a 90x90
    /// marker whose Image starts hidden and whose second child reads "Play". Each table button also
    /// gets its marker in valueChipG and its wheel twin, matched by index.
    /// </summary>
    void InitSingleButtons()
    {

        for (int i = 0; i < wheelBetButton.Length; i++)
        {
            GameObject bet = Instantiate(chipVPrefab, wheelBetButton[i]);
            bet.transform.localPosition = new Vector3(0, -30, 0);
            bet.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60);
            bet.GetComponent<Image>().enabled = false;
            bet.transform.GetChild(1).GetComponent<Text>().text = "Play";
        }
        for (int i = 0; i < wheelRowButton.Length; i++)
        {
            GameObject bet = Instantiate(chipVPrefab, wheelRowButton[i]);
            bet.transform.localPosition = new Vector3(35, -12, 0);
            bet.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60);
            bet.GetComponent<Image>().enabled = false;
            bet.transform.GetChild(1).GetComponent<Text>().text = "Play";
        }
        for (int i = 0; i < wheelColumnButton.Length; i++)
        {
            GameObject bet = Instantiate(chipVPrefab, wheelColumnButton[i]);
            bet.transform.localPosition = new Vector3(35, -15, 0);
            bet.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60);
            bet.GetComponent<Image>().enabled = false;
            bet.transform.GetChild(1).GetComponent<Text>().text = "Play";
        }

        for (int i = 0; i < rowButton.Length; i++)
        {
            GameObject group = Instantiate(chipVPrefab, rowButton[i].transform);
            group.transform.localPosition = new Vector3(50, -20);
            group.GetComponent<RectTransform>().sizeDelta = new Vector2(90, 90);
            rowButton[i].valueChipG = group;
            Debug.Log(i);
            rowButton[i].GetComponent<GroupBtn_JJ>().wheelButton = wheelRowButton[i];
            group.GetComponent<Image>().enabled = false;
            group.transform.GetChild(0).GetComponent<Text>().text = "";
            group.transform.GetChild(1).GetComponent<Text>().text = "Play";
        }
        for (int i = 0; i < columnButton.Length; i++)
        {
            GameObject group = Instantiate(chipVPrefab, columnButton[i].transform);
            columnButton[i].valueChipG = group;
            group.transform.localPosition = new Vector3(44, -20);
            group.GetComponent<RectTransform>().sizeDelta = new Vector2(90, 90);
            columnButton[i].GetComponent<GroupBtn_JJ>().wheelButton = wheelColumnButton[i];
            group.GetComponent<Image>().enabled = false;
            group.transform.GetChild(0).GetComponent<Text>().text = "";
            group.transform.GetChild(1).GetComponent<Text>().text = "Play";
        }

        for (int i = 0; i < betButton.Length; i++)
        {
            GameObject bet = Instantiate(chipVPrefab, betButton[i].transform);
            bet.transform.localPosition = new Vector3(0, -55);
            bet.GetComponent<RectTransform>().sizeDelta = new Vector2(90, 90);
            bet.GetComponent<Image>().enabled = false;
            bet.transform.GetChild(0).GetComponent<Text>().text = "";
            bet.transform.GetChild(1).GetComponent<Text>().text = "Play";
            // InitButton runs before wheelButton and valueChipG are assigned on the seat button.
            betButton[i].GetComponent<Button_JJ>().InitButton();
            betButton[i].GetComponent<Button_JJ>().wheelButton = wheelBetButton[i];
            betButton[i].valueChipG = bet;
        }

    }

    /// <summary>
    /// Searches the whole scene for group buttons on each call and asks each to recompute its
    /// total.
    /// </summary>
    public void UpdateTotalBalanceGroup()
    {
        foreach(GroupBtn_JJ group in FindObjectsOfType<GroupBtn_JJ>())
        {
            group.UpdateTotalAmount();
        }
    }

    /// <summary>
    /// GameObject.Find returns null when no active object has this name.
    /// </summary>
    public GameObject GetSeatBySeatNo(string seatNo)
    {
        return GameObject.Find(seatNo);
    }

    /// <summary>
    /// Only MaxLimitReachedException gets the max-limit message. Every other exception passed in,
    /// whatever its type, is reported as not enough points.
    /// </summary>
    public void OnError(Exception e)
    {
        if (e is GameUtil.MaxLimitReachedException)
        {
            UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_JJ.MAX_LIMIT_REACHED);
        }
        else
        {
            UpdateStatusMsg(Constants_JJ.NOT_ENOUGH_POINTS);
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_JJ.NOT_ENOUGH_POINTS);
        }
    }

    /// <summary>
    /// Double and Repeat share one slot, and exactly one of them is visible after this call.
    /// </summary>
    public void SwitchDoubleBtn(bool enable)
    {
        if(enable)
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

    /// <summary>
    /// Changes only interactable; visibility is handled by SwitchDoubleBtn.
    /// </summary>
    public void EnableGameButtons(GameUtil.ButtonType buttonType, bool enable)
    {
        switch (buttonType)
        {
            case GameUtil.ButtonType.CLEAR:
                clearBtn.interactable = enable;
                break;
            case GameUtil.ButtonType.REPEAT:
                repeatBtn.interactable = enable;
                break;
            case GameUtil.ButtonType.DOUBLE:
                doubleBtn.interactable = enable;
                break;
            case GameUtil.ButtonType.INFO:
                infoBtn.interactable = enable;
                break;
            case GameUtil.ButtonType.REMOVE:
                removeBtn.interactable = enable;
                break;
        }
    }

    /// <summary>
    /// Tweens the panel's local x to 0 (open) or -3000 (closed) over one second. Earlier tweens are
    /// cancelled first so an unfinished move cannot fight the new one. The completion handler snaps
    /// the exact final position.
    /// </summary>
    void OpenWheelPanel(bool open)
    {
        LeanTween.cancel(wheelPanel);
        if (open)
        {
            EnableWinLabel(false);
            LeanTween.cancel(wheelPanel);
            LeanTween.moveLocalX(wheelPanel, 0, 1f).setOnComplete(() =>
            {
                LeanTween.cancel(wheelPanel);
                wheelPanel.transform.localPosition = new Vector3(0, 0, 0);
            });
            LeanTween.moveLocalX(wheelPanel, 0, 1f);
        }
        else
        {
            LeanTween.cancel(wheelPanel);
            LeanTween.moveLocalX(wheelPanel, -3000, 1f).setOnComplete(() =>
            {
                LeanTween.cancel(wheelPanel);
                wheelPanel.transform.localPosition = new Vector3(-3000, 0, 0);
            });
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

    void OnInfoBtnClick()
    {
        infoPanel.EnablePanel(true);
    }

    /// <summary>
    /// Enters remove mode and turns off the Remove button and the chip highlight until the mode is
    /// reset by a state change.
    /// </summary>
    void OnRemoveBtnClick()
    {
        removeMode = true;
        EnableGameButtons(GameUtil.ButtonType.REMOVE, false);
        betChipsController.chipHighlight.gameObject.SetActive(false);
    }

    /// <summary>
    /// Both in-play text fields receive the same value.
    /// </summary>
    void UpdateInPlayChips(int data)
    {
        inplayTxt.text = data.ToString();
        inplayWTxt.text = data.ToString();
    }

    /// <summary>
    /// Both win text fields receive the same value.
    /// </summary>
    void UpdateWinChips(int data)
    {
        winTxt.text = data.ToString();
        winWTxt.text = data.ToString();
    }

    void EnableWinLabel(bool enable)
    {
        winTxt.enabled = enable;
        winWTxt.enabled = enable;
    }

    /// <summary>
    /// true turns the win labels green and activates winTxt. false only recolours them black and
    /// leaves winTxt active.
    /// </summary>
    public void SwitchSpritePlayWin( bool b)
    {
        if(b)
        {
            winTxt.color = Color.green;
            winTxt.gameObject.SetActive(true);
            winLabelTxt.color = Color.green;
        }
        else
        {
            winTxt.color = Color.black;
            winLabelTxt.color = Color.black;
        }

    }

    /// <summary>
    /// Each text field is updated only if it is assigned, so either may be left empty in the
    /// Inspector.
    /// </summary>
    void UpdateBalance(int data)
    {
        if (balanceTxt)
        {
            balanceTxt.text = data.ToString();
        }
        if (balanceWTxt)
        {
            balanceWTxt.text = data.ToString();
        }
    }

    /// <summary>
    /// Inserts "JJ" at the midpoint. For "ABCDE", the length 5 gives 2, so the result is "AB" +
    /// "JJ" + "CDE" = "ABJJCDE". A single character "A" becomes "AJJ", and "" becomes "JJ". A null
    /// roomid throws at the Length check.
    /// </summary>
    public void UpdateRoomID(string roomid)
    {
        if (roomid.Length >= 2)
        {
            int numberOfLettersToShow = roomid.Length / 2;

            string firstHalf = roomid.Substring(0, numberOfLettersToShow);
            string lastHalf = roomid.Substring(numberOfLettersToShow, roomid.Length - numberOfLettersToShow);
            roomid = firstHalf + "JJ" + lastHalf;
        }
        else
            roomid += "JJ";
        if (roomIDTxt)
        {
            roomIDTxt.text = roomid;
        }
    }

    public void UpdateStatusMsg(string msg)
    {
        statusMsgTxt.text = msg;
    }

    /// <summary>
    /// Polls once per frame until the countdown reaches zero, so a result that arrives early is
    /// held until betting time has run out. It then sets or blanks the win amount, stores the lucky
    /// number for SHOWING_RESULT and starts the spin.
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
    /// The win data is stored before entering SPINNING because SHOWING_RESULT, reached later
    /// through SpinComplete, reads it.
    /// </summary>
    void StartLuckyDraw(string winNum, int winAmount, GameUtil.TotalWinAmount totalW)
    {
        winTotal = totalW;
        totalWinAmount = winAmount;
        ChangeState(GameUtil.GameState.SPINNING);
        wheelController.StartSpin(winNum, bonusSpin, bonusValue);
    }

    /// <summary>
    /// Moves to SHOWING_RESULT, which highlights the button for winNumer and shows the win data
    /// stored by StartLuckyDraw.
    /// </summary>
    internal void SpinComplete()
    {
        ChangeState(GameUtil.GameState.SHOWING_RESULT);
    }
    /// <summary>
    /// Mutes every sound while the screen is in INITIATED.
    /// </summary>
    public void PlayMusic(GameUtil.Music music)
    {
        if (gameState != GameUtil.GameState.INITIATED)
        {
            audioManager.PlayMusic(music);
        }
    }

    /// <summary>
    /// Deducts an amount pushed from outside. When balance alone is short but balance plus inPlay
    /// would cover it during COUNTDOWN, the bets are cleared to free those chips first and then the
    /// amount is taken.
    /// When even that is not enough, the balance is left as it is but the deducted message is still
    /// shown.
    /// </summary>
    public void UpdateAdjustPointResponse(int data)
    {
        if (balance >= data)
            balance -= data;
        else if (balance < data && balance + inPlay >= data && gameState == GameUtil.GameState.COUNTDOWN)
        {
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
            SendClearRequest();
            balance -= data;
        }
        UpdateBalance(balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
    }

    /// <summary>
    /// Adds the amount without any check, so a negative value lowers the balance.
    /// </summary>
    public void UpdateTransferPointResponse(int data)
    {
        balance += data;
        UpdateBalance(balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been added to your balance.");
    }

    /// <summary>
    /// The balance parameter hides the property, so UpdateBalance shows the server value while
    /// GameController's stored balance is not assigned here.
    /// </summary>
    public void UpdateInitResponse(int balance, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted)
    {
        singleBetLimit = singleBetL;
        doubleBetLimit = doubleBetL;
        tripleBetLimit = tripleBetL;

        this.gameTime = gTime;
        // History entries are stored by list position, and the first entry places the wheel on
        // that lucky number before anything is shown.
        int count = 0;
        spinHistoryDict.Clear();
        foreach (GameUtil.SpinHistory sH in spinHistory)
        {
            string luckyn = sH.luckyNo;
            spinHistoryDict.Add(count, sH);
            if (count == 0)
            {
                wheelController.SetWinPos(luckyn);
            }
            count++;
        }
        scoreCard.ShowSpinHistory(spinHistoryDict);

        // With five seconds or less left, betting opens already closed. This matches the threshold
        // where UpdateTimer switches to noBetTimeColor.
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
        UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
        UpdateInPlayChips(inplay);
        this.bonusSpin = powerSpinM;
        // A value of 1 is stored when the bonus spin is off.
        this.bonusValue = bonusSpin ? powerSpinV : 1;
        UpdateBalance(balance);
        // StartCountdown runs only while the state is COUNTDOWN or STOP_BETTING, which one of the
        // branches above has just set.
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);

    }

    /// <summary>
    /// Same steps as UpdateInitResponse, except that a running countdown is stopped before a new
    /// one starts. Without that, two coroutines would each take one second off per tick.
    /// </summary>
    public void UpdateReconnectResponse(int balance, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted)
    {
        singleBetLimit = singleBetL;
        doubleBetLimit = doubleBetL;
        tripleBetLimit = tripleBetL;

        this.gameTime = gTime;

        int count = 0;
        spinHistoryDict.Clear();
        foreach (GameUtil.SpinHistory sH in spinHistory)
        {
            string luckyn =sH.luckyNo;
            spinHistoryDict.Add(count, sH);
            if(count == 0)
            {
                wheelController.SetWinPos(luckyn);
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
        UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
        UpdateInPlayChips(inplay);
        this.bonusSpin = powerSpinM;
        this.bonusValue = bonusSpin ? powerSpinV : 1;

        UpdateBalance(balance);
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    /// <summary>
    /// Any lucky-number wait already running is replaced, so only the latest result gets spun. The
    /// history is stored now but drawn only on SHOWING_RESULT.
    /// </summary>
    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {
        this.bonusSpin = powerSpinM;
        this.bonusValue = powerSpinV;
        UpdateSpinHistory(spinHistory);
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
    /// Shows the server's balance and in-play values, then ClearGame also wipes the spin history
    /// and scorecard.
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
        // Order matters in this reset. The iterator body of StartCountdown does not run until
        // StartCoroutine, so it reads the gameTime and COUNTDOWN state set further down.
        wheelController.ShowBonusOnReset();
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        countdownTimerCo = StartCountdown();
        UpdateBalance(balance);

        // inPlay is zeroed before ChangeState(COUNTDOWN) runs SendClearRequest, so the finished
        // round's stakes are not refunded to balance.
        inPlay = 0;
        // previousBetDict is replaced only when this round had bets, so a round with no bets keeps
        // the older bets available for Repeat.
        if (seatBetDict.Count > 0)
        {
            EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
            SwitchDoubleBtn(true);
            previousBetDict.Clear();
            foreach (KeyValuePair<string, int> entry in seatBetDict)
            {
                previousBetDict.Add(entry.Key, entry.Value);
            }
        }
        // ResetBetButtons runs while seatBetDict still holds the finished round's bets, so its
        // empty-table check does not disable Clear and Double here.
        ResetBetButtons();

        UpdateRoomID(roomID);
        this.gameTime = gTime;
        UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
        // Flag kept on GameController, reset at the start of each round.
        GameController.Instance.lagProcessed = false;
        // Entering COUNTDOWN calls SendClearRequest. With previous bets present, that enables
        // Repeat and makes it the visible button, overriding the SwitchDoubleBtn(true) above.
        ChangeState(GameUtil.GameState.COUNTDOWN);
        seatBetDict.Clear();
        UpdateInPlayChips(inPlay);
        StopCoroutine(countdownTimerCo);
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

    /// <summary>
    /// Each server seat total overwrites the local entry. The displayed in-play comes from the
    /// server's betInplay, while the local inPlay field is left as it was.
    /// </summary>
    public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
    {
        if (seatsChipsArr != null && seatsChipsArr.Count > 0)
        {
            foreach (SFSObject sfso in seatsChipsArr)
            {
                string seatNo = sfso.GetText("seat");
                int chip = sfso.GetInt("bet");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chip);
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
            foreach (SFSObject sfso in bets)
            {
                int chip = sfso.GetInt("bet");
                string seatNo = sfso.GetText("seat");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chip);
            }
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    /// <summary>
    /// A seat whose returned bet is 0 is dropped from seatBetDict. Clear and Double are disabled
    /// once no seats remain.
    /// </summary>
    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
        if (undobets != null && undobets.Count > 0)
        {
            foreach (SFSObject sfso in undobets)
            {
                int chip = sfso.GetInt("bet");
                string seatNo = sfso.GetText("seat");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                if(chip>0)
                {
                    seatBetDict.Add(seatNo, chip);
                }

            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
        if(seatBetDict.Count<=0)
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
            foreach (SFSObject sfso in randomBets)
            {
                int chip = sfso.GetInt("bet");
                string seatNo = sfso.GetText("seat");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chip);
            }
        }
        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);


    }

    public void UpdatePaySlipResponse(string cmd, SFSObject obj)
    {

    }

    /// <summary>
    /// A server report of nothing in play triggers a local clear, which only acts during COUNTDOWN.
    /// </summary>
    public void UpdateBetResponse(int bal, int betInplay)
    {
        if (betInplay <= 0)
        {
            SendClearRequest();
        }
    }

    public void UpdateBetNotSavedResponse()
    {

    }

    /// <summary>
    /// The state changes first so the table is blocked. STOP_BETTING leaves seatBetDict intact for
    /// SendAllBetRequest to send.
    /// </summary>
    public void UpdateStopBettingResponse()
    {
        ChangeState(GameUtil.GameState.STOP_BETTING);
        SendAllBetRequest();
    }


    /// <summary>
    /// Waits one second and then subtracts one, so starting from 10 the timer reaches 0 about ten
    /// seconds later. At zero it records STOP_COUNTDOWN, which has no case in ChangeState. The move
    /// from COUNTDOWN to STOP_BETTING comes from UpdateStopBettingResponse.
    /// </summary>
    public IEnumerator StartCountdown()
    {
        while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN || gameState == GameUtil.GameState.STOP_BETTING))
        {
            yield return new WaitForSeconds(1f);
            UpdateGameTimer(1, false);
            if (gameTime <= 0)
            {
                ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
            }
        }
    }

    /// <summary>
    /// Clamps at zero: gameTime 0.5 minus 1 gives -0.5, stored as 0. Passing hide as true updates
    /// the value without redrawing the timer.
    /// </summary>
    public void UpdateGameTimer(int seconds, bool hide)
    {
        lock (lock_)
        {
            gameTime -= seconds;
            if (gameTime < 0)
                gameTime = 0;
            if (!hide)
                UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
        }
    }

    /// <summary>
    /// With SEC, "00" pads and rounds: 7 becomes "07" and 4.6 becomes "05". With MIN_SEC, 125
    /// becomes "02:05".
    /// </summary>
    void UpdateTimer(float secs, GameUtil.TimeFormat timeFormat)
    {
        switch (timeFormat)
        {
            case GameUtil.TimeFormat.SEC:
                timerTxt.text = secs.ToString("00");
                break;
            case GameUtil.TimeFormat.MIN_SEC:
                float minutes = Mathf.Floor(secs / 60);
                float seconds = secs - minutes * 60;
                timerTxt.text = minutes.ToString("00") + ":" + seconds.ToString("00");
                break;
        }

        // Colour bands: above 15 seconds uses normal, above 5 up to 15 uses last chance, and 5 or
        // below uses no bet.
        if (secs <= 15 && secs > 5)
        {
            timerTxt.color = lastChanceTimeColor;
        }
        else if (secs <= 5)
        {
            timerTxt.color = noBetTimeColor;
        }
        else if (secs > 15)
        {
            timerTxt.color = normalTimeColor;
        }
        // The fill grows as time runs out: 90 seconds gives 0, 45 gives 0.5 and 0 gives 1. Unity's
        // Image clamps fillAmount to the range 0 to 1, so times above 90 show an empty bar.
        timerBg.fillAmount = 1 - (secs / 90f);
    }

    /// <summary>
    /// Each single seat is sent as its own entry with group_id "GRP1" and a one-seat array. Each
    /// group bet is sent with "GRP" plus its seat count, so a three-seat group gives "GRP3". With
    /// no bets, an empty "bets" array is still sent.
    /// </summary>
    public void SendAllBetRequest()
    {
        ISFSArray betArray = new SFSArray();

        foreach (KeyValuePair<string, int> entry in seatBetDict)
        {
            ISFSObject seatObj = new SFSObject();
            ISFSObject sfso = new SFSObject();
            ISFSArray seatArray = new SFSArray();
            sfso.PutText("group_id", "GRP1");
            seatObj.PutText("seat", entry.Key);
            seatArray.AddSFSObject(seatObj);
            sfso.PutSFSArray("seats", seatArray);
            sfso.PutInt("bet", entry.Value);
            betArray.AddSFSObject(sfso);
        }
        if (groupBetDict.Count > 0)
        {


            foreach (KeyValuePair<string, int> entry in groupBetDict)
            {
                // The group button is found by its dictionary key, so the key must be the object's
                // name.
                GroupBtn_JJ grpbutton = GameObject.Find(entry.Key).GetComponent<GroupBtn_JJ>();
                {
                    ISFSObject groupObj = new SFSObject();
                    ISFSArray seatArray = new SFSArray();
                    groupObj.PutText("group_id", "GRP" + grpbutton.ConnectButtons.Length);

                    foreach (string s in grpbutton.ConnectButtons)
                    {

                        ISFSObject seatObj = new SFSObject();
                        seatObj.PutText("seat", s);

                        seatArray.AddSFSObject(seatObj);

                    }
                    groupObj.PutSFSArray("seats", seatArray);
                    groupObj.PutInt("bet", entry.Value);
                    betArray.AddSFSObject(groupObj);
                }

            }
        }

        ISFSObject smsg = new SFSObject();
        smsg.PutSFSArray("bets", betArray);
        smsg.PutUtfString("cmd", "bet");
        SFSConnect.Instance.SendExtensionRequest("bet", smsg);
    }

    /// <summary>
    /// Clears the win display and pushes the chip total to the seat's Button_JJ, or else its
    /// GroupBtn_JJ. An object with neither is left unchanged. An unknown name makes GameObject.Find
    /// return null, and the GetComponent call then throws.
    /// </summary>
    void UpdateChipsOnSeat(string seatNo, int chip)
    {
        EnableWinLabel(false);
        Debug.Log(seatNo);
        SwitchSpritePlayWin(false);
        if (GameObject.Find(seatNo).GetComponent<Button_JJ>())
            GameObject.Find(seatNo).GetComponent<Button_JJ>().ValueUpdates(chip, false);
        else if (GameObject.Find(seatNo).GetComponent<GroupBtn_JJ>())
            GameObject.Find(seatNo).GetComponent<GroupBtn_JJ>().ValueUpdates(chip, false);
    }

    /// <summary>
    /// Adds the selected chip to the seat. Validation runs before any change, so a rejected bet
    /// leaves balance, inPlay and the seat unchanged. Example: seat at 200 and chip 50. The 50 is
    /// checked against balance and the total 250 against the 10000 cap; the seat then shows 250,
    /// balance falls by 50 and inPlay rises by 50.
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
                int seatTotalChips = 0;
                if (seatBetDict.ContainsKey(seat))
                    seatTotalChips += seatBetDict[seat];
                seatTotalChips += currentBet;
                seatBetDict[seat] = seatTotalChips;
                UpdateChipsOnSeat(seat, seatTotalChips);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Sets the seat's total rather than adding to it. Example: seat at 200, new total 500. The
    /// difference of 300 is checked against balance and 500 against the cap. The old 200 is
    /// refunded and 500 charged, a net cost of 300.
    /// </summary>
    public void SendBetRequest(string seat,int currentBet, Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                

                ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);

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
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            // Old random seats are cleared and refunded only when new bets arrived, so an empty
            // array keeps the old chips shown and staked.
            if (betArray.Count > 0)
            {
                foreach (string seatN in prevBetSeatList)
                {
                    seatBetDict.Remove(seatN);
                    UpdateChipsOnSeat(seatN, 0);
                }
                balance += prevRandBets;
                inPlay -= prevRandBets;
            }
            SFSObject dataObject = new SFSObject();
            dataObject.PutSFSArray("bets", betArray);
            dataObject.PutInt("section", section);
            dataObject.PutInt("tab_index", tripleBetTabIndex);
            dataObject.PutUtfString("cmd", "randomBet");
            int tChips = 0;
            bool maxlimitReached = false;
            // Seats over their cap are skipped, while the others are staked. Only the sum of the
            // accepted chips is taken from balance.
            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject sfso in betArray)
                {
                    bool maxLimitchip = false;
                    int chip = sfso.GetInt("bet");
                    string seatNo = sfso.GetText("seat");
                    // Example: chip 600 on a two-character seat with doubleBetLimit 500 is skipped
                    // and flags the max-limit message. Seat names of other lengths are not checked
                    // against any cap.
                    switch (seatNo.Length)
                    {
                        case 1:
                            if (chip > singleBetLimit)
                                maxLimitchip = true;
                            break;
                        case 2:
                            if (chip > doubleBetLimit)
                                maxLimitchip = true;
                            break;
                        case 3:
                            if (chip > tripleBetLimit)
                                maxLimitchip = true;
                            break;
                    }
                    if (!maxLimitchip)
                    {
                        seatBetDict[seatNo] = chip;
                        UpdateChipsOnSeat(seatNo, chip);
                        tChips += chip;
                    }
                    else
                        maxlimitReached = maxLimitchip;
                }
            }

            balance -= tChips;
            inPlay += tChips;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            if (maxlimitReached)
            {
                UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
            }
        }
    }

    /// <summary>
    /// Doubles seats in the dictionary's enumeration order while the running total still fits
    /// balance. Example: A=100, B=200, C=300 and balance 350. The sums 100 and 300 fit, 600 does
    /// not, so A and B are doubled and 300 is charged.
    /// </summary>
    public void SendDoubleRequest(Action<Exception> onError)
    {
       
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                // Throws when the first seat alone exceeds balance or no seats are staked. OnError
                // then reports not enough points.
                ValidateDoubleBet();
                int chipsRequired = 0;
                List<string> seats = new List<string>();
                foreach (KeyValuePair<string, int> entry in seatBetDict)
                {
                    chipsRequired += entry.Value;
                    if (chipsRequired <= balance){
                        seats.Add(entry.Key);
                    }
                }
                Debug.Log("chipsRequired after: " + chipsRequired);
                int chipsAdded = 0;
                bool limitCross = false;
                foreach (string seat in seats)
                {
                    bool maxLimitcrossed = false;
                    int currChip = 0;
                    if (seatBetDict.ContainsKey(seat))
                        currChip = seatBetDict[seat];
                    int doubledChips = currChip * 2;
                    Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: " + tripleBetLimit);
                    switch (seat.Length)
                    {
                        case 1:
                            if (doubledChips > singleBetLimit)
                                maxLimitcrossed = true;
                            break;
                        case 2:
                            if (doubledChips > doubleBetLimit)
                                maxLimitcrossed = true;
                            break;
                        case 3:
                            if (doubledChips > tripleBetLimit)
                                maxLimitcrossed = true;
                            break;
                    }
                    if (!maxLimitcrossed)
                    {
                        UpdateChipsOnSeat(seat, doubledChips);
                        seatBetDict[seat] = doubledChips;
                        // Doubling adds one more of the seat's current stake, so the original
                        // amount is what gets charged.
                        chipsAdded += currChip;
                    }
                    else
                        limitCross = maxLimitcrossed;
                }
                Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                // The not-enough message appears whenever the full total exceeds balance, even if
                // some seats were doubled. When a cap was also crossed, the max-limit message is
                // set last and replaces it.
                if (chipsRequired > balance)
                    UpdateStatusMsg(Constants_JJ.NOT_ENOUGH_POINTS);
                if (limitCross)
                    UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
                balance -= chipsAdded;
                inPlay += chipsAdded;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                UpdateTotalBalanceGroup();
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    /// <summary>
    /// Refunds every current stake, then re-places previousBetDict. ValidateRebet checks the
    /// previous total against balance before the refund. Example: balance 100, inPlay 400 and
    /// previous total 300 throws, although 500 would be available after the refund.
    /// </summary>
    public void SendRebetRequest(Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                ValidateRebet();
                int chipsToRemove = 0;
                int chipsRequired = 0;
                List<string> keys = new List<string>();
                foreach (KeyValuePair<string, int> entry in seatBetDict)
                {
                    chipsToRemove += entry.Value;
                    keys.Add(entry.Key);
                }

                foreach (string key in keys)
                {
                    // Each seat is shown as empty before the dictionary is cleared, so seats
                    // absent from the previous round end up blank.
                    seatBetDict[key] = 0;
                    UpdateChipsOnSeat(key, 0);
                }
                balance += chipsToRemove;
                inPlay -= chipsToRemove;
                seatBetDict.Clear();
                foreach (KeyValuePair<string, int> entry in previousBetDict)
                {
                    int chips = entry.Value;
                    string seat = entry.Key;
                    UpdateChipsOnSeat(seat, chips);
                    seatBetDict[seat] = chips;
                    chipsRequired += chips;
                }
                balance -= chipsRequired;
                inPlay += chipsRequired;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                // Repeat can be used once per round.
                EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    /// <summary>
    /// Places the selected chip on every seat connected to the group button named name. The total
    /// charged is the chip times the seat count. The whole group is validated before the group and
    /// seat counters change.
    /// </summary>
    public void SendBetArrayRequest(int section, bool row, int tab, string name,Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                int chipsRequired = 0;
                int currentBet = betChipsController.curSelectedChip;
                ValidateMultiBet(section, row, tab, name);
                
                GroupBtn_JJ groupButton =  GameObject.Find(name).GetComponent<GroupBtn_JJ>();
                groupButton.GroupbetCount = groupButton.GroupbetCount + 1;
                groupButton.chipValueHistory.Add(betChipsController.curSelectedChip);
                
                foreach (string seat in groupButton.ConnectButtons)
                {
                    Button_JJ seatButton = GameObject.Find(seat).GetComponent<Button_JJ>();
                    seatButton.groupBetCount++;
                    seatButton.parentName.Add(name);
                    seatButton.lastbetGroup = row;
                    // The last parentName entry is name, added just above. The group's
                    // childBetValue index comes from the seat name's first character for row bets
                    // and its second for column bets; for seat "21", a row bet uses index 2 and a
                    // column bet uses index 1. Both characters must be digits or int.Parse throws.
                    if (seatButton.lastbetGroup == true)
                    {
                        GameObject.Find(seatButton.parentName[seatButton.parentName.Count - 1]).GetComponent<GroupBtn_JJ>().childBetValue[int.Parse(seatButton.name.Substring(0, 1))]++;
                    }
                    else
                    {
                        GameObject.Find(seatButton.parentName[seatButton.parentName.Count - 1]).GetComponent<GroupBtn_JJ>().childBetValue[int.Parse(seatButton.name.Substring(1, 1))]++;
                    }
                    currentBet = betChipsController.curSelectedChip;
                    if (seatBetDict.ContainsKey(seat))
                        currentBet += seatBetDict[seat];
                    UpdateChipsOnSeat(seat, currentBet);
                    seatBetDict[seat] = currentBet;
                    chipsRequired += betChipsController.curSelectedChip;

                }
                balance -= chipsRequired;
                inPlay += chipsRequired;
                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);
                UpdateTotalBalanceGroup();
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// The bet alone is checked against balance first, so an unaffordable bet reports not enough
    /// coins even if it would also pass the cap. The cap then covers the bet plus the seat's
    /// existing stake: 9950 plus 100 gives 10050, which is over 10000.
    /// </summary>
    void ValidateSingleBet(int bet,string seat)
    {
        int betPlusInplay = bet;
        if (betPlusInplay > balance)
            throw new GameUtil.NotEnoughCoinsException();
        if (seatBetDict.ContainsKey(seat))
            betPlusInplay += seatBetDict[seat];
        if (betPlusInplay > 10000)
            throw new GameUtil.MaxLimitReachedException();
    }

    /// <summary>
    /// Uses the same running-sum rule as SendDoubleRequest. It throws when seatBetDict is empty or
    /// when its first entry in order already exceeds balance.
    /// </summary>
    public void ValidateDoubleBet()
    {
        int chipsRequired = 0;
        List<string> seats = new List<string>();
        foreach (KeyValuePair<string, int> entry in seatBetDict)
        {
            chipsRequired += entry.Value;
            if (chipsRequired <= balance)
                seats.Add(entry.Key);
        }
        if (seats.Count <= 0)
            throw new GameUtil.NotEnoughCoinsException();
    }

    /// <summary>
    /// An empty previousBetDict sums to 0 and passes whenever balance is not negative.
    /// </summary>
    public void ValidateRebet()
    {
        int prevChipsRequired = 0;
        foreach (KeyValuePair<string, int> entry in previousBetDict)
        {
            prevChipsRequired += entry.Value;
        }
        if (prevChipsRequired > balance)
            throw new GameUtil.NotEnoughCoinsException();
        
    }

    /// <summary>
    /// A row bet covers the three seats named i followed by tab; tab 4 gives "04", "14" and "24". A
    /// column bet covers the four seats named tab followed by i: "40" through "43". The combined
    /// cost, chip times 3 or times 4, must fit balance, and each seat must pass ValidateSingleBet.
    /// The seats placed afterwards come from the group's ConnectButtons, not from these derived
    /// names.
    /// </summary>
    public void ValidateMultiBet(int section,bool row,int tab,string seatName)
    {
        string seat = null;
        if (row)
            for (int i = 0; i < 3; i++)
            {
                if (betChipsController.curSelectedChip * 3 > balance)
                    throw new GameUtil.NotEnoughCoinsException();
                seat = i + tab.ToString();
                try
                {
                    ValidateSingleBet(betChipsController.curSelectedChip, seat);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        else
            for (int i = 0; i < 4; i++)
            {
                if (betChipsController.curSelectedChip * 4 > balance)
                    throw new GameUtil.NotEnoughCoinsException();
                seat = tab.ToString() + i;
                try
                {
                    ValidateSingleBet(betChipsController.curSelectedChip, seat);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
    }

    /// <summary>
    /// Acts only in COUNTDOWN. It refunds inPlay in full, empties every seat and group display, and
    /// disables Clear and Double. Repeat is enabled and shown when previous bets exist; otherwise
    /// the disabled Double button is shown.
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
            ClearGroupButtonValue();
            foreach (Button_JJ button in betButtons)
            {
                button.Clear();
            }
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            EnableGameButtons(GameUtil.ButtonType.REPEAT, previousBetDict.Count > 0 ? true : false);
            SwitchDoubleBtn(previousBetDict.Count > 0 ? false : true);
        }

    }

    /// <summary>
    /// Runs in any state and refunds lastBet straight away. For a positive lastBet the seat must
    /// already be in seatBetDict, or the indexer throws KeyNotFoundException. Example: seat at 300
    /// and lastBet 100 leaves 200. A seat brought to 0 keeps its entry.
    /// </summary>
    public void SendClearSingleBetRequest(int lastBet, string seat)
    {
        balance += lastBet;
        inPlay -= lastBet;
        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);
        Debug.Log(seat);
        if (lastBet > 0)
        {
           
            int extraBet = seatBetDict[seat];
            extraBet -= lastBet;
            seatBetDict[seat] = extraBet;
            OnUndo(seat, extraBet);
        }
    }

    /// <summary>
    /// Only seats with a Button_JJ show the undo; group objects are skipped.
    /// </summary>
    void OnUndo(string seat, int netChips)
    {
        if (GameObject.Find(seat).GetComponent<Button_JJ>())
            GameObject.Find(seat).GetComponent<Button_JJ>().OnUndo(netChips);
    }

    /// <summary>
    /// Every key must already be in seatBetDict. The amounts are subtracted per seat, and their sum
    /// is refunded once after the loop. Seats brought to zero keep their entries with value 0.
    /// </summary>
    public void SendUndoGroupBetRequest(Dictionary<string,int> betArray)
    {
        int extraBet;
        int totalChipsRequired = 0;
        if (betArray != null && betArray.Count > 0)
        {
            foreach (KeyValuePair<string, int> entry in betArray) {
                
                {
                    int chip = entry.Value;
                    string seatNo = entry.Key;
                    totalChipsRequired += chip;
                    extraBet = seatBetDict[seatNo];
                    extraBet -= chip;
                    seatBetDict[seatNo] = extraBet;
                    OnUndo(seatNo, extraBet);
                }
            }
        }
        balance += totalChipsRequired;
        inPlay -= totalChipsRequired;
        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);
        UpdateTotalBalanceGroup();
        if (seatBetDict.Count <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }

    }

    /// <summary>
    /// Passes the flag to ClearPlay on every registered seat and group button.
    /// </summary>
    public void DisablePlay( bool enable)
    {
        foreach (Button_JJ button in betButtons)
        {
            button.ClearPlay( enable);
        }
        foreach (GroupBtn_JJ button in grpBetButtons)
        {
            button.ClearPlay(enable);
        }
    }

    /// <summary>
    /// Scans the whole scene and resets each group button's value.
    /// </summary>
    public void ClearGroupButtonValue()
    {
        foreach (GroupBtn_JJ group in FindObjectsOfType<GroupBtn_JJ>())
        {
            group.clearV();
        }
    }

    /// <summary>
    /// Rebuilds the history by list position without redrawing the scorecard; SHOWING_RESULT draws
    /// it.
    /// </summary>
    void UpdateSpinHistory(List<GameUtil.SpinHistory> spinHistory)
    {
        spinHistoryDict.Clear();
        int count = 0;
        foreach (GameUtil.SpinHistory sH in spinHistory)
        {
           spinHistoryDict.Add(count, sH);
            count++;
        }
        
    }

    /// <summary>
    /// Sets the state without going through ChangeState, so no UI changes. The bet methods and the
    /// countdown loop stop acting because the state is no longer COUNTDOWN or STOP_BETTING.
    /// </summary>
    public void StopGame()
    {
        gameState = GameUtil.GameState.STOP_COUNTDOWN;
    }

    /// <summary>
    /// Wipes the spin history, the local seat bets, the seat buttons and the chip selection.
    /// </summary>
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
    /// Clears each registered seat button's display. seatBetDict is read but not modified. Clear
    /// and Double are disabled only when those buttons hold no staked chips, and Info is re-enabled
    /// in every case.
    /// </summary>
    public void ResetBetButtons()
    {
        int inplay = 0;
        foreach (Button_JJ button in betButtons)
        {
            button.Clear();
            if (seatBetDict.ContainsKey(button.seat))
                inplay += seatBetDict[button.seat];
        }
        if (inplay <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }
        EnableGameButtons(GameUtil.ButtonType.INFO, true);
    }
}
