// Stand-in for Unity's UnityEngine.WaitForSecondsRealtime: waits in engine time too (the driver paces it to the clock).
namespace UnityEngine;

public class WaitForSecondsRealtime
{
    internal readonly float seconds;

    public WaitForSecondsRealtime(float time)
    {
        seconds = time;
    }
}
