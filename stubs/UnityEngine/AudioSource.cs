// Stand-in for Unity's UnityEngine.AudioSource: stores clip, mute and playing state; no sound.
namespace UnityEngine;

public class AudioSource : Behaviour
{
    internal bool playing;
    internal AudioClip lastOneShot;

    public AudioClip clip { get; set; }

    public bool mute { get; set; }

    public void Play()
    {
        playing = true;
    }

    public void PlayOneShot(AudioClip clip)
    {
        lastOneShot = clip;
    }

    public void Stop()
    {
        playing = false;
    }
}
