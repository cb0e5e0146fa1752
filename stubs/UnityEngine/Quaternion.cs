// Stand-in for Unity's UnityEngine.Quaternion: four stored floats; no rotation maths beyond what the game reads.
using System;

namespace UnityEngine;

public struct Quaternion
{
    public float x;
    public float y;
    public float z;
    public float w;

    public Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

    public static Quaternion LookRotation(Vector3 forward)
    {
        // Rotation about the y then x axes that turns +z onto forward (no roll).
        Vector3 f = forward.normalized;
        double yaw = Math.Atan2(f.x, f.z) / 2, pitch = -Math.Asin(Math.Clamp(f.y, -1f, 1f)) / 2;
        double cy = Math.Cos(yaw), sy = Math.Sin(yaw), cp = Math.Cos(pitch), sp = Math.Sin(pitch);
        return new Quaternion((float)(cy * sp), (float)(sy * cp), (float)(-sy * sp), (float)(cy * cp));
    }
}
