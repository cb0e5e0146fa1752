/*
 * Plays the game's sounds through two AudioSources. One is the assignable wheelSpinSound, which
 * StartWheelSpin loads with wheel1Clip and plays and StopWheelSpin stops. The other is the
 * AudioSource on this object, which PlayMusic uses to fire one-shot clips picked by a
 * GameUtil.Music value. Mute changes the effects source's mute flag and also stops the spin
 * source.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioManager_JJ : MonoBehaviour
{

    public AudioSource wheelSpinSound;

    [Space]
    public AudioClip wheel1Clip;

    [Space]
    public AudioClip chipClip;

    public AudioClip lastChanceClip;

    public AudioClip winClip;

    public AudioClip undoClip;

    public AudioClip buttonClip;

    public AudioClip coinClip;
    public AudioClip noMoreBetClip;
    public AudioClip placeYourBet;

    /// <summary>
    /// Looked up on every access instead of cached; RequireComponent guarantees this object has
    /// one.
    /// </summary>
    public AudioSource effectsAudioSource
    {
        get { return GetComponent<AudioSource>(); }
    }

    /// <summary>
    /// The clip is assigned before Play, so the spin source plays wheel1Clip whatever clip it held
    /// before.
    /// </summary>
    public void StartWheelSpin()
    {
        wheelSpinSound.clip = wheel1Clip;
        wheelSpinSound.Play();
    }

    public void StopWheelSpin()
    {
        wheelSpinSound.Stop();
    }

    /// <summary>
    /// PlayOneShot lets several clips overlap on the effects source without cutting each other off;
    /// a Music value with no case here plays nothing.
    /// </summary>
    public void PlayMusic(GameUtil.Music music)
    {
        switch (music)
        {
            case GameUtil.Music.UNDO:
                effectsAudioSource.PlayOneShot(undoClip);
                break;

            case GameUtil.Music.WHEEL_SPIN:
                effectsAudioSource.PlayOneShot(wheel1Clip);
                break;

            case GameUtil.Music.FINAL_CHANCE:
                effectsAudioSource.PlayOneShot(lastChanceClip);
                break;

            case GameUtil.Music.WIN:
                effectsAudioSource.PlayOneShot(winClip);
                break;

            case GameUtil.Music.COIN_ANIMATION:
                effectsAudioSource.PlayOneShot(coinClip);
                break;

            case GameUtil.Music.BUTTON:
                effectsAudioSource.PlayOneShot(buttonClip);
                break;

            case GameUtil.Music.CHIPS:
                effectsAudioSource.PlayOneShot(chipClip);
                break;
            case GameUtil.Music.NO_MORE_BET:
                effectsAudioSource.PlayOneShot(noMoreBetClip);
                break;
            case GameUtil.Music.PLACE_BETS:
                effectsAudioSource.PlayOneShot(placeYourBet);
                break;
        }
    }

    public void Mute(bool mute)
    {
        effectsAudioSource.mute = !mute;
        wheelSpinSound.Stop();
    }
}
