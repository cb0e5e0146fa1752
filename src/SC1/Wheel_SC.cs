/*
 * Spins a wheel transform around z so it stops on the slot for a given result. Awake divides 360
 * by the prize count to get the slot angle. Both start methods map the result string through
 * gameItemNumber to a slot and add randomTime full turns in the chosen direction. SpinTheWheel
 * eases toward that angle along the first animation curve, then snaps to it, and only the animated
 * spin invokes OnSpinComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SC1
{
    public class Wheel_SC : MonoBehaviour
    {
        private float anglePerItem;
        public List<int> prize;
        public List<AnimationCurve> animationCurves;
        public bool clockwise;
        public int[] gameItemNumber;
        private int itemNumber;
        private float maxAngle;
        public int randomTime;
        public float swNum;
        public System.Action<string> OnSpinComplete;

        private void Awake()
        {
            // 12 prizes give 30 degrees per slot; an empty list gives infinity.
            anglePerItem = 360.0f / prize.Count;
        }

        public void StartRotation(string number)
        {
            // number must parse to an index into gameItemNumber; with randomTime 3 and slot 4 at
            // 30 degrees, maxAngle is 1200 clockwise and -960 otherwise.
            itemNumber = gameItemNumber[int.Parse(number)];

            if (clockwise)
            {
                maxAngle = 360 * randomTime + itemNumber * anglePerItem;
            }
            else
            {
                maxAngle = -360 * randomTime + itemNumber * anglePerItem;
            }
            // The spin lasts swNum seconds per full turn, since the timer advances by
            // Time.deltaTime.
            StartCoroutine(SpinTheWheel(swNum * randomTime, maxAngle, number, false));
        }

        public void StartRotationImmediate(string number)
        {
            itemNumber = gameItemNumber[int.Parse(number)];
            if (clockwise)
            {
                maxAngle = 360 * randomTime + itemNumber * anglePerItem;
            }
            else
            {
                maxAngle = -360 * randomTime + itemNumber * anglePerItem;
            }
            StartCoroutine(SpinTheWheel(0f, maxAngle, number, true));
        }

        IEnumerator SpinTheWheel(float time, float maxAngle, string number, bool immidiate)
        {
            float timer = 0.0f;

            float startAngle = transform.eulerAngles.z;
            // Subtracting the current z angle makes the final absolute angle equal the target:
            // starting at 120 toward 1200, the spin covers 1080.
            maxAngle = maxAngle - startAngle;
            int animationCurveNumber = 0;

            // With time 0, as in StartRotationImmediate, the loop is skipped and the wheel jumps
            // straight to the end angle.
            while (timer < time)
            {
                float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time);

                transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
                timer += Time.deltaTime;
                yield return 0;
            }
            // The callback runs before the final snap below, so it sees the angle from the last
            // animated frame.
            if (!immidiate)
            {
                if (OnSpinComplete != null)
                    OnSpinComplete(number);
            }

            transform.eulerAngles = new Vector3(0, 0f, maxAngle + startAngle);
        }

        internal void Reset()
        {
            transform.eulerAngles = new Vector3(0, 0f, 0);
        }
    }
}
