// Stand-in for Unity's UnityEngine.AnimationCurve: keys (time, value) evaluated by straight lines between them.
namespace UnityEngine;

public class AnimationCurve
{
    private readonly float[] times;
    private readonly float[] values;

    /// <summary>
    /// Only two keys here, whereas Unity's public constructors take any number of Keyframes.
    /// </summary>
    internal AnimationCurve(float t0, float v0, float t1, float v1)
    {
        times = new[] { t0, t1 };
        values = new[] { v0, v1 };
    }

    public float Evaluate(float time)
    {
        if (time <= times[0])
        {
            return values[0];
        }
        for (int i = 1; i < times.Length; i++)
        {
            if (time <= times[i])
            {
                float f = (time - times[i - 1]) / (times[i] - times[i - 1]);
                return values[i - 1] + f * (values[i] - values[i - 1]);
            }
        }
        return values[values.Length - 1];
    }
}
