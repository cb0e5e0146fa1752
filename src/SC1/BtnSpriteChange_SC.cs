/*
 * Lets a button play its animation for five seconds and then restore its static sprite. The sprite
 * is the parent GameSC's normalSprite, captured at Start and shown in opaque white.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SC1 {
    public class BtnSpriteChange_SC : MonoBehaviour {
        public Sprite currentSprite;
        public bool glowPink;
        /// <summary>
        /// Searches the parents on every access rather than caching the result.
        /// </summary>
        private GameSC gameS { get { return GetComponentInParent<GameSC>(); } }

        private void Start() {
            GetComponent<Animator>().enabled = false;
            currentSprite= gameS.normalSprite;
            GetComponent<Image>().sprite = currentSprite;
            gameObject.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }

        public void SpriteChange() {
            GetComponent<Animator>().enabled = false;
            GetComponent<Image>().sprite = currentSprite;
            gameObject.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            
        }
        /// <summary>
        /// The Animator drives the Image while it is enabled. SpriteChange then turns it off and
        /// reapplies the sprite and colour the animation may have changed.
        /// </summary>
        public void PlayAnimation() {
            GetComponent<Animator>().enabled = true;
            Invoke("SpriteChange", 5);
        }
    }
}
