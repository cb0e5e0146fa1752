/*
 * Fills one report row from a ReportObject and derives two values: end points and an ntp
 * percentage.
 */
using UnityEngine.UI;
using UnityEngine;
using Aptitude;

public class ReportItem_JJ : MonoBehaviour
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
		// For example, play 500 and claimed 420 give an end point of 80; ntp 25 gives 25*100/500 =
		// 5, shown as "5.00".
		var endpoint = reportObj.playChips-reportObj.claimedChips;
		var ntpPer = ((reportObj.ntpPoint * 100)/reportObj.playChips);
		// A positive unclaimed amount is wrapped in blue rich-text tags.
		if (reportObj.unclaimedChips > 0)
		{
			unclaimTxt.text = "<color=blue>"+reportObj.unclaimedChips.ToString("F") +"</color>";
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
		ntpPerTxt.text = ntpPer.ToString("F");
	}
}
