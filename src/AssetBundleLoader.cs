/*
 * Loads a prefab from an asset bundle through AssetBundleManager and clones it into the scene,
 * handing the clone to onDownloadSuccess. Start first picks the source URL (testUrl when testBuild
 * is set, otherwise the fixed url) and then waits for the manager's initialization request.
 * DownloadAsset runs InstantiateGameObjectAsync, which waits on the async load operation, clones
 * the prefab unless dontCreate is true, and logs how long the load took.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;

public class AssetBundleLoader : MonoBehaviour
{
    /// <summary>
    /// Searches the scene on every access instead of caching, and yields null when no such
    /// component exists.
    /// </summary>
    public static AssetBundleLoader Instance => UnityEngine.Object.FindObjectOfType<AssetBundleLoader>();
    /// <summary>
    /// Invoked only when the prefab loaded and dontCreate is false, with the new clone as argument.
    /// </summary>
    public Action<GameObject> onDownloadSuccess;

    public string url => "https://games.example/GameAssets/Mobile";
    /// <summary>
    /// Used in place of url only while testBuild is true.
    /// </summary>
    public string testUrl;
    public bool testBuild;

    public string assetBundleName;
    public string assetName;
    public Text infoText;
    public int version = 1;
    private AssetBundle bundle;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so initialization can span frames.
    /// </summary>
    IEnumerator Start()
    {
        yield return StartCoroutine(Initialize());
    }

    // Initialize the downloading URL.
    protected IEnumerator Initialize()
    {
        // Runs before AssetBundleManager.Initialize so the source URL is already set when
        // initialization starts.
        InitializeSourceURL();

        // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
        var request = AssetBundleManager.Initialize();
        // A null request leaves nothing to wait for, and the coroutine ends at once.
        if (request != null)
            yield return StartCoroutine(request);
    }

    protected IEnumerator InstantiateGameObjectAsync(string assetBundleName, string assetName, bool  dontCreate)
    {
        // This is simply to get the elapsed time for this phase of AssetLoading.
        float startTime = Time.realtimeSinceStartup;

        // Load asset from assetBundle.
        AssetBundleLoadAssetOperation request =
            AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
        // A null operation ends the coroutine with no clone, no callback and no log line.
        if (request == null)
            yield break;
        yield return StartCoroutine(request);

        // With dontCreate true the load still completes, but nothing is cloned or logged.
        if (!dontCreate)
        {
            // Get the asset.
            GameObject prefab = request.GetAsset<GameObject>();

            if (prefab != null)
            {
                // The clone gets no parent and sits at world position (1,1,1) with no rotation.
                GameObject obj = Instantiate(prefab, new Vector3(1, 1, 1), Quaternion.identity);
                onDownloadSuccess?.Invoke(obj);
            }

            // Calculate and display the elapsed time.
            float elapsedTime = Time.realtimeSinceStartup - startTime;
            // Real time is used, so Time.timeScale does not affect the figure; a missing prefab
            // logs "... was not loaded successfully in ..." with the time taken.
            Debug.Log(assetName + (prefab == null ? " was not" : " was") + " loaded successfully in " +
                      elapsedTime + " seconds");
        }
    }

    void InitializeSourceURL()
    {
        Debug.Log(url);
        // The fixed url is logged even when testUrl is the one applied.
        if (testBuild)
        {
            AssetBundleManager.SetSourceAssetBundleURL(testUrl);
            return;
        }
        AssetBundleManager.SetSourceAssetBundleURL(url);
    }


    /// <summary>
    /// dontCreate defaults to false; the caller must run this as a coroutine for anything to
    /// happen.
    /// </summary>
    public IEnumerator DownloadAsset(string bundleName, string assetname, bool dontCreate = false)
    {
        Debug.Log("DownloadAsset");
        yield return StartCoroutine(InstantiateGameObjectAsync(bundleName, assetname, dontCreate));
    }
}
