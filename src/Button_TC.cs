/*
 * Drives one seat tile on the betting table and keeps a per-tile history of bet increments for
 * undo. InitButton must run first: it registers the tile in GameTC.betButtons, labels it, creates
 * betHistory and hooks up the click handler. A left click either sends a bet for the seat or, in
 * remove mode, asks GameTC to clear the last increment. A right click always does the clearing.
 * GameTC then calls ValueUpdates with the new total, or OnUndo after a clear, and these add to or
 * remove from the history and switch the tile's sprite and label layout between the normal and bet
 * states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Button_TC : MonoBehaviour, IPointerClickHandler {

    /// <summary>
    /// Picks the red or green pair of sprites from GameTC in UpdateState.
    /// </summary>
    internal bool redBtn;
    private Animator animator;

    [HideInInspector]
    public string seat;
    // bet value of the button
    public int betButtonValue;
    /// <summary>
    /// Running total already recorded in betHistory. It is used to turn each new total into an
    /// increment.
    /// </summary>
    private int lastBet;

    /// <summary>
    /// Increments of each bet, oldest first. Undo and right click always take the last entry.
    /// </summary>
    public LinkedList<int> betHistory {
        get;
        set;
    }

    // States that a button can be in.
    private enum ButtonState {
        NORMAL,             // normal state
        BET,                // valid placed bet
        WIN                 // used to display winning bet, user can do nothing other than verify
    }

    private GameTC gameS {
        get {
            return transform.GetComponentInParent<GameTC>();
        }
    }

    /// <summary>
    /// Child 0 must hold the seat label Text and child 2 the Animator. Each call adds another
    /// onClick listener and another entry in the static list.
    /// </summary>
    public void InitButton() {
        GameTC.betButtons.Add(this);
        // set the button name in the button display
        transform.GetChild(0).GetComponent<Text>().text = seat;
        betHistory = new LinkedList<int>();
        animator = transform.GetChild(2).GetComponent<Animator>();
        if (animator != null)
            animator.gameObject.SetActive(false);

        GetComponent<Button>().onClick.AddListener(ButtonClick);
        UpdateState(ButtonState.NORMAL);
    }

    /// <summary>
    /// Non-empty data is parsed with int.Parse, which throws on non-numeric text, and is sent under
    /// the GameObject's name rather than the seat. Empty data clears the seat's recorded bet
    /// through GameTC, or clears the tile locally if the seat has none.
    /// </summary>
    private void SendBetRequest(string chipData) {
        if (chipData.Length > 0) {
            int bet = int.Parse(chipData);
            gameS.SendBetRequest(gameObject.name, bet, OnError);
        }
        else {
            if (gameS.seatBetDict.ContainsKey(seat)) {
                gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat);
            }
            else {
                Clear();
            }
        }
    }

    // when the button is enabled hide the animator object
    private void OnEnable() {
        // OnEnable can run before InitButton, so the animator is looked up here as well.
        if (animator == null) {
            animator = transform.GetChild(2).GetComponent<Animator>();
        }
        if (animator != null) {
            animator.gameObject.SetActive(false);
        }
    }

    // when the button is disabled hide the animator object
    private void OnDisable() {
        if (animator != null) {
            animator.gameObject.SetActive(false);
        }
    }

    // print the error messages
    public void OnError(Exception e) {
        // Any other exception type is ignored without a message.
        if (e is GameUtil.NotEnoughCoinsException) {
            gameS.UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
        }
        else if (e is GameUtil.MaxLimitReachedException) {
            gameS.UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
        }
    }

    // update the state of the button
    private void UpdateState(ButtonState buttonState) {
        // WIN has no case, so asking for it leaves the tile unchanged.
        switch (buttonState) {
            case ButtonState.NORMAL:    // normal state, everything is normal
                if (redBtn)
                    GetComponent<Image>().sprite = gameS.redImg;
                else
                    GetComponent<Image>().sprite = gameS.greenImg;
                transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                transform.GetChild(0).GetComponent<Text>().color = new Color32(0, 0, 0, 255);
                transform.GetChild(0).GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
                transform.GetChild(1).GetComponent<Text>().text = "";
                break;
            case ButtonState.BET:      // bet placed
                if (redBtn)
                    GetComponent<Image>().sprite = gameS.redSelectedImg;
                else
                    GetComponent<Image>().sprite = gameS.greenSelectedImg;
                // A single-character seat label is pushed up further (80) than a longer one (45),
                // leaving room below it for the bet value text in child 1.
                if (this.seat.Length == 1) {
                    transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 80);
                }
                else {
                    transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 45);
                }
                transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0, -2.5f);
                transform.GetChild(0).GetComponent<Text>().color = new Color32(255, 255, 255, 255);
                transform.GetChild(1).GetComponent<Text>().text = this.betButtonValue.ToString();
                break;
        }
    }

    /// <summary>
    /// Only blanks the value text. The history, lastBet and sprite stay as they are.
    /// </summary>
    internal void Reset() {
        transform.GetChild(1).GetComponent<Text>().text = "";
    }

    // when a mouse click/touch invokes this function, the bet is placed
    public void ButtonClick() {
        // In remove mode a click undoes the last increment instead of betting. With an empty
        // history it does nothing.
        if (gameS.removeMode) {
            if (betHistory.Count > 0) {
                gameS.PlayMusic(GameUtil.Music.UNDO);
                gameS.SendClearSingleBetRequest(this.betHistory.LastOrDefault(), seat);
            }
        }
        else {
            gameS.SendBetRequest(this.seat, OnError);
            gameS.PlayMusic(GameUtil.Music.BUTTON);
        }
    }

    // when the right click is used, the last bet on this tile ia cleared
    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.button == PointerEventData.InputButton.Right) {
            if (betHistory.Count > 0) {
                gameS.PlayMusic(GameUtil.Music.UNDO);
                gameS.SendClearSingleBetRequest(this.betHistory.LastOrDefault(), seat);
            }
        }
    }

    // update the value of the button
    public void OnUndo(int chip) {
        // Needs a non-empty history, because RemoveLast throws on an empty LinkedList. Example:
        // history [10, 25] and lastBet 35, undone with chip 10, gives removeBet 25 and lastBet 10,
        // and ValueUpdates(10, true) adds no entry.
        int removeBet = this.betHistory.LastOrDefault();
        this.betHistory.RemoveLast();
        lastBet -= removeBet; // lastBet must be updated accordingly
        ValueUpdates(chip, true);
        if (this.betHistory.Count <= 0) {
            Clear();
            gameS.seatBetDict.Remove(seat);
        }
    }

    // value updates that the button is updated with
    public void ValueUpdates(int chip, bool undo = false) {
        // A chip of 0 or less only resets the look. The history and lastBet are left for Clear to
        // reset.
        this.betButtonValue = chip;
        if (chip > 0) {
            if (seat.Length == 3) {
                // A three-digit seat maps to its tab by hundreds, e.g. "205" / 100 = 2.
                int tabId = int.Parse(seat) / 100;
                gameS.tripleTabManager.GetTabButtonById(tabId).ChangeState(TabButton_TC.TabState.BET);
            }
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.REMOVE, true);
            gameS.SwitchDoubleBtn(true);
            if (!undo) {
                // Example: lastBet 10 and a new total of 35 add 25 to the history and set lastBet
                // to 35.
                int currentBet = chip - lastBet;
                this.betHistory.AddLast(currentBet);
                lastBet = chip;
            }
            UpdateState(ButtonState.BET);
        }
        else {
            UpdateState(ButtonState.NORMAL);
        }

    }

    // clears the value of the button
    internal void Clear() {
        // Clears the tile and its seat entry. Once no seat holds a bet, the Clear, Double and
        // Remove buttons are switched off.
        this.betButtonValue = 0;
        gameS.seatBetDict.Remove(this.seat);
        // Bet history data
        this.betHistory.Clear();
        lastBet = 0;
        UpdateState(ButtonState.NORMAL);
        gameS.ResetInplayBets();

        if (gameS.seatBetDict.Count <= 0) {
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.REMOVE, false);
        }
    }
}
