/*
 * Runs the client side of a round-based two-digit wheel game with three boards: ten "A" seats, ten
 * "B" seats and a grid of 100 seats named "00" to "99". Server callbacks such as
 * UpdateInitResponse, UpdateResetResponse, UpdateStopBettingResponse and UpdateLuckyResponse move
 * ChangeState through INITIATED, COUNTDOWN, STOP_BETTING, SPINNING and SHOWING_RESULT, while a
 * one-second coroutine counts gameTime down between them. While the state is COUNTDOWN, the
 * Send*Request methods validate and apply bets locally, keeping seatBetDict, inPlay and the shared
 * balance in step, and update the seat buttons they find by name. When betting stops, the whole
 * seatBetDict goes to the server in one "bet" request. The lucky response waits for the timer to
 * reach zero, spins the wheel, and SpinComplete then shows what each board paid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using UnityEngine.Events;
using Aptitude;

/// <summary>
/// The audioManager getter calls GetComponent on every access; this attribute makes Unity add
/// AudioManager_SELNENOR whenever this component is added, so that lookup always finds one.
/// </summary>
[RequireComponent (typeof (AudioManager_SELNENOR))]
public class GameSELNENOR : MonoBehaviour, GameUtil.GameCentre
{
	// Game Data Variables
	private GameUtil.GameState gameState = GameUtil.GameState.INVALID;

	[Header ("Wheel Components")]
	public GameObject wheelPanel;
	public WheelController_SELNENOR wheelController;

	[Header ("Button Components")]
	public Sprite andarImg;
	public Sprite baharImg;
	public Sprite redImg;
	public Sprite greenImg;
	public Sprite redSelectedImg;
	public Sprite greenSelectedImg;
	public Sprite andarSelectedImg;
	public Sprite baharSelectedImg;
	public Sprite wonImg;
	public Sprite myNumberWonImg;

	/// <summary>
	/// Filled by InitSec2BetSlots with "00" to "99". GenRandomBet and ValidateRandBet copy it
	/// before removing their picks, so this list itself stays complete.
	/// </summary>
	[HideInInspector] List<string> section2Slots = new List<string> ();

	[Space] public GameObject andarBetSlotPrefab;
	public GameObject baharBetSlotPrefab;
	public GameObject doubleBetSlotPrefab;

	[Space] public GameObject andarBetContainer;
	public GameObject baharBetContainer;
	public GameObject doubleBetContainer;

	[Space] [Header ("Buttons")] public Button clearBtn;
	public Button repeatBtn;
	public Button doubleBtn;
	public Button infoBtn;
	public Button removeBtn;
	public Button exitBtn;

	[Space] public Sprite clearBtnEnableSprite;
	public Sprite repeatBtnEnableSprite;
	public Sprite doubleBtnEnableSprite;
	public Sprite removeBtnEnableSprite;

	/// <summary>
	/// InitRandomBetUI wires each of these buttons to a random bet on section 2. The button's
	/// RandomButton_SELNENOR.totalButtons gives how many distinct grid seats get one chip each.
	/// </summary>
	[Space] public Button[] doubleRandomButton;


	[Space] [Header ("Bet Chips")] public BetChipController_SELNENOR betChipsController;

	/// <summary>
	/// Seconds left in the current phase. UpdateGameTimer decrements it and clamps it at zero;
	/// gameTimeR exposes it truncated to an int.
	/// </summary>
	[Space] [Header ("Timer Components")] [Range (0f, 180f)] public float gameTime = 0;

	public int gameTimeLimit;
	public string gameName = "";
	public string gameID = "";

	#region Interface Implementation

	/// <summary>
	/// Looked up anew on each access rather than cached.
	/// </summary>
	public AudioManager_SELNENOR audioManager {
		get {
			return GetComponent<AudioManager_SELNENOR> ();
		}
	}

	public int gameTimeR {
		get { return (int) gameTime; } set { gameTime = value; }
	}

	public string gameNameR {
		get {
			return gameName;
		}
	}

	#endregion

	//Dictionary to save spin history item
	private Dictionary<int, GameUtil.SpinHistory> spinHistoryDict = new Dictionary<int, GameUtil.SpinHistory> ();

	[Space] public Color normalTimeColor;
	public Color lastChanceTimeColor;
	public Color noBetTimeColor;
	public Sprite noBetTimerSprite;
	public Sprite normalTimerSprite;
	public Text timerTxt;
	public Image timerProgressBg;

	//Points
	[Space] public Text inplayTxt;
	public Text winTxt;
	public Text balanceTxt;
	public Text roomIDTxt;

	[Space] [Header ("StatusMsg")] public Text statusMsgTxt;
	public Animator statusBlinker;

	[Space] public ScoreCard_SELNENOR scoreCard;

	[Space] public GameObject buttonBlocker;

	[Space] [Header ("Info Components")] public Transform infoLayer;
	public Windialog_SELNENOR winDialog;
	public InfoPanel_SELNENOR infoPanel;

	[HideInInspector] public GameObject section1WinPS;
	[HideInInspector] public GameObject section2WinPS;

	/// <summary>
	/// Reads and writes GameController.Instance.playerBalance directly, so every "balance -=" or
	/// "balance +=" in this class changes that shared value at once.
	/// </summary>
	public int balance {
		get {
			return GameController.Instance.playerBalance;
		}
		set {
			GameController.Instance.playerBalance = value;
		}
	}
	/// <summary>
	/// Sum of the stakes placed locally in the current round. SendClearRequest returns all of it to
	/// balance, and UpdateResetResponse zeroes it once a round is settled.
	/// </summary>
	private int inPlay = 0;

	/// <summary>
	/// Set by the remove button; the COUNTDOWN and STOP_BETTING states turn it off again.
	/// </summary>
	public bool removeMode = false;

	/// <summary>
	/// Maps a seat name to the total stake on it, for example "A3" → 20 or "47" → 50. The same
	/// strings are the GameObject names given in the Init*Container methods, which is how
	/// UpdateChipsOnSeat and OnUndo find the buttons.
	/// </summary>
	public Dictionary<string, int> seatBetDict = new Dictionary<string, int> ();
	/// <summary>
	/// Copy of the last round's seatBetDict, taken in UpdateResetResponse and replayed by
	/// SendRebetRequest.
	/// </summary>
	public Dictionary<string, int> previousBetDict = new Dictionary<string, int> ();

	public bool playerBonus = false;
	public bool bonusSpin = false;
	/// <summary>
	/// Handed to the wheel in StartSpin. The init and reconnect responses force it to 1 when the
	/// power spin is off; the lucky and bonus responses store the sent value as is.
	/// </summary>
	public int bonusValue = 0;

	[Space]
	private readonly object lock_ = new object ();
	/// <summary>
	/// Stored by StartLuckyDraw before the spin starts and read later in the SHOWING_RESULT state
	/// to fill in the per-board payouts.
	/// </summary>
	private GameUtil.TotalWinAmount winTotal;
	private int totalWinAmount;

	/// <summary>
	/// Two-character winning number, for example "47": the first character picks the B seat and the
	/// second picks the A seat.
	/// </summary>
	private string winNumer;
	/// <summary>
	/// Per-seat stake caps: singleBetLimit for A and B seats, doubleBetLimit for grid seats. Both
	/// stay 0 until an init or reconnect response sets them.
	/// </summary>
	private int singleBetLimit = 0;
	private int doubleBetLimit = 0;

	#region New changes

	// Helper function for updating game state
	private void ChangeState (GameUtil.GameState state)
	{
		// The state is stored before the switch so that helpers called inside it already see it;
		// for example, SendClearRequest in the COUNTDOWN case only acts because gameState is
		// already COUNTDOWN.
		gameState = state;
		switch (state) {
			case GameUtil.GameState.INITIATED:
				audioManager.StopWheelSpin ();
				OpenWheelPanel (false);
				// betButtons is static, so clearing it here empties it for every instance of this
				// class.
				betButtons.Clear ();
				infoPanel.EnablePanel (false);

				//BUTTON LISTENER
				clearBtn.onClick.RemoveAllListeners ();
				doubleBtn.onClick.RemoveAllListeners ();
				repeatBtn.onClick.RemoveAllListeners ();
				removeBtn.onClick.RemoveAllListeners ();
				infoBtn.onClick.RemoveAllListeners ();
				exitBtn.onClick.RemoveAllListeners ();
				clearBtn.onClick.AddListener (() => {
					OnClearBtnClick ();
					PlayMusic (GameUtil.Music.UNDO);
				});
				doubleBtn.onClick.AddListener (() => {
					OnDoubleBtnClick (); PlayMusic (GameUtil.Music.BUTTON);
				});
				repeatBtn.onClick.AddListener (() => {
					OnRepeatBtnClick ();
					PlayMusic (GameUtil.Music.BUTTON);
				});
				removeBtn.onClick.AddListener (() => {
					OnRemoveBtnClick ();
					PlayMusic (GameUtil.Music.BUTTON);
				});
				infoBtn.onClick.AddListener (() => {
					OnInfoBtnClick (); PlayMusic (GameUtil.Music.BUTTON);
				});
				exitBtn.onClick.AddListener (UIManager.Instance.CloseGame);

				// All game buttons start disabled; later states turn on the ones they need. TRIPLE
				// has no effect in EnableGameButtons.
				EnableGameButtons (GameUtil.ButtonType.INFO, false);
				EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
				EnableGameButtons (GameUtil.ButtonType.REPEAT, false);
				EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
				EnableGameButtons (GameUtil.ButtonType.TRIPLE, false);
				EnableGameButtons (GameUtil.ButtonType.REMOVE, false);

				wheelController.Reset ();
				// Rebuilds all three boards and the list of grid seats before the chips and labels
				// are reset.
				InitButtonPanels ();
				EnableBlocker (true);
				scoreCard.Reset ();
				betChipsController.ResetChips ();
				betChipsController.SelectChip (0);
				UpdateInPlayChips (0);
				UpdateWinChips (0);
				EnableWinLabel (false);
				winDialog.DisablePanel ();
				UpdateBalance (balance);
				// An empty message is ignored by UpdateStatusMsg, so this leaves whatever text was
				// already showing.
				UpdateStatusMsg ("");
				break;
			case GameUtil.GameState.COUNTDOWN:
				PlayMusic (GameUtil.Music.PLACE_BETS);
				OpenWheelPanel (false);
				// Returns whatever inPlay still holds to balance and clears all seat buttons.
				// UpdateResetResponse zeroes inPlay before entering this state, so the stakes of a
				// settled round are not credited back.
				SendClearRequest ();
				infoPanel.EnablePanel (false);
				ResetBetButtons ();
				removeMode = false;
				EnableBlocker (false);
				EnableGameButtons (GameUtil.ButtonType.INFO, true);
				UpdateStatusMsg (Constants_SELNENOR.PLACE_YOUR_CHIPS);
				break;
			case GameUtil.GameState.STOP_BETTING:
				PlayMusic (GameUtil.Music.NO_MORE_BET);
				infoPanel.EnablePanel (false);
				// Reactivates the button blocker that COUNTDOWN turned off, at the same time as
				// every game button is disabled below.
				EnableBlocker (true);
				removeMode = false;

				EnableGameButtons (GameUtil.ButtonType.INFO, false);
				EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
				EnableGameButtons (GameUtil.ButtonType.REPEAT, false);
				EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
				EnableGameButtons (GameUtil.ButtonType.TRIPLE, false);
				EnableGameButtons (GameUtil.ButtonType.REMOVE, false);
				UpdateStatusMsg (Constants_SELNENOR.NO_MORE_PLAY);
				break;
			case GameUtil.GameState.SPINNING:
				OpenWheelPanel (true);
				audioManager.StartWheelSpin ();
				// The highlight is reset before StartSpin is called in StartLuckyDraw.
				wheelController.highlight.ResetResult ();
				break;
			case GameUtil.GameState.SHOWING_RESULT:
				EnableWinLabel (true);

				scoreCard.ShowSpinHistory (spinHistoryDict);

				// For winNumer "47": andarDigit is "7" and baharDigit is "4", so the seats found
				// are "47" in the grid, "A7" and "B4". Transform.Find only searches direct
				// children, which is where the Init*Container methods put the seats.
				var andarDigit = winNumer.Substring (1, 1);
				var baharDigit = winNumer.Substring (0, 1);
				GameObject doubleResult = doubleBetContainer.transform.Find (winNumer).gameObject;
				GameObject andarResult = andarBetContainer.transform.Find ("A" + andarDigit).gameObject;
				GameObject baharResult = baharBetContainer.transform.Find ("B" + baharDigit).gameObject;

				// On a board that paid, child texts 0 and 1 are blanked and child 2 shows the
				// payout. Boards with no win keep their stake display.
				if (winTotal.andarWin > 0) {
					andarResult.transform.GetChild (0).GetComponent<Text> ().text = "";
					andarResult.transform.GetChild (1).GetComponent<Text> ().text = "";
					andarResult.transform.GetChild (2).GetComponent<Text> ().text = winTotal.andarWin.ToString ();
				}

				if (winTotal.baharWin > 0) {
					baharResult.transform.GetChild (0).GetComponent<Text> ().text = "";
					baharResult.transform.GetChild (1).GetComponent<Text> ().text = "";
					baharResult.transform.GetChild (2).GetComponent<Text> ().text = winTotal.baharWin.ToString ();
				}

				if (winTotal.doubleWin > 0) {
					doubleResult.transform.GetChild (0).GetComponent<Text> ().text = "";
					doubleResult.transform.GetChild (1).GetComponent<Text> ().text = "";
					doubleResult.transform.GetChild (2).GetComponent<Text> ().text = winTotal.doubleWin.ToString ();
				}

				// totalWinAmount comes from the lucky response via StartLuckyDraw. A positive
				// amount triggers the win animation, the win dialog and the win sound; zero or
				// less shows the next-round message instead.
				if (totalWinAmount > 0) {
					EnableWinLabel (true);
					wheelController.ShowWinAnim (true);
					UpdateStatusMsg (Constants_SELNENOR.YOU_WIN);
					winDialog.SetWinData (totalWinAmount, winTotal);
					PlayMusic (GameUtil.Music.WIN);
				} else {
					UpdateStatusMsg (Constants_SELNENOR.GOOD_LUCK_NEXT);
					wheelController.ShowWinAnim (false);
				}

				// Turns the blocker object off directly rather than through EnableBlocker; the
				// effect is the same.
				buttonBlocker.gameObject.SetActive (false);
				EnableGameButtons (GameUtil.ButtonType.INFO, true);
				break;
		}
	}

	private void EnableBlocker (bool enable) => buttonBlocker.SetActive (enable);

	// Initiate the game
	public void InitGame (string gID)
	{
		// The ID is stored before INITIATED resets the UI.
		gameID = gID;

		ChangeState (GameUtil.GameState.INITIATED);
	}

	#endregion

	/// <summary>
	/// Rebuilds the A, B and grid seats, refills the section 2 seat list, and rewires the
	/// random-bet buttons for section 2.
	/// </summary>
	private void InitButtonPanels ()
	{
		InitAndarBetContainer ();
		InitBaharBetContainer ();
		InitDoubleBetContainer ();
		InitSec2BetSlots ();

		//random buttons
		InitRandomBetUI (doubleRandomButton, 2);

	}

	#region Container

	//create andar bet buttons
	public void InitAndarBetContainer ()
	{
		//destroy if there are old ones
		foreach (Transform child in andarBetContainer.transform) {
			// Destroy takes effect at the end of the frame, so for the rest of this frame the old
			// children still sit beside new ones with the same names.
			Destroy (child.gameObject);
		}

		//create new bet buttons for container
		for (int i = 0; i < 10; i++) {
			var andarBtn = Instantiate (andarBetSlotPrefab);
			andarBtn.transform.SetParent (andarBetContainer.transform);
			// SetParent keeps the world position by default and can change the scale, so the scale
			// is forced back to 1.
			andarBtn.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);

			//init button
			andarBtn.GetComponent<Button_SELNENOR> ().buttonSection = Button_SELNENOR.ButtonSection.ANDAR;
			andarBtn.GetComponent<Button_SELNENOR> ().InitButton ();

			//update bg
			andarBtn.GetComponent<Image> ().sprite = andarImg;

			//update texts
			andarBtn.transform.GetChild (1).GetComponent<Text> ().text = i.ToString ();
			andarBtn.transform.GetChild (2).GetComponent<Text> ().text = "";

			//init win pos
			andarBtn.name = "A" + i.ToString ();
			// Name and seat are both "A" plus the digit, for example "A3"; these are the keys used
			// in seatBetDict.
			andarBtn.GetComponent<Button_SELNENOR> ().seat = "A" + i.ToString ();
		}
	}

	//create bahar bet buttons
	public void InitBaharBetContainer ()
	{
		//destroy if there are old ones
		foreach (Transform child in baharBetContainer.transform) {
			Destroy (child.gameObject);
		}

		//create new bet buttons for container
		for (int i = 0; i < 10; i++) {
			var baharBtn = Instantiate (baharBetSlotPrefab);
			baharBtn.transform.SetParent (baharBetContainer.transform);
			baharBtn.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);

			//init button
			baharBtn.GetComponent<Button_SELNENOR> ().buttonSection = Button_SELNENOR.ButtonSection.BAHAR;
			baharBtn.GetComponent<Button_SELNENOR> ().InitButton ();

			//update bg
			baharBtn.GetComponent<Image> ().sprite = baharImg;

			//update texts
			baharBtn.transform.GetChild (1).GetComponent<Text> ().text = i.ToString ();
			baharBtn.transform.GetChild (2).GetComponent<Text> ().text = "";

			//init win pos
			baharBtn.name = "B" + i.ToString ();
			baharBtn.GetComponent<Button_SELNENOR> ().seat = "B" + i.ToString ();
		}
	}

	//create double bet buttons
	public void InitDoubleBetContainer ()
	{

		//destroy if there are old ones
		foreach (Transform child in doubleBetContainer.transform) {
			Destroy (child.gameObject);
		}

		//create new bet buttons for container
		string redC = "";
		// redC flips at the start of every ten, giving a checkerboard. Seats 00 to 09 have redC
		// "red", so even ones are green and odd ones red (00 green, 01 red). Seats 10 to 19 have
		// redC "", so 10 is red and 11 green, and so on.
		for (int i = 0; i < 100; i++) {
			if (i % 10 == 0) {
				redC = (redC == "") ? "red" : "";
			}
			var doubleBtn = Instantiate (doubleBetSlotPrefab);
			if (redC == "") {
				if (i % 2 == 0) {
					doubleBtn.GetComponent<Button_SELNENOR> ().redBtn = true;
					doubleBtn.GetComponent<Image> ().sprite = redImg;

				} else {
					doubleBtn.GetComponent<Image> ().sprite = greenImg;
				}
			} else {
				if (i % 2 == 0) {
					doubleBtn.GetComponent<Image> ().sprite = greenImg;
				} else {
					doubleBtn.GetComponent<Button_SELNENOR> ().redBtn = true;
					doubleBtn.GetComponent<Image> ().sprite = redImg;

				}
			}

			doubleBtn.transform.SetParent (doubleBetContainer.transform);
			doubleBtn.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);

			//init button
			doubleBtn.GetComponent<Button_SELNENOR> ().buttonSection = Button_SELNENOR.ButtonSection.DOUBLE;
			doubleBtn.GetComponent<Button_SELNENOR> ().InitButton ();

			//update texts
			doubleBtn.transform.GetChild (0).GetComponent<Text> ().text = i.ToString ("D2");
			doubleBtn.transform.GetChild (2).GetComponent<Text> ().text = "";

			doubleBtn.transform.GetChild (0).GetComponent<Outline> ().enabled = true;

			//init win pos
			doubleBtn.name = i.ToString ("D2");
			doubleBtn.GetComponent<Button_SELNENOR> ().seat = i.ToString ("D2");

		}
	}

	#endregion

	/// <summary>
	/// Index 1 uses section1WinPS and index 2 uses section2WinPS; any other index does nothing. The
	/// chosen effect moves to parent's world position and is reparented under this object with
	/// scale 1.
	/// </summary>
	public void PlayWinPS (Transform parent, int index)
	{
		if (index == 1) {
			section1WinPS.SetActive (true);
			section1WinPS.transform.position = parent.transform.position;
			section1WinPS.transform.parent = transform;
			section1WinPS.transform.localScale = new Vector3 (1, 1, 1);
		} else if (index == 2) {
			section2WinPS.SetActive (true);
			section2WinPS.transform.position = parent.transform.position;
			section2WinPS.transform.parent = transform;
			section2WinPS.transform.localScale = new Vector3 (1, 1, 1);
		}

	}

	public GameObject GetSeatBySeatNo (string seatNo)
	{
		// GameObject.Find searches every active object in the scene by name and returns null if
		// none matches, so seat names must be unique.
		return GameObject.Find (seatNo);
	}

	#region Random Bet

	private void InitRandomBetUI (Button[] randButtons, int section)
	{
		for (int i = 0; i < randButtons.Length; i++) {
			// The button is copied into a local inside the loop; a lambda that captured i would
			// read the loop variable's final value instead.
			Button randButton = randButtons [i];
			randButtons [i].onClick.RemoveAllListeners ();
			randButtons [i].onClick.AddListener (() => {
				PlayMusic (GameUtil.Music.BUTTON);
				RandBet (section, randButton.GetComponent<RandomButton_SELNENOR> ().totalButtons, randButton);
			});
		}
	}

	//Start-Random
	public void RandBet (int section, int randomChip, Button button)
	{
		GameUtil.RandomBet randomBetEnum = GenRandomBet (section, randomChip, OnError);
		bool success = false;
		bool dueToChips = false;
		switch (randomBetEnum) {
			case GameUtil.RandomBet.FULL:
				success = true;
				break;
			case GameUtil.RandomBet.PARTIAL:
				success = true;
				dueToChips = true;
				break;
			case GameUtil.RandomBet.NONE:
				success = false;
				break;
		}
		if (!success || dueToChips) {
			UpdateStatusMsg (Constants_SELNENOR.NOT_ENOUGH_POINTS);
		}
	}

	/// <summary>
	/// Picks chip distinct seats from the section and gives each the selected chip value until the
	/// running cost passes balance plus the stakes already on that section, which get refunded.
	/// Example: chip value 10, 5 seats, balance 30, no earlier stakes: running costs 10, 20, 30 fit
	/// and 40, 50 do not, so three bets are sent and PARTIAL is returned.
	/// </summary>
	public GameUtil.RandomBet GenRandomBet (int section, int chip, System.Action<System.Exception> onError)
	{
		int chipsRequired = 0;
		ISFSArray tempB = new SFSArray ();

		int prevRandBets = 0;
		// Captured before the request, because SendRandomBetRequest changes balance and the return
		// value must be judged against the starting amount.
		int balanceBefore = balance;
		try {
			ValidateRandBet (section, chip);

			List<string> seatList = null;

			if (section == 2) {
				seatList = new List<string> (section2Slots);
			}
			List<string> pickedSeats = new List<string> ();
			List<string> prevBetSeatList = new List<string> ();
			// Stakes already on this section's seats are summed, because SendRandomBetRequest
			// refunds them before placing the new bets and they can pay for the new ones.
			foreach (string s in seatList) {
				if (seatBetDict.ContainsKey (s)) {
					prevRandBets += seatBetDict [s];
					prevBetSeatList.Add (s);
				}
			}

			// Each pick is removed from the copied list, so no seat is chosen twice.
			for (int t = 0; t < chip; t++) {
				int rand = Random.Range (0, seatList.Count);
				string seat = seatList [rand];
				pickedSeats.Add (seat);
				seatList.Remove (seat);
			}
			// The cost grows by one chip value per seat. A seat is added only while the running
			// total fits; once one fails, all later ones fail too.
			foreach (string s in pickedSeats) {
				chipsRequired += betChipsController.curSelectedChip;
				if (chipsRequired <= balance + prevRandBets) {
					ISFSObject tempSB = new SFSObject ();
					tempSB.PutText ("seat", s);
					tempSB.PutInt ("bet", betChipsController.curSelectedChip);
					tempB.AddSFSObject (tempSB);
				}
			}
			SendRandomBetRequest (section, tempB, prevRandBets, prevBetSeatList);
		} catch (System.Exception e) {
			onError (e);
		}
		// FULL when every picked seat fit, PARTIAL when only some did, NONE when none did.
		if (chipsRequired <= balanceBefore + prevRandBets) {
			return GameUtil.RandomBet.FULL;
		} else if (tempB.Count > 0) {
			return GameUtil.RandomBet.PARTIAL;
		} else
			return GameUtil.RandomBet.NONE;
	}

	/// <summary>
	/// Holds the 100 grid seat names "00" to "99" used for random bets in section 2.
	/// </summary>
	private void InitSec2BetSlots ()
	{
		section2Slots.Clear ();
		for (int i = 0; i < 100; i++) {
			section2Slots.Add (i.ToString ("D2"));
		}
	}
	#endregion
	/// <summary>
	/// MaxLimitReachedException gets the limit message; any other exception is reported as not
	/// enough points. Both show the status text and an alert popup.
	/// </summary>
	public void OnError (System.Exception e)
	{
		if (e is GameUtil.MaxLimitReachedException) {
			UpdateStatusMsg (Constants_SELNENOR.MAX_LIMIT_REACHED);
			UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, Constants_SELNENOR.MAX_LIMIT_REACHED);
		} else {
			UpdateStatusMsg (Constants_SELNENOR.NOT_ENOUGH_POINTS);
			UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, Constants_SELNENOR.NOT_ENOUGH_POINTS);
		}
	}

	/// <summary>
	/// Enabling swaps in the enable sprite and makes the button clickable; disabling only makes it
	/// unclickable and keeps the current sprite. INFO has no sprite swap, and ODD, EVEN and TRIPLE
	/// change nothing.
	/// </summary>
	public void EnableGameButtons (GameUtil.ButtonType buttonType, bool enable)
	{
		switch (buttonType) {
			case GameUtil.ButtonType.CLEAR:
				if (enable)
					clearBtn.GetComponent<Image> ().sprite = clearBtnEnableSprite;

				clearBtn.interactable = enable;
				break;
			case GameUtil.ButtonType.REPEAT:
				if (enable)
					repeatBtn.GetComponent<Image> ().sprite = repeatBtnEnableSprite;
				repeatBtn.interactable = enable;
				break;
			case GameUtil.ButtonType.DOUBLE:
				if (enable)
					doubleBtn.GetComponent<Image> ().sprite = doubleBtnEnableSprite;

				doubleBtn.interactable = enable;
				break;
			case GameUtil.ButtonType.REMOVE:
				if (enable)
					removeBtn.GetComponent<Image> ().sprite = removeBtnEnableSprite;

				removeBtn.interactable = enable;
				break;
			case GameUtil.ButtonType.INFO:
				infoBtn.interactable = enable;
				break;
			case GameUtil.ButtonType.ODD:
				break;
			case GameUtil.ButtonType.EVEN:
				break;
			case GameUtil.ButtonType.TRIPLE:
				break;
		}
	}

	#region Previous functions

	private void OpenWheelPanel (bool open)
	{
		// Tweens still running on the panel are cancelled first, so an open and a close cannot
		// move it at the same time.
		LeanTween.cancel (wheelPanel);
		if (open) {
			EnableWinLabel (false);
			wheelPanel.GetComponent<CanvasGroup> ().alpha = 1;
			LeanTween.cancel (wheelPanel);
			// Opening slides the panel to local Y 0 over one second, then sets the position
			// exactly at the end.
			LeanTween.moveLocalY (wheelPanel, 0, 1f).setOnComplete (() => {
				LeanTween.cancel (wheelPanel);
				wheelPanel.transform.localPosition = new Vector3 (0, 0, 0);
			});
		} else {
			LeanTween.cancel (wheelPanel);
			// Closing slides the panel to Y 3000 over one second, then hides it with alpha 0.
			LeanTween.moveLocalY (wheelPanel, 3000, 1f).setOnComplete (() => {
				wheelPanel.GetComponent<CanvasGroup> ().alpha = 0;
				LeanTween.cancel (wheelPanel);
				wheelPanel.transform.localPosition = new Vector3 (0, 3000, 0);
			});

		}
	}

	private void OnClearBtnClick ()
	{
		SendClearRequest ();
	}

	private void OnDoubleBtnClick ()
	{
		SendDoubleRequest (OnError);
	}

	private void OnRepeatBtnClick ()
	{
		SendRebetRequest (OnError);
	}

	/// <summary>
	/// Besides setting the flag, this disables the remove button and hides the chip highlight until
	/// COUNTDOWN or STOP_BETTING clears removeMode.
	/// </summary>
	private void OnRemoveBtnClick ()
	{
		removeMode = true;
		EnableGameButtons (GameUtil.ButtonType.REMOVE, false);
		betChipsController.chipHighlight.gameObject.SetActive (false);
	}

	private void OnInfoBtnClick ()
	{
		infoPanel.EnablePanel (true);
	}

	#endregion

	#region Labels

	private void UpdateInPlayChips (int data)
	{
		inplayTxt.text = data.ToString ();
	}

	private void UpdateWinChips (int data)
	{
		winTxt.text = data.ToString ();
	}

	private void EnableWinLabel (bool enable) => winTxt.enabled = enable;

	private void UpdateBalance (int data)
	{
		if (balanceTxt)
			balanceTxt.text = data.ToString ();
	}

	/// <summary>
	/// Puts "AB" in the middle of the room ID: "1234" gives mid 2 and "12AB34", "12345" gives
	/// "12AB345", and a one-character "7" gives "7AB".
	/// </summary>
	public void UpdateRoomID (string roomid)
	{
		if (roomid.Length >= 2) {
			int mid = roomid.Length / 2;
			string firstHalf = roomid.Substring (0, mid);
			string secondHalf = roomid.Substring (mid, roomid.Length - mid);
			roomid = firstHalf + "AB" + secondHalf;
		} else {
			roomid = roomid + "AB";
		}
		if (roomIDTxt)
			roomIDTxt.text = roomid;
	}

	#endregion

	/// <summary>
	/// Empty messages leave the current text unchanged.
	/// </summary>
	public void UpdateStatusMsg (string msg)
	{
		if (msg != "") {
			statusMsgTxt.text = msg;
		}
	}

	/// <summary>
	/// Enabling shows the blinker and plays its "StatusBlinker" state; disabling only hides it.
	/// </summary>
	public void Blink (bool enable)
	{
		if (enable) {
			statusBlinker.gameObject.SetActive (true);
			statusBlinker.Play ("StatusBlinker");
		} else {
			statusBlinker.gameObject.SetActive (false);
		}
	}

	#region // Waiting and processing

	/// <summary>
	/// Holds the pending WaitForGameOver coroutine, so a newer lucky response can stop it before
	/// starting its own.
	/// </summary>
	IEnumerator waitForGame = null;

	/// <summary>
	/// Holds the result until the countdown reaches zero, then shows the win amount (or blanks the
	/// label) and starts the spin.
	/// </summary>
	private IEnumerator WaitForGameOver (string lucky, int winAmount,
		GameUtil.TotalWinAmount totalWin, bool hasWin, int balance)
	{
		// Checks once per frame; gameTime is lowered by StartCountdown through UpdateGameTimer.
		while (gameTime > 0) {
			yield return null;
		}

		if (hasWin) {
			UpdateWinChips (winAmount);

		} else {
			winTxt.text = "";
		}

		winNumer = lucky;
		StartLuckyDraw (lucky, winAmount, totalWin);
	}

	/// <summary>
	/// The win data is stored before SPINNING so that SHOWING_RESULT can read it once SpinComplete
	/// is called.
	/// </summary>
	private void StartLuckyDraw (string winNum, int winAmount,
		GameUtil.TotalWinAmount totalW)
	{
		winTotal = totalW;
		totalWinAmount = winAmount;

		ChangeState (GameUtil.GameState.SPINNING);
		wheelController.StartSpin (winNum, bonusSpin, bonusValue);
	}

	/// <summary>
	/// Moves to SHOWING_RESULT, which fills in the payouts from winNumer and winTotal.
	/// </summary>
	internal void SpinComplete ()
	{
		ChangeState (GameUtil.GameState.SHOWING_RESULT);
	}

	#endregion

	public void PlayMusic (GameUtil.Music music)
	{
		if (gameState != GameUtil.GameState.INVALID) // so music won't play during disconnect
			audioManager.PlayMusic (music);
	}

	#region // implement web socket response callback functions

	/// <summary>
	/// Example: with balance 100 and data 30, balance becomes 70. With balance 20, inPlay 50 and
	/// data 40 during COUNTDOWN, the clear brings balance to 70, then 30 remains after the
	/// deduction. The status message is posted even when balance was left unchanged.
	/// </summary>
	public void UpdateAdjustPointResponse (int data)
	{
		// When balance cannot cover the deduction but balance plus stakes can, bets are cleared
		// first so the deduction can come from the refunded stakes, which only COUNTDOWN allows;
		// otherwise balance is left unchanged.
		if (balance >= data) {
			balance = balance - data;
		} else if ((balance < data) && ((balance + inPlay) >= data) && gameState == GameUtil.GameState.COUNTDOWN) {
			UIManager.Instance.ShowPopup (PopupManager.PopupType.ALERT, "Insufficient Balance..\nContact admin.");
			SendClearRequest ();
			balance = balance - data;
		}

		UpdateBalance (balance);
		Debug.Log (data);
		UpdateStatusMsg ("Rs." + data + " has been deducted from your balance.");
	}

	/// <summary>
	/// Adds the transferred amount to the shared balance and refreshes the label.
	/// </summary>
	public void UpdateTransferPointResponse (int data)
	{
		balance = balance + data;
		UpdateBalance (balance);
		Debug.Log (data);
		UpdateStatusMsg ("Rs." + data + " has been added to your balance.");
	}

	/// <summary>
	/// The balance parameter hides the property of the same name, so UpdateBalance(balance) here
	/// shows the server value without writing it into GameController.
	/// </summary>
	public void UpdateInitResponse (int balance, int inplay, string roomID,
		int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL,
		bool powerSpinM, int powerSpinV, List<GameUtil.SpinHistory> spinHistory, bool gameStarted)
	// Start log
	{
		singleBetLimit = singleBetL;
		doubleBetLimit = doubleBetL;
		gameTime = gTime;

		// Entries are keyed 0, 1, 2… in list order, and the wheel is set to the lucky number of
		// the first entry.
		int i = 0;
		spinHistoryDict.Clear ();
		foreach (GameUtil.SpinHistory spin in spinHistory) {
			spinHistoryDict.Add (i, spin);
			if (i == 0)
				wheelController.SetWinPos (spin.luckyNo);
			i++;
		}
		scoreCard.ShowSpinHistory (spinHistoryDict);

		// Five seconds or fewer left means betting is already closed, the same point at which
		// UpdateTimer switches to the no-bet colours.
		if (gameTime <= 5) {
			ChangeState (GameUtil.GameState.STOP_BETTING);
		} else {
			ChangeState (GameUtil.GameState.COUNTDOWN);
		}
		UpdateBalance (balance);
		UpdateRoomID (roomID);
		UpdateTimer (gameTime, GameUtil.TimeFormat.SEC);
		UpdateInPlayChips (inplay);

		bonusSpin = powerSpinM;
		// A value of 1 is stored when the power spin is off.
		bonusValue = (bonusSpin) ? powerSpinV : 1;
		UpdateBalance (balance);
		// The countdown starts only after ChangeState, because its loop runs only while the state
		// is COUNTDOWN or STOP_BETTING.
		if (countdownTimerCo != null)
			StopCoroutine (countdownTimerCo);
		countdownTimerCo = StartCountdown ();
		StartCoroutine (countdownTimerCo);
	}

	/// <summary>
	/// Performs the same steps as UpdateInitResponse; here too, the balance parameter hides the
	/// property.
	/// </summary>
	public void UpdateReconnectResponse (int balance, int inplay, string roomID,
		int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL,
		bool powerSpinM, int powerSpinV,
		List<GameUtil.SpinHistory> spinHistory, bool gameStarted)
	// Reconnect log
	{
		singleBetLimit = singleBetL;
		doubleBetLimit = doubleBetL;
		gameTime = gTime;

		int i = 0;
		spinHistoryDict.Clear ();
		foreach (GameUtil.SpinHistory spin in spinHistory) {
			spinHistoryDict.Add (i, spin);
			if (i == 0)
				wheelController.SetWinPos (spin.luckyNo);
			i++;
		}
		scoreCard.ShowSpinHistory (spinHistoryDict);

		if (gameTime <= 5) {
			ChangeState (GameUtil.GameState.STOP_BETTING);
		} else {
			ChangeState (GameUtil.GameState.COUNTDOWN);
		}
		UpdateBalance (balance);
		UpdateRoomID (roomID);
		UpdateTimer (gameTime, GameUtil.TimeFormat.SEC);
		UpdateInPlayChips (inplay);

		bonusSpin = powerSpinM;
		bonusValue = (bonusSpin) ? powerSpinV : 1;
		UpdateBalance (balance);
		if (countdownTimerCo != null)
			StopCoroutine (countdownTimerCo);
		countdownTimerCo = StartCountdown ();
		StartCoroutine (countdownTimerCo);
	}

	/// <summary>
	/// Stores the bonus settings and history, then defers the spin to WaitForGameOver so the result
	/// is not shown while time remains.
	/// </summary>
	public void UpdateLuckyResponse (string luckyNumber, bool hasWin,
		int winAmount, GameUtil.TotalWinAmount totalWinValue,
		List<GameUtil.SpinHistory> spinHistory, int bal, string gID,
		bool powerSpinM, int powerSpinV)
	{
		bonusSpin = powerSpinM;
		bonusValue = powerSpinV;
		UpdateSpinHistory (spinHistory);
		// Stops any wait still pending from an earlier response, so only one result spins.
		if (waitForGame != null) StopCoroutine (waitForGame);
		waitForGame = WaitForGameOver (
			luckyNumber, winAmount, totalWinValue, hasWin, bal
		);
		StartCoroutine (waitForGame);
	}

	public void UpdateCheckNetworkResponse (string cmd, SFSObject obj) { }

	public void UpdateBettingResponse (ISFSObject dt, int bal, int betInplay) { }
	public void UpdateDoubleResponse (int bal, int betInplay, ISFSArray seatsChipsDoubeArr) { }

	/// <summary>
	/// Shows the server's balance and stake, then ClearGame resets the bets, the spin history and
	/// the chips.
	/// </summary>
	public void UpdateClearResponse (int bal, int betInplay)
	{
		UpdateBalance (bal);
		UpdateInPlayChips (betInplay);
		ClearGame ();
	}

	public void UpdateStopResponse (string cmd, SFSObject obj) { }

	public void UpdateBonusResponse (bool powerMode, int powerValue)
	{
		bonusSpin = powerMode;
		bonusValue = powerValue;
	}

	/// <summary>
	/// Starts a new betting round: copies the last stakes for the repeat button, resets seats and
	/// timer, and restarts the countdown.
	/// </summary>
	public void UpdateResetResponse (string roomID, int gTime)
	// Reset log
	{
		wheelController.ShowBonusOnReset ();
		if (countdownTimerCo != null)
			StopCoroutine (countdownTimerCo);

		countdownTimerCo = StartCountdown ();
		UpdateBalance (balance);
		// Zeroed before ChangeState(COUNTDOWN), whose SendClearRequest would otherwise add the
		// settled stakes back to balance.
		inPlay = 0;
		// The copy is taken only when bets were placed, so a round without bets keeps the earlier
		// copy for repeat.
		if (seatBetDict.Count > 0) {
			EnableGameButtons (GameUtil.ButtonType.REPEAT, true);
			previousBetDict.Clear ();
			foreach (var bet in seatBetDict) {
				previousBetDict.Add (bet.Key, bet.Value);
			}
		}
		// Runs while seatBetDict still holds the last round's stakes; COUNTDOWN clears the
		// dictionary through SendClearRequest.
		ResetBetButtons ();
		UpdateRoomID (roomID);
		gameTime = gTime;
		UpdateTimer (gameTime, GameUtil.TimeFormat.SEC);
		GameController.Instance.lagProcessed = false;
		ChangeState (GameUtil.GameState.COUNTDOWN);

		seatBetDict.Clear ();
		UpdateInPlayChips (inPlay);
		// The enumerator created above has not run yet. Starting it after the state change lets
		// its loop see COUNTDOWN.
		StopCoroutine (countdownTimerCo);
		StartCoroutine (countdownTimerCo);
	}

	public void UpdateHistoryResponse (string cmd, SFSObject obj) { }

	public void UpdateBetSavedResponse (string cmd, SFSObject obj) { }

	public void UpdateClaimTicketResponse (string cmd, SFSObject obj) { }

	public void UpdateAutoClaimResponse (string cmd, SFSObject obj) { }

	public void UpdateClaimTodayTicketResponse (string cmd, SFSObject obj) { }

	public void UpdateNotClaimedResponse (string cmd, SFSObject obj) { }

	public void UpdateDeleteResponse (string cmd, SFSObject obj) { }

	/// <summary>
	/// Remove followed by Add replaces the stake with the server's value; Remove on a missing key
	/// simply returns false.
	/// </summary>
	public void UpdateRebetResponse (ISFSArray seatsChipsArr, int bal, int betInplay)
	{
		if (seatsChipsArr != null && seatsChipsArr.Count > 0) {
			foreach (SFSObject bet in seatsChipsArr) {
				string seat = bet.GetText ("seat");
				int chip = bet.GetInt ("bet");
				UpdateChipsOnSeat (seat, chip);
				seatBetDict.Remove (seat);
				seatBetDict.Add (seat, chip);
			}
		}

		UpdateBalance (bal);
		UpdateInPlayChips (betInplay);
	}

	public void UpdateClrSbResponse (int bal, string seatNo, int lastBet, int betInplay) { }

	public void UpdateBetArrResponse (ISFSArray bets, int betInplay, int bal)
	{
		if (bets != null && bets.Count > 0) {
			foreach (SFSObject bet in bets) {
				int chip = bet.GetInt ("bet");
				string seat = bet.GetText ("seat");
				UpdateChipsOnSeat (seat, chip);
				seatBetDict.Remove (seat);
				seatBetDict.Add (seat, chip);
			}
		}

		UpdateBalance (bal);
		UpdateInPlayChips (betInplay);
	}

	/// <summary>
	/// Seats whose stake comes back as 0 are dropped from seatBetDict, so its Count can reach zero
	/// and disable clear and double.
	/// </summary>
	public void UpdateClrMbResponse (ISFSArray undobets, int bal, int betInplay)
	{
		if (undobets != null && undobets.Count > 0) {
			foreach (SFSObject bet in undobets) {
				int chip = bet.GetInt ("bet");
				string seat = bet.GetText ("seat");
				UpdateChipsOnSeat (seat, chip);
				seatBetDict.Remove (seat);
				if (chip > 0) {
					seatBetDict.Add (seat, chip);
				}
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
	/// Takes the server's stake per seat as final, overwriting any local amount.
	/// </summary>
	public void UpdateRandomBetResponse (ISFSArray randomBets, int bal, int betInplay)
	{
		if (randomBets != null && randomBets.Count > 0) {
			foreach (SFSObject bet in randomBets) {
				int chip = bet.GetInt ("bet");
				string seat = bet.GetText ("seat");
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
	/// A stake of zero or less reported by the server clears the local bets as well; this only acts
	/// during COUNTDOWN.
	/// </summary>
	public void UpdateBetResponse (int bal, int betInplay)
	{
		if (betInplay <= 0) {
			SendClearRequest ();
		}
	}

	public void UpdateBetNotSavedResponse () { }
	/// <summary>
	/// The state changes first, so every Send*Request refuses further bets before the collected
	/// stakes are sent.
	/// </summary>
	public void UpdateStopBettingResponse ()
	{
		ChangeState (GameUtil.GameState.STOP_BETTING);
		SendAllBetRequest ();
	}

	#endregion

	#region Timer

	/// <summary>
	/// Ticks once a second while the state is COUNTDOWN or STOP_BETTING. When time runs out, the
	/// state becomes STOP_COUNTDOWN.
	/// </summary>
	public IEnumerator StartCountdown ()
	{
		while (gameTime > 0 && (gameState == GameUtil.GameState.COUNTDOWN ||
			gameState == GameUtil.GameState.STOP_BETTING)) {

			yield return new WaitForSeconds (1);
			UpdateGameTimer (1, false);

			if (gameTime <= 0) {
				// ChangeState has no case for STOP_COUNTDOWN, so only the stored state changes.
				ChangeState (GameUtil.GameState.STOP_COUNTDOWN);
				yield break;
			}

		}
	}

	private IEnumerator countdownTimerCo = null;

	/// <summary>
	/// Clamps at zero: 3 seconds minus 5 gives 0. With hide set, the label is not redrawn.
	/// </summary>
	public void UpdateGameTimer (int seconds, bool hide)
	{
		lock (lock_) {
			gameTime -= seconds;
			if (gameTime < 0)
				gameTime = 0;
			if (!hide)
				UpdateTimer (gameTime, GameUtil.TimeFormat.SEC);
		}

	}

	private void UpdateTimer (float secs, GameUtil.TimeFormat timeFormat)
	{
		switch (timeFormat) {
			case GameUtil.TimeFormat.SEC:
				// The "00" format pads and rounds, so 7 shows as "07".
				timerTxt.text = secs.ToString ("00");
				break;
			case GameUtil.TimeFormat.MIN_SEC:
				// MIN_SEC example: 125 seconds gives minutes 2 and seconds 5, shown as "02:05".
				float minutes = Mathf.Floor (secs / 60);
				float seconds = secs - minutes * 60;
				timerTxt.text = minutes.ToString ("00") + ":" + seconds.ToString ("00");
				break;

		}
		// Over 15 seconds uses the normal colour, 6 to 15 the last-chance colour, and 5 or fewer
		// the no-bet sprite and colour.
		if (secs <= 15 && secs > 5) {
			timerProgressBg.sprite = normalTimerSprite;
			timerTxt.color = lastChanceTimeColor;

		} else if (secs <= 5) {
			timerProgressBg.sprite = noBetTimerSprite;
			timerTxt.color = noBetTimeColor;
		} else if (secs > 15) {
			timerProgressBg.sprite = normalTimerSprite;
			timerTxt.color = normalTimeColor;
		}
	}

	#endregion

	#region New Requests
	/// <summary>
	/// Sends every seat and its total stake from seatBetDict as one "bet" extension request.
	/// </summary>
	public void SendAllBetRequest ()
	{
		ISFSArray tempB = new SFSArray ();
		foreach (var bet in seatBetDict) {
			ISFSObject tempSB = new SFSObject ();
			tempSB.PutText ("seat", bet.Key);
			tempSB.PutInt ("bet", bet.Value);
			tempB.AddSFSObject (tempSB);
		}
		ISFSObject obj = new SFSObject ();
		obj.PutSFSArray ("bets", tempB);
		obj.PutUtfString ("cmd", "bet");

		SFSConnect.Instance.SendExtensionRequest ("bet", obj);
	}

	/// <summary>
	/// Hides the win label and shows the given total on the seat's button. The seat is found by
	/// GameObject name, so it must be active in the scene.
	/// </summary>
	private void UpdateChipsOnSeat (string seatNo, int chip)
	{
		EnableWinLabel(false);
		if (GameObject.Find (seatNo).GetComponent<Button_SELNENOR>()) {
			GameObject.Find(seatNo).GetComponent<Button_SELNENOR>().ValueUpdates(chip, false);
		}
	}
	#endregion

	#region BetRequests

	/// <summary>
	/// Adds one selected chip to a seat. Example: "A3" holds 20 and the chip is 10, so the seat
	/// becomes 30, balance drops by 10 and inPlay rises by 10.
	/// </summary>
	public void SendBetRequest (string seat, System.Action<System.Exception> onError)
	{
		if (gameState == GameUtil.GameState.COUNTDOWN) { // allowed
			try {
				int bet = betChipsController.curSelectedChip;
				// Validation runs before any state changes, so a thrown exception leaves balance,
				// inPlay and the seat untouched.
				ValidateSingleBet (bet, seat);
				inPlay += bet;
				balance -= bet;
				UpdateBalance (balance);
				UpdateInPlayChips (inPlay);
				int _totalChips = 0;
				if (seatBetDict.ContainsKey (seat)) {
					_totalChips = seatBetDict [seat];
				}
				_totalChips += bet;
				seatBetDict [seat] = _totalChips;
				UpdateChipsOnSeat (seat, _totalChips);
			} catch (System.Exception e) {
				Debug.Log (e.ToString () + ">>>> " + e.StackTrace);
				onError (e);
			}
		}
	}

	/// <summary>
	/// Sets a seat's stake to currentBet instead of adding to it. Example: the seat holds 20 and
	/// currentBet is 50, so 20 is refunded and 50 charged, a net charge of 30.
	/// </summary>
	public void SendBetRequest (string seat, int currentBet, System.Action<System.Exception> onError)
	{
		if (gameState == GameUtil.GameState.COUNTDOWN) { // allowed
			try {
				// Checked as the change from the stake it replaces, so the limit meets the new amount alone.
				ValidateSingleBet (currentBet - (seatBetDict.ContainsKey (seat) ? seatBetDict [seat] : 0), seat);

				//for repealed chips we have to remove and renew the chips
				if (seatBetDict.ContainsKey (seat)) {
					// The old stake is returned before the new one is charged, so balance and
					// inPlay change only by the difference.
					inPlay -= seatBetDict [seat];
					balance += seatBetDict [seat];
				}

				inPlay += currentBet;
				balance -= currentBet;
				UpdateBalance (balance);
				UpdateInPlayChips (inPlay);
				seatBetDict [seat] = currentBet;
				UpdateChipsOnSeat (seat, currentBet);
			} catch (System.Exception e) {
				Debug.Log (e.ToString ());
				onError (e);
			}
		}
	}

	/// <summary>
	/// Adds one chip to ten grid seats. With row true and name "4", the seats are 40 to 49; with
	/// row false, they are 04, 14, … 94. The total charge is ten times the chip.
	/// </summary>
	public void SendBetArrayRequest (bool row, string name, System.Action<System.Exception> onError)
	{
		if (gameState == GameUtil.GameState.COUNTDOWN) { // allowed
			try {
				int totalMultiBets = 0;
				int _currentBet = betChipsController.curSelectedChip;
				string seat = null;
				// ValidateMultiBet throws before any seat changes, so a rejected row or column
				// leaves everything as it was.
				ValidateMultiBet (row, name);

				for (int i = 0; i < 10; i++) {
					seat = null;
					if (row) {
						seat = (i + (System.Convert.ToInt32 (name) * 10)).ToString ("D2");
					} else {
						seat = ((i * 10) + System.Convert.ToInt32 (name)).ToString ("D2");
					}

					_currentBet = betChipsController.curSelectedChip;

					if (seatBetDict.ContainsKey (seat)) {
						_currentBet += seatBetDict [seat];
					}
					UpdateChipsOnSeat (seat, _currentBet);

					seatBetDict [seat] = _currentBet;
					totalMultiBets += betChipsController.curSelectedChip;
				}
				balance -= totalMultiBets;
				inPlay += totalMultiBets;
				UpdateBalance (balance);
				UpdateInPlayChips (inPlay);
			} catch (System.Exception e) {
				Debug.Log (e.ToString ());
				onError (e);
			}
		}
	}

	/// <summary>
	/// When new bets exist, stakes on prevBetSeatList are removed and their buttons zeroed. Then
	/// prevRandBets is refunded and each bet within its seat limit is placed and charged.
	/// </summary>
	public void SendRandomBetRequest (int section, ISFSArray betArray, int prevRandBets, List<string> prevBetSeatList)
	{
		if (gameState == GameUtil.GameState.COUNTDOWN) {
			if (betArray.Count > 0) {
				foreach (string seat in prevBetSeatList) {
					seatBetDict.Remove (seat);
					UpdateChipsOnSeat (seat, 0);
				}
			}
			ISFSObject obj = new SFSObject ();
			obj.PutSFSArray ("bets", betArray);
			obj.PutInt ("section", section);
			obj.PutUtfString ("cmd", "randomBet");

			balance += prevRandBets;
			inPlay -= prevRandBets;

			int totalBet = 0;
			bool maxLimitReached = false;

			if (betArray != null && betArray.Count > 0) {
				foreach (SFSObject bet in betArray) {
					bool maxLimitReachedTemp = false;
					int chip = bet.GetInt ("bet");
					string seat = bet.GetText ("seat");

					// Grid seats are two characters long and use doubleBetLimit. A bet over its
					// limit is skipped and not charged; it only raises the limit message.
					switch (seat.Length) {
						case 1:
							if (chip > singleBetLimit)
								maxLimitReachedTemp = true;
							break;
						case 2:
							if (chip > doubleBetLimit)
								maxLimitReachedTemp = true;
							break;
					}
					if (!maxLimitReachedTemp) {
						seatBetDict [seat] = chip;
						UpdateChipsOnSeat (seat, chip);
						totalBet += chip;
					} else
						maxLimitReached = maxLimitReachedTemp;

				}
			}
			balance -= totalBet;
			inPlay += totalBet;
			UpdateBalance (balance);
			UpdateInPlayChips (inPlay);

			if (maxLimitReached) {
				UpdateStatusMsg (Constants_SELNENOR.MAX_LIMIT_REACHED);
			}
		}
	}

	/// <summary>
	/// Doubles the stake on each seat that balance can cover, one seat at a time.
	/// </summary>
	public void SendDoubleRequest (System.Action<System.Exception> onError)
	{
		if (gameState == GameUtil.GameState.COUNTDOWN) { // allowed
			try {
				ValidateDoubleBet ();

				// The running total of stakes decides which seats qualify. Example: A1=10, 05=20,
				// 33=30 with balance 35 gives running totals 10, 30, 60, so A1 and 05 are doubled
				// and 33 is not.
				int chipsRequired = 0;
				List<string> tempDoubleSeats = new List<string> ();
				foreach (var bet in seatBetDict) {
					chipsRequired += bet.Value;
					if (chipsRequired <= balance) {
						tempDoubleSeats.Add (bet.Key);
					}
				}

				Debug.Log ("chipsRequired after: " + chipsRequired);

				int totalBet = 0;
				bool maxLimitReached = false;
				foreach (string seat in tempDoubleSeats) {
					bool maxLimitReachedTemp = false;
					int chip = 0;
					if (seatBetDict.ContainsKey (seat)) {
						chip = seatBetDict [seat];
					}
					int doubledChips = chip * 2;
					Debug.Log ("doubledChips: " + doubledChips);

					// TrimStart removes leading A/B letters, so "A3" is checked against the single
					// limit and "47" against the double limit.
					switch (seat.TrimStart ('A', 'B').Length) {
						case 1:
							if (doubledChips > singleBetLimit)
								maxLimitReachedTemp = true;
							break;
						case 2:
							if (doubledChips > doubleBetLimit)
								maxLimitReachedTemp = true;
							break;
					}
					if (!maxLimitReachedTemp) {
						UpdateChipsOnSeat (seat, doubledChips);
						seatBetDict [seat] = doubledChips;
						// Only the added amount is charged: a stake of 10 doubled to 20 costs 10
						// more.
						totalBet += chip;
					} else
						maxLimitReached = maxLimitReachedTemp;

				}
				Debug.Log ("chipsRequired: " + chipsRequired + ", balance: " + balance);
				if (chipsRequired > balance) {
					UpdateStatusMsg (Constants_SELNENOR.NOT_ENOUGH_POINTS);
				}
				if (maxLimitReached) {
					UpdateStatusMsg (Constants_SELNENOR.MAX_LIMIT_REACHED);
				}
				balance -= totalBet;
				inPlay += totalBet;

				UpdateBalance (balance);
				UpdateInPlayChips (inPlay);
			} catch (System.Exception e) {
				onError (e);
			}
		}
	}

	/// <summary>
	/// Triples qualifying stakes, choosing seats by the same running-total rule as
	/// SendDoubleRequest.
	/// </summary>
	public void SendTripleRequest (System.Action<System.Exception> onError)
	{
		if (gameState == GameUtil.GameState.COUNTDOWN) { // allowed
			try {
				ValidateTripleBet ();

				ISFSObject obj = new SFSObject ();
				obj.PutUtfString ("cmd", "triple");
				int chipsRequired = 0;
				List<string> tempTripleSeats = new List<string> ();

				foreach (var bet in seatBetDict) {
					chipsRequired += bet.Value;
					if (chipsRequired <= balance) {
						tempTripleSeats.Add (bet.Key);
					}
				}
				Debug.Log ("chipsRequired after: " + chipsRequired);

				int totalBet = 0;
				bool maxLimitReached = false;
				foreach (string seat in tempTripleSeats) {
					bool maxLimitReachedTemp = false;
					int chip = 0;
					if (seatBetDict.ContainsKey (seat)) {
						chip = seatBetDict [seat];
					}
					int tripledChips = chip * 3;
					Debug.Log ("tripledChips: " + tripledChips);

					switch (seat.Length) {
						case 1:
							if (tripledChips > singleBetLimit)
								maxLimitReachedTemp = true;
							break;
						case 2:
							if (tripledChips > doubleBetLimit)
								maxLimitReachedTemp = true;
							break;
					}
					if (!maxLimitReachedTemp) {
						UpdateChipsOnSeat (seat, tripledChips);
						seatBetDict [seat] = tripledChips;
						// The extra cost is twice the old stake: 10 tripled to 30 costs 20.
						totalBet += chip * 2;
					} else
						maxLimitReached = maxLimitReachedTemp;

				}
				Debug.Log ("chipsRequired: " + chipsRequired + ", balance: " + balance);
				if (chipsRequired > balance) {
					UpdateStatusMsg (Constants_SELNENOR.NOT_ENOUGH_POINTS);
				}
				if (maxLimitReached) {
					UpdateStatusMsg (Constants_SELNENOR.MAX_LIMIT_REACHED);
				}

				balance -= totalBet;
				inPlay += totalBet;
				UpdateBalance (balance);
				UpdateInPlayChips (inPlay);

			} catch (System.Exception e) {
				onError (e);
			}
		}
	}

	/// <summary>
	/// Refunds every current stake, then places the saved stakes from previousBetDict.
	/// </summary>
	public void SendRebetRequest (System.Action<System.Exception> onError)
	{
		if (gameState == GameUtil.GameState.COUNTDOWN) { // allowed
			try {
				ValidateRebet ();

				int totalRefund = 0;
				int totalBet = 0;
				List<string> prevBetSeatList = new List<string> ();
				foreach (var bet in seatBetDict) {
					totalRefund += bet.Value;
					prevBetSeatList.Add (bet.Key);
				}
				foreach (string seat in prevBetSeatList) {
					seatBetDict [seat] = 0;
					UpdateChipsOnSeat (seat, 0);
				}
				// The refund happens before the replay, which is the order ValidateRebet assumes
				// when it checks previousTotal against balance plus currentTotal.
				balance += totalRefund;
				inPlay -= totalRefund;

				seatBetDict.Clear ();

				foreach (var _prevChip in previousBetDict) {
					int chip = _prevChip.Value;
					string seat = _prevChip.Key;
					UpdateChipsOnSeat (seat, chip);
					seatBetDict [seat] = chip;
					totalBet += chip;
				}

				balance -= totalBet;
				inPlay += totalBet;

				UpdateBalance (balance);
				UpdateInPlayChips (inPlay);
				// Repeat can be used once per round; UpdateResetResponse or SendClearRequest turns
				// it back on.
				EnableGameButtons (GameUtil.ButtonType.REPEAT, false);
			} catch (System.Exception e) {
				onError (e);
			}
		}
	}

	/// <summary>
	/// Checks the new amount against balance, then checks the seat's resulting total against its
	/// limit. Throws NotEnoughCoinsException or MaxLimitReachedException.
	/// </summary>
	private void ValidateSingleBet (int bet, string seat)
	{
		int chipsRequired = bet;

		if (chipsRequired > balance) {
			throw new GameUtil.NotEnoughCoinsException ();
		}

		if (seatBetDict.ContainsKey (seat)) {
			chipsRequired += seatBetDict [seat];
		}

		// "A3" trims to "3" (single limit) and "47" stays two characters (double limit). Names of
		// any other length skip the limit check.
		switch (seat.TrimStart ('A', 'B').Length) {
			case 1:
				if (chipsRequired > singleBetLimit) {
					throw new GameUtil.MaxLimitReachedException ();
				}
				break;
			case 2:
				if (chipsRequired > doubleBetLimit) {
					throw new GameUtil.MaxLimitReachedException ();
				}
				break;
		}
	}
	/// <summary>
	/// Throws only when not even one chip fits into balance plus the section's existing stakes. All
	/// picks cost the same, so which seats are chosen does not change the outcome.
	/// </summary>
	public void ValidateRandBet (int section, int randBetChip)
	{
		List<string> seatList = null;
		List<string> pickedSeats = new List<string> ();
		if (section == 2) {
			seatList = new List<string> (section2Slots);
		}

		int prevRandBets = 0;
		foreach (string s in seatList) {
			if (seatBetDict.ContainsKey (s)) {
				prevRandBets += seatBetDict [s];
			}
		}

		for (int t = 0; t < randBetChip; t++) {
			int rand = UnityEngine.Random.Range (0, seatList.Count);
			string seat = seatList [rand];

			pickedSeats.Add (seat);
			seatList.Remove (seat);
		}

		int chipsRequired = 0;
		int affordableSeats = 0;
		foreach (string s in pickedSeats) {
			chipsRequired += betChipsController.curSelectedChip;
			if (chipsRequired <= balance + prevRandBets) {
				affordableSeats++;
			}
		}

		// A count of zero seats also throws, because affordableSeats stays 0.
		if (affordableSeats <= 0)
			throw new GameUtil.NotEnoughCoinsException ();
	}

	/// <summary>
	/// Checks that ten chips fit into balance, then checks each of the ten seats against its limit
	/// with one chip added.
	/// </summary>
	public void ValidateMultiBet (bool row, string seatName)
	{
		int chipsRequired = betChipsController.curSelectedChip * 10;
		string seat = null;
		if (chipsRequired > balance) {
			throw new GameUtil.NotEnoughCoinsException ();
		}

		for (int i = 0; i < 10; i++) {
			int _currentBet = betChipsController.curSelectedChip;
			seat = null;
			if (row) {
				seat = (i + (System.Convert.ToInt32 (seatName) * 10)).ToString ("D2");
			} else {
				seat = ((i * 10) + System.Convert.ToInt32 (seatName)).ToString ("D2");
			}

			try {
				ValidateSingleBet (_currentBet, seat);
			} catch (System.Exception e) {
				Debug.Log (e.ToString ());
				throw e;
			}
		}
	}

	/// <summary>
	/// Throws only when the first stake in enumeration order already exceeds balance, or when there
	/// are no stakes.
	/// </summary>
	public void ValidateDoubleBet ()
	{
		int chipsRequired = 0;
		List<string> tempDoubleSeats = new List<string> ();
		foreach (var bet in seatBetDict) {
			chipsRequired += bet.Value;
			if (chipsRequired <= balance) {
				tempDoubleSeats.Add (bet.Key);
			}
		}
		if (tempDoubleSeats.Count <= 0)
			throw new GameUtil.NotEnoughCoinsException ();
	}

	/// <summary>
	/// Uses the same rule as ValidateDoubleBet, so there must be at least one stake and the first
	/// one must fit into balance.
	/// </summary>
	public void ValidateTripleBet ()
	{
		int chipsRequired = 0;
		List<string> tempTripleSeats = new List<string> ();
		foreach (var bet in seatBetDict) {
			chipsRequired += bet.Value;
			if (chipsRequired <= balance) {
				tempTripleSeats.Add (bet.Key);
			}
		}
		if (tempTripleSeats.Count <= 0)
			throw new GameUtil.NotEnoughCoinsException ();
	}

	/// <summary>
	/// Example: balance 50 and current stakes 30 allow a previous total of up to 80, so 70 passes
	/// and 90 throws.
	/// </summary>
	public void ValidateRebet ()
	{
		int currentTotal = 0;

		foreach (var prevBetting in seatBetDict) {
			currentTotal += prevBetting.Value;
		}
		int previousTotal = 0;
		foreach (var prevBetting in previousBetDict) {
			previousTotal += prevBetting.Value;
		}
		// The previous round's total is checked against balance plus the current stakes, which
		// are refunded first.
		if (previousTotal > balance + currentTotal) {
			throw new GameUtil.NotEnoughCoinsException ();
		}

	}

	/// <summary>
	/// Outside COUNTDOWN this does nothing. Inside it, every stake goes back to balance, the seats
	/// are cleared, and repeat is enabled when a previous round was saved.
	/// </summary>
	public void SendClearRequest ()
	{
		if (gameState == GameUtil.GameState.COUNTDOWN) { // allowd
			balance += inPlay;
			inPlay = 0;
			UpdateInPlayChips (inPlay);
			UpdateBalance (balance);
			seatBetDict.Clear ();
			//clear seat highlights
			foreach (Button_SELNENOR button in betButtons) {
				button.Clear ();
			}
			EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
			EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
			// according to the repeat logic
			EnableGameButtons (GameUtil.ButtonType.REPEAT,
				(previousBetDict.Count > 0) ? true : false);
		}
	}

	/// <summary>
	/// Refunds lastBet and lowers that seat's stake by the same amount. Example: the seat holds 30
	/// and lastBet is 10, so 20 remains. With lastBet 0, only the labels are refreshed.
	/// </summary>
	public void SendClearSingleBetRequest (int lastBet, string seat)
	{
		balance = balance + lastBet;
		inPlay = inPlay - lastBet;
		UpdateBalance (balance);
		UpdateInPlayChips (inPlay);

		if (lastBet > 0) {
			int netChips = seatBetDict[seat];
			netChips = netChips - lastBet;
			seatBetDict[seat] = netChips;
			OnUndo (seat, netChips);

		}

	}

	/// <summary>
	/// Finds the seat button by name and lets it show the reduced stake.
	/// </summary>
	private void OnUndo (string seat, int netChips)
	{
		if (GameObject.Find (seat).GetComponent<Button_SELNENOR>()) {
			GameObject.Find(seat).GetComponent<Button_SELNENOR>().OnUndo(netChips);
		}
	}

	/// <summary>
	/// Lowers each listed seat by its amount and refunds the total. Every seat in betArray must
	/// already be in seatBetDict, because it is read by index.
	/// </summary>
	public void SendUndoGroupBetRequest (Dictionary<string, int> betArray)
	{
		int totalRefund = 0;

		if (betArray != null && betArray.Count > 0) {
			foreach (var bet in betArray) {
				int chip = bet.Value;
				string seat = bet.Key;
				totalRefund += chip;
				int netChips = seatBetDict[seat];

				netChips = netChips - chip;
				seatBetDict[seat] = netChips;
				OnUndo (seat, netChips);
			}

		}
		balance += totalRefund;
		inPlay -= totalRefund;

		UpdateBalance (balance);
		UpdateInPlayChips (inPlay);

		// Clear and double are disabled when no entries remain.
		if (seatBetDict.Count <= 0) {
			EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
			EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
		}

	}

	#endregion

	#region SpinHistory

	// Update log data -> response
	private void UpdateSpinHistory (List<GameUtil.SpinHistory> spinHistory)
	{
		// Rebuilds the history keyed 0, 1, 2… in list order. Unlike the init response, it does not
		// move the wheel; SHOWING_RESULT displays it later.
		spinHistoryDict.Clear ();

		int i = 0;
		foreach (GameUtil.SpinHistory spin in spinHistory) {
			spinHistoryDict.Add (i, spin);
			i++;
		}
	}
	#endregion

	#region // player connection stuff

	public void StopGame ()
	{
		// Set directly without ChangeState, so no UI changes run. Every bet request is refused
		// after this, and StartCountdown's loop ends at its next check.
		gameState = GameUtil.GameState.STOP_COUNTDOWN;
	}

	#endregion

	#region Data Updation

	// Clear game
	public void ClearGame ()
	{
		// set the game state flag
		gameState = GameUtil.GameState.INITIATED;

		// gameState is set above without ChangeState, so listeners and labels keep their current
		// setup.
		ClearSpinHistory ();
		// clear previous state stuff
		seatBetDict.Clear ();
		ResetBetButtons ();
		betChipsController.ResetChips ();
		betChipsController.SelectChip (0);
	}

	public void ClearSpinHistory ()
	{
		scoreCard.Reset ();
		spinHistoryDict.Clear ();
	}

	#endregion

	/// <summary>
	/// Clears every seat button. Clear and double are disabled only when the seats in betButtons
	/// hold no stakes in seatBetDict; info is always enabled.
	/// </summary>
	public void ResetBetButtons ()
	{
		int tempseatbetbal = 0;
		foreach (Button_SELNENOR button in betButtons) {
			button.Clear ();
			if (seatBetDict.ContainsKey (button.seat)) {
				tempseatbetbal += seatBetDict [button.seat];
			}
		}
		if (tempseatbetbal <= 0) {
			EnableGameButtons (GameUtil.ButtonType.CLEAR, false);
			EnableGameButtons (GameUtil.ButtonType.DOUBLE, false);
		}
		EnableGameButtons (GameUtil.ButtonType.INFO, true);
	}
	/// <summary>
	/// Static, so every instance of this class shares it; it is emptied in INITIATED and walked by
	/// ResetBetButtons and SendClearRequest.
	/// </summary>
	internal static List<Button_SELNENOR> betButtons = new List<Button_SELNENOR>();

}
