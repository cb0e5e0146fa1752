/*
 * Drives one bet spot on the table through its parent GameSELNENOR. A click sends a bet for its
 * seat, or in remove mode asks to clear the last chip. ValueUpdates and OnUndo take the seat's new
 * total, refresh the display and keep each increase of the total in betHistory, with the running
 * total in lastBet, so chips can be undone one at a time. Clear returns the spot to idle and turns
 * off the bet-editing game buttons once gameS.seatBetDict is empty. InitButton must run first,
 * since it creates betHistory.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Button_SELNENOR : MonoBehaviour
{
    public ButtonSection buttonSection;

    internal bool redBtn;
    [HideInInspector]
    public string seat;
    
    public int betButtonValue;
    /// <summary>
    /// Running total last shown through ValueUpdates; each new total minus this value is the
    /// increment pushed onto betHistory.
    /// </summary>
    private int lastBet;

    public LinkedList<int> betHistory
    {
        get;
        set;
    }

    GameSELNENOR gameS
    {
        get { return transform.GetComponentInParent<GameSELNENOR>(); }
    }

    /// <summary>
    /// Call this once per button, because each call adds another entry to the static
    /// GameSELNENOR.betButtons list and another click listener.
    /// </summary>
    public void InitButton()
    {
        GameSELNENOR.betButtons.Add(this);
        betHistory = new LinkedList<int>();
        if (buttonSection == ButtonSection.DOUBLE)
        {
            if (!redBtn)
            {
                transform.GetChild(1).GetComponent<Text>().color = new Color32(50, 200, 50, 255);
            }
            else
            {
                transform.GetChild(1).GetComponent<Text>().color = new Color32(255, 0, 0, 255);
            }
        }
        GetComponent<Button>().onClick.AddListener(ButtonClick);
        UpdateState(ButtonState.NORMAL);
    }

    /// <summary>
    /// Empty input means no chips. If the seat has a recorded bet, that bet is cleared on the game;
    /// otherwise the button just resets locally. Non-empty input must be digits, since int.Parse
    /// throws otherwise.
    /// </summary>
    void SendBetRequest(string chipData)
    {
        if (chipData.Length > 0)
        {
            int betValue = int.Parse(chipData);

            gameS.SendBetRequest(gameObject.name, betValue, OnError);
        }
        else if (gameS.seatBetDict.ContainsKey(seat))
            gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
        else
            Clear();
    }

    /// <summary>
    /// Only the two limit exceptions produce a status message, and any other error is ignored here.
    /// </summary>
    public void OnError(System.Exception e)
    {
        if (e is GameUtil.NotEnoughCoinsException)
        {
            gameS.UpdateStatusMsg(Constants_SELNENOR.NOT_ENOUGH_POINTS);
        }
        else if (e is GameUtil.MaxLimitReachedException)
        {
            gameS.UpdateStatusMsg(Constants_SELNENOR.MAX_LIMIT_REACHED);
        }
    }

    #region BET_BUTTON_UPDATES
    private enum ButtonState
    {
        NORMAL,
        BET,
        WIN
    }

    /// <summary>
    /// Child 0 is the label, child 1 the amount and child 2 a further text. ANDAR and BAHAR labels
    /// show the second character of the object name, so those names need at least two characters (a
    /// name such as "A7" shows "7").
    /// </summary>
    void UpdateState(ButtonState buttonState)
    {
        switch (buttonState)
        {
            case ButtonState.NORMAL:
                switch (buttonSection)
                {
                    case ButtonSection.BAHAR:
                        transform.GetChild(0).GetComponent<Outline>().enabled = true;
                        gameObject.transform.GetChild(0).GetComponent<Text>().text = name.Substring(1, 1);
                        transform.GetChild(0).GetComponent<Text>().color = new Color32(149, 25, 2, 255);
                        break;
                    case ButtonSection.ANDAR:
                        transform.GetChild(0).GetComponent<Outline>().enabled = true;
                        gameObject.transform.GetChild(0).GetComponent<Text>().text = name.Substring(1, 1);
                        transform.GetChild(0).GetComponent<Text>().color = new Color32(149, 25, 2, 255);
                        break;
                    case ButtonSection.DOUBLE:
                        transform.GetChild(0).GetComponent<Outline>().enabled = false;
                        gameObject.transform.GetChild(0).GetComponent<Text>().text = name;
                        transform.GetChild(0).GetComponent<Text>().color = Color.black;
                        break;
                }
                transform.GetChild(1).GetComponent<Text>().text = "";
                transform.GetChild(2).GetComponent<Text>().text = "";
                transform.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
                switch (buttonSection)
                {
                    case ButtonSection.DOUBLE:
                        if (!redBtn)
                        {
                            GetComponent<Image>().sprite = gameS.greenImg;
                        }
                        else
                        {
                            GetComponent<Image>().sprite = gameS.redImg;
                        }
                        break;
                    case ButtonSection.ANDAR:
                        GetComponent<Image>().sprite = gameS.andarImg;
                        break;
                    case ButtonSection.BAHAR:
                        GetComponent<Image>().sprite = gameS.baharImg;
                        break;
                }
                break;
            case ButtonState.BET:
                switch (buttonSection)
                {
                    case ButtonSection.ANDAR:
                        transform.GetChild(0).GetComponent<Outline>().enabled = false;
                        gameObject.transform.GetChild(0).GetComponent<Text>().text = name.Substring(1, 1);
                        break;
                    case ButtonSection.BAHAR:
                        transform.GetChild(0).GetComponent<Outline>().enabled = false;
                        gameObject.transform.GetChild(0).GetComponent<Text>().text = name.Substring(1, 1);
                        break;
                    case ButtonSection.DOUBLE:
                        transform.GetChild(0).GetComponent<Outline>().enabled = false;
                        gameObject.transform.GetChild(0).GetComponent<Text>().text = name;
                        break;
                }
                transform.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
                transform.GetChild(0).GetComponent<Text>().color = Color.white;
                transform.GetChild(1).GetComponent<Text>().color = Color.yellow;
                switch (buttonSection)
                {
                    case ButtonSection.DOUBLE:
                        if (redBtn)
                        {
                            GetComponent<Image>().sprite = gameS.redSelectedImg;
                        }
                        else
                        {
                            GetComponent<Image>().sprite = gameS.greenSelectedImg;
                        }
                        break;
                    case ButtonSection.ANDAR:
                        GetComponent<Image>().sprite = gameS.andarSelectedImg;
                        break;
                    case ButtonSection.BAHAR:
                        GetComponent<Image>().sprite = gameS.baharSelectedImg;
                        break;
                }

                // Any button entering BET enables CLEAR, DOUBLE, TRIPLE and REMOVE. Clear disables
                // them again only when no seat has a bet left.
                gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.TRIPLE, true);
                gameS.EnableGameButtons(GameUtil.ButtonType.REMOVE, true);
                break;

        }
    }
    #endregion

    /// <summary>
    /// Blanks only the amount text and leaves betButtonValue, lastBet and betHistory as they are,
    /// unlike Clear.
    /// </summary>
    internal void Reset()
    {
        transform.GetChild(1).GetComponent<Text>().text = "";
    }
    #region REBET_CLEAR_UNDO
    /// <summary>
    /// When you click the NumberButton
    /// </summary>
    public void ButtonClick()
    {
        // In remove mode a click undoes instead of betting and returns before the BUTTON sound;
        // UndoBets plays its own sound only when there is something to undo.
        if (gameS.removeMode)
        {
            UndoBets();
            return;
        }
        gameS.SendBetRequest(seat, OnError);
        gameS.PlayMusic(GameUtil.Music.BUTTON);
    }

    /// <summary>
    /// REMOVE ONLY LAST CHIP
    /// </summary>
    void UndoBets()
    {
        if (betHistory.Count > 0)
        {
            // Only the request is sent here, and betHistory is not changed until OnUndo runs.
            gameS.SendClearSingleBetRequest(betHistory.LastOrDefault(), seat);
            gameS.PlayMusic(GameUtil.Music.UNDO);
        }
    }

    /// <summary>
    /// chip is the seat's total after the undo. Example: after totals 10 then 25, betHistory is
    /// [10, 15] and lastBet is 25. Undoing pops 15 and leaves lastBet at 10, and the undo flag
    /// stops ValueUpdates from pushing a new increment. RemoveLast throws InvalidOperationException
    /// if the history is already empty.
    /// </summary>
    public void OnUndo(int chip)
    {
        int lastIncrease = betHistory.LastOrDefault();
        betHistory.RemoveLast();
        lastBet -= lastIncrease;
        ValueUpdates(chip, true);
        if (betHistory.Count <= 0)
        {
            Clear();
            gameS.seatBetDict.Remove(seat);
        }

    }

    /// <summary>
    /// ON Clicking NUMBERBUTTON, ADD TO VALUE
    /// </summary>
    public void ValueUpdates(int chip, bool undo = false)
    {
        // chip is the new total for this seat, not the amount just added; the increment is derived
        // from it below.
        betButtonValue = chip;


        string val = chip.ToString();
        transform.GetChild(1).GetComponent<Text>().text = val;
        if (chip > 0)
        {
            if (!undo)
            {
                // Example: lastBet 10 and a new total of 25 give an increment of 15, which is
                // pushed so an undo removes exactly that chip.
                int adder = chip - lastBet;
                betHistory.AddLast(adder);
                lastBet = chip;
            }
            UpdateState(ButtonState.BET);

        }
        else
        {
            Clear();
        }

    }

    internal void Clear()
    {
        betButtonValue = 0;
        // The seat is removed before the count check below, so this spot's own entry does not keep
        // the game buttons enabled.
        gameS.seatBetDict.Remove(seat);

        betHistory.Clear();
        lastBet = 0;
        UpdateState(ButtonState.NORMAL);
        if (gameS.seatBetDict.Count <= 0)
        {
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.TRIPLE, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.REMOVE, false);
        }
    }
    #endregion

    public enum ButtonSection
    {
        ANDAR, BAHAR, DOUBLE
    }
}
