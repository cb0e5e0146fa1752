// Stand-in for Unity's UnityEngine.Application: settings from the host, and Quit ending the driver's loop.
using System.IO;

namespace UnityEngine;

public static class Application
{
    public static string version { get; private set; } = "1.0";

    public static string identifier { get; private set; } = "com.example.games";

    public static string productName { get; private set; } = "Games";

    public static string persistentDataPath { get; private set; } = Path.Combine(Path.GetTempPath(), "games-data");

    public static bool runInBackground { get; set; }

    /// <summary>Sets what the player settings would hold; PlayerPrefs are read again from the new folder.</summary>
    public static void Configure(string version, string identifier, string productName, string persistentDataPath)
    {
        Application.version = version;
        Application.identifier = identifier;
        Application.productName = productName;
        Application.persistentDataPath = persistentDataPath;
        PlayerPrefs.Unload();
    }

    public static void Quit()
    {
        EngineDriver.QuitRequested = true;
    }

    public static void OpenURL(string url)
    {
        Debug.Log("OpenURL " + url);
    }
}
