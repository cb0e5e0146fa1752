/*
 * Shows a message popup that grows from zero to full size over half a second. Closing shrinks it
 * back to zero and deactivates the object once the shrink completes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RT1 {
    public class PopupRT : MonoBehaviour {

        public GameObject popUp;
        public Text msgTxt;
        public Button closeBtn;

        void Awake () {
            // cross button
            closeBtn.onClick.RemoveAllListeners ( );
            closeBtn.onClick.AddListener ( ClosePopup );
        }

        public void EnablePopup ( string data ) {
            // A close still shrinking would hide the popup opened again.
            LeanTween.cancel(popUp);
            gameObject.SetActive(true);
            msgTxt.text = data;
            popUp.transform.localScale = Vector3.zero;
            LeanTween.scale(popUp, new Vector3(1,1,1), 0.5f);
        }

        public void ClosePopup ()
        {
            // The object stays active until the shrink ends. A new EnablePopup cancels that shrink
            // so the pending deactivation never runs.
            LeanTween.scale(popUp, Vector3.zero, 0.5f).setOnComplete(()=>{
                gameObject.SetActive(false);
            });
        }
    }
}
