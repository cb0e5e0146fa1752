/*
 * Forwards OnAnimComplete to the parent WheelController_TC's ShowBonusOnSpin.
 */
using UnityEngine;

public class WheelCentre_TC : MonoBehaviour
{
    public void OnAnimComplete()
    {
        transform.GetComponentInParent<WheelController_TC>().ShowBonusOnSpin();
    }
}
