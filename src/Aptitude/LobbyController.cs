// The lobby panel: one button per assigned room; a click joins that room.
using UnityEngine;
using UnityEngine.UI;

namespace Aptitude {
    public class LobbyController : MonoBehaviour {
        public GameObject roomButtonPrefab;
        public Transform roomContainer;

        /// <summary>
        /// This rebuilds the room list on each lobby join. The old buttons are destroyed first, so
        /// joining again does not leave duplicates.
        /// </summary>
        public void OnLobbyJoined() {
            UIManager.Instance.ChangeState(LobbyState.LOBBY);
            foreach(Transform oldButton in roomContainer) {
                Destroy(oldButton.gameObject);
            }
            foreach(string room in GameController.Instance.assginedGames) {
                // Empty entries in the assigned list get no button.
                if(room == "") {
                    continue;
                }
                string roomName = room;
                // The clone is activated whatever the prefab's own active state is. Each listener
                // captures roomName, the name this button was made for.
                GameObject roomButton = Instantiate(roomButtonPrefab, roomContainer);
                roomButton.name = roomName;
                roomButton.SetActive(true);
                // The label is read from the button's first child, so the prefab must have a Text
                // component there.
                roomButton.transform.GetChild(0).GetComponent<Text>().text = roomName;
                roomButton.GetComponent<Button>().onClick.AddListener(() => SFSConnect.Instance.JoinRoom(roomName));
            }
        }
    }
}
