/*
 * Shows the total and single win amounts in a popup. It appears at scale 0, grows after one second
 * to 1.1 and settles at 1, then three seconds later shrinks away and deactivates.
 */
using UnityEngine;
using UnityEngine.UI;

public class Windialog_STW : MonoBehaviour {
    public Text winTxt;
    public Text winSingleTxt;

    public void SetWinData(int winChips, GameUtil.TotalWinAmount totalWin) {
        gameObject.SetActive(true);
        transform.localScale = new Vector3(0, 0, 0);

        winTxt.text = winChips.ToString();
        winSingleTxt.text = totalWin.singleWin.ToString();

        // Invoked by method name, so renaming ShowPanel breaks it silently. A second call before
        // hiding queues another ShowPanel.
        Invoke("ShowPanel", 1.0f);
    }

    private void ShowPanel() {
        LeanTween.scale(gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.65f).setOnComplete(
            delegate {
                LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.1f);

                Invoke("DisablePanel", 3.0f);
            }
        );
    }

    internal void DisablePanel() {
        LeanTween.scale(gameObject, new Vector3(0f, 0f, 0f), 0.5f).setOnComplete(
            delegate {
                gameObject.SetActive(false);
            }
        );
    }
}
