/*
 * Shows one pay slip row with the seat label and the bet and prize as whole numbers.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaySlipItem_TC : MonoBehaviour
{
	public Text seatTxt;
	public Text betTxt;
	public Text prizeTxt;

	public void UpdatePaySlip(string seat,int bet, int prize)
	{
		seatTxt.text = seat.ToString();
		betTxt.text = bet.ToString();
		prizeTxt.text = prize.ToString();
	}
}
