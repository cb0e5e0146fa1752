// Stand-in for Unity's UnityEngine.Input: keys pressed through EngineDriver.PressKey are up (and held) for one frame.
using System.Collections.Generic;

namespace UnityEngine;

public static class Input
{
    internal static HashSet<KeyCode> pending = new HashSet<KeyCode>();
    internal static HashSet<KeyCode> current = new HashSet<KeyCode>();

    public static bool GetKeyUp(KeyCode key)
    {
        return current.Contains(key);
    }

    public static bool GetKey(KeyCode key)
    {
        return current.Contains(key);
    }

    internal static void NextFrame()
    {
        current = pending;
        pending = new HashSet<KeyCode>();
    }

    internal static void Clear()
    {
        pending.Clear();
        current.Clear();
    }
}
