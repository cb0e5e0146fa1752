/*
 * Plays the game's sound effects from two sources. One-shot clips go through the AudioSource on
 * this object and are picked from a GameUtil.Music value. The wheel clip can also be started and
 * stopped on the separate wheelSpinSound source. The clip fields are only read here.
 */
using UnityEngine;

/// <summary>
/// Ensures an AudioSource exists for the effectsAudioSource getter, which calls GetComponent on
/// every access.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioManager_SELNENOR : MonoBehaviour
{
    //SFX Oneshot
    public AudioSource effectsAudioSource => GetComponent<AudioSource>();
    //SFX Loop
    public AudioSource wheelSpinSound;

    /// <summary>
    /// Used by StartWheelSpin, which plays it on wheelSpinSound, and also by the WHEEL_SPIN case of
    /// PlayMusic, which plays it as a one-shot that StopWheelSpin cannot cut off.
    /// </summary>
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
    public AudioClip infoBtn;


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
    /// PlayOneShot lets several effects overlap on the one source, and a Music value with no case
    /// here plays nothing.
    /// </summary>
    public void PlayMusic(GameUtil.Music music)
    {
        switch (music)
        {
            case GameUtil.Music.INFO_BTN:
                {
                    effectsAudioSource.PlayOneShot(infoBtn);
                }
                break;
            case GameUtil.Music.BUTTON:
                {
                    effectsAudioSource.PlayOneShot(buttonClip);
                }
                break;
            case GameUtil.Music.CHIPS:
                {
                    effectsAudioSource.PlayOneShot(chipClip);
                }

                break;
            case GameUtil.Music.UNDO:
                {
                    effectsAudioSource.PlayOneShot(undoClip);
                }
                break;
            case GameUtil.Music.WHEEL_SPIN:
                {
                    effectsAudioSource.PlayOneShot(wheel1Clip);
                }
                break;
            case GameUtil.Music.FINAL_CHANCE:
                {
                    effectsAudioSource.PlayOneShot(lastChanceClip);
                }
                break;
            case GameUtil.Music.WIN:
                {
                    effectsAudioSource.PlayOneShot(winClip);
                }
                break;
            case GameUtil.Music.COIN_ANIMATION:
                {
                    effectsAudioSource.PlayOneShot(coinClip);
                }
                break;
            case GameUtil.Music.NO_MORE_BET:
                {
                    effectsAudioSource.PlayOneShot(noMoreBetClip);
                }

                break;
            case GameUtil.Music.PLACE_BETS:
                {
                    effectsAudioSource.PlayOneShot(placeYourBet);
                }
                break;
        }

    }

    public void Mute(bool mute)
    {
        effectsAudioSource.mute = !mute;
        // The wheel source is stopped whatever the flag is, but it is not muted, so a later
        // StartWheelSpin plays again.
        wheelSpinSound.Stop();
    }
}
