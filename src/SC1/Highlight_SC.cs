/*
 * Shows or hides the win highlight: ShowResult activates this object and its frame and plays the
 * frame's frameAnim state, and ResetResult hides both.
 */
using SC1;
using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
    public class Highlight_SC : MonoBehaviour
    {
        public GameObject highlightFrame, HighLightBG;

        public void ResetResult()
        {
            highlightFrame.SetActive(false);
            gameObject.SetActive(false);
        }

        internal void ShowResult(int wheelIndex, string winNum)
        {
            gameObject.SetActive(true);
            highlightFrame.SetActive(true);
            highlightFrame.GetComponent<Animator>().Play("frameAnim");
        }
    }
}
