/*
 * Shows recent spin results on an array of entries, each with four child texts. Reset blanks all
 * four texts. ShowSpinHistory writes the first digit, the second digit, the whole lucky number and
 * a bonus label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreCard_SELNENOR : MonoBehaviour
{
    public Transform[] gamehistoryObjs;

    public void Reset()
    {
        foreach (Transform histObj in gamehistoryObjs)
        {
            histObj.GetChild(0).GetComponent<Text>().text = "";
            histObj.GetChild(1).GetComponent<Text>().text = "";
            histObj.GetChild(2).GetComponent<Text>().text = "";
            histObj.GetChild(3).GetComponent<Text>().text = "";

        }
    }

    /// <summary>
    /// Needs a dictionary entry for every key from 0 to gamehistoryObjs.Length - 1, and each
    /// luckyNo must have at least two characters, or the lookup or Substring throws.
    /// </summary>
    internal void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistoryDict)
    {
        for (int i = 0; i < gamehistoryObjs.Length; i += 1)
        {            
            gamehistoryObjs[i].GetChild(0).GetComponent<Text>().text = spinHistoryDict[i].luckyNo.Substring(0, 1);
            gamehistoryObjs[i].GetChild(1).GetComponent<Text>().text = spinHistoryDict[i].luckyNo.Substring(1, 1);
            gamehistoryObjs[i].GetChild(2).GetComponent<Text>().text = spinHistoryDict[i].luckyNo;
            gamehistoryObjs[i].GetChild(3).GetComponent<Text>().text = bonusValue(spinHistoryDict[i].bonusSpin);
        }
    }

    /// <summary>
    /// A bonus of 0 or 1 shows "N"; any other value shows the value followed by "X", so 3 gives
    /// "3X".
    /// </summary>
    private string bonusValue(int bonusSpin)
    {
        string bValue = "";

        switch (bonusSpin)
        {
            case 0:
            case 1:
                bValue = "N";
                break;
            default:
                bValue = bonusSpin + "X";
                break;
        }

        return bValue;
    }
}
