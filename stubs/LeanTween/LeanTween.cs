// Stand-in for LeanTween: tweens of stored transform values and alphas, advanced on EngineDriver.OnFrame by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        EngineDriver.OnFrame += Update;
        EngineDriver.OnReset += cancelAll;
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.localPosition;
            return r => go.transform.localPosition = Lerp(from, to, r);
        });
    }

    // Follows the points in order, at even speed along their segments.
    public static LTDescr moveLocal(GameObject go, Vector3[] to, float time)
    {
        return Add(go, time, () => r =>
        {
            if (to.Length > 0)
            {
                go.transform.localPosition = Along(to, r);
            }
        });
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        return Add(go, time, () =>
        {
            float from = go.transform.localPosition.x;
            return r =>
            {
                Vector3 p = go.transform.localPosition;
                go.transform.localPosition = new Vector3(from + (to - from) * r, p.y, p.z);
            };
        });
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        return Add(go, time, () =>
        {
            float from = go.transform.localPosition.y;
            return r =>
            {
                Vector3 p = go.transform.localPosition;
                go.transform.localPosition = new Vector3(p.x, from + (to - from) * r, p.z);
            };
        });
    }

    // The anchored position of a RectTransform; without layout that is its local position.
    public static LTDescr moveY(RectTransform rt, float to, float time)
    {
        return rt == null ? null : moveLocalY(rt.gameObject, to, time);
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.position;
            return r => go.transform.position = Lerp(from, to, r);
        });
    }

    // Towards where the target is on each frame.
    public static LTDescr move(GameObject go, Transform to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.position;
            return r => go.transform.position = Lerp(from, to.position, r);
        });
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.localScale;
            return r => go.transform.localScale = Lerp(from, to, r);
        });
    }

    public static LTDescr scale(RectTransform rt, Vector3 to, float time)
    {
        return rt == null ? null : scale(rt.gameObject, to, time);
    }

    // Turns by add degrees about the axis from the start angles.
    public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float add, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.eulerAngles;
            return r => go.transform.eulerAngles = Lerp(from, new Vector3(from.x + axis.x * add, from.y + axis.y * add, from.z + axis.z * add), r);
        });
    }

    // The alpha of a CanvasGroup on the object, else of its Graphic's colour; with neither it only runs its time.
    // (GameObject.Find(Type) looks without a blank's lazy GetComponent adding one.)
    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        if (rt == null)
        {
            return null;
        }
        GameObject go = rt.gameObject;
        return Add(go, time, () =>
        {
            CanvasGroup group = go.Find(typeof(CanvasGroup)) as CanvasGroup;
            if (group != null)
            {
                float from = group.alpha;
                return r => group.alpha = from + (to - from) * r;
            }
            Graphic graphic = go.Find(typeof(Graphic)) as Graphic;
            if (graphic != null)
            {
                float from = graphic.color.a;
                return r =>
                {
                    Color c = graphic.color;
                    graphic.color = new Color(c.r, c.g, c.b, from + (to - from) * r);
                };
            }
            return r => { };
        });
    }

    // Removes the object's tweens; none of them calls back.
    public static void cancel(GameObject go)
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            if (ReferenceEquals(t.target, go))
            {
                Remove(t);
            }
        }
    }

    public static void cancel(RectTransform rt)
    {
        if (!ReferenceEquals(rt, null))
        {
            cancel(rt.gameObject);
        }
    }

    public static void cancelAll()
    {
        foreach (LTDescr t in tweens)
        {
            t.removed = true;
        }
        tweens.Clear();
    }

    public static bool isTweening(GameObject go)
    {
        return tweens.Exists(t => ReferenceEquals(t.target, go));
    }

    // As LeanTween, no tween for a missing object (so a chained setter throws at the caller).
    private static LTDescr Add(GameObject go, float time, Func<Action<float>> begin)
    {
        if (go == null)
        {
            return null;
        }
        LTDescr t = new LTDescr(go, time, begin);
        tweens.Add(t);
        return t;
    }

    private static void Remove(LTDescr t)
    {
        t.removed = true;
        tweens.Remove(t);
    }

    // Tweens added by a callback start on the next frame; a destroyed object's tweens are dropped without a callback.
    private static void Update()
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            if (t.removed)
            {
                continue;
            }
            if (t.target == null)
            {
                Remove(t);
                continue;
            }
            if (t.Tick(Time.deltaTime))
            {
                Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }

    private static Vector3 Lerp(Vector3 a, Vector3 b, float r)
    {
        return new Vector3(a.x + (b.x - a.x) * r, a.y + (b.y - a.y) * r, a.z + (b.z - a.z) * r);
    }

    private static Vector3 Along(Vector3[] pts, float r)
    {
        float total = 0f;
        for (int i = 1; i < pts.Length; i++)
        {
            total += Vector3.Distance(pts[i - 1], pts[i]);
        }
        float left = total * r;
        for (int i = 1; i < pts.Length; i++)
        {
            float d = Vector3.Distance(pts[i - 1], pts[i]);
            if (left <= d && d > 0f)
            {
                return Lerp(pts[i - 1], pts[i], left / d);
            }
            left -= d;
        }
        return pts[pts.Length - 1];
    }
}
