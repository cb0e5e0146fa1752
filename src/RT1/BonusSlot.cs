/*
 * Scrolls a UI strip vertically while spin is set, jumping it to endPos whenever it passes
 * startPos in the direction of travel, so it loops like a reel. Setting stop ends the spin and
 * tweens the strip to pos[luckyNum] over 0.75 s, with the tween's callback clearing stop. Reset
 * and Init snap the strip to defaultpos or to -250.
 */
using UnityEngine;
namespace RT1
{
    public class BonusSlot : MonoBehaviour
    {
        public bool spin;
        /// <summary>
        /// Stop targets indexed by luckyNum, so luckyNum must be 0 to 8 or the lookup throws; for
        /// example luckyNum 6 settles the strip at y = 0.
        /// </summary>
        public int[] pos = { 400, -500, -400, -300, -200, -100, 0, 100, 200 };
        public bool stop;
        public bool Down;
        public int speed;
        public int luckyNum;
        public float endPos;
        public float startPos;
        public float defaultpos;
        int posIndex;
        void Start()
        {
            spin = false;
        }

        // Update is called once per frame
        void Update()
        {
            if (spin)
            {
                if (Down)
                {
                    // Movement is speed units per second; at speed 1200 and about 60 fps that is
                    // roughly 20 units per frame.
                    transform.Translate(Vector3.down * speed * Time.smoothDeltaTime);
                    // Moving down, reaching startPos or below wraps the strip to endPos; the
                    // upward branch uses the same pair with the comparison reversed.
                    if (transform.GetComponent<RectTransform>().localPosition.y <= startPos)
                    {
                        transform.GetComponent<RectTransform>().localPosition = new Vector3(transform.GetComponent<RectTransform>().localPosition.x, endPos, transform.GetComponent<RectTransform>().localPosition.z);
                    }
                }
                else
                {
                    transform.Translate(Vector3.up * speed * Time.smoothDeltaTime);
                    if (transform.GetComponent<RectTransform>().localPosition.y >= startPos)
                    {
                        transform.GetComponent<RectTransform>().localPosition = new Vector3(transform.GetComponent<RectTransform>().localPosition.x, endPos, transform.GetComponent<RectTransform>().localPosition.z);
                    }
                }
            }
            // stop stays true until a tween completes, so this block runs on every frame until
            // then and issues moveY each time.
            if (stop)
            {
                posIndex = luckyNum;
                if (this.transform.localPosition.y > pos[posIndex])
                {
                    posIndex = luckyNum;
                }
                // Clearing spin first keeps the translation above from moving the strip while it
                // settles.
                spin = false;
                LeanTween.moveY(GetComponent<RectTransform>(), pos[posIndex], .75f).setOnComplete(() =>
                {
                    stop = false;
                }
                );
            }
        }

        /// <summary>
        /// Cancels any settling tween before snapping to defaultpos, otherwise the tween would pull
        /// it back; stop is cleared too, as the cancelled tween's callback no longer does it.
        /// </summary>
        public void Reset()
        {
            LeanTween.cancel(this.gameObject);
            stop = false;
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, defaultpos, this.transform.localPosition.z);
        }

        public void Init()
        {
            // Uses a fixed -250 and ignores defaultpos.
            transform.localPosition = new Vector3(transform.localPosition.x, -250f, transform.localPosition.z);
        }

        public void EnablePanle(bool enable)
        {
            this.gameObject.SetActive(enable);
        }
    }
}
