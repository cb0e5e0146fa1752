using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
    public class Windialog_SC: MonoBehaviour
    {
        
        public Text winTxt;
        public Text winSingleTxt;

        /// <summary>
        /// totalWin is not used; both labels show the same chip count.
        /// </summary>
        public void SetWinData(int winChips, GameUtil.TotalWinAmount totalWin)
        {
            gameObject.SetActive(true);
            
            winTxt.text = winChips.ToString();
            winSingleTxt.text = winChips.ToString();
            // Hides the panel after 4 seconds. A second call within that time queues another
            // Invoke, so the earlier one can hide the panel early.
            this.Invoke("DisablePanel", 4f);
        }
        internal void DisablePanel(){
			gameObject.SetActive(false);
        }
        
    }
}
