/*
 * Hides its own object on request; OnXAnimComplete asks the nearest parent WheelController_FC to
 * show the bonus.
 */
using UnityEngine;

namespace FC1
{
    public class InnerWheel_FC : MonoBehaviour
    {
        public void DisableObject()
        {
            gameObject.SetActive(false);
        }

        void OnXAnimComplete()
        {
            transform.GetComponentInParent<WheelController_FC>().ShowBonusOnSpin();
        }
    }
}
