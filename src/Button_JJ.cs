/*
 * Represents one betting seat. InitButton must run first: it takes the object name as the seat
 * key, registers the button in the static GameJJ.betButtons, creates betHistory and hooks the
 * click. A click sends a bet to GameJJ, or undoes the last bet in remove mode. ValueUpdates takes
 * the seat's new total, redraws the chip on this button and its wheel mirror, and appends the
 * increment to betHistory. Undo and OnUndo walk that history back and also unwind group bets
 * recorded in parentName. Clear resets state and visuals once the seat is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

[RequireComponent(typeof(Button))]
public class Button_JJ : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
  
    /// <summary>
    /// Set from the GameObject name in InitButton; Undo parses its first and second characters as
    /// digits, so the name must start with two digits.
    /// </summary>
    [HideInInspector]
    public string seat;

    /// <summary>
    /// The seat's total as last passed to ValueUpdates; BetButtonChipUpdate picks the chip sprite
    /// from it.
    /// </summary>
    public int betButtonValue;

    /// <summary>
    /// Previous total, used to turn each absolute total from ValueUpdates into an increment for
    /// betHistory.
    /// </summary>
    private int lastBet;

    /// <summary>
    /// Number of entries in parentName that can still be undone; Undo decrements it and uses it as
    /// the index of the entry to pop, so the two must stay in step.
    /// </summary>
    public int groupBetCount;

    public bool lastbetGroup;
    /// <summary>
    /// Stack of where each bet came from: "S" for a direct click, otherwise the name of a
    /// GroupBtn_JJ that Undo finds with GameObject.Find.
    /// </summary>
    public List<string> parentName = new List<string>();
    /// <summary>
    /// Names of group buttons that include this seat; Clear checks them to decide whether the bet
    /// background stays lit.
    /// </summary>
    public List<string> parents = new List<string>();

    /// <summary>
    /// Mirror of this seat on the wheel: child 3 holds the chip image and two texts, and child 1 is
    /// the sprite layer with BtnSpriteChange_JJ, matching this button's own children.
    /// </summary>
    public Transform wheelButton;

    /// <summary>
    /// Resolved with GetComponentInParent on every access, so the button must sit under a GameJJ.
    /// </summary>
    private GameJJ gameS
    {
        get { return transform.GetComponentInParent<GameJJ>(); }
    }

    private enum ButtonState { NORMAL, BET, WIN }

    /// <summary>
    /// Increments of each bet in order; null until InitButton runs.
    /// </summary>
    public LinkedList<int> betHistory { get; set; }

    /// <summary>
    /// Chip display assigned from outside; ValueUpdates and BetButtonChipUpdate write to its Image
    /// and its two Text children.
    /// </summary>
    public GameObject valueChipG { get; set; }

    public void InitButton()
    {
        seat = this.name;

        GameJJ.betButtons.Add(this);

        betHistory = new LinkedList<int>();

        GetComponent<Button>().onClick.AddListener(ButtonClick);

        UpdateState(ButtonState.NORMAL);
    }

    /// <summary>
    /// An empty chipData means clear: a recorded bet is removed through GameJJ, and a seat with no
    /// recorded bet is reset locally. Any other text must parse as an int, or int.Parse throws.
    /// </summary>
    private void SendBetRequest(string chipData)
    {
        if (chipData.Length <= 0)
        {
            if (gameS.seatBetDict.ContainsKey(seat))
            {
                gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
            }
            else
            {
                Clear();
            }
            return;
        }

        int chips = int.Parse(chipData);
        gameS.SendBetRequest(seat, chips, OnError);
    }

    /// <summary>
    /// Only these two exception types produce a status message; any other exception is ignored.
    /// </summary>
    public void OnError(System.Exception e)
    {
        if (e is GameUtil.NotEnoughCoinsException)
        {
            gameS.UpdateStatusMsg(Constants_JJ.NOT_ENOUGH_POINTS);
        }
        else if (e is GameUtil.MaxLimitReachedException)
        {
            gameS.UpdateStatusMsg(Constants_JJ.MAX_LIMIT_REACHED);
        }
    }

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

    /// <summary>
    /// In remove mode the click undoes instead of betting. Otherwise the bet goes to GameJJ and the
    /// click is pushed as a direct "S" entry for Undo.
    /// </summary>
    public void ButtonClick()
    {
        if (gameS.removeMode)
        {
            Undo();
            return;
        }
        gameS.SendBetRequest(seat, OnError);
        gameS.PlayMusic(GameUtil.Music.BUTTON);
        groupBetCount++;
        parentName.Add("S");

    }

    /// <summary>
    /// Does nothing when the history is empty. It pops the newest parentName entry. If that entry
    /// names a group, the group's counter for this seat is decremented and its last chip value
    /// dropped. A row group indexes by the first seat digit and any other group by the second: seat
    /// "37" uses index 3 for a row and 7 otherwise.
    /// </summary>
    public void Undo()
    {
        if (betHistory.Count > 0)
        {
            if (parentName.Count > 0 && groupBetCount > 0)
            {
                groupBetCount--;
                if (parentName[groupBetCount] != "S")
                {
                    GroupBtn_JJ groupButton = GameObject.Find(parentName[groupBetCount]).GetComponent<GroupBtn_JJ>();
                    if (groupButton.row)
                    {
                        if (groupButton.childBetValue[int.Parse(seat.Substring(0, 1))] > 0)
                        {
                            groupButton.childBetValue[int.Parse(seat.Substring(0, 1))]--;
                            if (groupButton.chipValueHistory.Count > 0)
                            {
                                groupButton.chipValueHistory.RemoveAt(groupButton.chipValueHistory.Count - 1);
                            }
                        }
                        groupButton.UpdateTotalAmount();
                    }
                    else
                    {
                        if (groupButton.childBetValue[int.Parse(seat.Substring(1, 1))] > 0)
                        {
                            groupButton.childBetValue[int.Parse(seat.Substring(1, 1))]--;
                            if (groupButton.chipValueHistory.Count > 0)
                            {
                                groupButton.chipValueHistory.RemoveAt(groupButton.chipValueHistory.Count - 1);
                            }
                        }
                        groupButton.UpdateTotalAmount();
                    }
                    gameS.UpdateTotalBalanceGroup();
                }
                // groupBetCount was decremented above, so this removes the entry just examined.
                parentName.RemoveAt(groupBetCount);
            }
            gameS.PlayMusic(GameUtil.Music.UNDO);
            // betHistory is not trimmed here; OnUndo removes its last entry.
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
    /// RemoveLast throws if the history is already empty. The increment is subtracted from lastBet,
    /// and ValueUpdates runs with undo set, so no new entry is pushed. Example: history [10, 20],
    /// lastBet 30 and chip 10 give history [10] and lastBet 10. An emptied history resets the seat
    /// through Clear.
    /// </summary>
    public void OnUndo(int chip)
    {
       int increment= betHistory.LastOrDefault();
        betHistory.RemoveLast();

        lastBet -= increment;

        ValueUpdates(chip, true);

        if (betHistory.Count <= 0)
        {
            Clear();
            gameS.seatBetDict.Remove(seat);
        }
    }

    /// <summary>
    /// chip is the seat's new total, not the amount added. A positive total shows the value on both
    /// chip displays, switches both sprite layers to the bet look and enables the Clear, Double,
    /// Even, Odd and Remove buttons. Zero or less only refreshes the chip sprite. The group balance
    /// is recalculated in both cases.
    /// </summary>
    public void ValueUpdates(int chip, bool undo = false)
    {
        Debug.Log("bet chip update "+gameS.seatBetDict.Count);
        betButtonValue = chip;

        BetButtonChipUpdate();

        if (chip > 0)
        {
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
            valueChipG.transform.GetChild(1).GetComponent<Text>().text = "";
            valueChipG.GetComponent<Image>().enabled = true;
            transform.GetChild(1).GetComponent<Image>().sprite = gameS.betGlowSprite;
            transform.GetChild(1).GetComponent<Image>().enabled = true;
            transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = gameS.betSprite;

            //Wheel
            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.betSprite;
            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = true;
            wheelButton.GetChild(3).GetComponent<Image>().enabled = true;
            wheelButton.GetChild(3).GetChild(0).GetComponent<Text>().text = chip.ToString();
            wheelButton.GetChild(3).GetChild(1).GetComponent<Text>().text = "";
            wheelButton.GetChild(1).GetChild(0).GetComponent<Image>().sprite = gameS.betSprite;

            wheelButton.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.betSprite;
            wheelButton.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = true;

            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.EVEN, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.ODD, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.REMOVE, true);
            gameS.SwitchDoubleBtn(true);
            if (!undo)
            {
                // Stores only the difference from the previous total: totals of 10 and then 30
                // push 10 and then 20.
                int increment = chip - lastBet;
                betHistory.AddLast(increment);
                lastBet = chip;
            }
            UpdateState(ButtonState.BET);
        }
        else
        {
            UpdateState(ButtonState.NORMAL);
        }
        gameS.UpdateTotalBalanceGroup();
    }

    /// <summary>
    /// Returns this seat and its wheel mirror to the empty "Play" state and drops the seat from
    /// seatBetDict. The bet background stays lit if any group in parents still has a positive
    /// ChipValue. When no seat holds a bet, Clear, Double and Remove are disabled, while Even and
    /// Odd stay enabled.
    /// </summary>
    internal void Clear()
    {
        betButtonValue = 0;
        groupBetCount = 0;
        parentName.Clear();
        lastbetGroup = false;
        gameS.seatBetDict.Remove(seat);
        transform.GetChild(3).GetComponent<Image>().enabled = false;
        transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "";
        transform.GetChild(3).GetChild(1).GetComponent<Text>().text = "Play";
        transform.GetChild(1).GetComponent<Image>().enabled = false;
        transform.GetChild(1).GetComponent<Image>().sprite = gameS.normalSprite;
        transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.normalSprite;
        transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = false;

        ///Wheel 
        wheelButton.GetChild(3).GetComponent<Image>().enabled = false;
        wheelButton.GetChild(3).GetChild(0).GetComponent<Text>().text = "";
        wheelButton.GetChild(3).GetChild(1).GetComponent<Text>().text = "Play";
        wheelButton.GetChild(1).GetComponent<Image>().sprite = gameS.normalSprite;
        wheelButton.GetChild(1).GetChild(0).GetComponent<Image>().sprite = gameS.normalSprite;

        wheelButton.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.normalSprite;
        wheelButton.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = false;

        int bets = 0;
        // GameObject.Find only returns active objects, so every name in parents must resolve to an
        // active GroupBtn_JJ.
        foreach (var groupName in parents)
        {
            if (GameObject.Find(groupName).GetComponent<GroupBtn_JJ>().ChipValue > 0)
            {
                bets++;
            }
        }
        if (bets > 0)
        {
            EnableBetBG(true);
        }
        else
        {
            EnableBetBG(false);
        }

        betHistory.Clear();
        lastBet = 0;
        gameS.UpdateTotalBalanceGroup();
        UpdateState(ButtonState.NORMAL);
        if (gameS.seatBetDict.Count <= 0)
        {
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.EVEN, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.ODD, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.REMOVE, false);
        }
    }

    /// <summary>
    /// Sets this button's child 1 and the wheel mirror's child 1 together, so both show the same
    /// state. The BtnSpriteChange_JJ fields are updated as well, so its timed reset after an
    /// animation restores this look.
    /// </summary>
    public void EnableBetBG(bool enable)
    {
        if (enable)
        {
            transform.GetChild(1).GetComponent<Image>().enabled = true;
            transform.GetChild(1).GetComponent<Image>().sprite = gameS.betGlowSprite;
            transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = gameS.betSprite;

            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.betSprite;
            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = true;

            wheelButton.GetChild(1).GetComponent<Image>().enabled = true;
            wheelButton.GetChild(1).GetChild(0).GetComponent<Image>().sprite = gameS.betSprite;
            wheelButton.GetChild(1).GetComponent<Image>().sprite = gameS.betGlowSprite;

            wheelButton.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.betSprite;
            wheelButton.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = true;

        }
        else
        {
            transform.GetChild(1).GetComponent<Image>().sprite = gameS.betGlowSprite;
            transform.GetChild(1).GetComponent<Image>().enabled = false;
            transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = gameS.normalSprite;

            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.normalSprite;
            transform.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = false;

            wheelButton.GetChild(1).GetComponent<Image>().enabled = false;
            wheelButton.GetChild(1).GetComponent<Image>().sprite = gameS.betGlowSprite;
            wheelButton.GetChild(1).GetChild(0).GetComponent<Image>().sprite = gameS.normalSprite;

            wheelButton.GetChild(1).GetComponent<BtnSpriteChange_JJ>().currentSprite = gameS.normalSprite;
            wheelButton.GetChild(1).GetComponent<BtnSpriteChange_JJ>().glowPink = false;
        }
    }

    /// <summary>
    /// Walks betChips in order and overwrites the sprites with every chip whose value fits, so the
    /// last qualifying entry wins. With ascending values that is the largest chip not above the
    /// total: chips 1, 5 and 25 with a total of 30 pick 25. A total below every chip leaves the
    /// sprites unchanged.
    /// </summary>
    void BetButtonChipUpdate()
    {
        int value = betButtonValue;

        for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
        {
            if (value >= gameS.betChipsController.betChips[i].chipValue)
            {
                valueChipG.GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                transform.GetChild(3).GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
                wheelButton.GetChild(3).GetComponent<Image>().sprite = gameS.betChipsController.betChips[i].GetComponent<Image>().sprite;
            }
        }
    }

    /// <summary>
    /// Removes the button from the static GameJJ.betButtons so the list holds no destroyed buttons.
    /// </summary>
    void OnDestroy()
    {
        if (betHistory != null)
        {
            betHistory.Clear();
        }
        GameJJ.betButtons.Remove(this);
    }

    /// <summary>
    /// Blanks the "Play" placeholder on this button and on the wheel mirror only when enable is
    /// true and this button still shows "Play"; any other label is left unchanged.
    /// </summary>
    public void ClearPlay(bool enable)
    {
        if (transform.gameObject.transform.GetChild(3).GetChild(1).GetComponent<Text>().text == "Play")
        {
            if (enable)
            {
                transform.GetChild(3).GetChild(1).GetComponent<Text>().text = "";
                wheelButton.GetChild(3).GetChild(1).GetComponent<Text>().text = "";
            }
        }
    }

}
