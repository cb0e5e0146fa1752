// Stand-in transport answer for WWW and UnityWebRequest: the body, or an error (null error = success).
namespace UnityEngine.Networking;

public class WebAnswer
{
    public byte[] data;
    public string error;
}
