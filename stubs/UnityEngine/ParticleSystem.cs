// Stand-in for Unity's UnityEngine.ParticleSystem: no particles.
namespace UnityEngine;

public class ParticleSystem : Component
{
    public void Play()
    {
    }

    public void Stop()
    {
    }
}
