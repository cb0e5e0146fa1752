/*
 * Runs the client side of a number-betting table game in Unity. It builds 10 one-digit, 100
 * two-digit and 1000 three-digit bet buttons, and it keeps each round's bets locally, per seat
 * string, in seatBetDict. ChangeState sets up the UI for each phase: INITIATED, COUNTDOWN,
 * STOP_BETTING, SPINNING and SHOWING_RESULT. Bets placed during COUNTDOWN pass a Validate method,
 * then move chips from the shared balance into inPlay and seatBetDict; the seat's length (1, 2 or
 * 3) picks its section and limit. Server responses restart the countdown coroutine, and when the
 * lucky number arrives the wheel spins only after the timer reaches zero, then the winning buttons
 * are marked.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Aptitude;

/// <summary>
/// The audioManager property calls GetComponent on every access, so this attribute makes sure an
/// AudioManager_TC is always on the same GameObject.
/// </summary>
[RequireComponent(typeof(AudioManager_TC))]
public class GameTC : MonoBehaviour, GameUtil.GameCentre
{
    //CURRENT GAME STATE
    GameUtil.GameState gameState;

    #region BET_PREDICTION_RELATED

    [Header("Wheel Components")]
    public WheelController_TC wheelController;
    public ButtonControl_TC buttonControl;
    [Header("Button Components")]
    public GameObject singleBetPrefab;
    public GameObject doubleBetPrefab;
    public GameObject tripleBetPrefab;
    [Space]
    public Transform singleBtnContainer;
    public Transform doubleBtnContainer;
    public TabsManager_TC tripleTabManager;
    /// <summary>
    /// Static, so every GameTC instance shares one list. ChangeState clears it on INITIATED, and
    /// ResetBetButtons and SendClearRequest call Clear on each entry.
    /// </summary>
    internal static List<Button_TC> betButtons = new List<Button_TC>();
    [Space]
    public Sprite redImg;
    public Sprite redSelectedImg;
    [Space]
    public Sprite greenImg;
    public Sprite greenSelectedImg;
    [Space]
    public Sprite winNumImg;
    [Space]
    [Header("Buttons")]
    public Button clearBtn;
    public Button repeatBtn;
    public Button removeBtn;
    public Button doubleBtn;
    public Button infoBtn;
    [Space]
    public Sprite btnEnableSprite;

    #region RANDOM_BETTING

    [Space]
    public Button[] doubleRandomButton;
    public Button[] tripleRandomButton;

    #endregion

    [Space]
    [Header("Bet Chips")]
    public BetChipController_TC betChipsController;

    #endregion

    #region LUCKY_DRAW_RELATED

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
    public Text timerTxt;
    [Space]
    public Text inplayTxt;
    public Text winTxt;
    public Text balanceTxt;
    public Text roomIDTxt;
    [Space]
    [Header("StatusMsg")]
    public Text statusMsgTxt;
    public Animator statusBlinker;
    [Space]
    public ScoreCard_TC scoreCard;
    [Space]
    public GameObject buttonBlocker;
    [Space]
    [Header("Info Components")]
    public Transform infoLayer;
    /// <summary>
    /// Receives SetWinData only when the round's total win is above zero, and is disabled on
    /// INITIATED.
    /// </summary>
    public Windialog_TC winDialog;
    public InfoPanel_TC infoPanel;

    [HideInInspector]
    Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory>();
    /// <summary>
    /// Seat string to total chips on that seat this round. Keys look like "7", "07" or "407"; the
    /// key's length selects the limit and the tray section everywhere it is used.
    /// </summary>
    public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
    /// <summary>
    /// A copy of the ended round's seatBetDict, taken in UpdateResetResponse and replayed by
    /// SendRebetRequest.
    /// </summary>
    public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
    /// <summary>
    /// Local total of chips currently bet. Every local bet takes the amount out of balance and adds
    /// it here, and every refund does the reverse, so balance plus inPlay stays constant across
    /// local bet changes.
    /// </summary>
    int inPlay = 0;
    /// <summary>
    /// The getter truncates the float, for example 4.7 becomes 4.
    /// </summary>
    public int gameTimeR
    {
        get { return (int)gameTime; } set { gameTime = value; }
    }
    public string gameNameR => gameName;

    public bool removeMode;
    /// <summary>
    /// Forwards to GameController.Instance, so the value is shared with whatever else reads that
    /// singleton.
    /// </summary>
    public bool playerBonus { get { return GameController.Instance.playerBonus; } set { GameController.Instance.playerBonus = value; } }
    #endregion

    #region INIT

    /// <summary>
    /// bonusSpin and bonusValue are passed to the wheel in StartLuckyDraw. The init and reconnect
    /// handlers force bonusValue to 1 when bonusSpin is false.
    /// </summary>
    public bool bonusSpin;
    public int bonusValue;
    /// <summary>
    /// winTotal, totalWinAmount and winNumer are set before the spin starts and read when the state
    /// reaches SHOWING_RESULT.
    /// </summary>
    GameUtil.TotalWinAmount winTotal;
    int totalWinAmount;
    private string winNumer;

    /// <summary>
    /// Per-seat maximums from the server, chosen by seat length: 1 uses singleBetLimit, 2 uses
    /// doubleBetLimit and 3 uses tripleBetLimit.
    /// </summary>
    int singleBetLimit;
    int doubleBetLimit;
    int tripleBetLimit;

    /// <summary>
    /// Taken by UpdateGameTimer around the read, decrement and clamp of gameTime.
    /// </summary>
    readonly object lock_ = new object();
    [HideInInspector]
    List<string> section2Slots = new List<string>();
    [HideInInspector]
    List<string> section3Slots = new List<string>();

    /// <summary>
    /// Kept so a running coroutine can be stopped before a new one replaces it, which leaves at
    /// most one result wait and one countdown in flight.
    /// </summary>
    IEnumerator waitForGame;
    IEnumerator countdownTimerCo;
    public AudioManager_TC audioManager
    {
        get
        {
            return GetComponent<AudioManager_TC>();
        }
    }
    /// <summary>
    /// Reads and writes GameController.Instance.playerBalance directly, so every local bet or
    /// refund changes the shared balance immediately.
    /// </summary>
    public int balance { get { return GameController.Instance.playerBalance; } set { GameController.Instance.playerBalance = value; } }

    #endregion


    #region GAME_STATES

    /// <summary>
    /// gameState is set before the switch runs. That order matters: PlayMusic and SendClearRequest
    /// inside the cases check the new state, so for example the COUNTDOWN case's clear really
    /// refunds chips because the state is already COUNTDOWN.
    /// </summary>
    void ChangeState(GameUtil.GameState newState)
    {
        gameState = newState;

        switch (newState)
        {
            case GameUtil.GameState.INITIATED:
                audioManager.StopWheelSpin();
                CloseActiveTrays();
                scoreCard.Reset();
                betButtons.Clear();
                infoPanel.EnablePanel(false);
                removeMode = false;
                // Each listener is removed before it is added again, so re-entering INITIATED does
                // not stack duplicate click handlers.
                clearBtn.onClick.RemoveAllListeners();
                clearBtn.onClick.AddListener(() =>
                {
                    OnClearBtnClick();
                    PlayMusic(GameUtil.Music.UNDO);
                });
                doubleBtn.onClick.RemoveAllListeners();
                doubleBtn.onClick.AddListener(() =>
                {
                    OnDoubleBtnClick();
                    PlayMusic(GameUtil.Music.BUTTON);
                });
                repeatBtn.onClick.RemoveAllListeners();
                repeatBtn.onClick.AddListener(() =>
                {
                    OnRepeatBtnClick();
                    PlayMusic(GameUtil.Music.BUTTON);
                });
                removeBtn.onClick.RemoveAllListeners();
                removeBtn.onClick.AddListener(() =>
                {
                    OnRemoveBtnClick();
                    PlayMusic(GameUtil.Music.BUTTON);
                });
                infoBtn.onClick.RemoveAllListeners();
                infoBtn.onClick.AddListener(() =>
                {
                    OnInfoBtnClick();
                    PlayMusic(GameUtil.Music.BUTTON);
                });

                // Every action button starts disabled. COUNTDOWN re-enables only INFO, and the
                // others turn on as bets exist.
                EnableGameButtons(GameUtil.ButtonType.INFO, false);
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                EnableGameButtons(GameUtil.ButtonType.REMOVE, false);

                // Shows DOUBLE and hides REPEAT; the two share one slot, and SendClearRequest
                // swaps them later.
                SwitchDoubleBtn(true);

                // Only the TC2 game type resets the wheel's bonus type here; other types keep
                // whatever the wheel already had.
                switch (UIManager.Instance.gameType)
                {
                    case GameType.TC2:
                        {
                            wheelController.bonusType = WheelController_TC.BonusType.NO_BONUS;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                wheelController.Reset();
                InitButtonPanels();
                // Keeps bets out until COUNTDOWN removes the blocker.
                EnableBlocker(true);


                betChipsController.ResetChips();
                betChipsController.SelectChip(0);
                UpdateInPlayChips(0);
                UpdateWinChips(0);
                EnableWinLabel(false);
                winDialog.DisablePanel();

                UpdateBalance(balance);
                UpdateStatusMsg("");
                break;

            case GameUtil.GameState.COUNTDOWN:
                //Allow players to place their bets
                PlayMusic(GameUtil.Music.PLACE_BETS);
                // Runs with gameState already COUNTDOWN, so any chips still in play go back to
                // balance and seatBetDict is emptied before the player can bet.
                SendClearRequest();
                infoPanel.EnablePanel(false);
                ResetBetButtons();
                removeMode = false;
                EnableBlocker(false);
                EnableGameButtons(GameUtil.ButtonType.INFO, true);
                UpdateStatusMsg(Constants_TC.PLACE_YOUR_CHIPS);
                break;

            case GameUtil.GameState.STOP_BETTING:
                //Prevent from placing other bets
                PlayMusic(GameUtil.Music.NO_MORE_BET);
                // Betting closes here: the blocker goes up, trays close and every action button is
                // disabled.
                EnableBlocker(true);
                infoPanel.EnablePanel(false);
                removeMode = false;
                CloseActiveTrays();
                EnableGameButtons(GameUtil.ButtonType.INFO, false);
                EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                EnableGameButtons(GameUtil.ButtonType.REMOVE, false);
                UpdateStatusMsg(Constants_TC.NO_MORE_PLAY);
                break;

            case GameUtil.GameState.SPINNING:
                wheelController.highlight.ResetResult();
                break;
            case GameUtil.GameState.SHOWING_RESULT:
                //Score Data Logic
                EnableWinLabel(true);
                scoreCard.ShowSpinHistory(spinHistoryDict);


                // winNumer must have at least three characters or Substring throws. Worked example
                // "472": winNum0 is "4" (the triple tab), winNum2 is "72" (the two-digit button)
                // and winNum1 is "2" (the one-digit button).
                string winNum2 = winNumer.Substring(1, 2);
                string winNum1 = winNumer.Substring(2, 1);
                string winNum0 = winNumer.Substring(0, 1);
                // Find works because the Init...Buttons methods name each child after its seat
                // string.
                GameObject curSelectedBtn2 = doubleBtnContainer.transform.Find(winNum2).gameObject;
                GameObject curSelectedBtn1 = singleBtnContainer.transform.Find(winNum1).gameObject;

                // The winning button gets winNumImg whether or not the player won. Only on a win
                // is the amount written to the tray, using the seat length (1 here) as the
                // section.
                if (winTotal.singleWin > 0)
                {
                    string seat = curSelectedBtn1.GetComponent<Button_TC>().seat;
                    int currentBet = seatBetDict[seat];

                    curSelectedBtn1.GetComponent<Image>().sprite = winNumImg;
                    UpdateButtonControlWin(seat.Length, winTotal.singleWin.ToString());
                }
                else
                {
                    curSelectedBtn1.GetComponent<Image>().sprite = winNumImg;
                }

                if (winTotal.doubleWin > 0)
                {
                    string seat = curSelectedBtn2.GetComponent<Button_TC>().seat;
                    int currentBet = seatBetDict[seat];
                    curSelectedBtn2.GetComponent<Image>().sprite = winNumImg;
                    UpdateButtonControlWin(seat.Length, winTotal.doubleWin.ToString());

                }
                else
                {
                    curSelectedBtn2.GetComponent<Image>().sprite = winNumImg;
                }

                // The first digit picks the tab. TabClicked opens it so the marked button is
                // visible, and inside the tab the button is named by the full three-digit number.
                int tripleTabIndex = Convert.ToInt32(winNum0);
                tripleTabManager.TabClicked(tripleTabIndex);
                GameObject curSelectedBtn3 = tripleTabManager.GetTabById(tripleTabIndex).transform.Find(winNumer).gameObject;

                if (winTotal.tripleWin > 0)
                {
                    string seat = curSelectedBtn3.GetComponent<Button_TC>().seat;
                    int currentBet = seatBetDict[seat];
                    curSelectedBtn3.GetComponent<Image>().sprite = winNumImg;
                    UpdateButtonControlWin(seat.Length, winTotal.tripleWin.ToString());

                }
                else
                {
                    curSelectedBtn3.GetComponent<Image>().sprite = winNumImg;
                }

                // The status message and win dialog appear only when the total win is above zero.
                if (totalWinAmount > 0)
                {
                    UpdateStatusMsg(Constants_TC.YOU_WIN);
                    winDialog.SetWinData(totalWinAmount, winTotal);
                }

                EnableGameButtons(GameUtil.ButtonType.INFO, true);
                break;

            case GameUtil.GameState.WAITING_TO_END_TIME:
                break;
            default:
                break;
        }

    }

    void EnableBlocker(bool enable)
    {
        buttonBlocker.SetActive(enable);
    }

    public void InitGame(string gID)
    {
        gameID = gID;
        // gameID is stored before the state change, so anything run during INITIATED already sees
        // the new id.
        ChangeState(GameUtil.GameState.INITIATED);
    }

    /// <summary>
    /// The slot lists are rebuilt before the buttons and random-bet wiring, since random picks
    /// index into section2Slots and section3Slots.
    /// </summary>
    void InitButtonPanels()
    {
        InitSec2BetSlots();
        InitSec3BetSlots();
        InitSingleButtons();
        InitDoubleButtons();
        InitTripleButtons();
        InitRandomBetUI(doubleRandomButton, 2);
        InitRandomBetUI(tripleRandomButton, 3);
    }

    /// <summary>
    /// Unity's Destroy removes objects at the end of the frame, so the old children still exist
    /// while the new ones are created in the same frame.
    /// </summary>
    void InitSingleButtons()
    {
        for (int i = 0; i < singleBtnContainer.childCount; i++)
        {
            Destroy(singleBtnContainer.GetChild(i).gameObject);
        }

        string clr = "";

        //Populate
        for (int i = 0; i < 10; i++)
        {
            // clr flips on every even i, giving pairs that alternate: 0 green, 1 red, 2 red, 3
            // green, 4 green, 5 red, and so on up to 9 red. redBtn is set true only on the red
            // ones.
            if (i % 2 == 0)//should work for 2 colours only
                clr = (clr == "") ? "red" : "";

            GameObject btn = Instantiate(singleBetPrefab, singleBtnContainer);

            if (clr == "")
            {
                if (i % 2 == 0)
                {
                    btn.GetComponent<Image>().sprite = redImg;
                    btn.GetComponent<Button_TC>().redBtn = true;
                }
                else
                {
                    btn.GetComponent<Image>().sprite = greenImg;
                }
            }
            else
            {
                if (i % 2 == 0)
                {
                    btn.GetComponent<Image>().sprite = greenImg;
                }
                else
                {
                    btn.GetComponent<Image>().sprite = redImg;
                    btn.GetComponent<Button_TC>().redBtn = true;
                }
            }

            // The name and seat are both the plain digit "0" to "9", which GetSeatBySeatNo,
            // UpdateChipsOnSeat and the result marking rely on.
            btn.name = i.ToString();
            btn.GetComponent<Button_TC>().seat = i.ToString();
            btn.GetComponent<Button_TC>().Reset();
            btn.GetComponent<Button_TC>().InitButton();
        }
    }

    /// <summary>
    /// Same destroy-then-rebuild pattern as the single buttons, with 100 buttons named "00" to
    /// "99".
    /// </summary>
    void InitDoubleButtons()
    {
        for (int i = 0; i < doubleBtnContainer.childCount; i++)
        {
            Destroy(doubleBtnContainer.GetChild(i).gameObject);
        }

        string clr = "";

        //Populate
        for (int i = 0; i < 100; i++)
        {
            GameObject btn = Instantiate(doubleBetPrefab, doubleBtnContainer);

            // clr flips at each multiple of 10, so within a row of ten the colour alternates, and
            // the pattern inverts from one row to the next: "00" green, "01" red, "10" red, "11"
            // green, a checkerboard.
            if (i % 10 == 0) //Should work for 2 colours only
                clr = (clr == "") ? "red" : "";

            if (clr == "")
            {
                if (i % 2 == 0)
                {
                    btn.GetComponent<Button_TC>().redBtn = true;
                    btn.GetComponent<Image>().sprite = redImg;
                }
                else
                {
                    btn.GetComponent<Button_TC>().redBtn = false;
                    btn.GetComponent<Image>().sprite = greenImg;
                }
            }
            else
            {
                if (i % 2 == 0)
                {
                    btn.GetComponent<Button_TC>().redBtn = false;
                    btn.GetComponent<Image>().sprite = greenImg;
                }
                else
                {
                    btn.GetComponent<Button_TC>().redBtn = true;
                    btn.GetComponent<Image>().sprite = redImg;
                }
            }


            // The format "00" pads to two digits, for example 7 becomes "07", matching the keys in
            // section2Slots and seatBetDict.
            btn.name = i.ToString("00");
            btn.GetComponent<Button_TC>().seat = i.ToString("00");
            btn.GetComponent<Button_TC>().Reset();
            btn.GetComponent<Button_TC>().InitButton();
        }
    }

    /// <summary>
    /// Rebuilds each of the 10 tabs with 100 buttons. clr restarts for every tab, so each tab has
    /// the same checkerboard as the two-digit panel.
    /// </summary>
    void InitTripleButtons()
    {
        tripleTabManager.ResetTabs();

        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < tripleTabManager.tabs[i].transform.childCount; j++)
            {
                Destroy(tripleTabManager.tabs[i].transform.GetChild(j).gameObject);
            }

            string clr = "";

            for (int j = 0; j < 100; j++)
            {
                // The tab index supplies the hundreds digit: tab 4, j 72 gives 472, then "472";
                // tab 0, j 5 gives "005".
                string name = (j + (i * 100)).ToString("D3");
                GameObject btn = Instantiate(tripleBetPrefab, tripleTabManager.tabs[i].transform);

                if (j % 10 == 0) //Should work for 2 colours only
                    clr = (clr == "") ? "red" : "";

                if (clr == "")
                {
                    if (j % 2 == 0)
                    {
                        btn.GetComponent<Button_TC>().redBtn = true;
                        btn.GetComponent<Image>().sprite = redImg;
                    }
                    else
                    {
                        btn.GetComponent<Button_TC>().redBtn = false;
                        btn.GetComponent<Image>().sprite = greenImg;
                    }
                }
                else
                {
                    if (j % 2 == 0)
                    {
                        btn.GetComponent<Button_TC>().redBtn = false;
                        btn.GetComponent<Image>().sprite = greenImg;
                    }
                    else
                    {
                        btn.GetComponent<Button_TC>().redBtn = true;
                        btn.GetComponent<Image>().sprite = redImg;
                    }
                }


                btn.name = name;
                btn.GetComponent<Button_TC>().seat = name;
                btn.GetComponent<Button_TC>().Reset();
                btn.GetComponent<Button_TC>().InitButton();
            }
        }
    }

    #endregion

    /// <summary>
    /// Three-character seats are looked up inside their tab, chosen by the first digit. Shorter
    /// seats use GameObject.Find over the scene by name, which only finds active objects.
    /// </summary>
    public GameObject GetSeatBySeatNo(string seatNo)
    {
        if (seatNo.Length == 3)
        {
            int index = Convert.ToInt32(seatNo.Substring(0, 1));
            return tripleTabManager.GetTabById(index).transform.Find(seatNo).gameObject;
        }

        return GameObject.Find(seatNo);
    }

    //We initialize the Random Betting button first
    void InitRandomBetUI(Button[] randButtons, int section)
    {
        for (int i = 0; i < randButtons.Length; i++)
        {
            Button randButton = randButtons[i];
            randButtons[i].onClick.RemoveAllListeners();
            randButtons[i].onClick.AddListener(() =>
            {
                PlayMusic(GameUtil.Music.BUTTON);
                RandBet(section, randButton.GetComponent<RandomButton_TC>().totalButtons, randButton);
            });
        }
    }

    #region GENERATE_RANDOM_BET

    //Then we invoke the generation of the Random Bet w.r.t section_type
    public void RandBet(int section, int randomChip, Button button)
    {
        GameUtil.RandomBet res = GenRandomBet(section, randomChip, OnError);

        bool show = false;
        bool partial = false;
        switch (res)
        {
            case GameUtil.RandomBet.FULL:
                show = true;
                break;
            case GameUtil.RandomBet.PARTIAL:
                show = true;
                partial = true;
                break;
            case GameUtil.RandomBet.NONE:
                show = false;
                break;
        }

        if (show == false || partial == true)
        {
            UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
        }
    }

    //Then we allocate the Random Bets to the user
    public GameUtil.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
    {
        int chipsRequired = 0;
        ISFSArray betArray = new SFSArray();
        int prevRandBets = 0;
        int balanceBefore = balance;
        try
        {
            // Throws NotEnoughCoinsException when not even the first pick fits. It draws its own
            // random seats, but its check depends only on the number of picks, not on which seats
            // were drawn.
            ValidateRandBet(section, chip);
            List<string> totSeatSlots = null; //section 2 or 3
            List<string> randomSlots = new List<string>();
            int max = 0;

            if (section == 2)
            {
                max = section2Slots.Count;
                totSeatSlots = new List<string>(section2Slots);
            }
            else if (section == 3)
            {
                // Only the open tab is used. For example, currentTab 4 gives indices 400 to 499,
                // the seats "400" to "499".
                int min = (tripleTabManager.currentTab) * 100;
                max = (tripleTabManager.currentTab + 1) * 100;
                totSeatSlots = new List<string>();

                for (int i = min; i < max; i++)
                    totSeatSlots.Add(section3Slots[i]);
            }

            List<string> prevBetSeatList = new List<string>();

            // Sums and records existing bets on pool seats, so the send step can clear them and
            // refund their chips.
            foreach (string seat in totSeatSlots)
            {
                if (seatBetDict.ContainsKey(seat))
                {
                    prevRandBets += seatBetDict[seat];
                    prevBetSeatList.Add(seat);
                }
            }


            for (int i = 0; i < chip; i++)
            {
                // The int overload of Random.Range excludes its upper bound, and each picked seat
                // is removed from the pool, so no seat is drawn twice.
                int randomIndex = UnityEngine.Random.Range(0, totSeatSlots.Count);
                string randSeat = totSeatSlots[randomIndex];
                randomSlots.Add(randSeat);
                totSeatSlots.Remove(randSeat);
            }

            foreach (string seat in randomSlots)
            {
                chipsRequired += betChipsController.curSelectedChip;
                // chipsRequired keeps growing even for skipped seats, so once one pick does not
                // fit, no later pick fits either.
                if (chipsRequired <= balance + prevRandBets)
                {
                    ISFSObject betData = new SFSObject();
                    betData.PutText("seat", seat);
                    betData.PutInt("bet", betChipsController.curSelectedChip);
                    betArray.AddSFSObject(betData);
                }
            }

            SendRandomBetRequest(section, betArray, tripleTabManager.currentTab, prevRandBets, prevBetSeatList);
        }
        catch (Exception e)
        {
            onError(e);
        }

        // chipsRequired is now the cost of all picks. FULL means every pick fit. PARTIAL means only
        // some were added to betArray, and NONE means none were.
        if (chipsRequired <= balanceBefore + prevRandBets)
            return GameUtil.RandomBet.FULL;
        if (betArray.Count > 0)
            return GameUtil.RandomBet.PARTIAL;

        return GameUtil.RandomBet.NONE;
    }

    #endregion

    #region BET_PREDICTION_BUTTON_PLOTTING

    #region SECTION_BET_BUTTON_PLOT

    /// <summary>
    /// Rebuilt on each INITIATED; D2 padding gives "00" to "99".
    /// </summary>
    void InitSec2BetSlots()
    {
        section2Slots.Clear();
        for (int i = 0; i < 100; i++)
            section2Slots.Add(i.ToString("D2"));
    }

    void InitSec3BetSlots()
    {
        section3Slots.Clear();
        for (int i = 0; i < 1000; i++)
            section3Slots.Add(i.ToString("D3"));
    }
    #endregion

    /// <summary>
    /// Only MaxLimitReachedException gets the limit message. Every other exception, including
    /// NotEnoughCoinsException, shows not-enough-points, both as the status line and as an alert
    /// popup.
    /// </summary>
    public void OnError(Exception e)
    {
        if (e is GameUtil.MaxLimitReachedException)
        {
            UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_TC.MAX_LIMIT_REACHED);
        }
        else
        {
            UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
            UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants_TC.NOT_ENOUGH_POINTS);
        }
    }
    /// <summary>
    /// Changes only interactable, not visibility. A button type not listed here is ignored.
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
    /// true shows DOUBLE and hides REPEAT; false does the opposite, so exactly one of the two is
    /// visible.
    /// </summary>
    public void SwitchDoubleBtn(bool switchs)
    {

        if (switchs)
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
    /// Callers pass the section number 1 to 3, usually as seat.Length, so the tray for that section
    /// updates.
    /// </summary>
    public void UpdateButtonControlInplay(int Seat, int curbet, bool enable)
    {
        buttonControl.GetComponent<ButtonControl_TC>().Inplay(Seat, curbet, enable);
    }

    public void UpdateButtonControlWin(int seat, string curWin)
    {
        buttonControl.GetComponent<ButtonControl_TC>().UpdateWinText(seat, curWin);
    }

    public void ResetInplayBets()
    {
        buttonControl.GetComponent<ButtonControl_TC>().ResetInplayBets();
    }

    public void CloseActiveTrays()
    {
        buttonControl.GetComponent<ButtonControl_TC>().CloseActiveTrays();
    }

    #region BUTTON_EVENTS

    void OnClearBtnClick()
    {
        CloseActiveTrays();
        SendClearRequest();
    }

    void OnDoubleBtnClick()
    {
        //Double the existing chips only if all the buttons that are already predicted don't get crossed the tableLimit set
        SendDoubleRequest(OnError);
    }

    void OnRepeatBtnClick()
    {
        //Rebet in the condition when all the buttons that had already predicted can repeat the exact same bets..
        SendRebetRequest(OnError);
    }

    /// <summary>
    /// removeMode stays set until ChangeState clears it on INITIATED, COUNTDOWN or STOP_BETTING.
    /// The REMOVE button is disabled at once and the chip highlight is hidden.
    /// </summary>
    void OnRemoveBtnClick()
    {
        removeMode = true;
        EnableGameButtons(GameUtil.ButtonType.REMOVE, false);
        betChipsController.chipHighlight.gameObject.SetActive(false);
    }

    /// <summary>
    /// Any open tray is closed before the info panel is shown.
    /// </summary>
    void OnInfoBtnClick()
    {
        CloseActiveTrays();
        infoPanel.EnablePanel(true);
    }

    #endregion

    #endregion

    #region LUCKY_DRAW

    #region TABULAR_BETTING_INFORMATION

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
        if (balanceTxt)
            balanceTxt.text = data.ToString();
    }

    /// <summary>
    /// Inserts "TC" in the middle of the id: "1234" becomes "12TC34", and the odd-length "12345"
    /// becomes "12TC345" because half rounds down. A one-character id gets "TC" appended, and an
    /// empty one becomes "TC".
    /// </summary>
    public void UpdateRoomID(string roomid)
    {
        if (roomid.Length >= 2)
        {
            int half = roomid.Length / 2;
            string firstHalf = roomid.Substring(0, half);
            string secondHalf = roomid.Substring(half, (roomid.Length - half));
            roomid = firstHalf + "TC" + secondHalf;
        }
        else
        {
            roomid = roomid + "TC";
        }
        roomIDTxt.text = roomid;
    }

    /// <summary>
    /// An empty message only hides the blinker and leaves the old text in place. Any other message
    /// replaces the text and restarts the blink animation.
    /// </summary>
    public void UpdateStatusMsg(string msg)
    {
        if (msg != "")
        {
            statusMsgTxt.text = msg;
            Blink(true);
        }
        else
            Blink(false);
    }

    public void Blink(bool enable)
    {
        if (enable)
        {
            statusBlinker.gameObject.SetActive(true);
            statusBlinker.Play("StatusBlinker");
        }
        else
        {
            statusBlinker.gameObject.SetActive(false);
        }
    }

    #endregion

    #region RESPONSE_FROM_THE_SERVER

    /// <summary>
    /// Called from UpdateLuckyResponse, so the result can arrive while the timer still runs. It
    /// waits a frame at a time until gameTime reaches 0, then shows the win amount or blanks the
    /// label. winNumer is set before StartLuckyDraw because SHOWING_RESULT reads it.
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
    /// Win data is stored before entering SPINNING. The internal SpinComplete moves to
    /// SHOWING_RESULT, which reads these fields.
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

    /// <summary>
    /// Returns without playing while the state is INITIATED.
    /// </summary>
    public void PlayMusic(GameUtil.Music music)
    {
        if (gameState == GameUtil.GameState.INITIATED)
            return;

        audioManager.PlayMusic(music);
    }


    #region PACKET_HANDLING

    /// <summary>
    /// If the balance covers the deduction, it is taken directly. If only balance plus chips in
    /// play covers it during COUNTDOWN, bets are cleared first (which refunds in-play) and then the
    /// amount is taken. Otherwise nothing is deducted.
    /// </summary>
    public void UpdateAdjustPointResponse(int data)
    {
        // Example of the second branch: balance 50, inPlay 100, data 120, during COUNTDOWN.
        // SendClearRequest moves the 100 into balance (150), then 120 is taken, leaving 30. The
        // display update, Debug.Log and status message run in every branch.
        if (balance >= data)
        {
            balance -= data;
        }
        else if (balance < data && (balance + inPlay) >= data && gameState == GameUtil.GameState.COUNTDOWN)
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
    /// Adds the amount to the shared balance and refreshes the label right away.
    /// </summary>
    public void UpdateTransferPointResponse(int data)
    {
        balance += data;
        UpdateBalance(balance);

        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been added to your balance.");
    }

    /// <summary>
    /// Sets the limits and timer, rebuilds history, then picks the phase: 5 seconds or less goes
    /// straight to STOP_BETTING, matching the no-bet timer colour. The balance and inplay
    /// parameters shadow the field and property, so the labels show the server values without
    /// storing them into GameController or inPlay. The countdown restarts after the state change
    /// because its loop runs only in COUNTDOWN or STOP_BETTING.
    /// </summary>
    public void UpdateInitResponse(int balance, int inplay, string roomID,
        int gTime, string rules,
        int singleBetL, int doubleBetL, int tripleBetL,
        bool powerSpinM, int powerSpinV,
        List<GameUtil.SpinHistory> spinHistory,
        bool gameStarted)
    {
        singleBetLimit = singleBetL;
        doubleBetLimit = doubleBetL;
        tripleBetLimit = tripleBetL;

        gameTime = gTime;

        int index = 0;
        spinHistoryDict.Clear();
        foreach (GameUtil.SpinHistory spin in spinHistory)
        {
            string lNo = spin.luckyNo;
            spinHistoryDict.Add(index, spin);

            if (index == 0)
            {
                wheelController.SetWinPos(lNo);
            }
            index++;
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
        bonusSpin = powerSpinM;
        bonusValue = bonusSpin ? powerSpinV : 1;
        UpdateBalance(balance);

        if (countdownTimerCo != null)
            StopCoroutine(countdownTimerCo);
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    /// <summary>
    /// Does the same work as UpdateInitResponse, with the same parameter shadowing and the same
    /// rule that 5 seconds or less means STOP_BETTING.
    /// </summary>
    public void UpdateReconnectResponse(int balance, int inplay, string roomID,
        int gTime, string rules,
        int singleBetL, int doubleBetL, int tripleBetL,
        bool powerSpinM, int powerSpinV,
        List<GameUtil.SpinHistory> spinHistory,
        bool gameStarted)
    {
        singleBetLimit = singleBetL;
        doubleBetLimit = doubleBetL;
        tripleBetLimit = tripleBetL;

        gameTime = gTime;

        int index = 0;
        spinHistoryDict.Clear();
        foreach (GameUtil.SpinHistory spin in spinHistory)
        {
            string lNo = spin.luckyNo;
            spinHistoryDict.Add(index, spin);

            if (index == 0)
            {
                wheelController.SetWinPos(lNo);
            }
            index++;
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
        bonusSpin = powerSpinM;
        bonusValue = bonusSpin ? powerSpinV : 1;
        UpdateBalance(balance);
        if (countdownTimerCo != null)
            StopCoroutine(countdownTimerCo);
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    /// <summary>
    /// Unlike init, bonusValue is taken as given. The new history is stored but is drawn only in
    /// SHOWING_RESULT. Any pending wait is stopped first, so only the newest result is shown.
    /// </summary>
    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount,
        GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory,
        int bal, string gID, bool powerSpinM, int powerSpinV)
    {
        bonusSpin = powerSpinM;
        bonusValue = powerSpinV;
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
    /// Shows the server's balance and in-play values, then ClearGame wipes history, tabs, bets and
    /// chip selection; balance and inPlay are not changed locally.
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

    /// <summary>
    /// Starts a new round. seatBetDict is copied into previousBetDict before
    /// ChangeState(COUNTDOWN), because the SendClearRequest inside it empties seatBetDict. inPlay
    /// is zeroed first, so that clear returns nothing to balance. The new countdown enumerator is
    /// started only after the state becomes COUNTDOWN, because its loop exits in any other state.
    /// </summary>
    public void UpdateResetResponse(string roomID, int gTime)
    {
        wheelController.ShowBonusOnReset();
        if (countdownTimerCo != null)
            StopCoroutine(countdownTimerCo);

        countdownTimerCo = StartCountdown();
        UpdateBalance(balance);
        inPlay = 0;


        // The snapshot and REPEAT are updated only when the ended round had bets; otherwise the
        // older snapshot is kept.
        if (seatBetDict.Count > 0)
        {
            EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
            previousBetDict.Clear();
            foreach (KeyValuePair<string, int> bet in seatBetDict)
            {
                previousBetDict.Add(bet.Key, bet.Value);
            }
        }

        ResetBetButtons();

        tripleTabManager.ResetTabs();
        UpdateRoomID(roomID);
        gameTime = gTime;
        UpdateTimer(gameTime, GameUtil.TimeFormat.SEC);
        // Sets the lagProcessed flag on GameController.Instance back to false.
        GameController.Instance.lagProcessed = false;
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
    /// Each seat's amount is replaced by the server value; Remove followed by Add behaves like
    /// assignment. The labels then show the server balance and in-play without storing them
    /// locally.
    /// </summary>
    public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
    {
        if (seatsChipsArr != null && seatsChipsArr.Count > 0)
        {
            foreach (SFSObject bet in seatsChipsArr)
            {
                string seat = bet.GetText("seat");
                int chip = bet.GetInt("bet");

                UpdateChipsOnSeat(seat, chip);
                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chip);
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
    {

    }

    /// <summary>
    /// Uses the same replace-per-seat rule as the rebet response: the server amount becomes the
    /// seat total.
    /// </summary>
    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
    {
        if (bets != null && bets.Count > 0)
        {
            foreach (SFSObject bet in bets)
            {
                int chip = bet.GetInt("bet");
                string seat = bet.GetText("seat");

                UpdateChipsOnSeat(seat, chip);

                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chip);
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    /// <summary>
    /// A seat whose returned chip value is 0 or less is dropped from seatBetDict, while its button
    /// still shows that value. CLEAR and DOUBLE are disabled once no seats remain.
    /// </summary>
    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
        if (undobets != null && undobets.Count > 0)
        {
            foreach (SFSObject bet in undobets)
            {
                int chip = bet.GetInt("bet");
                string seat = bet.GetText("seat");

                UpdateChipsOnSeat(seat, chip);
                seatBetDict.Remove(seat);

                if (chip > 0)
                {
                    seatBetDict.Add(seat, chip);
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

    /// <summary>
    /// Applies the server's random picks as the new totals on their seats.
    /// </summary>
    public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
    {
        if (randomBets != null && randomBets.Count > 0)
        {
            foreach (SFSObject bet in randomBets)
            {
                int chip = bet.GetInt("bet");
                string seat = bet.GetText("seat");

                UpdateChipsOnSeat(seat, chip);

                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chip);
            }
        }

        UpdateBalance(bal);
        UpdateInPlayChips(betInplay);
    }

    public void UpdatePaySlipResponse(string cmd, SFSObject obj)
    {

    }

    /// <summary>
    /// A server report of no chips in play triggers a local clear, which acts only during
    /// COUNTDOWN.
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
    /// Bets go to the server only here, as one request built from seatBetDict; the other Send
    /// methods in this class change only local state. The state is switched first, so no local bet
    /// can change the dictionary afterwards.
    /// </summary>
    public void UpdateStopBettingResponse()
    {
        ChangeState(GameUtil.GameState.STOP_BETTING);
        SendAllBetRequest();
    }




    /// <summary>
    /// Ticks once per second: gameTime 20 gives 20 ticks. It exits when time runs out or the state
    /// leaves COUNTDOWN and STOP_BETTING. Reaching 0 sets STOP_COUNTDOWN, which has no case in
    /// ChangeState.
    /// </summary>
    public IEnumerator StartCountdown()
    {
        while (gameTime > 0 && ((gameState == GameUtil.GameState.COUNTDOWN) || (gameState == GameUtil.GameState.STOP_BETTING)))
        {
            yield return new WaitForSeconds(1);
            UpdateGameTimer(1, false);


            if (gameTime <= 0)
            {
                ChangeState(GameUtil.GameState.STOP_COUNTDOWN);
            }
        }
    }


    /// <summary>
    /// Never lets gameTime go below 0. Passing hide as true lowers the time without redrawing the
    /// label.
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
    /// Sets the text and colour: above 15 seconds uses the normal colour, 6 to 15 the last-chance
    /// colour and 5 or below the no-bet colour. MIN_SEC example: 75 becomes "01:15". The "00"
    /// format rounds fractional seconds.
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
                float seconds = secs - (minutes * 60);
                timerTxt.text = minutes.ToString("00") + ":" + seconds.ToString("00");
                break;
        }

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
    }
    #endregion

    #endregion

    #endregion


    #region SEND_REQUESTS_TO_THE_SERVER

    /// <summary>
    /// Each entry is an object with "seat" as text and "bet" as an int, sent under "bets" with cmd
    /// "bet" through the "bet" extension request.
    /// </summary>
    public void SendAllBetRequest()
    {
        ISFSArray allBet = new SFSArray();

        foreach (KeyValuePair<string, int> bet in seatBetDict)
        {
            ISFSObject setData = new SFSObject();
            setData.PutText("seat", bet.Key);
            setData.PutInt("bet", bet.Value);
            allBet.AddSFSObject(setData);
        }

        ISFSObject userRequest = new SFSObject();
        userRequest.PutSFSArray("bets", allBet);
        userRequest.PutUtfString("cmd", "bet");

        SFSConnect.Instance.SendExtensionRequest("bet", userRequest);
    }

    /// <summary>
    /// chip is the new total shown on the seat, not an increment. Any bet change hides the win
    /// label.
    /// </summary>
    void UpdateChipsOnSeat(string seatNo, int chip)
    {
        EnableWinLabel(false);

        if (seatNo.Length == 3)
        {
            int index = Convert.ToInt32(seatNo.Substring(0, 1));
            tripleTabManager.GetTabById(index).transform.Find(seatNo).GetComponent<Button_TC>().ValueUpdates(chip, false);
        }
        else
        {
            if (GameObject.Find(seatNo).GetComponent<Button_TC>())
            {
                GameObject.Find(seatNo).GetComponent<Button_TC>().ValueUpdates(chip, false);
            }
        }
    }

    /// <summary>
    /// Adds the selected chip to the seat. Validation comes first, so a throw changes nothing.
    /// Example: seat "7" holds 20 and the chip is 10, so the seat becomes 30, balance drops by 10
    /// and inPlay rises by 10.
    /// </summary>
    public void SendBetRequest(string seat, Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                //getting your current selected chip betValue 
                int currentBet = betChipsController.curSelectedChip;
                ValidateSingleBet(currentBet, seat);
                inPlay += currentBet;
                balance -= currentBet;

                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                //Single Seat wise bet updation
                int existingBetOnSeat = 0;
                if (seatBetDict.ContainsKey(seat))
                {
                    existingBetOnSeat = seatBetDict[seat];
                }

                existingBetOnSeat += currentBet;
                seatBetDict[seat] = existingBetOnSeat;
                UpdateChipsOnSeat(seat, existingBetOnSeat);

                //Update button controll section of clicked Btn floating Trays
                UpdateButtonControlInplay(seat.Length, currentBet, true);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Sets the seat to exactly currentBet, refunding the old amount first. Example: the seat had
    /// 30 and balance is 100, so after the refund balance is 130, then 130 minus 50 leaves 80.
    /// ValidateSingleBet still adds currentBet to the existing amount for the limit and compares
    /// currentBet with balance before the refund.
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

    /// <summary>
    /// Bets the selected chip on ten seats at once. For a row, name is the tens digit: DOUBLE "3"
    /// gives "30" to "39". For a column, it is the units digit: "3" gives "03", "13" up to "93".
    /// TRIPLE adds tab*100, so tab 4, row "7" gives "470" to "479". ValidateMultiBet checks all ten
    /// seats before any change.
    /// </summary>
    public void SendBetArrayRequest(GroupBtn_TC.Section section, bool row, int tab, string name, Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                int totalChipCounts = 0;
                int chip = betChipsController.curSelectedChip;
                string seat = null;
                ValidateMultiBet(section, row, tab, name);

                for (int i = 0; i < 10; i++)
                {
                    seat = null;
                    if (row)
                    {
                        switch (section)
                        {
                            case GroupBtn_TC.Section.DOUBLE:
                                seat = (i + (Convert.ToInt32(name) * 10)).ToString("D2");
                                break;
                            case GroupBtn_TC.Section.TRIPLE:
                                seat = ((tab == 0 ? 0 : (tab * 100)) + (i + (Convert.ToInt32(name) * 10))).ToString("D3");
                                break;
                        }
                    }
                    else
                    {
                        switch (section)
                        {
                            case GroupBtn_TC.Section.DOUBLE:
                                seat = (i * 10 + Convert.ToInt32(name)).ToString("D2");
                                break;
                            case GroupBtn_TC.Section.TRIPLE:
                                seat = ((tab == 0 ? 0 : (tab * 100)) + (i * 10 + Convert.ToInt32(name))).ToString("D3");
                                break;
                        }
                    }

                    chip = betChipsController.curSelectedChip;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        chip += seatBetDict[seat];
                    }


                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict[seat] = chip;

                    totalChipCounts += betChipsController.curSelectedChip;
                    UpdateButtonControlInplay(seat.Length, betChipsController.curSelectedChip, true);
                }

                balance -= totalChipCounts;
                inPlay += totalChipCounts;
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

    #region RANDOM_BET_REQUEST
    //After gathering the seat data and the array of those seats, we can finally initiate the Random Bet
    public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            if (betArray.Count > 0)
            {
                foreach (string seat in prevBetSeatList)
                {
                    seatBetDict.Remove(seat);
                    UpdateChipsOnSeat(seat, 0);

                    // Once seatBetDict becomes empty, the trays are reset.
                    if (seatBetDict.Count == 0)
                    {
                        ResetInplayBets();
                        UpdateButtonControlInplay(seat.Length, 0, true);
                    }
                }
            }

            ISFSObject requestObj = new SFSObject();
            requestObj.PutSFSArray("bets", betArray);
            requestObj.PutInt("section", section);
            requestObj.PutInt("tab_index", tripleBetTabIndex);
            requestObj.PutUtfString("cmd", "randomBet");
            balance += prevRandBets;
            inPlay -= prevRandBets;

            int totChips = 0;
            bool maxLimitReached = false;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject bet in betArray)
                {
                    bool maxLimitReachedSeat = false;
                    int chip = bet.GetInt("bet");
                    string seat = bet.GetText("seat");
                    switch (seat.Length)
                    {
                        case 1:
                            if (chip > singleBetLimit)
                            {
                                maxLimitReachedSeat = true;
                            }
                            break;
                        case 2:
                            if (chip > doubleBetLimit)
                            {
                                maxLimitReachedSeat = true;
                            }
                            break;
                        case 3:
                            if (chip > tripleBetLimit)
                            {
                                maxLimitReachedSeat = true;
                            }
                            break;
                    }

                    if (!maxLimitReachedSeat)
                    {
                        seatBetDict[seat] = chip;
                        UpdateChipsOnSeat(seat, chip);
                        totChips += chip;
                        UpdateButtonControlInplay(section, betChipsController.curSelectedChip, true);
                    }
                    else
                    {
                        maxLimitReached = maxLimitReachedSeat;
                    }
                }
            }


            balance -= totChips;
            inPlay += totChips;
            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if (maxLimitReached)
            {
                UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
            }
        }
    }
    #endregion

    /// <summary>
    /// Walks seatBetDict in enumeration order with a running total of the current amounts, and
    /// doubles only seats whose cumulative total still fits balance. Example: balance 50 and bets A
    /// 20, B 40, C 10 give totals 20, 60 and 70, so only A doubles; C is skipped even though it
    /// alone would fit. A doubled seat costs its current amount, and a seat over its limit is
    /// skipped.
    /// </summary>
    public void SendDoubleRequest(Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                ValidateDoubleBet();
                int totalChipsRequired = 0;
                List<string> keysToDouble = new List<string>();

                foreach (KeyValuePair<string, int> bet in seatBetDict)
                {
                    totalChipsRequired += bet.Value;
                    if (totalChipsRequired <= balance)
                    {
                        keysToDouble.Add(bet.Key);
                    }
                }

                Debug.Log("chipsRequired after: " + totalChipsRequired);

                int edittedMoney = 0;
                bool maxLimitReached = false;
                foreach (string key in keysToDouble)
                {
                    bool maxLimitReachedSeat = false;
                    int currentBet = 0;

                    if (seatBetDict.ContainsKey(key))
                    {
                        currentBet = seatBetDict[key];
                    }

                    int doubledChips = currentBet * 2;
                    Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: " + tripleBetLimit);
                    switch (key.Length)
                    {
                        case 1:
                            if (doubledChips > singleBetLimit)
                            {
                                maxLimitReachedSeat = true;
                            }
                            break;
                        case 2:
                            if (doubledChips > doubleBetLimit)
                            {
                                maxLimitReachedSeat = true;
                            }
                            break;
                        case 3:
                            if (doubledChips > tripleBetLimit)
                            {
                                maxLimitReachedSeat = true;
                            }
                            break;
                    }

                    if (!maxLimitReachedSeat)
                    {
                        UpdateChipsOnSeat(key, doubledChips);
                        UpdateButtonControlInplay(key.Length, currentBet, true);
                        seatBetDict[key] = doubledChips;
                        edittedMoney += currentBet;
                    }
                    else
                    {
                        maxLimitReached = maxLimitReachedSeat;
                    }
                }

                Debug.Log("chipsRequired: " + totalChipsRequired + ", balance: " + balance);
                if (totalChipsRequired > balance)
                {
                    UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
                }
                // Set after the balance message, so when both apply the limit message is the one
                // left on screen.
                if (maxLimitReached)
                {
                    UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
                }

                balance -= edittedMoney;
                inPlay += edittedMoney;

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
    /// Refunds every current bet, then places the previous round's bets exactly as stored, and
    /// finally disables REPEAT so it is used at most once per round until another reset or clear
    /// enables it.
    /// </summary>
    public void SendRebetRequest(Action<Exception> onError)
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            try
            {
                // ValidateRebet checks the previous round's total against the balance plus the
                // current bets, which are refunded below.
                ValidateRebet();
                int totalChipsRequiredForRebet = 0;
                int totalChipsToBeClearForRebet = 0;
                List<string> undoSeats = new List<string>();
                foreach (KeyValuePair<string, int> bet in seatBetDict)
                {
                    totalChipsToBeClearForRebet += bet.Value;
                    undoSeats.Add(bet.Key);
                }

                // Zeroing each seat redraws its button and tray before the dictionary is emptied.
                foreach (string undoS in undoSeats)
                {
                    seatBetDict[undoS] = 0;
                    UpdateChipsOnSeat(undoS, 0);
                    UpdateButtonControlInplay(undoS.Length, 0, false);
                }

                balance += totalChipsToBeClearForRebet;
                inPlay -= totalChipsToBeClearForRebet;
                seatBetDict.Clear();
                foreach (KeyValuePair<string, int> bet in previousBetDict)
                {
                    int chip = bet.Value;
                    string seat = bet.Key;
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict[seat] = chip;

                    totalChipsRequiredForRebet += chip;
                    UpdateButtonControlInplay(seat.Length, chip, true);
                }

                balance -= totalChipsRequiredForRebet;
                inPlay += totalChipsRequiredForRebet;

                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    #endregion

    #region VALIDATIONS

    //SINGLE
    void ValidateSingleBet(int bet, string seat)
    {
        if (bet > balance)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }

        int existingBetOnSeat = 0;
        if (seatBetDict.ContainsKey(seat))
        {
            existingBetOnSeat = seatBetDict[seat];
        }

        existingBetOnSeat += bet;
        switch (seat.Length)
        {
            case 1:
                if (existingBetOnSeat > singleBetLimit)
                {
                    throw new GameUtil.MaxLimitReachedException();
                }
                break;
            case 2:
                if (existingBetOnSeat > doubleBetLimit)
                {
                    throw new GameUtil.MaxLimitReachedException();
                }
                break;
            case 3:
                if (existingBetOnSeat > tripleBetLimit)
                {
                    throw new GameUtil.MaxLimitReachedException();
                }
                break;
        }
    }

    /// <summary>
    /// Builds the same pool and previous-bet total as GenRandomBet, then counts how many picks fit.
    /// It throws only when none do: the selected chip exceeds balance plus prevRandBets, or
    /// randBetChip is 0.
    /// </summary>
    public void ValidateRandBet(int section, int randBetChip)
    {
        List<string> totSeatSlots = null; //section 2 or 3
        List<string> randomSlots = new List<string>();
        int max = 0;

        if (section == 2)
        {
            max = section2Slots.Count;
            totSeatSlots = new List<string>(section2Slots);
        }
        else if (section == 3)
        {
            int min = (tripleTabManager.currentTab) * 100;
            max = (tripleTabManager.currentTab + 1) * 100;
            totSeatSlots = new List<string>();

            for (int i = min; i < max; i++)
                totSeatSlots.Add(section3Slots[i]);
        }

        int prevRandBets = 0;

        foreach (string seat in totSeatSlots)
        {
            if (seatBetDict.ContainsKey(seat))
            {
                prevRandBets += seatBetDict[seat];
            }
        }


        for (int i = 0; i < randBetChip; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, totSeatSlots.Count);
            string randSeat = totSeatSlots[randomIndex];
            randomSlots.Add(randSeat);
            totSeatSlots.Remove(randSeat);
        }

        int chipsRequired = 0;
        int count = 0;
        foreach (string seat in randomSlots)
        {
            chipsRequired += betChipsController.curSelectedChip;
            if (chipsRequired <= balance + prevRandBets)
            {
                count++;
            }
        }

        if (count <= 0)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
    }

    //MULTI
    public void ValidateMultiBet(GroupBtn_TC.Section section, bool row, int tab, string seatName)
    {
        int chipsRequired = betChipsController.curSelectedChip * 10;
        string seat = null;

        if (chipsRequired > balance)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }

        for (int i = 0; i < 10; i++)
        {
            int chip = betChipsController.curSelectedChip;
            seat = null;
            if (row)
            {
                switch (section)
                {
                    case GroupBtn_TC.Section.DOUBLE:
                        seat = (i + (Convert.ToInt32(seatName) * 10)).ToString("D2");
                        break;
                    case GroupBtn_TC.Section.TRIPLE:
                        seat = ((tab == 0 ? 0 : (tab * 100)) + (i + (Convert.ToInt32(seatName) * 10))).ToString("D3");
                        break;
                }
            }
            else
            {
                switch (section)
                {
                    case GroupBtn_TC.Section.DOUBLE:
                        seat = (i * 10 + Convert.ToInt32(seatName)).ToString("D2");
                        break;
                    case GroupBtn_TC.Section.TRIPLE:
                        seat = ((tab == 0 ? 0 : (tab * 100)) + (i * 10 + Convert.ToInt32(seatName))).ToString("D3");
                        break;
                }
            }

            try
            {
                ValidateSingleBet(chip, seat);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                throw e;
            }
        }
    }

    /// <summary>
    /// Uses the same cumulative walk as SendDoubleRequest and throws when not even the first seat
    /// fits, which also covers an empty seatBetDict.
    /// </summary>
    public void ValidateDoubleBet()
    {
        int totalChipsRequired = 0;
        List<string> keysToDouble = new List<string>();

        foreach (KeyValuePair<string, int> bet in seatBetDict)
        {
            totalChipsRequired += bet.Value;
            if (totalChipsRequired <= balance)
            {
                keysToDouble.Add(bet.Key);
            }
        }

        if (keysToDouble.Count <= 0)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Example: the previous round totals 300, current bets 100 and balance 250. The check is 300
    /// against 350, which passes.
    /// </summary>
    public void ValidateRebet()
    {
        int totalChipsToBeClearForRebet = 0;
        foreach (KeyValuePair<string, int> bet in seatBetDict)
        {
            totalChipsToBeClearForRebet += bet.Value;
        }

        int chipsRequired = 0;
        foreach (KeyValuePair<string, int> bet in previousBetDict)
        {
            chipsRequired += bet.Value;
        }

        if (chipsRequired > balance + totalChipsToBeClearForRebet)
        {
            throw new GameUtil.NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Acts only in COUNTDOWN. It returns all of inPlay to balance, resets the trays for sections 1
    /// to 3, closes the tabs and empties seatBetDict. REPEAT is shown and enabled only when a
    /// previous round's snapshot exists; otherwise a disabled DOUBLE is shown.
    /// </summary>
    public void SendClearRequest()
    {
        if (gameState == GameUtil.GameState.COUNTDOWN)
        {
            balance += inPlay;
            inPlay = 0;

            UpdateInPlayChips(inPlay);
            UpdateBalance(balance);

            ResetInplayBets();

            for (int i = 1; i < 4; i++)
                UpdateButtonControlInplay(i, 0, false);

            CloseActiveTrays();
            tripleTabManager.ResetTabs();

            seatBetDict.Clear();
            foreach (Button_TC button in betButtons)
            {
                button.Clear();
            }

            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            EnableGameButtons(GameUtil.ButtonType.REPEAT, previousBetDict.Count > 0);
            SwitchDoubleBtn(previousBetDict.Count <= 0);
        }
    }

    /// <summary>
    /// lastBet is always refunded, even when it is 0. The seat is reduced only when lastBet is
    /// above 0, and then it must already be in seatBetDict, or the indexer throws
    /// KeyNotFoundException. The tray is then refreshed with the currently selected chip.
    /// </summary>
    public void SendClearSingleBetRequest(int lastBet, string seat)
    {
        balance += lastBet;
        inPlay -= lastBet;

        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);

        if (lastBet > 0)
        {
            int chip = seatBetDict[seat];
            chip -= lastBet;
            seatBetDict[seat] = chip;
            OnUndo(seat, chip);
        }

        int currentBet = betChipsController.curSelectedChip;
        UpdateButtonControlInplay(seat.Length, currentBet, true);
    }

    /// <summary>
    /// Looks up the seat the same way as UpdateChipsOnSeat and passes the remaining net chips to
    /// the button's OnUndo.
    /// </summary>
    void OnUndo(string seat, int netChips)
    {
        if (seat.Length == 3)
        {
            int index = Convert.ToInt32(seat.Substring(0, 1));
            tripleTabManager.GetTabById(index).transform.Find(seat).GetComponent<Button_TC>().OnUndo(netChips);
        }
        else
        {
            if (GameObject.Find(seat).GetComponent<Button_TC>())
            {
                GameObject.Find(seat).GetComponent<Button_TC>().OnUndo(netChips);
            }
        }
    }

    /// <summary>
    /// Subtracts each entry from its seat and drops the seat at 0 or below. Every key must already
    /// be in seatBetDict, or the indexer throws. The summed amount goes back to balance in one
    /// step.
    /// </summary>
    public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
    {
        int existingBetOnSeat;
        int totChips = 0;
        if (betArray != null && betArray.Count > 0)
        {
            foreach (KeyValuePair<string, int> bet in betArray)
            {
                int chip = bet.Value;
                string seat = bet.Key;

                totChips += chip;

                existingBetOnSeat = seatBetDict[seat];

                existingBetOnSeat -= chip;
                seatBetDict[seat] = existingBetOnSeat;
                OnUndo(seat, existingBetOnSeat);
                if (existingBetOnSeat <= 0)
                    seatBetDict.Remove(seat);

                UpdateButtonControlInplay(seat.Length, existingBetOnSeat, true);
            }
        }

        balance += totChips;
        inPlay -= totChips;
        UpdateBalance(balance);
        UpdateInPlayChips(inPlay);

        if (seatBetDict.Count <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }
    }

    #endregion

    #region EXTRAS_AND_UPDATES

    /// <summary>
    /// Sets the state directly, bypassing ChangeState, so no UI changes. StartCountdown exits at
    /// its next check, and the Send methods stop acting.
    /// </summary>
    public void StopGame()
    {
        gameState = GameUtil.GameState.STOP_COUNTDOWN;
    }

    /// <summary>
    /// Resets the tabs and opens tab 0, empties the bets and history and selects the first chip.
    /// balance and inPlay are left untouched.
    /// </summary>
    public void ClearGame()
    {
        ClearSpinHistory();
        tripleTabManager.ResetTabs();
        tripleTabManager.TabClicked(0);
        seatBetDict.Clear();
        ResetBetButtons();
        betChipsController.ResetChips();
        //re-initialize all the values
        betChipsController.SelectChip(0);
    }

    /// <summary>
    /// Rebuilds the history dictionary with indices in list order; the score card is redrawn
    /// elsewhere.
    /// </summary>
    void UpdateSpinHistory(List<GameUtil.SpinHistory> spinHistory)
    {
        spinHistoryDict.Clear();
        int index = 0;
        foreach (GameUtil.SpinHistory spin in spinHistory)
        {
            spinHistoryDict.Add(index, spin);
            index++;
        }
    }

    public void ClearSpinHistory()
    {
        scoreCard.Reset();
        spinHistoryDict.Clear();
    }

    /// <summary>
    /// Clears every registered button and sums the bets held on their seats. CLEAR and DOUBLE are
    /// disabled when that sum is 0, and INFO is always enabled. In COUNTDOWN this runs after
    /// SendClearRequest has emptied seatBetDict, so both are disabled there.
    /// </summary>
    public void ResetBetButtons()
    {
        int curBetInHand = 0;
        foreach (Button_TC button in betButtons)
        {
            button.Clear();
            if (seatBetDict.ContainsKey(button.seat))
            {
                curBetInHand += seatBetDict[button.seat];
            }
        }

        if (curBetInHand <= 0)
        {
            EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
        }
        EnableGameButtons(GameUtil.ButtonType.INFO, true);
    }

    #endregion
}
