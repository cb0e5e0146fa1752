// Stand-in for Unity's UnityEngine.Space: the frame Transform.Translate moves in.
namespace UnityEngine;

public enum Space
{
    World = 0,
    Self = 1
}
