/*
 * Fills one history row's five Text fields from a GameHistory record: the row number, the game ID,
 * played and won chips, and WIN when won chips exceed zero, otherwise LOSE.
 */
using Aptitude;
using Sfs2X.Entities.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    public class HistoryItem_FC : MonoBehaviour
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
            resultTxt.text = gameHistroy.winChips > 0 ? "WIN" : "LOSE";
        }
    }
}
