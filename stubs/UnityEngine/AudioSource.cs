// Stand-in for Unity's UnityEngine.AudioSource: stores clip and mute; no sound.
namespace UnityEngine;

public class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }

    public bool mute { get; set; }

    public void Play()
    {
    }

    public void PlayOneShot(AudioClip clip)
    {
    }

    public void Stop()
    {
    }
}
