/*
 * Runs one round-based betting table in Unity. It keeps the player's stakes per seat in local
 * dictionaries, keeps the balance and in-play totals in step as bets are placed, doubled,
 * repeated, randomised, undone or cleared, and pushes both totals to the UI. Server replies arrive
 * through the Update...Response methods, which set the countdown time and drive the ChangeState
 * machine. The StartCountdown coroutine takes a second off gameTime on each tick and closes
 * betting at five seconds. A lucky-number reply waits in WaitForGameOver until the clock reaches
 * zero, then spins the wheel, and SpinComplete shows the result and returns to COUNTDOWN. The
 * balance itself is stored on GameController.Instance, so every change made here also changes that
 * shared value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using Aptitude;
using System.Linq;
using Sfs2X.Entities.Data;
using GameUtil;
using Sfs2X.Entities;

namespace SC1
{
    /// <summary>
    /// The audioManager property calls GetComponent on every access, so the AudioManager_SC has to
    /// be on this same GameObject. This attribute makes Unity add one when the script is attached.
    /// </summary>
    [RequireComponent(typeof(AudioManager_SC))]
    public class GameSC : MonoBehaviour, GameCentre
    {
        /// <summary>
        /// The current round phase. PlayMusic reads it, and every bet-changing Send... method does
        /// nothing unless it equals COUNTDOWN.
        /// </summary>
        private GameState gameState;
        /// <summary>
        /// Chooses between the normal and printer paths in several switches. InitGame sets it to
        /// NORMAL.
        /// </summary>
        private GameDeviceType deviceType;
        /// <summary>
        /// SESSION while bets are open and SPINNING once a lucky number has arrived.
        /// UpdateResetResponse accepts a reset while it is SPINNING, even if the clock has not
        /// reached zero.
        /// </summary>
        private GameSpinState gameSpinState;

        #region variables
        [Space]
        private readonly object lock_ = new object();
        [Header("Wheel Components")]
        public WheelController_SC wheelController;

        [Header("Button Components")]
        public Button_SC[] betButton;
        public GroupBtn_SC[] rowButton;
        public GroupBtn_SC[] columnButton;
        [Space]
        internal static List<Button_SC> betButtons = new List<Button_SC>();
        /// <summary>
        /// Static list of group buttons that DisablePlay walks. INITIATED clears it along with
        /// betButtons.
        /// </summary>
        public static List<GroupBtn_SC> grpBetButtons = new List<GroupBtn_SC>();
        [Space]
        public GameObject chipVPrefab;
        [Space]
        public Transform betBtnContainer;
        [Space]
        public Sprite normalSprite;
        public Sprite betSprite;
        public Sprite winSprite;
        public Sprite betGlowSprite;
        [Space]
        [Header("Buttons")]
        public Button clearBtn;
        public Button repeatBtn;
        public Button doubleBtn;
        public Button infoBtn;
        public Button exitBtn;
        [Space]
        public Sprite buttonSprite;
        [Space]
        [Header("Bet Chips")]
        public BetChipController_SC betChipsController;
        [Space]
        [Header("Timer Components")]
        [Range(0, 180)] public int gameTime;
        /// <summary>
        /// Denominator for the timer fill, set to 90 by InitGame. With 30 seconds left the fill is
        /// 1 - 30/90, about 0.67.
        /// </summary>
        int totalGameTime;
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
        public Text winLabelTxt;
        public Text winTxt;
        public Text balanceTxt;
        public Text roomIDTxt;
        [Space]
        [Header("StatusMsg")]
        public InstructionPanel_SC instructionPanel;
        [Space]
        public ScoreCard_SC scoreCard;
        [Space]
        public GameObject buttonBlocker;
        [Space]
        [Header("Info Components")]
        public Transform infoLayer;
        public Windialog_SC winDialog;
        public InfoPanel_SC infoPanel;
                
        /// <summary>
        /// Spin history keyed by position in the server's list. The entry at key 0 is the one the
        /// init and reconnect handlers pass to SetWinPos.
        /// </summary>
        private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();

        /// <summary>
        /// Chips staked this round. Every local bet operation moves the same amount between this
        /// and balance, so their sum stays unchanged until a server reply or a clear resets them.
        /// </summary>
        int inPlay;
        internal AudioManager_SC audioManager { get { return GetComponent<AudioManager_SC>(); } }
        /// <summary>
        /// Marker inserted into the middle of the room ID by UpdateRoomID.
        /// </summary>
        public string gameIDMark;

        /// <summary>
        /// Written into the drawTime label by the init and reconnect handlers.
        /// </summary>
        [HideInInspector] public string nextSpin;
        [HideInInspector] public string nextSpinHis;
        [HideInInspector] public string ticketID;

        /// <summary>
        /// Bonus mode and multiplier passed to the wheel in StartLuckyDraw. The init and reconnect
        /// handlers force bonusValue to 1 when the mode is off. The lucky and bonus responses store
        /// it as received.
        /// </summary>
        public bool bonusSpin;
        public int bonusValue;

        /// <summary>
        /// winTotal and totalWinAmount are stored by StartLuckyDraw and read in SHOWING_RESULT,
        /// which shows the win display only when totalWinAmount is above zero.
        /// </summary>
        TotalWinAmount winTotal;
        int totalWinAmount;
        string winNumer;

        /// <summary>
        /// Per-seat caps picked by the length of the seat name: one, two or three characters. The
        /// random and double bet paths check them, and the init, reconnect and server handlers set
        /// them.
        /// </summary>
        int singleBetLimit;
        int doubleBetLimit;
        int tripleBetLimit;

        public int gameTimeR { get { return gameTime; } set { gameTime = value; } }
        public string gameNameR { get { return gameName; } }
        /// <summary>
        /// Created empty each time the INITIATED state runs.
        /// </summary>
        public List<int> allClaimTickets { get; set; }

        public Text currentTime;
        public Text gameVersion;
        /// <summary>
        /// Paired by index with randomBetValues in InitRandomBetButton, so the button at position 0
        /// picks 4 seats, position 1 picks 6, and so on.
        /// </summary>
        public Button[] randButton;

        [Header("Printer Components")]
        public GameObject drawTimePanel;
        public Text drawTime;
        [Space]
        public Sprite rulesPage;
        [Space]
        public GameObject printerToggles;
        public Toggle autoClaimToggle;
        public Toggle printT;
        /// <summary>
        /// Created empty each time the INITIATED state runs.
        /// </summary>
        public List<GameHistory> gameHistoryList { get; set; }

        public string spinID { get; set; }

        /// <summary>
        /// Sixteen two-digit seat names built by InitSec1BetSlots. The random bet paths for section
        /// 1 draw from a copy of this list.
        /// </summary>
        public List<string> section1Slots = new List<string>();

        //StoredBets
        public Dictionary<string, int> seatBetDict = new Dictionary<string, int>();
        /// <summary>
        /// Snapshot of seatBetDict taken when betting opens (EnableBettingState) and before a
        /// printer bet is sent. SendRebetRequest restores the stakes from it, and ValidateRebet
        /// prices it.
        /// </summary>
        public Dictionary<string, int> previousBetDict = new Dictionary<string, int>();
        /// <summary>
        /// Group stakes keyed by the group's GameObject name. SendAllBetRequest looks each key up
        /// with GameObject.Find, so every key must name an active group object.
        /// </summary>
        public Dictionary<string, int> groupBetDict = new Dictionary<string, int>();
        /// <summary>
        /// Copy of groupBetDict kept on the printer path when bets are sent.
        /// </summary>
        public Dictionary<string, int> previousGroupBet = new Dictionary<string, int>();

        [Space]
        public GameObject balanceAnim;
        /// <summary>
        /// Reads and writes GameController.Instance.playerBalance directly, so there is no local
        /// copy to keep in step. Each assignment changes the shared value at once.
        /// </summary>
        public int balance
        {
            get { return GameController.Instance.playerBalance; }
            set { GameController.Instance.playerBalance = value; }
        }

        /// <summary>
        /// The WaitForGameOver run that is currently waiting. It is kept so a newer lucky reply can
        /// stop it before starting its own.
        /// </summary>
        private IEnumerator waitForGame;
        /// <summary>
        /// The running countdown. Each handler that restarts the clock stops the stored one first,
        /// because two live loops would each take a second per tick.
        /// </summary>
        private IEnumerator countdownTimerCo;
        /// <summary>
        /// Number of seats picked by each random button, not chip values. The largest, 10, fits
        /// within the 16 section-1 slots that are drawn from without replacement.
        /// </summary>
        private int[] randomBetValues = { 4, 6, 8, 10 };

        /// <summary>
        /// Ignores the toggle's new value and forwards to AutoClaim.
        /// </summary>
        public void AutoClaimToggle()
        {
            AutoClaim();
        }

        /// <summary>
        /// Ignores the toggle's new value and asks UIManager to save the user details.
        /// </summary>
        public void PrintToggle()
        {
            UIManager.Instance.SaveUserDetails();
        }
        #endregion

        /// <summary>
        /// Refreshes the clock label each frame with the local date and a 12-hour time that
        /// includes the AM/PM marker.
        /// </summary>
        void Update()
        {
            currentTime.text = DateTime.Now.ToString("dd-MM-yyyy") + "   " + DateTime.Now.ToString("hh:mm:ss tt");
        }

        #region GameState

        /// <summary>
        /// Stores the new state first, so code called from within a branch sees it, then runs that
        /// state's side effects. STOP_COUNTDOWN has no branch and only sets the field.
        /// SHOWING_RESULT calls back into ChangeState to reach COUNTDOWN.
        /// </summary>
        void ChangeState(GameState state)
        {
            gameState = state;

            switch (state)
            {
                case GameState.INITIATED:

                    // Full reset run once per InitGame. It rebuilds the lists, rebinds the
                    // listeners and returns every panel, chip and label to its starting look.
                    gameVersion.text = "V " + Application.version;

                    gameHistoryList = new List<GameHistory>();
                    allClaimTickets = new List<int>();
                    switch (deviceType)
                    {
                        // The printer layout shows the auto-claim and print toggles and hides the
                        // draw-time panel. Listeners are removed before being added so that a
                        // repeated initialisation leaves one handler per toggle.
                        case GameDeviceType.PRINT:
                            drawTimePanel.SetActive(false);
                            printerToggles.SetActive(true);
                            autoClaimToggle.onValueChanged.RemoveAllListeners();
                            autoClaimToggle.onValueChanged.AddListener((bool changed) => AutoClaimToggle());
                            printT.onValueChanged.RemoveAllListeners();
                            printT.onValueChanged.AddListener((bool changed) => PrintToggle());
                            break;
                        case GameDeviceType.NORMAL:
                            drawTimePanel.SetActive(false);
                            printerToggles.SetActive(false);
                            break;
                    }

                    audioManager.StopWheelSpin();
                    infoPanel.EnablePanel(false);

                    // The static lists are emptied here, so they hold only buttons registered
                    // after this reset.
                    betButtons.Clear();
                    grpBetButtons.Clear();

                    // As with the toggles, a repeated initialisation replaces the listeners.
                    clearBtn.onClick.RemoveAllListeners();
                    doubleBtn.onClick.RemoveAllListeners();
                    repeatBtn.onClick.RemoveAllListeners();
                    infoBtn.onClick.RemoveAllListeners();
                    exitBtn.onClick.RemoveAllListeners();
                    clearBtn.onClick.AddListener(() => { OnClearBtnClick(); PlayMusic(Music.UNDO); });
                    doubleBtn.onClick.AddListener(() => { OnDoubleBtnClick(); PlayMusic(Music.BUTTON); });
                    repeatBtn.onClick.AddListener(() => { OnRepeatBtnClick(); PlayMusic(Music.BUTTON); });
                    infoBtn.onClick.AddListener(() => { OnInfoBtnClick(); PlayMusic(Music.BUTTON); });
                    exitBtn.onClick.AddListener(() => { PlayMusic(Music.BUTTON); OnExitBtnClick(); });      

                    // Info, Clear, Repeat and Double stay disabled until a round starts. COUNTDOWN
                    // turns Info back on, and Clear, Repeat and Double are enabled by the paths
                    // that place or snapshot bets.
                    EnableGameButtons(ButtonType.INFO, false);
                    EnableGameButtons(ButtonType.CLEAR, false);
                    EnableGameButtons(ButtonType.REPEAT, false);
                    EnableGameButtons(ButtonType.DOUBLE, false);

                    wheelController.Reset();

                    // Each run instantiates a new value chip under every row, column and bet
                    // button.
                    InitButtonPanels();
                    // The blocker covers the betting controls until EnableBettingState lifts it.
                    EnableBlocker(true);
                    // The slot list must exist before a random button is pressed, because
                    // GenRandomBet copies it.
                    InitSec1BetSlots();
                    // All random buttons are tied to section 1, the only section GenRandomBet and
                    // ValidateRandBet build a slot list for.
                    InitRandomBetButton(randButton, randomBetValues, 1);

                    scoreCard.Reset();
                    betChipsController.ResetChips();
                    // Selects the first chip, so curSelectedChip has a value before any bet.
                    betChipsController.SelectChip(0);

                    UpdateInPlayChips(0);
                    UpdateWinChips(0);
                    EnableWinLabel(false);

                    winDialog.DisablePanel();

                    // Shows the balance already held by GameController. Nothing here loads it.
                    UpdateBalance(balance);

                    UpdateStatusMsg("");
                    gameSpinState = GameSpinState.SESSION;
                    break;

                // Only hides the info panel and enables Info. Betting opens in EnableBettingState,
                // which the init, reconnect and reset handlers call after switching to this state.
                case GameState.COUNTDOWN:

                    infoPanel.EnablePanel(false);
                    EnableGameButtons(ButtonType.INFO, true);
                    break;

                case GameState.STOP_BETTING:
                    switch (deviceType)
                    {
                        // On a printer device the stakes are handed back to the balance and the
                        // local bets dropped before the controls lock. balance is raised before
                        // inPlay is zeroed, so the refund uses the real amount.
                        case GameDeviceType.PRINT:
                            {
                                balance += inPlay;

                                seatBetDict.Clear();

                                inPlay = 0;
                                UpdateInPlayChips(inPlay);
                                UpdateBalance(balance);
                                Clear();
                                break;
                            }
                     }

                    // The steps from here run for both device types.
                    PlayMusic(Music.NO_MORE_BET);
                    infoPanel.EnablePanel(false);
                    EnableBlocker(true);
                    // Calls ClearPlay(true) on every registered single and group button.
                    DisablePlay(true);
                    DisableInputFields();
                    SwitchSpritePlayWin(false);

                    EnableGameButtons(ButtonType.INFO, false);
                    EnableGameButtons(ButtonType.CLEAR, false);
                    EnableGameButtons(ButtonType.REPEAT, false);
                    EnableGameButtons(ButtonType.DOUBLE, false);
                    break;

                // Clears the previous highlight before StartLuckyDraw starts the wheel.
                case GameState.SPINNING:
                    wheelController.highlight.ResetResult();
                    break;

                // Shows the history and, only when totalWinAmount is above zero, the win message,
                // sound, highlight and dialog. It then moves to COUNTDOWN at once, so this state
                // never lasts.
                case GameState.SHOWING_RESULT:
                    EnableWinLabel(true);
                    scoreCard.ShowSpinHistory(spinHistoryDict);

                    if (totalWinAmount > 0)
                    {
                        balanceAnim.SetActive(true);
                        UpdateStatusMsg(Constants_SC.YOU_WIN);
                        SwitchSpritePlayWin(true);
                        PlayMusic(Music.WIN);
                        wheelController.highlight.HighLightBG.SetActive(true);
                        winDialog.SetWinData(totalWinAmount, winTotal);
                    }

                    EnableGameButtons(ButtonType.INFO, true);

                    // The clock is not restarted here. UpdateResetResponse restarts it when the
                    // next round's time arrives.
                    ChangeState(GameState.COUNTDOWN);

                    break;
                case GameState.WAITING_TO_END_TIME:
                    break;
            }
        }

        /// <summary>
        /// Builds seat names whose tens digit and units digit both run from 0 to 3: "00".."03",
        /// "10".."13", "20".."23", "30".."33". The "D2" format pads 0 to "00", keeping every name
        /// two characters long, and that length selects doubleBetLimit in the random and double
        /// paths.
        /// </summary>
        void InitSec1BetSlots()
        {
            section1Slots.Clear();
            for (int i = 0; i < 4; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }

            for (int i = 10; i < 14; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }

            for (int i = 20; i < 24; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }

            for (int i = 30; i < 34; i++)
            {
                section1Slots.Add(i.ToString("D2"));
            }
        }

        /// <summary>
        /// Locks the input field on every registered bet button, as part of STOP_BETTING.
        /// </summary>
        internal void DisableInputFields()
        {
            foreach (Button_SC b in betButtons)
            {
                b.DisableInputField();
            }
        }

        /// <summary>
        /// Opens betting for a new round. The current stakes are copied into previousBetDict before
        /// seatBetDict is cleared, so Repeat can restore them. inPlay is set to 0 before
        /// SendClearRequest, so that clear refunds nothing and the ended round's stakes stay
        /// deducted. SendClearRequest acts only in COUNTDOWN, which every caller sets just before.
        /// </summary>
        private void EnableBettingState()
        {
            Debug.Log("Balance: " + balance);

            if (this.seatBetDict.Count > 0)
            {
                EnableGameButtons(ButtonType.REPEAT, true);
                previousBetDict.Clear();
                foreach (KeyValuePair<string, int> entry in seatBetDict)
                {
                    previousBetDict.Add(entry.Key, entry.Value);
                }
            }

            UpdateBalance(balance);
            EnableBlocker(false);
            PlayMusic(Music.PLACE_BETS);   
            UpdateStatusMsg(Constants_SC.PLACE_YOUR_CHIPS);

            inPlay = 0;
            // Runs before seatBetDict.Clear, so the chip total it checks is still last round's.
            // Clear and Double are disabled only if that total was zero.
            ResetBetButtons();
            seatBetDict.Clear();
            UpdateInPlayChips(inPlay);
            SendClearRequest();

            // Restores the wheel's bonus display for the new round.
            wheelController.ShowBonusOnReset();

            gameSpinState = GameSpinState.SESSION;
        }

        private void EnableBlocker(bool enable)
        {
            buttonBlocker.SetActive(enable);
        }

        /// <summary>
        /// Entry point for a table. It fixes the fill denominator at 90, mutes audio, selects the
        /// normal device path and runs the INITIATED reset with the given ID. PlayMusic is silent
        /// while the state is INITIATED.
        /// </summary>
        public void InitGame(string gID)
        {
            totalGameTime = 90;
            audioManager.Mute(true);
            deviceType = GameDeviceType.NORMAL;

            gameID = gID;
            balanceAnim.SetActive(false);

            ChangeState(GameState.INITIATED);
        }

        private void InitButtonPanels()
        {
            InitSingleButtons();
        }

        /// <summary>
        /// Gives every button a value chip. Row and column chips are 100 by 40 and sit at y -14
        /// with an empty black label. Bet-button chips are 55 by 55 at y -50 and read "Play". The
        /// chip image is hidden in every case.
        /// </summary>
        private void InitSingleButtons()
        {
            foreach (var button in rowButton)
            {
                GameObject valueChip = Instantiate(chipVPrefab, button.transform);
                valueChip.transform.localPosition = new Vector3(0f, -14f);
                valueChip.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 40f);
                button.valueChipG = valueChip;
                valueChip.GetComponent<Image>().enabled = false;
                valueChip.transform.GetChild(0).GetComponent<Text>().text = "";
                // Insets the label 5 units inside the chip on each side.
                valueChip.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5.0f, -5.0f);
                valueChip.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5.0f, 5.0f);
                valueChip.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            }
            foreach (var button in columnButton)
            {
                GameObject valueChip = Instantiate(chipVPrefab, button.transform);

                button.valueChipG = valueChip;
                valueChip.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 40f);

                valueChip.transform.localPosition = new Vector3(0f, -14f);
                valueChip.GetComponent<Image>().enabled = false;
                valueChip.transform.GetChild(0).GetComponent<Text>().text = "";
                valueChip.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5.0f, -5.0f);
                valueChip.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5.0f, 5.0f);
                valueChip.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            }

            foreach (var button in betButton)
            {
                GameObject valueChip = Instantiate(chipVPrefab, button.transform);
                valueChip.transform.localPosition = new Vector3(0f, -50f);
                button.valueChipG = valueChip;

                button.DisableInputField();
                valueChip.GetComponent<RectTransform>().sizeDelta = new Vector2(55f, 55f);
                valueChip.GetComponent<Image>().enabled = false;
                valueChip.transform.GetChild(0).GetComponent<Text>().text = "Play";
                valueChip.transform.GetChild(0).GetComponent<Text>().color = Color.black;
                // After its chip is attached, each bet button is reset and initialised through its
                // Button_SC component.
                button.GetComponent<Button_SC>().Reset();
                button.GetComponent<Button_SC>().InitButton();
            }
        }

        /// <summary>
        /// Binds each random button to a seat count from secRandBetChips at the same index. The
        /// array must be at least as long as randButtons. randomChip and randButton are copied into
        /// locals inside the loop so each lambda captures its own values. A lambda that captured i
        /// would see the loop's final value on every click.
        /// </summary>
        private void InitRandomBetButton(Button[] randButtons, int[] secRandBetChips, int section)
        {
            for (int i = 0; i < randButtons.Length; i++)
            {
                int randomChip = secRandBetChips[i];
                Button randButton = randButtons[i];
                randButtons[i].onClick.RemoveAllListeners();
                randButtons[i].onClick.AddListener
                (
                        () => RandBet(section, randomChip, randButton)
                );
            }
        }

        /// <summary>
        /// Handles a random-button click and reports a shortfall. The non-short-circuit | evaluates
        /// both flags, so NONE and PARTIAL both show NOT_ENOUGH_POINTS, after any message already
        /// shown by OnError.
        /// </summary>
        public void RandBet(int section, int randomChip, Button button)
        {
            Debug.Log("section: " + section + ", chip: " + randomChip);

            PlayMusic(Music.BUTTON);

            RandomBet randBet = GenRandomBet(section, randomChip, OnError);
            bool isSuccess = false;
            bool isPartial = false;

            switch (randBet)
            {
                case RandomBet.FULL:
                    isSuccess = true;
                    break;
                case RandomBet.PARTIAL:
                    isSuccess = true;
                    isPartial = true;
                    break;
                case RandomBet.NONE:
                    isSuccess = false;
                    break;
            }


            if (!isSuccess | isPartial)
            {
                UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
            }
        }

        /// <summary>
        /// The chip argument is the number of seats to pick. Each picked seat is staked at
        /// curSelectedChip. Stakes already on the section's seats count as available money, because
        /// SendRandomBetRequest refunds them before staking the new seats. A seat is added only
        /// while the running total still fits. Example: chip value 10, 6 seats, balance 35, nothing
        /// staked before. The totals 10, 20 and 30 fit and 40 does not, so three seats are sent.
        /// chipsRequired ends at 60, more than 35, and the result is PARTIAL.
        /// </summary>
        public RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
        {
            int chipsRequired = 0;
            ISFSArray betArray = new SFSArray();
            int prevRandBets = 0;
            // Captured before SendRandomBetRequest changes the balance, so the result is judged
            // against the funds that existed when the click arrived.
            int balanceBefore = balance;
            try
            {
                ValidateRandBet(section, chip);
                List<string> buttonList = null;
                List<string> selectedBtn = new List<string>();
                // Only section 1 has a slot list. Any other section leaves buttonList null, and
                // the first foreach throws into the catch and onError.
                switch (section)
                {
                    case 1:
                        buttonList = new List<string>(section1Slots);
                        break;
                }

                List<string> prevRandBetsList = new List<string>();
                foreach (var seat in buttonList)
                {
                    // Total the stakes already on this section, and remember the seats that hold
                    // them so they can be emptied.
                    if (seatBetDict.ContainsKey(seat))
                    {
                        prevRandBets += seatBetDict[seat];
                        prevRandBetsList.Add(seat);
                    }
                }

                for (int i = 0; i < chip; i++)
                {
                    // Unity's integer Random.Range excludes its upper bound. Removing each pick
                    // means no seat is chosen twice.
                    int number = UnityEngine.Random.Range(0, buttonList.Count);
                    string randSeat = buttonList[number];
                    selectedBtn.Add(randSeat);
                    buttonList.Remove(randSeat);
                }

                foreach (var seatV in selectedBtn)
                {
                    chipsRequired += betChipsController.curSelectedChip;
                    if (chipsRequired <= balance + prevRandBets)
                    {
                        ISFSObject seatOb = new SFSObject();
                        seatOb.PutText("seat", seatV);
                        seatOb.PutInt("bet", betChipsController.curSelectedChip);
                        betArray.AddSFSObject(seatOb);
                    }
                }
                SendRandomBetRequest(section, betArray, 1, prevRandBets, prevRandBetsList, chipsRequired, prevRandBets);
            }
            catch (Exception e)
            {
                onError(e);
            }


            // If validation threw, chipsRequired is still 0 and this first test holds, so FULL is
            // returned. The message then comes only from onError.
            if (chipsRequired <= balanceBefore + prevRandBets)
            {
                return RandomBet.FULL;
            }
            else if (betArray.Count > 0)
            {
                return RandomBet.PARTIAL;
            }
            else
            {
                return RandomBet.NONE;
            }
        }

        /// <summary>
        /// Searches the whole scene for group buttons on every call, so each group recomputes its
        /// total, including groups never added to grpBetButtons.
        /// </summary>
        public void UpdateTotalBalanceGroup()
        {
            GroupBtn_SC[] gBtn = FindObjectsOfType<GroupBtn_SC>();
            foreach (var g in gBtn)
            {
                g.UpdateTotalAmount();
            }
        }
        /// <summary>
        /// Seats are found by GameObject name, so the scene objects must be named exactly like the
        /// seat strings, for example "12".
        /// </summary>
        public GameObject GetSeatBySeatNo(string seatNo)
        {
            return GameObject.Find(seatNo);
        }

        /// <summary>
        /// MaxLimitReachedException shows the limit message. Every other exception, including
        /// NotEnoughCoinsException and any runtime error inside a bet path, shows
        /// NOT_ENOUGH_POINTS.
        /// </summary>
        public void OnError(Exception e)
        {
            if (e is MaxLimitReachedException)
            {
                UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
            }
            else
            {
                UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
            }
        }

        /// <summary>
        /// Enabling resets the button's sprite to buttonSprite. Disabling only turns off
        /// interactable and leaves the sprite alone. Info has no sprite change.
        /// </summary>
        public void EnableGameButtons(ButtonType buttonType, bool enable)
        {
            switch (buttonType)
            {
                case ButtonType.CLEAR:
                    if (enable)
                    {
                        clearBtn.image.sprite = buttonSprite;
                    }
                    clearBtn.interactable = enable;
                    
                    break;

                case ButtonType.REPEAT:
                    if (enable)
                    {
                        repeatBtn.image.sprite = buttonSprite;
                    }
                    repeatBtn.interactable = enable;
                    
                    break;

                case ButtonType.DOUBLE:
                    if (enable)
                    {
                        doubleBtn.image.sprite = buttonSprite;
                    }
                    doubleBtn.interactable = enable;
                    
                    break;

                case ButtonType.INFO:
                    infoBtn.interactable = enable;

                    break;
            }
        }

        #endregion

        #region Button Events

        /// <summary>
        /// The alert appears when the connection is down, but the game is closed in either case.
        /// </summary>
        private void OnExitBtnClick()
        {
            if (!SFSConnect.IsConnected)
            {
                UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.UNABLE_TO_CONNECT_SERVER);
            }
            UIManager.Instance.header.CloseGame();
        }

        /// <summary>
        /// Sends all stakes, then clears them with betClr true. On a printer device that drops
        /// inPlay without refunding it. On a normal device the clear returns inPlay to the balance
        /// in either case. Both run only in COUNTDOWN.
        /// </summary>
        public void OnBetBtnClick()
        {
            SendAllBetRequest();
            SendClearRequest(true);
        }

        void OnClearBtnClick()
        {
            SendClearRequest();
        }

        /// <summary>
        /// Errors from validation reach OnError and become a status message.
        /// </summary>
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

        #endregion Button Events

        #region UI Updates

        private void UpdateInPlayChips(int data)
        {
            inplayTxt.text = data.ToString();
        }

        private void UpdateWinChips(int data)
        {
            winTxt.text = data.ToString();
        }

        /// <summary>
        /// Enables or disables the win amount Text component only, so the GameObject can stay
        /// active with its text hidden.
        /// </summary>
        void EnableWinLabel(bool enable)
        {
            winTxt.enabled = enable;
        }

        /// <summary>
        /// Only the true case does anything. It activates the win Text object, and a false argument
        /// leaves it as it is.
        /// </summary>
        public void SwitchSpritePlayWin(bool win)
        {
            if (win)
            {
                winTxt.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Unity's object bool check skips the label when it is not assigned or has been destroyed.
        /// UIManager is updated in either case.
        /// </summary>
        private void UpdateBalance(int data)
        {
            if (balanceTxt)
                balanceTxt.text = data.ToString();
            UIManager.Instance.UpdateBalance(data);
        }

        /// <summary>
        /// Inserts gameIDMark at the middle of the room ID. With an odd length the first half is
        /// the shorter. Example: "12345" with mark "X" gives mid 2 and the text "12X345". IDs
        /// shorter than two characters get the mark appended.
        /// </summary>
        public void UpdateRoomID(string roomid)
        {
            if (roomid.Length >= 2)
            {
                int mid = roomid.Length / 2; //get the middle of the part
                                                //[1] get the first part of the string
                string firstpart = roomid.Substring(0, mid);
                //[2] get the second part of the string
                string secondpart = roomid.Substring(mid, roomid.Length - mid);
                roomid = firstpart + gameIDMark + secondpart;
            }
            else
            {
                roomid = roomid + gameIDMark;
            }

            if (roomIDTxt)
                roomIDTxt.text = roomid;
        }

        void UpdateNextSpinTxt(string data)
        {
            drawTime.text = data;
        }

        /// <summary>
        /// Each call schedules its own HideMsg three seconds later, and earlier calls are not
        /// cancelled. The earliest pending HideMsg clears whatever text is showing when it fires.
        /// Invoke finds the method by its string name, so renaming HideMsg stops the clearing
        /// without any compile error.
        /// </summary>
        public void UpdateStatusMsg(string msg)
        {
            instructionPanel.msgTxt.text = msg;
            Invoke("HideMsg", 3);
        }

        void HideMsg()
        {
            instructionPanel.msgTxt.text = "";
        }

        #endregion UI Updates

        #region Game Logic

        /// <summary>
        /// Polls once per frame until the clock reaches zero, so the result appears only after the
        /// round's time has run out. It then shows the win amount, or blank text when hasWin is
        /// false, and starts the wheel with the lucky number.
        /// </summary>
        IEnumerator WaitForGameOver(string lucky, int winAmount, TotalWinAmount totalWin, bool hasWin, int balance)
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
        /// Stores the win figures that SHOWING_RESULT reads. It enters SPINNING before StartSpin,
        /// so the highlight is reset before the wheel moves.
        /// </summary>
        private void StartLuckyDraw(string winNum, int winAmount, TotalWinAmount totalW)
        {
            winTotal = totalW;
            totalWinAmount = winAmount;

            ChangeState(GameState.SPINNING);
            wheelController.StartSpin(winNum, bonusSpin, bonusValue);
        }

        /// <summary>
        /// Moves to SHOWING_RESULT, which reads the values StartLuckyDraw stored. It therefore has
        /// to follow a lucky draw.
        /// </summary>
        internal void SpinComplete()
        {
           ChangeState(GameState.SHOWING_RESULT);
        }

        /// <summary>
        /// Sounds are skipped while the state is INITIATED, so the setup steps stay silent.
        /// </summary>
        public void PlayMusic(Music music)
        {
            if (this.gameState != GameState.INITIATED)
            {
                audioManager.PlayMusic(music);
            }
        }

        /// <summary>
        /// The deduction is applied from the free balance first. If that is too small but balance
        /// plus stakes covers it during COUNTDOWN, stakes are refunded via SendClearRequest before
        /// subtracting. Example: balance 30, inPlay 50, data 60 gives a refund to 80 and then 20 left. If
        /// neither case holds, the balance is left unchanged but the message still reports the
        /// deduction.
        /// </summary>
        public void UpdateAdjustPointResponse(int data)
        {
            if (balance >= data)
            {
                balance -= data;
            }
            else if (balance < data && (balance + inPlay) >= data && gameState == GameState.COUNTDOWN)
            {
                SendClearRequest();
                balance -= data;
            }

            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
        }

        /// <summary>
        /// Adds the transferred points to the shared balance with no limit or check, and reports
        /// the amount.
        /// </summary>
        public void UpdateTransferPointResponse(int data)
        {
            balance += data;
            UpdateBalance(balance);
            Debug.Log(data);
            UpdateStatusMsg("Rs." + data + " has been added to your balance.");
        }

        /// <summary>
        /// Applies the server's round setup. It stores the limits and the time, then rebuilds the
        /// history with entry 0 setting the wheel's resting number. It then uses the five-second
        /// cut-off to choose between closed betting and an open round. Last, it restarts the
        /// countdown, which needs the COUNTDOWN or STOP_BETTING state that both branches set.
        /// </summary>
        public void UpdateInitResponse(int bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted)
        {
            UpdateNextSpinTxt(nextSpin);
            this.singleBetLimit = singleBetL;
            this.doubleBetLimit = doubleBetL;
            this.tripleBetLimit = tripleBetL;

            // Set before the state check so the five-second cut-off compares the server's time.
            gameTime = gTime;

            int index = 0;
            spinHistoryDict.Clear();
            foreach (SpinHistory spin in spinHistory)
            {
                string num = spin.luckyNo;
                this.spinHistoryDict.Add(index, spin);
                if (index == 0)
                {
                    wheelController.SetWinPos(num);
                }
                index++;
            }

            scoreCard.ShowSpinHistory(this.spinHistoryDict);

            // Example: gTime 5 gives STOP_BETTING and no betting. gTime 6 opens betting, and the
            // first tick, at 5, closes it again.
            if (gameTime <= 5)
            {
                ChangeState(GameState.STOP_BETTING);
            }
            else
            {
                ChangeState(GameState.COUNTDOWN);
                EnableBettingState();
            }

            UpdateBalance(balance);
            UpdateRoomID(roomID);
            UpdateTimer(gameTime, TimeFormat.SEC);
            UpdateInPlayChips(inplay);
            this.bonusSpin = powerSpinM;
            // Without bonus mode the multiplier is 1, so the wheel receives a neutral value.
            this.bonusValue = (this.bonusSpin) ? powerSpinV : 1;

            UpdateBalance(balance);

            // Stopping the old loop first keeps a single countdown. Two loops would each take a
            // second per tick and run the clock at double speed.
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameSpinState.SESSION;
        }

        /// <summary>
        /// Runs the same steps as UpdateInitResponse, in the same order, when the client
        /// reconnects. It rebuilds history, picks the state by the five-second cut-off, sets the
        /// bonus and restarts a single countdown.
        /// </summary>
        public void UpdateReconnectResponse(int bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted)
        {
            UpdateNextSpinTxt(nextSpin);
            this.singleBetLimit = singleBetL;
            this.doubleBetLimit = doubleBetL;
            this.tripleBetLimit = tripleBetL;

            gameTime = gTime;

            int index = 0;
            this.spinHistoryDict.Clear();
            foreach (SpinHistory spin in spinHistory)
            {
                string num = spin.luckyNo;
                this.spinHistoryDict.Add(index, spin);
                if (index == 0)
                {
                    wheelController.SetWinPos(num);
                }
                index++;
            }


            scoreCard.ShowSpinHistory(this.spinHistoryDict);

            // Same cut-off as at init: five seconds or fewer means the round is treated as closed.
            if (gameTime <= 5)
            {
                ChangeState(GameState.STOP_BETTING);
            }
            else
            {
                ChangeState(GameState.COUNTDOWN);
                EnableBettingState();
            }

            UpdateBalance(balance);
            UpdateRoomID(roomID);
            UpdateTimer(gameTime, TimeFormat.SEC);
            UpdateInPlayChips(inplay);
            this.bonusSpin = powerSpinM;
            this.bonusValue = (this.bonusSpin) ? powerSpinV : 1;

            UpdateBalance(balance);

            // A reconnect can arrive while the previous countdown is still running, so it is
            // stopped before the new one starts.
            if (countdownTimerCo != null)
            {
                StopCoroutine(countdownTimerCo);
            }
            countdownTimerCo = StartCountdown();
            StartCoroutine(countdownTimerCo);
            gameSpinState = GameSpinState.SESSION;
        }

        /// <summary>
        /// Writes the server's remaining seconds straight into gameTime, outside lock_, and
        /// refreshes the label. The running countdown continues from this value on its next tick.
        /// </summary>
        public void UpdateCurrentTimeResponse(int sec)
        {
            gameTime = sec;
            UpdateTimer(sec, TimeFormat.SEC);
        }

        /// <summary>
        /// Stores the history now, but it is shown only in SHOWING_RESULT. Any earlier wait is
        /// stopped, so only the newest lucky number leads to a spin. SPINNING lets a later reset
        /// reply go through even before the clock reaches zero.
        /// </summary>
        public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, TotalWinAmount totalWinValue, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
        {
            this.bonusSpin = powerSpinM;
            this.bonusValue = powerSpinV;

            UpdateSpinHistory(spinHistory);

            if (this.waitForGame != null)
            {
                StopCoroutine(this.waitForGame);
            }
            this.waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinValue, hasWin, bal);
            StartCoroutine(this.waitForGame);
            gameSpinState = GameSpinState.SPINNING;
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
        /// Shows the server's balance and in-play figures, then drops the local stakes and resets
        /// the buttons.
        /// </summary>
        public void UpdateClearResponse(int bal, int betInplay)
        {
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
            Clear();
        }

        public void UpdateStopResponse(string cmd, SFSObject obj)
        {
        }

        public void UpdateBonusResponse(bool powerMode, int powerValue)
        {
            this.bonusSpin = powerMode;
            this.bonusValue = powerValue;
        }

        /// <summary>
        /// Starts a new round, but only once the clock has reached zero or a spin is pending.
        /// Otherwise the reply is ignored. The state becomes COUNTDOWN before the coroutine starts,
        /// because the countdown loop runs only in COUNTDOWN or STOP_BETTING. The handler then asks
        /// the server for the exact time and opens betting, whose SendClearRequest also depends on
        /// COUNTDOWN.
        /// </summary>
        public void UpdateResetResponse(string roomID, int gTime)
        {
            if (gameTime == 0 || gameSpinState == GameSpinState.SPINNING)
            {
                if (countdownTimerCo != null)
                {
                    StopCoroutine(countdownTimerCo);
                }

                countdownTimerCo = StartCountdown();

                UpdateRoomID(roomID);
                // Example: a gTime of 90 shows "90" and an empty fill, since 1 - 90/90 is 0.
                this.gameTimeR = gTime;

                UpdateTimer(this.gameTimeR, TimeFormat.SEC);
                GameController.Instance.lagProcessed = false;
                ChangeState(GameState.COUNTDOWN);

                StopCoroutine(countdownTimerCo);
                StartCoroutine(countdownTimerCo);
                SendCurrentTimeRequest();
                EnableBettingState();
            }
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
        /// Each returned seat takes the server's stake. Remove before Add keeps Dictionary.Add from
        /// throwing on a seat that already has an entry.
        /// </summary>
        public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
        {
            if (seatsChipsArr != null && seatsChipsArr.Count > 0)
            {
                foreach (SFSObject obj in seatsChipsArr)
                {
                    string seat = obj.GetText("seat");
                    int chip = obj.GetInt("bet");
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
        /// Applies the server's per-seat stakes in the same way, with Remove before Add to replace
        /// any existing entry.
        /// </summary>
        public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
        {
            if (bets != null && bets.Count > 0)
            {
                foreach (SFSObject obj in bets)
                {
                    int chip = obj.GetInt("bet");
                    string seat = obj.GetText("seat");
                    UpdateChipsOnSeat(seat, chip);
                    seatBetDict.Remove(seat);
                    seatBetDict.Add(seat, chip);
                }
            }
            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Undo reply. A seat whose returned stake is 0 is removed from seatBetDict and not added
        /// back, so Clear and Double switch off once no seat is left.
        /// </summary>
        public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
        {
            if (undobets != null && undobets.Count > 0)
            {
                foreach (SFSObject obj in undobets)
                {
                    int chip = obj.GetInt("bet");
                    string seat = obj.GetText("seat");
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
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }

            UpdateBalance(bal);
            UpdateInPlayChips(betInplay);
        }

        /// <summary>
        /// Applies each seat the server accepted in a random bet, replacing any local entry for
        /// that seat.
        /// </summary>
        public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
        {
            if (randomBets != null && randomBets.Count > 0)
            {
                foreach (SFSObject obj in randomBets)
                {
                    int chip = obj.GetInt("bet");
                    string seat = obj.GetText("seat");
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
        /// A positive in-play total from the server means the bets were taken. Otherwise the local
        /// bets are dropped. That clear refunds inPlay only while the state is COUNTDOWN.
        /// </summary>
        public void UpdateBetResponse(int bal, int betInplay)
        {
            if (betInplay > 0)
            {
                UpdateStatusMsg(Constants_SC.BET_ACCEPTED);
            }
            else
            {
                UpdateStatusMsg(Constants_SC.BET_NOT_ACCEPTED);
                SendClearRequest();
            }
            
        }

        /// <summary>
        /// Only the normal device shows a rejection message. Printer devices stay silent.
        /// </summary>
        public void UpdateBetErrorResponse()
        {
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    UpdateStatusMsg(Constants_SC.BET_NOT_ACCEPTED);
                    break;
                case GameDeviceType.PRINT:
                    break;
                default:
                    break;
            }
        }

        public void UpdateBetNotSavedResponse()
        {
        }

        /// <summary>
        /// Locks the table, and on a normal device sends every local stake in one request. The
        /// printer path already returned its stakes when it entered STOP_BETTING.
        /// </summary>
        public void UpdateStopBettingResponse()
        {
            EnableBlocker(true);
            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    SendAllBetRequest();
                    break;
                case GameDeviceType.PRINT:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Waits first, so the first decrement comes one second after the start. The loop ends when
        /// the clock reaches zero or the state leaves COUNTDOWN and STOP_BETTING. A state change
        /// during the wait still lets that one tick run. Example from 20: 15 gives the last-chance
        /// cue, 5 closes betting, 4 shows the no-more-play message, and 0 moves to STOP_COUNTDOWN.
        /// </summary>
        public IEnumerator StartCountdown()
        {
            while (gameTime > 0 && (this.gameState == GameState.COUNTDOWN || this.gameState == GameState.STOP_BETTING))
            {
                yield return new WaitForSeconds(1);
                UpdateGameTimer(1, false);

                // The 15 and 4 checks use exact equality, so each fires once per round. That holds
                // only because the timer falls by exactly one each tick.
                if (this.gameTime == 15)
                {
                    PlayMusic(Music.FINAL_CHANCE);
                    UpdateStatusMsg(Constants_SC.LAST_CHANCE);
                }

                // Betting closes when five seconds or fewer remain, once, even when a time
                // correction skips five. This matches the five-second cut-off that the init and
                // reconnect handlers use to decide whether to open betting at all.
                if (this.gameTime <= 5 && this.gameState == GameState.COUNTDOWN)
                {
                    ChangeState(GameState.STOP_BETTING);
                }

                if (this.gameTime == 4)
                {
                    UpdateStatusMsg(Constants_SC.NO_MORE_PLAY);
                }

                if (gameTime <= 0)
                {
                    // STOP_COUNTDOWN has no branch in ChangeState. Setting it ends this loop at
                    // its next check, and WaitForGameOver sees the zero clock.
                    ChangeState(GameState.STOP_COUNTDOWN);
                }
            }
        }

        /// <summary>
        /// Subtracts under lock_ and clamps at zero, so the clock never shows a negative number.
        /// hide skips the label update but still changes gameTime.
        /// </summary>
        public void UpdateGameTimer(int seconds, bool hide)
        {
            lock (lock_)
            {
                gameTime -= seconds;
                if (gameTime < 0)
                {
                    gameTime = 0;
                }
                if (!hide)
                {
                    UpdateTimer(gameTime, TimeFormat.SEC);
                }
            }
        }

        /// <summary>
        /// SEC shows two digits. MIN_SEC splits the seconds, for example 125 to 2 minutes and 5
        /// seconds, shown as "02:05". The colour bands are: above 15 normal, 6 to 15 last chance, 5
        /// or fewer no bet. The fill rises from 0 to 1 as secs falls from totalGameTime to 0.
        /// </summary>
        void UpdateTimer(float secs, TimeFormat timeFormat)
        {
            switch (timeFormat)
            {
                case TimeFormat.SEC:
                    timerTxt.text = secs.ToString("00");
                    break;

                case TimeFormat.MIN_SEC:
                    float mins = Mathf.Floor(secs / 60);
                    // Calculate the remaining seconds
                    float seconds = secs - (mins * 60);

                    timerTxt.text = mins.ToString("00") + ":" + seconds.ToString("00");
                    break;
            }

            if (secs <= 15 && secs > 5)
            {
                timerTxt.color = lastChanceTimeColor;
            }else if(secs <= 5)
            {
                timerTxt.color = noBetTimeColor;
            }else if(secs > 15)
            {
                timerTxt.color = normalTimeColor;
            }
            timerBg.fillAmount = 1 - (secs / totalGameTime);
        }

        /// <summary>
        /// Requests the server's current round time through the "current_time" extension.
        /// </summary>
        public void SendCurrentTimeRequest()
        {
            ISFSObject obj = new SFSObject();
            obj.PutUtfString("cmd", "current_time");
            SFSConnect.Instance.SendExtensionRequest("current_time", obj);
        }

        /// <summary>
        /// Packs every stake into one "bets" array. Each single-seat stake is sent as a one-seat
        /// group named "SC_GRP1". Each group stake lists its connected seats and is named after
        /// their count, so a four-seat row becomes "SC_GRP4". With empty dictionaries the request
        /// still goes out with an empty array.
        /// </summary>
        public void SendAllBetRequest()
        {
            ISFSArray betArray = new SFSArray();

            foreach (KeyValuePair<string, int> entry in seatBetDict)
            {
                ISFSObject betOBj = new SFSObject();
                ISFSObject group = new SFSObject();
                ISFSArray seats = new SFSArray();

                group.PutText("group_id", "SC_GRP1");
                betOBj.PutText("seat", entry.Key);
                seats.AddSFSObject(betOBj);
                group.PutSFSArray("seats", seats);
                group.PutInt("bet", entry.Value);

                betArray.AddSFSObject(group);
            }

            if (groupBetDict.Count > 0)
            {
                foreach (KeyValuePair<string, int> entry in groupBetDict)
                {
                    GroupBtn_SC g = GameObject.Find(entry.Key).GetComponent<GroupBtn_SC>();

                    ISFSObject group = new SFSObject();
                    ISFSArray seats = new SFSArray();
                    group.PutText("group_id", "SC_GRP" + g.ConnectButtons.Length);
                    foreach (var s in g.ConnectButtons)
                    {
                        ISFSObject seat = new SFSObject();
                        seat.PutText("seat", s);
                        seats.AddSFSObject(seat);
                    }

                    group.PutSFSArray("seats", seats);
                    group.PutInt("bet", entry.Value);

                    betArray.AddSFSObject(group);
                }
            }
            
            ISFSObject dt = new SFSObject();
            dt.PutSFSArray("bets", betArray);
            dt.PutUtfString("cmd", "bet");

            switch (deviceType)
            {
                case GameDeviceType.NORMAL:
                    SFSConnect.Instance.SendExtensionRequest("bet", dt);
                    break;
                // Before sending a printer bet, the stakes are copied into the previous-bet
                // dictionaries so Repeat can restore them.
                case GameDeviceType.PRINT:
                    if (this.seatBetDict.Count > 0)
                    {
                        EnableGameButtons(ButtonType.REPEAT, true);
                        previousBetDict.Clear();
                        foreach (KeyValuePair<string, int> entry in seatBetDict)
                        {
                            previousBetDict.Add(entry.Key, entry.Value);
                        }
                    }

                    if(groupBetDict.Count > 0)
                    {
                        EnableGameButtons(ButtonType.REPEAT, true);
                        previousGroupBet.Clear();
                        foreach (KeyValuePair<string, int> entry in groupBetDict)
                        {
                            previousGroupBet.Add(entry.Key, entry.Value);
                        }
                    }
                    SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", dt);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides the win label, then updates the seat's own display. A Button_SC takes precedence
        /// over a GroupBtn_SC on the same object. The name must match an active GameObject, because
        /// GameObject.Find returns null otherwise and the GetComponent call then throws.
        /// </summary>
        private void UpdateChipsOnSeat(string seatNo, int chip)
        {
            EnableWinLabel(false);
            SwitchSpritePlayWin(false);

            if (GameObject.Find(seatNo).GetComponent<Button_SC>())
            {
                GameObject.Find(seatNo).GetComponent<Button_SC>().ValueUpdates(chip, false);
            }else if (GameObject.Find(seatNo).GetComponent<GroupBtn_SC>())
            {
                GameObject.Find(seatNo).GetComponent<GroupBtn_SC>().ValueUpdates(chip, false);
            }
        }

        /// <summary>
        /// Adds the selected chip to a seat. Validation runs first, so a failed bet changes
        /// nothing. Example: a seat holding 20 with chip 10 becomes 30, balance falls by 10 and
        /// inPlay rises by 10. Outside COUNTDOWN the call is ignored.
        /// </summary>
        public void SendBetRequest(string seat, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int currentBet = betChipsController.curSelectedChip;
                    ValidateSingleBet(currentBet, seat);

                    inPlay += currentBet;
                    balance -= currentBet;
                    UpdateBalance(balance);

                    UpdateInPlayChips(inPlay);

                    int betTotalsBet = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        betTotalsBet = seatBetDict[seat];
                    }
                    betTotalsBet += currentBet;
                    seatBetDict[seat] = betTotalsBet;
                    UpdateChipsOnSeat(seat, betTotalsBet);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Sets a seat to an exact stake, refunding the old one first. Example: from 30 to 50 the
        /// balance nets -20 and inPlay +20. Validation runs before the refund, so the full 50 must
        /// be free, and the 10000 cap is tested against 50 plus the old 30.
        /// </summary>
        public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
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
        /// Replaces the stakes on a random bet's section. The earlier seats are emptied only when
        /// at least one new bet exists. The earlier total is refunded, and each new seat is staked
        /// only if its chip is within the limit chosen by the seat name's length. Seats that break
        /// the limit are skipped and not charged, and the limit message is shown. Example: two
        /// section-1 seats at 10 each with a doubleBetLimit of 500: refund the old total, then
        /// charge 20.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (string s in prevBetSeatList)
                    {
                        seatBetDict.Remove(s);
                        UpdateChipsOnSeat(s, 0);
                    }
                }

                ISFSObject randBetArray = new SFSObject();
                randBetArray.PutSFSArray("bets", betArray);
                randBetArray.PutInt("section", section);
                randBetArray.PutInt("tab_index", tripleBetTabIndex);
                randBetArray.PutUtfString("cmd", "randomBet");

                balance += prevRandBets;
                inPlay -= prevRandBets;

                int TotalRequiredChips = 0;
                bool hasError = false;

                if (betArray != null && betArray.Count > 0)
                {


                    foreach (SFSObject data in betArray)
                    {
                        bool blLimitExceeded = false;
                        int chip = data.GetInt("bet");
                        string seat = data.GetText("seat");

                        // Seat names of another length match no case and are staked without a
                        // limit check.
                        switch (seat.Length)
                        {
                            case 1:
                                if (chip > singleBetLimit)
                                {
                                    blLimitExceeded = true;
                                }
                                break;
                            case 2:
                                if (chip > doubleBetLimit)
                                {
                                    blLimitExceeded = true;
                                }
                                break;
                            case 3:
                                if (chip > tripleBetLimit)
                                {
                                    blLimitExceeded = true;
                                }
                                break;
                        }

                        if (!blLimitExceeded)
                        {
                            seatBetDict[seat] = chip;
                            this.UpdateChipsOnSeat(seat, chip);
                            TotalRequiredChips += chip;
                        }
                        else
                        {
                            hasError = blLimitExceeded;
                        }

                    }
                }

                balance -= TotalRequiredChips;
                inPlay += TotalRequiredChips;

                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (hasError)
                {
                    UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Runs the same steps as the five-argument overload. GenRandomBet calls this one.
        /// </summary>
        public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                if (betArray.Count > 0)
                {
                    foreach (string s in prevBetSeatList)
                    {
                        seatBetDict.Remove(s);
                        UpdateChipsOnSeat(s, 0);
                    }
                }

                ISFSObject randBetArray = new SFSObject();
                randBetArray.PutSFSArray("bets", betArray);
                randBetArray.PutInt("section", section);
                randBetArray.PutInt("tab_index", tripleBetTabIndex);
                randBetArray.PutUtfString("cmd", "randomBet");

                balance += prevRandBets;
                inPlay -= prevRandBets;

                int TotalRequiredChips = 0;
                bool hasError = false;

                if (betArray != null && betArray.Count > 0)
                {


                    foreach (SFSObject data in betArray)
                    {
                        bool blLimitExceeded = false;
                        int chip = data.GetInt("bet");
                        string seat = data.GetText("seat");

                        switch (seat.Length)
                        {
                            case 1:
                                if (chip > singleBetLimit)
                                {
                                    blLimitExceeded = true;
                                }
                                break;
                            case 2:
                                if (chip > doubleBetLimit)
                                {
                                    blLimitExceeded = true;
                                }
                                break;
                            case 3:
                                if (chip > tripleBetLimit)
                                {
                                    blLimitExceeded = true;
                                }
                                break;
                        }

                        if (!blLimitExceeded)
                        {
                            seatBetDict[seat] = chip;
                            this.UpdateChipsOnSeat(seat, chip);
                            TotalRequiredChips += chip;
                        }
                        else
                        {
                            hasError = blLimitExceeded;
                        }

                    }
                }

                balance -= TotalRequiredChips;
                inPlay += TotalRequiredChips;

                UpdateBalance(balance);
                UpdateInPlayChips(inPlay);

                if (hasError)
                {
                    UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
                }
            }
        }

        /// <summary>
        /// Doubles the seats whose running stake total, in the dictionary's enumeration order,
        /// still fits the balance. Each doubled seat is charged its old stake. Example: balance 50
        /// and three seats at 20: the totals 20, 40 and 60 mean the first two become 40, 40 is
        /// charged, and NOT_ENOUGH_POINTS appears because 60 exceeds 50.
        /// </summary>
        public void SendDoubleRequest(Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateDoubleBet();
                    int chipsRequired = 0;
                    List<string> prevBetList = new List<string>();

                    foreach (KeyValuePair<string, int> p in seatBetDict)
                    {
                        chipsRequired += p.Value;
                        if (chipsRequired <= this.balance)
                        {
                            prevBetList.Add(p.Key);
                        }
                    }

                    Debug.Log("chipsRequired after: " + chipsRequired);

                    int prevBet = 0;
                    bool blLimitExceeded = false;
                    foreach (string seat in prevBetList)
                    {
                        bool blLimtError = false;
                        int chip = 0;

                        if (seatBetDict.ContainsKey(seat))
                        {
                            chip = seatBetDict[seat];
                        }

                        // The limit is checked on the doubled value. A seat over its cap keeps its
                        // stake and is not charged.
                        int doubleChip = chip * 2;


                        switch (seat.Length)
                        {
                            case 1:
                                if (doubleChip > this.singleBetLimit)
                                {
                                    blLimtError = true;
                                }
                                break;
                            case 2:
                                if (doubleChip > this.doubleBetLimit)
                                {
                                    blLimtError = true;
                                }
                                break;
                            case 3:
                                if (doubleChip > this.tripleBetLimit)
                                {
                                    blLimtError = true;
                                }
                                break;
                        }

                        if (!blLimtError)
                        {
                            UpdateChipsOnSeat(seat, doubleChip);
                            seatBetDict[seat] = doubleChip;
                            prevBet += chip;
                        }
                        else
                        {
                            blLimitExceeded = blLimtError;
                        }
                    }

                    Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
                    if (chipsRequired > this.balance)
                    {
                        UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
                    }

                    if (blLimitExceeded)
                    {
                        UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
                    }

                    balance -= prevBet;
                    inPlay += prevBet;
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
        /// Swaps the current stakes for the snapshot in previousBetDict. Example: current total 30,
        /// previous 50, balance 100. The refund gives 130 and the repeat leaves 80, a net change of
        /// -20 with inPlay up by 20. Repeat is then disabled until a new snapshot enables it.
        /// </summary>
        public void SendRebetRequest(Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    ValidateRebet();

                    int currentTotalBet = 0;
                    int prevBet = 0;
                    List<string> currentBetButton = new List<string>();

                    foreach (KeyValuePair<string, int> p in seatBetDict)
                    {
                        currentTotalBet += p.Value;
                        currentBetButton.Add(p.Key);
                    }

                    foreach (string s in currentBetButton)
                    {
                        seatBetDict[s] = 0;
                        UpdateChipsOnSeat(s, 0);
                    }

                    balance += currentTotalBet;
                    inPlay -= currentTotalBet;
                    seatBetDict.Clear();

                    foreach (KeyValuePair<string, int> p in previousBetDict)
                    {
                        int chip = p.Value;
                        string seat = p.Key;

                        UpdateChipsOnSeat(seat, chip);
                        seatBetDict[seat] = chip ;
                        prevBet += chip;
                    }

                    balance -= prevBet;
                    inPlay += prevBet;

                    UpdateBalance(balance);
                    UpdateInPlayChips(inPlay);

                    EnableGameButtons(ButtonType.REPEAT, false);
                }
                catch (Exception e)
                {
                    onError(e);
                }
            }
        }

        /// <summary>
        /// Places the selected chip on every seat connected to the named row or column. It also
        /// updates the group and child counters and the chip history, and charges chip times seat
        /// count: 10 on a four-seat row costs 40.
        /// </summary>
        public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                try
                {
                    int chipsRequired = 0;
                    int numChips = betChipsController.curSelectedChip;
                    ValidateMultiBet(section, row, tab, name);

                    GroupBtn_SC GrpBtn = GameObject.Find(name).GetComponent<GroupBtn_SC>();
                    GrpBtn.GroupbetCount += 1;
                    GrpBtn.chipValueHistory.Add(betChipsController.curSelectedChip);

                    foreach (string s in GrpBtn.ConnectButtons)
                    {
                        Button_SC connectButton = GameObject.Find(s).GetComponent<Button_SC>();
                        connectButton.groupBetCount += 1;
                        connectButton.parentName.Add(name);

                        // Which digit of the child's name indexes childBetValue depends on the
                        // group kind: the first for a row, the second for a column. Example: seat
                        // "21" counts at index 2 under a row and at index 1 under a column. Both
                        // characters must be digits for int.Parse.
                        connectButton.lastbetGroup = row;
                        if (connectButton.lastbetGroup == true)
                        {
                            GameObject.Find(connectButton.parentName[connectButton.parentName.Count - 1]).GetComponent<GroupBtn_SC>().childBetValue[int.Parse(connectButton.name.Substring(0, 1))] += 1;
                        }
                        else
                        {
                            GameObject.Find(connectButton.parentName[connectButton.parentName.Count - 1]).GetComponent<GroupBtn_SC>().childBetValue[int.Parse(connectButton.name.Substring(1, 1))] += 1;
                        }
                        numChips = betChipsController.curSelectedChip;
                        if (seatBetDict.ContainsKey(s))
                        {
                            numChips += seatBetDict[s];
                        }

                        UpdateChipsOnSeat(s, numChips);
                        seatBetDict[s] = numChips;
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
        /// Tests the new chip alone against the free balance, then the seat's total after the bet
        /// against 10000. The balance test runs first, so a bet failing both reports
        /// NotEnoughCoinsException. Example: 9995 on a seat plus 10 gives 10005 and
        /// MaxLimitReachedException.
        /// </summary>
        private void ValidateSingleBet(int bet, string seat)
        {
            int chipsRequired = bet;

            if (chipsRequired > this.balance)
            {
                throw new NotEnoughCoinsException();
            }

            if (seatBetDict.ContainsKey(seat))
            {
                chipsRequired += seatBetDict[seat];
            }

            if (chipsRequired > 10000)
            {
                throw new MaxLimitReachedException();
            }
        }

        /// <summary>
        /// Draws its own random seats, separate from GenRandomBet's draw. Every seat costs the same
        /// chip, so only the count matters. It throws only when not even one seat fits. Example:
        /// chip 10, balance 5 and nothing staked on the section throws, as does a request for zero
        /// seats.
        /// </summary>
        public void ValidateRandBet(int section, int randBetChip)
        {
            List<string> buttonList = null;
            List<string> selectedBtn = new List<string>();

            switch (section)
            {
                case 1:
                    buttonList = new List<string>(section1Slots);
                    break;
            }

            int prevRandBets = 0;
            foreach (var seat in buttonList)
            {
                if (seatBetDict.ContainsKey(seat))
                {
                    prevRandBets += seatBetDict[seat];
                }
            }

            for (int i = 0; i < randBetChip; i++)
            {
                int number = UnityEngine.Random.Range(0, buttonList.Count);
                string randSeat = buttonList[number];
                selectedBtn.Add(randSeat);
                buttonList.Remove(randSeat);
            }

            int chipsRequired = 0;
            int validBets = 0;

            foreach (var seatV in selectedBtn)
            {
                chipsRequired += betChipsController.curSelectedChip;
                if (chipsRequired <= balance + prevRandBets)
                {
                    validBets++;
                }
            }

            if (validBets <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Uses the same running total as SendDoubleRequest. It throws when the dictionary is empty
        /// or when the first seat in enumeration order already exceeds the balance.
        /// </summary>
        public void ValidateDoubleBet()
        {
            int chipsRequired = 0;

            List<string> buttonList = new List<string>();

            foreach (KeyValuePair<string, int> p in seatBetDict)
            {
                chipsRequired += p.Value;
                if (chipsRequired <= balance)
                {
                    buttonList.Add(p.Key);
                }
            }

            if (buttonList.Count <= 0)
            {
                throw new NotEnoughCoinsException();
            }
        }


        /// <summary>
        /// Example: previous stakes 100, current 40 and balance 70 pass, because 100 is not above
        /// 110.
        /// </summary>
        public void ValidateRebet()
        {
            int chipsRequired = 0;
            foreach (KeyValuePair<string, int> p in seatBetDict)
            {
                chipsRequired += p.Value;
            }

            int prevBet = 0;

            foreach (KeyValuePair<string, int> p in previousBetDict)
            {
                prevBet += p.Value;
            }

            // The current stakes, chipsRequired, are refunded first, so they count toward the balance.
            if (prevBet > balance + chipsRequired)
            {
                throw new NotEnoughCoinsException();
            }
        }

        /// <summary>
        /// Rows and columns span 4 seats. The whole group cost is checked against the balance,
        /// then each seat is checked on its own against the 10000 cap. Example: a chip of 10 on a
        /// column needs 40 free.
        /// </summary>
        public void ValidateMultiBet(int section, bool row, int tab, string seatName)
        {
            int bet = betChipsController.curSelectedChip;

            string seat = null;

            // Seat names are built from tab and the loop index: for a row the index comes first,
            // for a column the tab. Example: row tab 2 checks "02", "12", "22" and "32".
            if (row)
            {
                for (int i = 0; i < 4; i++)
                {
                    if ((betChipsController.curSelectedChip * 4) > balance)
                    {
                        throw new NotEnoughCoinsException();
                    }
                    seat = i + "" + tab;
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
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    if ((betChipsController.curSelectedChip * 4) > balance)
                    {
                        throw new NotEnoughCoinsException();
                    }
                    seat = tab + "" + i;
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
        }

        /// <summary>
        /// Outside COUNTDOWN this does nothing at all, including no Clear. Otherwise it returns
        /// inPlay to the balance, except on the printer path with betClr, then drops the local
        /// stakes and resets the buttons. Example: balance 70 and inPlay 30 become 100 and 0.
        /// </summary>
        public void SendClearRequest(bool betClr = false)
        {
            if (gameState == GameState.COUNTDOWN)
            {
                switch (deviceType)
                {
                    case GameDeviceType.NORMAL:
                        balance += inPlay;
                        inPlay = 0;

                        UpdateInPlayChips(inPlay);
                        UpdateBalance(balance);
                        break;

                    case GameDeviceType.PRINT:
                        if (betClr)
                        {
                            inPlay = 0;
                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                        }
                        else
                        {
                            balance += inPlay;
                            inPlay = 0;

                            UpdateInPlayChips(inPlay);
                            UpdateBalance(balance);
                        }
                        break;
                    default:
                        break;
                }

                Clear();
            }
        }

        /// <summary>
        /// Takes back the last chip placed on one seat. The seat must already be in seatBetDict
        /// when lastBet is positive, or the lookup throws. An entry reduced to 0 stays in the
        /// dictionary.
        /// </summary>
        public void SendClearSingleBetRequest(int lastBet, string seat)
        {
            balance += lastBet;
            inPlay -= lastBet;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);

            if (lastBet > 0)
            {
                int netChips = seatBetDict[seat];
                netChips -= lastBet;
                seatBetDict[seat] = netChips;
                OnUndo(seat, netChips);
            }
        }

        /// <summary>
        /// Only Button_SC seats are updated. A name that belongs to a group object is passed over.
        /// </summary>
        void OnUndo(string seat, int netChips)
        {
            if (GameObject.Find(seat).GetComponent<Button_SC>())
            {
                GameObject.Find(seat).GetComponent<Button_SC>().OnUndo(netChips);
            }
        }
        /// <summary>
        /// Subtracts each listed chip from its seat and refunds their sum. Every key must already
        /// be in seatBetDict. Entries reduced to 0 remain, and Clear and Double are disabled only
        /// when the dictionary is empty.
        /// </summary>
        public void SendUndoGroupBetRequest(Dictionary<string, int> betArray)
        {
            int netChips = 0;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (KeyValuePair<string, int> data in betArray)
                {
                    int chip = data.Value;
                    string seat = data.Key;

                    netChips += chip;
                    int prevChips = seatBetDict[seat];

                    prevChips -= chip;
                    seatBetDict[seat] = prevChips;

                    OnUndo(seat, prevChips);
                }
            }

            balance += netChips;
            inPlay -= netChips;

            UpdateBalance(balance);
            UpdateInPlayChips(inPlay);
            UpdateTotalBalanceGroup();

            if (seatBetDict.Count <= 0)
            {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }
        }

        /// <summary>
        /// Passes the flag to ClearPlay on every registered single and group button.
        /// </summary>
        public void DisablePlay(bool enable)
        {
            foreach (Button_SC b in betButtons)
            {
                b.ClearPlay(enable);
            }

            foreach (GroupBtn_SC g in grpBetButtons)
            {
                g.ClearPlay(enable);
            }
        }

        /// <summary>
        /// Scene-wide search, like UpdateTotalBalanceGroup. Every group button clears its value,
        /// not only the registered ones.
        /// </summary>
        public void ClearGroupButtonValue()
        {
            GroupBtn_SC[] groupButn = FindObjectsOfType<GroupBtn_SC>();
            foreach (var g in groupButn)
            {
                g.clearV();
            }
        }

        #endregion Game Logic


        #region Populate
        /// <summary>
        /// Rebuilds the history keyed by list position. Unlike the init and reconnect handlers, it
        /// does not move the wheel.
        /// </summary>
        void UpdateSpinHistory(List<SpinHistory> spinHistory)
        {
            this.spinHistoryDict.Clear();
            int index = 0;
            foreach (SpinHistory spin in spinHistory)
            {
                this.spinHistoryDict.Add(index, spin);
                index++;
            }
        }
        #endregion Populate

        /// <summary>
        /// Sets the state directly and skips ChangeState's side effects. The countdown loop stops
        /// at its next check.
        /// </summary>
        public void StopGame()
        {
            gameState = GameState.STOP_COUNTDOWN;
        }

        public void PopulateResetData()
        {
        }

        /// <summary>
        /// Drops history, stakes and chip selection, and reselects the first chip so a value stays
        /// selected.
        /// </summary>
        public void ClearGame()
        {
            ClearSpinHistory();
            Clear();
            betChipsController.ResetChips();
            betChipsController.SelectChip(0);


        }

        /// <summary>
        /// seatBetDict is emptied before ResetBetButtons runs, so its chip total is zero and Clear
        /// and Double are disabled.
        /// </summary>
        void Clear()
        {
            seatBetDict.Clear();
            ClearGroupButtonValue();
            ResetBetButtons();
        }

        public void ClearSpinHistory()
        {
            scoreCard.Reset();
            spinHistoryDict.Clear();
        }

        /// <summary>
        /// Clears every registered bet button and adds up their stakes from seatBetDict. Clear and
        /// Double are disabled only when that total is zero. Info is enabled in every case.
        /// </summary>
        public void ResetBetButtons()
        {
            int currChipCount = 0;
            foreach (Button_SC btn in betButtons)
            {
                btn.Clear();
                if (seatBetDict.ContainsKey(btn.seat))
                {
                    currChipCount += seatBetDict[btn.seat];
                }
            }

            if (currChipCount <= 0)
            {
                EnableGameButtons(ButtonType.CLEAR, false);
                EnableGameButtons(ButtonType.DOUBLE, false);
            }

            EnableGameButtons(ButtonType.INFO, true);
        }

        #region PrinterResponseHandlers

        public void AutoClaim()
        {
            SendAutoClaimRequest();
        }


        public void SendAutoClaimRequest()
        {
        }

        /// <summary>
        /// An empty string sends nothing. Otherwise Convert.ToInt64 parses the ticket number and
        /// throws FormatException on non-numeric text, before any request is built.
        /// </summary>
        public void ClaimTicket(string data)
        {
            if (data != "")
            {
                Debug.Log(data+ " claimTicket");
                ISFSObject dt = new SFSObject();
                dt.PutLong("ticket_id", Convert.ToInt64(data));
                dt.PutUtfString("cmd", "claim_ticket");
                SFSConnect.Instance.SendExtensionRequest("PRINTER_CLAIM_TICKET", dt);
            }
        }
        #endregion PrinterResponseHandlers
    }
}
