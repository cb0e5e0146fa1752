// Stand-in for the asset bundle manager's AssetBundleLoadManifestOperation: there is no manifest, so it only waits its frame.
namespace AssetBundles;

public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
{
}
