/*
 * Animation-event hook that makes the parent wheel controller show its bonus.
 */
using UnityEngine;

public class WheelCentre_SELNENOR : MonoBehaviour
{
    public void OnAnimComplete()
    {
        this.transform.GetComponentInParent<WheelController_SELNENOR>().ShowBonusOnSpin();
    }
}
