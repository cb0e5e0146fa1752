// Stand-in for Unity's UnityEngine.AudioClip: a sound asset with a name only.
namespace UnityEngine;

public class AudioClip : Object
{
}
