/*
 * Shows the win panel with the total chips and the single, double and triple breakdown, then hides
 * it after four seconds.
 */
using UnityEngine;
using UnityEngine.UI;
public class Windialog_TC : MonoBehaviour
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
        // Invoke follows scaled time, and each call schedules its own hide, so a pending earlier
        // hide can close a panel reopened in the meantime.
        Invoke(nameof(DisablePanel), 4.0f);
    }

    internal void DisablePanel()
    {
        this.gameObject.SetActive(false);
    }
}
