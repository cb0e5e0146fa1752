// Stand-in for the SmartFox client's SFSErrorCodes: custom texts that replace the server's message of a login error code.
using System.Collections.Generic;

namespace Sfs2X.Util
{
    public static class SFSErrorCodes
    {
        private static readonly Dictionary<int, string> messages = new Dictionary<int, string>();

        public static void SetErrorMessage(int code, string message)
        {
            messages[code] = message;
        }

        internal static string GetErrorMessage(int code, string serverMessage)
        {
            string message;
            return messages.TryGetValue(code, out message) ? message : serverMessage;
        }
    }
}
