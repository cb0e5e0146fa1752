/*
 * Turns a highlight frame on in ShowResult, whatever its arguments, and off in ResetResult.
 */
using Aptitude;
using UnityEngine;
using UnityEngine.UI;

public class Highlight_STW : MonoBehaviour
{
    public GameObject highlightFrame;

    public void ResetResult()
    {
        highlightFrame.SetActive(false);
    }

    internal void ShowResult(int wheelIndex, string winNum)
    {
        highlightFrame.SetActive(true);
    }


}
