/*
 * Shows the win panel with the total win and its single, double and triple parts, then hides it
 * after four seconds through a name-based Invoke of DisablePanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Windialog_SELNENOR : MonoBehaviour
{
    public Text winTxt;
    public Text winSingleTxt;
    public Text winDoubleTxt;
    public Text winTripleTxt;

    public void SetWinData(int winChips, GameUtil.TotalWinAmount totalWin)
    {
        gameObject.SetActive(true);
        winTxt.text = winChips.ToString();

        winSingleTxt.text = totalWin.singleWin.ToString();

        winDoubleTxt.text = totalWin.doubleWin.ToString();

        winTripleTxt.text = totalWin.tripleWin.ToString();

        Invoke("DisablePanel", 4);
    }

    internal void DisablePanel()
    {
        gameObject.SetActive(false);
    }
}
