using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SC1
{
    /// <summary>
    /// Seat bet button. Left click places a bet with the selected chip, right click undoes the last
    /// chip. Child 1 holds the state sprite, child 2 the input field and child 3 the chip image
    /// with its amount text.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class Button_SC : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private enum ButtonState
        {
            NORMAL,
            BET,
            WIN
        }

        [HideInInspector]
        public string seat;                                                 //Name of seat

        public int betButtonValue;                                         //Chip value of bet button

        /// <summary>
        /// Running total that betHistory deltas are measured against. It must return to 0 whenever
        /// betHistory is emptied.
        /// </summary>
        private int lastBet;                                                //Last bet sent to the server

        private int temp;

        /// <summary>
        /// Looked up with GetComponentInParent on every access, so the button must sit under a
        /// GameSC.
        /// </summary>
        private GameSC gameS => GetComponentInParent<GameSC>();               //To acces GameSC here

        public GameObject valueChipG { get; set; }                          //To enable/disable single chip bet image

        /// <summary>
        /// Counts clicks that went through this seat, both direct clicks and group clicks. Undo
        /// uses it as an index into parentName, so the two must stay in step.
        /// </summary>
        public int groupBetCount;                                           //Count to track button click for group bet 
        /// <summary>
        /// One entry per click. "S" marks a direct seat click, and any other value is the name of
        /// the group button that placed the bet.
        /// </summary>
        public List<string> parentName = new List<string>();                // Parent buttons name click
        public LinkedList<int> betHistory { get; set; }                     //List fo  bet history

        /// <summary>
        /// Resolved through a fixed child path on each access, so reordering the children breaks
        /// it.
        /// </summary>
        private InputField inputField => this.transform.GetChild(2).GetChild(0).GetComponent<InputField>();


        public bool lastbetGroup;                                             //to check last bet group or single
        private void OnEnable()
        {
        }

        /// <summary>
        /// Must run before any click or undo, because betHistory is null until it does and Clear
        /// and OnUndo use it.
        /// </summary>
        public void InitButton()
        {
            seat = name;
            GameSC.betButtons.Add(this);
            betHistory = new LinkedList<int>();

            //Add event listener on button on click event, once however often the game is initialised
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(ButtonClick);

            //Update button state to normal state
            UpdateState(ButtonState.NORMAL); // To NORMAL initial Bet state
        }

        /// <summary>
        /// An empty string means "remove this seat's bet". A nonempty string must parse as an int,
        /// or int.Parse throws a FormatException.
        /// </summary>
        private void SendBetRequest(string chipData)
        {
            // If Chip value is 0 send Clear single bet request
            if (chipData.Length <= 0)
            {
                // With no recorded bet there is nothing for the server to clear, so only the
                // visuals are reset.
                if (gameS.seatBetDict.ContainsKey(seat))
                {
                    int chip = gameS.seatBetDict[seat];
                    gameS.SendClearSingleBetRequest(chip, seat);
                }
                else
                {
                    Clear();
                }
            }
            else
            {
                //If chip value >0 send BetRequest
                int chipValue = int.Parse(chipData);
                gameS.SendBetRequest(seat, chipValue, OnError);
            }

        }

        public void DisableInputField()
        {
            // If any chip is placed on particulare seat
            if (betButtonValue > 0)
            {
                this.transform.GetChild(3).GetComponent<Image>().enabled = true;
                valueChipG.transform.GetChild(0).GetComponent<Text>().enabled = true;
            }
            else // if not show default text on button
            {
                valueChipG.transform.GetChild(0).GetComponent<Text>().enabled = true;
                this.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Play";
            }
            if (inputField) // disable inputfield
            {
                inputField.gameObject.SetActive(false);
            }
        }

        // On error response send from server
        public void OnError(Exception e)
        {
            // Drops the last typed character after a rejected bet. A single character is kept, so
            // the field is never emptied here.
            if (inputField != null && inputField.text.Length > 1)
            {
                inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
            }
            if (e is GameUtil.NotEnoughCoinsException)
            {
                gameS.UpdateStatusMsg(Constants_SC.NOT_ENOUGH_POINTS);
            }
            else if (e is GameUtil.MaxLimitReachedException)
            {
                gameS.UpdateStatusMsg(Constants_SC.MAX_LIMIT_REACHED);
            }
        }

        //Method to update state of button change as per event
        // Noraml/Bet/Win
        private void UpdateState(ButtonState buttonState)
        {
            switch (buttonState)
            {
                case ButtonState.NORMAL:
                    break;
                case ButtonState.BET:
                    break;
                case ButtonState.WIN:
                    break;
            }
        }
        internal void Reset()
        {
            DisableInputField();
        }

        /// <summary>
        /// Only sends the request. The displayed amount changes later, when ValueUpdates runs.
        /// </summary>
        public void ButtonClick()
        {
            gameS.SendBetRequest(seat, OnError);
            gameS.PlayMusic(GameUtil.Music.BUTTON);
            groupBetCount++;          // Increment group bet count to checl how many connected buttons are clicked 
            // Pushed in step with groupBetCount so that an undo pops the matching entry.
            parentName.Add("S");
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if(eventData.button == PointerEventData.InputButton.Right) // if click rightbutton mouse undo button 
            {
                if (betHistory.Count > 0)
                {
                    // groupBetCount is decremented before indexing, so it points at the most
                    // recent entry in parentName.
                    if (parentName.Count > 0 && groupBetCount > 0)
                    {
                        groupBetCount--;
                        if (parentName[groupBetCount] != "S")  // Clear parent win amount if group bet undo 
                        {
                             // GameObject.Find looks the group up by its object name, so group
                             // buttons must be named exactly as stored in parentName.
                             GroupBtn_SC parentGroup = GameObject.Find(parentName[groupBetCount]).GetComponent<GroupBtn_SC>();
                          // A row group is indexed by the first character of the seat name and a
                          // column group by the second. Seat names must start with two digits,
                          // e.g. "21" gives row index 2 and column index 1.
                          if (parentGroup.row)
                            {
                                if(parentGroup.childBetValue[int.Parse(seat.Substring(0, 1))]>0)
                                { 
                                    parentGroup.childBetValue[int.Parse(seat.Substring(0, 1))]--;
                                    if (parentGroup.chipValueHistory.Count > 0)
                                    {
                                        parentGroup.chipValueHistory.RemoveAt(parentGroup.chipValueHistory.Count - 1);
                                    }
                                }                              
                                parentGroup.UpdateTotalAmount();
                            }
                            else
                            {
                                if (parentGroup.childBetValue[int.Parse(seat.Substring(1, 1))] > 0)
                                {
                                    parentGroup.childBetValue[int.Parse(seat.Substring(1, 1))]--;
                                    if (parentGroup.chipValueHistory.Count > 0)
                                    {
                                        parentGroup.chipValueHistory.RemoveAt(parentGroup.chipValueHistory.Count - 1);
                                    }
                                }
                                parentGroup.UpdateTotalAmount();
                            }
                            gameS.UpdateTotalBalanceGroup();
                        }
                        parentName.RemoveAt(groupBetCount);
                    }
                    gameS.PlayMusic(GameUtil.Music.UNDO);
                    // LastOrDefault gives 0 when the history is empty, but the Count check above
                    // rules that out here.
                    gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat); // Remove chip bet for last button click
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }


        /// <summary>
        /// Called once the server confirms an undo. chip is the seat's new total after the last
        /// delta is removed.
        /// </summary>
        public void OnUndo(int chip)  // Update on undo button of bet chips by player on each button 
        {
            int removeChip = betHistory.LastOrDefault();
            // RemoveLast throws on an empty list, so this must only run after a bet has been
            // recorded.
            betHistory.RemoveLast();
            lastBet -= removeChip;
            // Update Values for previous value on button
            ValueUpdates(chip, true);

            // If no chip on button left then clear the button
            if (betHistory.Count <= 0)
            {
                // The seat entry is removed so that group totals and the Clear/Double switching no
                // longer count this seat.
                gameS.seatBetDict.Remove(seat);
                Clear();
            }

        }

        // Update chip value on button after undo 
        public void ValueUpdates(int chip, bool undo = false)
        {
            betButtonValue = chip;
            if (chip > 0)  // if chip greter than O then update value
            {
                inputField.text = chip.ToString();
                valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
                valueChipG.GetComponent<Image>().enabled = true;
                transform.GetChild(3).GetComponent<Image>().enabled = true;
                transform.GetChild(3).GetChild(0).GetComponent<Text>().text = chip.ToString();
                BetButtonChipUpdate();
                transform.GetChild(1).GetComponent<Image>().sprite = gameS.betSprite;
                transform.GetChild(1).GetComponent<BtnSpriteChange_SC>().currentSprite = gameS.betSprite;
                if (!undo)
                {
                    int remainValue = chip - lastBet;
                    betHistory.AddLast(remainValue);
                    lastBet = chip;
                }
                BetButtonChipUpdate();
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
                UpdateState(ButtonState.BET);
            }
            else // If chip value is o then clear the button
            {
                Clear();
                UpdateState(ButtonState.NORMAL);
            }
            gameS.UpdateTotalBalanceGroup();
        }

        // Clear the button and reset the game 
        internal void Clear()
        {
            betButtonValue = 0;
            groupBetCount = 0;
            parentName.Clear();
            lastbetGroup = false;
            gameS.seatBetDict.Remove(seat);

            transform.GetChild(3).GetComponent<Image>().enabled = false;
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "Play";
            transform.GetChild(1).GetComponent<Image>().sprite = gameS.normalSprite;
            transform.GetChild(1).GetComponent<BtnSpriteChange_SC>().currentSprite = gameS.normalSprite;
            transform.GetChild(1).GetComponent<BtnSpriteChange_SC>().glowPink = false;
            betHistory.Clear();
            lastBet = 0;
            gameS.UpdateTotalBalanceGroup();

            //Update state of button to normal state
            UpdateState(ButtonState.NORMAL);

            // Clear and Double turn off, and Even and Odd turn on, only when no seat or group bet
            // is left anywhere on the table.
            if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count<=0)  // Clear button,x2 trigger from here on single seat clear
            {
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.EVEN, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.ODD, true);
            }

            if (gameS.previousBetDict.Count > 0 || gameS.previousGroupBet.Count > 0)
            {
                gameS.EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
            }
            else
            {
                gameS.EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
            }
           
        }
        // update bet button character if button chip is higher than betchip
        // character will be updated  acording to betchip greater or equal
        private void BetButtonChipUpdate()
        {
            int bchip = betButtonValue;
            for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
            {
                if ((bchip >= gameS.betChipsController.betChips[i].chipValue))
                {
                    valueChipG.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                    this.transform.GetChild(3).GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                }
            }
            
        }
        private void OnDestroy()
        {
            if (betHistory != null)
            {
                betHistory.Clear();
            }
            GameSC.betButtons.Remove(this);
        }

        /// <summary>
        /// Only empties the default "Play" label. An amount already shown is left alone.
        /// </summary>
        public void ClearPlay(bool enable)  
        {
            if (gameObject.transform.GetChild(3).GetChild(0).GetComponent<Text>().text == "Play")
            {
                if (enable)
                {
                    transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "";
                }
            }
        }
    }
}
