/*
 * Plays the game's sound effects through two audio sources. The wheel-spin sound uses a separate
 * AudioSource assigned in the inspector, so StartWheelSpin and StopWheelSpin can start and stop it
 * on their own. Every other sound is a one-shot clip played on the AudioSource attached to this
 * object, which RequireComponent makes sure exists. PlayMusic picks the clip from the requested
 * Music value.
 */
using UnityEngine;


[RequireComponent(typeof(AudioSource))]
public class AudioManager_TC : MonoBehaviour {

    public AudioSource wheelSpinSound;
    [Space]
    public AudioClip wheel1Clip;
    public AudioClip wheel2Stop;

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
    /// GetComponent runs on every access. One-shot clips played here can overlap each other and
    /// never change the wheel-spin source's clip.
    /// </summary>
    public AudioSource effectsAudioSource {
        get {
            return GetComponent<AudioSource>();
        }
    }

    public void StartWheelSpin() {
        // Reassigning the clip before Play restarts the spin sound from its start on each spin.
        wheelSpinSound.clip = wheel1Clip;
        wheelSpinSound.Play();
    }

    public void StopWheelSpin() {
        wheelSpinSound.Stop();
    }

    /// <summary>
    /// Music values without a case here play nothing.
    /// </summary>
    public void PlayMusic(GameUtil.Music music) {
        switch (music) {
            case GameUtil.Music.WHEEL_STOP:
                effectsAudioSource.PlayOneShot(wheel2Stop);
                break;
            case GameUtil.Music.BUTTON:
                effectsAudioSource.PlayOneShot(buttonClip);
                break;
            case GameUtil.Music.CHIPS:
                effectsAudioSource.PlayOneShot(chipClip);
                break;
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
            case GameUtil.Music.NO_MORE_BET:
                effectsAudioSource.PlayOneShot(noMoreBetClip);
                break;
            case GameUtil.Music.PLACE_BETS:
                effectsAudioSource.PlayOneShot(placeYourBet);
                break;
        }
    }

    public void Mute(bool mute) {
        effectsAudioSource.mute = !mute;
        // Whatever the argument, a running wheel-spin sound is stopped.
        wheelSpinSound.Stop();
    }
}
