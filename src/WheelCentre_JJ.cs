/*
 * When called, invokes ShowBonusOnSpin on the nearest WheelController_JJ above it.
 */
using UnityEngine;

public class WheelCentre_JJ : MonoBehaviour
{
    public void OnAnimComplete()
    {
        transform.GetComponentInParent<WheelController_JJ>().ShowBonusOnSpin();
    }
}
