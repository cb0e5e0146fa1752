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
            // Hides the panel after 4 seconds. A second call within that time cancels the
            // earlier Invoke, so the panel stays 4 seconds from the latest call.
            this.CancelInvoke("DisablePanel");
            this.Invoke("DisablePanel", 4f);
        }
        internal void DisablePanel(){
			gameObject.SetActive(false);
        }
        
    }
}
