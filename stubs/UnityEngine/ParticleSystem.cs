// Stand-in for Unity's UnityEngine.ParticleSystem: stores whether it plays; no particles.
namespace UnityEngine;

public class ParticleSystem : Component
{
    internal bool isPlaying;

    public void Play()
    {
        isPlaying = true;
    }

    public void Stop()
    {
        isPlaying = false;
    }
}
