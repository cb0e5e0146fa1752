// Stand-in for Unity's UnityEngine.Vector2: a plain pair of floats.
namespace UnityEngine;

public struct Vector2
{
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public override string ToString()
    {
        return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")";
    }
}
