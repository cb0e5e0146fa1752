// Stand-in for Unity's UnityEngine.Networking.DownloadHandler: the received body.
namespace UnityEngine.Networking;

public class DownloadHandler
{
    internal byte[] bytes;

    public byte[] data => bytes;
}
