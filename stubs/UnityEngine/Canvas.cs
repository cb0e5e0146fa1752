// Stand-in for Unity's UnityEngine.Canvas: a UI root marker; nothing is drawn.
namespace UnityEngine;

public class Canvas : Behaviour
{
}
