/*
 * Toggles a highlight frame; ShowResult also activates this object so the frame can appear.
 */
using UnityEngine;

public class Highlight_JJ : MonoBehaviour
{
    public GameObject highlightFrame;

    public void ResetResult()
    {
        highlightFrame.SetActive(false);
    }

    internal void ShowResult(int wheelIndex, string winNum)
    {
        gameObject.SetActive(true);

        highlightFrame.SetActive(true);
    }


}
