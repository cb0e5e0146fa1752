// Stand-in marker for the SmartFox client's Sfs2X.Logging namespace, which src names in a using line but does not use.
namespace Sfs2X.Logging
{
    internal static class NamespaceMarker
    {
    }
}
