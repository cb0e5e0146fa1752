// Stand-in for Unity's UnityEngine.Animator: remembers the last state asked for; nothing animates.
namespace UnityEngine;

public class Animator : Behaviour
{
    internal string state;

    public float speed { get; set; } = 1f;

    public void Play(string stateName)
    {
        state = stateName;
    }

    public void CrossFade(string stateName, float normalizedTransitionDuration)
    {
        state = stateName;
    }

    public void StopPlayback()
    {
    }
}
