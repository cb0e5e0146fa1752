// Shows and hides the lobby's bulletin board (UIManager.bulletinBoardPanel).
using UnityEngine;

namespace Aptitude {
    public class BulletinController : MonoBehaviour {
        public void Enable(bool enable) {
            UIManager.Instance.bulletinBoardPanel.SetActive(enable);
        }
    }
}
