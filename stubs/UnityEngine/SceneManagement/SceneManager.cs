// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: one main scene; other names are not loaded.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static Scene GetSceneByName(string name)
    {
        return new Scene { sceneName = name };
    }

    public static AsyncOperation UnloadSceneAsync(Scene scene)
    {
        return new AsyncOperation(EngineDriver.frameCount);
    }
}
