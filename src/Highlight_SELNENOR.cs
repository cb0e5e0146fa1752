/*
 * Shows the winning number of one wheel in that wheel's highlight, whose first child holds the
 * text. ResetResult hides and clears both highlights and the frame; ShowResult shows one of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Highlight_SELNENOR : MonoBehaviour
{

    public Transform outerHightlight;
    public Transform innerHightlight;
    [Space]
    public GameObject highlightFrame;

    public void ResetResult()
    {
        outerHightlight.gameObject.SetActive(false);
        innerHightlight.gameObject.SetActive(false);
        outerHightlight.GetChild(0).GetComponent<Text>().text = "";
        innerHightlight.GetChild(0).GetComponent<Text>().text = "";
        highlightFrame.SetActive(false);
    }

    /// <summary>
    /// Index 0 fills the outer highlight and index 1 fills the inner one, and only the inner one
    /// turns the frame on. Any other index changes nothing.
    /// </summary>
    internal void ShowResult(int wheelIndex, string winNum)
    {
        switch (wheelIndex)
        {
            case 0://outerhighlight
                outerHightlight.gameObject.SetActive(true);
                outerHightlight.GetChild(0).GetComponent<Text>().text = winNum;
                break;
            case 1://innerhighlight
                innerHightlight.gameObject.SetActive(true);
                innerHightlight.GetChild(0).GetComponent<Text>().text = winNum;
                highlightFrame.SetActive(true);
                break;
        }
    }
}
