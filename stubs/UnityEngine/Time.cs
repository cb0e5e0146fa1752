// Stand-in for Unity's UnityEngine.Time: simulated engine time, advanced one fixed step a frame by EngineDriver.
namespace UnityEngine;

public static class Time
{
    public static float time => (float)EngineDriver.now;

    public static float deltaTime => EngineDriver.DeltaTime;

    public static float smoothDeltaTime => EngineDriver.DeltaTime;

    /// <summary>Engine time too, so that waits measured with it follow simulated frames.</summary>
    public static float realtimeSinceStartup => (float)EngineDriver.now;
}
