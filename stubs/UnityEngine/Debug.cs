// Stand-in for Unity's UnityEngine.Debug: prints only when UNITY_LOG=1; errors are also kept in EngineDriver.Errors.
using System;

namespace UnityEngine;

public static class Debug
{
    internal static readonly bool enabled = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";

    public static void Log(object message)
    {
        if (enabled)
        {
            Console.WriteLine(message);
        }
    }

    public static void LogError(object message)
    {
        EngineDriver.Errors.Add(message?.ToString() ?? "Null");
        if (enabled)
        {
            Console.Error.WriteLine("ERROR: " + message);
        }
    }
}
