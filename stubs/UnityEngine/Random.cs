// Stand-in for Unity's UnityEngine.Random: ranges drawn from one shared System.Random.
namespace UnityEngine;

public static class Random
{
    private static readonly System.Random rng = new System.Random();

    /// <summary>An int in [min, max); min when max is not above min, as in Unity.</summary>
    public static int Range(int min, int max)
    {
        return max > min ? rng.Next(min, max) : min;
    }

    /// <summary>A float in [min, max].</summary>
    public static float Range(float min, float max)
    {
        return min + (float)rng.NextDouble() * (max - min);
    }
}
