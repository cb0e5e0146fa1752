/*
 * Plays the game's sounds through two AudioSources: one for the wheel-spin clip, which can be
 * started and stopped, and one for short effect clips chosen by a GameUtil.Music value. The effect
 * clips go through PlayOneShot, so they can overlap instead of cutting each other off. The wheel
 * source holds a single clip that Stop can end. Mute acts on both sources together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    public class AudioManager_FC : MonoBehaviour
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

        [Space]
        public AudioSource effectsAudioSource;

        /// <summary>
        /// The clip is assigned again on each call, so Play always restarts the wheel sound from
        /// its beginning.
        /// </summary>
        public void StartWheelSpin() {
            wheelSpinSound.clip = wheel1Clip;
            wheelSpinSound.Play();
        }
        public void StopWheelSpin() {
            wheelSpinSound.Stop();
        }

        /// <summary>
        /// Any Music value without a case here falls through the switch and plays nothing.
        /// </summary>
        public void PlayMusic(GameUtil.Music music) {
            switch (music) {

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

        /// <summary>
        /// Each source takes the opposite of the argument, so Mute(true) leaves sound on and
        /// Mute(false) silences it. The wheel sound is stopped in both cases.
        /// </summary>
        public void Mute(bool mute) {
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            wheelSpinSound.Stop();
        }
    }
}
