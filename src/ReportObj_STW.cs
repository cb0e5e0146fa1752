/*
 * Fills one report row from a ReportObject, formatting amounts to two decimals with "F" and taking
 * the user name from GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReportObj_STW : MonoBehaviour
{
    public Text dateTxt, nameTxt, betTxt, wonTxt, claimTxt, unclaimTxt, endPointTxt, commTxt, ntpTxt, ntpPerTxt;

    internal void UpdateReport(GameUtil.ReportObject reportObj)
    {
        // End point is played minus claimed; e.g. 200 played and 50 claimed gives 150.
        double endPoint = (reportObj.playChips - reportObj.claimedChips);
        // NTP as a percent of played, 0 when nothing was played; e.g. ntp 5 of 200 shows 2.50.
        double percent = reportObj.playChips != 0 ? (reportObj.ntpPoint * 100) / (reportObj.playChips) : 0;
        // Only a positive unclaimed amount is wrapped in a blue rich-text tag.
        if (reportObj.unclaimedChips > 0)
        {
            unclaimTxt.text = "<color=blue>" + reportObj.unclaimedChips.ToString("F") + "</color>";
        }
        else
        {
            unclaimTxt.text = reportObj.unclaimedChips.ToString("F");
        }

        dateTxt.text = reportObj.date;
        nameTxt.text = Aptitude.GameController.Instance.userName;
        betTxt.text = reportObj.playChips.ToString("F");
        wonTxt.text = reportObj.wonChips.ToString("F");
        claimTxt.text = reportObj.claimedChips.ToString("F");
        endPointTxt.text = endPoint.ToString("F");
        commTxt.text = reportObj.stockezPoint.ToString("F");
        ntpTxt.text = reportObj.ntpPoint.ToString("F");
        ntpPerTxt.text = percent.ToString("F");
    }
}
