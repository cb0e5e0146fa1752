/*
 * Turns one number cell into a clickable bet spot with its own chip image (chipV) and undo
 * history; the seat is named after the GameObject. Start builds the chip from GameR's prefab and
 * moves it to a container picked by seat number. Hovering shows a highlight. A left click either
 * opens the sibling InputField for a typed amount or asks GameR to bet on the seat, and a right
 * click sends GameR a clear request for the latest increment. Accepted totals come back through
 * valueUpdates, which records the increment and redraws the chip, while Undo, OnUndo and Clear
 * unwind that state. GameR.seatBetDict is the shared record of which seats hold bets.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Linq;

namespace RT1
{
	public class BetButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		public bool red;
		/// <summary>
		/// Copied from the GameObject name in Start, so button names must match the seat keys used
		/// by the switch below and by seatBetDict.
		/// </summary>
		[HideInInspector]
		public string seat;

		Aptitude.GameController gameController;
		/// <summary>
		/// Looked up with GetComponentInParent on every access, so the button must stay under a
		/// GameR, and each use repeats the search.
		/// </summary>
		private GameR gameS
		{
			get
			{
				return GetComponentInParent<GameR>();
			}
		}

		/// <summary>
		/// The total last recorded by valueUpdates; the next increment pushed to betHistory is
		/// measured from it.
		/// </summary>
		int lastBet;
		/// <summary>
		/// Holds each increment, not running totals: amounts of 10 and then 25 store 10 and 15, so
		/// the entries add up to the current seat total.
		/// </summary>
		public LinkedList<int> betHistory = new LinkedList<int>();

		/// <summary>
		/// The seat total last shown; DisableInputField shows the chip only when this is above
		/// zero.
		/// </summary>
		public int ChipValue { get; set; }
		public GameObject chipV;
		InputField inputField;


		private void OnEnable()
		{
			// The amount field is expected at child index 1 of the parent and is fetched again on
			// every enable.
			inputField = transform.parent.GetChild(1).GetComponent<InputField>();
			// Removing listeners first stops repeated enables from stacking duplicate
			// SendBetRequest handlers. In non-keyboard mode the field gets no listener at all.
			inputField.onValueChanged.RemoveAllListeners();

			if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.KEYBOARD)
			{
				inputField.onValueChanged.AddListener(delegate (string data)
				{
					SendBetRequest(data);
				});
			}
		}
		void Start()
		{
			gameController = Aptitude.GameController.Instance;

			transform.GetChild(0).SetParent(transform);	
			// Zero offsets put the first child's edges exactly on its anchors.
			transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
			transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0,0);

			seat = name;

			// The chip starts as a hidden child of this button at scale 1 and local position 0,
			// then is moved to its container below.
			chipV = Instantiate(gameS.betChipPrefab);
			chipV.transform.GetComponent<BetChip>().seatNo = seat;
			chipV.transform.GetComponent<BetChip>().seat = true;

			chipV.transform.SetParent(transform);
			chipV.transform.SetAsLastSibling();		
			chipV.transform.localScale = new Vector3(1, 1, 1);
			chipV.transform.localPosition = new Vector3(0,0,0);
			chipV.gameObject.SetActive(false);

			Transform parent;
			// Seats 0 and 37 go to buttonContainer. Seats 1–12, 13–24 and 25–36 go under the child
			// of the left, mid and right container whose name has a leading space; for example,
			// seat 7 looks for " (7)". Any other seat name leaves the chip under this button.
			switch (seat)
			{
				case "37":
					chipV.transform.parent = gameS.buttonContainer;
					break;

				case "0":
					chipV.transform.parent = gameS.buttonContainer;
					break;
				case "1":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);
					break;
				case "2":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "3":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "4":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "5":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "6":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "7":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "8":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "9":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "10":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "11":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "12":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;

				case "13":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "14":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "15":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "16":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "17":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "18":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "19":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "20":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "21":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "22":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "23":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "24":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "25":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "26":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "27":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "28":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "29":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "30":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "31":
					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "32":
					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "33":
					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "34":
					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "35":
					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "36":
					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
			}


			// Left clicks reach numberSelection through onClick; OnPointerClick ignores them and
			// acts only on the right button.
			GetComponent<Button>().onClick.AddListener(numberSelection);
			// OnEnable has already run, so inputField is set and the field starts hidden. The
			// parent's Image is the hover highlight and starts off.
			DisableInputField();
			transform.parent.GetComponent<Image>().enabled = false;
		}

		/// <summary>
		/// Rebuilds chipV the same way Start does. Hover, Clear and valueUpdates call it when
		/// chipV's Unity null check fails because the chip was destroyed.
		/// </summary>
		void updateChip()
		{
			chipV = Instantiate(gameS.betChipPrefab);
			chipV.transform.GetComponent<BetChip>().seatNo = seat;
			chipV.transform.GetComponent<BetChip>().seat = true;


			chipV.transform.SetParent(transform);
			chipV.transform.SetAsLastSibling();

			chipV.transform.localScale = new Vector3(1, 1, 1);
			chipV.transform.localPosition = new Vector3(0, 0, 0);
			chipV.gameObject.SetActive(false);


			Transform parent;
			switch (seat)
			{
				case "37":
					chipV.transform.parent = gameS.buttonContainer;
					break;

				case "0":
					chipV.transform.parent = gameS.buttonContainer;
					break;

				case "1":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);
					break;
				case "2":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "3":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "4":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "5":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "6":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "7":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "8":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "9":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "10":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "11":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "12":

					parent = gameS.leftButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;

				case "13":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "14":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "15":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "16":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "17":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "18":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "19":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "20":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "21":
					
					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "22":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "23":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "24":

					parent = gameS.midButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "25":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "26":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "27":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "28":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "29":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "30":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "31":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "32":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "33":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "34":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "35":

					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
				case "36":
					parent = gameS.rightButtonContainer.Find(" (" + seat + ")");
					chipV.transform.SetParent(parent);

					break;
			}
		}

		/// <summary>
		/// Matches the chip's visibility to GameR.seatBetDict: the chip is shown if the seat has an
		/// entry and hidden otherwise. Nothing happens if chipV is gone.
		/// </summary>
		public void CheckForBet()
		{
			if (gameS.seatBetDict.ContainsKey(seat))
			{
				if (chipV)
				{
					chipV.SetActive(true);
				}
			}
			else if (chipV)
			{
				chipV.SetActive(false);
			}
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			transform.parent.GetComponent<Image>().enabled = true;

			// A visible chip shows its undo control. A destroyed chip is rebuilt so the highlight
			// lines below have a chip to use.
			if (chipV)
			{
				if (chipV.activeSelf)
				{
					chipV.GetComponent<BetChip>().ShowUndo();
				}
			}
			else
			{
				updateChip();
			}


			gameS.SplitIndicatorTxtUpdate(ButtonSplits.Single1);
            chipV.GetComponent<BetChip>().chipHighLightTxt.transform.parent.gameObject.SetActive(true);
        }

		public void OnPointerExit(PointerEventData eventData)
		{
			// Reverses OnPointerEnter; chipV must exist here, because nothing rebuilds it on exit.
			transform.parent.GetComponent<Image>().enabled = false;
			gameS.SplitIndicatorTxtUpdate("");
            chipV.GetComponent<BetChip>().chipHighLightTxt.transform.parent.gameObject.SetActive(false);
        }

		public void OnPointerClick(PointerEventData eventData)
		{
			// Acts only on a right click with a non-empty history. It asks GameR to clear the
			// latest increment on this seat (15 for a history of 10 and 15) and plays the undo
			// sound. The local history is not changed here.
			if (eventData.button == PointerEventData.InputButton.Right)
			{
				int lastBet = 0;

				if (betHistory.Count > 0)
				{
					lastBet = betHistory.LastOrDefault();
					gameS.SendClearSingleBetRequest(lastBet, transform.name);
					
					gameS.PlayMusic(GameUtil.Music.UNDO);
				}
			}
		}
		/// <summary>
		/// An empty field clears the seat: through the server if a bet exists, locally otherwise.
		/// Any other text is sent as the seat's new amount; text that is not an int goes to OnError.
		/// </summary>
		void SendBetRequest(string chipData)
		{
			// Typed text is acted on only while the field is shown.
			if (inputField.gameObject.activeSelf)
			{
				if (chipData.Length > 0)
				{
					Debug.Log(chipData);
					int parsedData;
					// A parse failure never reaches GameR. For example, "12a" goes straight to
					// OnError as a FormatException, which trims it to "12" and posts an empty
					// status message.
					if (int.TryParse(chipData, out parsedData))
						gameS.SendBetRequest(this.gameObject.name, parsedData, OnError);
					else
						OnError(new System.FormatException(chipData));
				}
				else
				{
					if (gameS.seatBetDict.ContainsKey(seat))
					{
						// Clearing removes the seat's whole recorded amount, seatBetDict[seat],
						// not a single increment.
						gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
					}
					else
					{
						// With no recorded bet there is nothing to ask GameR for, so only local
						// state is reset.
						Clear();
					}
				}
			}
		}

		/// <summary>
		/// In keyboard mode, a click closes the other seats' fields through GameR, opens and
		/// focuses this field, and hides the chip while typing. Otherwise it asks GameR to bet on
		/// this seat's name, with OnError as the failure callback.
		/// </summary>
		public void numberSelection()
		{
			gameS.PlayMusic(GameUtil.Music.BUTTON);

			if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.KEYBOARD)
			{
				gameS.DisableInputFields();
				inputField.gameObject.SetActive(true);
				inputField.Select();
				chipV.SetActive(false);
			}
			else
			{
				gameS.SendBetRequest(this.gameObject.name, OnError);
			}
		}

		/// <summary>
		/// Shows the chip again if the seat holds an amount, then hides the field. chipV must exist
		/// whenever ChipValue is above zero.
		/// </summary>
		public void DisableInputField()
		{
			if (ChipValue > 0)
			{
				chipV.SetActive(true);
			}

			if (inputField)
			{
				inputField.gameObject.SetActive(false);
			}
		}

		public void OnError(System.Exception e)
		{
			// Drops the last typed character after a rejected amount, so "250" becomes "25"; a
			// single character is left as it is.
			if (inputField != null && inputField.text.Length > 1)
				inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);

			string msg = "";

			// Only these two exception types map to a message; any other leaves msg empty.
			if (e is GameUtil.NotEnoughCoinsException)
			{
				msg = Constants_RT1.NOT_ENOUGH_POINTS;
			}

			else if (e is GameUtil.MaxLimitReachedException)
			{
				msg = Constants_RT1.MAX_LIMIT_REACHED;
			}

			gameS.UpdateStatusMsg(msg);

		}

		/// <summary>
		/// Resets this seat. It empties the field, removes the seatBetDict entry, zeroes ChipValue,
		/// hides and blanks the chip (or rebuilds a destroyed one), and wipes the history and
		/// lastBet.
		/// </summary>
		public void Clear()
		{
			inputField.text = "";

			gameS.seatBetDict.Remove(seat);

			ChipValue = 0;
			if (chipV)
			{
				chipV.SetActive(false);
				chipV.transform.GetChild(0).GetComponent<Text>().text = "";
			
				if (chipV.GetComponent<BetChip>().chipHighLightTxt)
				{
					chipV.GetComponent<BetChip>().chipHighLightTxt.text = "";
				}
			}
			else
			{
				updateChip();
			}

            
			// When neither group bets nor seat bets remain on GameR, DOUBLE, BET and CLEAR are
			// disabled; REPEAT is left as it is.
			if (gameS.groupBetDict.Count <= 0 && gameS.seatBetDict.Count <= 0)
			{
				gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
				gameS.EnablePlayButton(GameUtil.ButtonType.BET, false);
				gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
			}

			betHistory.Clear();
			lastBet = 0;
		}

		/// <summary>
		/// Refunds the whole seat. The history entries sum to the total (10 + 15 = 25), which is
		/// taken off gameS.inPlay and added back to the player balance before Clear, and then both
		/// displays are refreshed.
		/// </summary>
		public void Undo()
		{
			int val = 0;
			foreach (int bet in betHistory)
			{
				val += bet;
			}

			lastBet -= val;


			// With undo set to true, the chip is redrawn with the total without adding a history
			// entry; Clear then hides it.
			valueUpdates(val, true);	
			gameS.inPlay -= val;
			gameController.playerBalance += val;
			Clear();

			gameS.UpdateBalance(gameController.playerBalance);
			gameS.UpdateInPlayChips(gameS.inPlay);
		}

		/// <summary>
		/// Removes the latest increment. With a history of 10 and 15 and lastBet 25, it drops 15
		/// and lastBet becomes 10, then the chip is redrawn with chip as the new total. betHistory
		/// must not be empty, because LinkedList.RemoveLast throws on an empty list.
		/// </summary>
		public void OnUndo(int chip)
		{
			int lastBetChip = betHistory.LastOrDefault();
			betHistory.RemoveLast();
			lastBet -= lastBetChip;
			valueUpdates(chip, true);
			// Once the last increment is gone, the seat is cleared.
			if (betHistory.Count <= 0)
			{
				Clear();
				gameS.seatBetDict.Remove(seat);
			}
		}

		/// <summary>
		/// chip is the seat's new total, and zero or less clears the seat. undo skips the history
		/// entry, and initBet leaves the play buttons unchanged.
		/// </summary>
		public void valueUpdates(int chip, bool undo = false, bool initBet = false)
		{
			if (chip > 0)
			{
				if (!chipV)
				{
					updateChip();
				}
				ChipValue = chip;

				if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.KEYBOARD)
				{
					inputField.text = chip.ToString();
				}

				ChipValue = chip;

				if (!undo)
				{
					// The history stores the difference from the last total: going from 10 to 25
					// adds 15 and sets lastBet to 25.
					int currentBet = chip - lastBet;
					betHistory.AddLast(currentBet);
					lastBet = chip;
				}

				BetButtonChipUpdate();


				if (!initBet)
				{
					gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, true);
					gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, true);
					gameS.EnablePlayButton(GameUtil.ButtonType.BET, true);
					// A fresh bet enables DOUBLE, CLEAR and BET and disables REPEAT.
					gameS.EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
				}

				chipV.SetActive(true);


				// While this seat's field is open for typing, the chip stays hidden behind it.
				if (Aptitude.UIManager.Instance.inputType == Aptitude.InputType.KEYBOARD)
				{
					if (inputField.gameObject.activeInHierarchy)
						chipV.SetActive(false);
				}


				chipV.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
				chipV.GetComponent<BetChip>().chipHighLightTxt.text = chip.ToString();
			

				// The highlight value is enabled only while lastBet is above zero.
				if (lastBet > 0)
				{
					chipV.GetComponent<BetChip>().EnableChipHighlightValue();
				}
			}
			else
			{
				Clear();
			}


		}

		/// <summary>
		/// Checks every chip denomination and keeps the sprite of the last one not above the total.
		/// If selectedChip is in ascending order, that is the largest denomination that fits: chips
		/// 1, 5 and 25 with a total of 30 give sprite 2. A total below all of them keeps the
		/// current sprite.
		/// </summary>
		void BetButtonChipUpdate()
		{
			int chipValue = ChipValue;

			for (int i = 0; i < gameS.selectedChip.Length; i++)
			{
				if (chipValue >= gameS.selectedChip[i].GetComponent<HoverButton>().chips)
				{
					chipV.GetComponent<Image>().sprite = gameS.selectChipsSprites[i];
				}
			}

		}

		/// <summary>
		/// Removes this button from the static GameR.betButtons list so the list keeps no destroyed
		/// button.
		/// </summary>
		void OnDestroy()
		{
			if (betHistory != null)
			{
				betHistory.Clear();
			}

			GameR.betButtons.Remove(this);

		}


	}
}
