/*
 * Spins this transform about Z so that a result number ends on its slot. Both start methods map
 * the number through gameItemNumber, add whole turns, and run SpinTheWheel, which eases with only
 * the first animation curve. Only the timed spin raises OnSpinComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Wheel_JJ : MonoBehaviour
{
    float anglePerItem;
	public List<int> prize;


	public List<AnimationCurve> animationCurves;

	public bool clockwise;

	public int[] gameItemNumber;
	int itemNumber;

	private float maxAngle;

    public int randomTime;

    public float swNum;
    public System.Action<string> OnSpinComplete;

    void Awake()
    {
		// For example, 12 prizes give 30 degrees per slot.
		anglePerItem = 360f / prize.Count;
    }

    public void StartRotation(string number)
    {
		itemNumber = gameItemNumber[int.Parse(number)];

		if (clockwise)
		{
			// For example, randomTime 3 and slot 4 at 30 degrees give 1080 + 120 = 1200;
			// counter-clockwise gives -1080 + 120 = -960.
			maxAngle = (360 * randomTime) + (itemNumber * anglePerItem);
		}
		else
		{
			maxAngle = (-360 * randomTime) + (itemNumber * anglePerItem);
		}
        StartCoroutine(SpinTheWheel(swNum * randomTime, maxAngle, number, false));
    }

    public void StartRotationImmediate(string number)
    {
		itemNumber = gameItemNumber[int.Parse(number)];

		if (clockwise)
		{
			maxAngle = (360 * randomTime) + (itemNumber * anglePerItem);
		}
		else
		{
			maxAngle = (-360 * randomTime) + (itemNumber * anglePerItem);
		}
        // A zero duration skips the easing loop, so the wheel snaps straight to the target.
        StartCoroutine(SpinTheWheel(0, maxAngle, number, true));
    }

    IEnumerator SpinTheWheel(float time, float maxAngle, string number, bool immidiate)
    {
        float timer = 0.0f;
        float startAngle = transform.eulerAngles.z;
        // Turns the absolute target into a delta from the current angle, so the wheel ends at the
        // target whatever its start.
        maxAngle = maxAngle - startAngle;
		int animationCurveNumber = 0;

        while (timer < time)
        {
            //to calculate rotation
            float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time);
            transform.eulerAngles = new Vector3(0.0f, 0.0f, angle + startAngle);
            timer += Time.deltaTime;
            yield return 0;
        }

        if (!immidiate)
        {
            // This fires before the final snap below, so listeners run while the wheel may still
            // be one frame short of the target.
            OnSpinComplete?.Invoke(number);
        }

        transform.eulerAngles = new Vector3(0.0f, 0.0f, maxAngle + startAngle);
    }

    internal void Reset()
    {
        transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
    }
}
