/*
 * Before hiding itself, turns the scoreCard1 animator and its Image component back on.
 */
using SC1;
using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
    public class HistoryScoreCard_SC : MonoBehaviour
    {
        public Animator scoreCard1;

        public void DisableObject()
        {
            scoreCard1.enabled = true;
            scoreCard1.GetComponent<Image>().enabled = true;
            gameObject.SetActive(false);
        }
    }
}
