// Stand-in for LeanTween's LeanTweenType: the loop types the LeanTween stand-in runs, and animationCurve, which src passes.
public enum LeanTweenType
{
    once,
    clamp,
    pingPong,
    animationCurve
}
