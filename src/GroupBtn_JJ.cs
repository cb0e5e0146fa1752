/*
 * Drives a group bet button that covers several single bet positions named in ConnectButtons. On
 * start it adds itself to the shared GameJJ.grpBetButtons list and names itself as a parent on
 * each connected Button_JJ. A click either sends a bet request through the game or, in remove
 * mode, builds an undo map and sends that instead. ValueUpdates and OnUndo keep betHistory as a
 * list of per-report increments and draw the same chip on three displays: valueChipG, child 3 of
 * this button and child 3 of wheelButton. Clear resets those displays and recomputes which
 * connected positions keep their background.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class GroupBtn_JJ : MonoBehaviour
{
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

    }
    public bool isButtonGroup;

    [Header("Buttons")]
    public string[] ConnectButtons;

    public GroupBetType _groupBetTypes;

    /// <summary>
    /// Group total from the last ValueUpdates call; each new report pushes only its difference from
    /// this value onto betHistory.
    /// </summary>
    private int lastBet;

    /// <summary>
    /// Set to the GameObject name in Start; Clear compares it with the names in each
    /// Button_JJ.parents list to skip this group.
    /// </summary>
    public string seat;

    public Transform wheelButton;

    /// <summary>
    /// Sets how many connected positions hasAllConnectbuttons checks: the first three when true,
    /// the first four otherwise, so ConnectButtons must hold at least that many names.
    /// </summary>
    public bool row;


    public int tab;

    public bool isGroupbet;



    /// <summary>
    /// One counter per connected button, sized in Start; Undo decrements each positive entry and
    /// clearV zeroes them.
    /// </summary>
    public int[] childBetValue;
    /// <summary>
    /// group bet count
    /// </summary>
    public int GroupbetCount;


    /// <summary>
    /// Chip values added to the group; GetTotalWinAmt sums them and Undo pops the last one.
    /// </summary>
    public List<int> chipValueHistory = new List<int>();

    private int[] childBets;

    public int temp;

    /// <summary>
    /// Looked up from the parent hierarchy on every access, not cached.
    /// </summary>
    GameJJ gameS
    {
        get { return this.GetComponentInParent<GameJJ>(); }
    }

    public int ChipValue
    {
        get;
        set;
    }
    public GameObject valueChipG
    {
        get;
        set;
    }


    /// <summary>
    /// Increments of the group total, oldest first; OnUndo takes them back from the end.
    /// </summary>
    public LinkedList<int> betHistory
    {
        get;
        set;
    }


    void Start()
    {
        // initialised the child bets count to 0 on start. 
        childBetValue = new int[ConnectButtons.Length];

        // initialised the group bet button count to 0
        GroupbetCount = 0;
        chipValueHistory.Clear();

        seat = this.name;

        betHistory = new LinkedList<int>();

        // Joins the shared static list; OnDestroy takes it out again.
        GameJJ.grpBetButtons.Add(this);

        // Tells each connected Button_JJ that this group covers it, so Clear can find other groups
        // on the same position; each name must exist as a child of gameS.betBtnContainer.
        foreach (string btnName in ConnectButtons)
        {

            gameS.betBtnContainer.Find(btnName).GetComponent<Button_JJ>().parents.Add(seat);
        }
        GetComponent<Button>().onClick.AddListener(ButtonClick);
    }

    public void ButtonClick()
    {
        // Remove mode, which BetChip_JJ.SelectChip switches off, turns a click into an undo of
        // this group's last bet.
        if (gameS.removeMode)
        {
            Undo();
        }
        else
        {
            ClickBtn();
        }
    }
    void ClickBtn()
    {


        gameS.PlayMusic(GameUtil.Music.BUTTON);

        // The bet is sent through the game; failures come back to OnError.
        gameS.SendBetArrayRequest(2, row, tab, this.name, OnError);

    }


    void OnError(System.Exception e)
    {
        // Exceptions other than the two known types leave the message empty, and that empty text
        // is still passed to UpdateStatusMsg.
        string message = "";
        if (e is GameUtil.NotEnoughCoinsException)
        {
            message = Constants_JJ.NOT_ENOUGH_POINTS;
        }
        else if (e is GameUtil.MaxLimitReachedException)
        {
            message = Constants_JJ.MAX_LIMIT_REACHED;
        }

        gameS.UpdateStatusMsg(message);
    }

    void Undo()
    {

        gameS.PlayMusic(GameUtil.Music.UNDO);


        // Maps each connected seat name to the amount to take back from it; sent as one request at
        // the end.
        Dictionary<string, int> undoDict = new Dictionary<string, int>();



        // The counters stop at zero, so an undo with nothing left does not make them negative.
        if (GroupbetCount > 0)
        {
            GroupbetCount -= 1;
        }



        for (int i = 0; i < childBetValue.Length; i++)
        {

            if (childBetValue[i] > 0)
            {
                childBetValue[i] -= 1;
            }

        }


        // With chip history present, every connected seat that has a bet in seatBetDict gets the
        // same last chip value; for example, history [10, 50] sends 50 for each such seat and
        // leaves [10].
        if (chipValueHistory.Count > 0)
        {
            foreach (string btnName in ConnectButtons)
            {

                if (gameS.seatBetDict.ContainsKey(btnName))
                {
                    if (GameObject.Find(btnName).GetComponent<Button_JJ>())
                    {
                        // Lowers that position's group count and refreshes this group's displayed
                        // total at once.
                        GameObject.Find(btnName).GetComponent<Button_JJ>().groupBetCount -= 1;
                        UpdateTotalAmount();
                    }

                    int curretValue = chipValueHistory[chipValueHistory.Count - 1];
                    // Dictionary.Add throws on a repeated key, so ConnectButtons names must be
                    // distinct.
                    undoDict.Add(btnName, curretValue);

                }
            }

            chipValueHistory.RemoveAt(chipValueHistory.Count - 1);
        }

        else
        {
            // With no chip history, each betted seat instead reports its own last bet from its
            // betHistory, or 0 when that history is empty.
            foreach (string btnName in ConnectButtons)
            {

                if (gameS.seatBetDict.ContainsKey(btnName))
                {
                    Button_JJ clickBtn = null;

                    if (GameObject.Find(btnName).GetComponent<Button_JJ>())
                    {
                        clickBtn = GameObject.Find(btnName).GetComponent<Button_JJ>();
                        clickBtn.groupBetCount -= 1;
                        UpdateTotalAmount();
                    }

                    int val = clickBtn.betHistory.LastOrDefault();

                    SFSObject betObj = new SFSObject();
                    betObj.PutText("seat", btnName);
                    betObj.PutInt("bet", val);


                    undoDict.Add(btnName, val);
                }
            }
        }








        isGroupbet = false;
        gameS.SendUndoGroupBetRequest(undoDict);
    }

    public void Clear()
    {
        // Removed first, so the empty-bets check at the end sees the current group count.
        gameS.groupBetDict.Remove(this.name);

        // All three displays go back to the empty state: no chip image, no number, and the "Play"
        // label.
        valueChipG.GetComponent<Image>().enabled = false;
        valueChipG.transform.GetChild(0).GetComponent<Text>().text = "";
        valueChipG.transform.GetChild(1).GetComponent<Text>().text = "Play";
        valueChipG.transform.GetChild(0).GetComponent<Text>().color = Color.black;

        transform.GetChild(3).GetComponent<Image>().enabled = false;
        transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "";
        transform.GetChild(3).GetChild(1).GetComponent<Text>().text = "Play";

        wheelButton.GetChild(3).GetComponent<Image>().enabled = false;
        wheelButton.GetChild(3).GetChild(0).GetComponent<Text>().text = "";
        wheelButton.GetChild(3).GetChild(1).GetComponent<Text>().text = "Play";


        // Runs before ChipValue is zeroed, so the sprite still matches the old value while the
        // image stays hidden.
        betButtonChipUpdate();

        ChipValue = 0;
        betHistory.Clear();
        lastBet = 0;

        // First pass: a position shows its background only if it carries its own bet.
        for (var i = 0; i < ConnectButtons.Length; i++)
        {
            Button_JJ button = GameObject.Find(ConnectButtons[i]).GetComponent<Button_JJ>();
            if (button.betButtonValue > 0)
            {
                button.EnableBetBG(true);
            }
            else
            {
                button.EnableBetBG(false);
            }
        }



        // Runs after the loop above: a position keeps its background if it holds its own bet or
        // another group on it still has a chip value.
        for (var i = 0; i < ConnectButtons.Length; i++)
        {
            Button_JJ button = GameObject.Find(ConnectButtons[i]).GetComponent<Button_JJ>();
            int counter = 0;
            foreach (string groupName in button.parents)
            {
                if (groupName != this.seat)
                {
                    if (GameObject.Find(groupName).GetComponent<GroupBtn_JJ>().ChipValue > 0)
                    {
                        counter++;
                    }
                }
            }


            if (counter > 0 || button.betButtonValue > 0)
            {
                button.EnableBetBG(true);
            }
            else
            {

                button.EnableBetBG(false);
            }
        }



        // When no single or group bets remain, Clear, Double and Remove are disabled, and Repeat
        // is offered only if bets from a previous round are stored.
        if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count <= 0)
        {
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, false);
            gameS.EnableGameButtons(GameUtil.ButtonType.REMOVE, false);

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

    /// <summary>
    /// Takes back the newest increment and shows chip as the new total without pushing a new
    /// increment. For example, history [20, 30] with lastBet 50 and chip 20 leaves [20] and lastBet
    /// 20. betHistory must not be empty, since LinkedList.RemoveLast throws on an empty list.
    /// </summary>
    public void OnUndo(int chip)
    {
        int bet = betHistory.LastOrDefault();
        betHistory.RemoveLast();

        lastBet -= bet;
        ValueUpdates(chip, true);

        // Once every increment is taken back, the group is reset through Clear.
        if (betHistory.Count <= 0)
        {
            Clear();
            gameS.groupBetDict.Remove(this.gameObject.name);
        }
    }

    /// <summary>
    /// Shows chip as this group's total on all three displays; a value of zero or less resets the
    /// group through Clear instead.
    /// </summary>
    public void ValueUpdates(int chip, bool undo = false)
    {
        ChipValue = chip;

        if (chip > 0)
        {
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
            valueChipG.transform.GetChild(1).GetComponent<Text>().text = "";
            valueChipG.GetComponent<Image>().enabled = true;

            transform.GetChild(3).GetComponent<Image>().enabled = true;
            transform.GetChild(3).GetChild(0).GetComponent<Text>().text = chip.ToString();
            transform.GetChild(3).GetChild(1).GetComponent<Text>().text = "";

            wheelButton.GetChild(3).GetComponent<Image>().enabled = true;
            wheelButton.GetChild(3).GetChild(0).GetComponent<Text>().text = chip.ToString();
            wheelButton.GetChild(3).GetChild(1).GetComponent<Text>().text = "";

            // Connected positions without their own bet get their background turned on to show
            // that the group covers them; positions with their own bet are left unchanged.
            for (var i = 0; i < ConnectButtons.Length; i++)
            {
                Button_JJ button = GameObject.Find(ConnectButtons[i]).GetComponent<Button_JJ>();

                if (button.betButtonValue <= 0)
                {
                    button.EnableBetBG(true);
                }
            }


            betButtonChipUpdate();

            // Only new bets record history: the increment is the new total minus the previous one,
            // so lastBet 20 and chip 50 pushes 30 and sets lastBet to 50. OnUndo passes true so
            // the popped increment is not pushed back.
            if (!undo)
            {
                int bet = chip - lastBet;
                betHistory.AddLast(bet);
                lastBet = chip;
            }

            // Any positive group total makes Double, Clear and Remove available.
            gameS.EnableGameButtons(GameUtil.ButtonType.DOUBLE, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.CLEAR, true);
            gameS.EnableGameButtons(GameUtil.ButtonType.REMOVE, true);
            gameS.SwitchDoubleBtn(true);
        }

        else
        {
            Clear();
        }
    }




    /// <summary>
    /// value history clear helper method.
    /// </summary>
    public void clearV()
    {

        // Zeroes the per-button counters and drops the chip history, leaving betHistory and
        // ChipValue unchanged.
        for (int i = 0; i < childBetValue.Length; i++)
        {
            childBetValue[i] = 0;
        }
        chipValueHistory.Clear();
    }





    /// <summary>
    /// Picks the chip sprite by walking all chips and keeping the last one whose value does not
    /// exceed ChipValue. With chips 10, 50 and 100 in that order and a value of 75, the 50 sprite
    /// is used. A value below every chip leaves the sprites unchanged.
    /// </summary>
    private void betButtonChipUpdate()
    {
        int value = ChipValue;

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
    /// helper method to update the displayed group bet total.
    /// </summary>
    public void UpdateTotalAmount()
    {



        // GetTotalWinAmt is recomputed on each use; a total of 0 shows the "Play" label with the
        // chip hidden. Only valueChipG and child 3 are refreshed here, so the wheelButton display
        // keeps its previous content.
        valueChipG.transform.GetChild(0).GetComponent<Text>().text = (GetTotalWinAmt() > 0) ? GetTotalWinAmt().ToString() : "";
        valueChipG.transform.GetChild(1).GetComponent<Text>().text = (GetTotalWinAmt() > 0) ? "" : "Play";
        valueChipG.GetComponent<Image>().enabled = (GetTotalWinAmt() > 0);




        transform.GetChild(3).GetComponent<Image>().enabled = (GetTotalWinAmt() > 0);
        transform.GetChild(3).GetChild(0).GetComponent<Text>().text = (GetTotalWinAmt() > 0) ? GetTotalWinAmt().ToString() : "";
        transform.GetChild(3).GetChild(1).GetComponent<Text>().text = (GetTotalWinAmt() > 0) ? "" : "Play";
        transform.GetChild(3).GetChild(0).GetComponent<Text>().color = Color.black;

        betButtonChipUpdate();

    }

    /// <summary>
    /// helper method to get the group bet total.
    /// </summary>
    /// <returns></returns>
    public int GetTotalWinAmt()
    {
        // Returns the sum of chipValueHistory only when every checked connected seat has a
        // positive bet and GroupbetCount is above zero; otherwise it returns 0, as it does when
        // there are no connected buttons. For example, history [10, 50] with all seats betted and
        // a count of 2 gives 60.
        int total = 0;

        if (childBetValue.Length != 0)
        {
            // childBets refers to the same array as childBetValue; temp ends as its smallest entry
            // and plays no part in the total.
            childBets = childBetValue;
            temp = childBets[0];
            foreach (int i in childBets)
            {
                if (i < temp)
                    temp = i;
            }

            if (hasAllConnectbuttons())
            {

                if (GroupbetCount > 0)
                {
                    foreach (int value in chipValueHistory)
                    {
                        total += value;
                    }
                }
                else
                {
                    total = 0;
                }

            }
            else
            {
                total = 0;
            }
        }


        return total;

    }

    /// <summary>
    /// to check for all the connected buttons are available.
    /// 
    /// </summary>
    /// <returns></returns>
    bool hasAllConnectbuttons()
    {
        // True only when each of the first three (row) or four (otherwise) ConnectButtons names
        // has an entry in seatBetDict above zero; TryGetValue yields 0 for a missing name, so that
        // seat fails both checks.
        bool hasAll = false;

        if (this.row)
        {

            int betCalue1;
            gameS.seatBetDict.TryGetValue(ConnectButtons[0], out betCalue1);
            int betCalue2;
            gameS.seatBetDict.TryGetValue(ConnectButtons[1], out betCalue2);
            int betCalue3;
            gameS.seatBetDict.TryGetValue(ConnectButtons[2], out betCalue3);

            if (gameS.seatBetDict.ContainsKey(ConnectButtons[0]) && gameS.seatBetDict.ContainsKey(ConnectButtons[1]) && gameS.seatBetDict.ContainsKey(ConnectButtons[2]))
            {
                if (betCalue1 > 0 && betCalue2 > 0 && betCalue3 > 0)
                {
                    hasAll = true;
                }
                else
                {
                    hasAll = false;
                }

            }
            else
            {
                hasAll = false;
            }




        }
        else
        {
            int betCalue1;
            gameS.seatBetDict.TryGetValue(ConnectButtons[0], out betCalue1);
            int betCalue2;
            gameS.seatBetDict.TryGetValue(ConnectButtons[1], out betCalue2);
            int betCalue3;
            gameS.seatBetDict.TryGetValue(ConnectButtons[2], out betCalue3);
            int betCalue4;
            gameS.seatBetDict.TryGetValue(ConnectButtons[3], out betCalue4);

            if (gameS.seatBetDict.ContainsKey(ConnectButtons[0]) && gameS.seatBetDict.ContainsKey(ConnectButtons[1]) && gameS.seatBetDict.ContainsKey(ConnectButtons[2]) && gameS.seatBetDict.ContainsKey(ConnectButtons[3]))
            {
                if (betCalue1 > 0 && betCalue2 > 0 && betCalue3 > 0 && betCalue4 > 0)
                {
                    hasAll = true;
                }
                else
                {
                    hasAll = false;
                }
            }
            else
            {
                hasAll = false;

            }
        }



        return hasAll;
    }




    public void ClearPlay(bool enable)
    {
        // Hides the "Play" label on valueChipG and wheelButton only when enable is true and the
        // label currently reads "Play"; false does nothing.
        if (valueChipG.transform.GetChild(1).GetComponent<Text>().text == "Play")
        {
            if (enable)
            {

                valueChipG.transform.GetChild(1).GetComponent<Text>().text = "";
                wheelButton.GetChild(3).GetChild(1).GetComponent<Text>().text = "";


            }
        }

    }

    private void OnDestroy()
    {
        // Empties the history and takes this group out of the shared static list, so a destroyed
        // button is not left in it.
        if (this.betHistory != null)
        {
            betHistory.Clear();
        }


        GameJJ.grpBetButtons.Remove(this);

    }
}
