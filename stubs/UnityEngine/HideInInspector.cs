// Stand-in for Unity's UnityEngine.HideInInspector: hides a serialized field in the inspector, without effect here.
namespace UnityEngine;

public class HideInInspector : System.Attribute
{
}
