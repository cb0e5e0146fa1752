/*
 * Writes one report row from a ReportObject, showing amounts in fixed-point format along with the
 * user name from GameController.
 */
using Aptitude;
using GameUtil;
using UnityEngine;
using UnityEngine.UI;

public class ReportItem_TC : MonoBehaviour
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
	internal void UpdateReport(ReportObject reportObj)
	{
		// End points are played minus claimed chips, e.g. 1000 played and 300 claimed gives 700.
		double endpoint = reportObj.playChips - reportObj.claimedChips;
		// Ntp is shown as a percentage of played chips, or 0 when nothing was played: 50 ntp on
		// 1000 played gives 5.
		double percent = reportObj.playChips != 0 ? (reportObj.ntpPoint * 100) / reportObj.playChips : 0;
		// A positive unclaimed amount is wrapped in a blue rich-text color tag.
		if (reportObj.unclaimedChips > 0)
		{
			unclaimTxt.text = "<color=blue>" + reportObj.unclaimedChips.ToString("F") + "</color>";
		}
		else
		{
			unclaimTxt.text = reportObj.unclaimedChips.ToString("F");
		}
		dateTxt.text = reportObj.date;
		nameTxt.text = GameController.Instance.userName;
		betTxt.text = reportObj.playChips.ToString("F");
		wonTxt.text = reportObj.wonChips.ToString("F");
		claimTxt.text = reportObj.claimedChips.ToString("F");
		endPointTxt.text = endpoint.ToString("F");
		commTxt.text = reportObj.stockezPoint.ToString("F");
		ntpTxt.text = reportObj.ntpPoint.ToString("F");
		ntpPerTxt.text = percent.ToString("F");
	}
}
