/*
 * Plays the game's sound effects. Short clips go through one-shot playback on the AudioSource
 * attached to this object. The wheel spin sound uses a separate, assignable AudioSource that can
 * be started and stopped. Callers choose an effect by passing a GameUtil.Music value to PlayMusic.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioManager_STW : MonoBehaviour
{
    /// <summary>
    /// Looked up with GetComponent on every access; RequireComponent keeps an AudioSource on this
    /// object, so the lookup finds one.
    /// </summary>
    public AudioSource effectsAudioSource
    {
        get
        {
            return GetComponent<AudioSource>();
        }
    }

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
    /// The clip is reassigned before Play, so each call restarts wheel1Clip from its beginning;
    /// StopWheelSpin halts it.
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
    /// PlayOneShot lets several effects overlap on one source; any Music value without a case is
    /// ignored.
    /// </summary>
    public void PlayMusic(GameUtil.Music music)
    {
        switch (music)
        {
            case GameUtil.Music.BUTTON:
                effectsAudioSource.PlayOneShot(buttonClip);
                break;

            case GameUtil.Music.CHIPS:
                effectsAudioSource.PlayOneShot(chipClip);
                break;

            case GameUtil.Music.UNDO:
                effectsAudioSource.PlayOneShot(undoClip);
                break;

            // This plays wheel1Clip as a one-shot on the effects source, separately from the
            // stoppable source used by StartWheelSpin.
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

            case GameUtil.Music.NO_MORE_BET:
                effectsAudioSource.PlayOneShot(noMoreBetClip);
                break;

            case GameUtil.Music.PLACE_BETS:
                effectsAudioSource.PlayOneShot(placeYourBet);
                break;

            default:
                break;
        }
    }

    public void Mute(bool mute)
    {
        effectsAudioSource.mute = !mute;
        wheelSpinSound.Stop();
    }
}
