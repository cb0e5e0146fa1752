// Stand-in for Unity's UnityEngine.Sprite: an art asset with a name only.
namespace UnityEngine;

public class Sprite : Object
{
}
