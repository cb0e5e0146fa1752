/*
 * Plays the "InfoBtn" animator state when the pointer enters or when PlayAnim is called, and stops
 * and disables the animator when the pointer leaves. While selected is true, all three do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InfoPanelBtn_SELNENOR : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public bool selected;
    public void PlayAnim()
    {
        if (!selected)
        {
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().Play("InfoBtn");
        }

    }

    public void OnPointerEnter(PointerEventData eventData)
    {

        if (!selected)
        {
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().Play("InfoBtn");
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {

        if (!selected)
        {
            GetComponent<Animator>().StopPlayback();
            GetComponent<Animator>().enabled = false;
        }
    }
}
