// Stand-in for Unity's UnityEngine.AndroidJavaObject: Java calls exist only on Android, so every use throws.
using System;

namespace UnityEngine;

public class AndroidJavaObject
{
    public AndroidJavaObject(string className, params object[] args)
    {
        throw new Exception("AndroidJavaObject is only available on Android");
    }

    internal AndroidJavaObject()
    {
    }

    public T Call<T>(string methodName, params object[] args)
    {
        throw new Exception("AndroidJavaObject is only available on Android");
    }

    public void Call(string methodName, params object[] args)
    {
        throw new Exception("AndroidJavaObject is only available on Android");
    }

    public T GetStatic<T>(string fieldName)
    {
        throw new Exception("AndroidJavaObject is only available on Android");
    }

    public T CallStatic<T>(string methodName, params object[] args)
    {
        throw new Exception("AndroidJavaObject is only available on Android");
    }
}
