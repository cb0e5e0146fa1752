/*
 * Fills one report row from a ReportObject, showing chip amounts in fixed-point format and taking
 * the user name from GameController.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using Aptitude;

namespace SC1
{
    public class ReportItem_SC : MonoBehaviour
    {
        public Text dateTxt;
        public Text nameTxt, betTxt, wonTxt, claimTxt, unclaimTxt, endPointTxt, commTxt, ntpTxt, ntpPerTxt;

        internal void UpdateReport(GameUtil.ReportObject reportObj)
        {
            // Endpoints are played minus claimed chips, and NTP percent is ntp * 100 / played: ntp
            // 50 on 1000 played gives 5.00; with 0 played, double division gives NaN or infinity
            // rather than throwing.
            double endPoints = reportObj.playChips - reportObj.claimedChips;
            double ntpPer = (reportObj.ntpPoint * 100) / reportObj.playChips;
            // A positive unclaimed amount is wrapped in a blue rich-text color tag.
            if (reportObj.unclaimedChips > 0)
            {
                unclaimTxt.text = "<color=blue>" + reportObj.unclaimedChips.ToString("F") + "</color>";
            }
            else
            {
                unclaimTxt.text = reportObj.unclaimedChips.ToString("F");
            }
            dateTxt.text= reportObj.date;
            nameTxt.text = GameController.Instance.userName;
            betTxt.text = reportObj.playChips.ToString("F");
            wonTxt.text = reportObj.wonChips.ToString("F");
            claimTxt.text = reportObj.claimedChips.ToString("F");
            endPointTxt.text = endPoints.ToString("F");
            commTxt.text = reportObj.stockezPoint.ToString("F");
            ntpTxt.text = reportObj.ntpPoint.ToString("F");
            ntpPerTxt.text = ntpPer.ToString("F"); 
        }

        
    }
}
