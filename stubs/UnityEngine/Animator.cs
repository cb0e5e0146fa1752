// Stand-in for Unity's UnityEngine.Animator: takes the states asked for; nothing animates.
namespace UnityEngine;

public class Animator : Behaviour
{
    public float speed { get; set; } = 1f;

    public void Play(string stateName)
    {
    }

    public void CrossFade(string stateName, float normalizedTransitionDuration)
    {
    }

    public void StopPlayback()
    {
    }
}
