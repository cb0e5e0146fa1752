/*
 * Fills one history row's labels from a GameHistory entry; the caller passes the serial number,
 * and any win above zero reads WIN, otherwise LOSE.
 */
using SC1;
using UnityEngine;
using UnityEngine.UI;


namespace SC1
{
    public class HistoryItem_SC : MonoBehaviour
    {
        public Text sNoTxt, gameIDTxt, playTxt, winTxt, resultTxt;
        

        public void UpdateHistory(int sNo, GameUtil.GameHistory gameHistroy)
        {
            sNoTxt.text = sNo.ToString();
            gameIDTxt.text = gameHistroy.gameId;
            playTxt.text = gameHistroy.playedChips.ToString();
            winTxt.text = gameHistroy.winChips.ToString();
            resultTxt.text = gameHistroy.winChips > 0 ? "WIN" : "LOSE";
        }
    }
}
