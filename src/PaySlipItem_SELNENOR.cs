/*
 * Writes one pay slip row's seat, bet and prize into its three text fields as strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaySlipItem_SELNENOR : MonoBehaviour
{
    public Text seatTxt;
    public Text betTxt;
    public Text prizeTxt;

    public void UpdatePaySlip(string seat, int bet, int prize)
    {
        seatTxt.text = seat.ToString();
        betTxt.text = bet.ToString();
        prizeTxt.text = prize.ToString();
    }
}
