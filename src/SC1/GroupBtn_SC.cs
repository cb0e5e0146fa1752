using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
    /// <summary>
    /// Row or column group button. One click bets the selected chip on every connected seat, and
    /// right click undoes the last group chip.
    /// </summary>
    public class GroupBtn_SC : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public bool isButtonGroup;                                    //Is the button is group button 
        [Header("Buttons")]
        public string[] ConnectButtons;

        public enum GroupBetType
        {
           AH,
           AS,
           AD,
           AC,
           AJ,
           AQ,
           AK,
           AA

        };

        public GroupBetType _groupBetTypes;
        private int lastBet;
        public string seat;
        /// <summary>
        /// Chooses which character of a seat name indexes childBetValue when a seat undo is applied
        /// to this group.
        /// </summary>
        public bool row;        //true.- row bet false.- Column bet
        public int tab;          // tab represents the position of the group
        public bool isGroupbet;
        /// <summary>
        /// Sized to the number of connected buttons in Start. Each slot counts the group clicks
        /// still standing for one connected seat.
        /// </summary>
        public int []childBetValue;
        public int GroupbetCount;
        int[] betValues;
        public int temp;
        public int totalWinAmt;
        /// <summary>
        /// One entry per group click, holding the chip value sent. Undo removes the entry at the
        /// end.
        /// </summary>
        public List<int> chipValueHistory = new List<int>(); // group chip value history

        private GameSC gameS
        {
            get { return GetComponentInParent<GameSC>(); }
        }                               //To access GameSC here
        public int ChipValue { get; set; }                  //To maintain total bet
      
        public GameObject valueChipG { get; set; }                          //To enable/disable single chip bet image
        public LinkedList<int> betHistory { get; set; }                     //List fo  bet history

        /// <summary>
        /// betHistory and childBetValue are created here, so Clear, OnUndo and ValueUpdates fail if
        /// they run before Start.
        /// </summary>
        private void Start()
        {
            childBetValue = new int[ConnectButtons.Length];
            GroupbetCount = 0;
            chipValueHistory.Clear();
            seat = name;
            betHistory = new LinkedList<int>();
            GameSC.grpBetButtons.Add(this);
        }
        // Works to highlight betting border of button on mouse hover 
       
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (isButtonGroup)
            {
                GetComponent<Image>().enabled = true;
            }
        }
       // Works to highlight betting border of button on mouse leave 
        public void OnPointerExit(PointerEventData eventData)
        {
            if (isButtonGroup)
            {
                GetComponent<Image>().enabled = false;
            }
        }

        // on button press or undo press 
        public void OnPointerClick(PointerEventData eventData)
        {
            if(eventData.button == PointerEventData.InputButton.Right)
            {
                Undo();
            }
            else if(eventData.button == PointerEventData.InputButton.Left)
            {
                ClickBtn();
            }
        }

        // on button press method 
        // send the bet to socket server
        private void ClickBtn()
        {
            //  Sent Bet request to the server 
            gameS.PlayMusic(GameUtil.Music.BUTTON);
            gameS.SendBetArrayRequest(2, row, tab, name, OnError);
        }

        // on error response send from server
        private void OnError(Exception e)
        {
            string strToDisplay = "";
            if (e is GameUtil.NotEnoughCoinsException)
            {
                strToDisplay = Constants_SC.NOT_ENOUGH_POINTS;
            }
            else if (e is GameUtil.MaxLimitReachedException)
            {
                strToDisplay = Constants_SC.MAX_LIMIT_REACHED;
            }
            // Any other exception type sends an empty string, which clears the status message.
            gameS.UpdateStatusMsg(strToDisplay);
        }

        // Undo updates on bet value of group button of player 
        private void Undo()
        {
            gameS.PlayMusic(GameUtil.Music.UNDO);
            
            // Maps each connected seat to the amount to remove. The server receives it as one
            // request.
            Dictionary<string, int> undoBets = new Dictionary<string, int>();
          
            if(GroupbetCount > 0)
            {
                GroupbetCount--;
               
            }
            
            // Every child counter is lowered, including seats without a bet. Counters already at 0
            // stay at 0.
            for (int i = 0; i < childBetValue.Length; i++)
            {
                if (childBetValue[i] > 0)
                {
                    childBetValue[i]--;
                }
            }

            if (chipValueHistory.Count > 0)  // if any chips are in bet 
            {
                foreach (string buttonName in ConnectButtons) // connected buttons name 
                {
                    if (gameS.seatBetDict.ContainsKey(buttonName)) // if bet has been send on this button 
                    {
                        if (GameObject.Find(buttonName).GetComponent<Button_SC>()) // get that button 
                        {
                            GameObject.Find(buttonName).GetComponent<Button_SC>().groupBetCount--;  // Deacrese group Count
                            List<string> parents = GameObject.Find(buttonName).GetComponent<Button_SC>().parentName;
                            int last = parents.LastIndexOf(name);
                            if (last >= 0)
                            {
                                parents.RemoveAt(last);  // and this group's last click with it
                            }
                            UpdateTotalAmount();  // update total amount on button 
                        }
                        // Every seat that has a bet gets the same last group chip, because a group
                        // click placed that chip on each one.
                        int undoValue = chipValueHistory[chipValueHistory.Count - 1]; // get last chip value 
                        
                        undoBets.Add(buttonName, undoValue); // add that chip value to dictionary to be sent on sever canceling bet
                    }

                }
                chipValueHistory.RemoveAt(chipValueHistory.Count - 1);   // remove last chip bet history

            }
            else
            {
                // if no chip value was recorded for group button 
                // below code will removes the bet amount 
                foreach (string buttonName in ConnectButtons)
                {
                    if (gameS.seatBetDict.ContainsKey(buttonName))
                    {
                        Button_SC seatButton = null;
                        if (GameObject.Find(buttonName).GetComponent<Button_SC>())
                        {
                            seatButton = GameObject.Find(buttonName).GetComponent<Button_SC>();
                            seatButton.groupBetCount--;
                            UpdateTotalAmount();
                        }
                        // Assumes the object found by name has a Button_SC. Otherwise seatButton is
                        // null and this line throws.
                        int undoValue = seatButton.betHistory.LastOrDefault();
                        undoBets.Add(buttonName, undoValue);
                    }

                }
            }
            isGroupbet = false;  // check if group bet,   now single undo bet 
            //Send the request for undo the bet to the server
            gameS.SendUndoGroupBetRequest(undoBets);
        }


        // Clear the group button bet 
        // clear bet value and other required parameter
        public void Clear()
        {
            GroupbetCount = 0;
            clearV();
            gameS.groupBetDict.Remove(name);
            valueChipG.GetComponent<Image>().enabled = false;
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = "";
            valueChipG.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            transform.GetChild(3).GetComponent<Image>().enabled = false;
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "";
            // These offsets match the ones UpdateTotalAmount uses when the group has no winning
            // total.
            transform.GetChild(3).GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5, -5);
            transform.GetChild(3).GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5, 5);
            ChipValue = 0;
            betHistory.Clear();
            lastBet = 0;

            // Clear button , x2 , repeat trigger from here when no bets are left

            if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count <= 0)
            {
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
                if (gameS.previousBetDict.Count > 0 || gameS.previousGroupBet.Count > 0)
                {
                    gameS.EnableGameButtons(GameUtil.ButtonType.REPEAT, true);
                }
                else
                {
                    gameS.EnableGameButtons(GameUtil.ButtonType.REPEAT, false);
                }
            }


        }

        // Undo trigger from parent on chips 
       
        public void OnUndo(int chip)
        {
            int removeChip = betHistory.LastOrDefault();
            betHistory.RemoveLast();
            lastBet -= removeChip;
            
           
            // Update Values for previous value on button
            ValueUpdates(chip, true);
            
            // if chips left any chips on button 
            if (betHistory.Count <= 0)
            {
                // Clear already removes this name from groupBetDict, so the following Remove has
                // nothing left to do.
                Clear();
                gameS.groupBetDict.Remove((gameObject).name);
            }

        }

        //Called from server to update value on every button click
        public void ValueUpdates(int chip, bool undo = false)
        {
            
            ChipValue = chip;
            if (chip > 0)
            {
                valueChipG.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(10, -10);
                valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-10, 10);

                BetButtonChipUpdate();
                if (!undo)
                {
                    // Stores the change from the last confirmed total, so undo can step back one
                    // click at a time.
                    int remainValue = chip - lastBet;
                    betHistory.AddLast(remainValue);
                    lastBet = chip;
                }
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);

            }
            else
            {
                Clear();
            }

        }
        // clear value of group button 
        public void clearV()
        {
            for(int i=0;i< childBetValue.Length;i++)
            {
                childBetValue[i] = 0;
            }
            chipValueHistory.Clear();

        }
        // updated the icon of button for value higher than any betchip 
        private void BetButtonChipUpdate()
        {
            int gchip =  ChipValue;
            for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
            {
                if ((gchip >= gameS.betChipsController.betChips[i].chipValue))
                {
                    valueChipG.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                }
            }
        }

        // Update the chip text layout and icon depending on the total winning amount of the group
        public void UpdateTotalAmount()
        {
			if (GetTotalWinAmt() <= 0)
			{
                valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5, -5);
                valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5, 5);
            }
            else{
                valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(10, -10);
                valueChipG.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-10, 10);
            }
          BetButtonChipUpdate();
        }

        // calculate total winning amount of group button 
        public int GetTotalWinAmt()
        {
            
            totalWinAmt = 0;
            betValues = childBetValue;
            if(betValues.Length!=0)
            {
                temp = betValues[0];
                foreach (int i in betValues)
                {
                    if (i < temp)
                    {
                        temp = i;
                    }
                }

                
            }
 
            if (hasAllConnectbuttons()) // if group button cotaines all  required button 
            {
                if (GroupbetCount > 0)
                {
                foreach (int i in chipValueHistory)
                {
                    totalWinAmt += i;
                }
                 
                }
                else
                {
                    
                    totalWinAmt = 0; 
                }
            }
            else
            {
                totalWinAmt = 0;
            }
            
            return totalWinAmt;
        }

        // Return bool , if group button cotains all 4 buttons required 
        private bool hasAllConnectbuttons()
        {
            bool result = false;
            if (row)
            {
                gameS.seatBetDict.TryGetValue(ConnectButtons[0], out int b1val);
                gameS.seatBetDict.TryGetValue(ConnectButtons[1], out int b2val);
                gameS.seatBetDict.TryGetValue(ConnectButtons[2], out int b3val);
                gameS.seatBetDict.TryGetValue(ConnectButtons[3], out int b4val);
                if (gameS.seatBetDict.ContainsKey(ConnectButtons[0]) && gameS.seatBetDict.ContainsKey(ConnectButtons[1]) && gameS.seatBetDict.ContainsKey(ConnectButtons[2]) && gameS.seatBetDict.ContainsKey(ConnectButtons[3]))
                {
                    // if a connected button value is not greater than 0 then false
                    if ((b1val > 0 && b2val > 0 && b3val > 0 && b4val > 0))
                    {
                        result = true;
                    }
                    else
                    {
                        
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                gameS.seatBetDict.TryGetValue(ConnectButtons[0], out int b1val);
                gameS.seatBetDict.TryGetValue(ConnectButtons[1], out int b2val);
                gameS.seatBetDict.TryGetValue(ConnectButtons[2], out int b3val);
                gameS.seatBetDict.TryGetValue(ConnectButtons[3], out int b4val);
                if (gameS.seatBetDict.ContainsKey(ConnectButtons[0]) && gameS.seatBetDict.ContainsKey(ConnectButtons[1]) && gameS.seatBetDict.ContainsKey(ConnectButtons[2]) && gameS.seatBetDict.ContainsKey(ConnectButtons[3]))
                {
                    if ((b1val > 0 && b2val > 0 && b3val > 0 && b4val > 0))
                    {
                        result = true;
                    }
                    else
                    {
                        
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }

            }
            return result;


        }

		public void ClearPlay(bool enable)
        {
            if (valueChipG.transform.GetChild(0).GetComponent<Text>().text == "Play")
            {
                if (enable)
                {
                    valueChipG.transform.GetChild(0).GetComponent<Text>().text = "";
                }
            }
        }
        private void OnDestroy()
        {
            if (betHistory != null)
            {
                betHistory.Clear();
            }
            GameSC.grpBetButtons.Remove(this);
        }
    }

}
