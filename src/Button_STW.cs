/*
 * Represents one bet cell on the table. InitButton registers it in GameSTW.betButtons and labels
 * it with seat. A click either asks GameSTW to place a bet or, in remove mode, to take back the
 * last chip. ValueUpdates, OnUndo and OnError take the outcome; they keep betHistory as per-bet
 * increments and redraw the chip stack and the amount label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]

public class Button_STW : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    internal bool redBtn;
    private enum ButtonState { NORMAL, BET, WIN }
    private GameSTW gameS => transform.GetComponentInParent<GameSTW>();
    /// <summary>
    /// Each entry is the amount one accepted bet added, so the entries sum to lastBet.
    /// </summary>
    public LinkedList<int> betHistory { get; set; }

    [HideInInspector]
    public string seat;

    public int betButtonValue;
    private int lastBet;
    public GameObject ChipContainer;
    public GameObject chipImage;

    /// <summary>
    /// Must run before any click, because Undo and ValueUpdates use the betHistory created here.
    /// </summary>
    public void InitButton()
    {
        GameSTW.betButtons.Add(this);
        transform.GetChild(0).GetComponent<Text>().text = seat;
        betHistory = new LinkedList<int>();
        GetComponent<Button>().onClick.AddListener(ButtonClick);
        UpdateState(ButtonState.NORMAL);
    }

    private void SendBetRequest(string chipData)
    {
        if (chipData.Length > 0)
        {
            int chip = int.Parse(chipData);
            gameS.SendBetRequest(gameObject.name, chip, OnError);
        }
        else
        {
            if (gameS.seatBetDict.ContainsKey(seat))
            {
                gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
            }
            else
            {
                Clear();
            }
        }
    }

    /// <summary>
    /// Only the two listed exception types produce a status message; any other error is ignored
    /// here.
    /// </summary>
    public void OnError(Exception e)
    {
        if (e is GameUtil.NotEnoughCoinsException)
        {
            gameS.UpdateStatusMsg(Constants_STW.NOT_ENOUGH_POINTS);
        }
        else if (e is GameUtil.MaxLimitReachedException)
        {
            gameS.UpdateStatusMsg(Constants_STW.MAX_LIMIT_REACHED);
        }
    }

    /// <summary>
    /// Child 1's first child is the amount label; WIN has no case, so it leaves the label
    /// unchanged.
    /// </summary>
    private void UpdateState(ButtonState buttonState)
    {
        switch (buttonState)
        {
            case ButtonState.NORMAL:
                transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "";
                break;

            case ButtonState.BET:
                transform.GetChild(1).GetChild(0).GetComponent<Text>().text = betButtonValue.ToString();
                break;

            default:
                break;
        }

    }

    /// <summary>
    /// Clears only the amount label; unlike Clear, it keeps the bet value, the history and the
    /// seatBetDict entry.
    /// </summary>
    internal void Reset()
    {
        transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "";
    }

    public void ButtonClick()
    {
        if (gameS.removeMode)
        {
            Undo();
        }
        else
        {
            gameS.PlayMusic(GameUtil.Music.BUTTON);
            gameS.SendBetRequest(gameObject.name, OnError);
        }
    }


    private void Undo()
    {
        gameS.PlayMusic(GameUtil.Music.UNDO);
        if (betHistory.Count > 0)
        {
            // Sends only the most recent increment for this seat, not the whole bet.
            gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    /// <summary>
    /// chip is the cell's remaining total after the undo. With history [10, 20] and lastBet 30, the
    /// 20 is dropped and lastBet becomes 10; undo=true keeps ValueUpdates from recording a new
    /// entry.
    /// </summary>
    public void OnUndo(int chip)
    {
        int removeChip = betHistory.LastOrDefault();
        betHistory.RemoveLast();
        lastBet -= removeChip;
        ValueUpdates(chip, true);
        if (betHistory.Count <= 0)
        {
            Clear();
            gameS.seatBetDict.Remove(seat);
        }
    }

    public void ValueUpdates(int chip, bool undo = false)
    {
        betButtonValue = chip;
        BetButtonChipUpdate();

        if (chip > 0)
        {
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.REMOVE, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.EVEN, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.ODD, true);
            gameS.SwitchDoubleBtn(true);

            if (!undo)
            {
                // chip is the running total, so the increment is stored: totals of 10 then 30
                // record 10 and 20 and leave lastBet at 30.
                int diff = chip - lastBet;
                betHistory.AddLast(diff);
                lastBet = chip;
            }
            UpdateState(ButtonState.BET);
        }
        else
        {
            UpdateState(ButtonState.NORMAL);
        }
    }

    internal void Clear()
    {
        betButtonValue = 0;
        gameS.seatBetDict.Remove(seat);
        betHistory.Clear();
        lastBet = 0;
        BetButtonChipUpdate();
        UpdateState(ButtonState.NORMAL);

        // Once no seat holds a bet, the clear, double and remove buttons are disabled, while even
        // and odd stay enabled.
        if (gameS.seatBetDict.Count <= 0)
        {
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.REMOVE, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.EVEN, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.ODD, true);
        }
    }

    private int remainingValue;
    private void BetButtonChipUpdate()
    {
        remainingValue = betButtonValue;
        int[] chips = new int[gameS.betChipsController.betChips.Length];
        // Walks from the last chip to the first and takes at most one of each. With chip values
        // 10, 50, 100, 500 in that order, a total of 160 becomes one 100, one 50 and one 10; any
        // remainder is not drawn.
        for (int i = gameS.betChipsController.betChips.Length - 1; i > -1; i--)
        {
            if (remainingValue >= gameS.betChipsController.betChips[i].GetComponent<BetChip_STW>().chipValue)
            {
                chips[i]++;
                remainingValue -= gameS.betChipsController.betChips[i].GetComponent<BetChip_STW>().chipValue;
            }
        }

        // instantiate chips in ChipContainer for button
        for (int i = 0; i < ChipContainer.transform.childCount; i++)
        {
            // Destroy takes effect after the current frame, so childCount does not shrink while
            // this loop runs.
            Destroy(ChipContainer.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < chips.Length; i++)
        {
            for (int j = 0; j < chips[i]; j++)
            {
                GameObject chipObj = Instantiate(chipImage, new Vector3(-50, -40, 0), Quaternion.identity, ChipContainer.transform);
                chipObj.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                // Every chip lands at the same local point, so the chips are drawn as one stack.
                chipObj.transform.localPosition = new Vector3(-40, -40, 0);
            }
        }


    }
}
