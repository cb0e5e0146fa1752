// Stand-in for LeanTween's LTBezierPath: holds the path points that LeanTween.moveLocal follows.
using UnityEngine;

public class LTBezierPath
{
    public Vector3[] pts;

    public LTBezierPath(Vector3[] pts)
    {
        this.pts = pts;
    }
}
