/*
 * Runs one roulette table screen. The player's bets are kept locally, with single numbers in
 * seatBetDict and group buttons in groupBetDict. Chips move between balance and inPlay as bets are
 * placed, doubled, repeated or cleared, and the whole bet list is sent as an extension request
 * through SFSConnect when betting stops. Incoming Update*Response calls overwrite balance, in-play
 * and bets, and restart the countdown coroutine. StartCountdown lowers gameTime once a second and
 * closes betting at 5 seconds. After UpdateLuckyResponse, WaitForGameOver waits for 0 before it
 * spins the wheel, shows the result and reopens betting. InitGame must run first, because it
 * creates the four bet dictionaries and wires the buttons.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using Aptitude;
using GameUtil;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RT1
{
    public class GameR : MonoBehaviour, GameCentre
    {
        /// <summary>
        /// Decides which actions are live: every Send* bet method, and SendClearRequest, does
        /// nothing unless this is COUNTDOWN, and StartCountdown keeps looping only while it is
        /// COUNTDOWN or STOP_BETTING.
        /// </summary>
        private GameState gameState;
        private GameDeviceType deviceType;
        private GameSpinState gameSpinState;
        /// <summary>
        /// Seconds left in the current round. It is set from init, reconnect, reset and
        /// current-time responses, and lowered by one per tick through UpdateGameTimer, which never
        /// lets it go below 0.
        /// </summary>
        private int gameTime;

        /// <summary>
        /// Denominator for the timer fill in TimerProgress; init and reconnect set it to 120,
        /// whatever the inspector holds.
        /// </summary>
        public int totalGameTime;
        public string gameName;
        public string gameID;
        /// <summary>
        /// Inserted into the middle of the room ID shown in txtRoomID by UpdateRoomID.
        /// </summary>
        public string gameIDMark;
        /// <summary>
        /// Sent as the numeric game_id of a bet (long.Parse in SendAllBetRequest), so it must hold
        /// digits only or sending bets throws.
        /// </summary>
        public string spinID;
        public float SpinTime = 15;
        public string websiteUrl = "http://games.example/";

        /// <summary>
        /// Indexed by a power-spin or bonus value minus one, so callers must pass values from 1 up
        /// to the array length.
        /// </summary>
        public Sprite[] powerSpinImages;
        public Image    powerspinImage;

        [Space]
        public BonusSlot bonusSlot;
        [Space]
        public Sprite[] winImages;
        public Sprite[] selectChipsSprites;
        /// <summary>
        /// Its parent is the win tray that DisableUI slides down and Res slides back up.
        /// </summary>
        public Image winNumberI;
        public Text version;
        /// <summary>
        /// Res indexes this array by the winning number, with 00 mapped to 37, so element i must be
        /// the button for number i and element 37 the 00 button.
        /// </summary>
        public Button[] BetButtons;
        /// <summary>
        /// Element 0 holds the default chip, which InitGame and Reset load into curChip.
        /// </summary>
        public GameObject[] selectedChip;
        public GameObject betChipPrefab;

        public Text txtRoomID;
        public Text TimerTxt;
        public Text txtMsg;
        public Text txtInPlay;
        public Text Result;
        public Text balanceTxt;
        public Text splitIndicator;


        [Header("Bet Button Container")]
        public Transform buttonContainer;
        public Transform leftButtonContainer;
        public Transform midButtonContainer;
        public Transform rightButtonContainer;


        [Space]
        public Button clearBtn;
        public Button repeatBtn;
        public Button betButton;
        public Button doubleBtn;
        public Button infoBtn;
        public Button refreshBtn;
        public Button exitBtn;
        public Button muteBtn;
        public Button takeBtn;
        public Sprite muteEnabled;
        public Sprite muteDisabled;
        /// <summary>
        /// Moved by SetChipHighLightPos under the chosen chip's parent.
        /// </summary>
        public Transform chipHightLight;
        public bool MuteB;
        /// <summary>
        /// Each entry's children are read by position: child 0 holds the time text, child 1 the
        /// number text and child 2 the power-spin icon.
        /// </summary>
        public Transform[] gamePlayHis;
        public Image TimerImage;
        public Image TimerAnimImage;
        public GameObject wheel;
        public InfoPanelRT1 infoPanel;
        public GameObject winMarker;
        public GameObject instructionPanel;
        /// <summary>
        /// Covers the betting buttons; UpdateMsg and EnableBlocker switch it.
        /// </summary>
        public Image ButtonBlocker;
        public Text winNameText, winText;
        public float GameTimer;
        public Text nextSpinTxt;
        public GameObject spinWheelCtrl;
        [HideInInspector]
        public SpinWheelRoulette spinScriptCS;
        public WindialogR winDialog;

        public GameObject loadingPanel;

        public PopupRT popupRT;

        public Text currentTime;
        public GameObject balanceAnim;
        [HideInInspector]
        public int curChip { get; set; }
        /// <summary>
        /// Chips staked this round. They are taken out of balance when a bet is placed and go back
        /// to balance only through SendClearRequest(false) or single-bet undo.
        /// </summary>
        public int inPlay { get; set; }
        public Sprite rules;
        IEnumerator messageIEnum;
        /// <summary>
        /// True from an init or reconnect response until the next lucky-number response; while it
        /// is true, a reset response also runs EnableBettingState.
        /// </summary>
        bool firstGame;
        /// <summary>
        /// Guards the read-modify-write of gameTime in UpdateGameTimer.
        /// </summary>
        readonly object lock_ = new object();
        /// <summary>
        /// Looked up with GetComponent on every access, so an AudioManager_RT must sit on this same
        /// GameObject.
        /// </summary>
        internal AudioManager_RT audioManager { get { return GetComponent<AudioManager_RT>(); } }

        /// <summary>
        /// Seat name to its total stake this round; names must match scene GameObjects, because
        /// UpdateChipsOnSeat and OnUndo find them with GameObject.Find.
        /// </summary>
        public Dictionary<string, int> seatBetDict { get; set; }
        /// <summary>
        /// Group button name to its stake. SendAllBetRequest finds a ButtonConnecter under each
        /// key, so a key without such an object makes sending bets throw.
        /// </summary>
        public Dictionary<string, int> groupBetDict { get; set; }
        /// <summary>
        /// Snapshot of the last round's seat bets, filled in UpdateResetResponse or in PRINT mode,
        /// and replayed by SendRebetRequest.
        /// </summary>
        public Dictionary<string, int> previousBet { get; set; }
        public Dictionary<string, int> previousGroupBet { get; set; }
        /// <summary>
        /// Set when betting stops in NORMAL mode, and read at 3 seconds to pick the accepted or
        /// not-accepted message.
        /// </summary>
        private bool betSaved;
        /// <summary>
        /// Kept so reconnect and reset can stop the running countdown before starting a fresh one.
        /// </summary>
        IEnumerator countdownTimerCo;
        #region LibraryMethods

        /// <summary>
        /// History position (0, 1, 2 …, in the order received) to spin result; the key is also the
        /// gamePlayHis slot it is drawn into.
        /// </summary>
        Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();

        // The button IDs are the inner text of the 38 buttons
        public string[] redButtonID = { "1", "3", "5", "7", "9", "12", "14", "16", "18",
                                        "19", "21", "23", "25", "27", "30", "32", "34", "36" };

        public string[] blackButtonID = { "2", "4", "6", "8", "10", "11", "13", "15", "17",
                                        "20", "22", "24", "26", "28", "29", "31", "33", "35" };

        public string[] greenButtonID = { "0", "00" };
        public int gameTimeR { get { return gameTime; } set { gameTime = value; } }
        public string gameNameR { get { return gameName; } }
        /// <summary>
        /// Reads and writes GameController.Instance.playerBalance, so every change here changes the
        /// shared balance.
        /// </summary>
        public int balance { get { return GameController.Instance.playerBalance; } set { GameController.Instance.playerBalance = value; } }
        public bool powerSpinMode { get; set; }
        public int powerSpinValue { get; set; }

		///RT specific scene specific methods/variables

		public Transform GetResult()
		{
			// Returns null when Result is unassigned, because of Unity's object-to-bool test.
			Transform ret = null;
			if(Result)
			{
				ret = Result.transform;
			}
			return ret;

		}
		public bool startG { get; set; }
		public static List<BetButton> betButtons = new List<BetButton>();
		public static List<ButtonConnecter> grpBetButtons = new List<ButtonConnecter>();

		/// <summary>
		/// Must be called before any response or button handler runs, because it creates the bet
		/// dictionaries they use.
		/// </summary>
		public void InitGame(string gID)
		{
			gameSpinState = GameSpinState.SESSION;

			gameID = gID;

			// deviceType is fixed to NORMAL here, so the bet button is hidden and bets go out
			// through the NORMAL branches.
			deviceType = GameDeviceType.NORMAL;
			loadingPanel.SetActive(false);
			balanceAnim.SetActive(false);

			switch (deviceType)
			{
				case GameDeviceType.PRINT:
					betButton.gameObject.SetActive(true);
					break;
				case GameDeviceType.NORMAL:
					betButton.gameObject.SetActive(false);
					break;
			}
			bonusSlot.Init();
			seatBetDict = new Dictionary<string, int>();
			groupBetDict = new Dictionary<string, int>();
			previousBet = new Dictionary<string, int>();
			previousGroupBet = new Dictionary<string, int>();

			popupRT.gameObject.SetActive(false);
			winMarker.SetActive(false);
			version.text = "V " + Application.version;
			clearBtn.onClick.AddListener(ClearBtnPressed);
			repeatBtn.onClick.AddListener(RepeatBtnpressed);
			doubleBtn.onClick.AddListener(DoubleBtnPressed);
			infoBtn.onClick.AddListener(InfoBtnPressed);
			refreshBtn.onClick.AddListener(RefreshBtnPressed);
			muteBtn.onClick.AddListener(MutebtnPressed);

			betButton.onClick.AddListener(BetButtonPressed);
			exitBtn.onClick.AddListener(Quit);

			// Starts with the first chip in selectedChip.
			curChip = selectedChip[0].GetComponent<HoverButton>().chips;
			EnablePlayButton(ButtonType.REPEAT, false);

			EnablePlayButton(ButtonType.DOUBLE, false);
			EnablePlayButton(ButtonType.CLEAR, false);
			EnablePlayButton(ButtonType.REPEAT, false);
			EnablePlayButton(ButtonType.BET, false);

			// An alpha of 0 makes the power-spin image invisible while it stays active.
			powerspinImage.color = new Color(255, 255, 255, 0);
			MuteB = true;
			spinScriptCS = spinWheelCtrl.GetComponent<SpinWheelRoulette>();

			infoPanel.gameObject.SetActive(false);
			wheel.GetComponent<WheelR1>().ball.gameObject.SetActive(false);
			EnableWinLabel(false);
			winDialog.gameObject.SetActive(false);
			DisableInputFields();

		}

		/// <summary>
		/// For each BetButton, turns off its input field and lets it recheck its bet.
		/// </summary>
		public void DisableInputFields()
		{

			foreach (Button btn in BetButtons)
			{
				GameObject obj = btn.gameObject;
				obj.GetComponent<BetButton>().DisableInputField();
				obj.GetComponent<BetButton>().CheckForBet();

			}
		}

		public void OpenUrl()
		{
			Application.OpenURL(websiteUrl);
		}

		/// <summary>
		/// The refund happens only during COUNTDOWN, since SendClearRequest ignores other states;
		/// the clear button is disabled in any case.
		/// </summary>
		public void ClearBtnPressed()
		{
			DisableInputFields();
			SendClearRequest();
			EnablePlayButton(ButtonType.CLEAR, false);
		}

		public void RefreshBtnPressed()
		{
		}

		public void SplitIndicatorTxtUpdate(string data)
		{
			splitIndicator.text = data;
		}

		public void InfoBtnPressed()
		{
			infoPanel.EnablePanel(true);
		}

		public void OnHistoryPressed(bool useD)
		{
		}

		public void EnableTimerBlink(int blinkTimer)
		{
		}

		public void DisableTimerBlink()
		{
			TimerAnimImage.gameObject.SetActive(false);
		}


		public void RepeatBtnpressed()
		{
			SendRebetRequest(OnError);
		}

		public void DoubleBtnPressed()
		{
			SendDoubleRequest(OnError);
		}

		public void GameHistoryItemClicked(string a)
		{
		}

		/// <summary>
		/// Flips MuteB and passes the new value to the audio manager; the sprite and the label
		/// follow the new value.
		/// </summary>
		public void MutebtnPressed()
		{
			MuteB = !MuteB;
			audioManager.Mute(MuteB);
			if (MuteB)
			{
				muteBtn.GetComponent<Image>().sprite = muteEnabled;
				muteBtn.transform.GetChild(0).GetComponent<Text>().text = "Sound On";
			}
			else
			{
				muteBtn.GetComponent<Image>().sprite = muteDisabled;
				muteBtn.transform.GetChild(0).GetComponent<Text>().text = "Sound Off";
			}
		}

		/// <summary>
		/// Sends the bets first, then clears with betClr true, so in-play is zeroed without a
		/// refund because those chips are now committed.
		/// </summary>
		public void BetButtonPressed()
		{
				SendAllBetRequest();
				SendClearRequest(true);
		}

		public void UpdateResult(string data)
		{

			Result.text = data;
		}

		/// <summary>
		/// The EventTrigger is switched with the button so pointer effects stop too; INFO only
		/// changes interactable.
		/// </summary>
		public void EnablePlayButton(ButtonType buttonType, bool enable)
		{
			switch (buttonType)
			{
				case ButtonType.CLEAR:
					clearBtn.interactable = enable;
					clearBtn.GetComponent<EventTrigger>().enabled = enable;
					break;
				case ButtonType.DOUBLE:
					doubleBtn.interactable = enable;
					doubleBtn.GetComponent<EventTrigger>().enabled = enable;
					break;
				case ButtonType.BET:
					betButton.interactable = enable;
					betButton.GetComponent<EventTrigger>().enabled = enable;
					break;
				case ButtonType.REPEAT:
					repeatBtn.interactable = enable;
					repeatBtn.GetComponent<EventTrigger>().enabled = enable;
					break;
				case ButtonType.INFO:
					infoBtn.interactable = enable;
					break;
			}
		}

		/// <summary>
		/// Every exception passed here, MaxLimitReachedException included, shows the
		/// insufficient-balance popup and message.
		/// </summary>
		private void OnError(Exception e)
		{
			popupRT.EnablePopup("Insufficient balance, Please topup your account.");

			UpdateStatusMsg(Constants_RT1.NOT_ENOUGH_POINTS);
		}

		public int singleBetWinChips { get; set; }
		public int doubleBetWinChips { get; set; }
		public int tripleBetWinChips { get; set; }
		public int totalBetWinChips { get; set; }//To calculate the chips that is to be posted

		/// <summary>
		/// A GameObject named after the number must exist. A total win of 900 or more also throws
		/// coins. Betting reopens one second later through Invoke.
		/// </summary>
		public void HighLightWonNumber(string number, int totalWin, int singleWin, int doubleWin, int tripleWin)
		{
			//For displaying the highlighter image
			totalBetWinChips = 0;
			GameObject buttonToBeHighlighted = GameObject.Find(number).gameObject;
			totalBetWinChips = totalWin;
			Debug.Log(totalBetWinChips);
			if (totalBetWinChips > 0)
			{
				winText.text = totalBetWinChips.ToString();
				balanceAnim.SetActive(true);

				if (totalBetWinChips >= 900)
				{
					wheel.GetComponent<WheelR1>().ThrowCoins();
				}
			}
			else
			{
				winText.text = "";
			}
			Invoke("EnableBettingState", 1);
		}


		/// <summary>
		/// Maps how many numbers a bet covers to its payout multiple: 1 gives 35, 2 gives 17, 3
		/// gives 11, 4 gives 8, 5 gives 6, 6 gives 5, 12 gives 2 and 18 gives 1; any other count
		/// gives 0.
		/// </summary>
		private int winPrizes(int length)//this function is used to determine the prize will user got.
		{
			//we have to calculate here and return value->chips won
			int prize = 0;

			switch (length)
			{
				case 1: prize = 35; break;
				case 2: prize = 17; break;
				case 3: prize = 11; break;
				case 4: prize = 8; break;
				case 5: prize = 6; break;
				case 6: prize = 5; break;
				case 7: break;
				case 8: break;
				case 9: break;
				case 10: break;
				case 11: break;
				case 12: prize = 2; break;
				case 18: prize = 1; break;
			}
			return prize;
		}

		/// <summary>
		/// Draws one history slot. "37" is shown as "00". The text is yellow for numbers in
		/// blackButtonID, red for redButtonID and green for 0 and 00. The icon sprite is
		/// powerSpinImages[bonus - 1], so bonus must be at least 1, and the icon shows only when
		/// bonus is above 1.
		/// </summary>
		public void UpdateGamePlayHistory(int index, string data, int bonus, string time)
		{
			if (data == "37")
			{
				data = "00";
			}
			for (int i = 0; i < blackButtonID.Length; i++)
			{
				if (data == blackButtonID[i]) gamePlayHis[index].GetChild(1).GetComponent<Text>().color = Color.yellow;
			}
			for (int i = 0; i < redButtonID.Length; i++)
			{
				if (data == redButtonID[i]) gamePlayHis[index].GetChild(1).GetComponent<Text>().color = Color.red;
			}

			if (data == "0" || data == "00")
			{
				gamePlayHis[index].GetChild(1).GetComponent<Text>().color = Color.green;
			}

			if (index < gamePlayHis.Length)
			{
				gamePlayHis[index].GetChild(1).GetComponent<Text>().text = data;

				switch (deviceType)
				{
					case GameDeviceType.PRINT:
						gamePlayHis[index].GetChild(0).gameObject.SetActive(true);
						gamePlayHis[index].GetChild(0).GetComponent<Text>().text = time;
						break;
					case GameDeviceType.NORMAL:
						gamePlayHis[index].GetChild(0).gameObject.SetActive(false);
						break;
				}
				//Power Spin History Update
				gamePlayHis[index].GetChild(2).GetComponent<Image>().sprite = powerSpinImages[bonus - 1];
				gamePlayHis[index].GetChild(2).gameObject.SetActive((bonus > 1));
			}
		}
		#endregion

		/// <summary>
		/// The clock label is refreshed every frame.
		/// </summary>
		void Update()
		{
			currentTime.text = DateTime.Now.ToString("dd-MM-yyyy") + "      " + DateTime.Now.ToString("hh:mm:ss tt");

			// In keyboard mode, input fields are turned off unless the selected object is itself
			// an InputField. Key shortcuts work only during COUNTDOWN while something is selected.
			if (UIManager.Instance.inputType == InputType.KEYBOARD)
			{
				if (EventSystem.current.currentSelectedGameObject != null)
				{
					if (!EventSystem.current.currentSelectedGameObject.gameObject.GetComponent<InputField>())
					{
						DisableInputFields();
					}

					if (gameState == GameState.COUNTDOWN)
						UpdateKeyMapping();
				}
				else
				{
					DisableInputFields();
				}
			}

			// Escape is also checked in UpdateKeyMapping, which in keyboard mode closes an open info
			// panel before it quits; in the other input mode a press quits here, once.
			if (Input.GetKeyUp(KeyCode.Escape) && UIManager.Instance.inputType != InputType.KEYBOARD)
			{
				Quit();
			}
		}

		/// <summary>
		/// An else-if chain, so at most one key acts per frame. Arrow keys move the selection only
		/// when the neighbouring Selectable is a BetButton, by calling its numberSelection.
		/// </summary>
		private void UpdateKeyMapping()
		{
			if (Input.GetKeyUp(KeyCode.LeftArrow))
			{
				Selectable nextSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
				if (nextSelectable != null && nextSelectable.GetComponent<BetButton>())
				{
					nextSelectable.GetComponent<BetButton>().numberSelection();
				}
			}
			else if (Input.GetKeyUp(KeyCode.RightArrow))
			{
				Selectable nextSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
				if (nextSelectable != null && nextSelectable.GetComponent<BetButton>())
				{
					nextSelectable.GetComponent<BetButton>().numberSelection();
				}
			}
			else if (Input.GetKeyUp(KeyCode.UpArrow))
			{
				Selectable nextSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
				if (nextSelectable != null && nextSelectable.GetComponent<BetButton>())
				{
					nextSelectable.GetComponent<BetButton>().numberSelection();
				}
			}
			else if (Input.GetKeyUp(KeyCode.DownArrow))
			{
				Selectable nextSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
				if (nextSelectable != null && nextSelectable.GetComponent<BetButton>())
				{
					nextSelectable.GetComponent<BetButton>().numberSelection();
				}
			}

			else if (Input.GetKeyUp(KeyCode.C))
			{
				//Clear button pressed
				ClearBtnPressed();
			}
			else if (Input.GetKeyUp(KeyCode.D))
			{
				//Double button pressed
				DoubleBtnPressed();
			}
			else if (Input.GetKeyUp(KeyCode.R))
			{
				//Repeat button pressed
				RepeatBtnpressed();
			}
			else if (Input.GetKeyUp(KeyCode.I))
			{
				//Info button pressed
				InfoBtnPressed();

			}
			else if (Input.GetKeyUp(KeyCode.Return))
			{
				BetButtonPressed();

			}

			else if (Input.GetKeyUp(KeyCode.Escape))
			{
				//Quit game

				if (infoPanel.gameObject.activeSelf)
				{
					infoPanel.gameObject.SetActive(false);
				}
				else
				{
					Quit();
				}

			}
		}

		public void UpdateBalance(string balance)
		{
			balanceTxt.text = balance;
		}

		public void EnableWinLabel(bool enable)
		{
			winText.enabled = enable;
			winNameText.enabled = enable;
		}

		/// <summary>
		/// Fill is the fraction of time left, computed in float. With totalGameTime 120 and
		/// progress 30, fill is 90 / 120 = 0.75.
		/// </summary>
		public void TimerProgress(int progress)
		{
			float remainingTimer = totalGameTime - progress;
			TimerImage.fillAmount = remainingTimer / totalGameTime;
		}

		public void CloseWinDialog()
		{
		}

		public void CancelTweens()
		{
		}

		public void ShowPowerModeAfterSpin(bool powerSpinMode, int powerSpinValue)
		{
		}

		public void ShowPowerModeOnReset(bool powerSpinMode, int powerSpinValue) { }

		public void ShowPowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue) { }

		public void ScalePowerModeOnSpin(bool powerSpinMode, int powerSpinValue){}

		public void UpdateStatusMsg(string data)
		{
			txtMsg.text = data;
		}

		IEnumerator ShowInstructionPanel()
		{
			instructionPanel.SetActive(true);
			yield return new WaitForSeconds(3f);
			hideIns();
		}
		private void hideIns()
		{
			instructionPanel.SetActive(false);
		}

		private void Quit()
		{
			Debug.Log("QUit");
			UIManager.Instance.header.CloseGame();
		}

		public void ShowWindialog(string win)
		{
			winDialog.gameObject.SetActive(true);
			winDialog.SetWinAmount(win);

			Invoke("DisableWinD",3);
		}

		private void DisableWinD()
		{
			winDialog.gameObject.SetActive(false);
		}

		public void UpdateWonChips(string chips)
		{
			winText.text = chips;
		}

		/// <summary>
		/// Reparents the highlight to the chip's parent, then places it 4.3 local units below the
		/// chip.
		/// </summary>
		public void SetChipHighLightPos(Transform chip)
		{
			chipHightLight.SetParent(chip.parent);
			chipHightLight.localPosition = new Vector3(chip.localPosition.x, chip.localPosition.y - 4.3f, chip.localPosition.z);
		}

		public void UpdateNextSpinTxt(string nextSpin)
		{
			nextSpinTxt.text = nextSpin;
		}

		public void PlayMusic(Music music)
		{
			// No music plays while gameState is NONE.
			if(gameState != GameState.NONE)
			audioManager.PlayMusic(music);
		}

		/// <summary>
		/// With enough balance the amount is simply deducted. If balance is short but balance plus
		/// inPlay covers it during COUNTDOWN, an alert is shown and SendClearRequest refunds inPlay
		/// first. Example: balance 100, inPlay 50, amount 120 gives 150 after the refund, then 30.
		/// Otherwise balance is left as it is.
		/// </summary>
		public void UpdateAdjustPointResponse(int data)
		{
			if(balance >= data)
			{
				balance = balance - data;
			}else if(balance < data && (balance + inPlay) >= data && gameState == GameState.COUNTDOWN){
				UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT,"Insufficient Balance..\nContact admin.");
				SendClearRequest();
				balance = balance - data;
			}
			UpdateBalance(balance);

			Debug.Log(data);
			UpdateStatusMsg("Rs."+data+" has been deducted from your balance.");
		}

		public void UpdateTransferPointResponse(int data)
		{
			balance += data;
			UpdateBalance(balance);

			Debug.Log(data);
			UpdateStatusMsg("Rs." + data + " has been added to your balance.");
		}

		/// <summary>
		/// Inside this method balance means the parameter, which hides the property; the shared
		/// player balance is overwritten only by this.balance further down. The dictionaries must
		/// already exist, so InitGame must have run.
		/// </summary>
		public void UpdateInitResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted)
		{
			firstGame = true;

			totalGameTime = 120;
			spinID = roomID;
			this.gameTime = gameTime;

			int i = 0;

			// The wheel's idle spin starts only when more than 25 seconds remain, since 25 or less
			// takes the first branch.
			if (gameTime<=25)
			{
				EnableTimerBlink(gameTime);
			}
			else if (gameTime > 5)
			{
				wheel.GetComponent<WheelR1>().StartWheelSpin(8);
			}

			seatBetDict.Clear();
			groupBetDict.Clear();
			spinHistoryDict.Clear();
			previousBet.Clear();
			previousGroupBet.Clear();


			foreach (SpinHistory sp in spinHistory)
			{
				string data = sp.luckyNo;
				spinHistoryDict.Add(i, sp);
				i++;
			}
			ShowSpinHistory();

			// With 5 seconds or less left, the round opens with betting already closed.
			if (gameTime <= 5)
			{
				gameState = GameState.STOP_BETTING;

				DisableUI(true);

			}
			else
			{
				gameState = GameState.COUNTDOWN;
				EnableBettingState();
			}
			UpdateBalance(balance);
			UpdateRoomID(spinID);
			UpdateTimer(gameTime);
			UpdateInPlayChips(inplay);

			int half = spinID.Length / 2;
			string firstHalf = spinID.Substring(0, half);
			string secondHalf = spinID.Substring(half, spinID.Length - half);
			spinID = firstHalf + secondHalf;
			Debug.Log(spinID + " :spinID");
			this.balance = balance;
			UpdateBalance(balance);

			// This starts a countdown without stopping any earlier one; the reconnect handler
			// stops it first.
			countdownTimerCo = StartCountdown();
			StartCoroutine(countdownTimerCo);
			loadingPanel.SetActive(false);
			gameSpinState = GameSpinState.SESSION;
		}

		/// <summary>
		/// Same steps as UpdateInitResponse, except that the old countdown is stopped first. Two
		/// running coroutines would each take a second off gameTime per tick.
		/// </summary>
		public void UpdateReconnectResponse(int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted)
		{

			firstGame = true;

			totalGameTime = 120;
			spinID = roomID;
			this.gameTime = gameTime;

			int i = 0;

			if (gameTime <= 25)
			{
				EnableTimerBlink(gameTime);
			}
			else if (gameTime > 5)
			{
				wheel.GetComponent<WheelR1>().StartWheelSpin(8);
			}

			seatBetDict.Clear();
			groupBetDict.Clear();
			spinHistoryDict.Clear();
			previousBet.Clear();
			previousGroupBet.Clear();


			foreach (SpinHistory sp in spinHistory)
			{
				string data = sp.luckyNo;
				spinHistoryDict.Add(i, sp);
				i++;
			}
			ShowSpinHistory();

			if (gameTime <= 5)
			{
				gameState = GameState.STOP_BETTING;

				DisableUI(true);

			}
			else
			{
				gameState = GameState.COUNTDOWN;
				EnableBettingState();
			}
			UpdateBalance(balance);
			UpdateRoomID(spinID);
			UpdateTimer(gameTime);
			UpdateInPlayChips(inplay);

			int half = spinID.Length / 2;
			string firstHalf = spinID.Substring(0, half);
			string secondHalf = spinID.Substring(half, spinID.Length - half);
			spinID = firstHalf + secondHalf;
			Debug.Log(spinID + " :spinID");
			this.balance = balance;
			UpdateBalance(balance);

			if (countdownTimerCo != null) StopCoroutine(countdownTimerCo);
			countdownTimerCo = StartCountdown();
			StartCoroutine(countdownTimerCo);
			loadingPanel.SetActive(false);
			gameSpinState = GameSpinState.SESSION;
		}

		/// <summary>
		/// The remote time replaces the local count; the running countdown continues from this
		/// value.
		/// </summary>
		public void UpdateCurrentTimeResponse(int sec)
		{
			gameTime = sec;
			UpdateTimer(sec);

		}

		public void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet)
		{
		
		}

		/// <summary>
		/// Only one WaitForGameOver is kept: a new lucky response stops the pending one before
		/// starting its own. The spin waits until gameTime reaches 0.
		/// </summary>
		public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, TotalWinAmount totalWinAmount, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
		{

			firstGame = false;

			UpdateSpinHistory(spinHistory);
			this.powerSpinMode = powerSpinM;
			this.powerSpinValue = powerSpinV;
			if (waitForGame != null) StopCoroutine(waitForGame);

			waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinAmount.singleWin, totalWinAmount.doubleWin, totalWinAmount.tripleWin, hasWin, powerSpinV);
			StartCoroutine(waitForGame);
			gameSpinState = GameSpinState.SPINNING;
		}

		public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
		{
		
		}

		/// <summary>
		/// The remote balance and in-play figures replace the local ones.
		/// </summary>
		public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
		{

			balance = bal;
			UpdateBalance(balance);
			UpdateInPlayChips(betInplay);
		}

		/// <summary>
		/// Each element's first key is the seat name and its int value is the new stake. Remove
		/// followed by Add replaces the entry whether or not it existed.
		/// </summary>
		public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
		{
			if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
			{
				foreach (SFSObject seatObj in seatsChipsDoubeArr)
				{
					string seatNumber = seatObj.GetKeys()[0];
					int chips = seatObj.GetInt(seatNumber);
					UpdateChipsOnSeat(seatNumber, chips); //to highlight ,
					seatBetDict.Remove(seatNumber);
					seatBetDict.Add(seatNumber, chips);
				}
			}

			balance = bal;
			UpdateBalance(balance);
			UpdateInPlayChips(betInplay);
		}

		/// <summary>
		/// ClearGame also wipes the drawn history, the chips and both bet dictionaries.
		/// </summary>
		public void UpdateClearResponse(int bal, int betInplay)
		{
			UpdateInPlayChips(betInplay);
			balance = bal;
			UpdateBalance(balance);
			ClearGame();
		}

		public void UpdateStopResponse(string cmd, SFSObject obj){}

		public void UpdateBonusResponse(bool powerMode, int powerValue){}

		/// <summary>
		/// Starts a new round. When firstGame is set, EnableBettingState runs first and empties
		/// both bet dictionaries, so on that path no repeat snapshot is taken.
		/// </summary>
		public void UpdateResetResponse(string roomID, int gTime)
		{
			if (firstGame)
			{
				EnableBettingState();
			}
			// A new countdown iterator is created here but started only after gameState is
			// COUNTDOWN, because the loop exits at once in any other state.
			if (countdownTimerCo != null) StopCoroutine(countdownTimerCo);
			countdownTimerCo = StartCountdown();
			int half = roomID.Length / 2;
			string firstHalf = roomID.Substring(0, half);
			string secondHalf = roomID.Substring(half, roomID.Length - half);
			spinID = firstHalf + secondHalf;

			//for rebeat count
			if (seatBetDict.Count > 0)
			{
				previousBet.Clear();
				foreach (KeyValuePair<string, int> seatBetPair in seatBetDict)
				{
					previousBet.Add(seatBetPair.Key, seatBetPair.Value);
				}
			}

			//for rebeat count
			if (groupBetDict.Count > 0)
			{
				previousGroupBet.Clear();
				foreach (KeyValuePair<string, int> groupBetPair in groupBetDict)
				{
					previousGroupBet.Add(groupBetPair.Key, groupBetPair.Value);
				}
			}

			startG = true;

			UpdateRoomID(roomID);
			gameTime = gTime;
			gameState = GameState.COUNTDOWN;
			GameController.Instance.lagProcessed = false;
			UpdateTimer(gameTime);
			UpdateTimer(gameTime);
			StopCoroutine(countdownTimerCo);
			StartCoroutine(countdownTimerCo);
			// Asks for the current time so the local countdown can be corrected by
			// UpdateCurrentTimeResponse.
			SendCurrentTimeRequest();
		}

		public void UpdateHistoryResponse(string cmd, SFSObject obj)
		{
		
		
		}

		public void UpdateBetSavedResponse(string cmd, SFSObject obj){}

		public void UpdateClaimTicketResponse(string cmd, SFSObject obj)
		{
			
		
		}

		public void UpdateAutoClaimResponse(string cmd, SFSObject obj){}

		public void UpdateClaimTodayTicketResponse(string cmd, SFSObject obj){}

		public void UpdateNotClaimedResponse(string cmd, SFSObject obj){}

		public void UpdateDeleteResponse(string cmd, SFSObject obj)
		{
		
		}

		/// <summary>
		/// Each element carries "seat" and "bet"; entries are replaced with Remove then Add.
		/// </summary>
		public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
		{
			if (seatsChipsArr != null && seatsChipsArr.Count > 0)
			{
				foreach (SFSObject seatObj in seatsChipsArr)
				{
					string seatNo = seatObj.GetText("seat");
					int chips = seatObj.GetInt("bet");
					UpdateChipsOnSeat(seatNo, chips);

					seatBetDict.Remove(seatNo);
					seatBetDict.Add(seatNo, chips);
				}
			}
			balance = bal;
			UpdateBalance(balance);
			UpdateInPlayChips(betInplay);
		}

		/// <summary>
		/// A lastBet of 0 or less drops the seat; a positive one becomes the seat's stake and
		/// redraws its chips through OnUndo.
		/// </summary>
		public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
		{
			balance = bal;
			UpdateBalance(balance);
			UpdateInPlayChips(betInplay);
			if (seatBetDict.ContainsKey(seatNo) && lastBet <= 0)
			{
				seatBetDict.Remove(seatNo);
			}

			if (lastBet > 0)
			{
				seatBetDict.Remove(seatNo);
				seatBetDict.Add(seatNo, lastBet);
				OnUndo(seatNo, lastBet);
			}
		}

		public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
		{
			if (bets != null && bets.Count > 0)
			{
				foreach (SFSObject betObj in bets)
				{
					int chips = betObj.GetInt("bet");
					string seatNo = betObj.GetText("seat");
					UpdateChipsOnSeat(seatNo, chips);
					seatBetDict.Remove(seatNo);
					seatBetDict.Add(seatNo, chips);
				}
			}
			balance = bal;
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		/// <summary>
		/// Entries whose new stake is 0 or less are dropped rather than stored. When no seat bets
		/// remain, clear, double and bet are disabled; groupBetDict is not checked.
		/// </summary>
		public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
		{

			if (undobets != null && undobets.Count > 0)
			{

				foreach (SFSObject betObj in undobets)
				{
					int chips = betObj.GetInt("bet");
					string seatNo = betObj.GetText("seat");
					UpdateChipsOnSeat(seatNo, chips);
					seatBetDict.Remove(seatNo);
					if (chips > 0)
					{
						seatBetDict.Add(seatNo, chips);
					}
				}
			}
			balance = bal;
			Debug.Log("OnExtensionResponse : clrmb Ack..... " + betInplay);
			UpdateBalance(balance);
			UpdateInPlayChips(betInplay);

			if (seatBetDict.Count <= 0)
			{
				EnablePlayButton(ButtonType.CLEAR, false);
				EnablePlayButton(ButtonType.DOUBLE, false);
				EnablePlayButton(ButtonType.BET, false);
			}
		}

		public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
		{

			if (randomBets != null && randomBets.Count > 0)
			{
				foreach (SFSObject betObj in randomBets)
				{
					int chips = betObj.GetInt("bet");
					string seatNo = betObj.GetText("seat");
					UpdateChipsOnSeat(seatNo, chips);

					seatBetDict.Remove(seatNo);
					seatBetDict.Add(seatNo, chips);
				}
			}
			balance = bal;
			UpdateBalance(bal);
			UpdateInPlayChips(betInplay);
		}

		public void UpdatePaySlipResponse(string cmd, SFSObject obj){}

		public void UpdateBetResponse(int bal, int betInplay){}

		/// <summary>
		/// DisableUI(false) shows the blocker instead of the stop message. In NORMAL mode, betSaved
		/// records whether any bet exists before all bets are sent.
		/// </summary>
		public void UpdateStopBettingResponse()
		{
			DisableUI(false);
			switch (deviceType)
			{
				case GameDeviceType.NORMAL:
					if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
						betSaved = true;
					else
						betSaved = false;

					SendAllBetRequest();
					break;
			}
		}

		public void UpdateBetErrorResponse()
		{
			
			switch (deviceType)
			{
				case GameDeviceType.NORMAL:
					UpdateStatusMsg(Constants_RT1.BET_NOT_ACCEPTED);
					break;
			}
		}

		public void UpdateBetNotSavedResponse(){}


		/// <summary>
		/// Each pass waits one second, then takes a second off gameTime. From 7 the ticks read 6, 5
		/// (betting closes), 4, 3 (accepted or not-accepted message), 2, 1 and 0, where the state
		/// becomes STOP_COUNTDOWN and the loop ends.
		/// </summary>
		public IEnumerator StartCountdown()
		{
			while (gameTime > 0 && (gameState == GameState.COUNTDOWN || gameState == GameState.STOP_BETTING))
			{
				yield return new WaitForSeconds(1);
				UpdateGameTimer(1, false);
				UpdateTimer(gameTime);

				if (gameTime <= 5)
				{
					// These steps run only on the tick where gameTime is exactly 5.
					if (gameTime == 5)
					{
						gameState = GameState.STOP_BETTING;
						DisableUI();
						PlayMusic(Music.NO_MORE_BET);
						UpdateStatusMsg(Constants_RT1.NO_MORE_PLAY);
						wheel.GetComponent<WheelR1>().StopWheelSpin();
						switch (deviceType)//clear case 
						{
							// In PRINT mode the in-play chips go back to balance and the board is
							// cleared when betting closes.
							case GameDeviceType.PRINT:
								balance += inPlay;
								seatBetDict.Clear();
								inPlay = 0;
								UpdateInPlayChips(inPlay);
								UpdateBalance(balance);
								Clear(true);
								break;
						}
					}
				}
				if (gameTime == 3)
				{
					if (deviceType == GameDeviceType.NORMAL)
					{
						if (betSaved)
							UpdateStatusMsg(Constants_RT1.BET_ACCEPTED);
						else
							UpdateStatusMsg(Constants_RT1.BET_NOT_ACCEPTED);
					}

				}

				if (gameTime <= 0)
				{
					gameState = GameState.STOP_COUNTDOWN;
				}
			}
		}

		/// <summary>
		/// Subtracts under the lock and clamps at 0: with gameTime 1, subtracting 3 gives 0, not
		/// -2.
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
			}
		}




		/// <summary>
		/// With notification true, UpdateMsg shows the stop message and also raises the blocker,
		/// because gameState is already STOP_BETTING by then. With false, the blocker is raised
		/// directly.
		/// </summary>
		private void DisableUI(bool notification = true)
		{
			DisableInputFields();
			gameState = GameState.STOP_BETTING;
			powerspinImage.gameObject.SetActive(false);
			if (notification)
				UpdateMsg();
			else
				EnableBlocker(true);

			// Slides the win tray down to -250 over one second; Res slides it back up.
			LeanTween.moveLocalY(GetWinImageTray, -250, 1);

			Result.transform.parent.gameObject.SetActive(false);
			Result.text = "";

			EnableWinLabel(false);
			wheel.GetComponent<WheelR1>().ResetWheel();

			infoPanel.EnablePanel(false);

			EnablePlayButton(ButtonType.CLEAR, false);
			EnablePlayButton(ButtonType.DOUBLE, false);
			EnablePlayButton(ButtonType.INFO, false);
			EnablePlayButton(ButtonType.REPEAT, false);
		}
		public GameObject GetWinImageTray { get { return winNumberI.transform.parent.gameObject; } }

		/// <summary>
		/// Clears the chip visuals on every BetButton and on every ButtonConnecter in the scene,
		/// and empties both bet dictionaries. Balance and inPlay are not touched.
		/// </summary>
		public void Clear(bool timeOver = false)
		{

			for (int i = 0; i < BetButtons.Length; i++)
			{
				//Destroying all the chips on bet buttons
				BetButtons[i].GetComponent<BetButton>().Clear();
			}
			ButtonConnecter[] groupButtons = FindObjectsOfType<ButtonConnecter>();

			foreach (ButtonConnecter groupButton in groupButtons)
			{
				groupButton.clear();
			}


			seatBetDict.Clear();
			groupBetDict.Clear();
		}

		IEnumerator waitForGame;
		/// <summary>
		/// Polls once per frame until the countdown reaches 0, so the spin never starts while
		/// betting time remains.
		/// </summary>
		IEnumerator WaitForGameOver(string lucky, int winAmount, int singleWin, int doubleWin, int tripleWin, bool hasWin, int bonus)
		{
			Debug.Log("WaitForGameOver");
			while (gameTime > 0) { yield return null; }

			if (hasWin)
				UpdateWonChips(winAmount.ToString());
			if (GameController.Instance.playerBonus)
			{
				bonusSlot.EnablePanle(true);
				// Bonus values start at 1, so the slot index is bonus - 1.
				bonusSlot.luckyNum = bonus - 1;
				bonusSlot.spin = true;

			}
			StartWheelRotation(lucky, winAmount, singleWin, doubleWin, tripleWin);
		}

		/// <summary>
		/// seatNo names a scene object; a BetButton on it is preferred, otherwise its
		/// ButtonConnecter gets the update.
		/// </summary>
		private void OnUndo(string seatNo, int chip)
		{
			if (GameObject.Find(seatNo).GetComponent<BetButton>())
				GameObject.Find(seatNo).GetComponent<BetButton>().OnUndo(chip);
			else if (GameObject.Find(seatNo).GetComponent<ButtonConnecter>())
				GameObject.Find(seatNo).GetComponent<ButtonConnecter>().OnUndo(chip);
		}

		/// <summary>
		/// Hides the win label, then shows the chip total on the BetButton or ButtonConnecter named
		/// seatNo.
		/// </summary>
		private void UpdateChipsOnSeat(string seatNo, int chip)
		{
			EnableWinLabel(false);

			if (GameObject.Find(seatNo).GetComponent<BetButton>())
			{
				GameObject.Find(seatNo).GetComponent<BetButton>().valueUpdates(chip, false, false);
			}

			else if (GameObject.Find(seatNo).GetComponent<ButtonConnecter>())
			{

				GameObject.Find(seatNo).GetComponent<ButtonConnecter>().valueUpdates(chip, false, false);
			}
		}
		/// <summary>
		/// Rebuilds the keys from 0 in list order but draws nothing; Highlight calls
		/// ShowSpinHistory after the result appears.
		/// </summary>
		private void UpdateSpinHistory(List<SpinHistory> spinHistory)
		{
			spinHistoryDict.Clear();
			int i = 0;
			foreach (SpinHistory sp in spinHistory)
			{
				spinHistoryDict.Add(i, sp);
				i++;
			}
		}


		private string gameTypeID() { return "RT"; }

		public void ShowSpinHistory()
		{
			foreach (KeyValuePair<int, SpinHistory> sp in spinHistoryDict)
			{
				string hData = sp.Value.luckyNo;

				string printTime = "";
				int powSpinV = sp.Value.bonusSpin;
				UpdateGamePlayHistory(sp.Key, hData, powSpinV, printTime);
			}
		}
		/// <summary>
		/// "00" becomes "37" for the animation index and for int.Parse, so luckyNo must otherwise
		/// be a decimal number.
		/// </summary>
		public void StartWheelRotation(string luckyNo, int totalWon, int single, int doubleW, int triple)
		{
			string outerAnimBall = luckyNo;
			if (outerAnimBall == "00")
			{
				outerAnimBall = "37";
			}

			int animNo = int.Parse(outerAnimBall);
			spinScriptCS.temp = animNo;
			spinScriptCS.startRotationImmediate(animNo.ToString(), 1);
			wheel.GetComponent<WheelR1>().SpinWheelSeq1(outerAnimBall, totalWon);
			audioManager.StartWheelSpin();
			Debug.Log("wheelSpinning");
			Result.text = " ";
			ShowResultTxt(outerAnimBall, totalWon);
			StartCoroutine(Highlight(animNo.ToString(), "", "", totalWon, single, doubleW, triple));
		}

		/// <summary>
		/// Waits 10 seconds of scaled time before highlighting the number and showing the win.
		/// </summary>
		IEnumerator Highlight(string outer, string mid, string inner, int totalWon, int single, int doubleW, int triple)
		{
			yield return new WaitForSeconds(10);
			HighLightWonNumber(outer, totalWon, single, doubleW, triple);
			if (totalWon > 0)
			{
				UpdateWonChips(totalWon.ToString());
				EnableWinLabel(true);

			}
			ShowSpinHistory();
		}

		/// <summary>
		/// Maps "37" back to "00" for display and colours it like the history: yellow, red or
		/// green. The label is hidden here and revealed by Res.
		/// </summary>
		private void ShowResultTxt(string number, int totalWon)
		{
			if (number == "37")
			{
				Debug.Log("37");
				number = "00";
			}

			for (int i = 0; i < blackButtonID.Length; i++)
			{
				if (number == blackButtonID[i]) Result.color = Color.yellow;
			}
			for (int i = 0; i < redButtonID.Length; i++)
			{
				if (number == redButtonID[i]) Result.color = Color.red;
			}

			if ((number == "0" || number == "00" || number == "37"))
			{
				Result.color = Color.green;

			}
			Result.gameObject.SetActive(false);
			Result.text = number;
			EnableWinLabel(false);
			StartCoroutine(Res(number, totalWon));
		}

		/// <summary>
		/// Uses realtime waits, unaffected by Time.timeScale. The bonus slot stops at 7 seconds. At
		/// 9 seconds a round without a win clears the board.
		/// </summary>
		IEnumerator Res(string number, int totalWon)
		{
			yield return new WaitForSecondsRealtime(7);
			bonusSlot.stop = true;
			yield return new WaitForSecondsRealtime(2);
			if (totalWon <= 0)
			{
				ClearBtnPressed();
			}


			// From here 00 is handled as 37, both for the number sound and for indexing
			// BetButtons.
			if (number == "00")
			{
				number = "37";
			}


			audioManager.PlayNumberSounds(int.Parse(number));
			powerspinImage.color = new Color(255, 255, 255, 0);
			bonusSlot.EnablePanle(false);
			bonusSlot.Reset();

			LeanTween.moveLocalY(GetWinImageTray, -35, 1).setOnComplete(() =>
			{
				winMarker.SetActive(true);
				Result.transform.parent.gameObject.SetActive(true);

				if (number == "00")
				{
					number = "37";
				}


				// Parenting to the winning button and setting a local offset places the marker 18
				// units above it. Reparenting to the container's parent then keeps that world
				// position.
				winMarker.transform.parent = BetButtons[int.Parse(number)].transform;
				winMarker.transform.localPosition = new Vector3(0, 18, 0);
				winMarker.transform.parent = buttonContainer.parent;

			});
			audioManager.StopWheelSpin();
			yield return new WaitForSeconds(1f);
			//Sound For the Result Sector
			for (int i = 0; i < blackButtonID.Length; i++)
			{
				if (number == blackButtonID[i]) PlayMusic(Music.BLACK);
			}
			for (int i = 0; i < redButtonID.Length; i++)
			{
				if (number == redButtonID[i]) PlayMusic(Music.RED);
			}
			// Green sound for 0 and for 37, which is 00 at this point.
			if (number == "0" || number == "37") PlayMusic(Music.GREEN);

			//Show bonus
			if (!powerSpinMode)
			{
				powerspinImage.gameObject.SetActive(false);
				// Resetting to 1 keeps later powerSpinImages[powerSpinValue - 1] lookups at index
				// 0.
				powerSpinValue = 1;
			}
			else
			{
				if (GameController.Instance.playerBonus)
					powerspinImage.gameObject.SetActive(true);
				// The icon becomes visible only when GameController.Instance.playerBonus is set;
				// otherwise it stays transparent.
				powerspinImage.sprite = powerSpinImages[powerSpinValue - 1];
				if (GameController.Instance.playerBonus)
					powerspinImage.color = new Color(255, 255, 255, 255);
				else
					powerspinImage.color = new Color(255, 255, 255, 0);

			}
			//Stop Sound
			audioManager.StopWheelSpin();
			LeanTween.cancel(Result.gameObject);
			// Scales the result label to zero at once, then grows it to full size over 0.3
			// seconds.
			LeanTween.scale(Result.gameObject, new Vector3(0, 0, 0), 0).setOnComplete(() => {
				Result.gameObject.SetActive(true);
				LeanTween.scale(Result.gameObject, new Vector3(1, 1, 1), 0.3f);
				Debug.Log(number + " res");
			});
			
			UpdateBalance(balance);
			UpdateInPlayChips(inPlay);
		}

		/// <summary>
		/// Blanks ten history slots; a bonus of 1 keeps each icon hidden.
		/// </summary>
		public void ClearHistory()
		{
			for (int i = 0; i < 10; i++)
			{
				UpdateGamePlayHistory(i, "", 1, "");
			}
			spinHistoryDict.Clear();
		}

		public void StopGame()
		{
			wheel.GetComponent<WheelR1>().ResetWheel();
			// Stops every coroutine on this component, including the countdown, WaitForGameOver,
			// Highlight and Res.
			StopAllCoroutines();
			audioManager.StopWheelSpin();
			audioManager.Mute(true);
			gameState = GameState.STOP_COUNTDOWN;
		}

		public void Reset()
		{
			if (selectedChip != null)
				curChip = selectedChip[0].GetComponent<HoverButton>().chips;
		}

		public void ClearGame()
		{
			ClearHistory();
			Clear();
			Reset();
		}

		/// <summary>
		/// Updates both the table's balance label and the shared header.
		/// </summary>
		public void UpdateBalance(int bal)
		{
			UpdateBalance(bal.ToString());
			Aptitude.UIManager.Instance.header.GetComponent<Header>().UpdateBalance(bal);
		}

		/// <summary>
		/// Puts gameIDMark at the midpoint. For "123456" the half is 3, so the mark sits between
		/// "123" and "456"; an ID shorter than two characters gets the mark appended.
		/// </summary>
		public void UpdateRoomID(string roomid)
		{
			if (roomid.Length >= 2)
			{
				int half = roomid.Length / 2;
				string firstHalf = roomid.Substring(0, half);
				string secondHaf = roomid.Substring(half, roomid.Length - half);

				roomid = firstHalf + gameIDMark + secondHaf;
			}
			else
			{
				roomid = roomid + gameIDMark;
			}

			txtRoomID.text = roomid;
		}

		/// <summary>
		/// The last-chance message and sound fire only on an exact 15; "D" prints a plain integer.
		/// </summary>
		public void UpdateTimer(int sec)
		{
			if (sec == 15)
			{
				EnableTimerBlink(15);
				PlayMusic(Music.FINAL_CHANCE);
				UpdateStatusMsg(Constants_RT1.LAST_CHANCE);
			}
			TimerTxt.text = sec.ToString("D");
			TimerProgress(sec);
		}

		public void UpdateInPlayChips(int inp)
		{
			txtInPlay.text = inp.ToString();
		}

		public void UpdateMsg()
		{
			switch (gameState)
			{
				case GameState.COUNTDOWN:
					UpdateStatusMsg(Constants_RT1.PLACE_YOUR_CHIPS);
					PlayMusic(Music.PLACE_BETS);
					ButtonBlocker.gameObject.SetActive(false);
					break;
				case GameState.STOP_BETTING:
					UpdateStatusMsg(Constants_RT1.NO_MORE_PLAY);
					ButtonBlocker.gameObject.SetActive(true);
					break;
			}
		}

		public void EnableBlocker(bool enabled)
		{

			ButtonBlocker.gameObject.SetActive(enabled);
		}



		/// <summary>
		/// Reopens betting. The in-play label shows the old value before inPlay is zeroed. inPlay
		/// is not added back to balance, so the SendClearRequest at the end refunds nothing; during
		/// COUNTDOWN it also clears the board and sets the label to 0.
		/// </summary>
		private void EnableBettingState()
		{
			UpdateBalance(balance);
			EnablePlayButton(ButtonType.INFO, true);
			winMarker.SetActive(false);
			UpdateMsg();
			if (previousBet.Count > 0 || previousGroupBet.Count > 0)
			{
				EnablePlayButton(ButtonType.REPEAT, true);
			}
            seatBetDict.Clear();
            groupBetDict.Clear();
            UpdateInPlayChips(inPlay);
			inPlay = 0;
			Clear();
			EnableBlocker(false);
			ShowPowerModeOnReset(powerSpinMode, powerSpinValue);
			gameSpinState = GameSpinState.SESSION;
			CloseWinDialog();
            SendClearRequest();

        }

		/// <summary>
		/// Refunds lastBet from inPlay to balance and lowers the stored stake. With lastBet
		/// positive, the seat must already be in the chosen dictionary, or the lookup throws
		/// KeyNotFoundException.
		/// </summary>
		public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
		{
			SFSObject obj = new SFSObject();
			obj.PutText("seatno", seat);
			obj.PutInt("lastbet", lastBet);
			obj.PutUtfString("cmd", "clrsb");

			balance += lastBet;
			inPlay -= lastBet;
			UpdateBalance(balance);
			UpdateInPlayChips(inPlay);
			if (lastBet > 0)
			{
				if (Group)
				{
					int chip = groupBetDict[seat];
					Debug.Log(chip + " netCHip"  + seat+" " + groupBetDict[seat]);
					chip = chip - lastBet;
					groupBetDict[seat] = chip;
					OnUndo(seat, chip);
				}
				else
				{

					int chip = seatBetDict[seat];
					chip = chip - lastBet;
					seatBetDict[seat] = chip;
					OnUndo(seat, chip);
				}
			}
		}

		public void SendUndoGroupBetRequest(ISFSArray betArray)
		{
		}

		/// <summary>
		/// Seats are admitted in dictionary order while the running total of stakes stays within
		/// balance. Example: balance 150 with bets A=100 and B=80 admits A (100) but not B (180). A
		/// becomes 200 and balance falls by 100 to 50. Because 180 exceeds 150, the not-enough
		/// message is shown.
		/// </summary>
		public void SendDoubleRequest(Action<Exception> onError)
		{
			if (gameState == GameState.COUNTDOWN)
			{
				try
				{
					ValidateDoubleBet();

					SFSObject obj = new SFSObject();
					obj.PutUtfString("cmd", "double");

					int chipsRequired = 0;
					List<string> dataList = new List<string>();
					foreach (KeyValuePair<string, int> kvp in seatBetDict)
					{
						chipsRequired += kvp.Value;
						if (chipsRequired <= balance)
							dataList.Add(kvp.Key);
					}
					foreach (KeyValuePair<string, int> kvp in groupBetDict)
					{
						chipsRequired += kvp.Value;
						if (chipsRequired <= balance)
							dataList.Add(kvp.Key);
					}

					Debug.Log("chipsRequired after: " + chipsRequired);

					int actualChipUsed = 0;
					bool isMaxLimitReached = false;
					foreach (string seat in dataList)
					{
						bool isMaxLimit = false;
						int chip = 0;


						if (seatBetDict.ContainsKey(seat))
							chip = seatBetDict[seat];
						else
							chip = groupBetDict[seat];

						// A seat whose doubled stake would pass 5000 is left unchanged and is not
						// charged.
						int newBetval = chip * 2;

						if (newBetval > 5000)
							isMaxLimit = true;

						if (!isMaxLimit)
						{
							UpdateChipsOnSeat(seat, newBetval);
							if (isGroupKey(seat))
								groupBetDict[seat] = newBetval;
							else
								seatBetDict[seat] = newBetval;

							actualChipUsed += chip;
						}
						else
						{
							isMaxLimitReached = isMaxLimit;
						}
					}
					Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + balance);
					if (chipsRequired > balance)
					{
						UpdateStatusMsg(Constants_RT1.NOT_ENOUGH_POINTS);
					}
					if (isMaxLimitReached)
					{
						UpdateStatusMsg(Constants_RT1.MAX_LIMIT_REACHED);
					}
					balance -= actualChipUsed;
					inPlay += actualChipUsed;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

				}
				catch (Exception ex)
				{
					onError(ex);
				}
			}
		}

		/// <summary>
		/// The strings "0" to "37" count as single-number keys; any other key counts as a group
		/// bet.
		/// </summary>
		private bool isGroupKey(string key)
		{
			bool result = false;
			if (key == "0" || key == "37" || key == "1" || key == "2" || key == "3" || key == "4" || key == "5" || key == "6"
				 || key == "7" || key == "8" || key == "9" || key == "10" || key == "11" || key == "12" || key == "13" || key == "14" || key == "15" || key == "16" || key == "17" || key == "18" || key == "19" || key == "20"
				 || key == "21" || key == "22" || key == "23" || key == "24" || key == "25" || key == "26" || key == "27" || key == "28" || key == "29" || key == "30" || key == "31" || key == "32" || key == "33" || key == "34"
				 || key == "35" || key == "36")
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		public void SendHistoryRequest()
		{
		}

		public void SendPaySlipRequest()
		{
			if (gameState == GameState.COUNTDOWN)
			{
				SFSObject obj = new SFSObject();
				obj.PutUtfString("cmd", "paySlip");
				SFSConnect.Instance.SendExtensionRequest("paySlip", obj);
			}
		}

		/// <summary>
		/// ValidateRebet runs first, so a shortfall changes nothing. SendClearRequest then refunds
		/// the current in-play chips and clears the board. After that, the previous seat and group
		/// bets are redrawn and charged in full.
		/// </summary>
		public void SendRebetRequest(Action<Exception> onError)
		{
			if (gameState == GameState.COUNTDOWN)
			{
				try
				{
					List<string> prevBetSeatListData = new List<string>();
					List<string> seatList = new List<string>();
					int chipsRequired = 0;
					ValidateRebet();

					SendClearRequest();
					foreach (KeyValuePair<string, int> kvp in previousBet)
					{
						int chips = kvp.Value;
						string seatNo = kvp.Key;

						UpdateChipsOnSeat(seatNo, chips);

						seatBetDict[seatNo] = chips;
						chipsRequired += chips;
					}
					Debug.Log(previousGroupBet.Count + " previous rebeat count");
					foreach (KeyValuePair<string, int> kvp in previousGroupBet)
					{
						int chips = kvp.Value;
						string seatNo = kvp.Key;

						UpdateChipsOnSeat(seatNo, chips);

						groupBetDict[seatNo] = chips;
						chipsRequired += chips;
					}

					balance -= chipsRequired;
					inPlay += chipsRequired;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
				}
				catch (Exception ex)
				{
					onError(ex);
				}
			}
		}

		/// <summary>
		/// Validation comes before any change, so a rejected bet leaves balance, inPlay and the
		/// seat untouched. The clicked chip is added to the seat's running total.
		/// </summary>
		public void SendBetRequest(string seat, Action<Exception> onError)
		{
			if (gameState == GameState.COUNTDOWN)
			{
				try
				{
					int chip = curChip;

					ValidateSingleBet(chip, seat);

					inPlay += chip;
					balance -= chip;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

					int totalChips = 0;

					if (seatBetDict.ContainsKey(seat))
					{
						totalChips = seatBetDict[seat];
					}
					totalChips += chip;

					seatBetDict[seat] = totalChips;
					UpdateChipsOnSeat(seat, totalChips);
				}
				catch (Exception ex)
				{
					Debug.Log(ex);
					onError(ex);
				}
			}
		}

		/// <summary>
		/// Sets the seat to an absolute stake. Only the difference is validated. Example: with 50
		/// on the seat and 120 requested, 70 is checked, 50 is refunded and 120 charged, so the net
		/// cost is 70.
		/// </summary>
		public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
		{
			if (gameState == GameState.COUNTDOWN)
			{
				try
				{
					ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);

					if (seatBetDict.ContainsKey(seat)) { inPlay -= seatBetDict[seat]; balance += seatBetDict[seat]; }
					inPlay += currentBet;
					balance -= currentBet;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);
					seatBetDict[seat] = currentBet;
					UpdateChipsOnSeat(seat, currentBet);
				}
				catch (Exception ex)
				{
					Debug.Log(ex);
					onError(ex);
				}
			}
		}

		/// <summary>
		/// The button sound plays even outside COUNTDOWN. The stake is stored under seat but drawn
		/// on the object named GroupName.
		/// </summary>
		public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
		{
			PlayMusic(Music.BUTTON);
			if (gameState == GameState.COUNTDOWN)
			{
				try
				{
					int chip = curChip;

					ValidateSingleBet(curChip, seat,true);

					inPlay += chip;
					balance -= chip;
					UpdateBalance(balance);
					UpdateInPlayChips(inPlay);

					int totalChips = 0;

					if (groupBetDict.ContainsKey(seat))
					{
						totalChips = groupBetDict[seat];
					}
					totalChips += chip;

					groupBetDict[seat] = totalChips;
					UpdateChipsOnSeat(GroupName, totalChips);
				}
				catch (Exception ex)
				{
					Debug.Log("single Bet request"+ex);
					onError(ex);
				}
			}
		}

		public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
		{
			if (gameState == GameState.COUNTDOWN)
			{
				try
				{
					int chip = curChip;
				}
				catch (Exception ex)
				{
					Debug.Log(ex);
					onError(ex);
				}
			}
		}

		public void SendCurrentTimeRequest()
		{
			SFSObject obj = new SFSObject();
			obj.PutUtfString("cmd", "current_time");
			SFSConnect.Instance.SendExtensionRequest("current_time", obj);
		}

		/// <summary>
		/// Nothing is sent when both dictionaries are empty. Each seat bet becomes one entry with
		/// group_id "R_GRP1", a one-seat list and the stake.
		/// </summary>
		public void SendAllBetRequest()
		{
			ISFSArray betArray = new SFSArray();
			if (seatBetDict.Count > 0 || groupBetDict.Count>0)
			{
				foreach (KeyValuePair<string, int> bet in seatBetDict)
				{
					ISFSObject obj = new SFSObject();
					ISFSObject bet_obj = new SFSObject();
					ISFSArray seats = new SFSArray();
					bet_obj.PutText("group_id", "R_GRP1");
					obj.PutText("seat", bet.Key);
					seats.AddSFSObject(obj);
					bet_obj.PutSFSArray("seats", seats);
					bet_obj.PutInt("bet", bet.Value);
					betArray.AddSFSObject(bet_obj);
				}
				if (groupBetDict.Count > 0)
				{
					foreach (KeyValuePair<string, int> bet in groupBetDict)
					{
						ButtonConnecter BC = GameObject.Find(bet.Key).GetComponent<ButtonConnecter>();
						ISFSObject bet_obj = new SFSObject();
						ISFSArray seats = new SFSArray();
						// For group bets, the group_id comes from the ButtonConnecter's seat count
						// and type. Counts other than 12 and 18 use "R_GRP" plus the count, so
						// four seats give "R_GRP4".
						if (BC.ConnectButtons.Length == 12)
						{
							if (BC._groupBetTypes == ButtonConnecter.GroupBetType.C1 || BC._groupBetTypes == ButtonConnecter.GroupBetType.C2 || BC._groupBetTypes == ButtonConnecter.GroupBetType.C3)
								bet_obj.PutText("group_id", "R_GRPC12");
							else if (BC._groupBetTypes == ButtonConnecter.GroupBetType.R1 || BC._groupBetTypes == ButtonConnecter.GroupBetType.R2 || BC._groupBetTypes == ButtonConnecter.GroupBetType.R3)
								bet_obj.PutText("group_id", "R_GRPR12");
						}
						else if (BC.ConnectButtons.Length == 18)
						{
							if (BC._groupBetTypes == ButtonConnecter.GroupBetType.FH)
								bet_obj.PutText("group_id", "R_GRP1-18");
							else if (BC._groupBetTypes == ButtonConnecter.GroupBetType.SH)
								bet_obj.PutText("group_id", "R_GRP19-36");
							else if (BC._groupBetTypes == ButtonConnecter.GroupBetType.RED)
								bet_obj.PutText("group_id", "R_GRPR");
							else if (BC._groupBetTypes == ButtonConnecter.GroupBetType.BLACK)
								bet_obj.PutText("group_id", "R_GRPB");
							else if (BC._groupBetTypes == ButtonConnecter.GroupBetType.ODD)
								bet_obj.PutText("group_id", "R_GRPO");
							else if (BC._groupBetTypes == ButtonConnecter.GroupBetType.EVEN)
								bet_obj.PutText("group_id", "R_GRPE");
						}
						else
						{
							bet_obj.PutText("group_id", "R_GRP" + BC.ConnectButtons.Length);
						}
						foreach (string seat_no in BC.ConnectButtons)
						{
							ISFSObject obj = new SFSObject();
							obj.PutText("seat", seat_no);
							seats.AddSFSObject(obj);
						}
						bet_obj.PutSFSArray("seats", seats);
						bet_obj.PutInt("bet", bet.Value);
						betArray.AddSFSObject(bet_obj);

					}
				}
				ISFSObject _params = new SFSObject();
				_params.PutSFSArray("bets", betArray);
				_params.PutUtfString("cmd", "bet");
				_params.PutLong("game_id", long.Parse(spinID));

				switch (deviceType)
				{
					// PRINT mode also replaces the repeat snapshot with the bets just sent and
					// sends under "PRINTER_BET"; NORMAL sends under "bet".
					case GameDeviceType.PRINT:
						previousBet.Clear();
						previousGroupBet.Clear();
						if (seatBetDict.Count > 0)
						{
							
							EnablePlayButton(ButtonType.REPEAT, true);
							EnablePlayButton(ButtonType.BET, false);
							foreach (KeyValuePair<string, int> kvp in seatBetDict)
							{
								previousBet.Add(kvp.Key, kvp.Value);
							}
						}
						if (groupBetDict.Count > 0)
						{
							EnablePlayButton(ButtonType.REPEAT, true);
							EnablePlayButton(ButtonType.BET, false);
							foreach (KeyValuePair<string, int> kvp in groupBetDict)
							{
								previousGroupBet.Add(kvp.Key, kvp.Value);
							}
						}

						SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", _params);
						break;
					case GameDeviceType.NORMAL:
						SFSConnect.Instance.SendExtensionRequest("bet", _params);
						break;
				}
			}
			else
			{
				Debug.Log("Bets not found");
			}
		}

		/// <summary>
		/// Only during COUNTDOWN. With betClr false, inPlay goes back to balance: balance 200 with
		/// inPlay 50 becomes 250 with 0. With true, inPlay is just zeroed. Either way the board and
		/// both dictionaries are cleared.
		/// </summary>
		public void SendClearRequest(bool betClr = false)
		{
			if (gameState == GameState.COUNTDOWN)
			{
				SFSObject obj = new SFSObject();
				obj.PutUtfString("cmd", "clear");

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
				Clear();
			}
		}

		public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
		{
		}


		/// <summary>
		/// Checks the new chip alone against balance, then the seat's total after the bet against
		/// 5000. Example: 4800 already on the seat plus a 300 chip gives 5100, so
		/// MaxLimitReachedException is thrown.
		/// </summary>
		public void ValidateSingleBet(int bet, string seat,bool groupB = false)
		{
			int chip = bet;

			if (chip > balance)
			{
				throw new NotEnoughCoinsException();
			}

			Dictionary<string, int> bets = groupB ? groupBetDict : seatBetDict;
			if (bets.ContainsKey(seat))
			{
				// The 5000 limit applies to the seat's total after this bet, not to the chip
				// alone; a group bet's stake is in groupBetDict.
				chip += bets[seat];
			}

			if (chip > 5000)
			{
				throw new MaxLimitReachedException();
			}
		}
        /// <summary>
        /// Requires five times curChip within balance, then runs the single-bet check for curChip
        /// on each of the seats "0" to "9", rethrowing the first failure.
        /// </summary>
        private void ValidateOEBet(int section, bool row, int tab, string name)
		{
			int chip = curChip * 5;

			if (chip > balance)
			{
				throw new NotEnoughCoinsException();
			}

			List<string> tmpSeats = new List<string>();
			tmpSeats.Clear();

			for (int i = 0; i < 10; i++)
			{
				string seat = null;
				if (name == "E")
				{
					seat = (i).ToString();
					tmpSeats.Add(seat);
				}
				else
				{
					seat = (i).ToString();
					tmpSeats.Add(seat);
				}
			}

			foreach (string s in tmpSeats)
			{
				int seatChip = curChip;
				try
				{
					ValidateSingleBet(seatChip, s);
				}
				catch (Exception ex)
				{
					Debug.Log(ex);
					throw ex;
				}
			}
		}

		public void ValidateMultiBet(int section, bool row, int tab, string name)
		{
			int chip = curChip * 5;
		}

		public void ValidateRandBet(int section, int randBetChip)
		{
			
		}

		/// <summary>
		/// Runs the same admission loop as SendDoubleRequest and throws when no seat fits. Empty
		/// dictionaries also throw, so Double with no bets shows the balance popup.
		/// </summary>
		public void ValidateDoubleBet()
		{

			int chipsRequired = 0;
			List<string> dataList = new List<string>();
			foreach (KeyValuePair<string, int> kvp in seatBetDict)
			{
				chipsRequired += kvp.Value;
				if (chipsRequired <= balance)
					dataList.Add(kvp.Key);
			}
			foreach (KeyValuePair<string, int> kvp in groupBetDict)
			{
				chipsRequired += kvp.Value;
				if (chipsRequired <= balance)
					dataList.Add(kvp.Key);
			}
			if (dataList.Count <= 0)
			{
				throw new NotEnoughCoinsException();
			}
		}

		/// <summary>
		/// Example: balance 30, current bets 50 and previous bets 70 pass, because 70 ≤ 30 + 50.
		/// </summary>
		public void ValidateRebet()
		{

			int validateChip = 0;
			foreach (KeyValuePair<string, int> kvp in seatBetDict)
			{
				validateChip += kvp.Value;
			}
			int chipsRequired = 0;
			foreach (KeyValuePair<string, int> kvp in previousBet)
			{
				chipsRequired += kvp.Value;
			}
			foreach (KeyValuePair<string, int> kvp in groupBetDict)
			{
				validateChip += kvp.Value;
			}
			foreach (KeyValuePair<string, int> kvp in previousGroupBet)
			{
				chipsRequired += kvp.Value;
			}
			// The amount needed is compared with the balance plus the current bets, validateChip,
			// which are refunded first.
			if (chipsRequired > balance + validateChip)
			{
				throw new NotEnoughCoinsException();
			}
		}
	}
}
