/*
 * Fills the score card slots with recent spin results. Reset clears the value and suit images
 * (children 0 and 1) of every slot. ShowSpinHistory sets those images from each result's luckyNo,
 * hides the firework child 3, and shows or hides the bonus badge in child 2. Slot i reads
 * spinHistoryDict[i], so the dictionary needs every key from 0 up to one less than the slot count.
 */
using SC1;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
    public class ScoreCard_SC : MonoBehaviour
    {
        public Transform[] gamehistoryObjs;

        [Space]
        public Sprite[] bonusImages;
        public Sprite[] cardValueI;
        public Sprite[] cardSuiteI;

        public void Reset()
        {
            foreach (Transform child in gamehistoryObjs)
            {
                 
                child.GetChild(0).GetComponent<Image>().sprite = null;  //luckyNum
                child.GetChild(1).GetComponent<Image>().sprite = null;  //suite
            }
        }

        internal void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistoryDict)
        {
            for (int i = 0; i < gamehistoryObjs.Length; i++)
            {
                // The first character selects the value sprite and the second the suit: luckyNo 72
                // uses cardValueI[7] and cardSuiteI[2].
                string value = spinHistoryDict[i].luckyNo.Substring(0, 1);
                string suite = spinHistoryDict[i].luckyNo.Substring(1, 1);
                gamehistoryObjs[i].GetChild(0).GetComponent<Image>().sprite = cardValueI[int.Parse(value)]; //luckyNum image
                gamehistoryObjs[i].GetChild(1).GetComponent<Image>().sprite = cardSuiteI[int.Parse(suite)]; //suite image
                gamehistoryObjs[i].GetChild(3).gameObject.SetActive(false);  //firework obj

                // A bonusSpin of 2 shows bonusImages[1], 3 shows bonusImages[2]; 1 or less hides
                // the badge.
                if (spinHistoryDict[i].bonusSpin > 1)  //1 is default not consider as bonus spin
                {
                    gamehistoryObjs[i].transform.GetChild(2).gameObject.SetActive(true);
                     
                        gamehistoryObjs[i].GetChild(2).GetComponent<Image>().sprite = bonusImages[(spinHistoryDict[i].bonusSpin-1)];
                }
                else
                {
                    gamehistoryObjs[i].transform.GetChild(2).gameObject.SetActive(false);
                }
            }
        }
    }
}
