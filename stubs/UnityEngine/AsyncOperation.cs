// Stand-in for Unity's UnityEngine.AsyncOperation: done from a given frame on; a coroutine yielding it waits for that.
namespace UnityEngine;

public class AsyncOperation
{
    internal int doneFrame;

    internal AsyncOperation(int doneFrame)
    {
        this.doneFrame = doneFrame;
    }

    public bool isDone => EngineDriver.frameCount >= doneFrame;

    public float progress => isDone ? 1f : 0f;
}
