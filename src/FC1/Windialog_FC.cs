// The FC win dialog: shows the chips won for a few seconds, like SC1's Windialog_SC.
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    public class Windialog_FC : MonoBehaviour
    {
        public Text winTxt;
        public Text winSingleTxt;

        public void SetWinData(int winChips, GameUtil.TotalWinAmount totalWin)
        {
            gameObject.SetActive(true);
            winTxt.text = winChips.ToString();
            winSingleTxt.text = winChips.ToString();
            this.Invoke("DisablePanel", 4f);
        }

        internal void DisablePanel()
        {
            gameObject.SetActive(false);
        }
    }
}
