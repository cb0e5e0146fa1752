// Stand-in for Unity's UnityEngine.Mathf: the float helpers the game uses.
using System;

namespace UnityEngine;

public static class Mathf
{
    public static float Floor(float f)
    {
        return (float)Math.Floor(f);
    }

    public static int CeilToInt(float f)
    {
        return (int)Math.Ceiling(f);
    }

    public static float Cos(float f)
    {
        return (float)Math.Cos(f);
    }

    public static float Sin(float f)
    {
        return (float)Math.Sin(f);
    }

    public static float Clamp01(float value)
    {
        return value < 0f ? 0f : value > 1f ? 1f : value;
    }

    public static int Min(int a, int b)
    {
        return a < b ? a : b;
    }
}
