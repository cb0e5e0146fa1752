// Stand-in for Unity's UnityEngine.WWW: a GET answered by WebTransport at once, done one frame later.
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine;

public class WWW
{
    private readonly WebAnswer answer;
    private readonly int doneFrame;

    public WWW(string url)
    {
        this.url = url;
        answer = WebTransport.Get(url);
        doneFrame = EngineDriver.frameCount + 1;
    }

    public string url { get; }

    public bool isDone => EngineDriver.frameCount >= doneFrame;

    public string text => isDone && answer.data != null ? Encoding.UTF8.GetString(answer.data) : "";

    public string error => isDone ? answer.error : null;
}
