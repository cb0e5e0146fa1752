/*
 * Shows one bet tray's status: it prefixes the given text with "PLAY: " or "WIN: " and turns the
 * play and win highlight objects on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonTray_TC : MonoBehaviour
{
    public GameObject playHightlight;
    public GameObject winHightlight;
    public Text PlayTxt;
    public Text winTxt;

    public void UpdateWin(string text)
    {
        winTxt.text = "WIN: " + text;
    }
    public void UpdatePlay(string text)
    {
        PlayTxt.text = "PLAY: " + text;
    }

    public void EnableWinHightlight(bool enable)
    {
        winHightlight.SetActive(enable);
    }
    public void EnablePlayHightlight(bool enable)
    {
        playHightlight.SetActive(enable);
    }
}
