// One FC seat button (a suit and a rank): a left click bets the chosen chip, a right click takes the last chip back.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace FC1
{
    /// <summary>
    /// Seat bet button, like SC1's Button_SC without its group and even/odd parts. valueChipG is
    /// the chip image with its amount text as child 0.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class Button_FC : MonoBehaviour, IPointerClickHandler
    {
        [HideInInspector]
        public string seat;

        public int betButtonValue;

        /// <summary>
        /// Running total that betHistory deltas are measured against.
        /// </summary>
        private int lastBet;

        private GameFC gameS => GetComponentInParent<GameFC>();

        public Image suiteImg;
        public Text valueTxt;
        public GameObject valueChipG;

        public LinkedList<int> betHistory { get; set; }

        public void InitButton()
        {
            GameFC.betButtons.Add(this);
            betHistory = new LinkedList<int>();
            GetComponent<Button>().onClick.AddListener(ButtonClick);
        }

        public void DisableInputField()
        {
            valueChipG.SetActive(betButtonValue > 0);
        }

        public void ButtonClick()
        {
            gameS.SendBetRequest(seat, gameS.OnError);
            gameS.PlayMusic(GameUtil.Music.BUTTON);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right && betHistory.Count > 0)
            {
                gameS.PlayMusic(GameUtil.Music.UNDO);
                gameS.SendClearSingleBetRequest(betHistory.Last.Value, seat);
            }
        }

        /// <summary>
        /// Called once an undo is applied; chip is the seat's total after the last chip is taken back.
        /// </summary>
        public void OnUndo(int chip)
        {
            int removeChip = betHistory.Last.Value;
            betHistory.RemoveLast();
            lastBet -= removeChip;
            ValueUpdates(chip, true);

            if (betHistory.Count <= 0)
            {
                gameS.seatBetDict.Remove(seat);
                Clear();
            }
        }

        public void ValueUpdates(int chip, bool undo = false)
        {
            betButtonValue = chip;
            if (chip > 0)
            {
                valueChipG.SetActive(true);
                valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
                GetComponent<Image>().sprite = gameS.betButtonBg;
                if (!undo)
                {
                    betHistory.AddLast(chip - lastBet);
                    lastBet = chip;
                }
                BetButtonChipUpdate();
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            }
            else
            {
                Clear();
            }
        }

        internal void Clear()
        {
            betButtonValue = 0;
            betHistory.Clear();
            lastBet = 0;
            valueChipG.SetActive(false);
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = "";
            GetComponent<Image>().sprite = gameS.normalButtonBg;

            if (gameS.seatBetDict.Count <= 0)
            {
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            }
            gameS.EnableGameButtons(GameUtil.ButtonType.REPEAT, gameS.previousBetDict.Count > 0);
        }

        /// <summary>
        /// The chip image shows the largest bet chip that the seat's amount reaches.
        /// </summary>
        private void BetButtonChipUpdate()
        {
            foreach (BetChip_FC betChip in gameS.betChipsController.betChips)
            {
                if (betButtonValue >= betChip.chipValue)
                {
                    valueChipG.GetComponent<Image>().sprite = betChip.GetComponent<Image>().sprite;
                }
            }
        }

        private void OnDestroy()
        {
            GameFC.betButtons.Remove(this);
        }

        /// <summary>
        /// When betting stops, a seat without chips shows no chip image.
        /// </summary>
        public void ClearPlay(bool enable)
        {
            if (enable && betButtonValue <= 0)
            {
                valueChipG.SetActive(false);
            }
        }
    }
}
