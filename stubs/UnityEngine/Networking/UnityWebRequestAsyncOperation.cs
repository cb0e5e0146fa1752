// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestAsyncOperation: done when its request is.
namespace UnityEngine.Networking;

public class UnityWebRequestAsyncOperation : AsyncOperation
{
    internal UnityWebRequestAsyncOperation(int doneFrame) : base(doneFrame)
    {
    }
}
