/*
 * Marks a bet spot with a chip image and a highlight panel (the second child) whose first child's
 * Text shows the bet value. EnableChipHighlightValue shows the panel for three seconds. Undo finds
 * the object named by seatNo and forwards to its BetButton or ButtonConnecter, depending on seat.
 * MoveToParent waits one second, slides the chip to its local origin over 2.5 s, then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace RT1
{
    public class BetChip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [HideInInspector]
        public Button undo;
        public bool seat;
        public string seatNo;
        public Text chipHighLightTxt;

        void Start()
        {
            transform.GetChild(1).gameObject.SetActive(false);
            chipHighLightTxt = transform.GetChild(1).GetChild(0).GetComponent<Text>();
        }

        private void Undo()
        {
            // seatNo holds the owning button's object name, so this throws if that object is
            // missing or inactive.
            GameObject g = GameObject.Find(seatNo);
            if (seat)
                g.GetComponent<BetButton>().Undo();
            else
                g.GetComponent<ButtonConnecter>().Undo();
        }
        public void EnableChipHighlightValue()
        {
            transform.GetChild(1).gameObject.SetActive(true);
            // Each call schedules its own hide, so an earlier call can hide the panel before three
            // seconds have passed since a later one.
            Invoke("DisableCH", 3f);
        }
        private void DisableCH()
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void ShowUndo()
        {
        }
        void HideUndo()
        {
            undo.gameObject.SetActive(false);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Must be started with StartCoroutine; calling it directly does nothing.
        /// </summary>
        public IEnumerator MoveToParent()
        {
            yield return new WaitForSeconds(1f);
            LeanTween.moveLocal(gameObject, new Vector3(0f, 0f, 0f), 2.5f).setOnComplete(() =>
            {
                Debug.Log("Created");
                Destroy(this.gameObject);
            }
            );
        }
    }
}
