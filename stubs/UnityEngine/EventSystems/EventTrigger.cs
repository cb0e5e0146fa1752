// Stand-in for Unity's UnityEngine.EventSystems.EventTrigger: only switched on and off by the game.
namespace UnityEngine.EventSystems;

public class EventTrigger : MonoBehaviour
{
}
