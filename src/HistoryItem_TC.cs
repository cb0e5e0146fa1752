/*
 * Fills one history row with its serial number, game id, chips played and won, and end points as
 * played minus won, e.g. 500 played and 120 won shows 380.
 */
using GameUtil;
using UnityEngine;
using UnityEngine.UI;

public class HistoryItem_TC : MonoBehaviour
{
	public Text sNoTxt;
	public Text gameIDTxt;
	public Text playTxt;
	public Text winTxt;
	public Text endTxt;

	public void UpdateHistory(int sNo, GameHistory gameHistroy)
	{
		sNoTxt.text = sNo.ToString();
		gameIDTxt.text = gameHistroy.gameId;
		playTxt.text = gameHistroy.playedChips.ToString();
		winTxt.text = gameHistroy.winChips.ToString();
		endTxt.text = (gameHistroy.playedChips - gameHistroy.winChips).ToString();
	}
}
