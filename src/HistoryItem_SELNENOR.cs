/*
 * Fills one history row with its serial number, game id, played chips, won chips and a balance.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryItem_SELNENOR : MonoBehaviour
{
    public Text sNoTxt;
    public Text gameIDTxt;
    public Text playTxt;
    public Text winTxt;
    public Text balTxt;
    public void UpdateHistory(int sNo, GameUtil.GameHistory gameHistroy)
    {
        sNoTxt.text = sNo.ToString();
        gameIDTxt.text = gameHistroy.gameId;
        playTxt.text = gameHistroy.playedChips.ToString();
        winTxt.text = gameHistroy.winChips.ToString();
        // The balance is played minus won, so a row with 100 played and 30 won shows 70.
        balTxt.text = (gameHistroy.playedChips - gameHistroy.winChips).ToString();
    }
}
