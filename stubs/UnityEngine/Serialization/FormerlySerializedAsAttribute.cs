// Stand-in marker for Unity's UnityEngine.Serialization namespace, which one game file names in a using line.
namespace UnityEngine.Serialization;

internal sealed class FormerlySerializedAsAttribute : System.Attribute
{
}
