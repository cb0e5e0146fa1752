/*
 * Spins this object about its z axis to land on the item chosen by a number string, easing with
 * the first animation curve, then reports the number through OnSpinComplete. StartRotation
 * animates over swNum × randomTime seconds. StartRotationImmediate snaps to the same end angle
 * without the callback, and Reset returns the rotation to zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace FC1
{
    public class Wheel_FC : MonoBehaviour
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

    public Action<string> OnSpinComplete;

    void Awake()
    {
        // Each prize slot covers an equal arc, so 8 prizes give 45 degrees; prize must be filled
        // before Awake runs.
        anglePerItem = 360f/prize.Count;
    }

    public void StartRotation(string number)
    {
        // The number indexes gameItemNumber to find the slot. The target adds randomTime full
        // turns, signed by clockwise, to the slot angle: randomTime 3 and slot 2 at 45 degrees
        // give 1170 clockwise or -990 otherwise.
        itemNumber = gameItemNumber[int.Parse(number)];

        if (clockwise)
            maxAngle = 360*randomTime + (itemNumber*anglePerItem);
        else
            maxAngle = -360*randomTime + (itemNumber*anglePerItem);

        StartCoroutine(SpinTheWheel(swNum*randomTime, maxAngle, number, false));
    }

    public void StartRotationImmediate(string number)
    {
        itemNumber = gameItemNumber[int.Parse(number)];

        if (clockwise)
            maxAngle = 360*randomTime + (itemNumber*anglePerItem);
        else
            maxAngle = -360*randomTime + (itemNumber*anglePerItem);

        StartCoroutine(SpinTheWheel(0, maxAngle, number, true));
    }

    IEnumerator SpinTheWheel(float time, float maxAngle, string number, bool immidiate)
    {
        float timer = 0.0f;
        float startAngle = transform.eulerAngles.z;
        // The target becomes a change from the current z angle, which eulerAngles reports in the
        // range 0 to 360, so the curve moves the wheel from where it stands; only
        // animationCurves[0] is used.
        maxAngle = maxAngle - startAngle;

        var animationCurveNumber = 0;

        while (timer < time)
        {
            //to calculate rotation
            float angle = maxAngle*animationCurves[animationCurveNumber].Evaluate(timer/time);
            transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
            timer += Time.deltaTime;
            yield return 0;
        }

        // With time 0 the loop is skipped and the wheel jumps straight to the end. The callback
        // runs before the final snap, and only for non-immediate spins.
        if (!immidiate && OnSpinComplete != null)
        {
            OnSpinComplete(number);
        }

        transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
    }

    internal void Reset()
    {
        transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
    }
    

    }
}
