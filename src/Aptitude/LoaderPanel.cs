// The loading panel shown while a game opens or closes: a progress bar and a text.
using UnityEngine;
using UnityEngine.UI;

namespace Aptitude {
    public class LoaderPanel : MonoBehaviour {
        public Image progressBar;
        public Text loadingTxt;

        public void SetProgress(float progress) {
            progressBar.fillAmount = progress;
        }

        public void SetLoadingTxt(string text) {
            loadingTxt.text = text;
        }
    }
}
