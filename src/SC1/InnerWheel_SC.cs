/*
 * Hides itself on request, and on OnXAnimComplete asks the nearest WheelController_SC among its
 * parents to show the spin bonus.
 */
using UnityEngine;

namespace SC1
{
    public class InnerWheel_SC : MonoBehaviour
    {
        private GameSC gameS { get { return GetComponentInParent<GameSC>(); } }

        public void DisableObject()
        {
            gameObject.SetActive(false);
        }
        private void OnXAnimComplete()
        {
            transform.GetComponentInParent<WheelController_SC>().ShowBonusOnSpin();
        }
    }
}
