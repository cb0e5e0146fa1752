/*
 * Spins a roulette wheel and drops a ball into a winning slot. Start sets the angle per prize.
 * startRotation finds the slot whose label matches the number, tweens the ball along a Bezier
 * path, and then settles it into that slot's placeholder. Meanwhile SpinTheWheel turns the wheel
 * by a curve to a final angle. startRotationImmediate sets the ball and wheel without animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RT1 {
    public class SpinWheelRoulette : MonoBehaviour {

        public List<int> prize;
        public List<AnimationCurve> animationCurves;
        private float anglePerItem;
        public int randomTime;
        private int itemNumber;
        public int[] gameItemNumber;
        public int temp;

        public bool plus = true;
        /// <summary>
        /// Slot labels, matched by index with placeHolders.
        /// </summary>
        private string [ ] numbers = 
        {   "37", "27", "10","25","29","12","8","19","31","18",
            "6","21","33","16","4","23","35","14","2","0",
            "28","9","26","30","11","7","20","32","17","5",
            "22","34","15","3","24","36","13","1"};

        //wheel cast spin prog
        private float maxAngle;
        public float swNum;

        public Transform [ ] placeHolders;
        public Transform ball;
        public Transform [ ] ballmovePath;

        void Start () {
            ball.gameObject.SetActive ( false );
            // For example, 36 prizes give 10 degrees per item.
            anglePerItem = 360f / prize.Count;
        }

        public void startRotation(string number, int wheelIndex) 
        {
            try
            {
                {
                    List<Vector3> points = new List<Vector3>();
                    ball.SetParent ( transform.parent );
                    ball.SetSiblingIndex ( 1 );
                    int winNumberIndex = 0;
                    // The last label whose parsed value equals the number wins. If nothing
                    // matches, the index stays 0. A non-numeric number makes int.Parse throw,
                    // which is caught and logged below.
                    for (int i = 0; i < numbers.Length; i++)
                    {
                        if (int.Parse(numbers[i]) == int.Parse(number))
                        {
                            winNumberIndex = i;
                        }
                    }

                    // The path runs from the last waypoint back to the first and then out again.
                    for (int i = ballmovePath.Length - 1; i > -1; i--)
                    {
                        points.Add(ballmovePath[i].localPosition);
                    }
                    for (int i = 0; i < ballmovePath.Length; i++)
                    {
                        points.Add(ballmovePath[i].localPosition);
                    }
                    
                     
                    Debug.Log(number + " " + points.Count + " " + this.gameObject.name);
                    LTBezierPath ltPath = new LTBezierPath(points.ToArray());
                    ball.gameObject.SetActive ( true );
                    // The ball runs the path five times at one second each. It is then parented to
                    // the winning placeholder and eased to its centre over one second.
                    LeanTween.moveLocal(ball.gameObject, ltPath.pts, 1f).setOrientToPath(false).setRepeat(5)
                    .setOnComplete(() => {
                        Debug.Log("Ball Spin Done");
                        LeanTween.cancel(ball.gameObject);
                        ball.gameObject.SetActive ( true );
                        ball.SetParent ( placeHolders[winNumberIndex] );
                        LeanTween.moveLocal(ball.gameObject, new Vector3(0,0,0), 1f).setOnComplete(() => {
                            ball.localPosition = new Vector3 (0,0,0);
                        });
                    });
                    // The wheel's stopping slot comes from gameItemNumber[temp], not from the
                    // number passed in. For example, randomTime 3, item 5 and 10 degrees give
                    // 1130, or -1030 when plus is false.
                    itemNumber = gameItemNumber[this.temp];
                    if ( plus ) {
                        maxAngle = 360 * randomTime + (itemNumber * anglePerItem);
                    } else {
                        maxAngle = (-360 * randomTime) + (itemNumber * anglePerItem);
                    }
                    // The spin lasts swNum times randomTime seconds.
                    StartCoroutine ( SpinTheWheel ( swNum * randomTime , maxAngle, number, wheelIndex) );

                }
            }catch (System.Exception e)
            {
                Debug.Log(e);
            }
        }

        public void startRotationImmediate ( string number, int wheelIndex ) {
            int winNumberIndex = 0;
            for ( int i = 0; i < numbers.Length; i++ ) 
            {
                if ( int.Parse ( numbers[i] ) == int.Parse ( number ) ) {
                    winNumberIndex = i;
                }
            }
            itemNumber = gameItemNumber[temp];
            ball.SetParent ( placeHolders[winNumberIndex] );
            ball.localPosition = Vector3.zero;
            if ( plus ) {
                maxAngle = 360 * randomTime + ( itemNumber * anglePerItem );
            } else {
                maxAngle = ( -360 * randomTime ) + ( itemNumber * anglePerItem );
            }
            ball.gameObject.SetActive ( true );
            // A time of 0 skips the loop in SpinTheWheel, so the wheel jumps to its final angle
            // shifted back two items. For example, 1130 becomes 1110.
            StartCoroutine ( SpinTheWheel ( 0, maxAngle + -( anglePerItem * 2 ), number, wheelIndex ) );
        }

        /// <summary>
        /// Turns the wheel from its current z angle to maxAngle. The curve at timer/time scales the
        /// remaining turn each frame.
        /// </summary>
        private IEnumerator SpinTheWheel(float time, float maxAngle, string number, int wheelIndex) {
            float timer = 0.0f;
            float startAngle = transform.eulerAngles.z;
            // Subtracting the start angle makes the final absolute angle equal the requested one.
            // For example, a start of 30 and a target of 1130 turns 1100 degrees.
            maxAngle -= startAngle;
            while (timer < time) {
                float angle = maxAngle * animationCurves[0].Evaluate ( timer / time );
                transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
                timer += Time.deltaTime;
                yield return 0;
            }
            // Snaps to the exact end, because the loop stops before the curve reaches 1.
            transform.eulerAngles = new Vector3 ( 0.0f, 0.0f, maxAngle + startAngle );
        }
        public bool drawGiz;


        void OnDrawGizmos () {
            if(drawGiz){
                for(int i=0;i<transform.GetChild(0).childCount;i++){
                   
                }
                drawGiz = false;
            }
        }
    }
}
