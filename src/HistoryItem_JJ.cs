/*
 * Fills one history row's text fields from a GameHistory entry, labelling it WIN when winChips is
 * positive and LOSE otherwise, including zero.
 */
using UnityEngine.UI;
using UnityEngine;

public class HistoryItem_JJ : MonoBehaviour
{
    public Text sNoTxt;
    public Text gameIDTxt;
    public Text playTxt;
    public Text winTxt;
    public Text resultTxt;

    public void UpdateHistory(int sNo, GameUtil.GameHistory gameHistroy)
    {
        sNoTxt.text = sNo.ToString();
        gameIDTxt.text = gameHistroy.gameId;
        playTxt.text = gameHistroy.playedChips.ToString();
        winTxt.text = gameHistroy.winChips.ToString();
        resultTxt.text = (gameHistroy.winChips > 0 ? "WIN" : "LOSE");
    }
}
