// Stand-in for Unity's UnityEngine.SceneManagement.Scene: only the main scene is loaded; its roots are the engine's.
namespace UnityEngine.SceneManagement;

public struct Scene
{
    internal const string MainName = "Main";

    internal string sceneName;

    public bool isLoaded => sceneName == MainName;

    public GameObject[] GetRootGameObjects()
    {
        return isLoaded ? EngineDriver.roots.ToArray() : new GameObject[0];
    }
}
