/*
 * Fills one history row's four texts from a serial number and a GameHistory's game ID, played
 * chips and won chips.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryItem_STW : MonoBehaviour
{
    public Text sNoTxt, gameIDTxt, playTxt, winTxt;

    public void UpdateHistory(int sNo, GameUtil.GameHistory gameHistroy)
    {
        this.sNoTxt.text = sNo.ToString();
        this.gameIDTxt.text = gameHistroy.gameId ;
        this.playTxt.text = gameHistroy.playedChips.ToString();
        this.winTxt.text = gameHistroy.winChips.ToString();

    }



}
