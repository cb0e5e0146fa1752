// Part of the engine stand-in: runs frames on simulated time, resets the engine, and injects input (clicks, typing, keys).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine;

public static class EngineDriver
{
    /// <summary>One frame of simulated time (one FixedUpdate per frame).</summary>
    public const float DeltaTime = 0.02f;

    internal static readonly List<GameObject> roots = new List<GameObject>();
    internal static readonly List<Object> pendingDestroy = new List<Object>();
    internal static int frameCount;
    internal static double now;

    /// <summary>Exceptions caught from messages, coroutines and event handlers, and Debug.LogError texts.</summary>
    public static List<string> Errors { get; } = new List<string>();

    /// <summary>Raised by Reset, after every object is gone: stand-ins clear their static state here.</summary>
    public static event Action OnReset;

    /// <summary>Raised once a frame, after LateUpdate and the end-of-frame destroys.</summary>
    public static event Action OnFrame;

    public static bool QuitRequested { get; internal set; }

    public static IEnumerable<GameObject> Roots => roots.ToArray();

    /// <summary>One frame: Start, FixedUpdate, Update, coroutines, Invokes, LateUpdate, end of frame, destroys, OnFrame.</summary>
    public static void Step()
    {
        frameCount++;
        now = frameCount * (double)DeltaTime;
        Input.NextFrame();
        LifeCycle.StartNew();
        LifeCycle.Tick("FixedUpdate");
        Coroutines.Run(Coroutines.Phase.Fixed);
        LifeCycle.Tick("Update");
        Coroutines.Run(Coroutines.Phase.Normal);
        Invokes.Run();
        LifeCycle.Tick("LateUpdate");
        Coroutines.Run(Coroutines.Phase.EndOfFrame);
        while (pendingDestroy.Count > 0)
        {
            var batch = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (var o in batch)
            {
                LifeCycle.DestroyNow(o);
            }
        }
        try
        {
            OnFrame?.Invoke();
        }
        catch (Exception e)
        {
            LifeCycle.LogException(e);
        }
    }

    public static void RunSeconds(float seconds)
    {
        int frames = (int)Math.Round(seconds / DeltaTime);
        for (int i = 0; i < frames; i++)
        {
            Step();
        }
    }

    /// <summary>Runs frames until done() holds (checked before each frame) or maxSeconds of engine time pass.</summary>
    public static bool RunUntil(Func<bool> done, float maxSeconds)
    {
        int frames = (int)Math.Round(maxSeconds / DeltaTime);
        for (int i = 0; i < frames; i++)
        {
            if (done())
            {
                return true;
            }
            Step();
        }
        return done();
    }

    /// <summary>Runs frames paced to the wall clock until Application.Quit(); then sends OnApplicationQuit.</summary>
    public static void RunRealtime(Action beforeEachFrame)
    {
        var clock = Stopwatch.StartNew();
        double start = now;
        while (!QuitRequested)
        {
            try
            {
                beforeEachFrame?.Invoke();
            }
            catch (Exception e)
            {
                LifeCycle.LogException(e);
            }
            if (QuitRequested)
            {
                break;
            }
            Step();
            double ahead = now - start - clock.Elapsed.TotalSeconds;
            if (ahead > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
        }
        foreach (var root in roots.ToArray())
        {
            foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>())
            {
                LifeCycle.Send(mb, "OnApplicationQuit");
            }
        }
    }

    /// <summary>Forgets every object (no messages), coroutine, invoke, key and error; time back to 0; raises OnReset.</summary>
    public static void Reset()
    {
        foreach (var root in roots.ToArray())
        {
            LifeCycle.Forget(root);
        }
        roots.Clear();
        pendingDestroy.Clear();
        LifeCycle.ticking.Clear();
        Coroutines.all.Clear();
        Invokes.Clear();
        Input.Clear();
        Errors.Clear();
        frameCount = 0;
        now = 0;
        QuitRequested = false;
        EventSystem.current.currentSelectedGameObject = null;
        PlayerPrefs.Unload();
        OnReset?.Invoke();
    }

    /// <summary>A click on go (or, as Unity bubbles it, the nearest parent with a click handler): selects it and calls
    /// its IPointerClickHandlers (Button.onClick if interactable, Toggle flip, game handlers). Nothing on an inactive object.</summary>
    public static void Click(GameObject go, bool right = false)
    {
        if (Object.Dead(go))
        {
            throw new ArgumentException("Click on a missing object");
        }
        if (!go.activeInHierarchy)
        {
            return;
        }
        EventSystem.current.currentSelectedGameObject = go;
        var data = new PointerEventData { button = right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left };
        for (var t = go.transform; t is not null; t = t.parentT)
        {
            var handlers = new List<IPointerClickHandler>();
            foreach (var c in t.go.components)
            {
                if (c is IPointerClickHandler h && (c is not Behaviour b || b.enabledValue))
                {
                    handlers.Add(h);
                }
            }
            if (handlers.Count == 0)
            {
                continue;
            }
            foreach (var h in handlers)
            {
                try
                {
                    h.OnPointerClick(data);
                }
                catch (Exception e)
                {
                    LifeCycle.LogException(e);
                }
            }
            return;
        }
    }

    /// <summary>Sets the text of go's InputField, firing onValueChanged.</summary>
    public static void Type(GameObject go, string text)
    {
        var field = Object.Dead(go) ? null : go.GetComponent<InputField>();
        if (field == null)
        {
            throw new ArgumentException("Type into an object without an InputField");
        }
        EventSystem.current.currentSelectedGameObject = go;
        try
        {
            field.text = text;
        }
        catch (Exception e)
        {
            LifeCycle.LogException(e);
        }
    }

    /// <summary>Input.GetKeyUp and GetKey answer true for this key during the next frame only.</summary>
    public static void PressKey(KeyCode key)
    {
        Input.pending.Add(key);
    }

    /// <summary>"Root/child/grandchild" from the scene roots, inactive objects included; null if missing.</summary>
    public static GameObject Find(string path)
    {
        var parts = path.Split('/', 2);
        foreach (var root in roots.ToArray())
        {
            if (root.name == parts[0])
            {
                var t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (t is not null)
                {
                    return t.go;
                }
            }
        }
        return null;
    }
}
