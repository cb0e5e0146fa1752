// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: a GET answered by WebTransport, done one frame after sending.
namespace UnityEngine.Networking;

public class UnityWebRequest
{
    private readonly string url;
    private WebAnswer answer;
    private int doneFrame = int.MaxValue;

    private UnityWebRequest(string url)
    {
        this.url = url;
    }

    public static UnityWebRequest Get(string url)
    {
        return new UnityWebRequest(url);
    }

    public UnityWebRequestAsyncOperation SendWebRequest()
    {
        // Fetches synchronously, yet reports done only from the next frame, unlike Unity's real
        // network timing.
        answer = WebTransport.Get(url);
        doneFrame = EngineDriver.frameCount + 1;
        downloadHandler.bytes = answer.error == null ? answer.data : null;
        return new UnityWebRequestAsyncOperation(doneFrame);
    }

    public bool isDone => EngineDriver.frameCount >= doneFrame;

    public string error => isDone ? answer.error : null;

    public float downloadProgress => isDone ? 1f : 0f;

    public DownloadHandler downloadHandler { get; } = new DownloadHandler();
}
