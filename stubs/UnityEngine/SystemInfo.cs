// Stand-in for Unity's UnityEngine.SystemInfo: a device id that is stable on this machine.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine;

public static class SystemInfo
{
    public static string deviceUniqueIdentifier { get; } =
        Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
}
