/*
 * Shows the win panel with the chip total and single win amount, then hides it four seconds later
 * through Invoke.
 */
using UnityEngine.UI;
using UnityEngine;

public class Windialog_JJ : MonoBehaviour
{
    public Text winTxt;
    public Text winSingleTxt;
    public void SetWinData(int winChips, GameUtil.TotalWinAmount totalWin)
    {
        gameObject.SetActive(true);
        winTxt.text = winChips.ToString();
        winSingleTxt.text = totalWin.singleWin.ToString();
        // Invoke finds DisablePanel by name, so renaming that method stops the panel from hiding.
        Invoke("DisablePanel", 4f);
    }

    internal void DisablePanel()
    {
        gameObject.SetActive(false);

    }
}
