/*
 * Shows recent draws on a score card, where each history box has three text children, one per
 * digit of the lucky number. Reset blanks those texts and the draw time texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameUtil;

public class ScoreCard_TC : MonoBehaviour
{
	public GameObject drawTimePanel;
	public Text[] drawTimeTxt;
	public Transform[] gamehistoryObjs;
	public void Reset()
	{
		foreach (Text text in drawTimeTxt)
		{
			text.text = "";
		}
		foreach (Transform box in gamehistoryObjs)
		{
			box.GetChild(0).GetComponent<Text>().text = "";
			box.GetChild(1).GetComponent<Text>().text = "";
			box.GetChild(2).GetComponent<Text>().text = "";
		}
	}
	/// <summary>
	/// Box i reads spinHistoryDict[i], so the dictionary needs keys 0 to gamehistoryObjs.Length -
	/// 1, and each luckyNo needs at least three characters, e.g. "472" shows 4, 7 and 2.
	/// </summary>
	internal void ShowSpinHistory(Dictionary<int, SpinHistory> spinHistoryDict)
	{
		for (int i = 0; i < gamehistoryObjs.Length; i++)
		{
			gamehistoryObjs[i].GetChild(0).GetComponent<Text>().text = spinHistoryDict[i].luckyNo.Substring(0, 1);
			gamehistoryObjs[i].GetChild(1).GetComponent<Text>().text = spinHistoryDict[i].luckyNo.Substring(1, 1);
			gamehistoryObjs[i].GetChild(2).GetComponent<Text>().text = spinHistoryDict[i].luckyNo.Substring(2, 1);
		}
	}
}
