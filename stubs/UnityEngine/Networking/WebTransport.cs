// Stand-in transport for WWW and UnityWebRequest: the host registers a handler that answers each GET url.
using System;

namespace UnityEngine.Networking;

public static class WebTransport
{
    public static Func<string, WebAnswer> Handler;

    internal static WebAnswer Get(string url)
    {
        if (Handler == null)
        {
            return new WebAnswer { error = "no transport" };
        }
        try
        {
            return Handler(url) ?? new WebAnswer { error = "no answer" };
        }
        catch (Exception e)
        {
            return new WebAnswer { error = e.Message };
        }
    }
}
