// Stand-in registry of the in-process server that SmartFox.Connect reaches instead of the configured host.
namespace Sfs2X.Util
{
    internal static class LocalServer
    {
        internal static ILocalServer Current;
    }
}
