/*
 * Spins the wheel and brings a BallR ball onto the winning number's pocket, then reports the
 * result. The coroutine lowers the ball's three parameters in timed steps and polls each frame
 * until the ball is within 5 units of the pocket. It then plays the win or no-win sound through
 * the parent GameR, showing the win dialog only for a positive total. Finally it snaps the ball
 * into the pocket and slows the wheel. The coin effect stays hidden until ThrowCoins.
 */
using System.Collections;
using UnityEngine;

namespace RT1
{
    public class WheelR1 : MonoBehaviour
    {
        [Header("Coins")] public ParticleSystem coinPS;
        [Space] public Transform[] placeHolders;

        public BallR ball;

        public Transform ballStartPos;

        public int[] numbers = new int[]
            {0, 28, 9, 26, 30, 11, 7, 20, 32, 17, 5, 22, 34, 15, 3, 24, 36, 13, 1, 37, 27, 10, 25, 29, 12, 8, 19, 31, 18, 6, 21, 33, 16, 4, 23, 35, 14, 2};

        public int target;

        public GameObject wheelImage;
        public float distance;

        /// <summary>
        /// Resolved through the parents on each access, so the wheel must sit under a GameR.
        /// </summary>
        GameR gameS => this.GetComponentInParent<GameR>();

        private void Awake() {
            coinPS.gameObject.SetActive(false);
        }

        /// <summary>
        /// speed is the duration in seconds of one 360-degree turn, so a bigger value turns slower.
        /// </summary>
        public void StartWheelSpin(int speed) {
            LeanTween.cancel(gameObject);
            LeanTween.cancel(wheelImage);
            LeanTween.rotateAroundLocal(gameObject, Vector3.back, 360, speed).setLoopType(LeanTweenType.clamp);
            LeanTween.rotateAroundLocal(wheelImage, Vector3.back, 360, speed).setLoopType(LeanTweenType.clamp);
        }

        public void StopWheelSpin() {
            ball.gameObject.SetActive(false);
            LeanTween.cancel(gameObject);
            LeanTween.cancel(wheelImage);
        }
        public void ResetWheel() {
            coinPS.gameObject.SetActive(false);
        }
        public void ThrowCoins() {
            coinPS.gameObject.SetActive(true);
            coinPS.Play();
            gameS.PlayMusic(GameUtil.Music.COIN_ANIMATION);
        }

        public void SpinWheelSeq1(string luckyNo, int totalWin) {
            StartCoroutine(startRotation(luckyNo, totalWin));
        }
        IEnumerator startRotation(string luckyNo, int totalWon) {
            StartWheelSpin(2);
            int luckyNumber = int.Parse(luckyNo);
            Transform target_T = placeHolders[luckyNumber];
            ball.transform.position = ballStartPos.position;
            ball.gameObject.SetActive(true);
            // Parenting the ball to the wheel makes it rotate along with the wheel's transform.
            ball.transform.SetParent(transform);

            ball.enabled = true;
            ball.SetballParameters(200, 200, 10);
            ball.gameObject.SetActive(true);
            // The values step from 200/200/10 to 155/155/7 to 130/130/5, after 3 s and then 3 s
            // more. A further 2 s wait means 8 s pass before the first distance check.
            yield return new WaitForSeconds(3f);
            ball.SetballParameters(155, 155, 7);
            yield return new WaitForSeconds(3f);
            ball.SetballParameters(130, 130, 5);
            yield return new WaitForSeconds(2f);
            distance = Vector3.Distance(target_T.position, ball.transform.position);
            while (distance > 5) {
                Debug.Log(distance);
                distance = Vector3.Distance(target_T.position, ball.transform.position);
                yield return null;

            }
            if (totalWon > 0) {
                gameS.PlayMusic(GameUtil.Music.WIN);
                gameS.ShowWindialog(totalWon.ToString());
            } else {
                gameS.PlayMusic(GameUtil.Music.NO_WIN);
            }

            Debug.Log("Distance between ball and target " + Vector3.Distance(target_T.position, ball.transform.position));

            // The ball is parented to the pocket and its local position zeroed, so it sits on the
            // pocket and then turns with the wheel. The slower 5 s spin follows.
            ball.transform.SetParent(target_T);
            ball.enabled = false;
            ball.transform.localPosition = Vector3.zero;
            StartWheelSpin(5);

        }
    }
}
