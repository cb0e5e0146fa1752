using UnityEngine;
using UnityEngine.UI;

public class WheelCentre_STW : MonoBehaviour {

    /// <summary>
    /// Callback for animation end
    /// </summary>
    public void OnAnimComplete()
    {
        transform.parent.GetComponentInParent<WheelController_STW>().ShowBonusOnSpin();  
    }
}
