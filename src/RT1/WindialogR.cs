/*
 * Shows the given win amount on the dialog's Text element, replacing what was there.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RT1
{
    public class WindialogR : MonoBehaviour
    {
        public Text winTxt;

        public void SetWinAmount(string winAmount) {
            winTxt.text = winAmount;
        }
    }
}
