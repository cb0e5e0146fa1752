// Stand-in for Unity's UnityEngine.PlayerPrefs: strings kept in playerprefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public static class PlayerPrefs
{
    private static Dictionary<string, string> values;

    private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

    private static Dictionary<string, string> Values
    {
        get
        {
            if (values == null)
            {
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
            }
            return values;
        }
    }

    public static void SetString(string key, string value)
    {
        Values[key] = value ?? "";
        Directory.CreateDirectory(Application.persistentDataPath);
        // Writes the file on every set, whereas Unity saves on application quit or on
        // PlayerPrefs.Save.
        File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
    }

    public static string GetString(string key)
    {
        return Values.TryGetValue(key, out var v) ? v : "";
    }

    public static bool HasKey(string key)
    {
        return Values.ContainsKey(key);
    }

    /// <summary>Forgets the values in memory; the next use reads the file again.</summary>
    internal static void Unload()
    {
        values = null;
    }
}
