/*
 * Hides this background object when DisableObject is called.
 */
using UnityEngine;

namespace SC1
{
    public class HighLightBG_SC : MonoBehaviour
    {
        public void DisableObject()
        {
            gameObject.SetActive(false);
        }


    }
}
