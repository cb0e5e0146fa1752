using GameUtil;
using UnityEngine;

namespace SC1 {
    /// <summary>
    /// Plays one-shot effects on a shared source, where clips can overlap.
    /// </summary>
    public class AudioManager_SC : MonoBehaviour {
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
        [Space]
        public AudioSource effectsAudioSource;

        /// <summary>
        /// The wheel sound runs on its own source so that StopWheelSpin can cut it off. PlayMusic's
        /// WHEEL_SPIN case plays the clip one-shot on the effects source, which StopWheelSpin does
        /// not stop.
        /// </summary>
        public void StartWheelSpin() {
            wheelSpinSound.clip = wheel1Clip;
            wheelSpinSound.Play();
        }

        public void StopWheelSpin() {
            wheelSpinSound.Stop();
        }

        public void PlayMusic(Music music) {
            switch(music) {
                case Music.BUTTON:
                    effectsAudioSource.PlayOneShot(buttonClip);
                    break;
                case Music.CHIPS:
                    effectsAudioSource.PlayOneShot(chipClip);
                    break;
                case Music.UNDO:
                    effectsAudioSource.PlayOneShot(undoClip);
                    break;
                case Music.WHEEL_SPIN:
                    effectsAudioSource.PlayOneShot(wheel1Clip);
                    break;
                case Music.FINAL_CHANCE:
                    effectsAudioSource.PlayOneShot(lastChanceClip);
                    break;
                case Music.WIN:
                    effectsAudioSource.PlayOneShot(winClip);
                    break;
                case Music.COIN_ANIMATION:
                    effectsAudioSource.PlayOneShot(coinClip);
                    break;
                case Music.NO_MORE_BET:
                    effectsAudioSource.PlayOneShot(noMoreBetClip);
                    break;
                case Music.PLACE_BETS:
                    effectsAudioSource.PlayOneShot(placeYourBet);
                    break;
            }
        }

        /// <summary>
        /// Sets both sources' mute flags from the argument and always stops the wheel source, so a
        /// wheel sound in progress is cut off.
        /// </summary>
        public void Mute(bool mute) {
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            wheelSpinSound.Stop();
        }
    }
}
