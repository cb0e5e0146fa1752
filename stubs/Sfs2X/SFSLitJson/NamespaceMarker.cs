// Stand-in marker for the SmartFox client's SFSLitJson namespace; its JSON types come from the LitJson package.
namespace SFSLitJson
{
    internal static class NamespaceMarker
    {
    }
}
