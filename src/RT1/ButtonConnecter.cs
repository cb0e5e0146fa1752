/*
 * Drives one group bet spot on the roulette table, such as a split, street, corner, dozen or
 * colour. On Start it builds a chip marker from GameR's prefab and parks it under buttonContainer
 * at this spot's position. Hovering lights the Images of the parents of the buttons named in
 * ConnectButtons and sets the split indicator text from how many there are. A left click sends a
 * group bet request through GameR and a right click asks to clear the last chip. valueUpdates
 * receives the spot's running total and records each step in betHistory; OnUndo, Undo and clear
 * reverse those steps, and clear turns off the play buttons once no group or seat bets remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Aptitude;
using System.Linq;

namespace RT1
{
    public class ButtonConnecter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// Looks up GameR in the parents on every access, so it only resolves while this object
        /// sits under a GameR.
        /// </summary>
        private GameR gameS { get { return GetComponentInParent<GameR>(); } }

        public bool isButtonGroup;
        public enum GroupBetType
        {
            Connecter, R1, R2, R3, C1, C2, C3, FH, SH, EVEN, ODD, RED, BLACK, BetButton
        };

        [Header("Buttons")]
        public string[] ConnectButtons;

        [Space]

        private GameController gameController;

        public GameObject chipV;

        public GroupBetType _groupBetTypes;

        /// <summary>
        /// Holds per-click increments, not totals; their sum is the spot's current total.
        /// </summary>
        public LinkedList<int> betHistory { get; set; }

        /// <summary>
        /// The previous total passed to valueUpdates, used to turn a new total into an increment.
        /// </summary>
        int lastBet;

        public int ChipValue { get; set; }

        public string seat;

        // Start is called before the first frame update
        void Start()
        {
            seat = name;
            gameController = GameController.Instance;

            betHistory = new LinkedList<int>();

            chipV = Instantiate(gameS.betChipPrefab);

            chipV.name = name + "CV";
            // Parenting here first makes local position zero put the chip at this button's centre;
            // SetParent below keeps world position, so the chip stays there while moving under
            // buttonContainer.
            chipV.transform.SetParent(transform);
            chipV.transform.SetAsLastSibling();
            chipV.transform.localScale = new Vector3(1, 1, 1);
            chipV.transform.localPosition = new Vector3(0, 0, 0);
            chipV.SetActive(false);
            // seat false makes BetChip.Undo call back into the ButtonConnecter found by seatNo,
            // which is this object's name.
            chipV.transform.GetComponent<BetChip>().seat = false;
            chipV.transform.GetComponent<BetChip>().seatNo = seat;
            chipV.transform.SetParent(gameS.buttonContainer.transform);

            if (isButtonGroup)
            {
                GetComponent<Image>().enabled = false;
            }
            else
            {
                GetComponent<Image>().color = new Color(255, 255, 255, 0);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // A destroyed marker tests false, so it is rebuilt instead of being used.
            if (chipV)
            {
                if (chipV.activeSelf)
                {
                    chipV.GetComponent<BetChip>().ShowUndo();
                }
            }
            else
            {
                updateChipV();
            }

            if (UIManager.Instance == null)
            {
                return;
            }

            for (int i = 0; i < ConnectButtons.Length; i++)
            {
                // Each entry must name an existing object whose parent has an Image; otherwise
                // Find returns null and this throws.
                GameObject.Find(ConnectButtons[i]).transform.parent.GetComponent<Image>().enabled = true;
            }

            // The number of covered buttons selects the label: 2 split, 3 street, 4 corner, 5 top
            // line, 6 line, 12 and 18 their group labels. Counts from 7 to 11 and any other count
            // leave the indicator as it was.
            switch (ConnectButtons.Length)
            {
                case 2:
                    gameS.SplitIndicatorTxtUpdate(ButtonSplits.Split2);
                    break;
                case 3:
                    gameS.SplitIndicatorTxtUpdate(ButtonSplits.Street3);
                    break;
                case 4:
                    gameS.SplitIndicatorTxtUpdate(ButtonSplits.Corner4);
                    break;
                case 5:
                    gameS.SplitIndicatorTxtUpdate(ButtonSplits.TopLine5);
                    break;
                case 6:
                    gameS.SplitIndicatorTxtUpdate(ButtonSplits.Line6);
                    break;
                case 7:
                    break;
                case 8:
                    break;
                case 9:
                    break;
                case 10:
                    break;
                case 11:
                    break;
                case 12:
                    gameS.SplitIndicatorTxtUpdate(ButtonSplits.Split12);
                    break;
                case 18:
                    gameS.SplitIndicatorTxtUpdate(ButtonSplits.Split18);
                    break;
            }

            if (isButtonGroup)
            {
                GetComponent<Image>().enabled = true;
            }

            chipV.GetComponent<BetChip>().chipHighLightTxt.transform.parent.gameObject.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (UIManager.Instance == null)
            {
                return;
            }

            // An empty string clears the indicator set on hover.
            gameS.SplitIndicatorTxtUpdate("");

            for (int i = 0; i < ConnectButtons.Length; i++)
            {
                GameObject.Find(ConnectButtons[i]).transform.parent.GetComponent<Image>().enabled = false;
            }

            if (isButtonGroup)
            {
                GetComponent<Image>().enabled = false;
            }

            chipV.GetComponent<BetChip>().chipHighLightTxt.transform.parent.gameObject.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                int lastchips = 0;

                if (betHistory.Count > 0)
                {
                    // Takes the last increment recorded; it is sent with this spot's name and a
                    // true flag.
                    lastchips = new LinkedList<int>(betHistory).LastOrDefault();
                    gameS.SendClearSingleBetRequest(lastchips, this.name, true);
                    gameS.PlayMusic(GameUtil.Music.UNDO);
                }
            }
            else if (eventData.button == PointerEventData.InputButton.Left)
            {
                ClickBtn();
            }
        }

        void updateChipV()
        {
            chipV = Instantiate(gameS.betChipPrefab);
            chipV.name = name + "CV";
            chipV.transform.parent = transform;
            chipV.transform.SetAsLastSibling();
            chipV.transform.localScale = new Vector3(1, 1, 1);
            chipV.transform.localPosition = new Vector3(0, 0, 0);
            chipV.SetActive(false);
            chipV.transform.GetComponent<BetChip>().seat = false;
            chipV.transform.GetComponent<BetChip>().seatNo = seat;
            chipV.transform.parent = gameS.buttonContainer.transform;
        }

        void ClickBtn()
        {
            // This object's name is passed as both of the first two arguments; failures come back
            // through OnError.
            gameS.SendGroupBetRequest(this.gameObject.name, this.gameObject.name, OnError);
        }

        private void OnError(Exception e)
        {
            // Exception types other than the two handled give an empty message, which clears the
            // status text.
            string msg = "";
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

        public void clear()
        {
            gameS.groupBetDict.Remove(this.name);
            ChipValue = 0;
            if (chipV)
            {
                chipV.SetActive(false);
                chipV.transform.GetChild(0).GetComponent<Text>().text = "";
                if (chipV.GetComponent<BetChip>().chipHighLightTxt)
                    chipV.GetComponent<BetChip>().chipHighLightTxt.text = "";
            }
            else
            {
                updateChipV();
            }

            // DOUBLE, BET and CLEAR stay enabled while any group or seat bet remains.
            if (gameS.groupBetDict.Count <= 0 && gameS.seatBetDict.Count <= 0)
            {
                gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.BET, false);
                gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, false);
            }

            betHistory.Clear();
            lastBet = 0;
        }

        public void Undo()
        {
            int undoneBet = 0;

            // Summing the increments gives the spot's total; for example a history of 10 and 20
            // refunds 30.
            foreach (var bStep in betHistory)
            {
                undoneBet += bStep;
            }
            lastBet -= undoneBet;
            // Shows the total once more before clear hides it; a total of 0 makes valueUpdates
            // call clear itself.
            valueUpdates(undoneBet, true);
            clear();
            gameS.inPlay -= undoneBet;

            // Balance rises and inPlay falls by the same amount, so the two displays stay
            // consistent.
            gameController.playerBalance += undoneBet;
            gameS.UpdateBalance(gameController.playerBalance);
            gameS.UpdateInPlayChips(gameS.inPlay);
        }

        public void OnUndo(int chip)
        {
            // The chip argument is the new total to display. With history 10, 20 and lastBet 30,
            // OnUndo(10) removes 20, sets lastBet to 10 and shows 10. RemoveLast throws if the
            // history is empty.
            int lastChip = new LinkedList<int>(betHistory).LastOrDefault();
            betHistory.RemoveLast();
            lastBet -= lastChip;
            valueUpdates(chip, true);

            if (betHistory.Count <= 0)
            {
                clear();
                gameS.groupBetDict.Remove(this.gameObject.name);
            }
        }

        public void valueUpdates(int chip, bool undo = false, bool initBet = false)
        {
            // A total of zero or less is treated as removing the bet, so it goes to clear.
            if (chip > 0)
            {
                if (!chipV)
                {
                    updateChipV();
                }
                ChipValue = chip;

                // Undo paths skip this because their callers have already adjusted the history and
                // lastBet.
                if (!undo)
                {
                    // Increment is the new total minus the previous one: with lastBet 30 and chip
                    // 50, 20 is appended and lastBet becomes 50.
                    int bet = chip - lastBet;
                    betHistory.AddLast(bet);
                    lastBet = chip;
                }

                for (int i = 0; i < ConnectButtons.Length; i++)
                {
                    if (lastBet > 0)
                        chipV.GetComponent<BetChip>().chipHighLightTxt.transform.parent.gameObject.SetActive(true);
                }

                chipV.SetActive(true);
                chipV.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
                // Shows the highlight panel, which hides itself after three seconds.
                if (lastBet > 0)
                    chipV.GetComponent<BetChip>().EnableChipHighlightValue();
                chipV.GetComponent<BetChip>().chipHighLightTxt.text = chip.ToString();
                BetButtonChipUpdate();

                // When initBet is true, the play buttons are left unchanged.
                if (!initBet)
                {
                    gameS.EnablePlayButton(GameUtil.ButtonType.DOUBLE, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.CLEAR, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.BET, true);
                    gameS.EnablePlayButton(GameUtil.ButtonType.REPEAT, false);
                }
            }
            else
            {
                clear();
            }
        }

        private void BetButtonChipUpdate()
        {
            int _chip = ChipValue;
            // Every denomination at or below the total overwrites the sprite, so the last match
            // wins. With chips 10, 50, 100 and a total of 75, index 1 is used; if none match, the
            // sprite stays unchanged.
            for (int i = 0; i < gameS.selectedChip.Length; i++)
            {
                if (_chip >= gameS.selectedChip[i].GetComponent<HoverButton>().chips)
                {
                    chipV.GetComponent<Image>().sprite = gameS.selectChipsSprites[i];
                }
            }
        }

        private void OnDestroy()
        {
            if (betHistory != null)
            {
                betHistory.Clear();
            }
            // Removes this spot from the shared static list GameR keeps of group bet buttons.
            GameR.grpBetButtons.Remove(this);
        }
    }
}
