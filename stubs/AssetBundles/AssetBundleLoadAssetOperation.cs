// Stand-in for the asset bundle manager's AssetBundleLoadAssetOperation: gives the bundle's placeholder prefab once done.
using UnityEngine;

namespace AssetBundles;

public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
    private readonly string bundleName;

    internal AssetBundleLoadAssetOperation(string bundleName)
    {
        this.bundleName = bundleName;
    }

    // Null until done, and for a bundle nobody registered.
    public T GetAsset<T>() where T : Object
    {
        return IsDone() ? AssetBundleManager.Prefab(bundleName) as T : null;
    }
}
