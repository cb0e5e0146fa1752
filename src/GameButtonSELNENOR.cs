/*
 * Plays hover animations on the Animator of a game button's first child. Pointer entry plays a
 * forward state chosen by buttonType, and pointer exit plays its reverse. Both handlers do nothing
 * while the Button is not interactable, and ODD, EVEN and unlisted types play nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameButtonSELNENOR : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameUtil.ButtonType buttonType;

    /// <summary>
    /// Animator.Play looks states up by name, so each string here and in OnPointerExit must exactly
    /// match a state in the child's controller.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (GetComponent<Button>().interactable)
        {
            switch (buttonType)
            {
                // ODD and EVEN have no animation, so hovering them leaves the child Animator
                // untouched.
                case GameUtil.ButtonType.ODD:
                    break;
                case GameUtil.ButtonType.EVEN:
                    break;
                case GameUtil.ButtonType.CLEAR:
                    transform.GetChild(0).GetComponent<Animator>().Play("ClearAnim");
                    break;
                case GameUtil.ButtonType.DOUBLE:
                    transform.GetChild(0).GetComponent<Animator>().Play("DoubleAnim");
                    break;
                case GameUtil.ButtonType.TRIPLE:
                    transform.GetChild(0).GetComponent<Animator>().Play("TripleAnim");
                    break;
                case GameUtil.ButtonType.REPEAT:
                    transform.GetChild(0).GetComponent<Animator>().Play("RebetAnim");
                    break;
                case GameUtil.ButtonType.INFO:
                    transform.GetChild(0).GetComponent<Animator>().Play("InfoAnim");
                    break;
            }
        }
    }

    /// <summary>
    /// The interactable check is repeated on exit, so a button disabled while the pointer is over
    /// it stays in its forward state.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (GetComponent<Button>().interactable)
        {
            switch (buttonType)
            {
                case GameUtil.ButtonType.ODD:
                    break;
                case GameUtil.ButtonType.EVEN:
                    break;
                case GameUtil.ButtonType.CLEAR:
                    transform.GetChild(0).GetComponent<Animator>().Play("ClearAnim_Reversed");
                    break;
                case GameUtil.ButtonType.DOUBLE:
                    transform.GetChild(0).GetComponent<Animator>().Play("DoubleAnim_Reverse");
                    break;
                case GameUtil.ButtonType.TRIPLE:
                    transform.GetChild(0).GetComponent<Animator>().Play("TripleAnim_Reverse");
                    break;
                case GameUtil.ButtonType.REPEAT:
                    transform.GetChild(0).GetComponent<Animator>().Play("RebetAnim_Reverse");
                    break;
                case GameUtil.ButtonType.INFO:
                    transform.GetChild(0).GetComponent<Animator>().Play("InfoAnim_Reverse");
                    break;
            }
        }
    }
}
