/*
 * Shows recent spin results as card value, suit and bonus badges across a fixed array of slots,
 * each slot having three child images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreCard_JJ : MonoBehaviour
{
	public Transform[] gamehistoryObjs;

    [Space]
	public Sprite[] bonusImages;

	public Sprite[] cardValueI;
	public Sprite[] cardSuiteI;


    public void Reset()
    {
        foreach (var item in gamehistoryObjs)
        {
            item.GetChild(0).GetComponent<Image>().sprite = null;
            item.GetChild(1).GetComponent<Image>().sprite = null;
        }
    }

    internal void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistoryDict)
    {
        // Needs keys 0 to Length-1 in the dictionary. The first two characters of luckyNo must be
        // digits that index cardValueI and cardSuiteI.
        for (int i = 0; i < gamehistoryObjs.Length; i++)
        {
			var value = spinHistoryDict[i].luckyNo.Substring(0, 1);
			var suite = spinHistoryDict[i].luckyNo.Substring(1, 1);			
			gamehistoryObjs[i].GetChild(0).GetComponent<Image>().sprite = cardValueI[int.Parse(value)];
			gamehistoryObjs[i].GetChild(1).GetComponent<Image>().sprite = cardSuiteI[int.Parse(suite)];
            // The badge shows only when bonusSpin exceeds 1; bonusSpin 2 selects bonusImages[1],
            // and 0 falls back to index 0.
            gamehistoryObjs[i].GetChild(2).gameObject.SetActive(spinHistoryDict[i].bonusSpin > 1);
			gamehistoryObjs[i].GetChild(2).GetComponent<Image>().sprite = bonusImages[spinHistoryDict[i].bonusSpin == 0 ? 0 : spinHistoryDict[i].bonusSpin - 1];
        }
    }
}
