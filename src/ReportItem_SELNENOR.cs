/*
 * Fills one report row from a ReportObject, the user name and two values worked out here. Amounts
 * use the fixed-point "F" format.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReportItem_SELNENOR : MonoBehaviour
{
    public Text dateTxt;
    public Text nameTxt;
    public Text betTxt;
    public Text wonTxt;
    public Text claimTxt;
    public Text unclaimTxt;
    public Text endPointTxt;
    public Text commTxt;
    public Text ntpTxt;
    public Text ntpPerTxt;

    internal void UpdateReport(GameUtil.ReportObject reportObj)
    {
        // End points are played minus claimed, and the NTP percentage is NTP times 100 over
        // played: NTP 5 on 200 played gives 2.50.
        double endPointVal = reportObj.playChips - reportObj.claimedChips;
        double ntpPerVal = reportObj.ntpPoint * 100 / reportObj.playChips;

        // A positive unclaimed amount is wrapped in a rich-text blue colour tag; zero or less is
        // shown plain.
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
        claimTxt.text = reportObj.claimedChips.ToString("F"); ;
        endPointTxt.text = endPointVal.ToString("F");
        commTxt.text = reportObj.stockezPoint.ToString("F");
        ntpTxt.text = reportObj.ntpPoint.ToString("F");
        ntpPerTxt.text = ntpPerVal.ToString("F");
    }
}
