/*
 * Turns a click on a row or column header into a request for the parent GameSELNENOR game: a bet
 * on all ten seats of that line, or, while the game's removeMode is on, an undo of each bet
 * already placed on those seats. The seat digit comes from the object's name. Seat ids are built
 * from that digit and rowBtn, and checked against the game's seatBetDict.
 */
using Aptitude;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GroupBtn_SELNENOR : MonoBehaviour
{
    public enum ButtonStateG : int
    {
        ENABLE,
        DISABLE
    }
    public bool rowBtn;
    public static int getTotal_S;
    public string seatName;
    GameSELNENOR gameS { get { return GetComponentInParent<GameSELNENOR>(); } }

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(BtnClick);
        // Takes the second character of the GameObject name as the line digit, so the object needs
        // a name of at least two characters.
        seatName = name.Substring(1, 1);
    }

    public void BtnClick()
    {
       
        if (gameS.removeMode)
        {

            gameS.PlayMusic(GameUtil.Music.UNDO);
            Undo();
            return;
        }
       
        gameS.PlayMusic(GameUtil.Music.BUTTON);
        gameS.SendBetArrayRequest(rowBtn, seatName, OnError);
    }

    void Undo()
    {
        Dictionary<string, int> tempDict = new Dictionary<string, int>();
        string seat = null;
        // Builds the ten two-digit seat ids of the line: for a row with digit 3 this gives "30" to
        // "39", and for a column with digit 3 it gives "03", "13" up to "93".
        for (int i = 0; i < 10; i++)
        {
            if (rowBtn)
                seat = (i + (int.Parse(seatName) * 10)).ToString("D2");
            else
                seat = ((i * 10) + int.Parse(seatName)).ToString("D2");

            if (gameS.seatBetDict.ContainsKey(seat))
            {
                Button_SELNENOR tempBtn = null;
                if (GameObject.Find(seat).GetComponent<Button_SELNENOR>())
                {
                    tempBtn = GameObject.Find(seat).GetComponent<Button_SELNENOR>();
                }

                // The amount to undo for each seat is the last entry of that seat's bet history,
                // found through the object named with the seat id. Only seats that already have an
                // entry in seatBetDict go into the request.
                int tempAmt = tempBtn.betHistory.LastOrDefault();
                tempDict.Add(seat, tempAmt);
            }

        }

        gameS.SendUndoGroupBetRequest(tempDict);
    }

    /// <summary>
    /// Turns the two known bet failures into status messages; any other exception type is ignored
    /// here.
    /// </summary>
    public void OnError(Exception e)
    {
        if (e is GameUtil.NotEnoughCoinsException)
        {
            gameS.UpdateStatusMsg(Constants_SELNENOR.NOT_ENOUGH_POINTS);
        }
        if (e is GameUtil.MaxLimitReachedException)
        {
            gameS.UpdateStatusMsg(Constants_SELNENOR.MAX_LIMIT_REACHED);
        }
    }
    /// <summary>
    /// Sums the seatBetDict amounts on the same ten seats as Undo. Seats with no entry add nothing,
    /// so a line with no bets returns 0.
    /// </summary>
    public int GetTotalWinAmt()
    {
        int winAmt = 0;
        string seat = null;
        for (int i = 0; i < 10; i++)
        {
            seat = null;
            if (rowBtn)
                seat = (i + (Convert.ToInt32(seatName) * 10)).ToString("D2");
            else
                seat = ((i * 10) + Convert.ToInt32(seatName)).ToString("D2");
            if (gameS.seatBetDict.ContainsKey(seat))
            {
                winAmt += gameS.seatBetDict[seat];
                
            }

        }
        return winAmt;
    }
}
