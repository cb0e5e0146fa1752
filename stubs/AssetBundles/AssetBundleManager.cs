// Stand-in for the asset bundle manager: bundles are registered root components whose filled placeholder prefab stands for every asset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles;

public static class AssetBundleManager
{
    private static readonly Dictionary<string, (Type root, IDictionary<string, int> lengths, Action<GameObject> sceneData)> bundles =
        new Dictionary<string, (Type, IDictionary<string, int>, Action<GameObject>)>();
    private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    static AssetBundleManager()
    {
        EngineDriver.OnReset += prefabs.Clear;
    }

    // Kept across EngineDriver.Reset; the prefab is made at the first load after it, and sceneData then sets on it
    // the values that the bundle's scene would hold.
    public static void Register(string bundleName, Type rootComponent, IDictionary<string, int> lengths, Action<GameObject> sceneData = null)
    {
        bundles[bundleName] = (rootComponent, lengths, sceneData);
        prefabs.Remove(bundleName);
    }

    public static void SetSourceAssetBundleURL(string absolutePath)
    {
    }

    public static AssetBundleLoadManifestOperation Initialize()
    {
        return new AssetBundleLoadManifestOperation();
    }

    // The asset name and type are not read: a bundle holds one prefab.
    public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
    {
        return new AssetBundleLoadAssetOperation(assetBundleName);
    }

    internal static GameObject Prefab(string bundleName)
    {
        if (bundleName == null || !bundles.TryGetValue(bundleName, out var bundle))
        {
            return null;
        }
        if (!prefabs.TryGetValue(bundleName, out GameObject prefab))
        {
            prefab = Placeholders.Prefab(bundle.root, bundle.lengths);
            bundle.sceneData?.Invoke(prefab);
            prefabs[bundleName] = prefab;
        }
        return prefab;
    }
}
