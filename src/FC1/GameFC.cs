/*
 * Runs the client side of a card-wheel betting round in Unity. It builds 52 bet buttons (four
 * suits by thirteen ranks), tracks a local seat→chips map with balance and in-play totals, and
 * drives a countdown through COUNTDOWN, STOP_BETTING, SPINNING and SHOWING_RESULT. Server replies
 * enter through the Update…Response methods, which set the timer, state and history. Local clicks
 * go through the Send… methods, most of which validate and move chips only while the state is
 * COUNTDOWN. The balance lives in GameController.Instance. A round runs: reset response, betting,
 * stop betting, then a lucky-number response that waits for the timer to hit zero, spins the wheel
 * and shows the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

using Aptitude;
namespace FC1
{
	/// <summary>
	/// Requiring AudioManager_FC means the audioManager property, which calls GetComponent on every
	/// access, always finds one on the same GameObject.
	/// </summary>
	[RequireComponent (typeof(AudioManager_FC))]
	public class GameFC : MonoBehaviour, GameUtil.GameCentre {
		/// <summary>
		/// ChangeState sets this field and runs the setup for the new state, while StopGame and
		/// UpdateResetResponse assign it directly and skip that setup. Most Send… methods act only
		/// when it is COUNTDOWN, and PlayMusic stays silent while it is INITIATED.
		/// </summary>
		GameUtil.GameState gameState;
		/// <summary>
		/// main device
		/// </summary>
		public GameUtil.GameDeviceType deviceType;
		/// <summary>
		/// Set to SESSION on init, on each betting window and on reset, and to SPINNING when a
		/// lucky number arrives.
		/// </summary>
		GameUtil.GameSpinState gameSpinState;

		internal AudioManager_FC audioManager {
			get {
				return GetComponent<AudioManager_FC> ();
			}
		}

		[Header ("Wheel Components")]
		public WheelController_FC wheelController;

		[Header ("Button Components")]
		public GameObject buttonPrefab;
		[Space]
		public Sprite normalButtonBg;
		/// <summary>
		/// betButtonBg is put on the winning seat's button in SHOWING_RESULT. betButtonSuites below
		/// is indexed by a seat's leading digit 0–3 in InitSingleButtons, so it needs at least four
		/// sprites.
		/// </summary>
		public Sprite betButtonBg;
		/// <summary>
		/// bet button suites
		/// </summary>
		public Sprite[] betButtonSuites;
		/// <summary>
		/// bet buttons are in this container
		/// </summary>
		[Space]
		public Transform betBtnContainer;
		/// <summary>
		/// the value of card
		/// </summary>
		public string[] CardValueI = new string[] { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

		[Space]
		[Header ("Buttons")]
		public Button clearBtn;
		public Button repeatBtn;
		public Button doubleBtn;
		public Button infoBtn;
		public Button betBtn;
		public Button exitBtn;

		/// <summary>
		/// Keys are positions 0, 1, 2… in the order the server list arrived. On init and reconnect
		/// only entry 0 is used to place the wheel.
		/// </summary>
		Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory> ();


		///////////////////Bet chips
		[Space]
		[Header ("Bet Chips")]
		public BetChipController_FC betChipsController;
		/// <summary>
		/// Filled by InitSec1BetSlots with the same 52 seat names the buttons get. GenRandomBet and
		/// ValidateRandBet copy it before drawing, so the draws never shrink this list.
		/// </summary>
		public List<string> section1Slots = new List<string> ();


		/// <summary>
		/// all the buttons with slots, contains key -> slot
		/// </summary>
		public Dictionary<string, int> seatBetDict = new Dictionary<string, int> ();

		/// <summary>
		/// Snapshot of the last round's seat→chips map, replayed by SendRebetRequest.
		/// UpdateResetResponse takes it (and SendAllBetRequest on PRINT devices) only when bets
		/// exist, so an empty round keeps the earlier snapshot.
		/// </summary>
		public Dictionary<string, int> previousBetDict = new Dictionary<string, int> ();

		/// <summary>
		/// contains all the bet buttons
		/// </summary>
		[Space]
		internal static List<Button_FC> betButtons = new List<Button_FC> ();
		/// <summary>
		/// gameTime is a float but is only ever set from whole numbers and lowered by 1 per tick.
		/// This is why the countdown's equality tests at 15, 5 and 4 hit exactly.
		/// </summary>
		[Space]
		[Header ("Timer Components")]
		[Range (0, 180)]
		public float gameTime;
		public int totalGameTime;
		/// <summary>
		/// UpdateTimer divides by this to fill timerBg, so it has to be non-zero.
		/// </summary>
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
		public Text winLabelTxt;
		public Text winTxt;
		public Text balanceTxt;
		public Text roomIDTxt;

		[Space]
		[Header ("StatusMsg")]
		public InstructionPanel_FC instructionPanel;

		/// <summary>
		/// Chips staked locally this round. The bet, double, rebet, random, clear and undo methods
		/// move amounts between this and balance in matching steps, so the two change together.
		/// </summary>
		int inPlay = 0;

		#region WheelData
		public string gameIDMark;
		/// <summary>
		/// nextSpin is written into drawTime by the init and reconnect responses.
		/// </summary>
		[HideInInspector]
		public string nextSpin, nextSpinHis;
		[HideInInspector]
		public string ticketID;

		public bool bonusSpin;
		public int bonusValue;
		/// <summary>
		/// Guards the decrement and clamp in UpdateGameTimer.
		/// </summary>
		readonly object lock_ = new object ();

		/// <summary>
		/// winTotal, totalWinAmount and winNumer are stored by WaitForGameOver and StartLuckyDraw
		/// and read when the state becomes SHOWING_RESULT.
		/// </summary>
		GameUtil.TotalWinAmount winTotal;
		internal int totalWinAmount;
		internal string winNumer;
		/// <summary>
		/// Suite I card images
		/// </summary>
		[Space]
		public Sprite[] CardSuiteI;
		#endregion

		#region ScoreCard
		[Space]
		public ScoreCard_FC scoreCard;
		#endregion

		#region GameFlow
		[Space]
		public GameObject buttonBlocker;
		#endregion

		#region Info
		[Space]
		[Header ("Info Components")]
		public Transform infoLayer;
		public Windialog_FC winDialog;
		public InfoPanel_FC infoPanel;
		#endregion

		/// <summary>
		/// Reading truncates, so 4.7 seconds reads as 4.
		/// </summary>
		public int gameTimeR { get { return (int)gameTime; } set { gameTime = value; } }
		public string gameNameR {
			get {
				return gameName;
			}
		}

		#region BalanceAccount
		/// <summary>
		/// The balance is stored in the shared GameController.
		/// </summary>
		public int balance {
			// Reads and writes go straight through to GameController.Instance; nothing is cached
			// in this class.
			get { return GameController.Instance.playerBalance; }
			set { GameController.Instance.playerBalance = value; }
		}

		/// <summary>
		/// Same pass-through as balance, for the bonus flag.
		/// </summary>
		public bool playerBonus {
			get { return GameController.Instance.playerBonus; }
			set { GameController.Instance.playerBonus = value; }
		}
		#endregion

		/// <summary>
		/// Per-seat caps set by the init and reconnect responses. Random and double bets pick one
		/// by seat-name length (1, 2 or 3 characters), and a seat of any other length gets no cap
		/// check there.
		/// </summary>
		int singleBetLimit;
		int doubleBetLimit;
		int tripleBetLimit;
		public Text currentTime, currentDate, gameVersion;

		public Button[] randButton;
		/// <summary>
		/// Paired by index with randButton in InitRandomBetButton, so randButton may have at most
		/// four entries. Each value is how many distinct seats one random bet covers.
		/// </summary>
		int[] randomBetValues = new int[] { 5, 10, 15, 20 };

		#region Printer Components
		[Header ("Printer Components")]
		public GameObject drawTimePanel;
		public Text drawTime;
		#endregion
		[Space]
		public Sprite rulesPage;

		/// <summary>
		/// balance updating animation
		/// </summary>
		public GameObject balanceAnim;

		/// <summary>
		/// Refreshes the date and clock every frame. The "hh" and "tt" pattern gives a 12-hour
		/// clock with an AM/PM designator.
		/// </summary>
		private void Update ()
		{
			currentDate.text = DateTime.Now.ToString ("dd-MM-yyyy");

			currentTime.text = DateTime.Now.ToString ("hh:mm:ss tt");
		}

		/// <summary>
		/// Sets gameState first, then runs that state's setup. SHOWING_RESULT calls this again to
		/// move straight on to COUNTDOWN. STOP_COUNTDOWN and WAITING_TO_END_TIME have no setup, so
		/// they only set the field.
		/// </summary>
		private void ChangeState (GameUtil.GameState state)
		{
			gameState = state;

			switch (state) {
				case GameUtil.GameState.INITIATED:
					{
						gameSpinState = GameUtil.GameSpinState.SESSION;
						gameVersion.text = "V " + Application.version;

						// Only PRINT devices show the Bet button; NORMAL devices send their bets
						// from UpdateStopBettingResponse instead. InitGame sets NORMAL before
						// entering this state.
						switch (deviceType) {
							case GameUtil.GameDeviceType.PRINT:
								betBtn.gameObject.SetActive (true);
								break;
							case GameUtil.GameDeviceType.NORMAL:
								betBtn.gameObject.SetActive (false);
								break;
						}

						drawTimePanel.SetActive (false);
						audioManager.StopWheelSpin ();
						infoPanel.EnablePanel (false);
						// betButtons is static, so this empties the list shared by every GameFC
						// before InitButtonPanels builds new buttons.
						betButtons.Clear ();
						// Listeners are added, not replaced. If INITIATED ran twice on the same
						// buttons, each click would then fire its handler twice. Clear plays the
						// UNDO sound and Exit plays none.
						clearBtn.onClick.AddListener (() => {
							OnClearBtnClick ();
							PlayMusic (GameUtil.Music.UNDO);

						});
						doubleBtn.onClick.AddListener (() => {
							OnDoubleBtnClick ();
							PlayMusic (GameUtil.Music.CHIPS);

						});
						repeatBtn.onClick.AddListener (() => {
							OnRepeatBtnClick ();
							PlayMusic (GameUtil.Music.CHIPS);

						});
						infoBtn.onClick.AddListener (() => {
							OnInfoBtnClick ();
							PlayMusic (GameUtil.Music.CHIPS);

						});
						betBtn.onClick.AddListener (() => {
							OnBetBtnClick ();
							PlayMusic (GameUtil.Music.CHIPS);

						});
						exitBtn.onClick.AddListener (() => {
							OnExitBtnClick ();
						});
						// All action buttons start disabled. INFO comes back when COUNTDOWN
						// begins, and REPEAT comes back once previous bets exist.
						EnableGameButtons (GameUtil.ButtonType.INFO, false);
						EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
						EnableGameButtons (GameUtil.ButtonType.REPEAT, false);
						EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
						EnableGameButtons (GameUtil.ButtonType.BET, false);
						wheelController.Reset ();
						InitButtonPanels ();
						EnableBlocker (true);
						InitSec1BetSlots ();
						// Every random button is bound to section 1, which is the only section
						// GenRandomBet and ValidateRandBet fill a slot list for.
						InitRandomBetButton (randButton, randomBetValues, 1);
						scoreCard.Reset ();
						betChipsController.ResetChips ();
						// Selecting chip 0 sets the starting curSelectedChip that every bet method
						// reads.
						betChipsController.SelectChip (0);

						UpdateInPlayChips (0);
						UpdateWinChips (0);
						EnableWinLabel (false);
						winDialog.DisablePanel ();
						balanceAnim.SetActive (false);
						UpdateBalance (balance);
						UpdateStatusMsg ("");
					}
					break;
				case GameUtil.GameState.COUNTDOWN:
					{
						infoPanel.EnablePanel (false);
						EnableGameButtons (GameUtil.ButtonType.INFO, true);
					}
					break;
				// On PRINT devices the local in-play amount that was not sent goes back into the
				// balance and the bets are cleared; NORMAL devices keep their bets for
				// UpdateStopBettingResponse to send.
				case GameUtil.GameState.STOP_BETTING:
					switch (deviceType) {
						case GameUtil.GameDeviceType.PRINT:
							balance += inPlay;
							seatBetDict.Clear ();
							inPlay = 0;
							UpdateInPlayChips (inPlay);
							UpdateBalance (balance);
							Clear ();
							break;
					}

					// The blocker, ClearPlay and disabled input fields stop further bet input. The
					// countdown keeps running in this state until gameTime reaches 0.
					PlayMusic (GameUtil.Music.NO_MORE_BET);
					infoPanel.EnablePanel (false);
					EnableBlocker (true);
					DisablePlay (true);
					DisableInputFields ();
					SwitchSpritePlayWin (false);
					EnableGameButtons (GameUtil.ButtonType.INFO, false);
					EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
					EnableGameButtons (GameUtil.ButtonType.REPEAT, false);
					EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);

					break;
				case GameUtil.GameState.SPINNING:
					wheelController.highlight.ResetResult ();
					break;
				case GameUtil.GameState.SHOWING_RESULT:
					{
						EnableWinLabel (true);
						scoreCard.ShowSpinHistory (spinHistoryDict);
						// Looks up the winning button by name under betBtnContainer. winNumer must
						// equal one of the seat names made in InitSingleButtons, such as "212", or
						// Find returns null and the .gameObject access throws.
						GameObject oldWinBtn = betBtnContainer.transform.Find (winNumer).gameObject;
						if (totalWinAmount > 0) {
							UpdateStatusMsg (Constants_FC.YOU_WIN);
							SwitchSpritePlayWin (true);
							PlayMusic (GameUtil.Music.WIN);
							oldWinBtn.GetComponent<Image> ().sprite = betButtonBg;
							winDialog.SetWinData (totalWinAmount, winTotal);
						}

						UpdateBalance (balance);
						EnableGameButtons (GameUtil.ButtonType.INFO, true);
						// Going straight to COUNTDOWN re-enables INFO and hides the info panel. A
						// new countdown coroutine is started only by the init, reconnect and reset
						// responses.
						ChangeState (GameUtil.GameState.COUNTDOWN);
					}
					break;
				case GameUtil.GameState.WAITING_TO_END_TIME:
					break;
			}
		}
		/// <summary>
		/// Seat names come from concatenating the suit digit and the rank. Ranks 0–9 give two
		/// characters ("05") and ranks 10–12 give three ("012"). All 52 entries are appended
		/// without clearing the list first.
		/// </summary>
		private void InitSec1BetSlots ()
		{
			for (int r = 0; r < 13; r++) {
				section1Slots.Add ("0" + r);
			}
			for (int r = 0; r < 13; r++) {
				section1Slots.Add ("1" + r);
			}
			for (int r = 0; r < 13; r++) {
				section1Slots.Add ("2" + r);
			}
			for (int r = 0; r < 13; r++) {
				section1Slots.Add ("3" + r);
			}
		}
		/// <summary>
		/// Runs over the static betButtons list.
		/// </summary>
		internal void DisableInputFields ()
		{
			foreach (Button_FC btn in betButtons) {
				btn.DisableInputField ();
			}
		}
		private void EnableBlocker (bool enable)
		{
			buttonBlocker.SetActive (enable);
		}
		#region UI Functions
		/// <summary>
		/// The disconnect alert is informational only; CloseGame runs whether or not the connection
		/// is up.
		/// </summary>
		void OnExitBtnClick ()
		{
			if (!SFSConnect.IsConnected) {
				UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, Constants.UNABLE_TO_CONNECT_SERVER);
			}
			UIManager.Instance.header.CloseGame ();
		}
		/// <summary>
		/// Opens a new betting window. REPEAT is enabled only if a previous round left bets.
		/// ResetBetButtons runs before seatBetDict is cleared, so its CLEAR/DOUBLE check still sees
		/// the old bets.
		/// </summary>
		void EnableBettingState ()
		{
			UpdateBalance (balance);
			UpdateStatusMsg (Constants_FC.PLACE_YOUR_CHIPS);
			audioManager.PlayMusic (GameUtil.Music.PLACE_BETS);
			if (previousBetDict.Count > 0)
				EnableGameButtons (GameUtil.ButtonType.REPEAT, true);

			// inPlay is zeroed without being returned to balance. As a result, the
			// SendClearRequest below adds 0 and only clears the seats.
			inPlay = 0;
			ResetBetButtons ();
			seatBetDict.Clear ();
			EnableBlocker (false);
			UpdateInPlayChips (inPlay);

			SendClearRequest ();
			wheelController.ShowBonusOnReset ();
			gameSpinState = GameUtil.GameSpinState.SESSION;
		}
		/// <summary>
		/// Unmutes, runs the INITIATED setup, then mutes, so audio stays muted afterwards.
		/// deviceType is forced to NORMAL whatever the inspector holds.
		/// </summary>
		public void InitGame (string gID)
		{
			audioManager.Mute (false);
			deviceType = GameUtil.GameDeviceType.NORMAL;

			gameID = gID;
			ChangeState (GameUtil.GameState.INITIATED);
			audioManager.Mute (true);
		}

		void InitButtonPanels ()
		{
			InitSingleButtons ();
		}

		/// <summary>
		/// Creates 13 buttons per suit. The loop's digit 0–3 picks the suit sprite and prefixes the
		/// seat name, and i is the rank passed to cardName. Each GameObject is named after its seat
		/// so GameObject.Find and betBtnContainer.Find can reach it; for example, the queen of suit
		/// 2 is "211".
		/// </summary>
		void InitSingleButtons ()
		{
			//section1
			for (int i = 0; i < 13; i++) {
				string currentBtnSlot = "0" + i;
				GameObject currentBtn = GameObject.Instantiate (buttonPrefab, betBtnContainer);
				currentBtn.name = currentBtnSlot;
				currentBtn.GetComponent<Button_FC> ().seat = currentBtnSlot;
				currentBtn.GetComponent<Button_FC> ().DisableInputField ();
				currentBtn.GetComponent<Image> ().sprite = normalButtonBg;
				currentBtn.GetComponent<Button_FC> ().suiteImg.sprite = betButtonSuites [0];

				currentBtn.GetComponent<Button_FC> ().valueTxt.text = cardName (i);
				currentBtn.GetComponent<Button_FC> ().valueChipG.SetActive (false);
				currentBtn.GetComponent<Button_FC> ().InitButton ();
			}
			for (int i = 0; i < 13; i++) {
				string currentBtnSlot = "1" + i;
				GameObject currentBtn = GameObject.Instantiate (buttonPrefab, betBtnContainer);
				currentBtn.name = currentBtnSlot;
				currentBtn.GetComponent<Button_FC> ().seat = currentBtnSlot;
				currentBtn.GetComponent<Button_FC> ().DisableInputField ();
				currentBtn.GetComponent<Image> ().sprite = normalButtonBg;
				currentBtn.GetComponent<Button_FC> ().suiteImg.sprite = betButtonSuites [1];

				currentBtn.GetComponent<Button_FC> ().valueTxt.text = cardName (i);
				currentBtn.GetComponent<Button_FC> ().valueChipG.SetActive (false);
				currentBtn.GetComponent<Button_FC> ().InitButton ();
			}
			for (int i = 0; i < 13; i++) {
				string currentBtnSlot = "2" + i;
				GameObject currentBtn = GameObject.Instantiate (buttonPrefab, betBtnContainer);
				currentBtn.name = currentBtnSlot;
				currentBtn.GetComponent<Button_FC> ().seat = currentBtnSlot;
				currentBtn.GetComponent<Button_FC> ().DisableInputField ();
				currentBtn.GetComponent<Image> ().sprite = normalButtonBg;
				currentBtn.GetComponent<Button_FC> ().suiteImg.sprite = betButtonSuites [2];

				currentBtn.GetComponent<Button_FC> ().valueTxt.text = cardName (i);
				currentBtn.GetComponent<Button_FC> ().valueChipG.SetActive (false);
				currentBtn.GetComponent<Button_FC> ().InitButton ();
			}
			for (int i = 0; i < 13; i++) {
				string currentBtnSlot = "3" + i;
				GameObject currentBtn = GameObject.Instantiate (buttonPrefab, betBtnContainer);
				currentBtn.name = currentBtnSlot;
				currentBtn.GetComponent<Button_FC> ().seat = currentBtnSlot;
				currentBtn.GetComponent<Button_FC> ().DisableInputField ();
				currentBtn.GetComponent<Image> ().sprite = normalButtonBg;
				currentBtn.GetComponent<Button_FC> ().suiteImg.sprite = betButtonSuites [3];

				currentBtn.GetComponent<Button_FC> ().valueTxt.text = cardName (i);
				currentBtn.GetComponent<Button_FC> ().valueChipG.SetActive (false);
				currentBtn.GetComponent<Button_FC> ().InitButton ();
			}

		}

		/// <summary>
		/// The chip and button are copied into loop-local variables so each listener keeps its own
		/// values instead of sharing i. randButtons must not be longer than secRandBetChips.
		/// </summary>
		private void InitRandomBetButton (Button[] randButtons, int[] secRandBetChips, int section)
		{
			for (int i = 0; i < randButtons.Length; i++) {
				int randomChip = secRandBetChips [i];
				Button randButton = randButtons [i];
				randButtons [i].onClick.AddListener (() => {
					RandBet (section, randomChip, randButton);
				});
			}
		}
		/// <summary>
		/// A partial placement gets the same not-enough-points message as a failed one, and FULL
		/// shows nothing. When validation fails, OnError has already shown its popup and
		/// GenRandomBet still returns FULL, so no second message appears here.
		/// </summary>
		public void RandBet (int section, int randomChip, Button button)
		{
			Debug.Log ("section: " + section + ", chip: " + randomChip);

			PlayMusic (GameUtil.Music.BUTTON);
			GameUtil.RandomBet randBet = GenRandomBet (section, randomChip, OnError);
			bool isSuccess = false;
			bool partial = false;
			switch (randBet) {
				case GameUtil.RandomBet.FULL:
					isSuccess = true;
					break;
				case GameUtil.RandomBet.PARTIAL:
					isSuccess = true;
					partial = true;
					break;
				case GameUtil.RandomBet.NONE:
					isSuccess = false;
					break;
			}
			if (!isSuccess || partial) {
				UpdateStatusMsg (Constants_FC.NOT_ENOUGH_POINTS);
				UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, "NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
			}
		}
		/// <summary>
		/// Draws `chip` distinct seats from section 1 and stakes the selected chip on each, while
		/// the running total fits in balance plus what is already on the section. Those earlier
		/// section bets are refunded by SendRandomBetRequest. Example: chip value 10, balance 35,
		/// nothing on the section, 5 seats. Totals 10, 20 and 30 fit but 40 and 50 don't, so 3
		/// seats go out; betVal ends at 50 &gt; 35 with 3 entries, giving PARTIAL.
		/// </summary>
		public GameUtil.RandomBet GenRandomBet (int section, int chip, Action<Exception> onError)
		{
			int betVal = 0;
			// balanceBefore is kept because SendRandomBetRequest changes balance before the
			// FULL/PARTIAL test below.
			int balanceBefore = balance;
			ISFSArray betArr = new SFSArray ();
			int prevRandBets = 0;

			try {
				// ValidateRandBet makes its own separate random draw. Every seat costs the same
				// chip, so only the seat count affects its result.
				ValidateRandBet (section, chip);
				List<string> betsSlots = null;
				List<string> finalBets = new List<string> ();
				switch (section) {
					case 1:
						betsSlots = new List<string> (section1Slots);
						break;
				}

				List<string> prevBetSeats = new List<string> ();
				foreach (string s in betsSlots) {
					if (seatBetDict.ContainsKey (s)) {
						prevRandBets += seatBetDict [s];
						prevBetSeats.Add (s);
					}
				}

				for (int i = 0; i < chip; i++) {
					// Removing each pick from the copy keeps the draws distinct, so chip can be at
					// most the number of slots.
					int randomIndex = UnityEngine.Random.Range (0, betsSlots.Count); //Get Random Seat
					string randomSeat = betsSlots [randomIndex]; //Pick the random Value         
					finalBets.Add (randomSeat);
					betsSlots.Remove (randomSeat);  //Remove to avoid Duplicates
				}

				foreach (string s in finalBets) {
					betVal += betChipsController.curSelectedChip;
					// The running total only grows, so once one seat is skipped every later seat
					// is skipped too.
					if (betVal <= balance + prevRandBets) {
						SFSObject randBetObj = new SFSObject ();
						randBetObj.PutText ("seat", s);
						randBetObj.PutInt ("bet", betChipsController.curSelectedChip);
						betArr.AddSFSObject (randBetObj);
					}
				}

				SendRandomBetRequest (section, betArr, 1, prevRandBets, prevBetSeats, betVal, prevRandBets);
			} catch (Exception e) {
				onError (e);
			}
			// If ValidateRandBet threw, betVal is still 0 and this returns FULL; the error has
			// already gone to onError.
			if (betVal <= balanceBefore + prevRandBets)
				return GameUtil.RandomBet.FULL;
			if (betArr.Count > 0)
				return GameUtil.RandomBet.PARTIAL;
			else
				return GameUtil.RandomBet.NONE;

		}

		/// <summary>
		/// Maps a rank index to its label: 0 → "A", 1–9 → rank+1 ("2"…"10"), 10 → "J", 11 → "Q", 12
		/// → "K". For example, rank 9 gives "10".
		/// </summary>
		string cardName (int rank)
		{
			string label = "";
			switch (rank) {
				case 0:
					label = "A";
					break;
				case 10:
					label = "J";
					break;
				case 11:
					label = "Q";
					break;
				case 12:
					label = "K";
					break;
				default:
					label = (rank + 1).ToString ();
					break;
			}
			return label;
		}
		#endregion
		#region ErrorHandling
		/// <summary>
		/// Searches the whole scene by name, which matches the seat names given in
		/// InitSingleButtons. GameObject.Find only returns active objects.
		/// </summary>
		public GameObject GetSeatBySeatNo (string seatNo)
		{
			return GameObject.Find (seatNo);
		}

		/// <summary>
		/// Only MaxLimitReachedException gets its own message. Every other exception, including
		/// unexpected ones, is reported as not enough points.
		/// </summary>
		public void OnError (Exception e)
		{
			if (e is GameUtil.MaxLimitReachedException) {
				UpdateStatusMsg (Constants_FC.MAX_LIMIT_REACHED);
				UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, Constants_FC.MAX_LIMIT_REACHED);
			} else {
				UpdateStatusMsg (Constants_FC.NOT_ENOUGH_POINTS);
				UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, Constants_FC.NOT_ENOUGH_POINTS);
			}

		}

		///<summary>
		///Common function to Enable/Disable the Game buttons.
		///</summary>
		public void EnableGameButtons (GameUtil.ButtonType buttonType, bool enable)
		{
			switch (buttonType) {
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
				case GameUtil.ButtonType.BET:

					betBtn.interactable = enable;
					break;
			}
		}
		#endregion
		#region BettingAction
		/// <summary>
		/// Sends the bets first, then clears with betClr true. On PRINT devices this drops the
		/// in-play amount instead of returning it to balance.
		/// </summary>
		public void OnBetBtnClick ()
		{
			SendAllBetRequest ();
			SendClearRequest (true);
		}

		void OnClearBtnClick ()
		{
			SendClearRequest ();
		}

		void OnDoubleBtnClick ()
		{
			SendDoubleRequest (OnError);
		}

		void OnRepeatBtnClick ()
		{
			SendRebetRequest (OnError);

		}

		void OnInfoBtnClick ()
		{
			infoPanel.EnablePanel (true);

		}
		#endregion
		#region BettingEvent
		#endregion

		#region ResultState

		void UpdateInPlayChips (int data)
		{

			inplayTxt.text = data.ToString ();
		}

		void UpdateWinChips (int data)
		{
			winTxt.text = data.ToString ();
		}

		void EnableWinLabel (bool enable)
		{
			winTxt.enabled = enable;
		}
		/// <summary>
		/// Passing false leaves winTxt's active state unchanged.
		/// </summary>
		public void SwitchSpritePlayWin (bool showWin)
		{
			if (showWin) {
				winTxt.gameObject.SetActive (true);
			}
		}
		/// <summary>
		/// Only updates the displays; the balance property itself must be set separately. The check
		/// on balanceTxt lets the scene leave that text out.
		/// </summary>
		void UpdateBalance (int data)
		{

			if (balanceTxt) {
				balanceTxt.text = data.ToString ();
			}
			UIManager.Instance.UpdateBalance (data);
		}

		/// <summary>
		/// Inserts "FC" at the midpoint; with an odd length the first half is shorter. "1234" gives
		/// "12FC34" and "12345" gives "12FC345". Under two characters it is appended, so "7" gives
		/// "7FC". A null roomid throws on Length.
		/// </summary>
		public void UpdateRoomID (string roomid)
		{
			if (roomid.Length >= 2) {
				int mid = roomid.Length / 2; //get the middle of the String
				string[] parts = { roomid.Substring (0, mid),
					roomid.Substring (mid)
				};
				roomid = parts [0] + "FC" + parts [1];
			} else
				roomid = roomid + "FC";
			if (roomIDTxt) {
				roomIDTxt.text = roomid;
			}
		}
		void UpdateNextSpinTxt (string data)
		{
			drawTime.text = data;
		}

		public void UpdateStatusMsg (string msg)
		{
			instructionPanel.msgTxt.text = msg;
		}
		/// <summary>
		/// Polls once per frame until the countdown reaches zero, so the spin never starts before
		/// the timer ends. winNumer is set before StartLuckyDraw because SHOWING_RESULT reads it to
		/// find the winning button.
		/// </summary>
		private IEnumerator WaitForGameOver (string lucky, int winAmount, GameUtil.TotalWinAmount totalWin, bool hasWin, int balance)
		{
			while (gameTime > 0)
				yield return null;
			if (hasWin)
				UpdateWinChips (winAmount);
			else
				winTxt.text = "";
			winNumer = lucky;
			StartLuckyDraw (lucky, winAmount, totalWin);
		}

		/// <summary>
		/// Stores the win figures for SHOWING_RESULT and switches to SPINNING, which resets the old
		/// highlight. It then starts the wheel with the current bonus settings.
		/// </summary>
		private void StartLuckyDraw (string winNum, int winAmount, GameUtil.TotalWinAmount totalW)
		{
			winTotal = totalW;
			totalWinAmount = winAmount;
			ChangeState (GameUtil.GameState.SPINNING);
			wheelController.StartSpin (winNum, bonusSpin, bonusValue);
		}
		/// <summary>
		/// Moves to SHOWING_RESULT, whose setup in turn returns to COUNTDOWN.
		/// </summary>
		internal void SpinComplete ()
		{
			ChangeState (GameUtil.GameState.SHOWING_RESULT);
		}
		#endregion

		/// <summary>
		/// Sounds are dropped while the state is INITIATED. This covers everything before the first
		/// init or reconnect response moves the state on.
		/// </summary>
		public void PlayMusic (GameUtil.Music music)
		{
			if (gameState != GameUtil.GameState.INITIATED) {
				audioManager.PlayMusic (music);
			}

		}
		#region SmartFoxResponse
		public void UpdateAdjustPointResponse (int data)
		{
			// If the balance can't cover the deduction but balance plus in-play can, the bets are
			// cleared to refund them, which only COUNTDOWN allows, and the deduction is then
			// applied. Otherwise nothing is deducted.
			if (balance >= data) {
				balance -= data;
			} else if (balance < data) {
				// Example on a NORMAL device during COUNTDOWN: balance 50, inPlay 100, deduction
				// 120. Clearing returns 100 (balance 150), then 120 is taken, leaving 30.
				if ((balance + inPlay) >= data && gameState == GameUtil.GameState.COUNTDOWN) {
					UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
					SendClearRequest ();
					balance -= data;
				}
			}
			UpdateBalance (balance);
			Debug.Log (data);
			UpdateStatusMsg ("Rs." + data + " has been deducted from your balance.");
		}

		/// <summary>
		/// Adds the transferred amount straight to balance in any state.
		/// </summary>
		public void UpdateTransferPointResponse (int data)
		{
			balance += data;
			UpdateBalance (balance);
			Debug.Log (data);
			UpdateStatusMsg ("Rs." + data + " has been added to your balance.");
		}

		/// <summary>
		/// Applies a join snapshot in order: limits and remaining time, then history, then the
		/// state chosen from the time, then the countdown. bal is not applied, so balance keeps its
		/// GameController value; inplay only updates the label.
		/// </summary>
		public void UpdateInitResponse (
			int bal,
			int inplay,
			string roomID,
			int gTime,
			string rules,
			int singleBetL,
			int doubleBetL,
			int tripleBetL,
			bool powerSpinM,
			int powerSpinV,
			List<GameUtil.SpinHistory> spinHistory,
			bool gameStarted)
		{
			UpdateNextSpinTxt (nextSpin);
			singleBetLimit = singleBetL;
			doubleBetLimit = doubleBetL;
			tripleBetLimit = tripleBetL;
			gameTime = gTime;

			int i = 0;
			spinHistoryDict.Clear ();
			foreach (GameUtil.SpinHistory h in spinHistory) {
				string winNum = h.luckyNo;
				// Only the first history entry moves the wheel to its number.
				spinHistoryDict.Add (i, h);
				if (i == 0) {
					wheelController.SetWinPos (winNum);
				}
				i++;
			}
			scoreCard.ShowSpinHistory (spinHistoryDict);

			// At 5 seconds or less betting is already closed, which matches the countdown
			// switching to STOP_BETTING at 5.
			if (gameTime <= 5) {
				ChangeState (GameUtil.GameState.STOP_BETTING);
			} else {
				ChangeState (GameUtil.GameState.COUNTDOWN);
				EnableBettingState ();
			}
			UpdateBalance (balance);
			UpdateRoomID (roomID);
			UpdateTimer (gameTime, GameUtil.TimeFormat.MIN_SEC);
			UpdateInPlayChips (inplay);
			bonusSpin = powerSpinM;
			// Without a bonus the multiplier falls back to 1, whatever powerSpinV holds.
			bonusValue = bonusSpin ? powerSpinV : 1;
			UpdateBalance (balance);
			// Started after the state change because StartCountdown's loop only runs in COUNTDOWN
			// or STOP_BETTING.
			countdownTimerCo = StartCountdown ();
			StartCoroutine (countdownTimerCo);
			gameSpinState = GameUtil.GameSpinState.SESSION;
		}

		/// <summary>
		/// Same steps as UpdateInitResponse, except that a countdown already stored is stopped
		/// first so two coroutines never tick gameTime at once.
		/// </summary>
		public void UpdateReconnectResponse (int bal,
			int inplay,
			string roomID,
			int gTime,
			string rules,
			int singleBetL,
			int doubleBetL,
			int tripleBetL,
			bool powerSpinM,
			int powerSpinV,
			List<GameUtil.SpinHistory> spinHistory,
			bool gameStarted)
		{
			UpdateNextSpinTxt (nextSpin);
			this.singleBetLimit = singleBetL;
			this.doubleBetLimit = doubleBetL;
			this.tripleBetLimit = tripleBetL;
			gameTime = gTime;

			int i = 0;
			spinHistoryDict.Clear ();
			foreach (GameUtil.SpinHistory h in spinHistory) {
				string winNum = h.luckyNo;
				spinHistoryDict.Add (i, h);
				if (i == 0) {
					wheelController.SetWinPos (winNum);
				}
				i++;
			}
			scoreCard.ShowSpinHistory (spinHistoryDict);

			if (gameTime <= 5) {
				ChangeState (GameUtil.GameState.STOP_BETTING);
			} else {
				ChangeState (GameUtil.GameState.COUNTDOWN);
				EnableBettingState ();
			}
			UpdateBalance (balance);
			UpdateRoomID (roomID);
			UpdateTimer (gameTime, GameUtil.TimeFormat.MIN_SEC);
			UpdateInPlayChips (inplay);
			bonusSpin = powerSpinM;
			bonusValue = bonusSpin ? powerSpinV : 1;
			UpdateBalance (balance);
			if (countdownTimerCo != null)
				StopCoroutine (countdownTimerCo);
			countdownTimerCo = StartCountdown ();
			StartCoroutine (countdownTimerCo);
			gameSpinState = GameUtil.GameSpinState.SESSION;
		}

		/// <summary>
		/// Server time overrides the local countdown; the running coroutine keeps ticking from the
		/// new value.
		/// </summary>
		public void UpdateCurrentTimeResponse (int sec)
		{
			gameTime = sec;
			UpdateTimer (sec, GameUtil.TimeFormat.MIN_SEC);
		}

		public void UpdateRoundTwoResponse (int sec)
		{
		}

		/// <summary>
		/// May arrive before the countdown ends. Any earlier wait is stopped so only one spin is
		/// queued. bonusValue is taken as given, without the fallback to 1 used on init. The
		/// history replaced here reaches scoreCard only at SHOWING_RESULT.
		/// </summary>
		public void UpdateLuckyResponse (string luckyNumber, bool hasWin, int winAmount, GameUtil.TotalWinAmount totalWinValue, List<GameUtil.SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
		{
			bonusSpin = powerSpinM;
			bonusValue = powerSpinV;

			UpdateSpinHistory (spinHistory);
			if (waitForGame != null)
				StopCoroutine (waitForGame);
			waitForGame = WaitForGameOver (luckyNumber, winAmount, totalWinValue, hasWin, bal);
			StartCoroutine (waitForGame);
			gameSpinState = GameUtil.GameSpinState.SPINNING;
		}

		public void UpdateCheckNetworkResponse (string cmd, SFSObject obj)
		{
		}

		public void UpdateBettingResponse (ISFSObject dt, int bal, int betInplay)
		{
		}

		public void UpdateDoubleResponse (int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
		{
		}
		/// <summary>
		/// Shows the server's totals in the labels only; the balance and inPlay fields are not
		/// changed before Clear empties the map.
		/// </summary>
		public void UpdateClearResponse (int bal, int betInplay)
		{
			UpdateBalance (bal);
			UpdateInPlayChips (betInplay);
			Clear ();
		}
		public void UpdateStopResponse (string cmd, SFSObject obj) { }

		public void UpdateBonusResponse (bool powerMode, int powerValue)
		{
			bonusSpin = powerMode;
			bonusValue = powerValue;
		}

		/// <summary>
		/// Starts a new round. gameState is set directly, skipping the COUNTDOWN setup in
		/// ChangeState, and must already be COUNTDOWN when EnableBettingState runs, since
		/// SendClearRequest does nothing in other states.
		/// </summary>
		public void UpdateResetResponse (string roomID, int gTime)
		{
			if (countdownTimerCo != null)
				StopCoroutine (countdownTimerCo);
			countdownTimerCo = StartCountdown ();

			// This copy must come before EnableBettingState empties seatBetDict, or Repeat would
			// have nothing to replay.
			if (seatBetDict.Count > 0) {
				previousBetDict.Clear ();
				foreach (KeyValuePair<string, int> item in seatBetDict) {
					previousBetDict.Add (item.Key, item.Value);
				}
			}

			UpdateRoomID (roomID);
			gameTime = gTime;
			UpdateTimer (gameTime, GameUtil.TimeFormat.MIN_SEC);
			GameController.Instance.lagProcessed = false;
			gameState = GameUtil.GameState.COUNTDOWN;
			StopCoroutine (countdownTimerCo);
			StartCoroutine (countdownTimerCo);
			SendCurrentTimeRequest ();
			EnableBettingState ();

		}

		public void UpdateHistoryResponse (string cmd, SFSObject obj) { }

		public void UpdateBetSavedResponse (string cmd, SFSObject obj) { }

		public void UpdateClaimTicketResponse (string cmd, SFSObject obj) { }

		public void UpdateAutoClaimResponse (string cmd, SFSObject obj) { }

		public void UpdateClaimTodayTicketResponse (string cmd, SFSObject obj) { }

		public void UpdateNotClaimedResponse (string cmd, SFSObject obj) { }

		public void UpdateDeleteResponse (string cmd, SFSObject obj) { }

		/// <summary>
		/// Server amounts replace local ones seat by seat. Remove before Add avoids the
		/// duplicate-key exception that Dictionary.Add throws. Seats missing from the array keep
		/// their local value.
		/// </summary>
		public void UpdateRebetResponse (ISFSArray seatsChipsArr, int bal, int betInplay)
		{
			if (seatsChipsArr != null && seatsChipsArr.Count > 0) {
				foreach (SFSObject item in seatsChipsArr) {
					string seat = item.GetText ("seat");
					int chip = item.GetInt ("bet");
					UpdateChipsOnSeat (seat, chip);
					seatBetDict.Remove (seat);
					seatBetDict.Add (seat, chip);
				}
			}

			UpdateBalance (bal);
			UpdateInPlayChips (betInplay);
		}

		public void UpdateClrSbResponse (int bal, string seatNo, int lastBet, int betInplay)
		{
		}

		/// <summary>
		/// Same seat-by-seat overwrite as UpdateRebetResponse, for bets placed as an array.
		/// </summary>
		public void UpdateBetArrResponse (ISFSArray bets, int betInplay, int bal)
		{
			if (bets != null && bets.Count > 0) {
				foreach (SFSObject item in bets) {
					int chip = item.GetInt ("bet");
					string seat = item.GetText ("seat");
					UpdateChipsOnSeat (seat, chip);
					seatBetDict.Remove (seat);
					seatBetDict.Add (seat, chip);
				}
			}
			UpdateBalance (bal);
			UpdateInPlayChips (betInplay);
		}

		/// <summary>
		/// A seat reported at 0 or less is dropped from the map instead of kept at 0. Once every
		/// seat is undone, Count reaches 0 and CLEAR and DOUBLE are disabled.
		/// </summary>
		public void UpdateClrMbResponse (ISFSArray undobets, int bal, int betInplay)
		{
			if (undobets != null && undobets.Count > 0) {
				foreach (SFSObject item in undobets) {
					int chip = item.GetInt ("bet");
					string seat = item.GetText ("seat");
					UpdateChipsOnSeat (seat, chip);
					seatBetDict.Remove (seat);
					if (chip > 0)
						seatBetDict.Add (seat, chip);
				}
			}

			UpdateBalance (bal);
			UpdateInPlayChips (betInplay);
			if (seatBetDict.Count <= 0) {
				EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
				EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
			}
			UpdateBalance (bal);
			UpdateInPlayChips (betInplay);
		}

		/// <summary>
		/// Same seat-by-seat overwrite for random bets, after which the labels show the server's
		/// totals.
		/// </summary>
		public void UpdateRandomBetResponse (ISFSArray randomBets, int bal, int betInplay)
		{
			if (randomBets != null && randomBets.Count > 0) {
				foreach (SFSObject resp in randomBets) {
					int chip = resp.GetInt ("bet");
					string seat = resp.GetText ("seat");
					UpdateChipsOnSeat (seat, chip);
					seatBetDict.Remove (seat);
					seatBetDict.Add (seat, chip);
				}
			}
			UpdateBalance (bal);
			UpdateInPlayChips (betInplay);
		}

		public void UpdatePaySlipResponse (string cmd, SFSObject obj) { }

		/// <summary>
		/// A zero in-play total after betting counts as rejection, and the local bets are cleared
		/// through SendClearRequest, which acts only during COUNTDOWN. bal is not used.
		/// </summary>
		public void UpdateBetResponse (int bal, int betInplay)
		{
			if (betInplay > 0) {
				UpdateStatusMsg (Constants_FC.BET_ACCEPTED);
			} else {
				UpdateStatusMsg (Constants_FC.BET_NOT_ACCEPTED);
				SendClearRequest ();
			}
		}
		public void UpdateBetErrorResponse ()
		{
			UpdateStatusMsg (Constants_FC.BET_NOT_ACCEPTED);
		}
		public void UpdateBetNotSavedResponse () { }
		/// <summary>
		/// NORMAL devices send their bets only now, at the server's stop signal. PRINT devices send
		/// through the Bet button and cleared theirs on entering STOP_BETTING.
		/// </summary>
		public void UpdateStopBettingResponse ()
		{
			EnableBlocker (true);
			switch (deviceType) {
				case GameUtil.GameDeviceType.NORMAL:
					SendAllBetRequest ();
					break;
			}
		}

		#endregion
		/// <summary>
		/// Kept so reconnect and reset can stop the running countdown before starting a new one.
		/// waitForGame does the same for the pending spin.
		/// </summary>
		IEnumerator countdownTimerCo;
		IEnumerator waitForGame;
		#region Timer
		/// <summary>
		/// Each check runs after the one-second decrement, so a round starting at 30 shows
		/// LAST_CHANCE on the 15th tick and switches to STOP_BETTING when 5 remain. STOP_BETTING
		/// keeps the loop alive. At 0 the state becomes STOP_COUNTDOWN, which ends the loop, as
		/// StopGame also does.
		/// </summary>
		public IEnumerator StartCountdown ()
		{
			while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN ||
				gameState == GameUtil.GameState.STOP_BETTING)) {
				yield return new WaitForSeconds (1);
				UpdateGameTimer (1, false);

				if (gameTime <= 15 && gameTime == 15) {
					PlayMusic (GameUtil.Music.FINAL_CHANCE);
					UpdateStatusMsg (Constants_FC.LAST_CHANCE);
				}
				if (gameTime <= 5 && gameTime == 5) {
					ChangeState (GameUtil.GameState.STOP_BETTING);
				}
				if (gameTime == 4) {
					UpdateStatusMsg (Constants_FC.NO_MORE_PLAY);
				}
				if (gameTime <= 0) {
					ChangeState (GameUtil.GameState.STOP_COUNTDOWN);
				}
			}
		}

		/// <summary>
		/// Update Game Time
		/// </summary>
		/// <param name="seconds">time in seconds</param>
		public void UpdateGameTimer (int seconds, bool hide)
		{
			// The clamp keeps gameTime from going negative, so the == 0 and <= 0 tests still fire
			// when more than the remaining time is subtracted. hide skips only the display.
			lock (lock_) {
				gameTime -= seconds;
				if (gameTime < 0)
					gameTime = 0;
				if (!hide)
					UpdateTimer (gameTime, GameUtil.TimeFormat.MIN_SEC);
			}
		}

		/// <summary>
		/// Example: 125 seconds gives minutes 2 and seconds 5, shown as "02:05". Colours: above 15
		/// normal, 6–15 last chance, 5 and below no-bet. The fill rises as time runs down; 30 left
		/// of a 120 limit gives 1 − 0.25 = 0.75.
		/// </summary>
		private void UpdateTimer (float secs, GameUtil.TimeFormat timeFormat)
		{
			switch (timeFormat) {
				case GameUtil.TimeFormat.MIN_SEC:
					float minutes = Mathf.Floor (secs / 60);
					float seconds = secs - (minutes * 60);
					timerTxt.text = minutes.ToString ("00") + ":" + seconds.ToString ("00");
					break;
				case GameUtil.TimeFormat.SEC:
					timerTxt.text = secs.ToString ("00");
					break;
			}
			if (secs <= 15 && secs > 5) {
				timerTxt.color = lastChanceTimeColor;
			} else if (secs <= 5) {
				timerTxt.color = noBetTimeColor;
			} else if (secs > 15) {
				timerTxt.color = normalTimeColor;
			}

			timerBg.fillAmount = 1 - (secs / gameTimeLimit);

		}
		#endregion
		#region SmartfoxRequests

		public void SendCurrentTimeRequest ()
		{
			SFSObject obj = new SFSObject ();
			obj.PutUtfString ("cmd", "current_time");
			SFSConnect.Instance.SendExtensionRequest ("current_time", obj);
		}

		/// <summary>
		/// Builds one entry per seat, each wrapping the seat in a one-element "seats" array under
		/// group "FC_GRP1" with that seat's total. An empty map still sends an empty "bets" array.
		/// PRINT uses the PRINTER_BET command and snapshots the bets for Repeat at send time;
		/// NORMAL uses "bet".
		/// </summary>
		public void SendAllBetRequest ()
		{
			ISFSArray betArray = new SFSArray ();

			foreach (KeyValuePair<string, int> item in seatBetDict) {
				ISFSObject bet = new SFSObject ();
				ISFSObject betObj = new SFSObject ();
				ISFSArray seatsArr = new SFSArray ();
				betObj.PutText ("group_id", "FC_GRP1");
				bet.PutText ("seat", item.Key);
				seatsArr.AddSFSObject (bet);
				betObj.PutSFSArray ("seats", seatsArr);
				betObj.PutInt ("bet", item.Value);
				betArray.AddSFSObject (betObj);
			}

			SFSObject obj = new SFSObject ();
			obj.PutSFSArray ("bets", betArray);
			obj.PutUtfString ("cmd", "bet");

			switch (deviceType) {
				case GameUtil.GameDeviceType.PRINT:
					if (seatBetDict.Count > 0) {
						EnableGameButtons (GameUtil.ButtonType.REPEAT, true);
						previousBetDict.Clear ();
						foreach (KeyValuePair<string, int> item in seatBetDict) {
							previousBetDict.Add (item.Key, item.Value);
						}
					}
					SFSConnect.Instance.SendExtensionRequest ("PRINTER_BET", obj);
					break;
				case GameUtil.GameDeviceType.NORMAL:
					SFSConnect.Instance.SendExtensionRequest ("bet", obj);
					break;
			}
		}

		/// <summary>
		/// Finds the seat by a scene-wide name search, so seatNo must name an active GameObject;
		/// the component check only covers objects without Button_FC. Any bet change hides the win
		/// label.
		/// </summary>
		private void UpdateChipsOnSeat (string seatNo, int chip)
		{
			EnableWinLabel (false);
			SwitchSpritePlayWin (false);
			if (GameObject.Find (seatNo).GetComponent<Button_FC> ())
				GameObject.Find (seatNo).GetComponent<Button_FC> ().ValueUpdates (chip, false);
		}
		/// <summary>
		/// Adds the selected chip to the seat's total. Validation runs first, so a refused bet
		/// leaves balance, inPlay and the map untouched. Example: 50 on the seat plus a chip of 10
		/// shows 60.
		/// </summary>
		public void SendBetRequest (string seat, Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN) {
				try {
					int reqChips = betChipsController.curSelectedChip;
					ValidateSingleBet (reqChips, seat);

					inPlay += reqChips;
					balance -= reqChips;
					UpdateBalance (balance);
					UpdateInPlayChips (inPlay);
					int prechips = 0;
					if (seatBetDict.ContainsKey (seat)) {
						prechips = seatBetDict [seat];
					}
					prechips += reqChips;
					seatBetDict [seat] = prechips;
					UpdateChipsOnSeat (seat, prechips);

				} catch (Exception e) {
					Debug.Log (e.ToString ());
					onError (e);
				}
			}
		}

		/// <summary>
		/// Replaces the seat's amount: the old stake goes back to balance, then currentBet is
		/// charged. Changing 30 to 50 therefore costs a net 20.
		/// </summary>
		public void SendBetRequest (string seat, int currentBet, Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN) {
				try {
					ValidateSingleBet (currentBet, seat);

					if (seatBetDict.ContainsKey (seat)) {
						inPlay -= seatBetDict [seat];
						balance += seatBetDict [seat];
					}
					inPlay += currentBet;
					balance -= currentBet;
					UpdateBalance (balance);
					UpdateInPlayChips (inPlay);
					seatBetDict [seat] = currentBet;
					UpdateChipsOnSeat (seat, currentBet);
				} catch (Exception e) {
					Debug.Log (e.ToString ());
					onError (e);
				}
			}
		}

		/// <summary>
		/// When betArray is non-empty, the section's earlier seats are removed and shown at 0.
		/// prevRandBets then moves from inPlay back to balance. Each drawn seat within its
		/// length-based limit is staked and charged, and seats over the limit are skipped and
		/// reported with MAX_LIMIT_REACHED.
		/// </summary>
		public void SendRandomBetRequest (int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN) {
				if (betArray.Count > 0) {
					foreach (string seatName in prevBetSeatList) {
						seatBetDict.Remove (seatName);
						UpdateChipsOnSeat (seatName, 0);
					}
				}
				ISFSObject obj = new SFSObject ();
				obj.PutSFSArray ("bets", betArray);
				obj.PutInt ("section", section);
				obj.PutInt ("tab_index", tripleBetTabIndex);
				obj.PutUtfString ("cmd", "randomBet");
				balance += prevRandBets;
				inPlay -= prevRandBets;
				int totalRandomBetChips = 0;
				bool maxLimitReached = false;
				if (betArray != null && betArray.Count > 0) {
					foreach (SFSObject resp in betArray) {
						bool limit = false;
						int chips = resp.GetInt ("bet");
						string seatName = resp.GetText ("seat");
						// Length picks the cap: "05" (two characters) is checked against
						// doubleBetLimit and "012" (three) against tripleBetLimit.
						switch (seatName.Length) {
							case 1:
								if (chips > singleBetLimit)
									limit = true;
								break;
							case 2:
								if (chips > doubleBetLimit)
									limit = true;
								break;
							case 3:
								if (chips > tripleBetLimit)
									limit = true;
								break;
						}
						if (!limit) {
							seatBetDict [seatName] = chips;
							UpdateChipsOnSeat (seatName, chips);
							totalRandomBetChips += chips;
						} else
							maxLimitReached = limit;
					}
				}
				balance -= totalRandomBetChips;
				inPlay += totalRandomBetChips;
				UpdateBalance (balance);
				UpdateInPlayChips (inPlay);
				if (maxLimitReached) {
					UpdateStatusMsg (Constants_FC.MAX_LIMIT_REACHED);
				}
			}
		}

		/// <summary>
		/// Runs the same steps as the five-argument overload; this is the one GenRandomBet calls.
		/// </summary>
		public void SendRandomBetRequest (int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN) {
				if (betArray.Count > 0) {
					foreach (string seatName in prevBetSeatList) {
						seatBetDict.Remove (seatName);
						UpdateChipsOnSeat (seatName, 0);
					}
				}
				ISFSObject obj = new SFSObject ();
				obj.PutSFSArray ("bets", betArray);
				obj.PutInt ("section", section);
				obj.PutInt ("tab_index", tripleBetTabIndex);
				obj.PutUtfString ("cmd", "randomBet");
				balance += prevRandBets;
				inPlay -= prevRandBets;
				int totalRandomBetChips = 0;
				bool maxLimitReached = false;
				if (betArray != null && betArray.Count > 0) {
					foreach (SFSObject resp in betArray) {
						bool limit = false;
						int chips = resp.GetInt ("bet");
						string seatName = resp.GetText ("seat");
						switch (seatName.Length) {
							case 1:
								if (chips > singleBetLimit)
									limit = true;
								break;
							case 2:
								if (chips > doubleBetLimit)
									limit = true;
								break;
							case 3:
								if (chips > tripleBetLimit)
									limit = true;
								break;
						}
						if (!limit) {
							seatBetDict [seatName] = chips;
							UpdateChipsOnSeat (seatName, chips);
							totalRandomBetChips += chips;
						} else
							maxLimitReached = limit;
					}
				}
				balance -= totalRandomBetChips;
				inPlay += totalRandomBetChips;
				UpdateBalance (balance);
				UpdateInPlayChips (inPlay);
				if (maxLimitReached) {
					UpdateStatusMsg (Constants_FC.MAX_LIMIT_REACHED);
				}
			}
		}

		/// <summary>
		/// Doubles seats in map order while the running sum of their stakes fits the balance.
		/// Example: A=20, B=30, balance 40. The sum goes 20 (fits) then 50 (doesn't), so only A
		/// becomes 40, 20 is charged, and NOT_ENOUGH_POINTS is shown because 50 &gt; 40.
		/// </summary>
		public void SendDoubleRequest (Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN) {
				try {
					ValidateDoubleBet ();
					int chipsRequired = 0;
					List<string> validatedSeats = new List<string> ();
					foreach (KeyValuePair<string, int> item in seatBetDict) {//Calculate chips need to make double
						chipsRequired += item.Value;
						if (chipsRequired <= balance)
							validatedSeats.Add (item.Key);
					}
					Debug.Log ("chipsRequired after: " + chipsRequired);
					int extraStake = 0;
					bool maxLimitReached = false;
					foreach (string seat in validatedSeats) {
						bool limit = false;
						int prevBet = 0;
						if (seatBetDict.ContainsKey (seat)) {
							prevBet = seatBetDict [seat];
						}
						int doubledChips = prevBet * 2;
						Debug.Log ("doubledChips: " + doubledChips + ",tripleBetLimit: " + tripleBetLimit);
						switch (seat.Length) {
							case 1:
								if (doubledChips > singleBetLimit)
									limit = true;
								break;
							case 2:
								if (doubledChips > doubleBetLimit)
									limit = true;
								break;
							case 3:
								if (doubledChips > tripleBetLimit)
									limit = true;
								break;
						}
						if (!limit) {
							UpdateChipsOnSeat (seat, doubledChips);
							seatBetDict [seat] = doubledChips;
							extraStake += prevBet;
						} else
							maxLimitReached = limit;
					}
					Debug.Log ("chipsRequired: " + chipsRequired + ", balance: " + balance);
					if (chipsRequired > balance)
						UpdateStatusMsg (Constants_FC.NOT_ENOUGH_POINTS);
					if (maxLimitReached)
						UpdateStatusMsg (Constants_FC.MAX_LIMIT_REACHED);

					balance -= extraStake;
					inPlay += extraStake;
					UpdateBalance (balance);
					UpdateInPlayChips (inPlay);
				} catch (Exception e) {
					onError (e);
				}
			}
		}

		/// <summary>
		/// Returns the current stakes to balance, empties the map, then stakes previousBetDict
		/// again. ValidateRebet compares the previous total with balance before that refund. REPEAT
		/// stays disabled until EnableBettingState re-enables it.
		/// </summary>
		public void SendRebetRequest (Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN) {
				try {
					ValidateRebet ();
					int playedChips = 0;
					int chips = 0;
					List<string> seats = new List<string> ();
					foreach (KeyValuePair<string, int> item in seatBetDict) {
						playedChips += item.Value;
						seats.Add (item.Key);
					}

					foreach (string seat in seats) {
						seatBetDict [seat] = 0;//reset All  
						UpdateChipsOnSeat (seat, 0);
					}

					balance += playedChips;
					inPlay -= playedChips;

					seatBetDict.Clear ();
					foreach (KeyValuePair<string, int> item in previousBetDict) {
						int chip = item.Value;
						string seat = item.Key;
						UpdateChipsOnSeat (seat, chip);
						seatBetDict [seat] = chip;
						chips += chip;
					}
					balance -= chips;
					inPlay += chips;
					UpdateBalance (balance);
					UpdateInPlayChips (inPlay);
					EnableGameButtons (GameUtil.ButtonType.REPEAT, false);
				} catch (Exception e) {
					onError (e);
				}

			}
		}

		/// <summary>
		/// Checks every seat of a row or column through ValidateMultiBet. reqChip stays 0, so no
		/// amounts move and the labels are only refreshed.
		/// </summary>
		public void SendBetArrayRequest (int section, bool row, int tab, string name, Action<Exception> onError)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN) {
				try {
					int reqChip = 0;
					ValidateMultiBet (section, row, tab, name);

					balance -= reqChip;
					inPlay += reqChip;
					UpdateBalance (balance);
					UpdateInPlayChips (inPlay);

				} catch (Exception e) {
					Debug.Log (e.ToString ());
					onError (e);
				}

			}
		}

		/// <summary>
		/// The balance test uses just the new bet, but the 10,000 cap uses the seat's total after
		/// it. Example: 9,950 on the seat plus 100 gives 10,050 and throws
		/// MaxLimitReachedException.
		/// </summary>
		void ValidateSingleBet (int bet, string seat)
		{
			int amount = bet;
			if (amount > balance) {
				throw new GameUtil.NotEnoughCoinsException ();
			}
			if (seatBetDict.ContainsKey (seat))
				amount += seatBetDict [seat];
			if (amount > 10000)
				throw new GameUtil.MaxLimitReachedException ();
		}

		/// <summary>
		/// Throws only when not even the first seat fits, that is, when curSelectedChip exceeds
		/// balance plus the section's current bets; a partial fit passes. A randBetChip of 0 also
		/// throws. Any section other than 1 leaves betsSlots null, so the loop throws, and OnError
		/// reports that as not enough points.
		/// </summary>
		public void ValidateRandBet (int section, int randBetChip)
		{
			List<string> betsSlots = null;
			List<string> finalBets = new List<string> ();
			switch (section) {
				case 1:
					betsSlots = new List<string> (section1Slots);
					break;
			}

			int prevRandBets = 0;
			foreach (string s in betsSlots) {
				if (seatBetDict.ContainsKey (s)) {
					prevRandBets += seatBetDict [s];
				}
			}
			for (int i = 0; i < randBetChip; i++) {
				int randomIndex = UnityEngine.Random.Range (0, betsSlots.Count); //Get Random Seat
				string randomSeat = betsSlots [randomIndex]; //Pick the random Value         
				finalBets.Add (randomSeat);
				betsSlots.Remove (randomSeat);  //Remove to avoid Duplicates

			}
			int totalChips = 0;
			int seatCount = 0;
			foreach (string s in finalBets) {
				totalChips += betChipsController.curSelectedChip;
				if (totalChips <= balance + prevRandBets) {
					seatCount++;
				}
			}
			if (seatCount <= 0) {
				throw new GameUtil.NotEnoughCoinsException ();
			}

		}
		/// <summary>
		/// Throws when the map is empty or the first seat's stake alone exceeds balance. Otherwise
		/// SendDoubleRequest doubles as many seats as fit.
		/// </summary>
		public void ValidateDoubleBet ()
		{
			int chipsRequired = 0;
			List<string> validatedSeats = new List<string> ();
			foreach (KeyValuePair<string, int> item in seatBetDict) {//Calculate chips need to make double
				chipsRequired += item.Value;
				if (chipsRequired <= balance)
					validatedSeats.Add (item.Key);
			}
			if (validatedSeats.Count <= 0)
				throw new GameUtil.NotEnoughCoinsException ();
		}
		/// <summary>
		/// Compares the whole previous round's total with balance. An empty snapshot totals 0 and
		/// passes.
		/// </summary>
		public void ValidateRebet ()
		{
			int chips = 0;
			foreach (KeyValuePair<string, int> item in previousBetDict) { //Calculate chips need to be played
				chips += item.Value;
			}
			if (chips > balance)
				throw new GameUtil.NotEnoughCoinsException ();
		}
		/// <summary>
		/// Row: tab is the rank and the seats are "0"+tab to "2"+tab (tab 5 → "05", "15", "25"),
		/// needing 3× the chip. Column: tab is the leading digit and the seats are tab+"0" to
		/// tab+"3" (tab 2 → "20"…"23"), needing 4× the chip. Each seat also passes
		/// ValidateSingleBet.
		/// </summary>
		public void ValidateMultiBet (int section, bool row, int tab, string seatName)
		{
			string seat = null;
			if (row) {
				for (int i = 0; i < 3; i++) {
					if (betChipsController.curSelectedChip * 3 > balance) {
						throw new GameUtil.NotEnoughCoinsException ();
					}
					seat = i + "" + tab;
					try {
						ValidateSingleBet (betChipsController.curSelectedChip, seat);
					} catch (Exception e) {
						Debug.Log (e.ToString ());
						throw e;
					}
				}
			} else {
				for (int i = 0; i < 4; i++) {
					if (betChipsController.curSelectedChip * 4 > balance) {
						throw new GameUtil.NotEnoughCoinsException ();
					}

					seat = tab + "" + i;

					try {
						ValidateSingleBet (betChipsController.curSelectedChip, seat);
					} catch (Exception e) {
						Debug.Log (e.ToString ());
						throw e;
					}
				}
			}

		}

		/// <summary>
		/// Acts only in COUNTDOWN. NORMAL devices, and PRINT devices without betClr, return inPlay
		/// to balance. PRINT with betClr drops it, since OnBetBtnClick has just sent those bets.
		/// Seats and buttons are cleared in every case.
		/// </summary>
		public void SendClearRequest (bool betClr = false)
		{
			if (gameState == GameUtil.GameState.COUNTDOWN) {
				switch (deviceType) {
					case GameUtil.GameDeviceType.NORMAL:
						balance += inPlay;
						inPlay = 0;
						UpdateInPlayChips (inPlay);
						UpdateBalance (balance);
						break;
					case GameUtil.GameDeviceType.PRINT:
						if (betClr) {
							inPlay = 0;
							UpdateInPlayChips (inPlay);
							UpdateBalance (balance);
						} else {
							balance += inPlay;
							inPlay = 0;
							UpdateInPlayChips (inPlay);
							UpdateBalance (balance);
						}
						break;
				}
				Clear ();
			}
		}
		/// <summary>
		/// No state check. balance and inPlay move even when lastBet is zero or negative. The map
		/// is touched only for a positive lastBet, and then seat must already be a key, since the
		/// dictionary indexer throws otherwise.
		/// </summary>
		public void SendClearSingleBetRequest (int lastBet, string seat)
		{
			balance += lastBet;
			inPlay -= lastBet;
			UpdateBalance (balance);
			UpdateInPlayChips (inPlay);
			if (lastBet > 0) {
				int chip = seatBetDict [seat];
				chip -= lastBet;
				seatBetDict [seat] = chip;
				OnUndo (seat, chip);
			}
		}
		void OnUndo (string seat, int netChips)
		{
			if (GameObject.Find (seat).GetComponent<Button_FC> ())
				GameObject.Find (seat).GetComponent<Button_FC> ().OnUndo (netChips);
		}
		/// <summary>
		/// Every seat in betArray must already be in seatBetDict. Reduced seats stay in the map,
		/// even at 0.
		/// </summary>
		public void SendUndoGroupBetRequest (Dictionary<string, int> betArray)
		{
			int chipVal;
			int totalUndoVal = 0;
			if (betArray != null && betArray.Count > 0) {
				foreach (KeyValuePair<string, int> item in betArray) {
					int chip = item.Value;
					string seat = item.Key;
					totalUndoVal += chip;
					chipVal = seatBetDict [seat];
					chipVal -= chip;
					seatBetDict [seat] = chipVal;
					OnUndo (seat, chipVal);
				}
			}
			balance += totalUndoVal;
			inPlay -= totalUndoVal;
			UpdateBalance (balance);
			UpdateInPlayChips (inPlay);
			if (seatBetDict.Count <= 0) {
				EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
				EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
			}
		}
		/// <summary>
		/// Passes the flag to every button in the static list.
		/// </summary>
		public void DisablePlay (bool enable)
		{
			foreach (Button_FC btn in betButtons)
				btn.ClearPlay (enable);
		}

		#endregion

		#region GameHistory
		/// <summary>
		/// Re-indexes from 0 in the order received. scoreCard is refreshed later, at
		/// SHOWING_RESULT.
		/// </summary>
		private void UpdateSpinHistory (List<GameUtil.SpinHistory> spinHistory)
		{
			spinHistoryDict.Clear ();
			int i = 0;
			foreach (GameUtil.SpinHistory item in spinHistory) {
				spinHistoryDict.Add (i, item);
				i++;
			}

		}

		/// <summary>
		/// Sets the state without ChangeState, so StartCountdown's loop exits on its next check.
		/// </summary>
		public void StopGame () { gameState = GameUtil.GameState.STOP_COUNTDOWN; }

		/// <summary>
		/// Empties history, bets and chips, then reselects chip 0 so curSelectedChip has a defined
		/// value again.
		/// </summary>
		public void ClearGame ()
		{
			ClearSpinHistory ();
			Clear ();
			betChipsController.ResetChips ();
			betChipsController.SelectChip (0);
		}

		/// <summary>
		/// The map is emptied before ResetBetButtons, so its chip sum is 0 and it always disables
		/// CLEAR and DOUBLE here.
		/// </summary>
		private void Clear ()
		{
			seatBetDict.Clear ();
			ResetBetButtons ();
		}

		public void ClearSpinHistory ()
		{
			scoreCard.Reset ();
			spinHistoryDict.Clear ();
		}
		#endregion

		/// <summary>
		/// Clears every button in the static list. CLEAR and DOUBLE are disabled only when no chips
		/// remain on those seats, and INFO is always enabled, even outside COUNTDOWN.
		/// </summary>
		public void ResetBetButtons ()
		{
			int chips = 0;
			foreach (Button_FC btn in betButtons) {
				btn.Clear ();
				if (seatBetDict.ContainsKey (btn.seat))
					chips += seatBetDict [btn.seat];
			}
			if (chips <= 0) {
				EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
				EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
			}
			EnableGameButtons (GameUtil.ButtonType.INFO, true);
		}

		#region PrinterMode
		#endregion
	}
}
