// Stand-in for Unity's UnityEngine.AssetBundle: only named by the game's loader.
namespace UnityEngine;

public class AssetBundle : Object
{
}
