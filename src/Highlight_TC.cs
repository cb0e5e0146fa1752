/*
 * Shows the three wheel results in one highlight display. Indices 0 and 1 set only the outer and
 * middle texts, while index 2 sets the inner text and also reveals the highlight object and both
 * frames. ResetResult clears all three texts and hides those objects again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Highlight_TC : MonoBehaviour
{
    [SerializeField] public Transform highlightObj;
    public Text outerHightlightTxt;
    public Text midHightlightTxt;
    public Text innerHightlightTxt;

    [Space]
    [SerializeField] public GameObject highlightFrame;
    public GameObject highlightFrameBG;


    public void ResetResult()
    {
        outerHightlightTxt.text = "";
        midHightlightTxt.text = "";
        innerHightlightTxt.text = "";
        highlightObj.gameObject.SetActive(false);
        highlightFrame.SetActive(false);
        highlightFrameBG.SetActive(false);
    }

    internal void ShowResult(int wheelIndex, string winNum)
    {
        // A wheelIndex outside 0 to 2 changes nothing.
        switch (wheelIndex)
        {
            case 0:
                outerHightlightTxt.text = winNum;
                break;
            case 1:
                midHightlightTxt.text = winNum;
                break;
            case 2:
                innerHightlightTxt.text = winNum;
                highlightObj.gameObject.SetActive(true);
                highlightFrame.SetActive(true);
                highlightFrameBG.SetActive(true);
                break;
        }
    }
}
