// Stand-in for LeanTween's LTDescr: one tween, linear on engine time, with the loop and callback settings src uses.
using System;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject target;
    internal bool removed;
    internal Action onComplete;
    internal bool orientToPath;
    internal bool moveCurvedLocal;
    private readonly float time;
    private readonly Func<Action<float>> begin;
    private Action<float> apply;
    private float passed;
    private float direction = 1f;
    private LeanTweenType loopType = LeanTweenType.once;
    private int loopCount;

    // begin runs on the tween's first frame: it reads the start value and returns the setter of a 0..1 ratio.
    internal LTDescr(GameObject target, float time, Func<Action<float>> begin)
    {
        this.target = target;
        this.time = time;
        this.begin = begin;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // As LeanTween: each leg counts, so int.MaxValue (overflowing) or 0 loops run until cancelled.
    public LTDescr setLoopPingPong(int loops)
    {
        loopType = LeanTweenType.pingPong;
        loopCount = loops == -1 ? loops : unchecked(loops * 2);
        return this;
    }

    // Any loop type but once, with no repeat count, loops until cancelled.
    public LTDescr setLoopType(LeanTweenType loopType)
    {
        this.loopType = loopType;
        return this;
    }

    // n passes then the end (negative: until cancelled).
    public LTDescr setRepeat(int repeat)
    {
        loopCount = repeat;
        if ((repeat > 1 || repeat < 0) && loopType == LeanTweenType.once)
        {
            loopType = LeanTweenType.clamp;
        }
        return this;
    }

    public LTDescr setOrientToPath(bool doesOrient)
    {
        orientToPath = doesOrient;
        return this;
    }

    public LTDescr setMoveCurvedLocal()
    {
        moveCurvedLocal = true;
        return this;
    }

    // Advances one frame; true when the tween has ended.
    internal bool Tick(float dt)
    {
        if (apply == null)
        {
            apply = begin();
        }
        // A leg ends on the frame nearest its length, whatever the float sums of the frame times.
        passed += dt * direction;
        bool legDone = direction > 0f ? passed >= time - dt * 0.5f : passed <= dt * 0.5f;
        if (legDone)
        {
            passed = direction > 0f ? time : 0f;
        }
        apply(time > 0f ? passed / time : (direction > 0f ? 1f : 0f));
        if (!legDone)
        {
            return false;
        }
        if (loopType == LeanTweenType.once || loopCount == 1)
        {
            return true;
        }
        if (loopCount > 1)
        {
            loopCount--;
        }
        if (loopType == LeanTweenType.pingPong)
        {
            direction = -direction;
        }
        else
        {
            passed = 0f;
        }
        return false;
    }
}
