// Stand-in for Unity's UnityEngine.AndroidJavaClass: Java classes exist only on Android, so construction throws.
using System;

namespace UnityEngine;

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className)
    {
        throw new Exception("AndroidJavaClass is only available on Android");
    }
}
