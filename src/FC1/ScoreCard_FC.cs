/*
 * Shows recent spin results on a row of score slots. Each slot holds a card value text and a suit
 * image under its first child, a bonus badge as its second child, and a third child that is hidden
 * on every update. Values come from gameS.CardValueI and CardSuiteI. Reset blanks only the card
 * text and image, leaving badges as they are.
 */
using System.Collections.Generic;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    public class ScoreCard_FC : MonoBehaviour
    {
        public Transform[] gamehistoryObjs;
        [Space]
        public Sprite[] bonusImages;

        private GameFC gameS { get { return GetComponentInParent<GameFC>(); } }
        
        public void Reset()
        {
            foreach (var historyObj in gamehistoryObjs)
            {
                historyObj.GetChild(0).GetChild(0).GetComponent<Text>().text = null;
                historyObj.GetChild(0).GetChild(1).GetComponent<Image>().sprite = null;
            }
        }

        /// <summary>
        /// The dictionary must hold every key from 0 up to the slot count minus one.
        /// </summary>
        internal void ShowSpinHistory(Dictionary<int, GameUtil.SpinHistory> spinHistoryDict)
        {
            for (var i = 0; i < gamehistoryObjs.Length; i++)
            {
                // luckyNo is a suit digit followed by a one- or two-digit value: "25" gives suit 2
                // and value 5, and "312" gives suit 3 and value 12. Both digit strings are parsed
                // and used as indexes into the card lookup arrays.
                string luckyNo = spinHistoryDict[i].luckyNo.Substring(1, 1);
                string luckySuit = spinHistoryDict[i].luckyNo.Substring(0, 1);

                if (spinHistoryDict[i].luckyNo.Length == 3)
                {
                    luckyNo = spinHistoryDict[i].luckyNo.Substring(1, 2);
                }
                
                gamehistoryObjs[i].GetChild(0).GetChild(0).GetComponent<Text>().text = gameS.CardValueI[int.Parse(luckyNo)];
                gamehistoryObjs[i].GetChild(0).GetChild(1).GetComponent<Image>().sprite = gameS.CardSuiteI[int.Parse(luckySuit)];
                
                gamehistoryObjs[i].GetChild(2).gameObject.SetActive(false);
                
                // A bonus badge shows only when bonusSpin is 2 or more, using
                // bonusImages[bonusSpin - 1]; for example, 3 picks index 2.
                if (spinHistoryDict[i].bonusSpin > 1)
                {
                    gamehistoryObjs[i].GetChild(1).gameObject.SetActive(true);
                    gamehistoryObjs[i].GetChild(1).GetComponent<Image>().sprite = bonusImages[spinHistoryDict[i].bonusSpin - 1];
                }
                else
                {
                    gamehistoryObjs[i].GetChild(1).gameObject.SetActive(false);
                }
            }
        }
    }
}
