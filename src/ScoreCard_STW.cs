/*
 * Shows recent spin results in a row of slots: each slot's background color comes from its lucky
 * number, its first child shows that number and its second child is a bonus badge. Reset makes
 * each slot white, empties its text and hides its badge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreCard_STW : MonoBehaviour
{
    public Transform[] gamehistoryObjs;

    [Space]
    public Sprite[] bonusImages;
    public Color[] numberColors;

    public void Reset()
    {
        foreach (Transform t in gamehistoryObjs)
        {
            t.GetComponent<Image>().color = Color.white;
            t.GetChild(0).GetComponent<Text>().text = "";
            t.GetChild(1).gameObject.SetActive(false);
        }
    }

    internal void ShowSpinHistory(Dictionary<int,GameUtil.SpinHistory> spinHistoryDict)
    {
        for (int i = 0; i < gamehistoryObjs.Length; i++)
        {
            // The dictionary must hold keys 0 to slot count minus 1, or the lookup throws; luckyNo
            // must parse as an integer that indexes numberColors.
            gamehistoryObjs[i].GetChild(0).GetComponent<Text>().text = spinHistoryDict[i].luckyNo;
            gamehistoryObjs[i].GetComponent<Image>().color = numberColors[(int.Parse(spinHistoryDict[i].luckyNo))];

            // A bonusSpin above 1 shows badge bonusImages[bonusSpin - 1], e.g. 3 uses index 2, and
            // lifts the number text by 20; otherwise the badge is hidden and the offset reset to
            // 0.
            if (spinHistoryDict[i].bonusSpin > 1)
            {
                gamehistoryObjs[i].transform.GetChild(1).gameObject.SetActive(true);
                gamehistoryObjs[i].transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 20);
                gamehistoryObjs[i].GetChild(1).GetComponent<Image>().sprite = bonusImages[spinHistoryDict[i].bonusSpin - 1];
            }
            else
            {
                gamehistoryObjs[i].transform.GetChild(1).gameObject.SetActive(false);
                gamehistoryObjs[i].transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            }
        }
    }
}
